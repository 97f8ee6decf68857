namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingAvgPreviousPost
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Ext.Net.ResourceManager ResourceManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::Ext.Net.Viewport Viewport1;
        protected global::Ext.Net.FormPanel FormPanel1;
        protected global::Ext.Net.Button ReadingPostButton;
        protected global::Ext.Net.ComboBox ReadingPostTypeComboBox;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.ComboBox MonthsComboBox;
        protected global::Ext.Net.NumberField UnitField;
    }
}
