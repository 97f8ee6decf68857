namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingRangeList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource ReadingRangeSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource UsersSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.ComboBox UsersComboBox;
        protected global::Ext.Net.Store UsersStore;
        protected global::Ext.Net.CompositeField SNCF;
        protected global::Ext.Net.NumberField SNFromField;
        protected global::Ext.Net.NumberField SNToField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store ReadingRangeStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
