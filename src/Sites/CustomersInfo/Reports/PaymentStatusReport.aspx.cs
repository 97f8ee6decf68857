/*
 * Builds a payment status report in two steps through the same page. ShowReportButton_Click checks
 * the fiscal year, month range and payment type, then redirects back to this page with those
 * choices in the query string. On that non-postback request, Page_Load reads ReportType, FYID,
 * MIDF, MIDT and DL. It picks one of six SELECT statements, gives SqlDataSource2 the query and its
 * parameters, and shows ReportViewer1 with the local RDLC report. MonthsFromComboBox_Select keeps
 * the "to" month list limited to months at or after the chosen start. For type 3 only, the handler
 * also builds a comma-separated DL list, and Page_Load turns it into LIKE conditions.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public class PaymentStatusReport : BasePageClass
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource MonthsSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource MonthsToSqlDataSource;
        protected Ext.Net.Panel Panel1;
        /// <summary>
        /// Filled from Session["UserId"] on the first load of the page.
        /// </summary>
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox FiscalYearsComboBox;
        protected Ext.Net.Store FiscalYearsStore;
        protected Ext.Net.CompositeField MonthsCF;
        protected Ext.Net.ComboBox MonthsFromComboBox;
        protected Ext.Net.Store MonthsStore;
        protected Ext.Net.ComboBox MonthsToComboBox;
        protected Ext.Net.Store MonthsToStore;
        protected Ext.Net.ComboBox PaymentTypeComboBox;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is set up only when IsPostBack is false, which holds for the redirected
            // request that carries the query string.
            if (!IsPostBack)
            {
                // The Session indexer returns null for a missing key, so ToString throws here if
                // UserId was never stored.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string reportType;
                string fiscalYearId;
                string monthFromId;
                string monthToId;

                reportType = Context.Request.QueryString["ReportType"];


                fiscalYearId = Context.Request.QueryString["FYID"];
                monthFromId = Context.Request.QueryString["MIDF"];
                monthToId = Context.Request.QueryString["MIDT"];


                string query;
                // With no ReportType the page was opened without filters, so only the form is
                // shown and no query is set.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // These three are added for every report type; each value is the raw query
                    // string text, or null if the key is absent.
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", fiscalYearId);
                    SqlDataSource2.SelectParameters.Add("MonthFrom", monthFromId);
                    SqlDataSource2.SelectParameters.Add("MonthTo", monthToId);

                    if (reportType == "1")
                    {
                        // Type 1 takes rows with PaymentStatus '0'. It reports TotalAmountToPay as
                        // the sum of TotalAmount plus the sum of AddedOutstandingAmount, rather
                        // than the TotalAmountToPay column the other MeterReadingEntryView
                        // branches sum.
                        query = @"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                SUM(PaidAmountFromAdvance) AS PaidAmountFromAdvance, 
                                                SUM(TotalAmount) + SUM(AddedOutstandingAmount) AS TotalAmountToPay,
                                                PaymentStatus
                                            FROM MeterReadingEntryView                                                                                            
                                            WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthFrom AND @MonthTo AND 
                                                PaymentStatus='0'
                                            GROUP BY CustomerCode, CustomerName, Address, TapStatusName, PaymentStatus
                                            ORDER BY CustomerCode;";
                    }
                    else if (reportType == "2")
                    {
                        // Type 2 takes PaymentStatus '2'; grouping by the customer columns and
                        // PaymentStatus gives one row per customer and status across the month
                        // range.
                        query = @"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                SUM(PaidAmountFromAdvance) AS PaidAmountFromAdvance, SUM(TotalAmountToPay) AS TotalAmountToPay,
                                                PaymentStatus
                                            FROM MeterReadingEntryView                                                                                            
                                            WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthFrom AND @MonthTo AND 
                                                PaymentStatus='2'
                                            GROUP BY CustomerCode, CustomerName, Address, TapStatusName, PaymentStatus
                                            ORDER BY CustomerCode;";
                    }
                    else if (reportType == "3")
                    {
                        // DL holds the month values built by ShowReportButton_Click; a missing DL
                        // is treated as empty, and RemoveEmptyEntries drops blank items.
                        string advancePaymentMonth = Context.Request.QueryString["DL"];

                        string[] advancePaymentMonths = (advancePaymentMonth ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        string monthCondition = "";
                        // Each DL entry becomes its own numbered parameter wrapped in slashes and
                        // wildcards. For example, DL "A,B" gives "DateBS LIKE @Month0 OR DateBS
                        // LIKE @Month1" with @Month0 = "%/A/%" and @Month1 = "%/B/%".
                        for (int i = 0; i < advancePaymentMonths.Length; i++)
                        {
                            if (i > 0)
                            {
                                monthCondition += " OR ";
                            }
                            monthCondition += "DateBS LIKE @Month" + i;
                            SqlDataSource2.SelectParameters.Add("Month" + i, "%/" + advancePaymentMonths[i] + "/%");
                        }

                        // Type 3 reads OnlinePaymentTransactionView row by row, with no grouping.
                        // It fills PaidAmountFromAdvance with 0 and PaymentStatus with 3 so the
                        // rows have the same columns as the other types. The month filter is on
                        // the DateBS text, not on MonthId.
                        query = string.Format(@"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                0 AS PaidAmountFromAdvance, ReceivedAmount AS TotalAmountToPay,
                                                3 AS PaymentStatus
                                            FROM OnlinePaymentTransactionView 
                                            WHERE FiscalYearId=@FiscalYearId AND ({0})
                                            ORDER BY CustomerLedgerId;", monthCondition);
                    }
                    else if (reportType == "4")
                    {
                        // Type 4 takes PaymentStatus '1' only.
                        query = @"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                SUM(PaidAmountFromAdvance) AS PaidAmountFromAdvance, SUM(TotalAmountToPay) AS TotalAmountToPay,
                                                PaymentStatus
                                            FROM MeterReadingEntryView                                                                                            
                                            WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthFrom AND @MonthTo AND
                                                PaymentStatus='1'
                                            GROUP BY CustomerCode, CustomerName, Address, TapStatusName, PaymentStatus
                                            ORDER BY CustomerCode;";
                    }
                    else if (reportType == "5")
                    {
                        // Type 5 covers statuses '1', '2' and '3' together; grouping keeps
                        // PaymentStatus, so a customer can show up once per status.
                        query = @"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                SUM(PaidAmountFromAdvance) AS PaidAmountFromAdvance, SUM(TotalAmountToPay) AS TotalAmountToPay,
                                                PaymentStatus
                                            FROM MeterReadingEntryView                                                                                            
                                            WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthFrom AND @MonthTo AND
                                                (PaymentStatus='1' OR PaymentStatus='2' OR PaymentStatus='3')
                                            GROUP BY CustomerCode, CustomerName, Address, TapStatusName, PaymentStatus
                                            ORDER BY CustomerCode;";
                    }
                    else
                    {
                        // Any ReportType other than 1 to 5 falls through to PaymentStatus '4'.
                        query = @"SELECT  CustomerCode, CustomerName, Address, TapStatusName, 
                                                SUM(PaidAmountFromAdvance) AS PaidAmountFromAdvance, SUM(TotalAmountToPay) AS TotalAmountToPay,
                                                PaymentStatus
                                            FROM MeterReadingEntryView                                                                                            
                                            WHERE FiscalYearId=@FiscalYearId AND MonthId BETWEEN @MonthFrom AND @MonthTo AND
                                                PaymentStatus='4'
                                            GROUP BY CustomerCode, CustomerName, Address, TapStatusName, PaymentStatus
                                            ORDER BY CustomerCode;";
                    }

                    // The command is set only after every branch has added its parameters, so the
                    // names in the text match the SelectParameters collection.
                    SqlDataSource2.SelectCommand = query;

                    // The report path is relative, and the viewer is made visible only after its
                    // data source command has been set.
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/PaymentStatusReport.rdlc";

                    ReportViewer1.Visible = true;
                }

            }
        }


        #endregion

        #region Compoents Events

        /// <summary>
        /// Runs when a start month is chosen. It clears the "to" box and rebinds MonthsToStore with
        /// active NepaliMonths whose MonthId is at or after the start, so the end month cannot come
        /// before it.
        /// </summary>
        protected void MonthsFromComboBox_Select(object sender, DirectEventArgs e)
        {
            if (MonthsFromComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            MonthsToComboBox.Text = "";
            // GetNepaliMonthId turns the combo value into the MonthId used in the >= comparison.
            string id = DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value);
            MonthsToSqlDataSource.SelectCommand =
                @"SELECT * FROM NepaliMonths 
                                                        WHERE MonthId >= @MonthId AND IsActive=1 ORDER BY MonthId;";
            // The clear comes first so that repeated selections do not pile up more than one
            // MonthId parameter.
            MonthsToSqlDataSource.SelectParameters.Clear();
            MonthsToSqlDataSource.SelectParameters.Add("MonthId", id);

            MonthsToStore.DataBind();
        }

        /// <summary>
        /// Checks the inputs in a fixed order: fiscal year, start month, end month, then payment
        /// type. The first empty one shows its message and stops the handler without redirecting.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            if (MonthsFromComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }
            // MIDF and MIDT carry MonthId values, matching the BETWEEN @MonthFrom AND @MonthTo
            // filter in Page_Load.
            string monthFromId = DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value);


            if (MonthsToComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }
            string monthToId = DataExtractionClass.GetNepaliMonthId(MonthsToComboBox.SelectedItem.Value);

            if (PaymentTypeComboBox.SelectedItem.Text == "")
            {
                // Shows a warning that names PaymentTypeComboBox.
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया भुक्तानीको अवस्था छान्नुहोस् ।", false, "PaymentTypeComboBox");
                return;
            }

            string advancePaymentMonth;
            // Only type 3 needs DL, because its view is filtered by the DateBS text rather than by
            // MonthId.
            if (PaymentTypeComboBox.SelectedItem.Value == "3")
            {
                // When the start and end combo values are equal, the raw combo value is used as
                // the single DL entry and ChangeToMonthSN is not called.
                if (MonthsFromComboBox.SelectedItem.Value == MonthsToComboBox.SelectedItem.Value)
                {
                    advancePaymentMonth = MonthsFromComboBox.SelectedItem.Value;
                }
                else
                {
                    advancePaymentMonth = "";

                    string month;
                    // Convert.ToInt32 throws a FormatException if GetNepaliMonthId returns text
                    // that is not numeric.
                    int monthFrom = Convert.ToInt32(DataExtractionClass.GetNepaliMonthId(MonthsFromComboBox.SelectedItem.Value));
                    int monthTo = Convert.ToInt32(DataExtractionClass.GetNepaliMonthId(MonthsToComboBox.SelectedItem.Value));

                    // Each MonthId is mapped through ChangeToMonthSN and joined with commas, with
                    // no trailing comma. For example, monthFrom 2 and monthTo 4 give "m2,m3,m4",
                    // where each m is the mapped value. If monthFrom is greater than monthTo, the
                    // loop does not run and DL stays empty.
                    for (int monthId = monthFrom; monthId <= monthTo; monthId++)
                    {
                        month = FormProcessingClass.ChangeToMonthSN(monthId.ToString());
                        if (monthId == monthTo)
                        {
                            advancePaymentMonth += month;
                        }
                        else
                        {
                            advancePaymentMonth += month + ",";
                        }
                    }            
                }
            }
            else
            {
                advancePaymentMonth = "";
            }

            // The values are placed in the URL as they are, without URL encoding. Page_Load then
            // reads them back by the same key names.
            Response.Redirect(string.Format(
                @"~/Sites/CustomersInfo/Reports/PaymentStatusReport.aspx?ReportType={0}&FYID={1}&MIDF={2}&MIDT={3}&DL={4}",
                PaymentTypeComboBox.SelectedItem.Value, FiscalYearsComboBox.SelectedItem.Value, monthFromId, monthToId, advancePaymentMonth));
        }
        #endregion
    }
}
