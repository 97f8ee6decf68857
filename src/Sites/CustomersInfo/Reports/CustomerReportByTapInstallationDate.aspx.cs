/*
 * Produces a report of customers whose tap installation date falls in a Nepali-calendar date
 * range, staging the rows in TempCustomersListByTapInstallationDate keyed by the logged user's id.
 * Page_Load fills both date ranges with the server's current date. When ReportType is in the query
 * string, it points SqlDataSource2 at that user's staged rows and chooses the layout from DWR.
 * ShowReportButton_Click clears the user's staged rows, converts the dates and queries
 * CustomerInfoView with optional meter-reader and ward, area or tole filters; it inserts each
 * result in one transaction, commits and redirects back here. MeterReadersComboBox_Select supplies
 * the serial-number range the button filters on, and ReportTypeComboBox_Select decides which
 * location filter applies.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByTapInstallationDate : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The default dates come from the server's clock via
                // DataExtractionClass.GetServerDate rather than from the browser.
                DateTime serverDateAndtime = DataExtractionClass.GetServerDate();

                // This id is both the UserSessionId the button writes into the temp table and the
                // key Page_Load selects by, so the two sides meet on the same session value.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                LoadCurrentNepaliDate(serverDateAndtime.Date);

                string reportType = Context.Request.QueryString["ReportType"];
                string dwrStr = Context.Request.QueryString["DWR"];

                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // Reads back only the rows staged for this user by ShowReportButton_Click; if
                    // none were staged, the report renders empty.
                    SqlDataSource2.SelectCommand = string.Format("SELECT * FROM TempCustomersListByTapInstallationDate \r\n                                                                    WHERE UserSessionId='{0}';",
                                                    LoggedUserIdHiddenField.Value.ToString());

                    // DWR "1" comes from a checked DatewiseReportCheckBox and selects
                    // TapInstallationDateWiseReport2.rdlc; any other value uses
                    // TapInstallationDateWiseReport.rdlc.
                    if (dwrStr == "1")
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapInstallationDateWiseReport2.rdlc";
                    }
                    else
                    {
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapInstallationDateWiseReport.rdlc";
                    }

                    ReportViewer1.Visible = true;
                }
            }
        }
        /// <summary>
        /// Values 1, 2 and 3 choose ward number, area number or tole name as the location filter.
        /// The matching combo is shown and the other two hidden, and the labels change. The
        /// show-all box is unchecked and enabled, so a new choice starts filtered. An empty
        /// selection only shows a warning.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, "ReportTypeComboBox");
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                WardCF.FieldLabel = "वडा नं.";
                WardNumberComboBox.Hidden = false;
                AreaNumberComboBox.Hidden = true;
                ToleNameComboBox.Hidden = true;

                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण वडाको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                WardCF.FieldLabel = "ईकाइ नं.";
                WardNumberComboBox.Hidden = true;
                AreaNumberComboBox.Hidden = false;
                ToleNameComboBox.Hidden = true;

                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण ईकाइको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                WardCF.FieldLabel = "टोलको नाम";
                WardNumberComboBox.Hidden = true;
                AreaNumberComboBox.Hidden = true;
                ToleNameComboBox.Hidden = false;

                ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण टोलको रिपोर्ट";
                ShowAllWardCheckBox.Checked = false;
                ShowAllWardCheckBox.Disabled = false;

                // Tole names are loaded on demand, distinct and sorted, before ToleStore is
                // rebound.
                ToleSqlDataSource.SelectCommand = "SELECT DISTINCT ToleName FROM CustomersInfo ORDER BY ToleName;";
                ToleStore.DataBind();
            }
        }
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            DateTime tapInstallDateAD;

            string connectionStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // Runs before the checks below, so a request that then fails a check also leaves this
            // user with no staged rows.
            DatabaseOperationClass.ClearTempTable("TempCustomersListByTapInstallationDate", LoggedUserIdHiddenField.Value.ToString());

            // A meter reader is required unless ShowAllCheckBox is checked; that reader's SN
            // range, stored by MeterReadersComboBox_Select, then limits the query.
            if (!ShowAllCheckBox.Checked)
            {
                if (MeterReadersComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowMeterReaderEmptyMessage("MeterReadersComboBox");
                    return;
                }
            }

            string datewiseReportStr;

            if (DatewiseReportCheckBox.Checked)
            {
                datewiseReportStr = "1";
            }
            else
            {
                datewiseReportStr = "0";
            }

            // ConvertToEnglishDate takes month, day and year in that order, and an empty result is
            // treated as an invalid date.
            string nepaliDateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            if (nepaliDateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            string nepaliDateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            if (nepaliDateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            // The select and all inserts share one connection and transaction. Either every row
            // staged by this run is committed or, on an insert error, none is.
            using (SqlConnection connectionSql = new SqlConnection(connectionStr))
            {
                connectionSql.Open();

                using (SqlTransaction transactionSql = connectionSql.BeginTransaction())
                {
                    string queryStr;

                    if (ShowAllCheckBox.Checked)
                    {
                        // The AD dates are formatted into the SQL text and converted with
                        // CONVERT(date, ...). BETWEEN includes both ends, so a From and To on the
                        // same day return that day's installations. Rows with TapStatusId 6 or 7
                        // are left out.
                        queryStr = string.Format("SELECT TapInstallationDateAD, TapInstallationDateBS, CustomerCode, CustomerName,  \r\n                                                Address, MobileNumber, MeterReadingSN\r\n                                            FROM CustomerInfoView \r\n                                            WHERE TapInstallationDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}') AND \r\n                                                TapStatusId NOT IN (6, 7) ",
                            Convert.ToDateTime(nepaliDateFrom), Convert.ToDateTime(nepaliDateTo));
                    }
                    else
                    {
                        // The per-reader variant adds MeterReadingSN BETWEEN @SNFrom AND @SNTo. A
                        // range of 101 to 250 keeps serials 101 through 250, and the "0" to "0"
                        // stored for a reader without a range keeps only serial 0.
                        queryStr = string.Format("SELECT TapInstallationDateAD, TapInstallationDateBS, CustomerCode, CustomerName,  \r\n                                                Address, MobileNumber, MeterReadingSN\r\n                                            FROM CustomerInfoView \r\n                                            WHERE TapInstallationDateAD BETWEEN CONVERT(date, '{0}') AND CONVERT(date, '{1}') AND \r\n                                                MeterReadingSN BETWEEN @SNFrom AND @SNTo AND TapStatusId NOT IN (6, 7) ",
                            Convert.ToDateTime(nepaliDateFrom), Convert.ToDateTime(nepaliDateTo));
                    }

                    // The location filter is appended only when ShowAllWardCheckBox is unchecked
                    // and report type 1, 2 or 3 is selected; with no type selected, nothing is
                    // appended.
                    if (!ShowAllWardCheckBox.Checked)
                    {
                        if (ReportTypeComboBox.SelectedItem.Value == "1")
                        {
                            queryStr += " AND WardNumber = @WardNumber";
                        }
                        else if (ReportTypeComboBox.SelectedItem.Value == "2")
                        {
                            queryStr += " AND AreaNumber = @AreaNumber";
                        }
                        else if (ReportTypeComboBox.SelectedItem.Value == "3")
                        {
                            queryStr += " AND ToleName = @ToleName";
                        }
                    }

                    using (SqlCommand retrieveCustomerInfoSql = new SqlCommand(queryStr, connectionSql, transactionSql))
                    {
                        // Parameters are added under the same conditions that appended their
                        // placeholders, so every name in queryStr gets a value and none is extra.
                        if (!ShowAllCheckBox.Checked)
                        {
                            retrieveCustomerInfoSql.Parameters.AddWithValue("@SNFrom", SNFromHiddenField.Value.ToString());
                            retrieveCustomerInfoSql.Parameters.AddWithValue("@SNTo", SNToHiddenField.Value.ToString());
                        }

                        if (!ShowAllWardCheckBox.Checked)
                        {
                            if (ReportTypeComboBox.SelectedItem.Value == "1")
                            {
                                // A missing selected value is sent as DBNull so the parameter
                                // still has a value.
                                retrieveCustomerInfoSql.Parameters.AddWithValue("@WardNumber", (object)WardNumberComboBox.SelectedItem.Value ?? DBNull.Value);
                            }
                            else if (ReportTypeComboBox.SelectedItem.Value == "2")
                            {
                                retrieveCustomerInfoSql.Parameters.AddWithValue("@AreaNumber", (object)AreaNumberComboBox.SelectedItem.Value ?? DBNull.Value);
                            }
                            else if (ReportTypeComboBox.SelectedItem.Value == "3")
                            {
                                // Tole filtering matches on the displayed text, which is the
                                // ToleName column the tole query loads.
                                retrieveCustomerInfoSql.Parameters.AddWithValue("@ToleName", (object)ToleNameComboBox.SelectedItem.Text ?? DBNull.Value);
                            }
                        }

                        using (SqlDataAdapter customerDataAdapter = new SqlDataAdapter(retrieveCustomerInfoSql))
                        {
                            using (DataTable customerInfoDataTable = new DataTable())
                            {
                                customerDataAdapter.Fill(customerInfoDataTable);

                                if (customerInfoDataTable.Rows.Count > 0)
                                {
                                    // Each result row is copied into the temp table, with the
                                    // meter reader's name looked up by its serial number, one
                                    // lookup per row.
                                    for (int i = 0; i < customerInfoDataTable.Rows.Count; i++)
                                    {
                                        tapInstallDateAD = Convert.ToDateTime(customerInfoDataTable.Rows[i]["TapInstallationDateAD"]);
                                        string tapInstallDateBS = Convert.ToString(customerInfoDataTable.Rows[i]["TapInstallationDateBS"]);
                                        string customerCode = Convert.ToString(customerInfoDataTable.Rows[i]["CustomerCode"]);
                                        string customerNameStr = Convert.ToString(customerInfoDataTable.Rows[i]["CustomerName"]);
                                        string customerAddress = Convert.ToString(customerInfoDataTable.Rows[i]["Address"]);
                                        string mobileNumberStr = Convert.ToString(customerInfoDataTable.Rows[i]["MobileNumber"]);
                                        string meterSNStr = Convert.ToString(customerInfoDataTable.Rows[i]["MeterReadingSN"]);
                                        string meterReaderNameStr = DataExtractionClass.GetMeterReaderName(meterSNStr);

                                        queryStr = "INSERT INTO TempCustomersListByTapInstallationDate(TempId, UserSessionId, TapInstallationDateAD, \r\n                                                        TapInstallationDateBS, CustomerCode, CustomerName, CustomerAddress, \r\n                                                        MobileNumber, MeterReadingSN, MeterReaderName) \r\n                                                SELECT @TempId, @UserSessionId, @TapInstallationDateAD, \r\n                                                        @TapInstallationDateBS, @CustomerCode, @CustomerName, @CustomerAddress, \r\n                                                        @MobileNumber, @MeterReadingSN, @MeterReaderName;";

                                        using (SqlCommand insertIntoTempTableSql = new SqlCommand(queryStr, connectionSql, transactionSql))
                                        {
                                            // TempId numbers the rows of this run from 1, so three
                                            // results get 1, 2 and 3.
                                            insertIntoTempTableSql.Parameters.AddWithValue("@TempId", (i + 1));
                                            insertIntoTempTableSql.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                            insertIntoTempTableSql.Parameters.AddWithValue("@TapInstallationDateAD", Convert.ToDateTime(tapInstallDateAD));
                                            insertIntoTempTableSql.Parameters.AddWithValue("@TapInstallationDateBS", tapInstallDateBS);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@CustomerCode", customerCode);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@CustomerName", customerNameStr);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@CustomerAddress", customerAddress);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@MobileNumber", mobileNumberStr);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@MeterReadingSN", meterSNStr);
                                            insertIntoTempTableSql.Parameters.AddWithValue("@MeterReaderName", meterReaderNameStr);

                                            try
                                            {
                                                insertIntoTempTableSql.ExecuteNonQuery();
                                            }
                                            catch (SqlException sqlErrors)
                                            {
                                                // On an insert error, the error number and message
                                                // are shown and the whole transaction is rolled
                                                // back, so no partial set stays staged. The method
                                                // then returns without redirecting.
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlErrors.Number.ToString(), sqlErrors.Message), false, "");
                                                transactionSql.Rollback();

                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Commit also runs when the query found no rows, so the redirect still happens
                    // and the report shows an empty list.
                    transactionSql.Commit();

                    connectionSql.Close();
                    connectionSql.Dispose();

                    // Commit and close come first because Response.Redirect ends the response.
                    // ReportType is always 1 here, and DWR carries the date-wise choice to
                    // Page_Load.
                    Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/CustomerReportByTapInstallationDate.aspx?ReportType={0}&DWR={1}",
                        1, datewiseReportStr));
                }
            }
        }
        protected void MeterReadersComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (MeterReadersComboBox.SelectedItem.Text == "")
            {
                return;
            }

            string sqlQueryStr = "SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";

            using (SqlCommand commandSql = new SqlCommand(sqlQueryStr))
            {
                commandSql.Parameters.AddWithValue("@MeterReaderUserId", MeterReadersComboBox.SelectedItem.Value);

                using (DataTable meterReadingRangeDataTable = DatabaseOperationClass.GetDataTable(commandSql))
                {
                    if (meterReadingRangeDataTable.Rows.Count > 0)
                    {
                        SNFromHiddenField.Value = Convert.ToString(meterReadingRangeDataTable.Rows[0]["SNFrom"]);
                        SNToHiddenField.Value = Convert.ToString(meterReadingRangeDataTable.Rows[0]["SNTo"]);
                    }
                    else
                    {
                        SNFromHiddenField.Value = "0";
                        SNToHiddenField.Value = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Checking clears and disables the reader combo, and ShowReportButton_Click then skips
        /// both the reader check and the SN range filter.
        /// </summary>
        protected void ShowAllCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAllCheckBox.Checked)
            {
                MeterReadersComboBox.Clear();
                MeterReadersComboBox.Disabled = true;
            }
            else
            {
                MeterReadersComboBox.Disabled = false;
            }
        }
        /// <summary>
        /// Checking disables and clears all three location combos, hidden or not. Unchecking
        /// enables all three, while which one is visible still follows ReportTypeComboBox_Select.
        /// </summary>
        protected void ShowAllWardCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAllWardCheckBox.Checked)
            {
                WardNumberComboBox.Disabled = true;
                WardNumberComboBox.Clear();

                AreaNumberComboBox.Disabled = true;
                AreaNumberComboBox.Clear();

                ToleNameComboBox.Disabled = true;
                ToleNameComboBox.Clear();
            }
            else
            {
                WardNumberComboBox.Disabled = false;
                AreaNumberComboBox.Disabled = false;
                ToleNameComboBox.Disabled = false;
            }
        }
        /// <summary>
        /// Fills the From and To date fields with the same Nepali date, so the default range covers
        /// only the day passed in.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] currentNepaliDateSplitArray = new string[3];

            string currentNepaliDateStr = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // Expects the converted date as year/month/day: index 0 goes to the year fields, 1 to
            // month and 2 to day. The limit of 3 keeps any further slashes in the day part.
            currentNepaliDateSplitArray = currentNepaliDateStr.Split(new[] { "/" }, 3, StringSplitOptions.None);

            NepaliDateBSYearFrom.Text = currentNepaliDateSplitArray[0];
            NepaliDateBSMonthFrom.Text = currentNepaliDateSplitArray[1];
            NepaliDateBSDateFrom.Text = currentNepaliDateSplitArray[2];

            NepaliDateBSYearTo.Text = currentNepaliDateSplitArray[0];
            NepaliDateBSMonthTo.Text = currentNepaliDateSplitArray[1];
            NepaliDateBSDateTo.Text = currentNepaliDateSplitArray[2];
        }
    }
}
