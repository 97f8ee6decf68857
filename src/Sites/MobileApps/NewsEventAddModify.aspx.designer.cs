namespace IxtaBex.Sites.MobileApps
{
    public partial class NewsEventAddModify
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
        protected global::Ext.Net.Hidden LoggedUserIdHF;
        protected global::Ext.Net.TextField DateTextField;
        protected global::Ext.Net.TextField TitleTextField;
        protected global::Ext.Net.TextArea DescriptionField;
        protected global::Ext.Net.Checkbox IsActiveCheckBox;
    }
}
