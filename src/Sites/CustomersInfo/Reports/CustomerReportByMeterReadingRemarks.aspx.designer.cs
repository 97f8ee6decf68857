namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByMeterReadingRemarks
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MeterReadingRemarksSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MeterReadersSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SNFromHiddenField;
        protected global::Ext.Net.Hidden SNToHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.ComboBox MonthsComboBox;
        protected global::Ext.Net.Store MonthsStore;
        protected global::Ext.Net.CompositeField MeterReaderCF;
        protected global::Ext.Net.ComboBox MeterReadersComboBox;
        protected global::Ext.Net.Store MeterReadersStore;
        protected global::Ext.Net.Checkbox ShowAllCheckBox;
        protected global::Ext.Net.CompositeField CF3;
        protected global::Ext.Net.ComboBox RemarksComboBox;
        protected global::Ext.Net.Store MeterReadingRemarksStore;
        protected global::Ext.Net.Checkbox ShowAllRemarksCheckBox;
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
