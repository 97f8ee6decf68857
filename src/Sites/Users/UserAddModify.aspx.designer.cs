namespace IxtaBex.Sites.Users
{
    public partial class UserAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource RolesSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.Hidden ButtonClicked;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox RoleComboBox;
        protected global::Ext.Net.Store RoleStore;
        protected global::Ext.Net.TextField UserNameTextField;
        protected global::Ext.Net.TextField FullNameTextField;
        protected global::Ext.Net.TextField ContactNumberTextField;
        protected global::Ext.Net.TextField EmailAddressTextField;
        protected global::Ext.Net.CompositeField PhotoUploadCompositeField;
        protected global::Ext.Net.FileUploadField PhotoUpload;
        protected global::Ext.Net.Button CapturePhotoButton;
        protected global::Ext.Net.Button SignatureButton;
        protected global::Ext.Net.TextField PasswordTextField;
        protected global::Ext.Net.TextField RetypePasswordTextField;
        protected global::Ext.Net.CompositeField MenuAccessCF;
        protected global::Ext.Net.MultiCombo MenuNamesComboBox;
        protected global::Ext.Net.Checkbox ChangeMenuPermissionCheckBox;
        protected global::Ext.Net.Checkbox IsActiveCheckbox;
        protected global::Ext.Net.Window PreviewWindow;
        protected global::Ext.Net.Window CapturePhotoWindow;
    }
}
