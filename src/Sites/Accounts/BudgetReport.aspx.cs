/*
 * Builds a budget-versus-actual report in two steps. The user picks a report type and fiscal year,
 * and selecting a year refills the two Nepali date ranges. ShowReportButton_Click checks both
 * dates, clears the user's earlier TempBudgetReports rows and calls PrepareBudgetReport to write
 * one row per account head. It then redirects back to this page with the fiscal year name, report
 * name and formatted dates in the query string. On that first request Page_Load binds the report
 * viewer to the TempBudgetReports rows matching the session's UserId and that fiscal year name. So
 * clearing must come before preparing, and preparing before the redirect.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;
using Ext.Net;

namespace IxtaBex.Sites.Accounts
{
    public partial class BudgetReport : ApplicationLogic.BasePageClass
    {
        #region FormEventHandler
        /// <summary>
        /// Handles both the empty form and the redirect target: whether FiscalYearName is in the
        /// query string decides which one is rendered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on a non-postback request, which is what the redirect from
            // ShowReportButton_Click produces, so the report is rebuilt there rather than in the
            // click handler.
            if (IsPostBack == false)
            {
                //Get the UserId from the Session
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                //Get the fiscal year name of the requested report
                string FiscalYearName = this.Context.Request.QueryString["FiscalYearName"];

                // Called with an empty id before any fiscal year is chosen;
                // LoadFiscalYearDateRange only overwrites a date group when the matching part of
                // the returned range is non-empty.
                LoadFiscalYearDateRange("");

                // No FiscalYearName means no report has been requested yet, so only the selection
                // controls are shown.
                if (FiscalYearName == null)
                {
                    this.ReportViewer1.Visible = false;
                }
                else
                {
                    // RN, DF and DT come from the redirect URL built in ShowReportButton_Click:
                    // the report type's display text and the formatted from/to dates. They are
                    // used only as report captions; the date filtering already happened when the
                    // rows were written.
                    string ReportName, DateFrom, DateTo;
                    ReportName = this.Context.Request.QueryString["RN"];
                    DateFrom = this.Context.Request.QueryString["DF"];
                    DateTo = this.Context.Request.QueryString["DT"];
                    //Show Report
                    ReportViewer1.Visible = true;

                    // Rows are matched only by user and fiscal year name. The name in the URL is
                    // the combo box's display text, while PrepareBudgetReport stores the name
                    // returned by GetFiscalYearName, so rows appear only when those two strings
                    // are equal.
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempBudgetReports WHERE 
                                                                    UserSessionId=@UserSessionId AND FiscalYearName=@FiscalYearName;";
                    // Clearing first drops any parameters declared in the page markup, so each
                    // parameter is added exactly once.
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    SqlDataSource1.SelectParameters.Add("FiscalYearName", FiscalYearName);

                    string ReportDate = DataExtractionClass.GetServerDateTimeBS();
                    string LoggedUser = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());
                    // The five names must match parameters declared in the local report
                    // definition, or SetParameters rejects them.
                    ReportParameter[] Parameters = new ReportParameter[5];
                    Parameters[0] = new ReportParameter("ReportPreparedBy", LoggedUser);
                    Parameters[1] = new ReportParameter("ReportDate", ReportDate);
                    Parameters[2] = new ReportParameter("DateFrom", DateFrom);
                    Parameters[3] = new ReportParameter("DateTo", DateTo);
                    Parameters[4] = new ReportParameter("ReportName", ReportName);
                    ReportViewer1.LocalReport.SetParameters(Parameters);
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        /// <summary>
        /// Picking a fiscal year refills both date groups with that year's full range, which the
        /// user may then narrow.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Each check shows its own message and stops, so temp rows are cleared and rebuilt only
        /// once every check has passed.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            string EnglishDateFrom;
            string EnglishDateTo;

            // Empty text means no fiscal year has been selected.
            if(FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !", false, "");
                return;
            }
            // Arguments go in month, day, year order, not the year/month/day order of the
            // on-screen fields; an empty result marks a date that could not be converted.
            EnglishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, 
                                                        NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            if (EnglishDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }
            // The converted date must fall inside the selected fiscal year; the same check is
            // repeated for the end date below.
            if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(EnglishDateFrom), FiscalYearComboBox.SelectedItem.Value) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            EnglishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, 
                                                        NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            if (EnglishDateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }
            if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(EnglishDateTo), FiscalYearComboBox.SelectedItem.Value) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // FormatedDate takes the same month, day, year order. Its results are used only for
            // the report's DF/DT captions.
            string FormattedDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string FormattedDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // Removes this user's earlier temp rows; without this, a second run for the same
            // fiscal year would leave old and new rows under the same user and name, and the
            // report would show both.
            DatabaseOperationClass.ClearTempTable("TempBudgetReports", Session["UserId"].ToString());

            // Passes the fiscal year id (the combo value) and the converted dates; the report type
            // value picks budget master head 1 or 2.
            PrepareBudgetReport(ReportTypeComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value, EnglishDateFrom, EnglishDateTo);

            // The query string carries display texts, not ids; Page_Load reads them back as
            // FiscalYearName, RN, DF and DT.
            Response.Redirect(string.Format("~/Sites/Accounts/BudgetReport.aspx?FiscalYearName={0}&RN={1}&DF={2}&DT={3}",
                                  FiscalYearComboBox.SelectedItem.Text, ReportTypeComboBox.SelectedItem.Text, FormattedDateFrom, FormattedDateTo));
        }
        #endregion

        #region Others
        /// <summary>
        /// Writes one TempBudgetReports row for each matching account head, holding its budget
        /// amount and its actual amount over the date range. Per head it runs one grouped voucher
        /// query, one check query per voucher found, one budget lookup and one insert. Any SQL
        /// error or failed insert shows a message and stops. Rows already inserted for earlier
        /// heads stay in the table.
        /// </summary>
        protected void PrepareBudgetReport(string reportType, string selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {
            int dt;
            DateTime EngDateNow;
            string FetchSQLStmt = string.Empty;
            string UpdateSQLStmt = string.Empty;
            string AddCurrentAccountHeadInTempTable = string.Empty;

            EngDateNow = DataExtractionClass.GetServerDate();
            string ReportDateBS = FormProcessingClass.ConvertToNepaliDate(EngDateNow);
            // This name is stored in every inserted row and has to equal the name Page_Load later
            // filters on.
            string FiscalYearName = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());

            // reportType "1" selects heads under budget master 1; any other value selects master
            // 2. Only active, non-system heads whose parent name is not '-' are included.
            if (reportType == "1")
            {
                FetchSQLStmt = @"SELECT * FROM AccountHeadView WHERE BudgetMasterAccountHeadId=1 AND IsSystem='0' AND IsActive=1 AND ParentAccountHeadName<>'-';";
            }
            else
            {
                FetchSQLStmt = @"SELECT * FROM AccountHeadView WHERE BudgetMasterAccountHeadId=2 AND IsSystem='0' AND IsActive=1 AND ParentAccountHeadName<>'-';";
            }

            SqlCommand FetchCmd = new SqlCommand(FetchSQLStmt);
            try
            {
                DataTable FetchDT = DatabaseOperationClass.GetDataTable(FetchCmd);
                try
                {
                    //Table has at least one row
                    dt = FetchDT.Rows.Count;
                    // With no matching heads a warning is shown and nothing is inserted.
                    if (dt > 0)
                    {
                        for (int i = 0; i < dt; i++)
                        {
                            string AccountHeadId = FetchDT.Rows[i]["AccountHeadId"].ToString();
                            string AccountHeadName = FetchDT.Rows[i]["AccountHeadName"].ToString();
                            string ParentAccountHeadName = FetchDT.Rows[i]["ParentAccountHeadName"].ToString();
                            // The side used for the actual amount comes from the head's
                            // MasterAccountHeadId column, not from the budget master id used in
                            // the filter above.
                            string BudgetMasterAccountHeadId = FetchDT.Rows[i]["MasterAccountHeadId"].ToString();
                            string ParentHeadReportSN = Convert.ToString(FetchDT.Rows[i]["ParentHeadReportSN"]);
                            string ReportSN = Convert.ToString(FetchDT.Rows[i]["ReportSN"]);

                            // The totals are declared inside the loop, so they restart at zero for
                            // each head and never carry over to the next one.
                            double Debit, Credit, TotalDebit, TotalCredit, Actual;
                            Debit = Credit = TotalDebit = TotalCredit = Actual = 0;
                            string BudgetAmount = "0";
                            string AccountingTypeForAmount;

                            // Master head 1 uses the debit side ("1"); 2 and 3 use the credit side
                            // ("2"); any other value falls back to debit.
                            if(BudgetMasterAccountHeadId == "1")
                            {
                                AccountingTypeForAmount = "1";
                            }
                            else if(BudgetMasterAccountHeadId == "2")
                            {
                                AccountingTypeForAmount = "2";
                            }
                            else if(BudgetMasterAccountHeadId == "3")
                            {
                                AccountingTypeForAmount = "2";
                            }
                            else
                            {
                                AccountingTypeForAmount = "1";
                            }

                            //Get debit and credit
                            FetchSQLStmt = string.Format(@"SELECT JournalVoucherId, AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                                                        ValueDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                    GROUP BY JournalVoucherId, AccountHeadId, FiscalYearId;", Convert.ToDateTime(englishDateFrom), Convert.ToDateTime(englishDateTo));

                            // The query returns one row per voucher for this head within the
                            // fiscal year and the inclusive date range. Debit is debits minus
                            // credits and Credit is its negation: a voucher with 500 debit and 200
                            // credit gives Debit 300, Credit -300. The two dates are formatted in
                            // the server's current culture and placed into the SQL text, so SQL
                            // Server must be able to parse that format.
                            SqlCommand GetJVNumberCMD = new SqlCommand(FetchSQLStmt);
                            try
                            {
                                GetJVNumberCMD.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                GetJVNumberCMD.Parameters.AddWithValue("@AccountHeadId", AccountHeadId);
                                DataTable GetJVNumberDT = DatabaseOperationClass.GetDataTable(GetJVNumberCMD);
                                try
                                {
                                    //Table has at least one row
                                    int FoundRows = GetJVNumberDT.Rows.Count;
                                    // Each voucher's net amounts are added to the running totals
                                    // unless the check below excludes that voucher.
                                    if (FoundRows > 0)
                                    {

                                        //Table has at least one row
                                        for (int j = 0; j < FoundRows; j++)
                                        {
                                            string GetJournalVoucherId = GetJVNumberDT.Rows[j]["JournalVoucherId"].ToString();
                                            Debit = Convert.ToDouble(GetJVNumberDT.Rows[j]["Debit"]);
                                            Credit = Convert.ToDouble(GetJVNumberDT.Rows[j]["Credit"]);

                                            // Looks for any line of the same voucher whose
                                            // AccountType is 7.
                                            FetchSQLStmt = @"SELECT * FROM JournalVoucherView 
                                                    WHERE JournalVoucherId=@JournalVoucherId AND 
                                                        AccountType IN (7);";

                                            SqlCommand CheckCmd = new SqlCommand(FetchSQLStmt);
                                            try
                                            {
                                                CheckCmd.Parameters.AddWithValue("@JournalVoucherId", GetJournalVoucherId);
                                                using (DataTable CheckDT = DatabaseOperationClass.GetDataTable(CheckCmd))
                                                {
                                                    // A voucher with such a line adds nothing, so for
                                                    // vouchers netting 300 and 100 where only the second
                                                    // has a type-7 line, TotalDebit ends at 300.
                                                    if (CheckDT.Rows.Count > 0)
                                                    {
                                                        TotalDebit += 0;
                                                        TotalCredit += 0;

                                                    }
                                                    else
                                                    {
                                                        TotalDebit += Debit;
                                                        TotalCredit += Credit;
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                if (CheckCmd != null) ((IDisposable)CheckCmd).Dispose();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //There are no transactions in this account
                                        TotalDebit = 0;
                                        TotalCredit = 0;
                                    }
                                }
                                finally
                                {
                                    if (GetJVNumberDT != null) ((IDisposable)GetJVNumberDT).Dispose();
                                }
                            }
                            finally
                            {
                                if (GetJVNumberCMD != null) ((IDisposable)GetJVNumberCMD).Dispose();
                            }

                            // The side chosen from the master head decides which total becomes the
                            // actual amount.
                            if(AccountingTypeForAmount == "1")
                            {
                                Actual = TotalDebit;
                            }
                            else
                            {
                                Actual = TotalCredit;
                            }

                            // The sign is dropped after totalling: a credit-side head whose
                            // vouchers net 400 and -100 totals 300, and one netting -300 overall
                            // also reports 300.
                            if(Actual < 0)
                            {
                                Actual *= -1;
                            }

                            // Looks up the budget of this head for the selected fiscal year by its
                            // id.
                            FetchSQLStmt = @"SELECT BudgetAmount FROM Budgets
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                            using (SqlCommand BudgetCmd = new SqlCommand(FetchSQLStmt))
                            {
                                BudgetCmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                BudgetCmd.Parameters.AddWithValue("@AccountHeadId", AccountHeadId);

                                try
                                {
                                    BudgetAmount = Convert.ToString(DatabaseOperationClass.GetScalarValue(BudgetCmd));
                                    // Convert.ToString turns a null or DBNull result into "", so a
                                    // head with no budget row is stored with budget 0.
                                    if(BudgetAmount == "")
                                    {
                                        BudgetAmount = "0";
                                    }
                                }
                                catch (SqlException SQLExceptionHandler)
                                {
                                    // A failed lookup ends the whole preparation, so heads after
                                    // this one get no rows.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(SQLExceptionHandler.Message, false, "");
                                    return;
                                }
                            }

                            // INSERT ... SELECT with only parameters writes exactly one row per
                            // head.
                            UpdateSQLStmt = @"INSERT INTO TempBudgetReports(UserSessionId, FiscalYearName, Particulars, 
                                        BudgetAmount, ActualAmount, MasterAccountHeadId, ParentAccountHeadName,
                                        ParentHeadReportSN, ReportSN) 
                                    SELECT @UserSessionId, @FiscalYearName, @Particulars, 
                                        @BudgetAmount, @ActualAmount, @MasterAccountHeadId, @ParentAccountHeadName,
                                        @ParentHeadReportSN, @ReportSN;";
                            SqlCommand EntryCmd = new SqlCommand(UpdateSQLStmt);
                            try
                            {
                                // The session UserId is the same value Page_Load copies into the
                                // hidden field and filters on, which ties these rows to the
                                // report.
                                EntryCmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                EntryCmd.Parameters.AddWithValue("@FiscalYearName", FiscalYearName);
                                EntryCmd.Parameters.AddWithValue("@Particulars", AccountHeadName);
                                EntryCmd.Parameters.AddWithValue("@BudgetAmount", BudgetAmount);
                                // The budget goes in as text and the actual amount as a double, so
                                // their storage depends on the TempBudgetReports column types.
                                EntryCmd.Parameters.AddWithValue("@ActualAmount", Actual);
                                EntryCmd.Parameters.AddWithValue("@MasterAccountHeadId", BudgetMasterAccountHeadId);
                                EntryCmd.Parameters.AddWithValue("@ParentAccountHeadName", ParentAccountHeadName);
                                EntryCmd.Parameters.AddWithValue("@ParentHeadReportSN", ParentHeadReportSN);
                                EntryCmd.Parameters.AddWithValue("@ReportSN", ReportSN);
                                try
                                {
                                    // Any result other than "1" is shown to the user as the error
                                    // text and stops further inserts.
                                    AddCurrentAccountHeadInTempTable = DatabaseOperationClass.ExecuteNonQuery(EntryCmd);
                                    if (AddCurrentAccountHeadInTempTable != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(AddCurrentAccountHeadInTempTable, false, "");
                                        return;
                                    }
                                }
                                catch (SqlException SQLExceptionHandler)
                                {
                                    MessageBoxClass.ShowErrorMessage(SQLExceptionHandler.Message, false, "NP");
                                    return;
                                }
                            }
                            finally
                            {
                                if (EntryCmd != null) ((IDisposable)EntryCmd).Dispose();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> बजेट विवरण बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false, "");
                        return;
                    }
                }
                finally
                {
                    if (FetchDT != null) ((IDisposable)FetchDT).Dispose();
                }
            }
            finally
            {
                if (FetchCmd != null) ((IDisposable)FetchCmd).Dispose();
            }
        }

        /// <summary>
        /// Expects a two-element array of "year/month/day" strings for the fiscal year's start and
        /// end. A value "A/B/C" sets year A, month B, day C. An empty element leaves that date
        /// group unchanged, and a value with fewer than two slashes would fail when its third part
        /// is read.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] DateParts = new string[3];
            string[] DisplayDate = new string[3];
            string[] DateRange = new string[2];
            DateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (DateRange[0] != "")
            {
                // The limit of 3 keeps any further slashes inside the day part rather than
                // creating extra parts.
                DateParts = DateRange[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = DateParts[0];
                NepaliDateBSMonthFrom.Text = DateParts[1];
                NepaliDateBSDateFrom.Text = DateParts[2];
            }
            if (DateRange[1] != "")
            {
                DateParts = DateRange[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = DateParts[0];
                NepaliDateBSMonthTo.Text = DateParts[1];
                NepaliDateBSDateTo.Text = DateParts[2];
            }
        }


        #endregion

    }
}
