namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomersList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource CustomerSqlDataSource;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden FormatTypeHiddenField;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerOldCodeTextField;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.Button ListAllButton;
        protected global::Ext.Net.ComboBox AdvanceSearchComboBox;
        protected global::Ext.Net.TextField AdvanceSearchTextField;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store CustomerStore;
        protected global::Ext.Net.Window AddModifyWindow;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
