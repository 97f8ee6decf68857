namespace IxtaBex.Sites.Billing
{
    public partial class AdvanceDepositDiscountSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource AdvnaceDepositDiscountSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden OrderIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.NumberField AmountFromField;
        protected global::Ext.Net.NumberField AmountToField;
        protected global::Ext.Net.CompositeField CF;
        protected global::Ext.Net.NumberField DiscountPercentNumberField;
        protected global::Ext.Net.Checkbox NoDiscountToMinUnitCheckBox;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store AdvnaceDepositDiscountStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
