/*
 * Builds an appendix report for one account head over a date range that is entered as separate
 * year, month and day fields. The show button checks the dates against the chosen fiscal year,
 * fills per-user temporary tables, and redirects back to this page with RT, DF, DT and AT in the
 * query string. Page_Load then binds those tables to an RDLC report. For masters 1 and 2,
 * PrepareBalanceSheet rebuilds TempBalanceSheet from opening balances and journal sums, and
 * InsertInTempTable copies out the selected parent head's rows; masters 3 and 4 are read straight
 * from FinalIncomeStatementView. All temporary rows are keyed by the user id held in
 * LoggedUserIdHiddenField, and several other hidden fields carry scratch values from one step of
 * PrepareBalanceSheet to the next.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;

namespace IxtaBex.Sites.Accounts
{
    public partial class AppendixReport : BasePageClass
    {
        /// <summary>
        /// Shows either the empty filter form or, when RT is present, the report built from this
        /// user's temporary rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request for the page, which includes the GET produced by the
            // redirect at the end of ShowReportButton_Click.
            if (!IsPostBack)
            {
                // The session must hold UserId, because a null entry makes ToString throw. This
                // value is the UserSessionId key for every temporary row written or read here.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // An empty id is passed, so the date fields start from whatever range
                // GetFiscalYearDateBSRange returns when no year is selected.
                LoadFiscalYearDateRange("");

                // RT is present only after ShowReportButton_Click has filled the temporary tables
                // and redirected; without it the page shows just the filter form.
                string RT = this.Context.Request.QueryString["RT"];
                if (RT == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // DF and DT carry the formatted From and To dates, and AT carries the account
                    // type. They reach the report only as parameters, because the data queries
                    // below filter by user alone.
                    string strDateFrom = this.Context.Request.QueryString["DF"];
                    string strDateTo = this.Context.Request.QueryString["DT"];
                    string strAccountType = this.Context.Request.QueryString["AT"];

                    ReportViewer1.Visible = true;

                    // Reads back this user's rows that InsertInTempTable wrote before the
                    // redirect.
                    SqlDataSource1.SelectCommand = string.Format(@"SELECT * FROM TempAppendixReport 
                                                                    WHERE UserSessionId='{0}'", LoggedUserIdHiddenField.Value.ToString());

                    // Reads the rows from PrepareUnclearedCheques, which writes rows only for
                    // master head 1 with account type "2".
                    SqlDataSource3.SelectCommand = string.Format(@"SELECT * FROM TempUnclearedCheques 
                                                                    WHERE UserSessionId='{0}'", LoggedUserIdHiddenField.Value.ToString());

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/AppendixReport.rdlc";

                    // The server date and the user's name are passed to the report as its date and
                    // preparer.
                    string strSystemDateBS = DataExtractionClass.GetServerDateTimeBS();
                    string strLoggedUserName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // Five slots hold one parameter each, and every name must match a parameter
                    // declared in the RDLC file set above.
                    ReportParameter[] parameter = new ReportParameter[5];
                    parameter[0] = new Microsoft.Reporting.WebForms.ReportParameter("ReportPreparedBy", strLoggedUserName);

                    parameter[1] = new Microsoft.Reporting.WebForms.ReportParameter("ReportDate", strSystemDateBS);

                    parameter[2] = new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", strDateFrom);
                    parameter[3] = new Microsoft.Reporting.WebForms.ReportParameter("DateTo", strDateTo);

                    parameter[4] = new Microsoft.Reporting.WebForms.ReportParameter("AccountType", strAccountType);

                    // Parameters are set before Refresh so that the refreshed render uses them.
                    ReportViewer1.LocalReport.SetParameters(parameter);
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Overwrites all six date fields with the selected fiscal year's range, discarding
            // whatever the user typed.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        protected void MasterAccountHeadComboBox_Select(object sender, DirectEventArgs e)
        {
            // An empty selection leaves the account head list as it is.
            if (MasterAccountHeadComboBox.Text == "")
            {
                return;
            }
            else
            {
                // The previous account head belongs to the old master, so it is blanked before the
                // list reloads.
                AccountHeadComboBox.Text = "";

                // The list offers parent heads, so AccountHeadComboBox values are
                // ParentAccountHeadId values, which InsertInTempTable later passes as
                // @ParentAccountHeadId.
                AccountHeadsSqlDataSource.SelectCommand = @"SELECT DISTINCT ParentAccountHeadId, ParentAccountHeadName FROM AccountHeadView 
                                                                        WHERE MasterAccountHeadId=@MasterAccountHeadId";
                // Clearing first keeps repeated selections from adding a second
                // MasterAccountHeadId parameter.
                AccountHeadsSqlDataSource.SelectParameters.Clear();
                AccountHeadsSqlDataSource.SelectParameters.Add("MasterAccountHeadId", MasterAccountHeadComboBox.SelectedItem.Value);

                this.AccountHeadStore.DataBind();
            }
        }

        /// <summary>
        /// Checks the date range, rebuilds the data for the chosen master head, copies the parent
        /// head's rows into TempAppendixReport and redirects so they are rendered.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Each of the six date parts must be non-empty. From is checked fully before To, so
            // only the first missing side is reported.
            if (NepaliDateBSYearFrom.Text == "" ||
                    NepaliDateBSMonthFrom.Text == "" ||
                    NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !");
                return;
            }
            else if (NepaliDateBSYearTo.Text == "" ||
                    NepaliDateBSMonthTo.Text == "" ||
                    NepaliDateBSDateTo.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !");
                return;
            }

            // Arguments go in the order month, day, year. An empty result means the parts do not
            // form a valid date.
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text,
                                                                                    NepaliDateBSDateFrom.Text,
                                                                                    NepaliDateBSYearFrom.Text);

            if (englishDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // IsinValidDateRange checks the From date against the selected fiscal year, and a
            // false result stops with a warning. The same check is repeated for To.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            string englishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text,
                                                                                    NepaliDateBSDateTo.Text,
                                                                                    NepaliDateBSYearTo.Text);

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

            // This user's appendix rows are removed before anything is rebuilt. A later failure in
            // this method therefore leaves an empty table rather than the previous run's rows.
            DatabaseOperationClass.ClearTempTable("TempAppendixReport", LoggedUserIdHiddenField.Value.ToString());
            string strSQL;
            string strDateBSFrom;
            string strDateBSTo;

            // The account type of the selected head both switches on the uncleared cheques and
            // becomes the AT value sent to the report.
            string AccountType = DataExtractionClass.GetAccountType(AccountHeadComboBox.SelectedItem.Value, true);
            // Masters 1 and 2 read from TempBalanceSheet, so it is rebuilt first. A false return
            // means a message was already shown, and no redirect happens.
            if (MasterAccountHeadComboBox.SelectedItem.Value == "1")
            {
                if (!PrepareBalanceSheet(FiscalYearComboBox.SelectedItem.Value, englishDateFrom, englishDateTo))
                {
                    return;
                }
                // Uncleared cheques are gathered only for master 1 when the head's account type is
                // "2", and that table is cleared just before it is refilled.
                if (AccountType == "2")
                {
                    DatabaseOperationClass.ClearTempTable("TempUnclearedCheques", LoggedUserIdHiddenField.Value.ToString());
                    PrepareUnclearedCheques(FiscalYearComboBox.SelectedItem.Value, englishDateFrom, englishDateTo);
                }

                // Reads back the rows PrepareBalanceSheet just wrote for this user and the chosen
                // parent head. TotalAmount is aliased as Amount so that all four queries return
                // the same columns.
                strSQL = @"SELECT AccountHeadName, TotalAmount AS Amount, ReportSN  
                                        FROM TempBalanceSheet 
                                        WHERE MasterAccountHeadId='1' AND ParentAccountHeadId=@ParentAccountHeadId AND 
                                        UserSessionId=@UserSessionId;";
            }
            else if (MasterAccountHeadComboBox.SelectedItem.Value == "2")
            {
                if (!PrepareBalanceSheet(FiscalYearComboBox.SelectedItem.Value, englishDateFrom, englishDateTo))
                {
                    return;
                }

                strSQL = @"SELECT AccountHeadName, TotalAmount AS Amount, ReportSN  
                                        FROM TempBalanceSheet 
                                        WHERE MasterAccountHeadId='2' AND ParentAccountHeadId=@ParentAccountHeadId AND 
                                        UserSessionId=@UserSessionId;";
            }
            else
            {
                // Masters 3 and 4 skip the temporary balance sheet and sum rows from
                // FinalIncomeStatementView for the fiscal year. The From and To dates are
                // inclusive bounds of BETWEEN.
                if (MasterAccountHeadComboBox.SelectedItem.Value == "3")
                {
                    // Master 3 sums NetAmount, grouped so that each account head name and ReportSN
                    // pair gives one row.
                    strSQL = string.Format(@"SELECT AccountHeadName, SUM(NetAmount) AS Amount, ReportSN  
                                        FROM FinalIncomeStatementView 
                                        WHERE MasterAccountHeadId='3' AND ParentAccountHeadId=@ParentAccountHeadId AND 
                                        FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN '{0}' AND '{1}'
                                        GROUP BY AccountHeadName, ReportSN;", englishDateFrom, englishDateTo);
                }
                else
                {
                    // Any master other than 1, 2 or 3 runs the master '4' query, which sums
                    // TotalAmount rather than NetAmount.
                    strSQL = string.Format(@"SELECT AccountHeadName, SUM(TotalAmount) AS Amount, ReportSN  
                                        FROM FinalIncomeStatementView 
                                        WHERE MasterAccountHeadId='4' AND ParentAccountHeadId=@ParentAccountHeadId AND 
                                        FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN '{0}' AND '{1}'
                                        GROUP BY AccountHeadName, ReportSN;", englishDateFrom, englishDateTo);
                }
            }

            // These formatted dates are what the report receives as DF and DT through the query
            // string.
            strDateBSFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text,
                                                                NepaliDateBSDateFrom.Text,
                                                                NepaliDateBSYearFrom.Text);

            strDateBSTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text,
                                                                NepaliDateBSDateTo.Text,
                                                                NepaliDateBSYearTo.Text);

            // Must run before the redirect, because the rendering request only reads
            // TempAppendixReport.
            InsertInTempTable(strSQL);
            // Response.Redirect ends this response. The new GET reaches the report branch of
            // Page_Load because RT is set.
            Response.Redirect(string.Format("~/Sites/Accounts/AppendixReport.aspx?RT=1&DF={0}&DT={1}&AT={2}", strDateBSFrom, strDateBSTo, AccountType));
        }

        /// <summary>
        /// Copies the rows returned by the given query into TempAppendixReport for this user,
        /// adding the fiscal year and parent head names from the combo boxes. The query must return
        /// AccountHeadName, Amount and ReportSN columns.
        /// </summary>
        protected void InsertInTempTable(string sql)
        {
            string AccountHeadName;
            string Amount;
            string ReportSN;

            // Formats From and To the same way as ShowReportButton_Click, so ValueDate holds the
            // same strings the report gets as DF and DT.
            string NepaliDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text,
                                                                        NepaliDateBSDateFrom.Text,
                                                                        NepaliDateBSYearFrom.Text);

            string NepaliDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text,
                                                                        NepaliDateBSDateTo.Text,
                                                                        NepaliDateBSYearTo.Text);

            string ValueDate;

            // All three parameters are added whatever the query is. The balance sheet queries use
            // @ParentAccountHeadId and @UserSessionId; the income statement queries use
            // @ParentAccountHeadId and @FiscalYearId.
            using (SqlCommand objSQLCmd = new SqlCommand(sql))
            {
                objSQLCmd.Parameters.AddWithValue("@ParentAccountHeadId", AccountHeadComboBox.SelectedItem.Value);
                objSQLCmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                objSQLCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);

                using (DataTable objDT = DatabaseOperationClass.GetDataTable(objSQLCmd))
                {
                    // An empty result inserts nothing, and the caller still redirects, so the
                    // report then shows no rows.
                    if (objDT.Rows.Count > 0)
                    {
                        for (int i = 0; i < objDT.Rows.Count; i++)
                        {
                            // Only the first row is stamped with the From date, and every later
                            // row gets the To date. With three rows, row 0 gets From while rows 1
                            // and 2 get To.
                            if (i == 0)
                            {
                                ValueDate = NepaliDateFrom;
                            }
                            else
                            {
                                ValueDate = NepaliDateTo;
                            }

                            AccountHeadName = objDT.Rows[i]["AccountHeadName"].ToString();
                            // Amount is stored as the text form of whatever numeric value the
                            // query produced.
                            Amount = objDT.Rows[i]["Amount"].ToString();
                            ReportSN = objDT.Rows[i]["ReportSN"].ToString();

                            sql = @"INSERT INTO TempAppendixReport(UserSessionId, FiscalYearName, ParentAccountHeadName, 
                                        AccountHeadName, Amount, ReportSN, ValueDate)
                                    SELECT @UserSessionId, @FiscalYearName, @ParentAccountHeadName, 
                                        @AccountHeadName, @Amount, @ReportSN, @ValueDate;";

                            using (SqlCommand objCmd1 = new SqlCommand(sql))
                            {
                                objCmd1.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                // The fiscal year and parent head names come from the combo box
                                // display texts, not from the query rows.
                                objCmd1.Parameters.AddWithValue("@FiscalYearName", FiscalYearComboBox.SelectedItem.Text);
                                objCmd1.Parameters.AddWithValue("@ParentAccountHeadName", AccountHeadComboBox.SelectedItem.Text);
                                objCmd1.Parameters.AddWithValue("@AccountHeadName", AccountHeadName);
                                objCmd1.Parameters.AddWithValue("@Amount", Amount);
                                objCmd1.Parameters.AddWithValue("@ReportSN", ReportSN);
                                objCmd1.Parameters.AddWithValue("@ValueDate", ValueDate);
                                
                                // A SqlException ends the loop, and rows inserted earlier in this
                                // run stay in the table.
                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(objCmd1);
                                }
                                catch (SqlException)
                                {
                                    throw;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills TempBalanceSheet with one row per non-system head under masters 1 and 2 whose
        /// balance is nonzero, plus one surplus or loss row. Heads are processed in name order,
        /// which fixes the TempId each one receives. It returns false when it stops, and the
        /// caller then does not redirect.
        /// </summary>
        protected bool PrepareBalanceSheet(string selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {
            // Only this user's balance sheet rows are removed before the table is rebuilt.
            DatabaseOperationClass.ClearTempTable("TempBalanceSheet", LoggedUserIdHiddenField.Value.ToString());
            string errorMsg = string.Empty;

            string strAccountHeadId, strAccountHeadName, strMasterAccountHeadId, strMasterAccountHeadName,
                    strParentAccountHeadId, strParentAccountHeadName, strDebitAmount, 
                    strSQL, strDrCr, strReportSN;
            int systemFiscalYear = DataExtractionClass.GetCurrentFiscalYearId();
            int totalCount;
            int tempId = 0;
            double doubleOpeningBalance = 0.00, doubleDebitAmount = 0.00, doubleCreditAmount = 0.00, 
                dblTotalAmount = 0.00, dblNetAmount = 0.00, dblIncomeAmount = 0.00, dblExpenseAmount = 0.00,
                dblStableSurplull = 0.00;
            string strNetProfit = string.Empty;
            DateTime systemDate = DataExtractionClass.GetServerDate();
            // Head rows store this converted server date as ValueDateAD, while the surplus row
            // below stores systemDate.Date.
            string strSystemDate = FormProcessingClass.ConvertToNepaliDate(systemDate);
            string strFiscalYear = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());

            // Throws FormatException if the fiscal year id is not an integer string.
            int intSelectedFiscalYear = Convert.ToInt32(selectedFiscalYear);

            // Across the whole income statement view for the range, debits are totalled as expense
            // and credits as income.
            dblExpenseAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView",
                string.Format(@"FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", intSelectedFiscalYear, englishDateFrom, englishDateTo)));

            dblIncomeAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView",
                string.Format(@"FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", intSelectedFiscalYear, englishDateFrom, englishDateTo)));

            // Income minus expense; for example, income 1000 and expense 1200 give -200.
            dblStableSurplull = dblIncomeAmount - dblExpenseAmount;

            // The sign picks one of three labels, for positive, negative or zero, which becomes
            // the surplus row's head name.
            if (dblStableSurplull > 0)
            {
                strNetProfit = "संचालन बचत";
            }
            else if (dblStableSurplull < 0)
            {
                strNetProfit = "संचालन नोक्सान";
            }
            else
            {
                strNetProfit = "स्थिर अवस्था";
            }

            // Every non-system head of masters 1 and 2 is visited, in name order, whatever parent
            // head was selected, so the whole balance sheet is rebuilt on each run.
            strSQL = "SELECT * FROM AccountHeadView WHERE (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND IsSystem='0' ORDER BY AccountHeadName;";

            using (SqlCommand objSQLCmd = new SqlCommand(strSQL))
            {
                using (DataTable objdt = DatabaseOperationClass.GetDataTable(objSQLCmd))
                {
                    totalCount = objdt.Rows.Count;

                    if (totalCount > 0)
                    {
                        for (int i = 0; i < totalCount; i++)
                        {
                            // TempId 2 is reserved for the surplus row inserted after the loop, so
                            // numbering jumps from 1 to 3 and the first three heads get 1, 3 and
                            // 4. The counter advances for every head, including ones skipped
                            // below, so TempIds can have gaps.
                            tempId += 1;
                            if (tempId == 2)
                            {
                                tempId = 3;
                            }

                            strAccountHeadId = objdt.Rows[i]["AccountHeadId"].ToString();
                            strAccountHeadName = objdt.Rows[i]["AccountHeadName"].ToString();
                            strMasterAccountHeadId = objdt.Rows[i]["MasterAccountHeadId"].ToString();
                            strMasterAccountHeadName = objdt.Rows[i]["MasterAccountName"].ToString();
                            strParentAccountHeadId = objdt.Rows[i]["ParentAccountHeadId"].ToString();
                            strParentAccountHeadName = objdt.Rows[i]["ParentAccountHeadName"].ToString();
                            strReportSN = objdt.Rows[i]["ReportSN"].ToString();

                            strSQL = @"SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";

                            using (SqlCommand objSQLCmdOB = new SqlCommand(strSQL))
                            {
                                objSQLCmdOB.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);

                                objSQLCmdOB.Parameters.AddWithValue("@AccountHeadId", strAccountHeadId);

                                using (DataTable objOB = DatabaseOperationClass.GetDataTable(objSQLCmdOB))
                                {
                                    if (objOB.Rows.Count > 0)
                                    {
                                        // An opening balance row sets the head's side and amount.
                                        // The amount reaches the lines below through
                                        // OpeningBalanceHiddenField.
                                        strDrCr = objOB.Rows[0]["DrCrId"].ToString();
                                        OpeningBalanceHiddenField.Value = Convert.ToDouble(objOB.Rows[0]["OpeningBalance"]);
                                    }
                                    else
                                    {
                                        // Without an opening balance row, master 1 heads default
                                        // to side "1", other heads to side "2", and the opening
                                        // balance is zero.
                                        if (strMasterAccountHeadId == "1")
                                        {
                                            strDrCr = "1";
                                        }
                                        else
                                        {
                                            strDrCr = "2";
                                        }

                                        OpeningBalanceHiddenField.Value = "0.0";
                                    }
                                }
                            }

                            doubleOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);

                            // These are cleared for each head so that the previous head's values
                            // cannot carry over. TBAccountHeadIdHiddenField stays empty unless
                            // journal rows are found, and the insert branch relies on that.
                            TBAccountHeadIdHiddenField.Clear();
                            DebitAmountHiddenField.Clear();
                            CreditAmountHiddenField.Clear();

                            // Debit is debits minus credits and Credit is credits minus debits, so
                            // each is the negative of the other. The date bounds are inclusive,
                            // and the grouping returns at most one row per head.
                            strSQL = string.Format(@"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                    GROUP BY AccountHeadId, FiscalYearId;",
                                                    Convert.ToDateTime(englishDateFrom), Convert.ToDateTime(englishDateTo));

                            using (SqlCommand objSQLCmdTB = new SqlCommand(strSQL))
                            {
                                objSQLCmdTB.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);

                                objSQLCmdTB.Parameters.AddWithValue("@AccountHeadId", strAccountHeadId);

                                using (DataTable objTB = DatabaseOperationClass.GetDataTable(objSQLCmdTB))
                                {
                                    if (objTB.Rows.Count > 0)
                                    {
                                        TBAccountHeadIdHiddenField.Value = objTB.Rows[0]["AccountHeadId"].ToString();
                                        DebitAmountHiddenField.Value = Convert.ToDouble(objTB.Rows[0]["Debit"]);
                                        CreditAmountHiddenField.Value = Convert.ToDouble(objTB.Rows[0]["Credit"]);
                                    }
                                    else
                                    {
                                        // A head with no journal rows in the range counts as
                                        // having zero movement.
                                        DebitAmountHiddenField.Value = "0.0";
                                        CreditAmountHiddenField.Value = "0.0";
                                    }
                                }
                            }

                            doubleDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                            doubleCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                            double dblBalanceAmount;

                            // Side "1" adds net debits to the opening balance, and side "2" adds
                            // net credits. For example, opening 500 with Debit 200 gives 700 on
                            // side "1", and opening 500 with Credit -200 gives 300 on side "2".
                            if (strDrCr == "1")
                            {
                                dblBalanceAmount = doubleOpeningBalance + doubleDebitAmount;
                            }
                            else
                            {
                                dblBalanceAmount = doubleOpeningBalance + doubleCreditAmount;
                            }

                            // Heads whose computed balance is exactly zero are left out of
                            // TempBalanceSheet, although tempId has already advanced.
                            if (dblBalanceAmount != 0)
                            {
                                // Holds the head id found by the journal query, or an empty value
                                // when none was found; it is compared with the head id below.
                                strDebitAmount = TBAccountHeadIdHiddenField.Value.ToString();

                                if (Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0 && Convert.ToDouble(DebitAmountHiddenField.Value) == 0
                                    && Convert.ToDouble(CreditAmountHiddenField.Value) == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    strSQL = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, AccountHeadId, AccountHeadName, 
                                        DrCrId, DebitAmount, CreditAmount, TotalAmount, NetAmount, 
                                        MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName, ReportSN)

                                        SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, @AccountHeadId, 
                                            @AccountHeadName, @DrCrId, @DebitAmount, @CreditAmount, @TotalAmount, @NetAmount,
                                            @MasterAccountHeadId, @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @ReportSN;";

                                    using (SqlCommand objSQLCmdInsert = new SqlCommand(strSQL))
                                    {
                                        objSQLCmdInsert.Parameters.AddWithValue("@TempId", tempId);
                                        objSQLCmdInsert.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        objSQLCmdInsert.Parameters.AddWithValue("@ValueDateAD", strSystemDate);
                                        objSQLCmdInsert.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                        objSQLCmdInsert.Parameters.AddWithValue("@FiscalYearName", strFiscalYear);
                                        objSQLCmdInsert.Parameters.AddWithValue("@AccountHeadId", strAccountHeadId);
                                        objSQLCmdInsert.Parameters.AddWithValue("@AccountHeadName", strAccountHeadName);
                                        objSQLCmdInsert.Parameters.AddWithValue("@DrCrId", strDrCr);
                                        objSQLCmdInsert.Parameters.AddWithValue("@MasterAccountHeadId", strMasterAccountHeadId);
                                        objSQLCmdInsert.Parameters.AddWithValue("@MasterAccountName", strMasterAccountHeadName);
                                        objSQLCmdInsert.Parameters.AddWithValue("@ParentAccountHeadId", strParentAccountHeadId);
                                        objSQLCmdInsert.Parameters.AddWithValue("@ParentAccountName", strParentAccountHeadName);
                                        objSQLCmdInsert.Parameters.AddWithValue("@ReportSN", strReportSN);

                                        // True only when the journal query returned a row for this
                                        // head in the range; otherwise only the opening balance is
                                        // stored.
                                        if (strAccountHeadId == strDebitAmount)
                                        {
                                            doubleOpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            doubleDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                            doubleCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                            // Master 1 heads put the opening balance plus net
                                            // debits in the debit column; other heads put it plus
                                            // net credits in the credit column. A master 2 head
                                            // with opening 800 and Credit 150 gets credit 950,
                                            // debit 0, TotalAmount 950 and NetAmount 950.
                                            if (strMasterAccountHeadId == "1")
                                            {
                                                doubleDebitAmount += doubleOpeningBalance;
                                                doubleCreditAmount = 0.00;
                                            }
                                            else
                                            {
                                                doubleCreditAmount += doubleOpeningBalance;
                                                doubleDebitAmount = 0.00;
                                            }

                                            // When the movement exactly cancels the opening
                                            // balance, the opening balance itself is stored.
                                            // Opening 100 with Debit -100 gives 0, so debit is
                                            // reset to 100.
                                            if (doubleDebitAmount == 0 && doubleCreditAmount == 0)
                                            {
                                                if (strMasterAccountHeadId == "1")
                                                {
                                                    doubleDebitAmount = doubleOpeningBalance;
                                                    doubleCreditAmount = 0.00;
                                                }
                                                else
                                                {
                                                    doubleDebitAmount = 0.00;
                                                    doubleCreditAmount = doubleOpeningBalance;
                                                }
                                            }

                                            dblTotalAmount = doubleDebitAmount + doubleCreditAmount;
                                            // NetAmount is credit minus debit, so master 1 rows
                                            // with a positive amount come out negative and master
                                            // 2 rows come out positive.
                                            dblNetAmount = doubleCreditAmount - doubleDebitAmount;

                                            objSQLCmdInsert.Parameters.AddWithValue("@DebitAmount", doubleDebitAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@CreditAmount", doubleCreditAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@TotalAmount", dblTotalAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@NetAmount", dblNetAmount);
                                        }
                                        else
                                        {
                                            // With no journal movement, the opening balance alone
                                            // goes in the debit column for master 1 and in the
                                            // credit column otherwise.
                                            if (strMasterAccountHeadId == "1")
                                            {
                                                doubleDebitAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                                doubleCreditAmount = 0.00;
                                            }
                                            else
                                            {
                                                doubleDebitAmount = 0.00;
                                                doubleCreditAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            }

                                            dblTotalAmount = doubleDebitAmount + doubleCreditAmount;
                                            dblNetAmount = doubleCreditAmount - doubleDebitAmount;

                                            objSQLCmdInsert.Parameters.AddWithValue("@DebitAmount", doubleDebitAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@CreditAmount", doubleCreditAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@TotalAmount", dblTotalAmount);
                                            objSQLCmdInsert.Parameters.AddWithValue("@NetAmount", dblNetAmount);
                                        }

                                        try
                                        {
                                            errorMsg = DatabaseOperationClass.ExecuteNonQuery(objSQLCmdInsert);

                                            // ExecuteNonQuery reports success as the string "1".
                                            // Any other value is shown to the user and stops the
                                            // build with TempBalanceSheet only partly filled.
                                            if (errorMsg != "1")
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(errorMsg);
                                                return false;
                                            }
                                            else
                                            {
                                                // Cleared after each successful insert so the next
                                                // head does not start with this head's opening
                                                // balance.
                                                OpeningBalanceHiddenField.Clear();
                                            }
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no eligible heads there is no balance sheet, so the warning is
                        // shown and the caller stops before redirecting.
                        MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> वासलात बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।");
                        return false;
                    }
                }
            }

            // The surplus row is added only for a nonzero result, under master and parent head 2
            // with the reserved TempId 2 and ReportSN 2.
            if (dblStableSurplull != 0)
            {
                strSQL = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, AccountHeadName, DebitAmount, CreditAmount, 
                                TotalAmount, NetAmount, MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName, ReportSN) 
                            SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, @AccountHeadName, @DebitAmount, @CreditAmount,
                                 @TotalAmount, @NetAmount, @MasterAccountHeadId, @MasterAccountName, @ParentAccountHeadId, @ParentAccountName, @ReportSN;";

                using (SqlCommand objSQLCmd = new SqlCommand(strSQL))
                {
                    // Uses the TempId the loop skips, so this row never shares a TempId with a
                    // head row.
                    objSQLCmd.Parameters.AddWithValue("@TempId", "2");
                    objSQLCmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    objSQLCmd.Parameters.AddWithValue("@ValueDateAD", systemDate.Date);
                    objSQLCmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                    objSQLCmd.Parameters.AddWithValue("@FiscalYearName", strFiscalYear);
                    objSQLCmd.Parameters.AddWithValue("@AccountHeadName", strNetProfit);
                    objSQLCmd.Parameters.AddWithValue("@MasterAccountHeadId", "2");
                    objSQLCmd.Parameters.AddWithValue("@MasterAccountName", "Liabilities");
                    objSQLCmd.Parameters.AddWithValue("@ParentAccountHeadId", "2");
                    objSQLCmd.Parameters.AddWithValue("@ParentAccountName", "-");
                    objSQLCmd.Parameters.AddWithValue("@DebitAmount", "0");
                    // The signed surplus goes into credit, total and net, so a loss appears as a
                    // negative credit. AccountHeadId is not set for this row.
                    objSQLCmd.Parameters.AddWithValue("@CreditAmount", dblStableSurplull);
                    objSQLCmd.Parameters.AddWithValue("@TotalAmount", dblStableSurplull);
                    objSQLCmd.Parameters.AddWithValue("@NetAmount", dblStableSurplull);
                    objSQLCmd.Parameters.AddWithValue("@ReportSN", "2");

                    try
                    {
                        errorMsg = DatabaseOperationClass.ExecuteNonQuery(objSQLCmd);

                        if (errorMsg != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(errorMsg);
                            return false;
                        }
                    }
                    catch (SqlException ex)
                    {
                        // Unlike the head insert, this shows a SqlException with its error number
                        // in front of the message.
                        MessageBoxClass.ShowUserFriendlyErrorMessage((string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message)));
                        return false;
                    }
                }
            }

            // Drops rows whose debit and credit both ended at zero before the caller reads the
            // table.
            DataExtractionClass.ExecuteNoResultQuery("DELETE FROM TempBalanceSheet WHERE DebitAmount = 0.00 AND CreditAmount = 0.00;");
            return true;
        }

        /// <summary>
        /// Adds to TempUnclearedCheques one row per account head name for this user, holding the
        /// total ChequeAmount of uncleared entries with DrCrId 2 and AccountType 2 in the date
        /// range. The caller clears the table first.
        /// </summary>
        protected void PrepareUnclearedCheques(string selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {
            string strSQL = string.Format(@"INSERT INTO TempUnclearedCheques(UserSessionId, Particulars, Amount)
                                            SELECT @UserSessionId, AccountHeadName, SUM(ChequeAmount) 
                                            FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND DrCrId=2 AND IsChequeCleared=0 AND 
                                                AccountType=2 AND ValueDateAD BETWEEN '{0}' AND '{1}'
                                            GROUP BY AccountHeadName", englishDateFrom, englishDateTo);

            using(SqlCommand objSQLCmd = new SqlCommand(strSQL))
            {
                objSQLCmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                objSQLCmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);

                // A SqlException is shown and then swallowed. The method returns nothing, so
                // ShowReportButton_Click still redirects.
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(objSQLCmd);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the From and To date fields from a fiscal year's range.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] arrDate = new string[3];
            string[] arrDate1 = new string[3];
            string[] arrSplitDate = new string[2];

            // Expects two strings, start then end, each made of year, month and day separated by
            // slashes. An empty string leaves that side's fields unchanged.
            arrSplitDate = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (arrSplitDate[0] != "")
            {
                // Splitting into at most three parts keeps any extra slash inside the day part.
                // Fewer than two slashes leaves the array short, and the indexing below then
                // throws.
                arrDate = arrSplitDate[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = arrDate[0];
                NepaliDateBSMonthFrom.Text = arrDate[1];
                NepaliDateBSDateFrom.Text = arrDate[2];
            }

            if (arrSplitDate[1] != "")
            {
                arrDate1 = arrSplitDate[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = arrDate1[0];
                NepaliDateBSMonthTo.Text = arrDate1[1];
                NepaliDateBSDateTo.Text = arrDate1[2];
            }
        }
    }
}
