namespace IxtaBex.Sites.Core
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::Ext.Net.Viewport Viewport1;

        protected global::Ext.Net.Panel Panel1;

        protected global::Ext.Net.Toolbar Toolbar1;

        protected global::Ext.Net.Button SaveButton;

        protected global::Ext.Net.Button ResetButton;

        protected global::Ext.Net.Hidden ButtonClicked;

        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;

        protected global::Ext.Net.Button CloseButton;

        protected global::Ext.Net.Hidden SelectedId;

        protected global::Ext.Net.FormPanel ChangePasswordFormPanel;

        protected global::Ext.Net.Hidden UserIdHiddenField;

        protected global::Ext.Net.TextField OldPasswordTextField;

        protected global::Ext.Net.TextField NewPasswordTextField;

        protected global::Ext.Net.TextField ReenterNewPasswordTextField;
    }
}
