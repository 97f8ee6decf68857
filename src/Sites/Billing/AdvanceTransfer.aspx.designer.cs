namespace IxtaBex.Sites.Billing
{
    public partial class AdvanceTransfer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.ToolbarSeparator TBS;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden TransferToCustomerIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden MeterReadingSNFromHiddenField;
        protected global::Ext.Net.Hidden MeterReadingSNToHiddenField;
        protected global::Ext.Net.CompositeField TransferFromCustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.TextField AdvanceAmountTextField;
        protected global::Ext.Net.ToolTip ToolTip8;
        protected global::Ext.Net.CompositeField TransferToCustomerInfoCF;
        protected global::Ext.Net.TextField TransferToCustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.TextField NeighbourCustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.TextField NeighbourCustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.NumberField AmountField;
        protected global::Ext.Net.TextField RemarksTextField;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
