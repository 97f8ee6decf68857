namespace IxtaBex.Sites.FAMS.SuppliersInfo
{
    public partial class AddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.TextField SupplierCodeTextField;
        protected global::Ext.Net.TextField SupplierNameTextField;
        protected global::Ext.Net.TextField PANVatNumber;
        protected global::Ext.Net.Checkbox IsVatTransactionCheckbox;
        protected global::Ext.Net.Checkbox IsDepositHalfVATAmountCheckbox;
        protected global::Ext.Net.TextField ContactNameTextField;
        protected global::Ext.Net.TextField Address1TextField;
        protected global::Ext.Net.TextField Address2TextField;
        protected global::Ext.Net.TextField CityTextField;
        protected global::Ext.Net.TextField StateTextField;
        protected global::Ext.Net.TextField CountryTextField;
        protected global::Ext.Net.TextField ContactNumberTextField;
        protected global::Ext.Net.TextField EmailAddressTextField;
        protected global::Ext.Net.TextField URLTextField;
        protected global::Ext.Net.TextArea DescriptionTextArea;
        protected global::Ext.Net.Checkbox IsActiveCheckbox;
    }
}
