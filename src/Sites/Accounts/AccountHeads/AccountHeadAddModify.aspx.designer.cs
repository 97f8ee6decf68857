namespace IxtaBex.Sites.Accounts.AccountHeads
{
    public partial class AccountHeadAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource ParentAccountHeadsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Button ResetButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.ComboBox MasterAccountHeadComboBox;
        protected global::Ext.Net.ComboBox ParentAccountHeadComboBox;
        protected global::Ext.Net.Store ParentAccountHeadStore;
        protected global::Ext.Net.ComboBox AccountMappingComboBox;
        protected global::Ext.Net.ComboBox TariffNameComboBox;
        protected global::Ext.Net.ComboBox PayrollParticularsComboBox;
        protected global::Ext.Net.TextField AccountHeadNameTextField;
        protected global::Ext.Net.TextField AccountHeadNameEnglishTextField;
        protected global::Ext.Net.ComboBox AccountTypeComboBox;
        protected global::Ext.Net.NumberField OpeningBalanceField;
        protected global::Ext.Net.CompositeField DepreciationCF;
        protected global::Ext.Net.Checkbox AllowDepreciationCheckBox;
        protected global::Ext.Net.NumberField DepreciationRateField;
        protected global::Ext.Net.ComboBox BudgetMasterAccountHeadComboBox;
        protected global::Ext.Net.ComboBox MonthlyPratibedanComboBox;
        protected global::Ext.Net.NumberField ReportSNField;
        protected global::Ext.Net.TextField ContactNameTextField;
        protected global::Ext.Net.TextField AddressTextField;
        protected global::Ext.Net.TextField ContactNumberTextField;
        protected global::Ext.Net.TextArea RemarksTextArea;
        protected global::Ext.Net.Checkbox IsActiveCheckBox;
    }
}
