namespace IxtaBex.Sites.Payroll.Reports {

    public partial class PaySlipReport {
        /// <summary>form1 control.</summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>ScriptManager1 control.</summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        /// <summary>FiscalYearsSqlDataSource control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;

        /// <summary>StaffsSqlDataSource control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource StaffsSqlDataSource;

        /// <summary>MonthsSqlDataSource control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;

        /// <summary>MonthsToSqlDataSource control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource MonthsToSqlDataSource;

        /// <summary>Panel1 control.</summary>
        protected global::Ext.Net.Panel Panel1;

        /// <summary>LoggedUserIdHiddenField control.</summary>
        protected global::Ext.Net.Hidden LoggedUserIdHiddenField;

        /// <summary>ReportTypeComboBox control.</summary>
        protected global::Ext.Net.ComboBox ReportTypeComboBox;

        /// <summary>FiscalYearsComboBox control.</summary>
        protected global::Ext.Net.ComboBox FiscalYearsComboBox;

        /// <summary>FiscalYearsStore control.</summary>
        protected global::Ext.Net.Store FiscalYearsStore;

        /// <summary>MonthsCF control.</summary>
        protected global::Ext.Net.CompositeField MonthsCF;

        /// <summary>MonthsComboBox control.</summary>
        protected global::Ext.Net.ComboBox MonthsComboBox;

        /// <summary>MonthsStore control.</summary>
        protected global::Ext.Net.Store MonthsStore;

        /// <summary>MonthsToComboBox control.</summary>
        protected global::Ext.Net.ComboBox MonthsToComboBox;

        /// <summary>MonthsToStore control.</summary>
        protected global::Ext.Net.Store MonthsToStore;

        /// <summary>StaffNameComboBox control.</summary>
        protected global::Ext.Net.ComboBox StaffNameComboBox;

        /// <summary>StaffsStore control.</summary>
        protected global::Ext.Net.Store StaffsStore;

        /// <summary>BankCF control.</summary>
        protected global::Ext.Net.CompositeField BankCF;

        /// <summary>BankNameTextField control.</summary>
        protected global::Ext.Net.TextField BankNameTextField;

        /// <summary>BankAddressTextField control.</summary>
        protected global::Ext.Net.TextField BankAddressTextField;

        /// <summary>DateTextField control.</summary>
        protected global::Ext.Net.TextField DateTextField;

        /// <summary>CF2 control.</summary>
        protected global::Ext.Net.CompositeField CF2;

        /// <summary>ShowReportButton control.</summary>
        protected global::Ext.Net.Button ShowReportButton;

        /// <summary>ToolbarSeparator1 control.</summary>
        protected global::Ext.Net.ToolbarSeparator ToolbarSeparator1;

        /// <summary>CloseButton control.</summary>
        protected global::Ext.Net.Button CloseButton;

        /// <summary>KeyMapId control.</summary>
        protected global::Ext.Net.KeyMap KeyMapId;

        /// <summary>ReportViewer1 control.</summary>
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        /// <summary>SqlDataSource1 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        /// <summary>SqlDataSource2 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        /// <summary>SqlDataSource3 control.</summary>
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
    }
}
