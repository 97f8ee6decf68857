namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class ItemsIssue
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource LocationsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar TopBarToolBar;
        protected global::Ext.Net.Button IssueButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.TableLayout TL;
        protected global::Ext.Net.Panel StockItemInfoPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Hidden FiscalYearHiddenField;
        protected global::Ext.Net.ComboBox ItemComboBox;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.Hidden ItemIdHiddenField;
        protected global::Ext.Net.Hidden StockQuantityHiddenField;
        protected global::Ext.Net.Label ParentItemNameLabel;
        protected global::Ext.Net.Label ItemNameLabel;
        protected global::Ext.Net.Label UnitTypeLabel;
        protected global::Ext.Net.Label StockQuantityLabel;
        protected global::Ext.Net.Panel ProfilePanel;
        protected global::Ext.Net.Toolbar TB2;
        protected global::Ext.Net.TextField CodeTextField;
        protected global::Ext.Net.Hidden UserIdHiddenField;
        protected global::Ext.Net.Hidden CodeNumberHiddenField;
        protected global::Ext.Net.Image PhotoImage;
        protected global::Ext.Net.Label CodeLabel;
        protected global::Ext.Net.Label NameLabel;
        protected global::Ext.Net.Label PostLabel;
        protected global::Ext.Net.Label StatusLabel;
        protected global::Ext.Net.FormPanel CheckOutFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.DateField IssueDateField;
        protected global::Ext.Net.CompositeField CF3;
        protected global::Ext.Net.NumberField Quantity;
        protected global::Ext.Net.DisplayField UnitField;
        protected global::Ext.Net.ComboBox LocationComboBox;
        protected global::Ext.Net.Store LocationStore;
        protected global::Ext.Net.Label IssueByLabel;
    }
}
