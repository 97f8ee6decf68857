namespace IxtaBex.Sites.Billing
{
    public partial class ReceiptReprint
    {
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.NumberField ReceiptNumber;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.Button PrintButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
