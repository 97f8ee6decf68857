namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerProfileView
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Button ProfileButton;
        protected global::Ext.Net.Image ProfileImage;
        protected global::Ext.Net.Label StudentCodeLabel;
        protected global::Ext.Net.Label DisplayNameLabel;
        protected global::Ext.Net.Label TapStatusLabel;
        protected global::Ext.Net.Label OutstandingAmountLabel;
        protected global::Ext.Net.Label AdvanceAmountLabel;
        protected global::Ext.Net.Panel CenterPanel;
    }
}
