namespace IxtaBex.Sites.CustomersInfo
{

    public partial class CustomersFingerprintSignatureAttachment
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button FingerPrintButton;
        protected global::Ext.Net.ToolbarSeparator TS1;
        protected global::Ext.Net.Button SignatureButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button ShowFormButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
