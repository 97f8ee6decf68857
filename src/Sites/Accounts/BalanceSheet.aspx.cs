/*
 * Builds balance-sheet reports. A button handler checks the chosen fiscal year and dates, fills a
 * temporary table for the logged user, and then redirects back to this page. On that request the
 * first-load handler reads the query string and points a report viewer at the table. Single sheets
 * fill TempBalanceSheet for one year and a BS date range, while joint sheets fill
 * TempJointBalanceSheet with a selected year's and a previous year's whole-year figures side by
 * side. Both preparers keep TempId 2 for an operating-position row worked out from
 * IncomeStatementView, and use the page's hidden fields as scratch storage for each head's opening
 * balance and movements.
 */
namespace IxtaBex.Sites.Accounts
{
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;
    using Microsoft.Reporting.WebForms;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class BalanceSheet : BasePageClass
    {
        #region PageLoad Event

        /// <summary>
        /// Shows the report that an earlier preparation step wrote into a temporary table. It picks
        /// the data sources and the report layout from the query-string values RT and SER, and
        /// passes the prepared-by name, report date and the DF/DT date strings as report
        /// parameters.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The redirects issued by SingleBalanceSheet and JointBalanceSheet arrive as fresh
            // requests, so this block runs for them and builds the viewer from their query string.
            if (!IsPostBack)
            {
                // User Id
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Fiscal Year FromDate & ToDate BS Range
                LoadFiscalYearDateRange("");

                // For Report Viewer
                string reportType = Context.Request.QueryString["RT"];
                // FiscalYearId is only sent for RT 1 and 3. For RT 2 and 4 it is absent, and the
                // joint queries below do not use it.
                string selectedFiscalYear = Context.Request.QueryString["FiscalYearId"];
                // SER carries the 0/1 English flag from the button handler, and DF and DT carry
                // the formatted BS from and to dates exactly as the redirect wrote them.
                string showEnglishReport = Context.Request.QueryString["SER"];
                string dateFrom = Context.Request.QueryString["DF"];
                string dateTo = Context.Request.QueryString["DT"];

                int fiscalYearIdValue;
                // TryParse leaves fiscalYearIdValue at 0 when FiscalYearId is missing or not an
                // integer, so the single-sheet filters then look for fiscal year '0'.
                Int32.TryParse(selectedFiscalYear, out fiscalYearIdValue);

                // No RT means a plain visit to the page with no prepared report, so only the input
                // form is shown.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // Every RT value turns the viewer on, even one that the branches below do not
                    // recognise.
                    ReportViewer1.Visible = true;
                    // RT 1 is the full single-year sheet written by PrepareBalanceSheet.
                    if (reportType == "1")
                    {
                        // SqlDataSource1 takes the master head 1 rows and SqlDataSource3 takes the
                        // master head 2 rows for this user and year. ORDER BY TempId keeps the
                        // insertion order, so the operating-position row with TempId 2 sits after
                        // the first head and before the rest.
                        SqlDataSource1.SelectCommand = String.Format(@"SELECT * FROM TempBalanceSheet WHERE MasterAccountHeadId='1' AND UserSessionId='{0}' AND FiscalYearId='{1}' ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString(), fiscalYearIdValue);
                        SqlDataSource3.SelectCommand = String.Format(@"SELECT * FROM TempBalanceSheet WHERE MasterAccountHeadId='2' AND UserSessionId='{0}' AND FiscalYearId='{1}' ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString(), fiscalYearIdValue);

                        // Only the exact string "1" picks the English layout; a missing or any
                        // other SER value gives the default layout.
                        if (showEnglishReport == "1")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/BalanceSheetEnglish.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/BalanceSheet.rdlc";
                        }
                    }
                    else if (reportType == "2")
                    {
                        // RT 2 reads the joint table with no fiscal-year condition, because each
                        // joint row carries both years in its own columns and JointBalanceSheet
                        // clears this user's rows before filling them.
                        SqlDataSource1.SelectCommand = String.Format(@"SELECT * FROM TempJointBalanceSheet 
                                                                        WHERE MasterAccountHeadId='1' AND 
                                                                        UserSessionId='{0}' 
                                                                        ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString());
                        SqlDataSource3.SelectCommand = String.Format(@"SELECT * FROM TempJointBalanceSheet 
                                                                        WHERE MasterAccountHeadId='2' AND 
                                                                        UserSessionId='{0}' 
                                                                        ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString());
                        // The same SER rule as for RT 1 chooses between the English and the
                        // default joint layout.
                        if (showEnglishReport == "1")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointBalanceSheetEnglish.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointBalanceSheet.rdlc";
                        }
                    }
                    else if (reportType == "3")
                    {
                        // RT 3 runs exactly the same queries as RT 1; only the report file
                        // differs, and it is the one chosen when the parent-heads-only box was
                        // ticked.
                        SqlDataSource1.SelectCommand = String.Format(@"SELECT * FROM TempBalanceSheet WHERE MasterAccountHeadId='1' AND UserSessionId='{0}' AND FiscalYearId='{1}' ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString(), fiscalYearIdValue);
                        SqlDataSource3.SelectCommand = String.Format(@"SELECT * FROM TempBalanceSheet WHERE MasterAccountHeadId='2' AND UserSessionId='{0}' AND FiscalYearId='{1}' ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString(), fiscalYearIdValue);

                        if (showEnglishReport == "1")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/BalanceSheetParentOnlyEnglish.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/BalanceSheetParentOnly.rdlc";
                        }
                    }
                    else if (reportType == "4")
                    {
                        // RT 4 runs the same joint queries as RT 2 and differs only in the report
                        // file, which is the parent-heads-only joint layout.
                        SqlDataSource1.SelectCommand = String.Format(@"SELECT * FROM TempJointBalanceSheet 
                                                                        WHERE MasterAccountHeadId='1' AND 
                                                                        UserSessionId='{0}' 
                                                                        ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString());
                        SqlDataSource3.SelectCommand = String.Format(@"SELECT * FROM TempJointBalanceSheet 
                                                                        WHERE MasterAccountHeadId='2' AND 
                                                                        UserSessionId='{0}' 
                                                                        ORDER BY TempId;",
                                                                        LoggedUserIdHiddenField.Value.ToString());
                        if (showEnglishReport == "1")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointBalanceSheetParentOnlyEnglish.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointBalanceSheetParentOnly.rdlc";
                        }
                    }
                    else
                    {
                        // An RT value outside 1 to 4 leaves the viewer visible with no report path
                        // and no parameters set.
                        return;
                    }

                    // Prepared By, Report Date
                    string reportDate = DataExtractionClass.GetServerDateTimeBS();
                    // The prepared-by name is looked up from the user id that was copied from
                    // session at the top of this method.
                    string reportPreparedBy = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // The four names must match the parameters declared in each rdlc file.
                    // DateFrom and DateTo pass the DF and DT strings unchanged, so they are null
                    // when the query string lacks them.
                    ReportParameter[] reportParameter = new ReportParameter[4];
                    reportParameter[0] = new ReportParameter("ReportPreparedBy", reportPreparedBy);
                    reportParameter[1] = new ReportParameter("ReportDate", reportDate);
                    reportParameter[2] = new ReportParameter("DateFrom", dateFrom);
                    reportParameter[3] = new ReportParameter("DateTo", dateTo);
                    ReportViewer1.LocalReport.SetParameters(reportParameter);
                    // Refresh makes the local report run again with the new path, data-source
                    // commands and parameters.
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        #endregion

        #region FiscalYear Related

        /// <summary>
        /// When a fiscal year is picked, refills the from and to date fields with that year's BS
        /// range.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // The selected item's value is the fiscal year id that LoadFiscalYearDateRange passes
            // to GetFiscalYearDateBSRange.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        #endregion

        #region Show Report

        /// <summary>
        /// Entry point for building a report. It checks that a fiscal year is chosen, turns the
        /// English checkbox into a 0/1 flag, and sends report type "1" to the single-sheet path and
        /// type "2" to the joint path. Any other report type value does nothing.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Checking for empty values prior to data preparation for the report 
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                // Empty selected text means no fiscal year was chosen, so nothing is prepared and
                // no redirect happens.
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !", false);
            }
            else
            {
                // Checking for english report
                int showEnglishReport;
                // The flag is passed into the preparers, where it picks English or default names
                // and labels, and it comes back as SER in the redirect query string.
                if (ShowReportInEnglishCheckBox.Checked) { showEnglishReport = 1; } else { showEnglishReport = 0; }

                // Checking for report type
                if (ReportTypeComboBox.SelectedItem.Value == "1")
                {
                    // Report type "1" always builds a single-year sheet over the dates typed in
                    // the date fields.
                    SingleBalanceSheet(showEnglishReport);
                }
                else if (ReportTypeComboBox.SelectedItem.Value == "2")
                {
                    // For a joint request, a fiscal year whose value is "1" is sent down the
                    // single-year path, which needs valid from and to dates, instead of the
                    // two-year path.
                    if (FiscalYearComboBox.SelectedItem.Value == "1")
                    {
                        SingleBalanceSheet(showEnglishReport);
                    }
                    else
                    {
                        // Any other fiscal year gets the two-year comparison, which uses
                        // whole-year figures and never validates the date fields.
                        JointBalanceSheet(showEnglishReport);
                    }
                }
            }
        }

