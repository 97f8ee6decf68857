namespace IxtaBex.Sites.Accounts
{
    public partial class AccountHeadsDescription
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
