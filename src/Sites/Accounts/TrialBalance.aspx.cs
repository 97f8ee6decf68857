/*
 * Builds a trial balance for one user, fiscal year and date range, then shows it through a local
 * report. The Show Report handler checks the Nepali date fields and clears this user's rows from
 * TempTrialBalance. It then calls PrepareTrialBalance, which reads each account head with IsSystem
 * '0', works out opening, debit, credit and closing amounts from the opening-balance and journal
 * views, and inserts a row for each head that passes two zero-amount checks. The handler then
 * redirects back to this page with the fiscal year name, formatted dates and two 0/1 flags in the
 * query string, and Page_Load on that new request binds the temp rows to the report viewer. The
 * user id in LoggedUserIdHiddenField is the key shared by the clearing, inserting and reading
 * steps.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts {
    public partial class TrialBalance : BasePageClass {
        /// <summary>
        /// Serves two kinds of first request: a plain visit that only fills the date boxes, and the
        /// redirect from ShowReportButton_Click, which also carries the report settings in the
        /// query string. Postbacks skip all of this, so the report set up here is not rebuilt on
        /// later events.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e) {
            //S002: Add condition of page IsPostBack...
            if (!IsPostBack) {
                //S003: Stores session value in control's hidden fields...
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                //S004: Stores server date to a variable...
                DateTime serverDate = DataExtractionClass.GetServerDate();

                //S005: Calls load method and passes parameter...
                LoadFiscalYearDateRange("");

                //S006: Get the information from query string...
                string str_ReportRequest = Context.Request.QueryString["FiscalYearName"];
                // With no FiscalYearName in the query string there are no prepared rows to show
                // yet, so only the selection form is visible.
                if (str_ReportRequest == null) {
                    //S007: Hides reportviewer control...
                    ReportViewer1.Visible = false;
                } else {
                    //S008: Use the query string values from URL and assign them to new variable...
                    string str_DateFrom = Context.Request.QueryString["DF"];
                    // DF and DT are the formatted Nepali dates that ShowReportButton_Click placed
                    // in the URL. They are passed to the report as display text only and do not
                    // filter the rows.
                    string str_DateTo = Context.Request.QueryString["DT"];
                    // SER and SDR are the 0/1 flags written by ShowReportButton_Click; only the
                    // exact string "1" counts as set.
                    string str_ShowEnglieshReport = Context.Request.QueryString["SER"];
                    string str_ShowDetailedReport = Context.Request.QueryString["SDR"];

                    //S009: Displays reportviewer control...
                    ReportViewer1.Visible = true;

                    //S010: Fetches data to be shown in reportviewer and passes it to it...
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempTrialBalance WHERE 
                                                                UserSessionId=@UserSessionId AND FiscalYearName=@FiscalYearName
                                                                Order By TempId;";
                    // Clearing first makes sure each parameter is added only once before the data
                    // source runs its query.
                    SqlDataSource1.SelectParameters.Clear();
                    // Rows are read back by the same user id that PrepareTrialBalance wrote as
                    // UserSessionId, so each user sees only their own temp rows.
                    SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    // This matches the combo box text sent in the URL against the name
                    // PrepareTrialBalance stored, which comes from GetFiscalYearName. The two must
                    // agree or the report comes up empty.
                    SqlDataSource1.SelectParameters.Add("FiscalYearName", str_ReportRequest);

                    // The English flag wins over the detailed flag: SER=1 with SDR=1 picks the
                    // English layout, and the detailed layout is used only when SER is not "1" and
                    // SDR is "1".
                    if (str_ShowEnglieshReport == "1") {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/TrialBalanceEnglish.rdlc";
                    } else {
                        if (str_ShowDetailedReport == "1") {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/TrialBalanceDetailed.rdlc";
                        } else {
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/TrialBalance.rdlc";
                        }
                    }

                    //S011: Stores current date, time and user to variables...
                    string currentDateTime = DataExtractionClass.GetServerDateTimeBS();
                    // The name of the user who prepared the report and the server time are shown
                    // on the report alongside the date range.
                    string reportPreparedBy = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                    //S012: Passes parameters to the report...
                    ReportParameter[] reportParameters = new ReportParameter[4];
                    // Four parameters in a fixed-size array. LocalReport.SetParameters expects the
                    // loaded report definition to declare a parameter with each of these names.
                    reportParameters[0] = new ReportParameter("ReportPreparedBy", reportPreparedBy);
                    reportParameters[1] = new ReportParameter("ReportDate", currentDateTime);
                    reportParameters[2] = new ReportParameter("DateFrom", str_DateFrom);
                    reportParameters[3] = new ReportParameter("DateTo", str_DateTo);
                    ReportViewer1.LocalReport.SetParameters(reportParameters);

                    //S013: Refreshes report...
                    ReportViewer1.LocalReport.Refresh();
                }
            }
        }

        /// <summary>
        /// Refills the from/to date boxes with the range of the newly chosen fiscal year, using its
        /// selected value as the id.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, Ext.Net.DirectEventArgs e) {
            //S001: Calls load method and pass parameters...
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Checks the inputs, builds this user's trial balance rows, and then redirects so that
        /// Page_Load shows them. Every failed check shows a message and returns before anything is
        /// written.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e) {
            //S001: Checks if required fields are empty or not ...
            if (FiscalYearComboBox.SelectedItem.Text == "") {
                // An empty combo text means no fiscal year is chosen. The warning is shown and
                // nothing else runs.
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !", false, "");
                return;
            }

            //S002: Stores entered values to variables...
            int selectedFiscalYear = Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);
            // The fiscal year text, not its id, is what later travels in the query string and
            // filters the temp rows.
            string fiscalYearName = FiscalYearComboBox.SelectedItem.Text;
            // ConvertToEnglishDate returns an empty string when the month/day/year boxes do not
            // form a valid date, which is tested next.
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            if (englishDateFrom == "") {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            } else {
                // A valid date must also fall within the selected fiscal year, checked by the
                // combo's selected value.
                if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearComboBox.SelectedItem.Value)) {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                    return;
                }
            }

            // The end date goes through the same two checks as the start date, each with its own
            // message target.
            string englishDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            if (englishDateTo == "") {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            } else {
                if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateTo), FiscalYearComboBox.SelectedItem.Value)) {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    return;
                }
            }

            // Turned into 0 or 1 so that it can travel in the query string as SER, which Page_Load
            // compares with "1".
            int showReportInEnglish;
            if (ShowReportInEnglishCheckBox.Checked) {
                showReportInEnglish = 1;
            } else {
                showReportInEnglish = 0;
            }


            // These formatted Nepali dates are for display; the converted English dates above are
            // the ones used in the SQL filters.
            string tempDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string tempDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            //S003: Makes an entry of each value to Temp table...
            DatabaseOperationClass.ClearTempTable("TempTrialBalance", LoggedUserIdHiddenField.Value.ToString());

            // The temp table has already been cleared for this user, so rows from an earlier run
            // do not mix with the new ones. The checkbox picks both how the amounts are worked out
            // and the SDR flag for the report layout. After this the page redirects to itself with
            // the five query string values.
            int showDetailedReport;
            if (ShowDetailedReportCheckbox.Checked) {
                PrepareTrialBalance(selectedFiscalYear, englishDateFrom, englishDateTo, true);
                showDetailedReport = 1;
            } else {
                PrepareTrialBalance(selectedFiscalYear, englishDateFrom, englishDateTo, false);
                showDetailedReport = 0;
            }

            //S004: Redirects to same page and passes values as query string...
            Response.Redirect(String.Format("~/Sites/Accounts/TrialBalance.aspx?FiscalYearName={0}&DF={1}&DT={2}&SER={3}&SDR={4}",
                                            FiscalYearComboBox.SelectedItem.Text, tempDateFrom, tempDateTo,
                                            showReportInEnglish, showDetailedReport));
        }

        /// <summary>
        /// Puts the two ends of a fiscal year's Nepali date range into the year, month and day
        /// boxes. Page_Load calls it with an empty id on first load, and the combo select handler
        /// calls it with the chosen id.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId) {
            //S001: Get fiscal year datetime range to a string array...
            string[] splitDateFrom = new string[3];
            string[] splitDateTo = new string[3];
            // The array created here is replaced by the one GetFiscalYearDateBSRange returns,
            // whose first entry is the start and second the end.
            string[] fiscalYearDateRange = new string[2];
            fiscalYearDateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty entry leaves the matching boxes as they are. Otherwise the value is split
            // on '/' into at most three parts, so "a/b/c" puts "a" in the year box, "b" in the
            // month box and "c" in the day box.
            if (fiscalYearDateRange[0] != "") {
                splitDateFrom = fiscalYearDateRange[0].Split(new char[] { '/' }, 3);

                //S002: Fill the textboxes with date range...
                NepaliDateBSYearFrom.Text = splitDateFrom[0];
                NepaliDateBSMonthFrom.Text = splitDateFrom[1];
                NepaliDateBSDateFrom.Text = splitDateFrom[2];
            }

            // The end date is handled the same way as the start, independently, so one side can be
            // filled while the other stays unchanged.
            if (fiscalYearDateRange[1] != "") {
                splitDateTo = fiscalYearDateRange[1].Split(new char[] { '/' }, 3);

                //S002: Fill the textboxes with date range...
                NepaliDateBSYearTo.Text = splitDateTo[0];
                NepaliDateBSMonthTo.Text = splitDateTo[1];
                NepaliDateBSDateTo.Text = splitDateTo[2];
            }
        }

        /// <summary>
        /// Writes one TempTrialBalance row per account head that passes the zero checks, for the
        /// current user. isDetailedReport changes the journal query, the closing-balance test and
        /// the amounts stored. Hidden fields act as scratch storage for each head and are cleared
        /// or reset for every head so that values from the previous head are not reused. On an
        /// insert failure it shows a message and returns, and rows already inserted stay in the
        /// table.
        /// </summary>
        protected void PrepareTrialBalance(int selectedFiscalYear, string englishDateFrom, string englishDateTo, bool isDetailedReport) {
            // recordCount holds the number of heads read, and dbl_ClosingBalance is assigned for
            // every head before it is read.
            int recordCount;
            double dbl_ClosingBalance;

            //**SRS002**: Gets GL details to Temp table from where report is shown...

            //S001: Declare working variables...
            string selectCommand = string.Empty;
            string resultMessage = string.Empty;

            //S002: Stores entered values to variables...
            string actualDateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // These formatted dates become the stored ValueDate; the English dates passed in are
            // used only in the journal query.
            string actualDateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            // The stored name must equal the combo text that Page_Load filters on, or the inserted
            // rows will not be found.
            string fiscalYearname = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());

            //S003: Fetches all account heads to be shown in Trial balance report...
            selectCommand = "SELECT * FROM AccountHeadView WHERE IsSystem='0' order by AccountHeadName;";

            // Reads every account head with IsSystem '0', ordered by name. This order is the order
            // in which rows are inserted, and index i in this list also decides the ValueDate.
            using (var selectAccountHeadsCommand = new SqlCommand(selectCommand)) {
                using (var dtb_AccountHeads = DatabaseOperationClass.GetDataTable(selectAccountHeadsCommand)) {
                    recordCount = dtb_AccountHeads.Rows.Count;

                    // With no account heads at all, a warning is shown and nothing is inserted.
                    if (recordCount > 0) {
                        //S004: Carry out for each account heads retrieved...
                        for (int i = 0; i < recordCount; i++) {

                            //S005: Stores retrieved AccountHead values into respective variable...
                            string str_AccountHeadId = dtb_AccountHeads.Rows[i]["AccountHeadId"].ToString();
                            string str_AccountHeadName = dtb_AccountHeads.Rows[i]["AccountHeadName"].ToString();
                            string str_ParentAccountHeadName = dtb_AccountHeads.Rows[i]["ParentAccountHeadName"].ToString();
                            string str_MasterAccountHeadId = dtb_AccountHeads.Rows[i]["MasterAccountHeadId"].ToString();
                            string str_ReportSN = dtb_AccountHeads.Rows[i]["ReportSN"].ToString();
                            string str_ParentHeadReportSN = dtb_AccountHeads.Rows[i]["ParentHeadReportSN"].ToString();
                            string str_ParticularsEnglish = dtb_AccountHeads.Rows[i]["AccountHeadNameEnglish"].ToString();
                            string str_ParentAccountHeadNameEnglish = dtb_AccountHeads.Rows[i]["ParentAccountHeadNameEnglish"].ToString();

                            // str_DrCrId picks which side the opening balance is added to in the
                            // simple closing test further down. Heads with MasterAccountHeadId 1
                            // or 2 look up a stored opening balance for the fiscal year. All other
                            // heads start from zero.
                            string str_DrCrId = "";

                            //S008: Calculates OpeningBalance of each account heads...
                            if (str_MasterAccountHeadId == "1" || str_MasterAccountHeadId == "2") {
                                //S008.1: If accounthead is old one...
                                selectCommand = @"SELECT * FROM AccountHeadOBView 
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";

                                // The opening balance is read for the selected fiscal year id and
                                // this head only.
                                using (var selectOpeningBalanceCommand = new SqlCommand(selectCommand)) {
                                    selectOpeningBalanceCommand.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                    selectOpeningBalanceCommand.Parameters.AddWithValue("@AccountHeadId", str_AccountHeadId);

                                    using (var dtb_OpeningBalance = DatabaseOperationClass.GetDataTable(selectOpeningBalanceCommand)) {
                                        // When a stored row exists, its DrCrId and OpeningBalance
                                        // are used as they are. Otherwise the balance is zero and
                                        // DrCrId follows the master id: "1" for 1 and "2" for 2.
                                        if (dtb_OpeningBalance.Rows.Count > 0) {
                                            str_DrCrId = dtb_OpeningBalance.Rows[0]["DrCrId"].ToString();
                                            OpeningBalanceHiddenField.Value = Convert.ToDouble(dtb_OpeningBalance.Rows[0]["OpeningBalance"]);
                                        } else {
                                            if (str_MasterAccountHeadId == "1") {
                                                str_DrCrId = "1";
                                            } else {
                                                str_DrCrId = "2";
                                            }
                                            OpeningBalanceHiddenField.Value = "0.0";
                                        }
                                    }
                                }
                            } else {
                                //S008.2: If account head is new one...
                                if (str_MasterAccountHeadId == "3") {
                                    str_DrCrId = "1";
                                } else {
                                    str_DrCrId = "2";
                                }

                                OpeningBalanceHiddenField.Value = "0.0";

                                // These two values are cleared again a few lines below, before the
                                // journal query fills them.
                                DebitAmountHiddenField.Value = "0.0";
                                CreditAmountHiddenField.Value = "0.0";

                            }

                            // The opening balance is read back from the hidden field so that both
                            // branches above end up in the same double.
                            double dbl_OpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);

                            //S009: Clears values of TBAccountHeadId, Debit and Credit hidden fields...
                            TBAccountHeadIdHiddenField.Clear();
                            DebitAmountHiddenField.Clear();
                            CreditAmountHiddenField.Clear();
                            ValueDateADHiddenField.Clear();
                            ValueDateBSHiddenField.Clear();

                            // The summary query returns net figures. Debit is total debits minus
                            // total credits, and Credit is the same value with the sign flipped,
                            // so debits of 500 and credits of 200 give Debit 300 and Credit -300.
                            if (!isDetailedReport) {
                                selectCommand = @"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) - SUM(CreditAmount) AS Debit, 
                                                        SUM(CreditAmount) - SUM(DebitAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo)
                                                    GROUP BY AccountHeadId, FiscalYearId;";

                            } else {
                                // The detailed query returns the gross totals instead, for example
                                // Debit 500 and Credit 200 for the same entries.
                                selectCommand = @"SELECT AccountHeadId, FiscalYearId, SUM(DebitAmount) AS Debit, 
                                                        SUM(CreditAmount) AS Credit,
                                                        MIN(ValueDateAD) AS ValueDateAD, MIN(ValueDateBS) AS ValueDateBS 
                                                    FROM JournalVoucherView 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId  AND 
                                                ValueDateAD BETWEEN CONVERT(date, @DateFrom) AND CONVERT(date, @DateTo)
                                                    GROUP BY AccountHeadId, FiscalYearId;";
                            }

                            // Both queries filter on one head and one fiscal year and group by
                            // those same two columns, so they return at most one row. BETWEEN
                            // includes both end dates.
                            using (var selectTransactionBalanceCommand = new SqlCommand(selectCommand)) {
                                selectTransactionBalanceCommand.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                selectTransactionBalanceCommand.Parameters.AddWithValue("@AccountHeadId", str_AccountHeadId);
                                selectTransactionBalanceCommand.Parameters.AddWithValue("@DateFrom", Convert.ToDateTime(englishDateFrom));
                                selectTransactionBalanceCommand.Parameters.AddWithValue("@DateTo", Convert.ToDateTime(englishDateTo));

                                using (var dtb_TrialBalance = DatabaseOperationClass.GetDataTable(selectTransactionBalanceCommand)) {
                                    // With no journal rows in the range, both amounts become zero
                                    // and the head id field stays cleared.
                                    if (dtb_TrialBalance.Rows.Count > 0) {
                                        TBAccountHeadIdHiddenField.Value = dtb_TrialBalance.Rows[0]["AccountHeadId"].ToString();
                                        DebitAmountHiddenField.Value = Convert.ToDouble(dtb_TrialBalance.Rows[0]["Debit"]);
                                        CreditAmountHiddenField.Value = Convert.ToDouble(dtb_TrialBalance.Rows[0]["Credit"]);
                                    } else {
                                        DebitAmountHiddenField.Value = "0.0";
                                        CreditAmountHiddenField.Value = "0.0";
                                    }
                                }
                            }

                            //S010: Calculate closing balance of each account head...
                            double dbl_DebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                            double dbl_CreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                            // This closing value only decides whether the head is skipped; rows
                            // that are kept get their stored closing value worked out again below.
                            // In the summary case with DrCrId "1", an opening of 100 and Debit 300
                            // give 400. With another DrCrId, an opening of 100 and Credit -300
                            // give -200. In the detailed case the opening and both gross totals
                            // are added: 100 + 500 + 200 = 800.
                            if (!isDetailedReport) {
                                if (str_DrCrId == "1") {
                                    dbl_ClosingBalance = dbl_OpeningBalance + dbl_DebitAmount;
                                } else {
                                    dbl_ClosingBalance = dbl_OpeningBalance + dbl_CreditAmount;
                                }
                            } else {
                                dbl_ClosingBalance = dbl_OpeningBalance + dbl_DebitAmount + dbl_CreditAmount;
                            }

                            // A head whose sum comes out at exactly zero is left out of the
                            // report, even if it had journal entries. For example, a summary case
                            // with DrCrId "1", an opening of 300 and a net Debit of -300 is
                            // skipped.
                            if (dbl_ClosingBalance == 0) {
                                //S011: If all opening balance, debit & credit amount is 0, skip....
                                continue;
                            }

                            //S012: Carry out for each Account heads retrieved...
                            string str_AccountHeadId1 = TBAccountHeadIdHiddenField.Value.ToString();
                            // A second skip for heads whose opening, debit and credit values in
                            // the hidden fields are all zero.
                            if (Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0 &&
                                Convert.ToDouble(DebitAmountHiddenField.Value) == 0 &&
                                Convert.ToDouble(CreditAmountHiddenField.Value) == 0) {
                                continue;
                            }

                            //S006: Stores values to Temp table...
                            selectCommand = @"INSERT INTO TempTrialBalance(UserSessionId, FiscalYearName, ValueDate, Particulars, 
                                                MasterAccountHeadId, DebitAmount, CreditAmount, ParentAccountHeadName,
                                                ReportSN, ParentHeadReportSN, ParticularsEnglish, ParentAccountHeadNameEnglish,
                                                OpeningBalance, ClosingBalance) 
                                            SELECT @UserSessionId, @FiscalYearName, @ValueDate, @Particulars, 
                                                @MasterAccountHeadId, @DebitAmount, @CreditAmount, @ParentAccountHeadName,
                                                @ReportSN, @ParentHeadReportSN, @ParticularsEnglish, @ParentAccountHeadNameEnglish,
                                                @OpeningBalance, @ClosingBalance;";

                            using (var insertCommand = new SqlCommand(selectCommand)) {
                                //S006.1: Stores values to be inserted...
                                insertCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                insertCommand.Parameters.AddWithValue("@FiscalYearName", fiscalYearname);
                                insertCommand.Parameters.AddWithValue("@Particulars", str_AccountHeadName);
                                insertCommand.Parameters.AddWithValue("@MasterAccountHeadId", str_MasterAccountHeadId);
                                insertCommand.Parameters.AddWithValue("@ParentAccountHeadName", str_ParentAccountHeadName);
                                insertCommand.Parameters.AddWithValue("@ReportSN", str_ReportSN);
                                insertCommand.Parameters.AddWithValue("@ParentHeadReportSN", str_ParentHeadReportSN);
                                insertCommand.Parameters.AddWithValue("@ParticularsEnglish", str_ParticularsEnglish);
                                insertCommand.Parameters.AddWithValue("@ParentAccountHeadNameEnglish", str_ParentAccountHeadNameEnglish);

                                // Only the head at index 0 of the full list stores the start date;
                                // every other head stores the end date. If that first head was
                                // skipped above, no row carries the start date.
                                if (i == 0) {
                                    insertCommand.Parameters.AddWithValue("@ValueDate", actualDateFrom);
                                } else {
                                    insertCommand.Parameters.AddWithValue("@ValueDate", actualDateTo);
                                }

                                // The ids match only when the journal query returned a row for
                                // this head. In that case the amounts are worked out from the
                                // transactions; otherwise only the opening balance is stored.
                                if (str_AccountHeadId == str_AccountHeadId1) {
                                    dbl_OpeningBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                    dbl_DebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                    dbl_CreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                    // In the summary case, master ids 1 and 4 put the opening
                                    // balance plus the net Debit on the debit side and zero on the
                                    // credit side, so an opening of 100 with Debit 300 stores
                                    // debit 400. Other ids add the opening balance to the net
                                    // Credit and store zero debit.
                                    if (!isDetailedReport) {
                                        if (str_MasterAccountHeadId == "1" || str_MasterAccountHeadId == "4") {
                                            dbl_DebitAmount = dbl_DebitAmount + dbl_OpeningBalance;
                                            dbl_CreditAmount = 0;
                                        } else {
                                            dbl_CreditAmount = dbl_CreditAmount + dbl_OpeningBalance;
                                            dbl_DebitAmount = 0;
                                        }

                                        // If both sides end up zero, the opening balance alone is
                                        // put on the side chosen by the master id. For example,
                                        // with master id 1, an opening of 100 and Debit -100, the
                                        // debit becomes 0 at first and is then reset to 100.
                                        if (dbl_DebitAmount == 0 && dbl_CreditAmount == 0) {
                                            if (str_MasterAccountHeadId == "1" || str_MasterAccountHeadId == "4") {
                                                dbl_DebitAmount = dbl_OpeningBalance;
                                                dbl_CreditAmount = 0;
                                            } else {
                                                dbl_DebitAmount = 0;
                                                dbl_CreditAmount = dbl_OpeningBalance;
                                            }
                                        }

                                        // Summary rows always store a closing balance of zero.
                                        dbl_ClosingBalance = 0;

                                    } else {
                                        // In the detailed case, negative totals are made positive
                                        // first. For master ids 1 and 4 the closing balance is the
                                        // opening plus debits minus credits: 100 + 500 - 200 =
                                        // 400.
                                        if (str_MasterAccountHeadId == "1" || str_MasterAccountHeadId == "4") {
                                            if (dbl_DebitAmount < 0) {
                                                dbl_DebitAmount = dbl_DebitAmount * -1;
                                            }
                                            if (dbl_CreditAmount < 0) {
                                                dbl_CreditAmount = dbl_CreditAmount * -1;
                                            }
                                            dbl_ClosingBalance = dbl_OpeningBalance + dbl_DebitAmount - dbl_CreditAmount;
                                        } else {
                                            if (dbl_DebitAmount < 0) {
                                                dbl_DebitAmount = dbl_DebitAmount * -1;
                                                dbl_ClosingBalance = dbl_OpeningBalance - dbl_CreditAmount;
                                            }
                                            if (dbl_CreditAmount < 0) {
                                                dbl_CreditAmount = dbl_CreditAmount * -1;
                                            }
                                            dbl_ClosingBalance = dbl_OpeningBalance + dbl_CreditAmount - dbl_DebitAmount;
                                        }
                                    }

                                    //S006.2: Store debit and credit value...
                                    insertCommand.Parameters.AddWithValue("@DebitAmount", dbl_DebitAmount);
                                    insertCommand.Parameters.AddWithValue("@CreditAmount", dbl_CreditAmount);
                                    insertCommand.Parameters.AddWithValue("@OpeningBalance", dbl_OpeningBalance);
                                    insertCommand.Parameters.AddWithValue("@ClosingBalance", dbl_ClosingBalance);
                                } else {
                                    //S006.3: Store debit and credit value...
                                    if (!isDetailedReport) {
                                        if (str_MasterAccountHeadId == "1" || str_MasterAccountHeadId == "4") {
                                            insertCommand.Parameters.AddWithValue("@DebitAmount", OpeningBalanceHiddenField.Value.ToString());
                                            insertCommand.Parameters.AddWithValue("@CreditAmount", 0);
                                        } else {
                                            insertCommand.Parameters.AddWithValue("@DebitAmount", 0);
                                            insertCommand.Parameters.AddWithValue("@CreditAmount", OpeningBalanceHiddenField.Value.ToString());
                                        }
                                        insertCommand.Parameters.AddWithValue("@OpeningBalance", dbl_OpeningBalance);
                                        insertCommand.Parameters.AddWithValue("@ClosingBalance", 0);
                                    } else {
                                        // In the detailed case without journal rows, the opening
                                        // balance is stored as both the opening and the closing
                                        // value, and debit and credit are the zeros read from the
                                        // hidden fields.
                                        insertCommand.Parameters.AddWithValue("@OpeningBalance", OpeningBalanceHiddenField.Value.ToString());
                                        insertCommand.Parameters.AddWithValue("@DebitAmount", dbl_DebitAmount);
                                        insertCommand.Parameters.AddWithValue("@CreditAmount", dbl_CreditAmount);
                                        insertCommand.Parameters.AddWithValue("@ClosingBalance", OpeningBalanceHiddenField.Value.ToString());
                                    }
                                }

                                try {
                                    // ExecuteNonQuery returns a string, and only "1" is treated as
                                    // success. Any other result is shown to the user and ends the
                                    // whole loop, so later heads are not inserted.
                                    resultMessage = DatabaseOperationClass.ExecuteNonQuery(insertCommand);
                                    if (resultMessage != "1") {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultMessage, false, "");
                                        return;
                                    }
                                    // The opening-balance field is cleared only after a successful
                                    // insert; each head sets it again before it is read.
                                    OpeningBalanceHiddenField.Clear();
                                }
                                catch (System.Data.SqlClient.SqlException SQLexception) {
                                    // A SqlException from the insert is shown as an error and also
                                    // ends the loop.
                                    MessageBoxClass.ShowErrorMessage(SQLexception.Message, false, "NP");
                                    return;
                                }
                            }
                        }
                    } else {
                        //S005: Shows error when record count is 0 ...
                        MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> " +
                                                "<br/> ट्रायल व्यालेन्स बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।",
                                                 false, "");
                        return;
                    }
                }
            }
        }
    }




}
