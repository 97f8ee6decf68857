namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
