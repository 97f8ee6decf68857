namespace IxtaBex.Sites.FAMS.PurchaseOrder
{
    public partial class PurchaseOrderAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource PurchaseOrderSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource StockItemsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource ItemUsagesSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SuppliersSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip SaveToolTip;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden UnitIdHiddenField;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearComboBox;
        protected global::Ext.Net.Store FiscalYearStore;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.CompositeField DemandFormCF;
        protected global::Ext.Net.NumberField DemandFormNumberField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField StaffNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField ItemUsageTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.ComboBox SuppliersComboBox;
        protected global::Ext.Net.Store SuppliersStore;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store PurchaseOrderStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.TextArea RemarksTextArea;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
