namespace IxtaBex.Sites.FAMS.UnitSettings
{
    public partial class UnitSettingAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.Hidden ButtonClicked;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.TextField UnitSettingNameTextField;
        protected global::Ext.Net.ComboBox BaseUnitComboBox;
        protected global::Ext.Net.Store Store2;
        protected global::Ext.Net.ComboBox CompareUnitComboBox;
        protected global::Ext.Net.Store Store3;
        protected global::Ext.Net.NumberField ValueNumberField;
    }
}
