namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class UnitDiscountReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.CompositeField UnitCF;
        protected global::Ext.Net.NumberField UnitFrom;
        protected global::Ext.Net.Label Label5;
        protected global::Ext.Net.NumberField UnitTo;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
