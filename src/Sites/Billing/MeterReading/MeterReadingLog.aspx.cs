/* Purpose: To get complete entry of meter reading log from mobile */

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using System;
using System.Data.SqlClient;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingLog : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime serverDate = DataExtractionClass.GetServerDate();

                LoadCurrentNepaliDate(serverDate.Date);

                // The value of RT is never read. Only whether the key exists matters, so a plain
                // visit shows just the date fields, while the redirect from ShowReportButton_Click
                // shows the report.
                string reportType = this.Context.Request.QueryString["RT"];
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    ReportViewer1.Visible = true;
                    // The report reads TempMeterReadingLogs, which ShowReportButton_Click refilled
                    // just before the redirect. That is why this query has no date filter: the
                    // table holds only the last requested range.
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/MeterReadingLogs.rdlc";

                    // Rows with the same reader and day collapse into one. The earliest CheckOut
                    // and the latest CheckIn are cut to "HH:mm" by style 108 and varchar(5), and
                    // the customer numbers are summed.
                    SqlDataSource1.SelectCommand = $@"SELECT MeterReaderId, MeterReaderName, ReadingDateAD, ReadingDateBS, 
                                                    CONVERT(varchar(5),CAST(MIN(CheckOut) AS Time),108) AS CheckOut, 
                                                    CONVERT(varchar(5),CAST(MAX(CheckIn) AS Time),108) AS CheckIn,
                                                    SUM(CheckOutCustomerNumber) AS CheckOutCustomerNumber,
	                                                SUM(CheckInCustomerNumber) AS CheckInCustomerNumber    
                                                FROM TempMeterReadingLogs                                                
                                                GROUP BY MeterReaderId, MeterReaderName, ReadingDateAD, ReadingDateBS
                                                ORDER BY ReadingDateAD;";
                }
            }
        }

        /// <summary>
        /// Checks both Bikram Sambat date triples and converts them to AD dates. It then rebuilds
        /// TempMeterReadingLogs for that range and redirects with RT, so Page_Load binds the report
        /// on the next request.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string dateFromAD, dateToAD;
            string sqlText = string.Empty;

            // If any part of the From date is empty, a warning is shown and the method stops. The
            // To date is checked the same way further down.
            if (NepaliDateBSYearFrom.Text == "" || NepaliDateBSMonthFrom.Text == "" || NepaliDateBSDateFrom.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("तपाईले हाल्नु भएको मिति मिलेन ।", false, "");
                return;
            }
            dateFromAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            // ConvertToEnglishDate returns an empty string when it cannot convert the date, and
            // the message is then tied to the day field of that range.
            if (dateFromAD == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }
            var dateFrom = Convert.ToDateTime(dateFromAD);
            if (NepaliDateBSYearTo.Text == "" || NepaliDateBSMonthTo.Text == "" || NepaliDateBSDateTo.Text == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("तपाईले हाल्नु भएको मिति मिलेन ।", false, "");
                return;
            }
            dateToAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            if (dateToAD == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }
            var dateTo = Convert.ToDateTime(dateToAD);

            // Empties the whole table, not just rows for this user or range. It runs as its own
            // statement, separate from the insert below, so if the insert fails the table is left
            // empty.
            sqlText = "DELETE FROM TempMeterReadingLogs;";

            DataExtractionClass.ExecuteQuery(sqlText);

            // Builds one row per reader and day. The first LogTime becomes CheckOut and the last
            // becomes CheckIn, whatever their mode. Mode '2' rows feed CheckOutCustomerNumber and
            // mode '1' rows feed CheckInCustomerNumber; a day with no row of a mode gets NULL,
            // because the CASE has no ELSE. Example: logs at 08:15 (mode 2, 40) and 16:30 (mode 1,
            // 35) give CheckOut 08:15, CheckIn 16:30, 40 and 35.
            sqlText = $@"INSERT INTO TempMeterReadingLogs(MeterReaderId, MeterReaderName, ReadingDateAD, ReadingDateBS, 
                                    CheckOut, CheckIn, CheckOutCustomerNumber, CheckInCustomerNumber)
                                    SELECT MeterReaderId, FullName, ReadingDateAD, ReadingDateBS,
                                        CONVERT(varchar(5),CAST(MIN(LogTime) AS Time),108) AS CheckOut, 
                                        CONVERT(varchar(5),CAST(MAX(LogTime) AS Time),108) AS CheckIn,
                                        MAX(CASE WHEN LogMode='2' THEN ISNULL(CustomerNumber,0) END) CheckOutCustomerNumber,
                                        MAX(CASE WHEN LogMode='1' THEN ISNULL(CustomerNumber,0) END) CheckInCustomerNumber 
                                    FROM MeterReadingLogsView
                                    WHERE ReadingDateAD BETWEEN @DateFrom AND @DateTo
                                    GROUP BY MeterReaderId, FullName, ReadingDateAD, ReadingDateBS";

            // BETWEEN includes both ends. A From date later than the To date matches no rows, and
            // the report comes out empty.
            using (SqlCommand insCmd = new SqlCommand(sqlText))
            {
                insCmd.Parameters.AddWithValue("@DateFrom", dateFrom);
                insCmd.Parameters.AddWithValue("@DateTo", dateTo);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(insCmd);
                }
                catch (SqlException eX)
                {
                    // On a SQL error the method returns before the redirect, so the page stays on
                    // the date form.
                    ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage(eX.Message, false, "NP");
                    return;
                }
            }

            // The interpolation always produces RT=1.
            Response.Redirect($"~/Sites/Billing/MeterReading/MeterReadingLog.aspx?RT={1}");
        }

        /// <summary>
        /// Expects ConvertToNepaliDate to return "year/month/day" separated by '/'. Each part is
        /// written to both the From and To fields, so the default range is that single day.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] split = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            split = nepaliDate.Split(new char[] { '/' }, 3);
            NepaliDateBSYearFrom.Text = split[0];
            NepaliDateBSMonthFrom.Text = split[1];
            NepaliDateBSDateFrom.Text = split[2];
            NepaliDateBSYearTo.Text = split[0];
            NepaliDateBSMonthTo.Text = split[1];
            NepaliDateBSDateTo.Text = split[2];
        }
    }
}
