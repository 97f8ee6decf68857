namespace IxtaBex.Sites.Billing.Reports
{
    public partial class AdvanceDepositReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.CompositeField AmountCF;
        protected global::Ext.Net.NumberField AmountFrom;
        protected global::Ext.Net.Label Label5;
        protected global::Ext.Net.NumberField AmountTo;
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
