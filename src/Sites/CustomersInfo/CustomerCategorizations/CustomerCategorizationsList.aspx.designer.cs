namespace IxtaBex.Sites.CustomersInfo.CustomerCategorizations
{
    public partial class CustomerCategorizationsList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource CustomerSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.Menu DeleteMenu;
        protected global::Ext.Net.MenuItem RemoveCustomerFromCategorization;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.MenuItem RemoveCategorization;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.ToolbarFill ToolbarFill1;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden IsSystemDefaultHiddenField;
        protected global::Ext.Net.Hidden StatusHiddenField;
        protected global::Ext.Net.Hidden CategorizationNameHiddenField;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Button HelpButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CategorizationNameTextField;
        protected global::Ext.Net.Button SearchButton;
        protected global::Ext.Net.Store CustomerStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.PagingToolbar PagingBar;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window AddModifyWindow;
    }
}
