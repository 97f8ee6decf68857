namespace IxtaBex.Sites.Core
{
    public partial class ConfirmationWindow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel ChangePasswordFormPanel;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden CustomerCodeHiddenField;
        protected global::Ext.Net.TextField UserNameTextField;
        protected global::Ext.Net.TextField PasswordTextField;
    }
}
