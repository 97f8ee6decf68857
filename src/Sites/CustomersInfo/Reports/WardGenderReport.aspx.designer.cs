namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class WardGenderReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource ToleSqlDataSource;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.CompositeField WardCF;
        protected global::Ext.Net.ComboBox WardNumberComboBox;
        protected global::Ext.Net.ComboBox AreaNumberComboBox;
        protected global::Ext.Net.ComboBox ToleNameComboBox;
        protected global::Ext.Net.Store ToleStore;
        protected global::Ext.Net.Checkbox ShowAllWardCheckBox;
        protected global::Ext.Net.ComboBox GendersComboBox;
        protected global::Ext.Net.Checkbox WardWiseNumberOnlyCheckbox;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
