namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerLedger
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource LedgerSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AdditionalLedgerSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden ReceiptNumberHiddenField;
        protected global::Ext.Net.Panel CustomerLedgerPanel;
        protected global::Ext.Net.TableLayout CenterTableLayout;
        protected global::Ext.Net.FormPanel LedgerPanel;
        protected global::Ext.Net.Toolbar TB1;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.Button ShowLedgerButton;
        protected global::Ext.Net.ToolbarSeparator TBS1;
        protected global::Ext.Net.Button PrintLedgerButton;
        protected global::Ext.Net.GridPanel LedgerGridPanel;
        protected global::Ext.Net.Store LedgerStore;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
