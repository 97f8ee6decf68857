namespace IxtaBex.Sites.Billing
{
    public partial class ReceiptDelete
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden CurrentFiscalYearIdHiddenField;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField CF;
        protected global::Ext.Net.NumberField ReceiptNumber;
        protected global::Ext.Net.Button PreviewButton;
        protected global::Ext.Net.TextField RemarksTextField;
        protected global::Ext.Net.CompositeField UserCF;
        protected global::Ext.Net.TextField UserNameTextField;
        protected global::Ext.Net.TextField PasswordTextField;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.Button PrintButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
