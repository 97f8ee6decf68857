namespace IxtaBex.Sites.Core
{
    public partial class CapturePhoto
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.Button btnClose;
    }
}
