namespace IxtaBex.Sites.Billing.Reports
{
    public partial class OutstandingReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.SqlDataSource WardNumberSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource AreaNumberSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MeterReadersSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected global::Ext.Net.Panel Panel1;
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;
        protected global::Ext.Net.Hidden SNFromHiddenField;
        protected global::Ext.Net.Hidden SNToHiddenField;
        protected global::Ext.Net.ComboBox ReportTypeComboBox;
        protected global::Ext.Net.ComboBox WardNumberComboBox;
        protected global::Ext.Net.Store WardNumberStore;
        protected global::Ext.Net.ComboBox AreaNumberComboBox;
        protected global::Ext.Net.Store AreaNumberStore;
        protected global::Ext.Net.ComboBox MeterReadersComboBox;
        protected global::Ext.Net.Store MeterReadersStore;
        protected global::Ext.Net.ComboBox OutstandingCalculationTypeComboBox;
        protected global::Ext.Net.CompositeField OutstandingTypeCF;
        protected global::Ext.Net.MultiCombo OutstandingTypeComboBox;
        protected global::Ext.Net.Checkbox AllOutstandingTypeCheckBox;
        protected global::Ext.Net.CompositeField SelectedFYMonthCF;
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;
        protected global::Ext.Net.Store FiscalYearsStore;
        protected global::Ext.Net.ComboBox MonthsComboBox;
        protected global::Ext.Net.Store MonthsStore;
        protected global::Ext.Net.NumberField LapsedDaysField;
        protected global::Ext.Net.CompositeField AmountCF;
        protected global::Ext.Net.NumberField AmountFrom;
        protected global::Ext.Net.Label Label5;
        protected global::Ext.Net.NumberField AmountTo;
        protected global::Ext.Net.CompositeField DaysFieldCF;
        protected global::Ext.Net.NumberField DaysField;
        protected global::Ext.Net.NumberField SendMessageToDaysCrossedField;
        protected global::Ext.Net.Label Label1;
        protected global::Ext.Net.CompositeField CF2;
        protected global::Ext.Net.Button ShowReportButton;
        protected global::Ext.Net.Button ShowDueLetterButton;
        protected global::Ext.Net.Button SendSMSButton;
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected global::Ext.Net.Button CloseButton;
        protected global::Ext.Net.KeyMap KeyMapId;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::Ext.Net.Window PreviewWindow;
    }
}
