namespace IxtaBex.Sites.DataAnalysis
{
    public partial class WaterProductionDistribution
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected global::Ext.Net.Button ChartButton;
        protected global::Ext.Net.Menu ChartMenu;
        protected global::Ext.Net.MenuItem ChartLineMenuItem;
        protected global::Ext.Net.MenuSeparator MenuSeparator1;
        protected global::Ext.Net.MenuItem ChartBarMenuItem;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
    }
}
