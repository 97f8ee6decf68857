namespace IxtaBex.Sites.FAMS.InventoryTypes
{
    public partial class InventoryTypeAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource ParentInventorySqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource UnitSettingsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource LocationsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource TariffsNameSqlDataSource;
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
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox ItemTypeComboBox;
        protected global::Ext.Net.ComboBox ParentInventoryItemComboBox;
        protected global::Ext.Net.Store ParentInventoryStore;
        protected global::Ext.Net.ComboBox TariffNameComboBox;
        protected global::Ext.Net.Store Store3;
        protected global::Ext.Net.CompositeField ItemNameCF;
        protected global::Ext.Net.TextField StockItemNameTextField;
        protected global::Ext.Net.Checkbox MakeThisParentGroupCheckBox;
        protected global::Ext.Net.Checkbox TreatAsItemCheckbox;
        protected global::Ext.Net.Checkbox IsNewAssetsCheckbox;
        protected global::Ext.Net.ComboBox LocationComboBox;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.NumberField DepreciationRateField;
        protected global::Ext.Net.CompositeField AssetsDetailsCF;
        protected global::Ext.Net.TextField CompanyNameTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.TextField ModelTextField;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.TextField SerialNumberTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.ComboBox UnitsComboBox;
        protected global::Ext.Net.Store Store2;
        protected global::Ext.Net.CompositeField QuantityCF;
        protected global::Ext.Net.NumberField OpeningQuantityField;
        protected global::Ext.Net.NumberField TotalAmountField;
        protected global::Ext.Net.Checkbox IncludeInEstimateFormCheckbox;
        protected global::Ext.Net.NumberField EstimateQuantityField;
        protected global::Ext.Net.ComboBox StatusComboBox;
        protected global::Ext.Net.Checkbox IsActiveCheckBox;
    }
}
