/*
 * Builds a ledger-style report for one master account head over a chosen date range, in two
 * requests. A button handler checks the Nepali date fields, converts them to AD dates and checks
 * them against the selected fiscal year. It then refills this user's TempCharKhata rows from
 * JournalVoucherView, each with one signed Amount, and redirects back to this page with its
 * choices in the query string. On that fresh request Page_Load sees RT, points the viewer's data
 * source at this user's temp rows and sets the RDLC parameters. Picking a fiscal year refills the
 * date fields with that year's range.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts
{
    public class CharKhataBibaran : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource MasterAccountHeadsSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox MasterAccountHeadComboBox;
        protected Ext.Net.Store MasterAccountHeadStore;
        protected Ext.Net.ComboBox FiscalYearComboBox;
        protected Ext.Net.Store FiscalYearStore;
        protected Ext.Net.CompositeField DateCompositeField;
        protected Ext.Net.NumberField NepaliDateBSYearFrom;
        protected Ext.Net.Label NepaliDateSepLabel1;
        protected Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected Ext.Net.Label NepaliDateSepLabel2;
        protected Ext.Net.NumberField NepaliDateBSDateFrom;
        protected Ext.Net.Label DateToLabel;
        protected Ext.Net.NumberField NepaliDateBSYearTo;
        protected Ext.Net.Label NepaliDateSepLabel3;
        protected Ext.Net.NumberField NepaliDateBSMonthTo;
        protected Ext.Net.Label NepaliDateSepLabel4;
        protected Ext.Net.NumberField NepaliDateBSDateTo;
        protected Ext.Net.CompositeField ButtonCF;
        protected Ext.Net.Button Button1;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator3;
        protected Ext.Net.Button Button2;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource3;

        /// <summary>
        /// Set by PrepareReport when an insert returns a status other than "1", and checked by
        /// ShowReportButton_Click right after that call to skip the redirect. It is reset to false
        /// at the start of each PrepareReport, so it reflects only the latest preparation in this
        /// request.
        /// </summary>
        private bool prepareReportFailed;

        /// <summary>
        /// Everything here runs only when IsPostBack is false, which is why ShowReportButton_Click
        /// ends with a redirect: the report is drawn on the fresh request that the redirect
        /// produces.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Session["UserId"] must be set; a missing entry makes ToString throw a
                // NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Load initial date range
                LoadFiscalYearDateRange("");

                // Check for report request
                string RT = Context.Request.QueryString["RT"];

                // Without RT the page shows only the input form. Any RT value, even an empty one,
                // runs the report branch.
                if (RT == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string FiscalYearId, DateADFrom, DateADTo, MasterAccountHeadId, NepaliDateFrom, NepaliDateTo;

                    ReportViewer1.Visible = true;

                    // Retrieve data from database
                    SqlDataSource1.SelectParameters.Clear();
                    // Rows are filtered by the logged-in user id, the same value PrepareReport
                    // writes into UserSessionId, so the report reads back the rows written under
                    // this user's id.
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempCharKhata  
                                                                    WHERE UserSessionId=@UserSessionId;";

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/CharKhata.rdlc";

                    // Pass the RDLC parameters
                    string ReportDateTime = DataExtractionClass.GetServerDateTimeBS();
                    string ReportPreparedBy = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    MasterAccountHeadId = this.Context.Request.QueryString["MAHId"];
                    FiscalYearId = this.Context.Request.QueryString["FY"];

                    DateADFrom = this.Context.Request.QueryString["DF"];
                    DateADTo = this.Context.Request.QueryString["DT"];

                    // NDF and NDT carry the formatted Nepali dates that the report prints as
                    // DateFrom and DateTo. The row data itself was written to TempCharKhata before
                    // the redirect and is not selected again from these values.
                    NepaliDateFrom = this.Context.Request.QueryString["NDF"];
                    NepaliDateTo = this.Context.Request.QueryString["NDT"];

                    // The four names must match the parameters declared in CharKhata.rdlc, which
                    // is why ReportPath is set before SetParameters is called.
                    ReportParameter[] P = new ReportParameter[4];

                    P[0] = new ReportParameter("ReportPreparedBy", ReportPreparedBy);
                    P[1] = new ReportParameter("ReportDate", ReportDateTime);
                    P[2] = new ReportParameter("DateFrom", NepaliDateFrom);
                    P[3] = new ReportParameter("DateTo", NepaliDateTo);

                    ReportViewer1.LocalReport.SetParameters(P);
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        /// <summary>
        /// Refills the six date fields with the chosen fiscal year's start and end, so the default
        /// range covers that whole year.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Each check shows a message and returns before the temp table is touched, so the previous
        /// rows stay until every check passes. The order is: empty fields, then conversion, then
        /// fiscal-year range, first for the from date and then for the to date.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Validate form input
            if (NepaliDateBSYearFrom.Text == "" || NepaliDateBSMonthFrom.Text == "" || NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति देखी हाल्नुहोस् !");
                return;
            }

            if (NepaliDateBSYearTo.Text == "" || NepaliDateBSMonthTo.Text == "" || NepaliDateBSDateTo.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सहि मिति सम्म हाल्नुहोस् !");
                return;
            }

            // Convert date to English and validate it
            string DateADFrom, DateADTo;

            // From Date validation
            DateADFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text,
                                                    NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            // ConvertToEnglishDate takes month, day and year in that order. An empty result is the
            // only failure signal checked here.
            if (DateADFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // The converted date is checked against the fiscal year now chosen in the combo, not
            // the year the fields were loaded from. Hand edits to the fields and year switches
            // both pass through this check.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DateADFrom), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            // To Date validation
            DateADTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text,
                                                    NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            if (DateADTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DateADTo), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // Remove old data from temporary table
            DatabaseOperationClass.ClearTempTable("TempCharKhata", Session["UserId"].ToString());

            // Prepare report data
            PrepareReport(FiscalYearComboBox.SelectedItem.Value, DateADFrom, DateADTo,
                                MasterAccountHeadComboBox.SelectedItem.Value);

            // Stopping here keeps the form and its error message on screen instead of redirecting
            // to a report over partly written rows.
            if (prepareReportFailed)
            {
                return;
            }

            // Pass the data to the report viewer
            string StrNepaliDateFrom, StrNepaliDateTo;

            // FormatedDate also takes month, day and year. Its output is used only for the report
            // header, through NDF and NDT.
            StrNepaliDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text,
                                            NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            StrNepaliDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text,
                                            NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // The redirect starts a new GET so that Page_Load's first-load branch renders the
            // viewer. RT=1 is what switches that branch into report mode.
            Response.Redirect(string.Format("~/Sites/Accounts/CharKhataBibaran.aspx?RT=1&MAHId={0}&FY={1}&DF={2}&DT={3}&NDF={4}&NDT={5}",
                                                MasterAccountHeadComboBox.SelectedItem.Value,
                                                FiscalYearComboBox.SelectedItem.Value,
                                                DateADFrom, DateADTo, StrNepaliDateFrom, StrNepaliDateTo));
        }

        /// <summary>
        /// Reads each JournalVoucherView row for the fiscal year and master head whose ValueDateAD
        /// lies between the two dates (BETWEEN includes both ends). It copies each row into
        /// TempCharKhata under the session user id with one signed Amount. Each row is inserted by
        /// its own command with no transaction. An empty result inserts nothing, and the caller
        /// still redirects to an empty report.
        /// </summary>
        protected void PrepareReport(string fiscalYearId, string dateADFrom, string dateADTo, string masterAccountHeadId)
        {
            string SqlStatement;
            double DebitAmount, CreditAmount, Amount;

            prepareReportFailed = false;

            // Retrieve data using select query
            string MasterAccountName, FiscalYearName, ValueDateAD, ValueDateBS, VoucherNumber, Narration, AccountHeadName, DrCrId;

            SqlStatement = @"SELECT MasterAccountName, FiscalYearName, ValueDateAD, ValueDateBS, VoucherNumber, Narration, AccountHeadName, 
                                            DebitAmount, CreditAmount, DrCrId FROM JournalVoucherView 
                                        WHERE FiscalYearId=@FiscalYearId AND MasterAccountHeadId=@MasterAccountHeadId AND 
                                            ValueDateAD BETWEEN @DateADFrom AND @DateADTo;";

            using (SqlCommand cmd = new SqlCommand(SqlStatement))
            {
                // The ?? DBNull.Value turns a null argument into SQL NULL. With a NULL parameter,
                // the equality and BETWEEN tests match no rows.
                cmd.Parameters.AddWithValue("@FiscalYearId", (object)fiscalYearId ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@MasterAccountHeadId", (object)masterAccountHeadId ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@DateADFrom", (object)dateADFrom ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@DateADTo", (object)dateADTo ?? DBNull.Value);

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            MasterAccountName = Convert.ToString(dt.Rows[i]["MasterAccountName"]);
                            FiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                            ValueDateAD = Convert.ToString(dt.Rows[i]["ValueDateAD"]);
                            ValueDateBS = Convert.ToString(dt.Rows[i]["ValueDateBS"]);
                            VoucherNumber = Convert.ToString(dt.Rows[i]["VoucherNumber"]);
                            Narration = Convert.ToString(dt.Rows[i]["Narration"]);
                            AccountHeadName = Convert.ToString(dt.Rows[i]["AccountHeadName"]);

                            // DrCrId is compared as a string. Only "1" picks the debit branch
                            // below; every other value, including the empty string that
                            // Convert.ToString gives for a NULL column, takes the credit branch.
                            DrCrId = Convert.ToString(dt.Rows[i]["DrCrId"]);

                            DebitAmount = Convert.ToDouble(dt.Rows[i]["DebitAmount"]);
                            CreditAmount = Convert.ToDouble(dt.Rows[i]["CreditAmount"]);

                            // Calculate Amount
                            if (masterAccountHeadId == "1")
                            {
                                // Master Account is ASSET
                                if (DrCrId == "1")
                                {
                                    // Each row uses only one of its two amounts, picked by DrCrId.
                                    // Head "1" keeps debits positive and credits negative, while
                                    // heads "2" and "3" flip this. Example: DebitAmount 500 with
                                    // DrCrId "1" stores 500 under head "1" but -500 under head
                                    // "2". CreditAmount 300 with DrCrId "2" stores -300 under head
                                    // "1" and 300 under head "2".
                                    Amount = DebitAmount;
                                }
                                else
                                {
                                    Amount = CreditAmount * -1;
                                }
                            }
                            else if (masterAccountHeadId == "2")
                            {
                                // Master Account is LIABILITY
                                if (DrCrId == "1")
                                {
                                    Amount = DebitAmount * -1;
                                }
                                else
                                {
                                    Amount = CreditAmount;
                                }
                            }
                            else if (masterAccountHeadId == "3")
                            {
                                // Master Account is CAPITAL
                                if (DrCrId == "1")
                                {
                                    Amount = DebitAmount * -1;
                                }
                                else
                                {
                                    Amount = CreditAmount;
                                }
                            }
                            else
                            {
                                // Master Account is EXPENSE and INCOME
                                if (DrCrId == "1")
                                {
                                    // This fallback covers every head id other than "1", "2" and
                                    // "3", including an empty or null id, and uses the same signs
                                    // as head "1".
                                    Amount = DebitAmount;
                                }
                                else
                                {
                                    Amount = CreditAmount * -1;
                                }
                            }

                            // Insert record into temp table
                            SqlStatement = @"INSERT INTO TempCharKhata(UserSessionId, FiscalYearName, MasterAccountHeadName, VoucherNumber, DateAD, DateBS, Particulars, AccountHeadName, Amount) 
                                    SELECT @UserSessionId, @FiscalYearName, @MasterAccountHeadName, @VoucherNumber, @DateAD, @DateBS, @Particulars, @AccountHeadName, @Amount;";

                            using (SqlCommand cmdInsert = new SqlCommand(SqlStatement))
                            {
                                // The session user id goes into UserSessionId, the key that
                                // ClearTempTable and Page_Load's report query both filter on.
                                cmdInsert.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                cmdInsert.Parameters.AddWithValue("@FiscalYearName", FiscalYearName);
                                cmdInsert.Parameters.AddWithValue("@MasterAccountHeadName", MasterAccountName);
                                cmdInsert.Parameters.AddWithValue("@VoucherNumber", VoucherNumber);
                                cmdInsert.Parameters.AddWithValue("@DateAD", ValueDateAD);
                                cmdInsert.Parameters.AddWithValue("@DateBS", ValueDateBS);
                                cmdInsert.Parameters.AddWithValue("@Particulars", Narration);
                                cmdInsert.Parameters.AddWithValue("@AccountHeadName", AccountHeadName);
                                cmdInsert.Parameters.AddWithValue("@Amount", Amount);

                                // If an insert fails, rows already inserted stay in the temp
                                // table. Returning here marks the preparation as failed, so the
                                // caller stops before the redirect.
                                try
                                {
                                    // This ExecuteNonQuery returns a status string. "1" counts as
                                    // success; any other value is shown through
                                    // ShowUserFriendlyErrorMessage, which stops the loop.
                                    string status = DatabaseOperationClass.ExecuteNonQuery(cmdInsert);
                                    if (status != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(status, false, "");
                                        prepareReportFailed = true;
                                        return;
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called with "" on first load and with the combo's value on selection.
        /// GetFiscalYearDateBSRange gives the start and end as two slash-separated strings. An
        /// empty string for either end leaves that end's three fields unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] strDateFrom = new string[3];
            string[] strDateTo = new string[3];
            string[] strFiscalDate = new string[2];

            strFiscalDate = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // Date conversion
            if (strFiscalDate[0] != "")
            {
                // Split with a count of 3 turns a value shaped year/month/day into year, month and
                // day; any further slash stays in the day part. A value with fewer than two
                // slashes makes the index access below throw.
                strDateFrom = strFiscalDate[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = strDateFrom[0];
                NepaliDateBSMonthFrom.Text = strDateFrom[1];
                NepaliDateBSDateFrom.Text = strDateFrom[2];
            }

            if (strFiscalDate[1] != "")
            {
                strDateTo = strFiscalDate[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = strDateTo[0];
                NepaliDateBSMonthTo.Text = strDateTo[1];
                NepaliDateBSDateTo.Text = strDateTo[2];
            }
        }
    }
}
