namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    public partial class MaintenanceEntryAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource UnitsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource DemandFormsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip SaveToolTip;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden UnitIdHiddenField;
        protected global::Ext.Net.Hidden MaintenanceDemandFormIdHF;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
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
        protected global::Ext.Net.TextField MaintenanceTopicTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.CompositeField BillCF;
        protected global::Ext.Net.TextField BillNumberField;
        protected global::Ext.Net.NumberField TotalBillVATAmountField;
        protected global::Ext.Net.NumberField TotalBillAmountField;
        protected global::Ext.Net.CompositeField StockItemsCF;
        protected global::Ext.Net.TextField ParticularsTextField;
        protected global::Ext.Net.NumberField QuantityField;
        protected global::Ext.Net.ComboBox UnitComboBox;
        protected global::Ext.Net.Store Store3;
        protected global::Ext.Net.NumberField RateField;
        protected global::Ext.Net.Button AddToTableButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel2;
        protected global::Ext.Net.Store DemandFormsStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
