namespace IxtaBex.Sites.LandingPage
{
    public partial class LicenseForm
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.FormPanel LicenseFormPanel;
        protected global::Ext.Net.Container InformationContainer;
        protected global::Ext.Net.Label InformationLabel;
        protected global::Ext.Net.TextField CVITextField;
        protected global::Ext.Net.ComboBox ProductTypeComboBox;
        protected global::Ext.Net.TextField LicenseTextField;
        protected global::Ext.Net.TextField RenraRelCustomerIdTextField;
        protected global::Ext.Net.Button RegisterButton;
    }
}
