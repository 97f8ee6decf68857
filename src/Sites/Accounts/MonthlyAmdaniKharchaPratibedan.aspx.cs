/*
 * Builds a monthly report of account-head debit and credit totals, and shows it in a ReportViewer.
 * On the first load, the page fills the from/to BS date fields with a fiscal year's range.
 * ShowReportButton_Click checks the chosen year and dates and converts them. It then clears the
 * user's TempTrialBalance rows, rebuilds them through PrepareTrialBalance, and redirects back to
 * this page with RT=1 and the dates in the query string. On that GET, Page_Load reads the rows
 * back for the same Session["UserId"] and binds them to the report. So the rows must be written
 * before the redirect, and both steps must use the same user id.
 */
#region Using Directives

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IxtaBex.ApplicationLogic;
using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

#endregion Using Directives

namespace IxtaBex.Sites.Accounts
{
    public partial class MonthlyAmdaniKharchaPratibedan : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Work is done only on the first GET. Postbacks and direct events skip it, so the
            // report depends only on the query string built by ShowReportButton_Click.
            if (!IsPostBack)
            {
                // The session user id is the key for the temp rows that are read back below. If
                // the session holds no UserId, ToString throws a NullReferenceException here.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string englishDate;
                string nepaliDate;

                string selectedFiscalYear = Context.Request.QueryString["FiscalYearId"];
                string selectedDateFrom = Context.Request.QueryString["DF"];
                string selectedDateTo = Context.Request.QueryString["DT"];

                string reportTypeSelected = Context.Request.QueryString["RT"];

                // DFBS and DTBS carry the display strings built by FormatedDate, and they go
                // straight into the DateFrom and DateTo report parameters.
                string dateFromNepali = Context.Request.QueryString["DFBS"];
                string dateToNepali = Context.Request.QueryString["DTBS"];

                string selectedParentOnly = Context.Request.QueryString["SPO"];

                // An empty id asks for the default fiscal year's range. This runs even after the
                // redirect, so the date fields then show the default range, not the dates the
                // report was built for.
                LoadFiscalYearDateRange("");

                // A plain visit with no RT in the query string shows only the filter form.
                if (reportTypeSelected == null)
                {
                    this.ReportViewer1.Visible = false;
                }
                else
                {
                    this.ReportViewer1.Visible = true;

                    if (reportTypeSelected == "1")
                    {
                        // Rows flagged '1' feed SqlDataSource1 and rows flagged '2' feed
                        // SqlDataSource3. Both are filtered by the same user id that
                        // PrepareTrialBalance wrote into UserSessionId.
                        SqlDataSource1.SelectCommand = @"SELECT * FROM TempTrialBalance WHERE 
                                                                        UserSessionId=@UserSessionId AND ShowInMonthlyPratibedan='1';";
                        SqlDataSource1.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());

                        SqlDataSource3.SelectCommand = @"SELECT * FROM TempTrialBalance WHERE 
                                                                        UserSessionId=@UserSessionId AND ShowInMonthlyPratibedan='2';";
                        SqlDataSource3.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());

                        // SPO holds the checkbox Value formatted into the URL, so only the exact
                        // string "True" picks the parent-only layout.
                        if (selectedParentOnly == "True")
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/MonthlyAmdaniKharchaPratibedanParentOnly.rdlc";
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/MonthlyAmdaniKharchaPratibedan.rdlc";
                        }
                    }
                    else
                    {
                        // Any RT other than "1" leaves here with the viewer already visible, but
                        // with no report path or parameters set.
                        return;
                    }

                    // englishDate gets the server date from GetServerDateTimeBS and becomes
                    // ReportDate. nepaliDate gets the user name and becomes ReportPreparedBy.
                    englishDate = DataExtractionClass.GetServerDateTimeBS();
                    nepaliDate = DataExtractionClass.GetUserName(this.LoggedUserIdHiddenField.Value.ToString());

                    // The four names have to match parameters in the chosen .rdlc. SetParameters
                    // comes after ReportPath because the parameters are checked against that
                    // report definition.
                    ReportParameter[] p = new ReportParameter[4];
                    p[0] = new ReportParameter("ReportPreparedBy", nepaliDate);
                    p[1] = new ReportParameter("ReportDate", englishDate);
                    p[2] = new ReportParameter("DateFrom", dateFromNepali);
                    p[3] = new ReportParameter("DateTo", dateToNepali);

                    this.ReportViewer1.LocalReport.SetParameters(p);
                    this.ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        #region Combobox Events

        /// <summary>
        /// Refills all six date fields with the selected year's start and end dates. If the lookup
        /// returns an empty end, that side is left as it was.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            this.LoadFiscalYearDateRange(this.FiscalYearComboBox.SelectedItem.Value);
        }

        #endregion Combobox Events

        #region Button Events

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // An empty text means no fiscal year has been chosen yet. The checks run in order, and
            // the first failure shows its warning and stops.
            if (this.FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
            }
            else if (this.NepaliDateBSYearFrom.Text == "" || this.NepaliDateBSMonthFrom.Text == "" || this.NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !");
            }
            else if (this.NepaliDateBSYearTo.Text == "" || this.NepaliDateBSMonthTo.Text == "" || this.NepaliDateBSDateTo.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !");
            }
            else
            {
                int selectedFiscalYear;

                // The arguments are passed as month, day, year. An empty result means the BS date
                // could not be converted, so it is reported on the day field.
                string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

                if (englishDateFrom == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                else if (!(DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), this.FiscalYearComboBox.SelectedItem.Value)))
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
                else if (!(DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateTo), this.FiscalYearComboBox.SelectedItem.Value)))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    return;
                }

                // The combo value is expected to be a numeric id. Convert.ToInt32 throws on
                // anything else.
                selectedFiscalYear = Convert.ToInt32(this.FiscalYearComboBox.SelectedItem.Value);

                // These display strings travel as DFBS and DTBS and end up in the report header.
                // The converted English dates are used for the query instead.
                string englishSelectedDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                string englishSelectedDateTo = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

                //Clear Temp Table Before New One
                DatabaseOperationClass.ClearTempTable("TempTrialBalance", Session["UserId"].ToString());

                //Get Trial Balance From Journal Voucher (Cash Table)
                if (!this.PrepareTrialBalance(selectedFiscalYear, englishDateFrom, englishDateTo))
                {
                    // On failure, PrepareTrialBalance has already shown a message. Returning keeps
                    // that message on screen, and any rows inserted before the failure stay in the
                    // table.
                    return;
                }

                // Redirecting to the same page turns the request into a GET, so Page_Load can
                // build the report from the query string. Without it, the freshly written temp
                // rows would never be rendered.
                Response.Redirect(String.Format("~/Sites/Accounts/MonthlyAmdaniKharchaPratibedan.aspx?RT=1&FiscalYearId={0}&DF={1}&DT={2}&DFBS={3}&DTBS={4}&SPO={5}",
                                                                                selectedFiscalYear, englishDateFrom, englishDateTo, englishSelectedDateFrom,
                                                                                englishSelectedDateTo, this.ParentAccountHeadOnlyCheckBox.Value));
            }
        }

        #endregion Button Events

        #region User Defined Function

        /// <summary>
        /// Writes one row per account head with journal activity in the range into TempTrialBalance
        /// for the current user. Heads with no journal lines, or whose debit and credit add to
        /// zero, get no row. It stops at the first failed insert, and rows already inserted stay in
        /// the table; it then returns false and the caller does not redirect.
        /// </summary>
        protected bool PrepareTrialBalance(int selectedFiscalYear, string englishDateFrom, string englishDateTo)
        {
            // The number of heads returned by the filter. When it is zero, the warning branch is
            // taken.
            int TotalRow;

            string sql = string.Empty;
            string msg = string.Empty;

            // Only non-system heads with a nonzero ShowInMonthlyPratibedan flag are included. They
            // are visited in name order, so rows are inserted in that order.
            sql = "SELECT * FROM AccountHeadView WHERE IsSystem='0' AND ShowInMonthlyPratibedan<>0 order by AccountHeadName;";
            SqlCommand cmd = new SqlCommand(sql);
            try
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    TotalRow = dt.Rows.Count;

                    if (TotalRow > 0)
                    {
                        for (int i = 0; i < TotalRow; i++)
                        {
                            // Every column is read through ToString, so a DBNull value becomes an
                            // empty string and not an exception.
                            string accountHeadId = dt.Rows[i]["AccountHeadId"].ToString();
                            string accountHeadName = dt.Rows[i]["AccountHeadName"].ToString();
                            string parentAccountHeadName = dt.Rows[i]["ParentAccountHeadName"].ToString();
                            string masterAccountHeadId = dt.Rows[i]["MasterAccountHeadId"].ToString();
                            string reportSN = dt.Rows[i]["ReportSN"].ToString();
                            string parentHeadReportSN = dt.Rows[i]["ParentHeadReportSN"].ToString();
                            string accountHeadNameEnglish = dt.Rows[i]["AccountHeadNameEnglish"].ToString();
                            string parentAccountHeadNameEnglish = dt.Rows[i]["ParentAccountHeadNameEnglish"].ToString();
                            string showInMonthlyPratibedan = dt.Rows[i]["ShowInMonthlyPratibedan"].ToString();

                            // The hidden fields act as scratch space for one head at a time.
                            // Clearing them keeps the previous head's totals and id from carrying
                            // over when this head has no journal rows.
                            this.TBAccountHeadIdHiddenField.Clear();
                            this.DebitAmountHiddenField.Clear();
                            this.CreditAmountHiddenField.Clear();
                            this.ValueDateADHiddenField.Clear();
                            this.ValueDateBSHiddenField.Clear();

                            // Sums debit and credit for one head within the fiscal year and the
                            // inclusive date range. Head and year are both fixed by parameters, so
                            // the GROUP BY yields at most one row.
                            sql = String.Format(@"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) AS Debit, 
                                                    SUM(CreditAmount) AS Credit,
                                                    MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                FROM JournalVoucherView 
                                                WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                            ValueDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}')
                                                GROUP BY AccountHeadId, FiscalYearId;", Convert.ToDateTime(englishDateFrom), Convert.ToDateTime(englishDateTo));

                            using (SqlCommand cmdAccountHead = new SqlCommand(sql))
                            {
                                cmdAccountHead.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                cmdAccountHead.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                                using (DataTable dtAccountHead = DatabaseOperationClass.GetDataTable(cmdAccountHead))
                                {
                                    // With no journal rows, both amounts are set to 0.0, so the
                                    // zero-total check below skips this head.
                                    if (dtAccountHead.Rows.Count > 0)
                                    {
                                        this.TBAccountHeadIdHiddenField.Value = dtAccountHead.Rows[0]["AccountHeadId"].ToString();
                                        this.DebitAmountHiddenField.Value = Convert.ToDouble(dtAccountHead.Rows[0]["Debit"]);
                                        this.CreditAmountHiddenField.Value = Convert.ToDouble(dtAccountHead.Rows[0]["Credit"]);
                                    }
                                    else
                                    {
                                        this.DebitAmountHiddenField.Value = "0.0";
                                        this.CreditAmountHiddenField.Value = "0.0";
                                    }
                                }
                            }

                            // The amounts are read back from the hidden fields as doubles,
                            // whichever branch above filled them.
                            double debitAmount = Convert.ToDouble(this.DebitAmountHiddenField.Value);
                            double creditAmount = Convert.ToDouble(this.CreditAmountHiddenField.Value);

                            //Ledger will not be shown if opening, dr, cr and closing is 0
                            double totalAmount = (debitAmount + creditAmount);

                            // Example: debit 300 and credit 0 give 300, and the head is written.
                            // With no journal rows, 0 + 0 = 0, and the head is skipped.
                            if (totalAmount == 0)
                            {
                                continue;
                            }

                            // The id returned by the journal query. It stays empty when no row
                            // came back, because the field was cleared above.
                            string headId = this.TBAccountHeadIdHiddenField.Value.ToString();

                            if (Convert.ToDouble(this.DebitAmountHiddenField.Value) == 0 && Convert.ToDouble(this.CreditAmountHiddenField.Value) == 0)
                            {
                                //Impossible event
                                continue;
                            }

                            // INSERT ... SELECT with only parameters, so each call adds exactly
                            // one row.
                            sql = @"INSERT INTO TempTrialBalance(UserSessionId, FiscalYearName, ValueDate, Particulars, 
                                                MasterAccountHeadId, DebitAmount, CreditAmount, ParentAccountHeadName,
                                                ReportSN, ParentHeadReportSN, ParticularsEnglish, ParentAccountHeadNameEnglish,
                                                OpeningBalance, ClosingBalance, ShowInMonthlyPratibedan) 
                                            SELECT @UserSessionId, @FiscalYearName, @ValueDate, @Particulars, 
                                                @MasterAccountHeadId, @DebitAmount, @CreditAmount, @ParentAccountHeadName,
                                                @ReportSN, @ParentHeadReportSN, @ParticularsEnglish, @ParentAccountHeadNameEnglish,
                                                @OpeningBalance, @ClosingBalance, @ShowInMonthlyPratibedan;";

                            SqlCommand cmdSave = new SqlCommand(sql);
                            try
                            {
                                // The same user id that ClearTempTable removed and that Page_Load
                                // filters on.
                                cmdSave.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                cmdSave.Parameters.AddWithValue("@FiscalYearName", this.FiscalYearComboBox.SelectedItem.Text);
                                // ValueDate is stored as an empty string, since this report works
                                // on totals over a range.
                                cmdSave.Parameters.AddWithValue("@ValueDate", "");
                                cmdSave.Parameters.AddWithValue("@Particulars", accountHeadName);
                                cmdSave.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                cmdSave.Parameters.AddWithValue("@ParentAccountHeadName", parentAccountHeadName);
                                cmdSave.Parameters.AddWithValue("@ReportSN", reportSN);
                                cmdSave.Parameters.AddWithValue("@ParentHeadReportSN", parentHeadReportSN);
                                cmdSave.Parameters.AddWithValue("@ParticularsEnglish", accountHeadNameEnglish);
                                cmdSave.Parameters.AddWithValue("@ParentAccountHeadNameEnglish", parentAccountHeadNameEnglish);
                                cmdSave.Parameters.AddWithValue("@ShowInMonthlyPratibedan", showInMonthlyPratibedan);

                                //Only update Dr and Cr if account head found in database as selected
                                if (accountHeadId == headId)
                                {

                                    // Reads the amounts again from the hidden fields. Their values
                                    // are the same as the ones already read above.
                                    debitAmount = Convert.ToDouble(this.DebitAmountHiddenField.Value);
                                    creditAmount = Convert.ToDouble(this.CreditAmountHiddenField.Value);

                                    double closingAmount;

                                    // Closing balance depends on the master head. Take debit 500
                                    // and credit 200. Masters 1 and 2 give 500 - 200 = 300. Master
                                    // 3 gives 200 - 500 = -300. Any other master gives 500 - 200 =
                                    // 300.
                                    if (masterAccountHeadId == "1" || masterAccountHeadId == "2")
                                    {
                                        //Debit Lai Dhanatmak banaune
                                        closingAmount = debitAmount - creditAmount;
                                    }
                                    else if (masterAccountHeadId == "3")
                                    {
                                        //Credit Lai Dhanatmak banaune
                                        closingAmount = creditAmount - debitAmount;
                                    }
                                    else
                                    {
                                        closingAmount = debitAmount - creditAmount;
                                    }

                                    // OpeningBalance is always 0 here, so the closing figure
                                    // reflects only activity inside the chosen range.
                                    cmdSave.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                    cmdSave.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                    cmdSave.Parameters.AddWithValue("@OpeningBalance", 0);
                                    cmdSave.Parameters.AddWithValue("@ClosingBalance", closingAmount);
                                    //*********Update finished
                                }
                                else
                                {
                                    cmdSave.Parameters.AddWithValue("@OpeningBalance", 0);
                                    cmdSave.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                    cmdSave.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                    cmdSave.Parameters.AddWithValue("@ClosingBalance", 0);
                                }

                                try
                                {
                                    //Save to db and if error exit
                                    msg = DatabaseOperationClass.ExecuteNonQuery(cmdSave);
                                    // Any result other than the string "1" is treated as an error
                                    // text. It is shown to the user, and the loop stops at this
                                    // head.
                                    if (msg != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(msg);
                                        return false;
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    // Only SqlException is caught here. Other exceptions pass
                                    // through the outer try, which has a finally but no catch, and
                                    // leave the method.
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return false;
                                }
                            }
                            finally
                            {
                                // The command is disposed on every path, including the early
                                // return false.
                                if (cmdSave != null)
                                    cmdSave.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // Reached only when no head passes the filter above. The warning stays
                        // and the page does not redirect.
                        MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b>");
                        // No rows are written and no redirect follows, so the report is not
                        // refreshed.
                        return false;
                    }
                }
            }
            finally
            {
                // Disposes the head-list command however the method exits.
                if (cmd != null)
                    cmd.Dispose();
            }
            // Reached only after every head has been either inserted or skipped.
            return true;
        }

        /// <summary>
        /// GetFiscalYearDateBSRange returns two "year/month/day" strings for the start and end of
        /// the year. An empty id asks for the default year.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] value1 = new string[3];
            string[] value2 = new string[3];

            // The arrays allocated here are replaced by the lookup result and by Split.
            string[] dates = new string[2];

            //Load Default Fiscal Year Date Range
            dates = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty start date leaves the From fields as they were.
            if (dates[0] != "")
            {
                // Splitting with a limit of 3 turns "2075/4/1" into "2075", "4" and "1". A string
                // with fewer than two slashes makes the indexing below throw
                // IndexOutOfRangeException.
                value1 = dates[0].Split(new char[] { '/' }, 3);

                this.NepaliDateBSYearFrom.Text = value1[0];
                this.NepaliDateBSMonthFrom.Text = value1[1];
                this.NepaliDateBSDateFrom.Text = value1[2];
            }

            // The same rule applies to the end date, which fills the To fields.
            if (dates[1] != "")
            {
                value2 = dates[1].Split(new char[] { '/' }, 3);

                this.NepaliDateBSYearTo.Text = value2[0];
                this.NepaliDateBSMonthTo.Text = value2[1];
                this.NepaliDateBSDateTo.Text = value2[2];
            }
        }

        #endregion User Defined Function
    }
}
