namespace IxtaBex.Sites.Billing.BillRateSettings
{
    public partial class BillRateSettingAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource UnitTariffSettingsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource TapTypesSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource PipeSizesSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden OrderIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField CF1;
        protected global::Ext.Net.ComboBox TapTypesComboBox;
        protected global::Ext.Net.Store TapTypesStore;
        protected global::Ext.Net.ComboBox PipeSizesComboBox;
        protected global::Ext.Net.Store PipeSizesStore;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.ComboBox ChargeTypeComboBox;
        protected global::Ext.Net.NumberField UnitFromField;
        protected global::Ext.Net.NumberField UnitToField;
        protected global::Ext.Net.CompositeField RateDiscountCF;
        protected global::Ext.Net.NumberField RatePerUnitField;
        protected global::Ext.Net.Checkbox AllowDiscount;
        protected global::Ext.Net.NumberField DiscountPercentNumberField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store UnitTariffSettingsStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
