namespace IxtaBex.Sites.CustomersInfo.TapRepairs
{
    public partial class OtherRepairAddModify
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.ToolTip SaveToolTip;
        protected global::Ext.Net.ToolbarSeparator TS;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.Hidden SelectedId;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.FormPanel AddModifyFormPanel;
        protected global::Ext.Net.Hidden FiscalYearIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.ToolTip ToolTip3;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.ToolTip ToolTip4;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.ToolTip ToolTip7;
        protected global::Ext.Net.CompositeField ComplainerInfoCF;
        protected global::Ext.Net.TextField ComplainByTextField;
        protected global::Ext.Net.TextField ComplainAddressTextField;
        protected global::Ext.Net.TextArea ComplainDescriptionTextArea;
        protected global::Ext.Net.ToolTip ToolTip1;
        protected global::Ext.Net.CompositeField RepairDateCF;
        protected global::Ext.Net.NumberField RepairYear;
        protected global::Ext.Net.ToolTip ToolTip6;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.NumberField RepairMonth;
        protected global::Ext.Net.ToolTip ToolTip9;
        protected global::Ext.Net.Label Label2;
        protected global::Ext.Net.NumberField RepairDay;
        protected global::Ext.Net.ToolTip ToolTip10;
        protected global::Ext.Net.TextArea RemarksTextArea;
        protected global::Ext.Net.ToolTip ToolTip8;
        protected global::Ext.Net.Checkbox IsCompletedCheckBox;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
