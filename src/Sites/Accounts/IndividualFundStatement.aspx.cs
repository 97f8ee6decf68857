/*
 * Builds a per-user fund statement report over two requests. The button handler checks the chosen
 * account head, fiscal year and Nepali date range. It then clears this user's rows in a temporary
 * table and writes one row for each active child head under the chosen parent. Only if every
 * insert succeeds does it redirect to the page with query-string values. On that request,
 * Page_Load binds the report viewer to the user's temporary rows and passes display values as
 * report parameters. Picking a fiscal year refills the date fields from that year's range.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Microsoft.Reporting.WebForms;
using System.Data.SqlClient;
using System.Data;
using Ext.Net;

namespace IxtaBex.Sites.Accounts
{
    public partial class IndividualFundStatement : BasePageClass
    {
        /// <summary>
        /// Carries the outcome of PrepareReport back to ShowReportButton_Click within one request.
        /// It is cleared just before PrepareReport runs and set true only after every row is
        /// inserted. It is not kept across requests.
        /// </summary>
        private bool reportPrepared;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup and report binding happen only on the initial request, not on postbacks.
            if (!IsPostBack)
            {
                // Requires a UserId in session. The hidden field copy becomes the UserSessionId
                // filter, so the report reads the same rows PrepareReport wrote under
                // Session["UserId"].
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // An empty id is passed, so the date fields show whatever range
                // GetFiscalYearDateBSRange returns for no selection. A range string that comes
                // back empty leaves its fields unchanged.
                LoadFiscalYearDateRange("");

                string serverDateTimeBS, reportedByUserName, reportName, dateFrom, dateTo;

                // Any RT value, even an empty one, switches to report mode. In the code shown,
                // only the redirect at the end of ShowReportButton_Click supplies it, together
                // with RN, DF and DT.
                string requestType = this.Context.Request.QueryString["RT"];

                if (requestType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    reportName = this.Context.Request.QueryString["RN"];
                    dateFrom = this.Context.Request.QueryString["DF"];
                    dateTo = this.Context.Request.QueryString["DT"];

                    ReportViewer1.Visible = true;

                    // Reads back the rows inserted for this user in PrepareReport, ordered by
                    // TempId.
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempIndividualFundStatements 
                                                                        WHERE UserSessionId=@UserSessionId 
                                                        ORDER BY TempId;";
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    // Relative report path. The rdlc must define the five parameter names set
                    // below or SetParameters fails.
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/IndividualFundStatement.rdlc";


                    serverDateTimeBS = DataExtractionClass.GetServerDateTimeBS();
                    reportedByUserName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());


                    // DateFrom and DateTo are the formatted Nepali dates from the query string,
                    // used only for display. The English dates used for querying are not passed
                    // on.
                    ReportParameter[] reportParameters = new ReportParameter[5];

                    reportParameters[0] = new ReportParameter("ReportPreparedBy", reportedByUserName);
                    reportParameters[1] = new ReportParameter("ReportDate", serverDateTimeBS);
                    reportParameters[2] = new ReportParameter("DateFrom", dateFrom);
                    reportParameters[3] = new ReportParameter("DateTo", dateTo);
                    reportParameters[4] = new ReportParameter("ReportName", reportName);

                    ReportViewer1.LocalReport.SetParameters(reportParameters);

                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Overwrites any dates the user typed with the newly selected fiscal year's range.
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Checks run in order: account head, fiscal year, from date converts, from date lies
            // in the fiscal year, to date converts, to date lies in the fiscal year. The first
            // failure shows a warning and stops.
            if (AccountHeadComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया कोषको शिर्षक छान्नुहोस् ।", false, "");
                return;
            }

            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् ।", false, "");
                return;
            }

            // The combo value is expected to be a numeric fiscal year id; Convert.ToInt32 throws
            // otherwise.
            int selectedFiscalYear = Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);


            // Arguments go month, day, year. An empty result is how ConvertToEnglishDate signals
            // an invalid Nepali date.
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            if (englishDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            string englishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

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

            // These formatted strings are used only for the report's display parameters in the
            // redirect.
            string formatedDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string formatedDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);


            // Deletes this user's previous rows so repeated clicks do not pile up duplicate
            // statements.
            DatabaseOperationClass.ClearTempTable("TempIndividualFundStatements", Session["UserId"].ToString());
            reportPrepared = false;
            // The parent account head id is the combo value, and its display text becomes the
            // report name below.
            PrepareReport(selectedFiscalYear, AccountHeadComboBox.SelectedItem.Value, englishDateFrom, englishDateTo);

            if (!reportPrepared)
                return;


            // Redirecting starts a fresh request with RT=1, so Page_Load takes the report branch
            // and shows the rows just written.
            Response.Redirect(string.Format("~/Sites/Accounts/IndividualFundStatement.aspx?RT=1&RN={0}&DF={1}&DT={2}", AccountHeadComboBox.SelectedItem.Text, formatedDateFrom, formatedDateTo));
        }

        /// <summary>
        /// Computes the totals shared by all rows once, then loops over the parent's active child
        /// heads. For each child it finds an opening balance and side, sums the movement in the
        /// date range, derives the interest share and inserts one temporary row. A failed insert
        /// shows a message and returns at once. Rows already inserted stay, and reportPrepared
        /// stays false.
        /// </summary>
        protected void PrepareReport(int selectedFiscalYear, string parentAccountHeadId, string englishDateFrom, string englishDateTo)
        {
            int rowCount;
            string resultMessage = string.Empty;
            string sqlQuery = string.Empty;

            double openingBalance, debitAmount, creditAmount, debit, netLiabilities, netAsset, incomeSum, expenseSum, result;
            string accountHeadId, accountHeadName, drcr, parentValue;

            string selectedFiscalYearName = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());

            // incomeSum adds the DebitAmount column and expenseSum adds the CreditAmount column of
            // IncomeStatementView. Both cover the fiscal year and the chosen English date range,
            // and their difference scales every row's interest.
            incomeSum = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView", string.Format("FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", selectedFiscalYear, englishDateFrom, englishDateTo)));

            expenseSum = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView", string.Format("FiscalYearId='{0}' AND ValueDateAD BETWEEN '{1}' AND '{2}'", selectedFiscalYear, englishDateFrom, englishDateTo)));

            // netLiabilities is the total opening balance of the parent's active children for the
            // fiscal year, with no date filter. No rows or a NULL sum gives 0 through
            // GetScalarDouble.
            using (SqlCommand liabilitiesCmd = new SqlCommand(@"SELECT SUM(OpeningBalance) FROM AccountHeadOBView 
                                                        WHERE FiscalYearId=@FiscalYearId AND ParentAccountHeadId=@ParentAccountHeadId AND IsActive=1;"))
            {
                liabilitiesCmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                liabilitiesCmd.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                netLiabilities = GetScalarDouble(liabilitiesCmd);
            }

            // netAsset is credits minus debits for the parent across the whole fiscal year,
            // without the date range or an IsActive filter. With no vouchers, SUM yields NULL and
            // this becomes 0.
            using (SqlCommand assetCmd = new SqlCommand(@"SELECT SUM(CreditAmount) - SUM(DebitAmount)
                                                        FROM JournalVoucherView WHERE FiscalYearId=@FiscalYearId AND ParentAccountHeadId=@ParentAccountHeadId;"))
            {
                assetCmd.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                assetCmd.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                netAsset = GetScalarDouble(assetCmd);
            }

            // Only active children of the chosen parent become report rows. None at all leads to
            // the warning branch and no redirect.
            sqlQuery = @"SELECT * FROM AccountHeadView 
                        WHERE ParentAccountHeadId=@ParentAccountHeadId AND IsActive=1;";

            using (SqlCommand cmd1 = new SqlCommand(sqlQuery))
            {
                cmd1.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);

                using (DataTable dataTable1 = DatabaseOperationClass.GetDataTable(cmd1))
                {
                    rowCount = dataTable1.Rows.Count;

                    if (rowCount > 0)
                    {
                        for (int i = 0; i < rowCount; i++)
                        {

                            accountHeadId = dataTable1.Rows[i]["AccountHeadId"].ToString();
                            accountHeadName = dataTable1.Rows[i]["AccountHeadName"].ToString();
                            parentValue = dataTable1.Rows[i]["MasterAccountHeadId"].ToString();

                            // Only heads whose master is 1 or 2 take an opening balance from
                            // AccountHeadOBView. Every other master gets an opening balance of 0
                            // and a fixed side.
                            if (parentValue == "1" || parentValue == "2")//checking liabilities(2) and asset(1)
                            {
                                sqlQuery = @"SELECT * FROM AccountHeadOBView 
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";

                                using (SqlCommand cmd2 = new SqlCommand(sqlQuery))
                                {
                                    cmd2.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                    cmd2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                                    using (DataTable dataTable2 = DatabaseOperationClass.GetDataTable(cmd2))
                                    {
                                        if (dataTable2.Rows.Count > 0)
                                        {
                                            // If several opening-balance rows match, only the
                                            // first is used.
                                            drcr = dataTable2.Rows[0]["DrCrId"].ToString();
                                            openingBalance = Convert.ToDouble(dataTable2.Rows[0]["OpeningBalance"]);
                                        }
                                        else
                                        {
                                            //No Opening Balance, Fetch the DrCrID of the account head to ensure proper Debit, Credit Value
                                            if (parentValue == "1")
                                                drcr = "1";
                                            else
                                                drcr = "2";

                                            // With no opening-balance row, the side falls back to
                                            // the master id: 1 maps to "1" and anything else here
                                            // to "2".
                                            openingBalance = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // income expenses to assign debit and credit where credit is expenses DrCr="2" and debit is income DrCr="1"
                                if (parentValue == "3")
                                    drcr = "1";
                                else
                                    drcr = "2";

                                // A master of 3 takes the debit side; any other value takes the
                                // credit side.
                                openingBalance = 0;
                            }




                            // Sums one head's movement within the date range. Debit and Credit are
                            // always negatives of each other. For example, debits of 500 and
                            // credits of 200 give Debit 300 and Credit -300.
                            sqlQuery = string.Format(@"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                    GROUP BY AccountHeadId, FiscalYearId;", Convert.ToDateTime(englishDateFrom), Convert.ToDateTime(englishDateTo));

                            using (SqlCommand cmd3 = new SqlCommand(sqlQuery))
                            {
                                cmd3.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                cmd3.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                                using (DataTable dataTable3 = DatabaseOperationClass.GetDataTable(cmd3))
                                {
                                    // A head with no vouchers in the range gets no grouped row, so
                                    // both amounts fall back to 0.
                                    if (dataTable3.Rows.Count > 0)
                                    {
                                        debitAmount = Convert.ToDouble(dataTable3.Rows[0]["Debit"]);
                                        creditAmount = Convert.ToDouble(dataTable3.Rows[0]["Credit"]);
                                    }
                                    else
                                    {
                                        debitAmount = 0;
                                        creditAmount = 0;
                                    }
                                }
                            }

                            // Picks the signed movement that matches the head's side. Using the
                            // example above, side "1" adds 300 and side "2" adds -300.
                            if (drcr == "1")
                                debit = debitAmount;
                            else
                                debit = creditAmount;


                            // The row's share of expenseSum minus incomeSum is in proportion to
                            // its net balance over netLiabilities plus netAsset. For example,
                            // opening 1000, movement 200, denominators 5000 and 1000, expense 900
                            // and income 300 give 1200 / 6000 * 600 = 120. A zero denominator
                            // yields 0 instead of an infinite or NaN double.
                            if (netLiabilities + netAsset == 0)
                                result = 0;
                            else
                                result = (openingBalance + debit) / (netLiabilities + netAsset) * (expenseSum - incomeSum);

                            sqlQuery = @"INSERT INTO TempIndividualFundStatements(UserSessionId, FiscalYearName, Particulars, 
                                        OpeningBalance, AddedBalance, NetBalance, AddedInterest) 
                                    SELECT @UserSessionId, @FiscalYearName, @Particulars, 
                                        @OpeningBalance, @AddedBalance, @NetBalance, @AddedInterest";

                            using (SqlCommand cmd4 = new SqlCommand(sqlQuery))
                            {
                                cmd4.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                cmd4.Parameters.AddWithValue("@FiscalYearName", selectedFiscalYearName);
                                cmd4.Parameters.AddWithValue("@Particulars", accountHeadName);
                                cmd4.Parameters.AddWithValue("@OpeningBalance", openingBalance);
                                cmd4.Parameters.AddWithValue("@AddedBalance", debit);
                                // NetBalance is stored as opening balance plus movement, the same
                                // amount used as the share's numerator.
                                cmd4.Parameters.AddWithValue("@NetBalance", (openingBalance + debit));
                                cmd4.Parameters.AddWithValue("@AddedInterest", result);

                                try
                                {
                                    // ExecuteNonQuery reports its outcome as a string. Only "1"
                                    // counts as success; any other text is shown to the user as
                                    // the error.
                                    resultMessage = DatabaseOperationClass.ExecuteNonQuery(cmd4);

                                    if (resultMessage != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultMessage, false, "");
                                        // Returning here skips setting reportPrepared, so the
                                        // caller does not redirect.
                                        return;
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    // Returning on an SqlException also leaves reportPrepared
                                    // false.
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }


                        }//end for loop 

                        // Reached only after every child row has been inserted.
                        reportPrepared = true;
                    }//end if
                    else
                    {
                        // No active child heads, so nothing is written and reportPrepared stays
                        // false.
                        MessageBoxClass.ShowWarningMessage(string.Format("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> कर्मचारी कोष विवरण बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।"), false, "");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row as a double. No rows or a DBNull value gives
        /// 0, which keeps empty SUMs from breaking the arithmetic.
        /// </summary>
        private static double GetScalarDouble(SqlCommand cmd)
        {
            using (DataTable dataTable = DatabaseOperationClass.GetDataTable(cmd))
            {
                if (dataTable.Rows.Count == 0 || dataTable.Rows[0][0] == DBNull.Value)
                    return 0;

                return Convert.ToDouble(dataTable.Rows[0][0]);
            }
        }

        /// <summary>
        /// Expects two BS date strings in year/month/day form, start then end. Each non-empty
        /// string must split into three parts, since indexes 1 and 2 are read. Splitting stops at
        /// three parts, so any extra slashes stay in the day text.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] nepaliDateSplitFrom = new string[] { "", "", "" };
            string[] nepaliDateSplitTo = new string[] { "", "", "" };
            string[] nepaliFiscalYearDateRange = new string[2];

            nepaliFiscalYearDateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (nepaliFiscalYearDateRange[0] != "")
            {
                nepaliDateSplitFrom = nepaliFiscalYearDateRange[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = nepaliDateSplitFrom[0];
                NepaliDateBSMonthFrom.Text = nepaliDateSplitFrom[1];
                NepaliDateBSDateFrom.Text = nepaliDateSplitFrom[2];
            }

            if (nepaliFiscalYearDateRange[1] != "")
            {
                nepaliDateSplitTo = nepaliFiscalYearDateRange[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = nepaliDateSplitTo[0];
                NepaliDateBSMonthTo.Text = nepaliDateSplitTo[1];
                NepaliDateBSDateTo.Text = nepaliDateSplitTo[2];
            }
        }
    }
}
