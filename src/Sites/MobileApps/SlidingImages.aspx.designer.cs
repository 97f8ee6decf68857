namespace IxtaBex.Sites.MobileApps
{
    public partial class SlidingImages
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.ComboBox SlideNumberComboBox;
        protected global::Ext.Net.FileUploadField PhotoUpload;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
