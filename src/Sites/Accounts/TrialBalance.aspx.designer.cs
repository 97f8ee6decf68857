namespace IxtaBex.Sites.Accounts
{
    public partial class TrialBalance
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden TBAccountHeadIdHiddenField;
        protected global::Ext.Net.Hidden OpeningBalanceHiddenField;
        protected global::Ext.Net.Hidden DebitAmountHiddenField;
        protected global::Ext.Net.Hidden CreditAmountHiddenField;
        protected global::Ext.Net.Hidden ValueDateADHiddenField;
        protected global::Ext.Net.Hidden ValueDateBSHiddenField;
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
        protected global::Ext.Net.Checkbox ShowDetailedReportCheckbox;
        protected global::Ext.Net.Checkbox ShowReportInEnglishCheckBox;
        protected global::Ext.Net.CompositeField ButtonCF;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
    }
}
