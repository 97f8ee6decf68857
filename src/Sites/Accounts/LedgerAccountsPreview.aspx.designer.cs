namespace IxtaBex.Sites.Accounts
{
    public partial class LedgerAccountsPreview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManger1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Ext.Net.Button ReturnBackButton;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
    }
}
