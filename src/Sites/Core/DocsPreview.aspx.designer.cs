namespace IxtaBex.Sites.Core
{
    public partial class DocsPreview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;

        protected global::Ext.Net.Hidden CustomerIdHiddenField;

        protected global::Ext.Net.Panel CustomerLedgerPanel;

        protected global::Ext.Net.Toolbar TB1;

        protected global::Ext.Net.Button CloseButton;

        protected global::Ext.Net.Image DocsImage;
    }
}
