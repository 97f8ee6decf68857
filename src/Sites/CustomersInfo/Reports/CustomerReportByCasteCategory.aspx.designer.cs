namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByCasteCategory
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox CategoryComboBox;
        protected global::Ext.Net.Checkbox ShowAllCategoryCheckbox;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
