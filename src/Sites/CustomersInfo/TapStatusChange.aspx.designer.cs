namespace IxtaBex.Sites.CustomersInfo
{
    public partial class TapStatusChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource TapStatusSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource TapStatusChangeSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.CompositeField CustomerInfoCF;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.ToolTip ToolTip5;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.ToolTip ToolTip2;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.ComboBox TapStatusComboBox;
        protected global::Ext.Net.Store TapStatusStore;
        protected global::Ext.Net.TextField RemaksTextField;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store TapStatusChangeStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.KeyMap KeyMapId;
    }
}
