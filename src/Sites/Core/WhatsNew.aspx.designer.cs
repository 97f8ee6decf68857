namespace IxtaBex.Sites.Core
{
    public partial class WhatsNew
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::Ext.Net.Panel Panel1;
    }
}