        #endregion

        #region Request Related

        /// <summary>
        /// Enables the date fields only for report type "1", because only the single-year path
        /// reads them as a filter range.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                DateCompositeField.Disabled = false;
            }
            else
            {
                // For other types the fields stay disabled, but JointBalanceSheet still copies
                // their current text into DF and DT for the report header.
                DateCompositeField.Disabled = true;
            }
        }

        #endregion

        #region Single Balance Sheet

        /// <summary>
        /// Validates the from and to BS dates and converts them to AD. It fills TempBalanceSheet
        /// through PrepareBalanceSheet and then redirects with RT 1, or RT 3 when parent heads only
        /// is ticked. The temporary table is cleared for this user before any validation, so a
        /// rejected date still leaves the user's old rows removed.
        /// </summary>
        protected void SingleBalanceSheet(int showEnglishReport)
        {
            // Clear Data from temporary table
            DatabaseOperationClass.ClearTempTable("TempBalanceSheet", LoggedUserIdHiddenField.Value.ToString());

            // Get the selected fiscal year value 
            int selectedFiscalYear;

            // Connvert the nepali date to english
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // ConvertToEnglishDate returns an empty string when the day, month and year fields do
            // not form a valid BS date, which is the only signal checked here.
            if (englishDateFrom == "")
            {
                // The string names the from-date field, and the page then stops without preparing
                // anything.
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
            }
            else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                // A date that converts but falls outside the selected fiscal year's range is
                // rejected with a different message that names the from-month field.
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
            }
            else
            {
                // The to-date is only converted once the from-date has passed both checks, so at
                // most one message is shown per click.
                string englishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                if (englishDateTo == "")
                {
                    // Same empty-string rule as for the from-date, with the message naming the
                    // to-date field.
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateTo), FiscalYearComboBox.SelectedItem.Value))
                {
                    // The to-date must also fall inside the selected fiscal year. Nothing here
                    // checks that it is on or after the from-date.
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                }
                else
                {
                    // Input is valid
                    selectedFiscalYear = Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);

                    // PrepareBalanceSheet shows its own message before returning false, so the
                    // method just stops. Rows inserted before the failure stay in the table.
                    if (!PrepareBalanceSheet(selectedFiscalYear, englishDateFrom, englishDateTo, showEnglishReport))
                    {
                        return;
                    }

                    // Date Range
                    string dateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                    // DF and DT are built from the same six fields that were converted above, so
                    // the report header shows the BS dates the user typed.
                    string dateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                    // Redirect to view the report
                    if (ParentAccountHeadOnlyCheckBox.Checked)
                    {
                        // RT 3 asks Page_Load for the parent-only layout over the same data, and
                        // FiscalYearId restores the year filter for the viewer queries.
                        Response.Redirect(String.Format("~/Sites/Accounts/BalanceSheet.aspx?RT=3&FiscalYearId={0}&DF={1}&DT={2}&SER={3}",
                                                    selectedFiscalYear, dateFrom, dateTo, showEnglishReport));
                    }
                    else
                    {
                        // RT 1 is the full layout. Response.Redirect with only a URL ends the
                        // current response here.
                        Response.Redirect(String.Format("~/Sites/Accounts/BalanceSheet.aspx?RT=1&FiscalYearId={0}&DF={1}&DT={2}&SER={3}",
                                                    selectedFiscalYear, dateFrom, dateTo, showEnglishReport));
                    }
                }
            }
        }

        #endregion

        #region Joint Balance Sheet

        /// <summary>
        /// Clears this user's joint rows, finds the fiscal year before the selected one, fills
        /// TempJointBalanceSheet for both years, and redirects with RT 2, or RT 4 for parent heads
        /// only.
        /// </summary>
        protected void JointBalanceSheet(int showEnglishReport)
        {
            // Clear Data from temporary table
            DatabaseOperationClass.ClearTempTable("TempJointBalanceSheet", LoggedUserIdHiddenField.Value.ToString());

            // Get the selected fiscal year value 
            string selectedFiscalYearId = Convert.ToString(FiscalYearComboBox.SelectedItem.Value);
            // Get previsou fiscal year value
            string previousFiscalYearId = DataExtractionClass.GetPreviousFiscalYearId(selectedFiscalYearId);

            // As in the single path, a false result means a message was already shown, so no
            // redirect follows.
            if (!PrepareJointBalanceSheet(selectedFiscalYearId, previousFiscalYearId, showEnglishReport))
            {
                return;
            }
            
            // Date Range
            string dateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // The date fields hold whatever the last fiscal-year load or user edit left there;
            // they are only echoed into DF and DT for display.
            string dateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // Redirect to view the report
            if (ParentAccountHeadOnlyCheckBox.Checked)
            {
                // No FiscalYearId is sent, because the joint viewer queries filter only by user.
                Response.Redirect(String.Format("~/Sites/Accounts/BalanceSheet.aspx?RT=4&DF={0}&DT={1}&SER={2}", dateFrom, dateTo, showEnglishReport));
            }
            else
            {
                // RT 2 selects the full joint layout in Page_Load.
                Response.Redirect(String.Format("~/Sites/Accounts/BalanceSheet.aspx?RT=2&DF={0}&DT={1}&SER={2}", dateFrom, dateTo, showEnglishReport));
            }
        }

        #endregion

        #region Prepare Balance Sheet

        /// <summary>
        /// Fills TempBalanceSheet for one fiscal year and AD date range. It writes one row per
        /// non-system head under master heads 1 and 2 with a nonzero balance, then one
        /// operating-position row at TempId 2 when credits and debits in IncomeStatementView
        /// differ. englishDateFrom and englishDateTo must parse with Convert.ToDateTime. It returns
        /// false after showing why it stopped, and the caller then does not redirect.
        /// </summary>
        protected bool PrepareBalanceSheet(int selectedFiscalYear, string englishDateFrom, string englishDateTo, int showEnglishReport)
        {
            // User Id
            LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

            // sqlQuery is reused for every statement in this method, one after another.
            string sqlQuery = String.Empty;

            // Current Fiscal Year
            int currentFiscalYear = DataExtractionClass.GetCurrentFiscalYearId();

            // status first holds each head's balance as text for the zero test, and later holds
            // the string returned by ExecuteNonQuery, where "1" counts as success.
            string status = "";
            string tempDate;
            string accountHeadId = "";
            string accountHeadName;
            string drCrId;
            string reportSN, parentHeadReportSN;
            int numRows;
            // counter supplies TempId for account rows and starts at 0, so the first head gets 1.
            int counter = 0;

            string nepaliDateFrom, nepaliDateEnglish;
            string masterAccountHeadId, masterAccountName;
            string parentAccountHeadId, parentAccountName;
            double openingBalance = 0.0;
            double debitAmount = 0.0;
            double creditAmount = 0.0;
            double totalAmount = 0.0;
            double netAmount = 0.0;
            
            // Vouchers
            double totalDebitAmount = 0.0;
            double totalCreditAmount = 0.0;
            double resultAmount = 0.0;
            string operatingPosition;

            // Balancing
            string capitalAccountId, capitalAccountName;
            string tempId;

            string fiscalYearName;
            // The year name is written into every inserted row so the report can print it.
            fiscalYearName = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());
            nepaliDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // Both formatted BS dates are written into the ValueDateAD column: the from-date on
            // the first head's row and the to-date on all others.
            nepaliDateEnglish = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // For Operating Position
            totalDebitAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", 
                                                                        selectedFiscalYear, englishDateFrom, englishDateTo)));
            // Both sums use the same fiscal year and AD date range as the voucher query below, and
            // the dates are written into the filter text as they came from the caller.
            totalCreditAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", 
                                                                        selectedFiscalYear, englishDateFrom, englishDateTo)));

            // For example, credits 500 and debits 300 give 200, a surplus; credits 300 and debits
            // 500 give -200, a deficit; equal sums give 0.
            resultAmount = (totalCreditAmount - totalDebitAmount);
            // The label is the English word or its Nepali counterpart, depending on the flag. It
            // becomes AccountHeadName on the TempId 2 row.
            if (resultAmount > 0)
            {
                if (showEnglishReport == 1) { operatingPosition = "Surplus"; } else { operatingPosition = "संचालन बचत"; }
            }
            else if (resultAmount < 0)
            {
                if (showEnglishReport == 1) { operatingPosition = "Deficit"; } else { operatingPosition = "संचालन नोक्सान"; }
            }
            else
            {
                if (showEnglishReport == 1) { operatingPosition = "Break Even Point"; } else { operatingPosition = "स्थिर अवस्था"; }
            }

            // All Account Heads
            sqlQuery = @"SELECT * FROM AccountHeadView WHERE (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND IsSystem='0' ORDER BY AccountHeadName;";
            // Only non-system heads under master heads 1 and 2 are read, sorted by name; this
            // order decides which TempIds they get.
            using (SqlCommand sqlAccountHeads = new SqlCommand(sqlQuery))
            // Process
            using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlAccountHeads))
            {
                // Zero heads skips the loop and goes to the warning in the else branch, which
                // makes the method return false.
                numRows = dataTable.Rows.Count;
                if (numRows > 0)
                {
                    for (int i = 0; i < numRows; i++)
                    {
                        // Only the first head in name order gets the from-date; it is written
                        // whether or not that head ends up inserted.
                        if (i == 0) // First Row 
                        {
                            tempDate = nepaliDateFrom;
                        }
                        else        // Remaining Row 
                        {
                            tempDate = nepaliDateEnglish;
                        }

                        // TempId 2 is skipped to keep it free for the operating-position row: the
                        // heads get 1, 3, 4, 5 and so on. The counter moves even for heads that
                        // are later not inserted, so TempIds can have gaps.
                        counter = counter + 1;
                        if (counter == 2)
                        {
                            counter = 3;
                        }

                        // The flag picks the English name columns for both the head and its
                        // parent. Ids and serial numbers are the same in both languages.
                        if (showEnglishReport == 1)
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadNameEnglish"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadNameEnglish"].ToString();
                        }
                        else
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadName"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadName"].ToString();
                        }
                        // All values are read as strings, so the id comparisons below are string
                        // comparisons.
                        accountHeadId = dataTable.Rows[i]["AccountHeadId"].ToString();
                        masterAccountHeadId = dataTable.Rows[i]["MasterAccountHeadId"].ToString();
                        masterAccountName = dataTable.Rows[i]["MasterAccountName"].ToString();
                        parentAccountHeadId = dataTable.Rows[i]["ParentAccountHeadId"].ToString();
                        reportSN = dataTable.Rows[i]["ReportSN"].ToString();
                        parentHeadReportSN = dataTable.Rows[i]["ParentHeadReportSN"].ToString();

                        // Opening Balance
                        sqlQuery = @"SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                        // Looks up this head's opening balance for the selected year only; the
                        // date range does not affect it.
                        using (SqlCommand sqlOpeningBalance = new SqlCommand(sqlQuery))
                        {
                            sqlOpeningBalance.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                            sqlOpeningBalance.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableOpeningBalance = DatabaseOperationClass.GetDataTable(sqlOpeningBalance))
                            {
                                if (dataTableOpeningBalance.Rows.Count > 0)
                                {
                                    drCrId = dataTableOpeningBalance.Rows[0]["DrCrId"].ToString();
                                    OpeningBalanceHiddenField.Value = Convert.ToDouble(dataTableOpeningBalance.Rows[0]["OpeningBalance"]);
                                }
                                else
                                {
                                    // With no opening-balance row, the side defaults from the
                                    // master head, "1" for master 1 and "2" otherwise, and the
                                    // balance is 0.
                                    if (masterAccountHeadId == "1") { drCrId = "1"; } else { drCrId = "2"; }
                                    OpeningBalanceHiddenField.Value = "0.0";
                                }
                            }
                        }

                        // openingBalance is the value used in the zero test; the calculation
                        // further down reads the hidden field again.
                        openingBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);

                        // Reset the TextField Value to null
                        TBAccountHeadIdHiddenField.Clear();
                        // The three fields are cleared for each head so that a head with no
                        // vouchers does not inherit the previous head's figures. An empty
                        // TBAccountHeadIdHiddenField marks that case.
                        DebitAmountHiddenField.Clear();
                        CreditAmountHiddenField.Clear();

                        // GROUP BY on head and year returns at most one row. Debit is
                        // SUM(DebitAmount) minus SUM(CreditAmount), and Credit is the negative of
                        // that, so exactly one of them is positive unless both are 0.
                        sqlQuery = String.Format(@"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                    GROUP BY AccountHeadId, FiscalYearId;", Convert.ToDateTime(englishDateFrom), Convert.ToDateTime(englishDateTo));
                        using (SqlCommand sqlVoucher = new SqlCommand(sqlQuery))
                        {
                            sqlVoucher.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                            sqlVoucher.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableVoucher = DatabaseOperationClass.GetDataTable(sqlVoucher))
                            {
                                // A returned row proves the head has vouchers in range, and its
                                // AccountHeadId is kept for the comparison with tempId below.
                                if (dataTableVoucher.Rows.Count > 0)
                                {
                                    TBAccountHeadIdHiddenField.Value = dataTableVoucher.Rows[0]["AccountHeadId"].ToString();
                                    DebitAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Debit"]);
                                    CreditAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Credit"]);
                                }
                                else
                                {
                                    // No vouchers in the range means zero movement on both sides.
                                    DebitAmountHiddenField.Value = "0.0";
                                    CreditAmountHiddenField.Value = "0.0";
                                }
                            }
                        }

                        // These read-backs feed only the zero test; the insert recomputes from the
                        // hidden fields.
                        debitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                        creditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                        // The balance is taken on the head's own side. For example, DrCrId "1"
                        // with opening 1000 and Debit -1000 gives 0, and the head is left out.
                        if (drCrId == "1")
                        {
                            status = (openingBalance + debitAmount).ToString();
                        }
                        else
                        {
                            status = (openingBalance + creditAmount).ToString();
                        }
                        
                        // Criteria
                        if (Convert.ToDouble(status) == 0)
                        {
                            // Not to be inserted into Balance Sheet
                        }
                        else
                        {
                            // tempId equals accountHeadId only when the voucher query returned a
                            // row; otherwise it is the cleared field's text.
                            tempId = TBAccountHeadIdHiddenField.Value.ToString();

                            if ((Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0) &&
                                (Convert.ToDouble(DebitAmountHiddenField.Value) == 0) &&
                                (Convert.ToDouble(CreditAmountHiddenField.Value) == 0))
                            {
                                // Prevent from inserting data
                            }
                            else
                            {
                                // AccountHeadId is filled from the head list, while the four
                                // amount parameters are added in the branch that follows.
                                sqlQuery = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, AccountHeadId, AccountHeadName, DrCrId, DebitAmount, CreditAmount, TotalAmount, NetAmount, MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName, ReportSN, ParentHeadReportSN) SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, @AccountHeadId, @AccountHeadName, @DrCrId, @DebitAmount, @CreditAmount, @TotalAmount, @NetAmount, @MasterAccountHeadId, @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @ReportSN, @ParentHeadReportSN;";
                                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                                {
                                    // Account rows never get TempId 2, because counter jumps from
                                    // 1 to 3.
                                    sqlCommand.Parameters.AddWithValue("@TempId", counter);
                                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                    // The parameter is named ValueDateAD, but it receives the
                                    // formatted BS date string chosen at the top of the loop.
                                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", tempDate);
                                    sqlCommand.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                    sqlCommand.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                    sqlCommand.Parameters.AddWithValue("@DrCrId", drCrId);

                                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", masterAccountName);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", parentAccountName);
                                    sqlCommand.Parameters.AddWithValue("@ReportSN", reportSN);
                                    sqlCommand.Parameters.AddWithValue("@ParentHeadReportSN", parentHeadReportSN);

                                    // Calculation
                                    if (accountHeadId == tempId)
                                    {
                                        openingBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        debitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                        creditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                        // With vouchers, the whole movement is moved onto one side
                                        // picked by the master head, not by DrCrId. For example,
                                        // master 1 with opening 1000 and Debit 250 gives debit
                                        // 1250 and credit 0.
                                        if (masterAccountHeadId == "1")
                                        {
                                            debitAmount = debitAmount + openingBalance;
                                            creditAmount = 0.00;
                                        }
                                        else
                                        {
                                            creditAmount = creditAmount + openingBalance;
                                            debitAmount = 0.00;
                                        }

                                        // When the movement exactly cancels the opening, the
                                        // opening alone is used. For example, master 1, DrCrId
                                        // "2", opening 1000 and Debit -1000 passes the zero test
                                        // (1000 + 1000), gives debit 0 here, and so falls back to
                                        // debit 1000.
                                        if (debitAmount == 0 && creditAmount == 0)
                                        {
                                            if (masterAccountHeadId == "1")
                                            {
                                                debitAmount = openingBalance;
                                                creditAmount = 0.00;
                                            }
                                            else
                                            {
                                                debitAmount = 0.00;
                                                creditAmount = openingBalance;
                                            }

                                        }

                                        // NetAmount is credit minus debit, so master 1 rows get a
                                        // negative net: debit 1250 gives total 1250 and net -1250.
                                        totalAmount = (debitAmount + creditAmount);
                                        netAmount = (creditAmount - debitAmount);

                                        sqlCommand.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                        sqlCommand.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                        sqlCommand.Parameters.AddWithValue("@TotalAmount", totalAmount);
                                        sqlCommand.Parameters.AddWithValue("@NetAmount", netAmount);
                                    }
                                    else
                                    {
                                        // Without vouchers in range, only the opening balance is
                                        // shown, on the side picked by the master head.
                                        if (masterAccountHeadId == "1")
                                        {
                                            debitAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            creditAmount = 0.00;
                                        }
                                        else
                                        {
                                            debitAmount = 0.00;
                                            creditAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        }

                                        totalAmount = (debitAmount + creditAmount);
                                        netAmount = (creditAmount - debitAmount);

                                        sqlCommand.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                        sqlCommand.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                        sqlCommand.Parameters.AddWithValue("@TotalAmount", totalAmount);
                                        sqlCommand.Parameters.AddWithValue("@NetAmount", netAmount);
                                    }

                                    try
                                    {
                                        // Any string other than "1" is treated as a failure and
                                        // shown to the user as the message text.
                                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                                        if (status != "1")
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                                            // Returning here stops the loop; heads already
                                            // inserted stay in TempBalanceSheet until the next
                                            // ClearTempTable for this user.
                                            return false;
                                        }
                                        else
                                        {
                                        	// Clear the hidden field
                                        	OpeningBalanceHiddenField.Clear();
                                        }
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        // SQL exceptions are shown with their raw message, and the
                                        // method stops as with a non-"1" status.
                                        MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No Entry found  !
                    MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> वासलात बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false);
                    // The warning asks the user to set up account heads and enter vouchers first;
                    // no rows are written.
                    return false;
                }
            }
                 
            // For Selected Year with Operating Position other than Break Even Point
            if (resultAmount != 0)
            {
                // Check the account for the operating position result
                capitalAccountId = DataExtractionClass.GetCapitalAccountId();
                // Capital account id "2" gets the name "-" as its parent name; any other id gets
                // the English or Nepali capital label.
                if (capitalAccountId == "2")
                {
                    capitalAccountName = "-";
                }
                else
                {
                    if (showEnglishReport == 1) { capitalAccountName = "Capital"; } else { capitalAccountName = "पूँजी"; }
                }

                // This insert leaves out AccountHeadId and DrCrId, so those columns get whatever
                // the table gives when a column is not supplied.
                sqlQuery = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, AccountHeadName, DebitAmount, CreditAmount, TotalAmount, NetAmount, MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName, ReportSN, ParentHeadReportSN) SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, @AccountHeadName, @DebitAmount, @CreditAmount, @TotalAmount, @NetAmount, @MasterAccountHeadId, @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @ReportSN, @ParentHeadReportSN;";
                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                {
                    // TempId 2 is the slot that the account loop skipped, so in the viewer's
                    // TempId order this row comes right after the first head.
                    sqlCommand.Parameters.AddWithValue("@TempId", "2");
                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", nepaliDateFrom);
                    sqlCommand.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                    sqlCommand.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", operatingPosition);
                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", "2");
                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", "दायित्व");
                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", capitalAccountId);
                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", capitalAccountName);

                    sqlCommand.Parameters.AddWithValue("@DebitAmount", "0");
                    // The result's sign is kept: a deficit of 200 is stored as credit -200, with
                    // total and net also -200, and debit 0.
                    sqlCommand.Parameters.AddWithValue("@CreditAmount", resultAmount);
                    sqlCommand.Parameters.AddWithValue("@TotalAmount", resultAmount);
                    sqlCommand.Parameters.AddWithValue("@NetAmount", resultAmount);

                    // The row is always filed under master head 2, so the viewer's SqlDataSource3
                    // query picks it up.
                    sqlCommand.Parameters.AddWithValue("@ReportSN", "2");
                    sqlCommand.Parameters.AddWithValue("@ParentHeadReportSN", "0");

                    try
                    {
                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                        if (status != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                            return false;
                        }
                    }
                    catch (SqlException sqlEx)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false);
                        return false;
                    }
                }
            }

            // Remove Data with 0 Debit And Credit Amount from BalanceSheet
            DataExtractionClass.ExecuteNoResultQuery(@"DELETE FROM TempBalanceSheet WHERE DebitAmount = 0.00 AND CreditAmount = 0.00;");
            // The DELETE just before this has no UserSessionId condition, so it drops rows with
            // zero debit and zero credit whichever user wrote them. Reaching here means every
            // insert returned "1".
            return true;
        }

        #endregion

        #region Prepare Joint Balance Sheet

        /// <summary>
        /// Fills TempJointBalanceSheet in two passes over the same heads, first with the selected
        /// year's figures and then with the previous year's. Both years' operating positions go
        /// onto the TempId 2 row. Unlike PrepareBalanceSheet, it uses whole-year figures from
        /// TrialBalanceView. Like PrepareBalanceSheet, it returns false when it stops.
        /// </summary>
        protected bool PrepareJointBalanceSheet(string selectedFiscalYearId, string previousFiscalYearId, int showEnglishReport)
        {
            // User Id
            LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

            // counter is not reset between the two passes, so each head can get two rows with
            // different TempIds, one per year.
            int numRows;
            int counter = 0;
            string status = String.Empty;
            string sqlQuery = String.Empty;
            string currentDate = String.Empty;

            string accountHeadId;
            string accountHeadName;
            string drCrId;
            string reportSN, parentHeadReportSN;

            // The server date is used in two forms: converted to BS text for account rows, and as
            // a DateTime for the operating-position row.
            DateTime currentSystemDate = DataExtractionClass.GetServerDate();
            currentDate = FormProcessingClass.ConvertToNepaliDate(currentSystemDate);

            string currentFiscalYearName, previousFiscalYearName; 
            string masterAccountHeadId, masterAccountName;
            string parentAccountHeadId, parentAccountName;
            double currentOpeningBalance = 0.0;
            double currentDebitAmount = 0.0;
            double currentCreditAmount = 0.0;
            double currentTotalAmount = 0.0;
            double currentNetAmount = 0.0;

            double previousOpeningBalance = 0.0;
            double previousDebitAmount = 0.0;
            double previousCreditAmount = 0.0;
            double previousTotalAmount = 0.0;
            double previousNetAmount = 0.0;

            // Operating Position
            double currentTotalDebitAmount = 0.0;
            double currentTotalCreditAmount = 0.0;
            double currentResultAmount = 0.0;
            string currentOperatingPosition;
            double previousTotalDebitAmount = 0.0;
            double previousTotalCreditAmount = 0.0;
            double previousResultAmount = 0.0;
            string previousOperatingPosition;

            // Balancing
            string capitalAccountId, capitalAccountName;

            // Fiscal year ids for the filter text
            string selectedFiscalYearFilterId = (selectedFiscalYearId ?? String.Empty).Replace("'", "''");
            // Single quotes are doubled and null becomes empty, because these ids are placed
            // inside quoted text in the IncomeStatementView filter strings.
            string previousFiscalYearFilterId = (previousFiscalYearId ?? String.Empty).Replace("'", "''");

            // Current Year
            currentFiscalYearName = DataExtractionClass.GetFiscalYearName(selectedFiscalYearId);

            // Previous Year
            previousFiscalYearName = DataExtractionClass.GetFiscalYearName(previousFiscalYearId);

            // Current Year 
            currentTotalDebitAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}'", selectedFiscalYearFilterId)));
            // Unlike PrepareBalanceSheet, the sums cover the whole selected year, with no date
            // range.
            currentTotalCreditAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}'", selectedFiscalYearFilterId)));

            // The same sign rule as the single sheet: credit minus debit, positive is surplus,
            // negative is deficit, zero is break-even.
            currentResultAmount = (currentTotalCreditAmount - currentTotalDebitAmount);
            if (currentResultAmount > 0)
            {
                if (showEnglishReport == 1) { currentOperatingPosition = "Surplus"; } else { currentOperatingPosition = "संचालन बचत"; }
            }
            else if (currentResultAmount < 0)
            {
                if (showEnglishReport == 1) { currentOperatingPosition = "Deficit"; } else { currentOperatingPosition = "संचालन नोक्सान"; }
            }
            else
            {
                if (showEnglishReport == 1) { currentOperatingPosition = "Break Even Point"; } else { currentOperatingPosition = "स्थिर अवस्था"; }
            }
    
            // All Account Heads
            sqlQuery = @"SELECT * FROM AccountHeadView WHERE (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND IsSystem='0' ORDER BY AccountHeadName;" ;
            // The command is declared outside the using so that the second pass can assign a new
            // command to the same variable. The using disposes each one in turn.
            SqlCommand sqlAccountHeads = new SqlCommand(sqlQuery);

            // Process
            using (sqlAccountHeads)
            using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlAccountHeads))
            {
                numRows = dataTable.Rows.Count;
                if (numRows > 0)
                {
                    for (int i = 0; i < numRows; i++)
                    {
                        // In the first pass, counter gives 1, 3, 4 and so on; with three heads,
                        // the second pass continues at 5, 6 and 7.
                        counter = counter + 1;
                        if (counter == 2)
                        {
                            counter = 3;
                        }

                        if (showEnglishReport == 1)
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadNameEnglish"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadNameEnglish"].ToString();
                        }
                        else
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadName"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadName"].ToString();
                        }
                        accountHeadId = dataTable.Rows[i]["AccountHeadId"].ToString();
                        masterAccountHeadId = dataTable.Rows[i]["MasterAccountHeadId"].ToString();
                        masterAccountName = dataTable.Rows[i]["MasterAccountName"].ToString();
                        parentAccountHeadId = dataTable.Rows[i]["ParentAccountHeadId"].ToString();
                        reportSN = dataTable.Rows[i]["ReportSN"].ToString();
                        parentHeadReportSN = dataTable.Rows[i]["ParentHeadReportSN"].ToString();
                        
                        // For Current Year
                        // Opening Balance
                        sqlQuery = @"SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                        // The selected year's opening balance is read for the current columns; the
                        // previous year's is read again in the second pass.
                        using (SqlCommand sqlOpeningBalance = new SqlCommand(sqlQuery))
                        {
                            sqlOpeningBalance.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYearId);
                            sqlOpeningBalance.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableOpeningBalance = DatabaseOperationClass.GetDataTable(sqlOpeningBalance))
                            {
                                if (dataTableOpeningBalance.Rows.Count > 0)
                                {
                                    drCrId = dataTableOpeningBalance.Rows[0]["DrCrId"].ToString();
                                    OpeningBalanceHiddenField.Value = Convert.ToDouble(dataTableOpeningBalance.Rows[0]["OpeningBalance"]);
                                }
                                else
                                {
                                    if (masterAccountHeadId == "1") { drCrId = "1"; } else { drCrId = "2"; }
                                    OpeningBalanceHiddenField.Value = "0.0";
                                }
                            }
                        }

                        // Feeds the zero test; the calculation below reads the hidden field again.
                        currentOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);

                        // For Current Year Trial Balance
                        // Reset the TextField Value to null
                        TBAccountHeadIdHiddenField.Clear();
                        DebitAmountHiddenField.Clear();
                        CreditAmountHiddenField.Clear();

                        // TrialBalanceView is read by year and head with no date condition, and
                        // its Debit and Credit columns take the place of the voucher sums used in
                        // the single sheet.
                        sqlQuery = String.Format(@"SELECT * FROM TrialBalanceView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;");
                        using (SqlCommand sqlVoucher = new SqlCommand(sqlQuery))
                        {
                            sqlVoucher.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYearId);
                            sqlVoucher.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableVoucher = DatabaseOperationClass.GetDataTable(sqlVoucher))
                            {
                                // A row here sets TBAccountHeadIdHiddenField, which decides below
                                // whether the movement is added to the opening balance.
                                if (dataTableVoucher.Rows.Count > 0)
                                {
                                    TBAccountHeadIdHiddenField.Value = dataTableVoucher.Rows[0]["AccountHeadId"].ToString();
                                    DebitAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Debit"]);
                                    CreditAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Credit"]);
                                }
                                else
                                {
                                    DebitAmountHiddenField.Value = "0.0";
                                    CreditAmountHiddenField.Value = "0.0";
                                }
                            }
                        }

                        currentDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                        currentCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                        // The same side rule as the single sheet: a head whose opening plus
                        // own-side movement is 0 is skipped for this year.
                        if (drCrId == "1")
                        {
                            status = (currentOpeningBalance + currentDebitAmount).ToString();
                        }
                        else
                        {
                            status = (currentOpeningBalance + currentCreditAmount).ToString();
                        }

                        // Criteria
                        if (Convert.ToDouble(status) == 0)
                        {
                            // Not to be inserted into Balance Sheet
                        }
                        else
                        {
                            // AccountHeadId from TrialBalanceView, if not send back the value from AccountHeadId
                            string tempId = TBAccountHeadIdHiddenField.Value.ToString();
                            
                            // Check if OB, Debit & Credit 0
                            if ((Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0) && 
                                (Convert.ToDouble(DebitAmountHiddenField.Value) == 0) && 
                                (Convert.ToDouble(CreditAmountHiddenField.Value) == 0))
                            {
                                // Prevent from Inserting Data
                            }
                            else
                            {
                                // Each first-pass row fills only the current-year amount columns;
                                // the previous-year columns get zeros.
                                sqlQuery = @"INSERT INTO TempJointBalanceSheet(TempId, UserSessionId, ValueDateAD, CurrentFiscalYearId, 
                                                CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, MasterAccountHeadId, 
                                                MasterAccountName, ParentAccountHeadId, ParentAccountName, AccountHeadId, AccountHeadName, 
                                                DrCrId, CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount, 
                                                PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount, 
                                                ReportSN, ParentHeadReportSN) 
                                            SELECT @TempId, @UserSessionId, @ValueDateAD, @CurrentFiscalYearId, 
                                                @CurrentFiscalYearName, @PreviousFiscalYearId, @PreviousFiscalYearName, @MasterAccountHeadId, 
                                                @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @AccountHeadId, @AccountHeadName, 
                                                @DrCrId, @CurrentDebitAmount, @CurrentCreditAmount, @CurrentTotalAmount, @CurrentNetAmount, 
                                                @PreviousDebitAmount, @PreviousCreditAmount, @PreviousTotalAmount, @PreviousNetAmount, 
                                                @ReportSN, @ParentHeadReportSN;";
                                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                                {
                                    // TempId comes from the shared counter, so it never equals 2
                                    // for account rows in either pass.
                                    sqlCommand.Parameters.AddWithValue("@TempId", counter);
                                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                    // currentDate is the BS conversion of today's server date, not
                                    // a date from the form fields.
                                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", currentDate);
                                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearId", selectedFiscalYearId);
                                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearName", currentFiscalYearName);
                                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearId", previousFiscalYearId);
                                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearName", previousFiscalYearName);

                                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", masterAccountName);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", parentAccountName);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                    sqlCommand.Parameters.AddWithValue("@DrCrId", drCrId);

                                    sqlCommand.Parameters.AddWithValue("@ReportSN", reportSN);
                                    sqlCommand.Parameters.AddWithValue("@ParentHeadReportSN", parentHeadReportSN);

                                    // Calculation
                                    if (accountHeadId == tempId)
                                    {
                                        currentOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        currentDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                        currentCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                        // The same one-sided rule as the single sheet: master 1
                                        // puts opening plus Debit on the debit side, and others
                                        // put opening plus Credit on the credit side.
                                        if (masterAccountHeadId == "1")
                                        {
                                            currentDebitAmount = currentDebitAmount + currentOpeningBalance;
                                            currentCreditAmount = 0.00;
                                        }
                                        else
                                        {
                                            currentCreditAmount = currentCreditAmount + currentOpeningBalance;
                                            currentDebitAmount = 0.00;
                                        }

                                        // If opening and movement cancel to 0 on the chosen side,
                                        // the opening is shown alone, as in the single sheet.
                                        if (currentDebitAmount == 0 && currentCreditAmount == 0)
                                        {
                                            if (masterAccountHeadId == "1")
                                            {
                                                currentDebitAmount = currentOpeningBalance;
                                                currentCreditAmount = 0.00;
                                            }
                                            else
                                            {
                                                currentDebitAmount = 0.00;
                                                currentCreditAmount = currentOpeningBalance;
                                            }

                                        }

                                        currentTotalAmount = (currentDebitAmount + currentCreditAmount);
                                        currentNetAmount = (currentCreditAmount - currentDebitAmount);

                                        sqlCommand.Parameters.AddWithValue("@CurrentDebitAmount", currentDebitAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentCreditAmount", currentCreditAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentTotalAmount", currentTotalAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentNetAmount", currentNetAmount);

                                        // Previous amounts are zero on this row; the same head's
                                        // previous figures go into a separate second-pass row.
                                        sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", 0);
                                    }
                                    else
                                    {
                                        // With no trial-balance row, only the opening balance is
                                        // used for the current columns.
                                        if (masterAccountHeadId == "1")
                                        {
                                            currentDebitAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            currentCreditAmount = 0.00;
                                        }
                                        else
                                        {
                                            currentDebitAmount = 0.00;
                                            currentCreditAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        }

                                        currentTotalAmount = (currentDebitAmount + currentCreditAmount);
                                        currentNetAmount = (currentCreditAmount - currentDebitAmount);

                                        sqlCommand.Parameters.AddWithValue("@CurrentDebitAmount", currentDebitAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentCreditAmount", currentCreditAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentTotalAmount", currentTotalAmount);
                                        sqlCommand.Parameters.AddWithValue("@CurrentNetAmount", currentNetAmount);

                                        sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", 0);
                                    }

                                    try
                                    {
                                        // The success rule is the same as in PrepareBalanceSheet;
                                        // on failure, rows already written stay until the next
                                        // clear.
                                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                                        if (status != "1")
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                                            return false;
                                        }
                                        else
                                        {
                                            // Clear the hidden field
                                            OpeningBalanceHiddenField.Clear();
                                        }
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        // The raw SQL message is shown and preparation stops
                                        // before the second pass.
                                        MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No Entry found  !
                    MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> वासलात बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false);
                    // The first pass and the second pass each show this warning when the head list
                    // is empty.
                    return false;
                }
            }

            // For Previous Year 
            previousTotalDebitAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}'", previousFiscalYearFilterId)));
            // The previous-year totals are fetched here so the next condition can test them;
            // previousResultAmount itself is only worked out after the insert.
            previousTotalCreditAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView", String.Format("FiscalYearId='{0}'", previousFiscalYearFilterId)));

            // For Current Year or Previous Year with Operating Position other than Break Even Point
            if (currentResultAmount != 0 || previousTotalCreditAmount != previousTotalDebitAmount)
            {
                // Check the account for the operating position result
                capitalAccountId = DataExtractionClass.GetCapitalAccountId();
                // The same capital-name rule as the single sheet: id "2" gives "-", and any other
                // id gives the capital label.
                if (capitalAccountId == "2")
                {
                    capitalAccountName = "-";
                }
                else
                {
                    if (showEnglishReport == 1) { capitalAccountName = "Capital"; } else { capitalAccountName = "पूँजी"; }
                }

                // Current-year operating row: TempId 2, AccountHeadId "0", master head "2". It is
                // inserted with zero Previous amounts, and the previous-year result is later
                // written onto this same row by the UPDATE on TempId 2.
                sqlQuery = @"INSERT INTO TempJointBalanceSheet(TempId, UserSessionId, ValueDateAD, CurrentFiscalYearId, 
                            CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, MasterAccountHeadId, 
                            MasterAccountName, ParentAccountHeadId, ParentAccountName, AccountHeadId, AccountHeadName, 
                            DrCrId, CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount, 
                            PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount, 
                            ReportSN, ParentHeadReportSN) 
                        SELECT @TempId, @UserSessionId, @ValueDateAD, @CurrentFiscalYearId, 
                            @CurrentFiscalYearName, @PreviousFiscalYearId, @PreviousFiscalYearName, @MasterAccountHeadId, 
                            @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @AccountHeadId, @AccountHeadName, 
                            @DrCrId, @CurrentDebitAmount, @CurrentCreditAmount, @CurrentTotalAmount, @CurrentNetAmount, 
                            @PreviousDebitAmount, @PreviousCreditAmount, @PreviousTotalAmount, @PreviousNetAmount, 
                            @ReportSN, @ParentHeadReportSN;";
                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                {
                    // The row is inserted when either year's result is nonzero, so the UPDATE
                    // below always finds a row when the previous result is nonzero.
                    sqlCommand.Parameters.AddWithValue("@TempId", "2");
                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    // This row stores the server's date as a DateTime, while the account rows
                    // store the converted BS string.
                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", currentSystemDate.Date);
                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearId", selectedFiscalYearId);
                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearName", currentFiscalYearName);
                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearId", previousFiscalYearId);
                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearName", previousFiscalYearName);

                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", "2");
                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", "दायित्व");
                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", capitalAccountId);
                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", capitalAccountName);

                    // AccountHeadId "0" and DrCrId "1" are fixed values for the operating row.
                    sqlCommand.Parameters.AddWithValue("@AccountHeadId", "0");
                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", currentOperatingPosition);

                    sqlCommand.Parameters.AddWithValue("@DrCrId", "1");

                    sqlCommand.Parameters.AddWithValue("@CurrentDebitAmount", "0");
                    // Current amounts carry the current result with its sign. If only the previous
                    // year is nonzero, this row starts with 0 and the break-even label.
                    sqlCommand.Parameters.AddWithValue("@CurrentCreditAmount", currentResultAmount);
                    sqlCommand.Parameters.AddWithValue("@CurrentTotalAmount", currentResultAmount);
                    sqlCommand.Parameters.AddWithValue("@CurrentNetAmount", currentResultAmount);

                    sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", 0);
                    sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", 0);
                    sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", 0);
                    sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", 0);

                    sqlCommand.Parameters.AddWithValue("@ReportSN", "2");
                    // ParentHeadReportSN is "2" here, while the single sheet's operating row uses
                    // "0".
                    sqlCommand.Parameters.AddWithValue("@ParentHeadReportSN", "2");

                    try
                    {
                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                        if (status != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                            return false;
                        }
                    }
                    catch (SqlException sqlEx)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false);
                        return false;
                    }
                }
            }
            
            // Equivalent to the difference tested in the insert condition, worked out now so that
            // the label can be picked.
            previousResultAmount = (previousTotalCreditAmount - previousTotalDebitAmount);
            if (previousResultAmount > 0)
            {
                if (showEnglishReport == 1) { previousOperatingPosition = "Surplus"; } else { previousOperatingPosition = "संचालन बचत"; }
            }
            else if (previousResultAmount < 0)
            {
                if (showEnglishReport == 1) { previousOperatingPosition = "Deficit"; } else { previousOperatingPosition = "संचालन नोक्सान"; }
            }
            else
            {
                if (showEnglishReport == 1) { previousOperatingPosition = "Break Even Point"; } else { previousOperatingPosition = "स्थिर अवस्था"; }
            }

            // All Account Heads
            sqlQuery = @"SELECT * FROM AccountHeadView WHERE (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND IsSystem='0' ORDER BY AccountHeadName;";
            // A fresh head list is read for the previous-year pass, in the same name order, with
            // counter continuing from the first pass.
            sqlAccountHeads = new SqlCommand(sqlQuery);

            // Process
            using (sqlAccountHeads)
            using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlAccountHeads))
            {
                numRows = dataTable.Rows.Count;
                if (numRows > 0)
                {
                    for (int i = 0; i < numRows; i++)
                    {
                        // Continues numbering after the first pass; the TempId 2 skip can only
                        // apply here if the first pass produced at most one head.
                        counter = counter + 1;
                        if (counter == 2)
                        {
                            counter = 3;
                        }

                        if (showEnglishReport == 1)
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadNameEnglish"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadNameEnglish"].ToString();
                        }
                        else
                        {
                            accountHeadName = dataTable.Rows[i]["AccountHeadName"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadName"].ToString();
                        }

                        accountHeadId = dataTable.Rows[i]["AccountHeadId"].ToString();
                        masterAccountHeadId = dataTable.Rows[i]["MasterAccountHeadId"].ToString();
                        masterAccountName = dataTable.Rows[i]["MasterAccountName"].ToString();
                        parentAccountHeadId = dataTable.Rows[i]["ParentAccountHeadId"].ToString();
                        reportSN = dataTable.Rows[i]["ReportSN"].ToString();
                        parentHeadReportSN = dataTable.Rows[i]["ParentHeadReportSN"].ToString();

                        // For Previous Year
                        // Opening Balance
                        sqlQuery = @"SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                        using (SqlCommand sqlOpeningBalance = new SqlCommand(sqlQuery))
                        {
                            // From here on, every lookup uses the previous year's id instead of
                            // the selected one.
                            sqlOpeningBalance.Parameters.AddWithValue("@FiscalYearId", previousFiscalYearId);
                            sqlOpeningBalance.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableOpeningBalance = DatabaseOperationClass.GetDataTable(sqlOpeningBalance))
                            {
                                if (dataTableOpeningBalance.Rows.Count > 0)
                                {
                                    drCrId = dataTableOpeningBalance.Rows[0]["DrCrId"].ToString();
                                    OpeningBalanceHiddenField.Value = Convert.ToDouble(dataTableOpeningBalance.Rows[0]["OpeningBalance"]);
                                }
                                else
                                {
                                    if (masterAccountHeadId == "1") { drCrId = "1"; } else { drCrId = "2"; }
                                    OpeningBalanceHiddenField.Value = "0.0";
                                }
                            }
                        }

                        // Feeds the previous-year zero test, so a head can be left out of one year
                        // and kept in the other.
                        previousOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);

                        // For Previous Year Trial Balance
                        // Reset the TextField Value to null
                        TBAccountHeadIdHiddenField.Clear();
                        DebitAmountHiddenField.Clear();
                        CreditAmountHiddenField.Clear();

                        sqlQuery = String.Format(@"SELECT * FROM TrialBalanceView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;");
                        using (SqlCommand sqlVoucher = new SqlCommand(sqlQuery))
                        {
                            // The previous year's whole-year trial-balance figures, with no date
                            // range, as in the first pass.
                            sqlVoucher.Parameters.AddWithValue("@FiscalYearId", previousFiscalYearId);
                            sqlVoucher.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                            using (DataTable dataTableVoucher = DatabaseOperationClass.GetDataTable(sqlVoucher))
                            {
                                if (dataTableVoucher.Rows.Count > 0)
                                {
                                    TBAccountHeadIdHiddenField.Value = dataTableVoucher.Rows[0]["AccountHeadId"].ToString();
                                    DebitAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Debit"]);
                                    CreditAmountHiddenField.Value = Convert.ToDouble(dataTableVoucher.Rows[0]["Credit"]);
                                }
                                else
                                {
                                    DebitAmountHiddenField.Value = "0.0";
                                    CreditAmountHiddenField.Value = "0.0";
                                }
                            }
                        }

                        previousDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                        previousCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                        // The same side rule applied to the previous year's opening and movement.
                        if (drCrId == "1")
                        {
                            status = (previousOpeningBalance + previousDebitAmount).ToString();
                        }
                        else
                        {
                            status = (previousOpeningBalance + previousCreditAmount).ToString();
                        }

                        // Criteria
                        if (Convert.ToDouble(status) == 0)
                        {
                            // Do Nothing
                        }
                        else
                        {
                            // AccountHeadId from TrialBalanceView, if not send back the value from AccountHeadId
                            string tempId = TBAccountHeadIdHiddenField.Value.ToString();
                            
                            // Check if OB, Debit & Credit 0
                            if ((Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0) && 
                                (Convert.ToDouble(DebitAmountHiddenField.Value) == 0) && 
                                (Convert.ToDouble(CreditAmountHiddenField.Value) == 0))
                            {
                                // Prevent from Inserting Data
                            }
                            else
                            {
                                sqlQuery = @"INSERT INTO TempJointBalanceSheet(TempId, UserSessionId, ValueDateAD, CurrentFiscalYearId, 
                                                CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, MasterAccountHeadId, 
                                                MasterAccountName, ParentAccountHeadId, ParentAccountName, AccountHeadId, AccountHeadName, 
                                                DrCrId, CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount, 
                                                PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount, 
                                                ReportSN, ParentHeadReportSN) 
                                            SELECT @TempId, @UserSessionId, @ValueDateAD, @CurrentFiscalYearId, 
                                                @CurrentFiscalYearName, @PreviousFiscalYearId, @PreviousFiscalYearName, @MasterAccountHeadId, 
                                                @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @AccountHeadId, @AccountHeadName, 
                                                @DrCrId, @CurrentDebitAmount, @CurrentCreditAmount, @CurrentTotalAmount, @CurrentNetAmount, 
                                                @PreviousDebitAmount, @PreviousCreditAmount, @PreviousTotalAmount, @PreviousNetAmount, 
                                                @ReportSN, @ParentHeadReportSN;";
                                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                                {
                                    // Previous-year rows get their own TempIds after the first
                                    // pass's rows, so a head can appear twice in the viewer's
                                    // TempId order.
                                    sqlCommand.Parameters.AddWithValue("@TempId", counter);
                                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                    // Previous-year rows also carry today's BS date, not a date
                                    // from the previous year.
                                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", currentDate);
                                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearId", selectedFiscalYearId);
                                    sqlCommand.Parameters.AddWithValue("@CurrentFiscalYearName", currentFiscalYearName);
                                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearId", previousFiscalYearId);
                                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearName", previousFiscalYearName);

                                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", masterAccountName);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", parentAccountName);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                    sqlCommand.Parameters.AddWithValue("@DrCrId", drCrId);

                                    sqlCommand.Parameters.AddWithValue("@ReportSN", reportSN);
                                    sqlCommand.Parameters.AddWithValue("@ParentHeadReportSN", parentHeadReportSN);

                                    // Calculation
                                    if (accountHeadId == tempId)
                                    {
                                        previousOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        previousDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                        previousCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                        // The same one-sided rule with the previous year's
                                        // figures; for example, master 2 with opening 400 and
                                        // Credit 100 gives credit 500 and debit 0.
                                        if (masterAccountHeadId == "1")
                                        {
                                            previousDebitAmount = previousDebitAmount + previousOpeningBalance;
                                            previousCreditAmount = 0.00;
                                        }
                                        else
                                        {
                                            previousCreditAmount = previousCreditAmount + previousOpeningBalance;
                                            previousDebitAmount = 0.00;
                                        }

                                        // If these cancel to 0, the previous-year opening is shown
                                        // alone, as in the current-year branch.
                                        if (previousDebitAmount == 0 && previousCreditAmount == 0)
                                        {
                                            if (masterAccountHeadId == "1")
                                            {
                                                previousDebitAmount = previousOpeningBalance;
                                                previousCreditAmount = 0.00;
                                            }
                                            else
                                            {
                                                previousDebitAmount = 0.00;
                                                previousCreditAmount = previousOpeningBalance;
                                            }

                                        }

                                        previousTotalAmount = (previousDebitAmount + previousCreditAmount);
                                        previousNetAmount = (previousCreditAmount - previousDebitAmount);

                                        // Current amounts are zero on second-pass rows, which
                                        // keeps the two years' figures on separate rows.
                                        sqlCommand.Parameters.AddWithValue("@CurrentDebitAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentCreditAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentTotalAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentNetAmount", 0);

                                        sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", previousDebitAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", previousCreditAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", previousTotalAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", previousNetAmount);
                                    }
                                    else
                                    {
                                        // With no previous-year trial-balance row, only that
                                        // year's opening balance is shown.
                                        if (masterAccountHeadId == "1")
                                        {
                                            previousDebitAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            previousCreditAmount = 0.00;
                                        }
                                        else
                                        {
                                            previousDebitAmount = 0.00;
                                            previousCreditAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                        }

                                        previousTotalAmount = (previousDebitAmount + previousCreditAmount);
                                        previousNetAmount = (previousCreditAmount - previousDebitAmount);

                                        sqlCommand.Parameters.AddWithValue("@CurrentDebitAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentCreditAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentTotalAmount", 0);
                                        sqlCommand.Parameters.AddWithValue("@CurrentNetAmount", 0);
                                        
                                        sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", previousDebitAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", previousCreditAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", previousTotalAmount);
                                        sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", previousNetAmount);
                                    }

                                    try
                                    {
                                        // A failure here leaves the whole first pass and the
                                        // operating row in the table.
                                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                                        if (status != "1")
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                                            return false;
                                        }
                                        else
                                        {
                                            // Clear the hidden field
                                            OpeningBalanceHiddenField.Clear();
                                        }
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                                        return false;
                                    }
                                }

                            }
                        }
                    }
                }
                else
                {
                    // No Entry found  !
                    MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> वासलात बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false);
                    // If the head list is empty on this second read, the method returns false
                    // after the first pass has already written its rows.
                    return false;
                }
            }

            // For Previous Year with Operating Position other than Break Even Point
            if (previousResultAmount != 0)
            {
                // Update the existing
                sqlQuery = @"UPDATE TempJointBalanceSheet SET PreviousFiscalYearId=@PreviousFiscalYearId, 
                            PreviousFiscalYearName=@PreviousFiscalYearName, AccountHeadName=@AccountHeadName, 
                            PreviousDebitAmount=@PreviousDebitAmount, PreviousCreditAmount=@PreviousCreditAmount, 
                            PreviousTotalAmount=@PreviousTotalAmount, PreviousNetAmount=@PreviousNetAmount
                        WHERE TempId=2 AND UserSessionId=@UserSessionId;";
                // The previous-year result gets no row of its own. It is written onto the TempId 2
                // row, which neither account pass ever uses, and which the block above inserts
                // when either year's result is nonzero.
                using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
                {
                    // Only this user's TempId 2 row is updated, and "1" is expected back, so the
                    // operating row must be unique for this user.
                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearId", previousFiscalYearId);
                    sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearName", previousFiscalYearName);
                    // The label combines both years, for example "Surplus/Deficit" when the
                    // selected year gained and the previous year lost, or the Nepali pair in the
                    // default layout.
                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", String.Format("{0}/{1}", 
                                                                                currentOperatingPosition, previousOperatingPosition));

                    sqlCommand.Parameters.AddWithValue("@PreviousDebitAmount", "0");
                    // The previous result keeps its sign on the credit side, as the current result
                    // does on insert.
                    sqlCommand.Parameters.AddWithValue("@PreviousCreditAmount", previousResultAmount);
                    sqlCommand.Parameters.AddWithValue("@PreviousTotalAmount", previousResultAmount);
                    sqlCommand.Parameters.AddWithValue("@PreviousNetAmount", previousResultAmount);

                    try
                    {
                        status = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                        // Any status other than "1" is reported, including an update that matched
                        // no rows.
                        if (status != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(status, false);
                            return false;
                        }
                    }
                    catch (SqlException sqlEx)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false);
                        return false;
                    }
                }
            }

            // Remove Data with 0 Dr And Cr Amount from JointBalanceSheet
            DataExtractionClass.ExecuteNoResultQuery(@"DELETE FROM TempJointBalanceSheet 
                                                        WHERE CurrentDebitAmount = 0.00 AND CurrentCreditAmount = 0.00 AND 
                                                            PreviousDebitAmount = 0.00 AND PreviousCreditAmount = 0.00;");
            // The DELETE just before this removes rows with zero in all four current and previous
            // debit and credit columns, for any user.
            return true;
        }

        #endregion

        #region Load Fiscal Year

        /// <summary>
        /// Splits the two BS dates that GetFiscalYearDateBSRange returns for a fiscal year into the
        /// year, month and day fields for both ends of the range.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            // For Date from & to NepaliRange
            string[] nepaliDateFromArr = new string[3];
            string[] nepaliDateToArr = new string[3];
            // The arrays are replaced by the lookup and Split results below, so the sizes given
            // here are not used.
            string[] nepaliDataRange = new string[2];

            // Fiscal Year DateRange BS
            nepaliDataRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // Date from Nepali Date
            if (nepaliDataRange[0] != "")
            {
                // Each date string is expected as year/month/day. Split with a limit of 3 keeps
                // any further slashes in the day part, and a string with fewer than two slashes
                // makes the indexing throw.
                nepaliDateFromArr = nepaliDataRange[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = nepaliDateFromArr[0];
                NepaliDateBSMonthFrom.Text = nepaliDateFromArr[1];
                NepaliDateBSDateFrom.Text = nepaliDateFromArr[2];
            }

            // Date to Nepali Date
            if (nepaliDataRange[1] != "")
            {
                // An empty end date leaves the to-fields as they were, in the same way an empty
                // start date leaves the from-fields.
                nepaliDateToArr = nepaliDataRange[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = nepaliDateToArr[0];
                NepaliDateBSMonthTo.Text = nepaliDateToArr[1];
                NepaliDateBSDateTo.Text = nepaliDateToArr[2];
            }
        }

        #endregion

    }
}
