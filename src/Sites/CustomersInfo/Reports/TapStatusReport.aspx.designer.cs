namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class TapStatusReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SNFromHiddenField;
        protected global::Ext.Net.Hidden SNToHiddenField;
        protected global::Ext.Net.MultiCombo TapStatusComboBox;
        protected global::Ext.Net.ComboBox MeterReadersComboBox;
        protected global::Ext.Net.Checkbox ShowAllCheckBox;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
