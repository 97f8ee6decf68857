namespace IxtaBex.Sites.Billing
{
    public partial class FineClear
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FineClearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource OtherTariffSettingsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.CompositeField CF1;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.MultiCombo MonthsComboBox;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.ComboBox FineClearTypeComboBox;
        protected global::Ext.Net.NumberField DiscountAmountField;
        protected global::Ext.Net.Checkbox OnlyFineClearCheckBox;
        protected global::Ext.Net.Checkbox FullFineClearWithCertainTariffCheckbox;
        protected global::Ext.Net.CompositeField CompositeField1;
        protected global::Ext.Net.ComboBox ParticularsComboBox;
        protected global::Ext.Net.Store OtherTariffSettingsStore;
        protected global::Ext.Net.NumberField AmountField;
        protected global::Ext.Net.Checkbox AllowDiscountInItemsOnlyCheckbox;
        protected global::Ext.Net.TextField RemarksTextField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store FineClearStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
