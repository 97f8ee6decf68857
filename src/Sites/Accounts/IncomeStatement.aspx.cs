/*
 * Builds an income statement page: the user picks a fiscal year, report type, date range and
 * language, a direct-event handler checks the input and redirects back to this page with those
 * choices in the query string, and the first non-postback load turns that query string into SQL
 * for three data sources and an rdlc path for ReportViewer1. Single statements (RT 1 and 3) read
 * FinalIncomeStatementView for one fiscal year between the DF and DT dates. Joint statements (RT 2
 * and 4) are first copied into TempJointIncomeStatement, with rows of the selected year and of the
 * previous year tagged with the session's UserId, and the report then reads only rows carrying
 * that id. Session["UserId"] is the shared key: Page_Load copies it into LoggedUserIdHiddenField
 * and JointIncomeStatement reads the session directly, so both refer to the same user.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

using ClosedXML.Excel; //for ClosedXML.Excel

using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Accounts
{
    public partial class IncomeStatement : BasePageClass
    {
        /// <summary>
        /// All work happens only on the first request and not on postbacks, so direct events from
        /// the controls never rebuild the report; what the report shows is decided solely by the
        /// query string that the button handlers produce through a redirect.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Throws NullReferenceException if the session holds no UserId. The hidden field
                // keeps the id for the user-name lookup and the UserSessionId filter below.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                var fiscalYearId = Context.Request.QueryString["FiscalYearId"];

                // DF and DT are the converted dates bound to ValueDateAD for RT 1 and 3; DFBS and
                // DTBS, read below, only reach the report as display parameters.
                var dateFrom = Context.Request.QueryString["DF"];
                var dateTo = Context.Request.QueryString["DT"];

                var reportType = Context.Request.QueryString["RT"];

                var dateFromBS = Context.Request.QueryString["DFBS"];
                var dateToBS = Context.Request.QueryString["DTBS"];

                var showEnglishReport = Context.Request.QueryString["SER"];

                // Runs before the RT check, so the date fields are filled even when no report is
                // shown. It passes no fiscal year id; which range comes back is up to
                // GetFiscalYearDateBSRange.
                LoadFiscalYearDateRange("");

                // A plain visit without RT shows only the form, with the viewer hidden.
                if(reportType==null)
                {
                    ReportViewer1.Visible = false;
                    return;
                }

                ReportViewer1.Visible = true;

                // RT 1 and 3 use identical queries and differ only in the rdlc file; RT 2 and 4
                // likewise. SqlDataSource1 gets rows with MasterAccountHeadId 3, SqlDataSource3
                // rows with 4, and SqlDataSource4 every row of the same filter.
                if(reportType == "1")
                {
                    SqlDataSource1.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE MasterAccountHeadId='3' AND FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource3.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE MasterAccountHeadId='4' AND FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource4.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    // Comes after the SelectCommand assignments; the names added match the
                    // @FiscalYearId, @DateFrom and @DateTo placeholders, and BETWEEN includes both
                    // end dates.
                    SetDateRangeParameters(fiscalYearId, dateFrom, dateTo);

                    // SER is compared with the string "1"; any other value, a missing one
                    // included, picks the non-English report.
                    if(showEnglishReport=="1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/IncomeStatementEnglish.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/IncomeStatement.rdlc";
                    }
                    
                }
                else if(reportType == "2")
                {
                    // These rows were written by JointIncomeStatement just before the redirect;
                    // filtering on UserSessionId keeps each user's rows apart in the shared table.
                    SqlDataSource1.SelectCommand = 
                        @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE MasterAccountHeadId='3' AND 
                                                                        UserSessionId=@UserSessionId;";

                    SqlDataSource3.SelectCommand = @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE MasterAccountHeadId='4' AND 
                                                                        UserSessionId=@UserSessionId;";

                    SqlDataSource4.SelectCommand = @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE UserSessionId=@UserSessionId;";
                    // Binds the same user id that JointIncomeStatement wrote into UserSessionId.
                    SetUserSessionParameter(LoggedUserIdHiddenField.Value.ToString());

                    if(showEnglishReport=="1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointIncomeStatementEnglish.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointIncomeStatement.rdlc";
                    }
                }
                else if(reportType=="3")
                {
                    SqlDataSource1.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE MasterAccountHeadId='3' AND FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource3.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE MasterAccountHeadId='4' AND FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource4.SelectCommand = "SELECT * FROM FinalIncomeStatementView WHERE FiscalYearId=@FiscalYearId AND ValueDateAD BETWEEN @DateFrom AND @DateTo;";
                    SetDateRangeParameters(fiscalYearId, dateFrom, dateTo);

                    if (showEnglishReport == "1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/IncomeStatementParentOnlyEnglish.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/IncomeStatementParentOnly.rdlc";
                    }
                }
                else if(reportType=="4")
                {
                    SqlDataSource1.SelectCommand =
                        @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE MasterAccountHeadId='3' AND 
                                                                        UserSessionId=@UserSessionId;";

                    SqlDataSource3.SelectCommand = @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE MasterAccountHeadId='4' AND 
                                                                        UserSessionId=@UserSessionId;";

                    SqlDataSource4.SelectCommand = @"SELECT * FROM TempJointIncomeStatement 
                                                                        WHERE UserSessionId=@UserSessionId;";
                    SetUserSessionParameter(LoggedUserIdHiddenField.Value.ToString());

                    if(showEnglishReport=="1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointIncomeStatementParentOnlyEnglish.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JointIncomeStatementParentOnly.rdlc";
                    }
                }
                else
                {
                    // Any other RT value returns with the viewer visible but before a report path
                    // or parameters are set.
                    return;
                }

                // ReportDate is taken from the server and ReportPreparedBy is looked up from the
                // logged user id.
                var reportDate = DataExtractionClass.GetServerDateTimeBS();
                var reportPreparedBy = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

                // DateFrom and DateTo are the DFBS and DTBS strings already built by FormatedDate;
                // for joint reports they label the page but filter nothing.
                ReportParameter[] p = new ReportParameter[]
                {
                                    new ReportParameter("ReportPreparedBy", reportPreparedBy),
                                    new ReportParameter("ReportDate", reportDate),
                                    new ReportParameter("DateFrom", dateFromBS),
                                    new ReportParameter("DateTo", dateToBS)
                };

                // SetParameters follows the ReportPath assignment because the parameters apply to
                // the loaded report definition; Refresh then renders with the data sources set
                // above.
                ReportViewer1.LocalReport.SetParameters(p);
                ReportViewer1.LocalReport.Refresh();
            }
        }
        /// <summary>
        /// Gives each of the three data sources exactly the parameters the FinalIncomeStatementView
        /// queries use. Clear runs first so that parameters declared elsewhere, or left by an
        /// earlier call, cannot remain beside these names.
        /// </summary>
        private void SetDateRangeParameters(string fiscalYearId, string dateFrom, string dateTo)
        {
            foreach (var dataSource in new[] { SqlDataSource1, SqlDataSource3, SqlDataSource4 })
            {
                dataSource.SelectParameters.Clear();
                dataSource.SelectParameters.Add("FiscalYearId", fiscalYearId);
                dataSource.SelectParameters.Add("DateFrom", dateFrom);
                dataSource.SelectParameters.Add("DateTo", dateTo);
            }
        }
        private void SetUserSessionParameter(string userSessionId)
        {
            foreach (var dataSource in new[] { SqlDataSource1, SqlDataSource3, SqlDataSource4 })
            {
                dataSource.SelectParameters.Clear();
                dataSource.SelectParameters.Add("UserSessionId", userSessionId);
            }
        }
        /// <summary>
        /// Refills the from and to date fields with the chosen fiscal year's range, replacing typed
        /// dates wherever the range returns a value.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }
        /// <summary>
        /// Entry point for showing a report. Only ReportTypeComboBox values "1" and "2" do
        /// anything; for "2", a selected fiscal year value of "1" takes the single statement path,
        /// with its date checks, instead of the joint one. An empty SelectedItem.Text counts as no
        /// fiscal year chosen.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
                return;
            }

            // Travels through the redirect as SER and is compared with "1" on load.
            var showEnglishReport = 0;

            if(ShowReportInEnglishCheckBox.Checked)
            {
                showEnglishReport = 1;
            }
            else
            {
                showEnglishReport = 0;
            }

            if (this.ReportTypeComboBox.SelectedItem.Value=="1")
            {
                this.SingleIncomeStatement(showEnglishReport);
                return;
            }
            else if (this.ReportTypeComboBox.SelectedItem.Value == "2")
            {
                if(this.FiscalYearComboBox.SelectedItem.Value=="1")
                {
                    this.SingleIncomeStatement(showEnglishReport);
                }
                else
                {
                    this.JointIncomeStatement(showEnglishReport);
                }

                return;
            }

        }
        /// <summary>
        /// Date fields are editable only for report type "1"; the joint path copies whole fiscal
        /// years and reads the date fields only to label the report.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (this.ReportTypeComboBox.SelectedItem.Value == "1")
            {
                this.DateCompositeField.Disabled = false;
                return;
            }
            else
            {
                this.DateCompositeField.Disabled = true;
                return;
            }
        }
        /// <summary>
        /// Checks the six date fields, converts both ends, tests each against the selected fiscal
        /// year, then redirects with RT 3 when only parent heads are wanted and RT 1 otherwise.
        /// Each failed check shows a message naming the field concerned and returns without
        /// redirecting.
        /// </summary>
        protected void SingleIncomeStatement(int showEnglishReport)
        {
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

            //FROM DATE
            var dateFrom = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);

            //IF NOT IN DATE RANGE RETURN

            if (dateFrom == "")
            {
                // An empty result from ConvertToEnglishDate is treated as a date that could not be
                // converted.
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // Convert.ToDateTime parses with the current culture and throws FormatException if the
            // converted string is not a date; a false result from IsinValidDateRange for the
            // selected fiscal year stops the request.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateFrom), this.FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            //TO DATE
            var dateTo = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

            //IF NOT IN DATE RANGE RETURN

            if (dateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateTo), this.FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // Throws if the selected value is not an integer.
            var fiscalYearId = Convert.ToInt32(this.FiscalYearComboBox.SelectedItem.Value);

            // The display strings are built from the raw field text, apart from the converted
            // dates used in the query.
            var dateFromBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);
            var dateToBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

            if (this.ParentAccountHeadOnlyCheckBox.Checked)
            {
                // Example: FiscalYearId 5 with the English box checked gives
                // RT=3&FiscalYearId=5&DF=…&DT=…&DFBS=…&DTBS=…&SER=1, which Page_Load maps to the
                // parent-only English rdlc.
                Response.Redirect(string.Format("~/Sites/Accounts/IncomeStatement.aspx?RT=3&FiscalYearId={0}&DF={1}&DT={2}&DFBS={3}&DTBS={4}&SER={5}", fiscalYearId, dateFrom, dateTo, dateFromBS, dateToBS, showEnglishReport));
            }
            else
            {
                Response.Redirect(string.Format("~/Sites/Accounts/IncomeStatement.aspx?RT=1&FiscalYearId={0}&DF={1}&DT={2}&DFBS={3}&DTBS={4}&SER={5}", fiscalYearId, dateFrom, dateTo, dateFromBS, dateToBS, showEnglishReport));
            }

            return;
        }
        /// <summary>
        /// Fills TempJointIncomeStatement for the selected and the previous fiscal year, then
        /// redirects with RT 4 when only parent heads are wanted and RT 2 otherwise. No date range
        /// limits these inserts; every row of each fiscal year in FinalIncomeStatementView is
        /// copied.
        /// </summary>
        protected void JointIncomeStatement(int showEnglishReport)
        {
            //Generate dataset

            DatabaseOperationClass.ClearTempTable("TempJointIncomeStatement");

            string sqlCommandText;

            // The combo value is kept as a string, used for the previous-year lookup and bound as
            // @FiscalYearId in the first insert.
            var currentFiscalYearId = Convert.ToString(this.FiscalYearComboBox.SelectedItem.Value);
            var previousFiscalYearId = DataExtractionClass.GetPreviousFiscalYearId(currentFiscalYearId);

            var currentFiscalYearName = DataExtractionClass.GetFiscalYearName(currentFiscalYearId);
            var previousFiscalYearName = DataExtractionClass.GetFiscalYearName(previousFiscalYearId);

            // The language is fixed now, by selecting the English name columns into
            // ParentAccountName and AccountHeadName, so the table holds names in one language; the
            // SER in the redirect comes from the same flag, so the rdlc's language matches the
            // stored names.
            if(showEnglishReport==1)
            {
                sqlCommandText = @"INSERT INTO TempJointIncomeStatement(UserSessionId, ValueDateAD, ValueDateBS, 
                                CurrentFiscalYearId, CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, 
                                MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, 
                                ParentAccountName,	AccountHeadName, 
                                CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount,
		                        PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount,
                                ReportSN, ParentHeadReportSN)
                        SELECT @UserSessionId, ValueDateAD, ValueDateBS, 
                                FiscalYearId, FiscalYearName, @PreviousFiscalYearId, @PreviousFiscalYearName, 
                                MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, 
                                ParentAccountHeadNameEnglish, AccountHeadNameEnglish, 
                                DebitAmount, CreditAmount, TotalAmount, NetAmount,
		                        0, 0, 0, 0, ReportSN, ParentHeadReportSN 
                        FROM FinalIncomeStatementView 
                        WHERE FiscalYearId=@FiscalYearId;";
            }
            else
            {
                sqlCommandText = @"INSERT INTO TempJointIncomeStatement(UserSessionId, ValueDateAD, ValueDateBS, 
                                CurrentFiscalYearId, CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, 
                                MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName,	AccountHeadName, 
                                CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount,
		                        PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount,
                                ReportSN, ParentHeadReportSN)
                        SELECT @UserSessionId, ValueDateAD, ValueDateBS, 
                                FiscalYearId, FiscalYearName, @PreviousFiscalYearId, @PreviousFiscalYearName, 
                                MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountHeadName, AccountHeadName, 
                                DebitAmount, CreditAmount, TotalAmount, NetAmount,
		                        0, 0, 0, 0, ReportSN, ParentHeadReportSN 
                        FROM FinalIncomeStatementView 
                        WHERE FiscalYearId=@FiscalYearId;";
            }

            // First insert: current-year rows with the view's amounts in the Current columns and 0
            // in the Previous columns, tagged with the previous year's id and name from
            // parameters.
            using (var sqlCommand = new SqlCommand(sqlCommandText))
            {
                sqlCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearId", previousFiscalYearId);
                sqlCommand.Parameters.AddWithValue("@PreviousFiscalYearName", previousFiscalYearName);
                sqlCommand.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);

                try
                {
                    // The second insert sits inside this try, so it runs only when the first
                    // finishes without SqlException.
                    var success = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);

                    if(showEnglishReport==1)
                    {
                        // Mirrors the first insert: previous-year rows with 0 in the Current
                        // columns and the view's amounts in the Previous columns, while the
                        // current year's id and name come from parameters. Example: an account
                        // head with NetAmount 500 this year and 300 last year yields two rows, one
                        // with CurrentNetAmount 500 and PreviousNetAmount 0, the other with 0 and
                        // 300.
                        sqlCommandText = @"INSERT INTO TempJointIncomeStatement(UserSessionId, ValueDateAD, ValueDateBS, 
                                        CurrentFiscalYearId, CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, 
                                        MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, 
                                        ParentAccountName,	AccountHeadName, 
                                        CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount,
		                                PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount,
                                        ReportSN, ParentHeadReportSN)
                                SELECT @UserSessionId, ValueDateAD, ValueDateBS, 
                                        @CurrentFiscalYearId, @CurrentFiscalYearName, FiscalYearId, FiscalYearName, 
                                        MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, 
                                        ParentAccountHeadNameEnglish, AccountHeadNameEnglish, 
                                        0, 0, 0, 0,
                                        DebitAmount, CreditAmount, TotalAmount, NetAmount,
                                        ReportSN, ParentHeadReportSN		                     
                                FROM FinalIncomeStatementView 
                                WHERE FiscalYearId=@FiscalYearId;";
                    }
                    else
                    {
                        sqlCommandText = @"INSERT INTO TempJointIncomeStatement(UserSessionId, ValueDateAD, ValueDateBS, 
                                        CurrentFiscalYearId, CurrentFiscalYearName, PreviousFiscalYearId, PreviousFiscalYearName, 
                                        MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName,	AccountHeadName, 
                                        CurrentDebitAmount, CurrentCreditAmount, CurrentTotalAmount, CurrentNetAmount,
		                                PreviousDebitAmount, PreviousCreditAmount, PreviousTotalAmount, PreviousNetAmount,
                                        ReportSN, ParentHeadReportSN)
                                SELECT @UserSessionId, ValueDateAD, ValueDateBS, 
                                        @CurrentFiscalYearId, @CurrentFiscalYearName, FiscalYearId, FiscalYearName, 
                                        MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountHeadName, AccountHeadName, 
                                        0, 0, 0, 0,
                                        DebitAmount, CreditAmount, TotalAmount, NetAmount,
                                        ReportSN, ParentHeadReportSN		                     
                                FROM FinalIncomeStatementView 
                                WHERE FiscalYearId=@FiscalYearId;";
                    }

                    using (var sqlCommand2 = new SqlCommand(sqlCommandText))
                    {
                        sqlCommand2.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                        sqlCommand2.Parameters.AddWithValue("@CurrentFiscalYearId", currentFiscalYearId);
                        sqlCommand2.Parameters.AddWithValue("@CurrentFiscalYearName", currentFiscalYearName);
                        // Here @FiscalYearId is the previous year, so the same WHERE clause
                        // selects last year's rows.
                        sqlCommand2.Parameters.AddWithValue("@FiscalYearId", previousFiscalYearId);

                        try
                        {
                            var success2 = DatabaseOperationClass.ExecuteNonQuery(sqlCommand2);
                        }
                        catch (SqlException ez)
                        {
                            // If this insert fails, the current-year rows already inserted remain
                            // and the page shows the error without redirecting.
                            MessageBoxClass.ShowErrorMessage(ez.Message, false, "NP");
                            return;
                        }
                    }
                        
                }
                catch (SqlException ex)
                {
                    // A failed first insert skips the second one and the redirect.
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return;
                }
            }

            // Only display labels; the date fields may be disabled for this report type but still
            // hold whatever text they had.
            var dateFromBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);
            var dateToBS = FormProcessingClass.FormatedDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

            if (this.ParentAccountHeadOnlyCheckBox.Checked)
            {
                // Joint redirects carry no FiscalYearId, DF or DT; Page_Load finds the data by the
                // session user id instead.
                Response.Redirect(string.Format("~/Sites/Accounts/IncomeStatement.aspx?RT=4&DFBS={0}&DTBS={1}&SER={2}", dateFromBS, dateToBS, showEnglishReport));
            }
            else
            {
                Response.Redirect(string.Format("~/Sites/Accounts/IncomeStatement.aspx?RT=2&DFBS={0}&DTBS={1}&SER={2}", dateFromBS, dateToBS, showEnglishReport));
            }

            return;
        }
        /// <summary>
        /// Splits each year/month/day string into the three text fields: for "a/b/c", a goes to the
        /// year field, b to the month and c to the day. At most three parts are kept, so further
        /// slashes stay in the day part, and a string with fewer than two slashes throws
        /// IndexOutOfRangeException. An empty element leaves its three fields unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] fiscalStartBSDateElements = new string[3];
            string[] fiscalEndBSDateElements = new string[3];

            string[] fiscalYearMinMaxDateRanges = new string[2];
            // Index 0 holds the range start and index 1 its end, so the returned array needs at
            // least two elements.
            fiscalYearMinMaxDateRanges = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            if (fiscalYearMinMaxDateRanges[0] != "")
            {
                fiscalStartBSDateElements = fiscalYearMinMaxDateRanges[0].Split(new Char[] { '/' }, 3);
                this.NepaliDateBSYearFrom.Text = fiscalStartBSDateElements[0];
                this.NepaliDateBSMonthFrom.Text = fiscalStartBSDateElements[1];
                this.NepaliDateBSDateFrom.Text = fiscalStartBSDateElements[2];
            }

            if (fiscalYearMinMaxDateRanges[1] != "")
            {
                fiscalEndBSDateElements = fiscalYearMinMaxDateRanges[1].Split(new Char[] { '/' }, 3);
                this.NepaliDateBSYearTo.Text = fiscalEndBSDateElements[0];
                this.NepaliDateBSMonthTo.Text = fiscalEndBSDateElements[1];
                this.NepaliDateBSDateTo.Text = fiscalEndBSDateElements[2];
            }
        }
    }
}
