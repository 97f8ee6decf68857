namespace IxtaBex.Sites.FAMS.DemandForms
{
    public partial class DemandFormsList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource DemandFormsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button ShowButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.ToolbarFill ToolbarFill1;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden SelectedFormNumberHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHF;
        protected global::Ext.Net.Hidden CurrentFiscalYearIdHF;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.TextField FormNumberTextField;
        protected global::Ext.Net.Button ListButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator3;
        protected global::Ext.Net.Button ListAllButton;
        protected global::Ext.Net.Store DemandFormStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window AddModifyWindow;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
