namespace IxtaBex.Sites.FAMS.Reports
{
    public partial class ReportPreview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource StockItemsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource StaffsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource ItemUsagesSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MaintenanceTopicsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsToSqlDataSource;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField ReportTypeCF;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.CompositeField DateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel1;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel2;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.Label DateToLabel;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.Label NepaliDateSepLabel3;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.Label NepaliDateSepLabel4;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.ComboBox StockItemsComboBox;
        protected global::Ext.Net.Store StockItemsStore;
        protected global::Ext.Net.CompositeField StaffCF;
        protected global::Ext.Net.ComboBox StaffNameComboBox;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.Checkbox ShowAllStaffCheckBox;
        protected global::Ext.Net.ComboBox ItemUsagesComboBox;
        protected global::Ext.Net.Store ItemUsagesStore;
        protected global::Ext.Net.ComboBox MaintenanceTopicsComboBox;
        protected global::Ext.Net.Store MaintenanceTopicsStore;
        protected global::Ext.Net.CompositeField MonthsCF;
        protected global::Ext.Net.ComboBox MonthsFromComboBox;
        protected global::Ext.Net.Store MonthsStore;
        protected global::Ext.Net.ComboBox MonthsToComboBox;
        protected global::Ext.Net.Store MonthsToStore;
        protected global::Ext.Net.ComboBox AssetsStatusComboBox;
        protected global::Ext.Net.Checkbox IsNameWiseCombinedReportCheckBox;
        protected global::Ext.Net.CompositeField ButtonCF;
        protected global::Ext.Net.Button Button1;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator3;
        protected global::Ext.Net.Button Button2;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
