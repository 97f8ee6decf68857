/*
 * Builds a cancelled-receipts report for a Nepali (BS) date range in two requests.
 * ShowReportButton_Click requires a fiscal year, converts both BS dates to English dates and
 * checks each against that fiscal year. It then reads cancelled rows from CancelledReceiptView and
 * CancelledAdditionalReceiptView and writes each into TempCancelledReceiptReport through
 * InsertIntoCancelledReceiptTempTable, all in one transaction. After the commit it redirects here
 * with ReportType and the formatted dates in DF and DT, and Page_Load binds SqlDataSource2 to the
 * user's temp rows and passes the preparer, report date and range to the ReportViewer. On any
 * non-postback request, LoadCurrentNepaliDate fills both date fields with the current BS date.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

using Ext.Net;
using Microsoft.Reporting.WebForms;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class CancelledReceiptsReport : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
	        // Skipped on postbacks, so the date fields keep what the user typed.
	        if (!IsPostBack) 
            {
		        # region Preset Controls

		        // DataExtractionClass.GetServerDate supplies the date used as the default for both
		        // the From and To fields.
		        DateTime currentServerDate = DataExtractionClass.GetServerDate();

                // Set before the temp-table query below, which reads the user id back from this
                // field.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                LoadCurrentNepaliDate(currentServerDate.Date);

		        #endregion

		        string reportType = this.Context.Request.QueryString["ReportType"];         //Report Type : 1

		        // A plain visit shows only the input form.
		        if (reportType == null)
		        {
                    ReportViewer1.Visible = false;
		        }
		        else
		        {
			        // DF and DT arrive as the display strings built by FormatedDate in
			        // ShowReportButton_Click. They are only passed to the report as parameters and
			        // do not filter any rows.
			        string dateFrom = this.Context.Request.QueryString["DF"];
			        string dateTo = this.Context.Request.QueryString["DT"];
			        string tempTableSql;

                    // Only this user's rows are read, ordered by ReceiptNumber, so rows from both
                    // source views are mixed in receipt-number order.
                    tempTableSql = string.Format(@"SELECT * FROM TempCancelledReceiptReport   
                                                                            WHERE UserSessionId='{0}' ORDER BY ReceiptNumber;",
                                                                             LoggedUserIdHiddenField.Value.ToString());
				
			        SqlDataSource2.SelectCommand = tempTableSql;
									
			        ReportViewer1.Visible = true;

			        string serverDateTimeBS = DataExtractionClass.GetServerDateTimeBS();
			        // ReportPreparedBy here is the name looked up for the user id held in the
			        // hidden field.
			        string reportPreparedBy = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

			        // The four names must match parameters declared in the report definition.
			        // SetParameters receives them before Refresh redraws the local report.
			        ReportParameter[] pra = new ReportParameter[4];
			        pra[0] = new ReportParameter("ReportPreparedBy", reportPreparedBy);
			        pra[1] = new ReportParameter("ReportDate", serverDateTimeBS);
			        pra[2] = new ReportParameter("DateFrom", dateFrom);
			        pra[3] = new ReportParameter("DateTo", dateTo);

			        ReportViewer1.LocalReport.SetParameters(pra);
			        ReportViewer1.LocalReport.Refresh();
		        }
	        }
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            string dbConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string selectStatement = string.Empty;
            string selectStatementADC = string.Empty;

            // The user id always comes from the session, never from the posted field.
            LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

            // Clears this user's earlier temp rows before any validation, so a rejected request
            // leaves the table empty for this user.
            DatabaseOperationClass.ClearTempTable("TempCancelledReceiptReport", LoggedUserIdHiddenField.Value.ToString());

            // Looked up once and stored as ReportPreparedBy on every inserted row.
            string loggedUserName = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());

            // A fiscal year is required because both dates are checked against its range.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            // Arguments go in month, day, year order; an empty result means the BS date could not
            // be converted.
            string englishDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            if (englishDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // Convert.ToDateTime parses the converted English date with the current culture. A
            // date outside the chosen fiscal year stops here, and the To date below gets the same
            // two checks.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateFrom), FiscalYearsComboBox.SelectedItem.Value))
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

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDateTo), FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // The From bound is that day at midnight and the To bound carries an end-of-day time,
            // so cancellations during the To day fall inside the range. Only rows with
            // IsCancelled=1 are read.
            selectStatement = string.Format(@"SELECT * FROM CancelledReceiptView WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND CONVERT(datetime, '{1} 23:59:59:999') ORDER BY ReceiptNumber;",
                                                                        englishDateFrom, englishDateTo);

            // Applies the same filter to additional receipts, whose rows go into the same temp
            // table.
            selectStatementADC = string.Format(@"SELECT * FROM CancelledAdditionalReceiptView WHERE IsCancelled=1 AND CancelledDateAD BETWEEN CONVERT(datetime, '{0}') AND CONVERT(datetime, '{1} 23:59:59:999') ORDER BY ReceiptNumber;",
                                                                        englishDateFrom, englishDateTo);

            SqlConnection con;

            using (con = new SqlConnection(dbConnectionString))
            {
                con.Open();

                // Both selects and all inserts run in this one transaction, so a failure on any
                // row discards the rows already written from either view.
                SqlTransaction tran = con.BeginTransaction();

                if (selectStatement != "")
                {
                    using (SqlCommand myCommand = new SqlCommand(selectStatement, con, tran))
                    {
                        SqlDataAdapter sqlAdapter = new SqlDataAdapter(myCommand);

                        using (DataTable dtResult = new DataTable())
                        {
                            sqlAdapter.Fill(dtResult);

                            if (dtResult.Rows.Count > 0)
                            {
                                string CancelledDateAD = string.Empty;
                                string CancelledDateBS = string.Empty;
                                string FiscalYearId = string.Empty;
                                string FiscalYearName = string.Empty;
                                string MonthId = string.Empty;
                                string MonthSN = string.Empty;
                                string MonthName = string.Empty;
                                string CustomerCode = string.Empty;
                                string CustomerName = string.Empty;
                                string ReceiptNumber = string.Empty;
                                string TotalAmount = string.Empty;
                                string CancelRemarks = string.Empty;
                                string CancelledByUser = string.Empty;

                                // Each row is inserted before the next one is read, and the first
                                // failing insert ends the whole handler.
                                for (int i = 0; i < dtResult.Rows.Count; i++)
                                {
                                    //Insert each record to temporary table

                                    CancelledDateAD = Convert.ToString(dtResult.Rows[i]["CancelledDateAD"]);
                                    CancelledDateBS = Convert.ToString(dtResult.Rows[i]["CancelledDateBS"]);
                                    FiscalYearId = Convert.ToString(dtResult.Rows[i]["FiscalYearId"]);
                                    FiscalYearName = Convert.ToString(dtResult.Rows[i]["FiscalYearName"]);
                                    CustomerCode = Convert.ToString(dtResult.Rows[i]["CustomerCode"]);
                                    CustomerName = Convert.ToString(dtResult.Rows[i]["CustomerName"]);
                                    
                                    ReceiptNumber = Convert.ToString(dtResult.Rows[i]["ReceiptNumber"]);
                                    CancelledByUser = Convert.ToString(dtResult.Rows[i]["CancelledByUser"]);
                                    CancelRemarks = Convert.ToString(dtResult.Rows[i]["CancelRemarks"]);
                                    // TotalAmount comes from ReceivedAmount for receipts, but from
                                    // PaidAmount for additional receipts below.
                                    TotalAmount = Convert.ToString(dtResult.Rows[i]["ReceivedAmount"]);

                                    // The month columns get the fixed values "0", "0" and an empty
                                    // name; no month is read from the view.
                                    MonthId = "0";
                                    MonthSN = "0";
                                    MonthName = "";
                                    
                                    // Every row is tagged with the session user id and the logged
                                    // user's name.
                                    if (InsertIntoCancelledReceiptTempTable(con, tran, LoggedUserIdHiddenField.Value.ToString(), CancelledDateAD,
                                                            CancelledDateBS, FiscalYearId, FiscalYearName, 
                                                            MonthId, MonthSN, MonthName, CustomerCode, CustomerName, ReceiptNumber,
                                                            TotalAmount, CancelRemarks, CancelledByUser, loggedUserName) == false)
                                    {
                                        // The helper has already shown the SQL error number and
                                        // message; this adds the general error message before the
                                        // rollback.
                                        MessageBoxClass.ShowErrorMessage(
                                            "माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", 
                                            true, 
                                            "NP");

                                        // Rolls back all rows inserted so far and returns without
                                        // redirecting, so no report is shown.
                                        tran.Rollback();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                //AdditionalReceipt
                if (selectStatementADC != "")
                {
                    using (SqlCommand myCommand = new SqlCommand(selectStatementADC, con, tran))
                    {
                        SqlDataAdapter sqlAdapter = new SqlDataAdapter(myCommand);

                        using (DataTable dtResult = new DataTable())
                        {
                            sqlAdapter.Fill(dtResult);

                            if (dtResult.Rows.Count > 0)
                            {
                                string CancelledDateAD = string.Empty;
                                string CancelledDateBS = string.Empty;
                                string FiscalYearId = string.Empty;
                                string FiscalYearName = string.Empty;
                                string MonthId = string.Empty;
                                string MonthSN = string.Empty;
                                string MonthName = string.Empty;
                                string CustomerCode = string.Empty;
                                string CustomerName = string.Empty;
                                string ReceiptNumber = string.Empty;
                                string TotalAmount = string.Empty;
                                string CancelRemarks = string.Empty;
                                string CancelledByUser = string.Empty;

                                for (int i = 0; i < dtResult.Rows.Count; i++)
                                {
                                    //Insert each record to temporary table

                                    CancelledDateAD = Convert.ToString(dtResult.Rows[i]["CancelledDateAD"]);
                                    CancelledDateBS = Convert.ToString(dtResult.Rows[i]["CancelledDateBS"]);
                                    FiscalYearId = Convert.ToString(dtResult.Rows[i]["FiscalYearId"]);
                                    FiscalYearName = Convert.ToString(dtResult.Rows[i]["FiscalYearName"]);
                                    
                                    // No customer code is read from the additional-receipt view; a
                                    // fixed "-" fills that column.
                                    CustomerCode = "-";
                                    CustomerName = Convert.ToString(dtResult.Rows[i]["CustomerName"]);
                                    
                                    ReceiptNumber = Convert.ToString(dtResult.Rows[i]["ReceiptNumber"]);
                                    CancelledByUser = Convert.ToString(dtResult.Rows[i]["CancelledByUser"]);
                                    CancelRemarks = Convert.ToString(dtResult.Rows[i]["CancelRemarks"]);
                                    // PaidAmount from the additional-receipt view fills the same
                                    // TotalAmount column that ReceivedAmount fills for receipts.
                                    TotalAmount = Convert.ToString(dtResult.Rows[i]["PaidAmount"]);

                                    MonthId = "0";
                                    MonthSN = "0";
                                    MonthName = "";
                                    
                                    if(InsertIntoCancelledReceiptTempTable(con, tran, LoggedUserIdHiddenField.Value.ToString(), CancelledDateAD,
                                                            CancelledDateBS, FiscalYearId, FiscalYearName, 
                                                            MonthId, MonthSN, MonthName, CustomerCode, CustomerName, ReceiptNumber,
                                                            TotalAmount, CancelRemarks, CancelledByUser, loggedUserName) == false)
                                    {
                                        MessageBoxClass.ShowErrorMessage(
                                            "माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन",
                                            true,
                                            "NP");

                                        tran.Rollback();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached only when every row from both views was inserted. Empty results still
                // commit and lead to an empty report.
                tran.Commit();

                //Close Connections
                con.Close();
                con.Dispose();
            }

            // FormatedDate builds the DF and DT display strings from the same month, day and year
            // fields in that order. These are not the English dates the queries used.
            string DateFrom = FormProcessingClass.FormatedDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            string DateTo = FormProcessingClass.FormatedDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            // ReportType=1 makes Page_Load on the redirected request bind and show the report.
            Response.Redirect(string.Format("~/Sites/Billing/Reports/CancelledReceiptsReport.aspx?ReportType={0}&DF={1}&DT={2}", 1, DateFrom, DateTo));
        }

        /// <summary>
        /// Inserts one row into TempCancelledReceiptReport on the caller's connection and
        /// transaction, so the caller decides whether it is committed. It returns true on success.
        /// On a SqlException it shows the error and returns false without rolling back, which is
        /// left to the caller.
        /// </summary>
        private bool InsertIntoCancelledReceiptTempTable(SqlConnection con, SqlTransaction tran, string userSessionId, string cancelledDateAD,
                                                            string cancelledDateBS, string fiscalYearId, string fiscalYearName,
                                                            string monthId, string monthSN, string monthName, string customerCode, string customerName,
                                                            string receiptNumber, string totalAmount, string cancelRemarks,
                                                            string cancelledByUser, string reportPreparedBy)
        {
            // string.Format has no arguments here, so the text is used as written; every value
            // goes in through the parameters below.
            string sqlExpression = string.Format(
                                    @"INSERT INTO TempCancelledReceiptReport(UserSessionId, CancelledDateAD, CancelledDateBS, 
                                FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, CustomerCode, CustomerName,
                                ReceiptNumber, TotalAmount, CancelRemarks, CancelledByUser, ReportPreparedBy)
                            SELECT @UserSessionId, @CancelledDateAD, @CancelledDateBS, 
                                @FiscalYearId, @FiscalYearName, @MonthId, @MonthSN, @MonthName, @CustomerCode, @CustomerName,
                                @ReceiptNumber, @TotalAmount, @CancelRemarks, @CancelledByUser, @ReportPreparedBy;");
            
            using (SqlCommand myCommand = new SqlCommand(sqlExpression, con, tran))
            {
                myCommand.Parameters.AddWithValue("@UserSessionId", userSessionId);
                // cancelledDateAD is the only value converted here, parsed back to a DateTime. A
                // FormatException from this parse is not caught by the SqlException handler below,
                // so it reaches the caller.
                myCommand.Parameters.AddWithValue("@CancelledDateAD", Convert.ToDateTime(cancelledDateAD));
                myCommand.Parameters.AddWithValue("@CancelledDateBS", cancelledDateBS);

                myCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                myCommand.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                myCommand.Parameters.AddWithValue("@MonthId", monthId);
                myCommand.Parameters.AddWithValue("@MonthSN", monthSN);
                myCommand.Parameters.AddWithValue("@MonthName", monthName);
                myCommand.Parameters.AddWithValue("@CustomerCode", customerCode);
                myCommand.Parameters.AddWithValue("@CustomerName", customerName);
                myCommand.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                // Like the other values, TotalAmount is passed as a string; any conversion to the
                // column's type happens on the server.
                myCommand.Parameters.AddWithValue("@TotalAmount", totalAmount);
                myCommand.Parameters.AddWithValue("@CancelRemarks", cancelRemarks);
                myCommand.Parameters.AddWithValue("@CancelledByUser", cancelledByUser);
                myCommand.Parameters.AddWithValue("@ReportPreparedBy", reportPreparedBy);

                try
                {
                    myCommand.ExecuteNonQuery();

                    return true;
                }
                catch (SqlException sqlEx)
                {
                    // The message text is the SQL error number, then " ~ ", then the error
                    // message.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");

                    return false;
                }
            }
        }

        /// <summary>
        /// Fills the From and To date fields with the same BS date. The converted string is split
        /// on '/' into at most three parts, read as year, month and day. With fewer than three
        /// parts the indexing throws IndexOutOfRangeException, and with more, the rest stays in the
        /// day part.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] currentNepaliDate = new string[3];

            string nepalDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            currentNepaliDate = nepalDate.Split(new char[] { '/' }, 3);

            NepaliDateBSYearFrom.Text = currentNepaliDate[0];
            NepaliDateBSMonthFrom.Text = currentNepaliDate[1];
            NepaliDateBSDateFrom.Text = currentNepaliDate[2];

            NepaliDateBSYearTo.Text = currentNepaliDate[0];
            NepaliDateBSMonthTo.Text = currentNepaliDate[1];
            NepaliDateBSDateTo.Text = currentNepaliDate[2];
        }
    }
}
