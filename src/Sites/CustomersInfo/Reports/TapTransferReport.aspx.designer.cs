namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class TapTransferReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.CompositeField DateCompositeField;
        protected global::Ext.Net.NumberField NepaliDateBSYearFrom;
        protected global::Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected global::Ext.Net.NumberField NepaliDateBSDateFrom;
        protected global::Ext.Net.NumberField NepaliDateBSYearTo;
        protected global::Ext.Net.NumberField NepaliDateBSMonthTo;
        protected global::Ext.Net.NumberField NepaliDateBSDateTo;
        protected global::Ext.Net.TextField CustomerCodeTextField;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
