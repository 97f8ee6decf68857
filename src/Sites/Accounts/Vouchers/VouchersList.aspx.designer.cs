namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VouchersList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManger1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.Menu AddNewMenu;
        protected global::Ext.Net.MenuItem GeneralVoucherEntryMenuItem;
        protected global::Ext.Net.MenuItem PaymentVoucherEntryMenuItem;
        protected global::Ext.Net.MenuItem ReceiptVoucherEntryMenuItem;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.Button CopyVoucherButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button ShowVoucherDetailButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button ChequeReprintButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator5;
        protected global::Ext.Net.Button ExportButton;
        protected global::Ext.Net.Menu ExportMenu;
        protected global::Ext.Net.MenuItem ExcelExport;
        protected global::Ext.Net.MenuItem PdfExport;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator3;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.ToolbarFill ToolbarFill1;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden StatusHiddenField;
        protected global::Ext.Net.Hidden FormatTypeHiddenField;
        protected global::Ext.Net.Button HelpButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Hidden CurrentFiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden VoucherTypeHiddenField;
        protected global::Ext.Net.Hidden JournalVoucherIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.ComboBox VoucherTypeComboBox;
        protected global::Ext.Net.CompositeField DateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel1;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.Label NepaliDateSepLabel2;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.CompositeField DateToCF;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.Label NepaliDateSepLabel3;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.Label NepaliDateSepLabel4;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.Button ListVouchersButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator4;
        protected global::Ext.Net.NumberField VoucherNumberField;
        protected global::Ext.Net.Button SearchButton;
        protected global::Ext.Net.Store Store1;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.PagingToolbar PagingBar;
        protected global::Ext.Net.Window AddModifyWindow;
        protected global::Ext.Net.Window ShowVoucherDetailWindow;
    }
}
