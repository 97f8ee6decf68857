namespace IxtaBex.Sites.Election {

	public partial class ElectionNameList {

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.ScriptManager ScriptManager1;
		protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
		protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
		protected global::System.Web.UI.WebControls.SqlDataSource WardNumberSqlDataSource;
		protected global::System.Web.UI.WebControls.SqlDataSource AreaNumberSqlDataSource;
		protected global::System.Web.UI.WebControls.SqlDataSource TapUsagesSqlDataSource;
		protected global::Ext.Net.Panel Panel1;
		protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
		protected global::Ext.Net.CompositeField ReportTypeCF;
		protected global::Ext.Net.ComboBox ReportTypeComboBox;
		protected global::Ext.Net.Checkbox DuesClearCheckbox;
		protected global::Ext.Net.CompositeField DuesCF;
		protected global::Ext.Net.ComboBox FiscalYearsComboBox;
		protected global::Ext.Net.Store FiscalYearsStore;
		protected global::Ext.Net.ComboBox MonthsComboBox;
		protected global::Ext.Net.Store MonthsStore;
		protected global::Ext.Net.CompositeField DateCompositeField;
		protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
		protected global::Ext.Net.Label NepaliDateSepLabel1;
		protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
		protected global::Ext.Net.Label NepaliDateSepLabel2;
		protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
		protected global::Ext.Net.Label InfoLabel;
		protected global::Ext.Net.ComboBox WardAreaTypeComboBox;
		protected global::Ext.Net.CompositeField WardCF;
		protected global::Ext.Net.ComboBox WardNumberComboBox;
		protected global::Ext.Net.Store WardNumberStore;
		protected global::Ext.Net.ComboBox AreaNumberComboBox;
		protected global::Ext.Net.Store AreaNumberStore;
		protected global::Ext.Net.Checkbox ShowAllWardCheckBox;
		protected global::Ext.Net.CompositeField TapUsageCF;
		protected global::Ext.Net.ComboBox TapUsagesComboBox;
		protected global::Ext.Net.Store TapUsagesStore;
		protected global::Ext.Net.Checkbox ShowAllTapUsageCheckbox;
		protected global::Ext.Net.Checkbox ShowSummaryCheckbox;
		protected global::Ext.Net.CompositeField CF2;
		protected global::Ext.Net.Button ShowReportButton;
		protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
		protected global::Ext.Net.Button CloseButton;
		protected global::Ext.Net.KeyMap KeyMapId;
		protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
		protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
		protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
	}
}
