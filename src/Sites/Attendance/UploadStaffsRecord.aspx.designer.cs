namespace IxtaBex.Sites.Attendance
{
    public partial class UploadStaffsRecord
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.Button UploadButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Checkbox SelectAllCheckBox;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store AttendanceUserRecordsStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.PagingToolbar PagingBar;
    }
}
