namespace IxtaBex.Sites.Payroll
{
    public partial class PayrollParticularsValueEntry
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource PayrollSettingsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Hidden ButtonClicked;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox ParticularsComboBox;
        protected global::Ext.Net.Store ParticularsStore;
        protected global::Ext.Net.CompositeField CF;
        protected global::Ext.Net.NumberField ValueField;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Ext.Net.Store Store;
        protected global::Ext.Net.NumberField NewValueField;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.PagingToolbar PagingBar;
    }
}
