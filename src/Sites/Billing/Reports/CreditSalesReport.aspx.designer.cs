namespace IxtaBex.Sites.Billing.Reports
{
    public partial class CreditSalesReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsToSqlDataSource;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.ComboBox MonthsFromComboBox;
        protected global::Ext.Net.ComboBox MonthsToComboBox;
        protected global::Ext.Net.Store MonthsToStore;
        protected global::Ext.Net.Checkbox AllItemsCheckBox;
        protected global::Ext.Net.ComboBox ParticularsComboBox;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
