namespace IxtaBex.Sites.CustomersInfo
{
    public partial class MembersList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource MemberSqlDataSource;
        protected global::Ext.Net.Hidden SelectedDataIdHiddenField;
        protected global::Ext.Net.Hidden FormatTypeHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.TextField MemberCodeTextField;
        protected global::Ext.Net.TextField MemberNameTextField;
        protected global::Ext.Net.Button ListAllButton;
        protected global::Ext.Net.GridPanel GridPanel1;
        protected global::Ext.Net.Store MemberStore;
        protected global::Ext.Net.Window AddModifyWindow;
    }
}
