namespace IxtaBex.Sites.FAMS
{
    public partial class DepreciationSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource DepreciationSlabsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Checkbox DailyCalculationMethodCheckBox;
        protected global::Ext.Net.GridPanel DepreciationSettingsGridPanel;
        protected global::Ext.Net.Store DepreciationSettingsStore;
        protected global::Ext.Net.NumberField RateField;
    }
}
