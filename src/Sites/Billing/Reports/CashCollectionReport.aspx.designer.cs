namespace IxtaBex.Sites.Billing.Reports
{
    public partial class CashCollectionReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsToSqlDataSource;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden ReceiptNumberHiddenField;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.CompositeField DateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.CompositeField MonthsCF;
        protected global::Ext.Net.ComboBox MonthsFromComboBox;
        protected global::Ext.Net.ComboBox MonthsToComboBox;
        protected global::Ext.Net.Store MonthsToStore;
        protected global::Ext.Net.CompositeField ReceiptCF;
        protected global::Ext.Net.TextField ReceiptNumberFrom;
        protected global::Ext.Net.TextField ReceiptNumberTo;
        protected global::Ext.Net.MultiCombo UsersComboBox;
        protected global::Ext.Net.Store UsersStore;
        protected global::Ext.Net.ComboBox ParticularsComboBox;
        protected global::Ext.Net.Checkbox ShowSummaryOnlyCheckbox;
        protected global::Ext.Net.Checkbox DetailedReportOnlyCheckbox;
        protected global::Ext.Net.Checkbox HolidayCollectionCheckbox;
        protected global::Ext.Net.Checkbox ShowAmountAdjustedFromAdvanceCheckBox;
        protected global::Ext.Net.Checkbox ShowOutstandingAmountAdjustedCheckbox;
        protected global::Ext.Net.CompositeField OnlineCF;
        protected global::Ext.Net.Checkbox OnlineCollectionReportOnlyCheckbox;
        protected global::Ext.Net.ComboBox OnlineGatewayComboBox;
        protected global::Ext.Net.Button VoucherEntryButton;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource4;
        protected global::Ext.Net.Window AddModifyWindow;
    }
}
