namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VoucherPrintPreview
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.SqlDataSource BanksSqlDataSource;

        protected global::Ext.Net.Panel ReportPanel;

        protected global::Ext.Net.Toolbar ReportToolBar;

        protected global::Ext.Net.Button PrintButton;

        protected global::Ext.Net.ComboBox BankNameComboBox;

        protected global::Ext.Net.Store BanksStore;

        protected global::Ext.Net.Button CheckDisplayButton;

        protected global::Ext.Net.Button CloseButton;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
    }
}
