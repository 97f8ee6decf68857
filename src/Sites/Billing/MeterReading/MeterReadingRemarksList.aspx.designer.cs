namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingRemarksList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.ToolbarFill ToolbarFill1;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden IsSystemHiddenField;
        protected global::Ext.Net.Hidden StatusHiddenField;
        protected global::Ext.Net.Hidden FormatTypeHiddenField;
        protected global::Ext.Net.Button HelpButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.PagingToolbar PagingBar;
        protected global::Ext.Net.Window AddModifyWindow;
    }
}
