namespace IxtaBex.Sites.MobileApps
{
    public partial class BoardMembers
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource BoardMembersSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden SelectedIdHiddenField;
        protected global::Ext.Net.Hidden ImagePathHiddenField;
        protected global::Ext.Net.TextField NameTextField;
        protected global::Ext.Net.TextField PostTextField;
        protected global::Ext.Net.TextField ContactNumberTextField;
        protected global::Ext.Net.FileUploadField PhotoUpload;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store BoardMembersStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
    }
}
