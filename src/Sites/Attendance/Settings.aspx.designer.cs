namespace IxtaBex.Sites.Attendance
{
    public partial class Settings
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource DeviceSettingsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource ShiftSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource DevicesSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserHiddenField;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden FormTypeHiddenField;
        protected global::Ext.Net.FormPanel AttendanceSettingFormPanel;
        protected global::Ext.Net.TabPanel DeviceSettingsTabPanel;
        protected global::Ext.Net.Panel DeviceSettingsPanel;
        protected global::Ext.Net.GridPanel DeviceSettingsGridPanel;
        protected global::Ext.Net.Toolbar Toolbar1;
        protected global::Ext.Net.Button SaveDeviceSettingsButton;
        protected global::Ext.Net.ToolbarSeparator TS1;
        protected global::Ext.Net.ComboBox DeviceIdComboBox;
        protected global::Ext.Net.Store DeviceStore;
        protected global::Ext.Net.Button ConnectDeviceButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected global::Ext.Net.Button ImportLogsButton;
        protected global::Ext.Net.Store DeviceSettingsStore;
        protected global::Ext.Net.NumberField LicenseNumberField;
        protected global::Ext.Net.TextField IpAddressTextField;
        protected global::Ext.Net.NumberField PortNumberField;
        protected global::Ext.Net.NumberField DevicePasswordField;
        protected global::Ext.Net.NumberField TimeOutField;
        protected global::Ext.Net.ComboBox DeviceModelComboBox;
        protected global::Ext.Net.Checkbox IsActiveCheckBox;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
        protected global::Ext.Net.Panel ShiftSettingsPanel;
        protected global::Ext.Net.TextField ShiftNameTextField;
        protected global::Ext.Net.TextField EarliestInField;
        protected global::Ext.Net.TextField CheckInField;
        protected global::Ext.Net.CompositeField CF1;
        protected global::Ext.Net.TextField CheckOutField;
        protected global::Ext.Net.Checkbox NeedCheckOutCheckBox;
        protected global::Ext.Net.TextField LatestOutField;
        protected global::Ext.Net.Checkbox StatusCheckBox;
        protected global::Ext.Net.Button SaveShiftSettingsButton;
        protected global::Ext.Net.GridPanel ShiftGridPanel;
        protected global::Ext.Net.Toolbar Toolbar2;
        protected global::Ext.Net.Button EditButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button DeleteButton;
        protected global::Ext.Net.Store ShiftStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel2;
        protected global::Ext.Net.Panel ReVerifyLogPanel;
        protected global::Ext.Net.CompositeField NepaliDateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYear;
        protected global::Ext.Net.Label Label21;
        protected global::Ext.Net.NumberField NepaliDateBSMonth;
        protected global::Ext.Net.Label Label3;
        protected global::Ext.Net.NumberField NepaliDateBSDate;
        protected global::Ext.Net.Button ReverifyButton;
    }
}
