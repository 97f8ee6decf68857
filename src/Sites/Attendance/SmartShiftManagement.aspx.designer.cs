namespace IxtaBex.Sites.Attendance
{
    public partial class SmartShiftManagement
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource ShiftsManagementSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource ShiftsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource StaffsSqlDataSource;
        protected global::Ext.Net.Hidden SelectedIdHiddenField;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox StaffsComboBox;
        protected global::Ext.Net.Store StaffsStore;
        protected global::Ext.Net.CompositeField CF1;
        protected global::Ext.Net.NumberField DateFromField;
        protected global::Ext.Net.NumberField DateToField;
        protected global::Ext.Net.ComboBox ShiftComboBox;
        protected global::Ext.Net.Store ShiftsStore;
        protected global::Ext.Net.Button SaveButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store ShiftsManagementStore;
        protected global::Ext.Net.RowSelectionModel RowSelectionModel1;
    }
}
