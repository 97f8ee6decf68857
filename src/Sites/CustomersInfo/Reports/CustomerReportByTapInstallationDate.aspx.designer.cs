namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByTapInstallationDate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource MeterReadersSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource WardNumberSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AreaNumberSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource ToleSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SNFromHiddenField;
        protected global::Ext.Net.Hidden SNToHiddenField;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.CompositeField WardCF;
        protected global::Ext.Net.ComboBox WardNumberComboBox;
        protected global::Ext.Net.Store WardNumberStore;
        protected global::Ext.Net.ComboBox AreaNumberComboBox;
        protected global::Ext.Net.Store AreaNumberStore;
        protected global::Ext.Net.ComboBox ToleNameComboBox;
        protected global::Ext.Net.Store ToleStore;
        protected global::Ext.Net.Checkbox ShowAllWardCheckBox;
        protected global::Ext.Net.CompositeField MeterReaderCF;
        protected global::Ext.Net.ComboBox MeterReadersComboBox;
        protected global::Ext.Net.Store MeterReadersStore;
        protected global::Ext.Net.Checkbox ShowAllCheckBox;
        protected global::Ext.Net.CompositeField DateCompositeFromField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel1;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel2;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.CompositeField DateCompositeToField;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.Label NepaliDateSepLabel3;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.Label NepaliDateSepLabel4;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.Checkbox DatewiseReportCheckBox;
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
