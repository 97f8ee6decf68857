namespace IxtaBex.Sites.LandingPage
{
    public partial class LandingPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Window SoftwareRegistrationWindow;
        protected global::Ext.Net.Label InfoLabel;
        protected global::Ext.Net.Button OkButton;
    }
}
