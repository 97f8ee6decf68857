namespace IxtaBex.Sites.Core
{
    public partial class AboutSoftware
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::Ext.Net.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label SoftwareNameLabel;

        protected global::System.Web.UI.WebControls.Label SoftwareTypeLabel;

        protected global::System.Web.UI.WebControls.Label OrganizationNameLabel;

        protected global::System.Web.UI.WebControls.Label AddressLabel;

        protected global::System.Web.UI.WebControls.Label EmailLabel;

        protected global::System.Web.UI.WebControls.Label URLLabel;
    }
}
