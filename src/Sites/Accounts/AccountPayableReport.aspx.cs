/*
 * Builds an accounts-payable report for a fiscal year and a Bikram Sambat (BS) date range, working
 * in two requests. On a postback, ShowReportButton_Click checks the dates and clears this user's
 * rows in TempAccountReceivePayable. Inside one transaction it then writes one row per active
 * type-4 account head, holding its opening balance and its summed debit and credit amounts. It
 * then redirects back to this page with RT, FY, DF and DT in the query string. On that GET,
 * Page_Load sees RT and binds the report viewer to the same user's temp rows.
 * LoadFiscalYearDateRange fills the six BS date boxes from a fiscal year's range, both on the
 * first load and when a fiscal year is selected.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Microsoft.Reporting.WebForms;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts
{
    public partial class AccountPayableReport : BasePageClass
    {
        
        /// <summary>
        /// Runs in one of two modes: without RT it only sets up the form; with RT it renders the
        /// report from rows that the button handler already wrote.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The hidden field keeps the user id. It is the key for this user's rows in the
                // temp table and is also used to look up the author's name.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // An empty id is passed before any fiscal year is picked, so the range that fills
                // the boxes is chosen by DataExtractionClass.
                LoadFiscalYearDateRange("");

                string reportPage = Context.Request.QueryString["RT"];

                if (reportPage == null)
                {
                    // No RT means the report has not been generated yet, so only the selection
                    // form is shown.
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string dateFrom = Context.Request.QueryString["DF"];
                    string dateTo = Context.Request.QueryString["DT"];
                    string fiscalYear = Context.Request.QueryString["FY"];
                    ReportViewer1.Visible = true;

                    // Reads only this user's rows; a head whose opening balance and current-year
                    // balance are both zero or negative is left out of the report.
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempAccountReceivePayable 
                                                                    WHERE UserSessionId=@UserSessionId AND 
                                                                        (OpeningBalance > 0 OR CurrentYearBalance > 0)";
                    // The parameters are cleared before adding, so a parameter declared in markup
                    // cannot appear twice.
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/AccountPayable.rdlc";

                    string reportDate = DataExtractionClass.GetServerDateTimeBS();
                    string reportAuthor = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    // The five names must match the parameters declared in AccountPayable.rdlc;
                    // DF, DT and FY are passed as received in the query string.
                    ReportParameter[] parameters = new ReportParameter[5];
                    parameters[0] = new ReportParameter("ReportPreparedBy", reportAuthor);
                    parameters[1] = new ReportParameter("ReportDate", reportDate);
                    parameters[2] = new ReportParameter("DateFrom", dateFrom);
                    parameters[3] = new ReportParameter("DateTo", dateTo);
                    parameters[4] = new ReportParameter("FiscalYear", fiscalYear);

                    ReportViewer1.LocalReport.SetParameters(parameters);
                    ReportViewer1.LocalReport.Refresh();
                }  
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            //Load automatically the first and last BS date of the selected fiscal year
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Every check below shows a message and returns before any data is touched, so the temp
        /// table changes only once all four date checks pass.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Each date is split into three boxes, and one empty box stops the request.
            if (NepaliDateBSYearFrom.Text == "" || NepaliDateBSMonthFrom.Text == "" || NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !",false,"");
                return;
            }

            if (NepaliDateBSYearTo.Text == "" || NepaliDateBSMonthTo.Text == "" || NepaliDateBSDateTo.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !",false,"");
                return;
            }

            //Check whether the date entered is in a valid BS format
            string engDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            // ConvertToEnglishDate signals an invalid BS date by returning an empty string.
            if (engDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            //Check whether the date range falls under the active fiscal year
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            // The end date gets the same two checks as the start date. Neither check compares the
            // two dates with each other.
            string engDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            if (engDateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            //Check whether the date range falls under the active fiscal year
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDateTo), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }
                       
            // The same session user id that Page_Load later uses as the report's UserSessionId.
            string userSessionId = Session["UserId"].ToString();

            //Clear temp table
            DatabaseOperationClass.ClearTempTable("TempAccountReceivePayable", userSessionId);

            //Transform date format
            string dateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // dateFrom and dateTo are the formatted BS strings passed in the redirect for display;
            // the SQL filter uses engDateFrom and engDateTo instead.
            string dateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            string AccountHeadId, AccountHeadName, sqlQuery;
            string OpeningBalance;
            string CurrentYearBalance;
            string ReceivedPaidAmount;
            string ReportSN;

            //Database connection
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // Every read and insert below runs on this one connection and transaction, so a failed
            // head rolls back all rows inserted for earlier heads.
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();

                //Start transaction
                using (var transaction = conn.BeginTransaction())
                {
                    // Only active heads of type 4 are reported; if none exist, the else branch
                    // shows a warning and nothing is inserted.
                    sqlQuery = "SELECT AccountHeadId, AccountHeadName, ReportSN FROM AccountHeads WHERE IsActive=1 AND AccountType=4;";

                    using (var command = new SqlCommand(sqlQuery, conn, transaction))
                    {
                        using (var da = new SqlDataAdapter(command))
                        {
                            using (var dt = new DataTable())
                            {
                                da.Fill(dt);

                                if (dt.Rows.Count > 0)
                                {

                                    // Each head needs three commands in turn: read the opening
                                    // balance, sum the vouchers, then insert one temp row.
                                    for (int counter = 0; counter < dt.Rows.Count; counter++)
                                    {
                                        AccountHeadId = dt.Rows[counter]["AccountHeadId"].ToString();
                                        AccountHeadName = dt.Rows[counter]["AccountHeadName"].ToString();
                                        ReportSN = dt.Rows[counter]["ReportSN"].ToString();

                                        //Get OpeningBalance as per fiscal year and Account Head Id
                                        sqlQuery = @"SELECT OpeningBalance FROM AccountHeadsOB
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";

                                        using (var cmdGetOB = new SqlCommand(sqlQuery, conn, transaction))
                                        {

                                            cmdGetOB.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                            cmdGetOB.Parameters.AddWithValue("@AccountHeadId", AccountHeadId);

                                            try
                                            {
                                                // ExecuteScalar returns null when the head has no
                                                // opening-balance row for that year, and
                                                // Convert.ToString turns null or DBNull into an
                                                // empty string.
                                                OpeningBalance = System.Convert.ToString(cmdGetOB.ExecuteScalar());

                                                //Get sum of Debit and Credit amount for the current year balance and the total received/paid amount
                                                sqlQuery = @"SELECT SUM(DebitAmount) AS ReceivedPaidAmount, SUM(CreditAmount) AS CurrentYearBalance
                                                                            FROM JournalVoucherView
                                                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                                                                            ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo);";

                                                using (var cmdGetSum = new SqlCommand(sqlQuery, conn, transaction))
                                                {

                                                    cmdGetSum.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                                    cmdGetSum.Parameters.AddWithValue("@AccountHeadId", AccountHeadId);
                                                    cmdGetSum.Parameters.AddWithValue("@DateFrom", engDateFrom);
                                                    cmdGetSum.Parameters.AddWithValue("@DateTo", engDateTo);

                                                    using (var daSum = new SqlDataAdapter(cmdGetSum))
                                                    {
                                                        using (var dtSum = new DataTable())
                                                        {
                                                            daSum.Fill(dtSum);

                                                            // An aggregate with no GROUP BY returns one row;
                                                            // when no vouchers match, both sums are NULL and
                                                            // ToString yields empty strings.
                                                            if (dtSum.Rows.Count > 0)
                                                            {
                                                                CurrentYearBalance = dtSum.Rows[0]["CurrentYearBalance"].ToString();
                                                                ReceivedPaidAmount = dtSum.Rows[0]["ReceivedPaidAmount"].ToString();

                                                            }
                                                            else
                                                            {
                                                                CurrentYearBalance = "0";
                                                                ReceivedPaidAmount = "0";
                                                            }
                                                        }
                                                    }

                                                    //Insert all rows into temp table
                                                    sqlQuery = @"INSERT INTO TempAccountReceivePayable(UserSessionId, Particulars, OpeningBalance, 
                                                                CurrentYearBalance, ReceivedPaidAmount, ReportSN)
                                                            SELECT @UserSessionId, @Particulars, @OpeningBalance, 
                                                                @CurrentYearBalance, @ReceivedPaidAmount, @ReportSN;";

                                                    // INSERT ... SELECT of parameters inserts exactly
                                                    // one row for this head.
                                                    using (var cmdTemp = new SqlCommand(sqlQuery, conn, transaction))
                                                    {

                                                        // Tagging each row with the user id keeps users who
                                                        // run the report at the same time from seeing each
                                                        // other's rows.
                                                        cmdTemp.Parameters.AddWithValue("@UserSessionId", userSessionId);
                                                        cmdTemp.Parameters.AddWithValue("@Particulars", AccountHeadName);
                                                        cmdTemp.Parameters.AddWithValue("@OpeningBalance", OpeningBalance);
                                                        cmdTemp.Parameters.AddWithValue("@CurrentYearBalance", CurrentYearBalance);
                                                        cmdTemp.Parameters.AddWithValue("@ReceivedPaidAmount", ReceivedPaidAmount);
                                                        cmdTemp.Parameters.AddWithValue("@ReportSN", ReportSN);

                                                        try
                                                        {
                                                            // On failure the whole transaction is rolled back
                                                            // and the handler returns, so no redirect happens
                                                            // and the error stays on this page.
                                                            cmdTemp.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException sqlException)
                                                        {
                                                            //Rollback trasaction
                                                            transaction.Rollback();

                                                            // The error is shown with the same arguments as the
                                                            // outer catch.
                                                            MessageBoxClass.ShowErrorMessage(sqlException.Message, false, "NP");

                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (SqlException sqlException)
                                            {
                                                //Rollback trasaction
                                                transaction.Rollback();

                                                // This catch covers failures of the opening-balance
                                                // and sum queries; a failed insert is already
                                                // handled by the inner catch, which returns.
                                                MessageBoxClass.ShowErrorMessage(sqlException.Message, false, "NP");

                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    MessageBoxClass.ShowWarningMessage(@"माफ गर्नुहोला, भुक्तानी दिनुपर्ने कुनै लेखा शिर्षक भेटिएन । <br/>
                                                                            कृपया लेखा शिर्षकको प्रकारलाई भुक्तानी दिनुपर्ने भनेर छान्नुहोस् ।", false, "");
                                }

                                //If all works fine - transaction is complete :)
                                transaction.Commit();

                                // Closing here, before the redirect, releases the connection; the
                                // enclosing using blocks would dispose it anyway.
                                conn.Close();
                                conn.Dispose();

                                //Redirect to Report page
                                Response.Redirect(string.Format("~/Sites/Accounts/AccountPayableReport.aspx?RT=1&FY={0}&DF={1}&DT={2}",
                                                                FiscalYearComboBox.SelectedItem.Text, dateFrom, dateTo));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects GetFiscalYearDateBSRange to return two "year/month/day" BS strings, start then
        /// end.
        /// </summary>
        protected void LoadFiscalYearDateRange(String fiscalYearId)
        {
            String[] dateEng = new String[3];
            String[] dateBS = new String[3];

            //Load fiscal year date range 
            String[] rt = new String[2];
            // The array created above is replaced by the returned one, so its length comes from
            // the callee.
            rt = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty start date leaves the "from" boxes unchanged. Example: "2075/04/01" splits
            // into year 2075, month 04 and day 01.
            if (rt[0] != "")
            {
                // The limit of 3 keeps any extra slashes inside the day part rather than making a
                // fourth element.
                dateEng = rt[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = dateEng[0];
                NepaliDateBSMonthFrom.Text = dateEng[1];
                NepaliDateBSDateFrom.Text = dateEng[2];
            }

            // The end date is handled the same way and fills the three "to" boxes.
            if (rt[1] != "")
            {
                dateBS = rt[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = dateBS[0];
                NepaliDateBSMonthTo.Text = dateBS[1];
                NepaliDateBSDateTo.Text = dateBS[2];
            }
        }
    }
}
