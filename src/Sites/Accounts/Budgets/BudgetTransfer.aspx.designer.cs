namespace IxtaBex.Sites.Accounts.Budgets
{
    public partial class BudgetTransfer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AccountHeadsFromSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AccountHeadsToSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden AccountHeadFromAmountHiddenField;
        protected global::Ext.Net.Hidden AccountHeadToAmountHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.CompositeField AccountHeadFromCF;
        protected global::Ext.Net.ComboBox AccountHeadFromComboBox;
        protected global::Ext.Net.Store AccountHeadFromStore;
        protected global::Ext.Net.NumberField AccountHeadFromAmountField;
        protected global::Ext.Net.CompositeField AccountHeadToCF;
        protected global::Ext.Net.ComboBox AccountHeadToComboBox;
        protected global::Ext.Net.Store AccountHeadToStore;
        protected global::Ext.Net.NumberField AccountHeadToAmountField;
        protected global::Ext.Net.NumberField AmountField;
    }
}
