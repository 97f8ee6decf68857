namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class AssetsPujikaran
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource AssetsGroupSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource SuppliersSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AssetsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden CurrentFiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden UnitIdHiddenField;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.ComboBox PujikaranTypeComboBox;
        protected global::Ext.Net.NumberField MaintenanceDemandFromNumberField;
        protected global::Ext.Net.CompositeField AssetsCompositeField;
        protected global::Ext.Net.ComboBox AssetsGroupComboBox;
        protected global::Ext.Net.Store AssetsGroupStore;
        protected global::Ext.Net.ComboBox AssetsComboBox;
        protected global::Ext.Net.Store AssetsStore;
        protected global::Ext.Net.CompositeField AmountCF;
        protected global::Ext.Net.TextField BillField;
        protected global::Ext.Net.ComboBox SuppliersComboBox;
        protected global::Ext.Net.Store SuppliersStore;
        protected global::Ext.Net.NumberField AmountField;
        protected global::Ext.Net.TextArea RemarksTextArea;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
