namespace IxtaBex.Sites.Billing
{
    public partial class FineDiscountSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FineDiscountSettingsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource OtherTariffSettingsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField DayCF;
        protected global::Ext.Net.NumberField DayFromField;
        protected global::Ext.Net.NumberField DayToField;
        protected global::Ext.Net.CompositeField PercentageCompositeField;
        protected global::Ext.Net.Checkbox DiscountCheckBox;
        protected global::Ext.Net.NumberField DiscountPercentageNumberField;
        protected global::Ext.Net.Checkbox NoDiscountToMinUnitCheckBox;
        protected global::Ext.Net.Checkbox FineCheckbox;
        protected global::Ext.Net.NumberField FinePercentageNumberField;
        protected global::Ext.Net.CompositeField ParticularsCF;
        protected global::Ext.Net.ComboBox ParticularsComboBox;
        protected global::Ext.Net.Store OtherTariffSettingsStore;
        protected global::Ext.Net.TextField AmountTextField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store FineDiscountSettingsStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
