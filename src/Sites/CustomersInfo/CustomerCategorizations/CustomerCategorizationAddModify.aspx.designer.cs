namespace IxtaBex.Sites.CustomersInfo.CustomerCategorizations
{
    public partial class CustomerCategorizationAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.TextField CategorizationNameTextField;
        protected global::Ext.Net.ToolTip ToolTip37;
        protected global::Ext.Net.ComboBox CategorizationTypeComboBox;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.NumberField MeterReadingNumberField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip SaveToolTip;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
