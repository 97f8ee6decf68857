/*
 * Builds a one-row loan summary for a chosen fiscal year and date range and shows it in a
 * ReportViewer. Picking a year refills the date boxes. ShowReportButton_Click then checks both
 * Nepali dates, converts them to English dates, calls ClearTempTable for TempLoanAccounts and the
 * user, and calls PrepareReport. PrepareReport sums journal debits and credits over the range for
 * the first active head of account type 5 and the first of type 6, and inserts the figures as a
 * row keyed by the session user id. The click then redirects back with RT, DF and DT, and
 * Page_Load on that request binds the viewer to the stored row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Microsoft.Reporting.WebForms;


namespace IxtaBex.Sites.Accounts
{
    public partial class LoanReport : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The hidden field carries the session user id for the viewer's data source; a
                // missing session UserId makes ToString throw.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Runs on every non-postback load, including the one reached through
                // ShowReportButton's redirect, so the date boxes are refilled from the range
                // returned for an empty id rather than from DF and DT.
                LoadFiscalYearDateRange("");

                string reportTitle, userName, dateFrom, dateTo;
                string reportType = Context.Request.QueryString["RT"];
                // No RT means the page was opened directly, so only the selection form is shown;
                // any RT value, such as the 1 sent by ShowReportButton_Click, shows the report.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    reportTitle = "नगर विकास कोष ऋण";
                    // DF and DT are the formatted Nepali dates from the redirect and are only
                    // printed as report parameters; the row itself was already computed for the
                    // English dates.
                    dateFrom = Context.Request.QueryString["DF"];
                    dateTo = Context.Request.QueryString["DT"];

                    ReportViewer1.Visible = true;
                    SqlDataSource1.SelectCommand = "SELECT * FROM TempLoanAccounts \r\n                                                                        WHERE UserSessionId=@UserSessionId;";
                    // This is the same user id that PrepareReport wrote as UserSessionId, so the
                    // viewer reads back the row just inserted.
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/LoanReport.rdlc";

                    string serverDateTimeString = DataExtractionClass.GetServerDateTimeBS();
                    userName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());
                    
                    ReportParameter[] rp = new ReportParameter[5];
                    rp[0] = new ReportParameter("ReportPreparedBy", userName);
                    rp[1] = new ReportParameter("ReportDate", serverDateTimeString);
                    rp[2] = new ReportParameter("DateFrom", dateFrom);
                    rp[3] = new ReportParameter("DateTo", dateTo);
                    rp[4] = new ReportParameter("ReportName", reportTitle);
                    ReportViewer1.LocalReport.SetParameters(rp);
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Passes the selected fiscal year id so the six date boxes show that year's start and
            // end.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Empty text means no fiscal year was chosen; this check must come before
            // Convert.ToInt32 below.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् ।", false, "");
                return;
            }

            int selectedFiscalYear;
            // The integer form feeds the FiscalYearId query parameters in PrepareReport, while the
            // range checks below get the raw string value.
            selectedFiscalYear = Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);
      
            //  Check user entered date is correct and within the fiscal year
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text,
                                            NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // ConvertToEnglishDate signals a date it cannot convert with an empty string. This
            // check must precede the Convert.ToDateTime in the next test, which would throw on
            // empty text.
            if (englishDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // Both dates must fall inside the chosen fiscal year, since PrepareReport also filters
            // vouchers by FiscalYearId.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            string englishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text,
                                            NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            if (englishDateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateTo), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // These keep the Nepali dates for display in the report header, separate from the
            // English dates used in SQL.
            string dateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string dateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // Called with the same table and user id that the insert and the report's query use.
            // It runs before PrepareReport so it cannot affect the row about to be written.
            DatabaseOperationClass.ClearTempTable("TempLoanAccounts", Session["UserId"].ToString());
            PrepareReport(selectedFiscalYear, englishDateFrom, englishDateTo);

            // The redirect turns the event into a fresh request, so Page_Load runs with RT set and
            // binds the viewer. It happens even when PrepareReport returned after showing an SQL
            // error.
            Response.Redirect(String.Format("~/Sites/Accounts/LoanReport.aspx?RT=1&DF={0}&DT={1}", dateFrom, dateTo));
        }

        /// <summary>
        /// Computes principal and interest figures from journal sums over englishDateFrom to
        /// englishDateTo and writes them as one TempLoanAccounts row for the session user. The
        /// English dates are passed as strings and turned into dates by SQL CONVERT(date, ...).
        /// </summary>
        protected void PrepareReport(int selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {
            //  for calculating opening principal amount 
            string sqlCommand = string.Empty;
            // Only the first returned row is read, so if the year has several active heads of
            // account type 5, the others are ignored.
            sqlCommand = "SELECT AccountHeadId, OpeningBalance FROM AccountHeadOBView  \r\n                        WHERE FiscalYearId=@FiscalYearId AND AccountType=5 AND IsActive=1;";
            string accountHeadId;
            double openingPrincipals, currentYearPrincipalsSum, currentYearPrincipalsDebitSum, currentYearPrincipalsCreditSum,
                    additionalLoanAdded, principalAmountPaid, principalAmountUnpaid, interestAmountPaid;

            using (SqlCommand cmd = new SqlCommand(sqlCommand))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        accountHeadId = dt.Rows[0]["AccountHeadId"].ToString();
                        openingPrincipals = Convert.ToDouble(dt.Rows[0]["OpeningBalance"]);
                        // The sums cover the date range chosen on the page, as in the payable
                        // report; the opening stays the year's.
                        sqlCommand = "SELECT SUM(DebitAmount) AS DebitAmount, SUM(CreditAmount) AS CreditAmount FROM JournalVoucherView \r\n                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND \r\n                                        ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo);";

                        using (SqlCommand cmd1 = new SqlCommand(sqlCommand))
                        {
                            cmd1.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                            cmd1.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                            cmd1.Parameters.AddWithValue("@DateFrom", englishDateFrom);
                            cmd1.Parameters.AddWithValue("@DateTo", englishDateTo);
                            using (DataTable dt1 = DatabaseOperationClass.GetDataTable(cmd1))
                            {
                                if (dt1.Rows.Count > 0)
                                {
                                    currentYearPrincipalsDebitSum = dt1.Rows[0]["DebitAmount"] == DBNull.Value ? 0 : Convert.ToDouble(dt1.Rows[0]["DebitAmount"]);
                                    currentYearPrincipalsCreditSum = dt1.Rows[0]["CreditAmount"] == DBNull.Value ? 0 : Convert.ToDouble(dt1.Rows[0]["CreditAmount"]);
                                }
                                else
                                {
                                    currentYearPrincipalsDebitSum = 0;
                                    currentYearPrincipalsCreditSum = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no active type 5 head for the year, every principal figure falls
                        // back to zero.
                        openingPrincipals = 0;
                        currentYearPrincipalsDebitSum = 0;
                        currentYearPrincipalsCreditSum = 0;
                    }
                }
            }
            // Closing principal is opening plus credits minus debits. For example, opening 100000,
            // credits 20000 and debits 30000 give 100000 + 20000 - 30000 = 90000.
            currentYearPrincipalsSum = openingPrincipals + currentYearPrincipalsCreditSum - currentYearPrincipalsDebitSum;
            additionalLoanAdded = currentYearPrincipalsCreditSum;
            principalAmountPaid = currentYearPrincipalsDebitSum;

            //  for calculation of current year total interest
            sqlCommand = "SELECT AccountHeadId FROM AccountHeads   \r\n                        WHERE AccountType=6 AND IsActive=1;";

            // The interest sums reuse the principal sum variables, so the three principal figures
            // above must be computed before this block overwrites them.
            using (SqlCommand cmd = new SqlCommand(sqlCommand))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // As with the principal head, only the first active head of account type 6
                        // is used. This lookup has no fiscal-year filter, though the voucher sums
                        // below do.
                        accountHeadId = dt.Rows[0]["AccountHeadId"].ToString();
                        sqlCommand = "SELECT SUM(DebitAmount) AS DebitAmount, SUM(CreditAmount) AS CreditAmount FROM JournalVoucherView \r\n                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND \r\n                                        ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo);";

                        using (SqlCommand cmd1 = new SqlCommand(sqlCommand))
                        {
                            cmd1.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                            cmd1.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                            cmd1.Parameters.AddWithValue("@DateFrom", englishDateFrom);
                            cmd1.Parameters.AddWithValue("@DateTo", englishDateTo);
                            using (DataTable dt1 = DatabaseOperationClass.GetDataTable(cmd1))
                            {
                                if (dt1.Rows.Count > 0)
                                {
                                    currentYearPrincipalsDebitSum = dt1.Rows[0]["DebitAmount"] == DBNull.Value ? 0 : Convert.ToDouble(dt1.Rows[0]["DebitAmount"]);
                                    currentYearPrincipalsCreditSum = dt1.Rows[0]["CreditAmount"] == DBNull.Value ? 0 : Convert.ToDouble(dt1.Rows[0]["CreditAmount"]);
                                }
                                else
                                {
                                    currentYearPrincipalsDebitSum = 0;
                                    currentYearPrincipalsCreditSum = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        currentYearPrincipalsDebitSum = 0;
                        currentYearPrincipalsCreditSum = 0;
                    }
                }
            }
            // Both interest figures are the interest head's debits minus credits; debits 5000 and
            // credits 500 give 4500 for each. principalAmountUnpaid is the value written to the
            // CurrentYearInterest column.
            principalAmountUnpaid = currentYearPrincipalsDebitSum - currentYearPrincipalsCreditSum;
            interestAmountPaid = currentYearPrincipalsDebitSum - currentYearPrincipalsCreditSum;

            // An INSERT ... SELECT made only of parameters writes exactly one row per call.
            sqlCommand = "INSERT INTO TempLoanAccounts(UserSessionId, FiscalYearName, OpeningPrincipal, CurrentYearInterest, \r\n                            AdditionalLoanAdded, PrincipalAmountPaid, InterestAmountPaid, PrincipalAmountDue) \r\n                    SELECT @UserSessionId, @FiscalYearName, @OpeningPrincipal, @CurrentYearInterest, \r\n                            @AdditionalLoanAdded, @PrincipalAmountPaid, @InterestAmountPaid, @PrincipalAmountDue;";
            using (SqlCommand cmd = new SqlCommand(sqlCommand))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                // The combo text, not the id, is stored so that the report can print the year
                // name.
                cmd.Parameters.AddWithValue("@FiscalYearName", FiscalYearComboBox.SelectedItem.Text);
                cmd.Parameters.AddWithValue("@OpeningPrincipal", openingPrincipals);
                cmd.Parameters.AddWithValue("@CurrentYearInterest", principalAmountUnpaid);
                cmd.Parameters.AddWithValue("@AdditionalLoanAdded", additionalLoanAdded);
                cmd.Parameters.AddWithValue("@PrincipalAmountPaid", principalAmountPaid);
                cmd.Parameters.AddWithValue("@InterestAmountPaid", interestAmountPaid);
                // PrincipalAmountDue takes the closing principal computed from opening, credits
                // and debits.
                cmd.Parameters.AddWithValue("@PrincipalAmountDue", currentYearPrincipalsSum);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                }
                catch (SqlException err)
                {
                    // Only SqlException is caught; it is shown to the user and the method returns,
                    // while other exceptions propagate to the button handler.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(err.Message, false, "");
                    return;
                }
            }
        }

        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            // Three empty strings as defaults; they are replaced only when a side of the range is
            // non-empty.
            string[] splitDateString = new string[] {"", "", ""};

            // Index 0 holds the start and index 1 the end of the range. An empty side leaves that
            // row of date boxes with its previous text.
            string[] fiscalDateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);
            if (fiscalDateRange[0] != "")
            {
                // The limit of 3 splits the string on '/' into at most three parts taken as year,
                // month and day. For example, 2079/04/01 gives year 2079, month 04 and day 01.
                splitDateString = fiscalDateRange[0].Split(new Char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = splitDateString[0];
                NepaliDateBSMonthFrom.Text = splitDateString[1];
                NepaliDateBSDateFrom.Text = splitDateString[2];
            }
            if (fiscalDateRange[1] != "")
            {
                splitDateString = fiscalDateRange[1].Split(new Char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = splitDateString[0];
                NepaliDateBSMonthTo.Text = splitDateString[1];
                NepaliDateBSDateTo.Text = splitDateString[2];
            }
        }
    }
}
