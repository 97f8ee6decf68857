namespace IxtaBex.Sites.CustomersInfo
{

    public partial class CustomersDocumentAttachment
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden NeighbourCustomerIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden MeterReadingSNFromHiddenField;
        protected global::Ext.Net.Hidden MeterReadingSNToHiddenField;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.FileUploadField CitizenshipFrontFUF;
        protected global::Ext.Net.FileUploadField CitizenshipBackFUF;
        protected global::Ext.Net.FileUploadField LalpurjaFrontFUF;
        protected global::Ext.Net.FileUploadField LalpurjaBackFUF;
        protected global::Ext.Net.FileUploadField SifarisFUF;
        protected global::Ext.Net.FileUploadField PassportFUF;
        protected global::Ext.Net.FileUploadField DrivingLicenseFUF;
        protected global::Ext.Net.FileUploadField NationalIdCardFUF;
        protected global::Ext.Net.FileUploadField FormFrontFUF;
        protected global::Ext.Net.FileUploadField FormBackFUF;
        protected global::Ext.Net.FileUploadField SajhedaiSamitikoSifarisFUF;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
