namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class InventoryLedger
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource StockItemsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden FormatTypeHiddenField;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.CompositeField DateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.Label Label2;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.Label Label4;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.Label Label5;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.ComboBox StockItemsComboBox;
        protected global::Ext.Net.Store StockItemsStore;
        protected global::Ext.Net.Button SearchButton;
        protected global::Ext.Net.Button PrintPreviewButton;
        protected global::Ext.Net.Button ExportButton;
        protected global::Ext.Net.Menu ExportMenu;
        protected global::Ext.Net.MenuItem ExcelExport;
        protected global::Ext.Net.MenuItem PdfExport;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store Store1;
    }
}
