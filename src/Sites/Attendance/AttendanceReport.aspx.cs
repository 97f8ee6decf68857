/*
 * Builds a staff attendance report for a date range that the user picks in Nepali (BS) calendar
 * fields. The button handler converts both BS dates to AD dates and redirects back to this page
 * with RT, DF and DT in the query string. On that plain GET, Page_Load clears the user's rows in
 * TempAttendanceReports and refills them with per-staff attendance and leave rows, holiday rows
 * and one row per calendar day. It then points the ReportViewer at an RDLC file fed by
 * SqlDataSource1. Every temp row is keyed by Session["UserId"], so the clear, the inserts and the
 * final select must all use that same value.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Attendance
{
    public partial class AttendanceReport : BasePageClass
    {
        /// <summary>
        /// The date fields are prefilled on every first load, with or without a report. The report
        /// is built only on a non-postback request that carries RT, which is normally the GET that
        /// follows the redirect.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The date comes from GetServerDate rather than the local clock, and .Date drops
                // the time part before the BS conversion fills both From and To fields.
                DateTime serverDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(serverDate.Date);

                string reportType = Context.Request.QueryString["RT"];

                // Without RT the page is only the date form: the viewer is hidden and nothing is
                // queried. Any non-null RT value, not just 1, starts the build.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                    return;
                }

                // DF and DT hold the DateTime.ToString text that ShowReportButton_Click
                // URL-encoded. QueryString returns them decoded, and they are passed on as strings
                // to both SQL parameters and string-built queries.
                string dateFrom = Context.Request.QueryString["DF"];
                string dateTo = Context.Request.QueryString["DT"];


                // Clearing first keeps rows from this user's earlier runs out of the new report.
                // The three inserts below only add rows.
                DatabaseOperationClass.ClearTempTable("TempAttendanceReports", Session["UserId"].ToString());
                PrepareStaffsReport(dateFrom, dateTo);
                InsertHolidays(dateFrom, dateTo);
                InsertDays(dateFrom, dateTo);

              
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Attendance/StaffAttendance.rdlc";
                // Style 108 gives hh:mi:ss, and VARCHAR(5) keeps the first five characters, so
                // 09:05:33 becomes "09:05". ORDER BY IsHoliday DESC lists holiday rows (IsHoliday
                // 1) ahead of all others, whatever order they were inserted in.
                SqlDataSource1.SelectCommand = @"SELECT TempId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS,
                                                    CONVERT(VARCHAR(5),CheckIn,108) AS CheckIn,
                                                    CONVERT(VARCHAR(5),CheckOut,108) AS CheckOut, Remarks, IsHoliday, 
                                                    DayName, LeaveName 
                                                FROM TempAttendanceReports
                                                WHERE UserSessionId=@UserSessionId
                                                ORDER BY IsHoliday DESC;";
                // This value matches the UserSessionId written by every insert above, so the
                // report shows only this user's rows.
                SqlDataSource1.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());
               
                          
            }
            
        }



        /// <summary>
        /// Validates both BS dates and, if they are valid, hands them to Page_Load through a
        /// redirect. A blank field gives a generic warning, and a date that ConvertToEnglishDate
        /// rejects flags that specific field. Each failure returns without redirecting.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string dateFrom, dateTo;
            string dateString = string.Empty;
            string[] arrayNepaliDate = new string[3];

            // check if date is filled
            if (NepaliDateBSYearFrom.Text == "" || NepaliDateBSMonthFrom.Text == "" || NepaliDateBSDateFrom.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("तपाईले हाल्नु भएको मिति मिलेन ।", false, "");
                return;
            }
            else
            {
                // The argument order is month, day, year, which differs from the year/month/day
                // layout of the fields.
                dateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
            
                if (dateFrom == "") // if date is not right
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }
                // Parsing gives a DateTime that is written back with ToString in the redirect. The
                // range is not compared here, so a To date earlier than the From date reaches the
                // SQL BETWEEN clauses, which then match no dates.
                DateTime validDfDate = Convert.ToDateTime(dateFrom);

                if (NepaliDateBSYearTo.Text == "" || NepaliDateBSMonthTo.Text == "" || NepaliDateBSDateTo.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("तपाईले हाल्नु भएको मिति मिलेन ।", false, "");
                    return;
                }
                else
                {
                    dateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                   
                    if (dateTo == "") // if date is not right
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                        return;
                    }
                    DateTime validDtDate = Convert.ToDateTime(dateTo);
                  
                    // RT is fixed at 1. The redirect turns the event into a fresh GET, so
                    // Page_Load's !IsPostBack branch runs the build.
                    Response.Redirect(String.Format("~/Sites/Attendance/AttendanceReport.aspx?RT={0}&&DF={1}&DT={2}", 1, HttpUtility.UrlEncode(validDfDate.ToString()), HttpUtility.UrlEncode(validDtDate.ToString())));
                }
            }
        }
        /// <summary>
        /// Fills both date ranges with the same BS date. The converted string is split on '/' into
        /// at most three parts, read as year, month and day. For example, "2080/05/12" gives year
        /// "2080", month "05" and day "12". A result with fewer than three parts would throw
        /// IndexOutOfRangeException on the indexing below.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] arrayNepaliDate = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            arrayNepaliDate = nepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSYearFrom.Text = arrayNepaliDate[0];
            NepaliDateBSMonthFrom.Text = arrayNepaliDate[1];
            NepaliDateBSDateFrom.Text = arrayNepaliDate[2];


            NepaliDateBSYearTo.Text = arrayNepaliDate[0];
            NepaliDateBSMonthTo.Text = arrayNepaliDate[1];
            NepaliDateBSDateTo.Text = arrayNepaliDate[2];
            

        }

        /// <summary>
        /// For each staff member the query returns, this writes grouped attendance rows for the
        /// range, a placeholder row in the "0" case, and then that staff member's leave rows.
        /// dateBS is the BS form of the start date and is used only for the placeholder.
        /// </summary>
        protected void PrepareStaffsReport(string dateFrom, string dateTo)
        {
            string strQuery, resultStatus;
            string staffId, staffName, staffNameEnglish;

            string dateBS = FormProcessingClass.ConvertToNepaliDate(Convert.ToDateTime(dateFrom));

            // Only staff with StatusId 1 are included.
            strQuery = @"SELECT * FROM StaffsInfo WHERE StatusId=1;";
            using (SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strQuery))
            {
                using (System.Data.DataTable dtStaffsList = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dtStaffsList.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtStaffsList.Rows.Count; i++)
                        {
                            staffId = dtStaffsList.Rows[i]["StaffId"].ToString();
                            staffName = dtStaffsList.Rows[i]["StaffName"].ToString();
                            staffNameEnglish = dtStaffsList.Rows[i]["StaffNameEnglish"].ToString();

                            // One row is written per staff, date and Remarks group. MIN and MAX
                            // over zero-padded 24-hour HH:mm strings order the same way as the
                            // times: 08:55 and 09:10 give CheckIn 08:55. The view's
                            // StaffNameEnglish goes into StaffName and its StaffName into
                            // StaffNameNepali. Values placed in literals have their single quotes
                            // doubled.
                            strQuery = string.Format(@"INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS, 
                                                        CheckIn, CheckOut, Remarks, DayName)
                                                    SELECT '{3}', StaffId, StaffNameEnglish, StaffName, LogDateAD, LogDateBS, 
                                                        MIN(CONVERT(VARCHAR(5),CheckIn,108)) AS CheckIn, 
                                                        MAX(CONVERT(VARCHAR(5),CheckOut,108)) AS CheckOut,  
                                                        Remarks, DATENAME(weekday, LogDateAD) as DayName
                                                    FROM AttendanceReportsView   
                                                    WHERE StaffId='{0}' AND LogDateAD BETWEEN '{1}' AND '{2}' 
                                                    GROUP BY StaffId, StaffName, StaffNameEnglish, LogDateAD, LogDateBS, Remarks
                                                    ORDER BY StaffId, LogDateAd;
                                                    SELECT SCOPE_IDENTITY();", staffId.Replace("'", "''"), (dateFrom ?? string.Empty).Replace("'", "''"), (dateTo ?? string.Empty).Replace("'", "''"), Session["UserId"].ToString().Replace("'", "''"));
                            resultStatus = DataExtractionClass.ExecuteQuery(strQuery);

                            // In this branch the staff member gets one row dated at the start of
                            // the range, with 00:00 times and empty remarks, so they still appear
                            // in the report.
                            if (resultStatus == "0")
                            {
                                strQuery = @"INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS, 
                                            CheckIn, CheckOut, Remarks, DayName)
                                        SELECT @UserSessionId, @StaffId, @StaffName, @StaffNameNepali, @LogDateAD, @LogDateBS, @CheckIn, @CheckOut, @Remarks, 
                                            DATENAME(weekday, @LogDateAD) as DayName;";

                                using (SqlCommand sqlCmd = new SqlCommand(strQuery))
                                {
                                    sqlCmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                    sqlCmd.Parameters.AddWithValue("@StaffId", staffId);
                                    // The names are swapped in the same way as in the grouped
                                    // insert: the StaffName column gets the English name.
                                    sqlCmd.Parameters.AddWithValue("@StaffNameNepali", staffName);
                                    sqlCmd.Parameters.AddWithValue("@StaffName", staffNameEnglish);
                                    sqlCmd.Parameters.AddWithValue("@LogDateAD", dateFrom);
                                    sqlCmd.Parameters.AddWithValue("@LogDateBS", dateBS);
                                    sqlCmd.Parameters.AddWithValue("@CheckIn", "00:00");
                                    sqlCmd.Parameters.AddWithValue("@CheckOut", "00:00");
                                    sqlCmd.Parameters.AddWithValue("@Remarks", "");
                                    try
                                    {
                                        DatabaseOperationClass.ExecuteNonQuery(sqlCmd);
                                    }
                                    catch (System.Data.SqlClient.SqlException)
                                    {
                                        // A SqlException here ends the whole method without a
                                        // message. The remaining staff in the loop and this staff
                                        // member's leave rows are not inserted. Page_Load still
                                        // continues with holidays and days.
                                        return;
                                    }

                                }
                            }

                            // Leave rows are added for each staff member in the loop, whether or
                            // not attendance rows were found. Here staffNameEnglish goes into the
                            // staffName parameter.
                            InsertLeaveRecords(dateFrom, dateTo, staffId, staffNameEnglish, staffName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per holiday in the range, with StaffId 0, empty names, the holiday name
        /// as Remarks and IsHoliday 1, which puts these rows first in the report. On a SqlException
        /// the error number and message are shown. The return ends only this method, so Page_Load
        /// still calls InsertDays.
        /// </summary>
        protected void InsertHolidays(string dateFrom, string dateTo)
        {
            string strQuery = @"INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS, CheckIn, CheckOut, 
                            Remarks, IsHoliday, DayName)
                                SELECT @UserSessionId, 0, '', '', DateAD, DateBS, '00:00', '00:00', HolidayName, 1,
                                 DATENAME(weekday, DateAD) as DayName
                            FROM HolidaySetups 
                            WHERE DateAD BETWEEN @DateADFrom AND @DateADTo;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                cmd.Parameters.AddWithValue("@DateADFrom", dateFrom);
                cmd.Parameters.AddWithValue("@DateADTo", dateTo);

                 
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the staff member's leave entries in the range, with Remarks set to '4', IsHoliday
        /// 0 and the LeaveName column carried through. The staffName parameter is written to
        /// StaffName and staffNameNepali to StaffNameNepali.
        /// </summary>
        protected void InsertLeaveRecords(string dateFrom, string dateTo, string staffId, string staffName, string staffNameNepali)
        {
            string strQuery = @"INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS, CheckIn, CheckOut, 
                            Remarks, IsHoliday, DayName, LeaveName)
                                SELECT @UserSessionId, @StaffId, @StaffName, @StaffNameNepali, DateAD, DateBS, '00:00', '00:00', '4', 0,
                                 DATENAME(weekday, DateAD) as DayName, LeaveName
                            FROM AttendanceLeaveRecords 
                            WHERE StaffId=@StaffId AND DateAD BETWEEN @DateADFrom AND @DateADTo;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@StaffId", staffId);
                cmd.Parameters.AddWithValue("@StaffName", staffName);
                cmd.Parameters.AddWithValue("@StaffNameNepali", staffNameNepali);
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                cmd.Parameters.AddWithValue("@DateADFrom", dateFrom);
                cmd.Parameters.AddWithValue("@DateADTo", dateTo);


                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Writes one row for each date in DateConversionView within the range, with StaffId 0,
        /// empty names and remarks, and IsHoliday 0. This gives the report an entry for each
        /// calendar day even when no staff row exists for it. A holiday date found in
        /// DateConversionView therefore has both this row and its IsHoliday 1 row.
        /// </summary>
        protected void InsertDays(string dateFrom, string dateTo)
        {
            string strQuery = @"INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, StaffNameNepali, LogDateAD, LogDateBS, CheckIn, CheckOut, 
                            Remarks, IsHoliday, DayName)
                                SELECT @UserSessionId, 0, '', '', English, NepaliDate, '00:00', '00:00', '', 0,
                                 DATENAME(weekday, English) as DayName
                            FROM DateConversionView 
                            WHERE English BETWEEN @DateADFrom AND @DateADTo;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                cmd.Parameters.AddWithValue("@DateADFrom", dateFrom);
                cmd.Parameters.AddWithValue("@DateADTo", dateTo);


                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    // The error is shown in the same number ~ message form used by the other
                    // inserts.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }
    }
}
