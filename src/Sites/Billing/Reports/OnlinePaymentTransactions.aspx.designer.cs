namespace IxtaBex.Sites.Billing.Reports
{
    public partial class OnlinePaymentTransactions
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.ComboBox DateTypeComboBox;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.ComboBox PaymentGatewayNameComboBox;
        protected global::Ext.Net.Store Store1;
    }
}
