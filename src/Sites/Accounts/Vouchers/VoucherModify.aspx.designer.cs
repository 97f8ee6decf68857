namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VoucherModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource TempJournalVoucherDetailsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AccountHeadsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SuppliersSqlDataSource;
        protected global::Ext.Net.Store AccountHeadStore;
        protected global::Ext.Net.Store SuppliersStore;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button AddNewButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden JournalVoucherIdHiddenField;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.ComboBox VoucherTypeComboBox;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.Button AddRowButton;
        protected global::Ext.Net.Store JournalVoucherStore;
        protected global::Ext.Net.ComboBox AccountHeadComboBox;
        protected global::Ext.Net.ComboBox SuppliersComboBox;
        protected global::Ext.Net.TextField StatementReferenceTextField;
        protected global::Ext.Net.NumberField DebitAmountField;
        protected global::Ext.Net.NumberField CreditAmountField;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.CompositeField ChequeDetailsCF;
        protected global::Ext.Net.TextField ChequeNumberTextField;
        protected global::Ext.Net.NumberField ChequeAmountNumberField;
        protected global::Ext.Net.Checkbox IsAcPayeeCheckBox;
        protected global::Ext.Net.CompositeField PaymentReceiverCF;
        protected global::Ext.Net.TextField PaymentReceivedByTextField;
        protected global::Ext.Net.NumberField ReceivedAmountNumberField;
        protected global::Ext.Net.TextArea NarrationTextArea;
        protected global::Ext.Net.FileUploadField DocsFUF;
    }
}
