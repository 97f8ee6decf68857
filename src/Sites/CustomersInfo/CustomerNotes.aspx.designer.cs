namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerNotes
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden CustomerIdHiddenField;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Ext.Net.TextField CustomerNameTextField;
        protected global::Ext.Net.TextField CustomerAddressTextField;
        protected global::Ext.Net.TextArea NotesTextField;
    }
}
