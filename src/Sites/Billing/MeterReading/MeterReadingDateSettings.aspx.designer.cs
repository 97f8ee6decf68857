namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingDateSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::Ext.Net.Viewport Viewport1;

        protected global::Ext.Net.Panel Panel1;

        protected global::Ext.Net.Toolbar Toolbar2;

        protected global::Ext.Net.Button SaveButton;

        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;

        protected global::Ext.Net.Button CloseButton;

        protected global::Ext.Net.Hidden SelectedIdHiddenField;

        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;

        protected global::Ext.Net.Button HelpButton;

        protected global::Ext.Net.GridPanel GridPanel1;

        protected global::Ext.Net.Toolbar Toolbar1;

        protected global::Ext.Net.ComboBox TypeComboBox;

        protected global::Ext.Net.Button ListButton;

        protected global::Ext.Net.Store ReadingDateStore;

        protected global::Ext.Net.NumberField ReadingDateField;

        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;

        protected global::Ext.Net.PagingToolbar PagingBar;
    }
}
