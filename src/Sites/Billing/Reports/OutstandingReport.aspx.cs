/*
 * Builds an outstanding-dues report for the logged-in user and lets them print due letters or send
 * SMS reminders from the same data. ShowReportButton_Click first clears this user's
 * TempOutstanding rows, then checks the filters and picks a customer query by report type. It then
 * calls InsertIntoTempTable, which works out each customer's total due from several sources and
 * inserts one row per customer in a single transaction. On success it redirects back to this page
 * with the filters in the query string, and Page_Load on that request points SqlDataSource2 at the
 * user's TempOutstanding rows and shows the report. ShowDueLetterButton_Click and
 * SendSMSButton_Click read the same rows by session UserId, so they only find data once a report
 * has been generated.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Configuration;
using System.Globalization;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class OutstandingReport : BasePageClass
    {
        /// <summary>
        /// Configures the report view from the query string that ShowReportButton_Click writes when
        /// it redirects; without that query string it only hides the report and disables the
        /// follow-up buttons.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect starts a fresh GET, so the report view set up below is built on
            // that request; later postbacks on the page skip this block.
            if (!IsPostBack) //for avoiding loading from function when refreshing WebForm
            {
                //get the query string for report type manipulation
                string reportType = Context.Request.QueryString["ReportType"];
                // AF, AT, LD and CT arrive as raw strings from the redirect URL and are passed on
                // unparsed, as data source parameters and as display text.
                string amountFrom = Context.Request.QueryString["AF"];
                string amountTo = Context.Request.QueryString["AT"];
                string lapsedDays = Context.Request.QueryString["LD"];
                string calcType = Context.Request.QueryString["CT"];
                // Session["UserId"] must be set; calling ToString on a missing session value
                // throws before any report setup happens.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();   //get user Id

                // A missing ReportType means the page was opened directly rather than through the
                // redirect, so no report has been generated in this flow yet.
                if (reportType == null)
                {
                    //instance that will arrive when report view load first time
                    ReportViewer1.Visible = false;
                    // Both buttons read TempOutstanding rows for this user, so they stay off until
                    // a report has been generated.
                    ShowDueLetterButton.Disabled = true;
                    SendSMSButton.Disabled = true;
                }
                else
                {
                    // Every branch below assigns this, so the select command is always set before
                    // the data source uses it.
                    string selectCommand;

                    //set the common parameters
                    SqlDataSource2.SelectParameters.Clear();
                    // Rows in TempOutstanding are tagged with the session's UserId when
                    // InsertIntoTempTable inserts them, so this parameter limits the report to
                    // this user's last run.
                    SqlDataSource2.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());
                    // AmountFrom and AmountTo feed an inclusive BETWEEN on DueAmount; with AF=100
                    // and AT=500, rows due 100 and 500 are both listed.
                    SqlDataSource2.SelectParameters.Add("AmountFrom", amountFrom);
                    SqlDataSource2.SelectParameters.Add("AmountTo", amountTo);

                    // In mode "2", InsertIntoTempTable fills MonthTo only for customers who had at
                    // least one unpaid meter-reading entry up to the chosen fiscal year, so the
                    // MonthTo <> '' test keeps just those customers; lapsed days are not filtered
                    // in this mode.
                    if (calcType == "2") //for fiscal year and month calculation
                    {
                        //formulate the select Command
                        selectCommand = @"SELECT * FROM TempOutstanding 
                                            WHERE UserSessionId=@UserSessionId AND MonthTo <> '' AND 
                                            DueAmount BETWEEN @AmountFrom AND @AmountTo 
                                        ORDER BY MeterReadingHouseSN;";

                    }
                    else //for calcType==1 OR same LapsedDays & Amount range instance
                    {
                        // ShowReportButton_Click always sends LD=0 in mode "2", and in mode "1" a
                        // typed 0 also lands here, meaning no lapsed-day limit.
                        if (lapsedDays == "0") //for all
                        {
                            //formulate the select Command
                            selectCommand = @"SELECT * FROM TempOutstanding 
                                            WHERE UserSessionId=@UserSessionId AND 
                                            DueAmount BETWEEN @AmountFrom AND @AmountTo 
                                        ORDER BY MeterReadingHouseSN;";
                        }
                        else
                        {
                            //formulate the select Command
                            selectCommand = @"SELECT * FROM TempOutstanding 
                                            WHERE UserSessionId=@UserSessionId AND LapsedDays >= @LapsedDays AND 
                                            DueAmount BETWEEN @AmountFrom AND @AmountTo 
                                        ORDER BY MeterReadingHouseSN;";
                            // The LapsedDays parameter is added only in this branch because only
                            // this command refers to @LapsedDays.
                            SqlDataSource2.SelectParameters.Add("LapsedDays", lapsedDays);
                        }

                    }
                    // The command text and the parameters added above must all be in place
                    // together, since the parameter names must match the placeholders of whichever
                    // command was chosen.
                    SqlDataSource2.SelectCommand = selectCommand;

                    //for due report
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/DueReport.rdlc";

                    //For displaying the report after proper args have been created
                    ReportViewer1.Visible = true;

                    //set display fields
                    LapsedDaysField.Text = lapsedDays;
                    // Putting the amounts back into the fields matters because
                    // ShowDueLetterButton_Click and SendSMSButton_Click read AmountFrom and
                    // AmountTo, so both then use the same range as the displayed report.
                    AmountFrom.Text = amountFrom;
                    AmountTo.Text = amountTo;

                    //set the button functionality
                    ShowDueLetterButton.Disabled = false;
                    // Enabled only once a report has been set up, since both buttons depend on the
                    // TempOutstanding rows just produced.
                    SendSMSButton.Disabled = false;

                    //set focus
                    LapsedDaysField.Focus();
                }
            }
        }

        /// <summary>
        /// Shows only the filter combo that matches the chosen report type; the values "1" to "4"
        /// match the branches in ShowReportButton_Click, and any other value leaves visibility
        /// unchanged.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Type "1" needs no extra filter, and ShowReportButton_Click treats it, like any
            // unmatched value, as the unfiltered pending query.
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                //Pending Report
                WardNumberComboBox.Hidden = true;
                // Hiding the other combos here has no effect on their selected values;
                // ShowReportButton_Click reads only the combo that matches the report type.
                AreaNumberComboBox.Hidden = true;
                MeterReadersComboBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                //Ward
                WardNumberComboBox.Hidden = false;
                // Only the ward combo is needed because the ward branch in ShowReportButton_Click
                // filters on WardNumber alone.
                AreaNumberComboBox.Hidden = true;
                MeterReadersComboBox.Hidden = true;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                //Meter Readers
                WardNumberComboBox.Hidden = true;
                // The meter-reader selection drives MeterReadersComboBox_Select, which stores the
                // serial-number range that the report filter uses.
                AreaNumberComboBox.Hidden = true;
                MeterReadersComboBox.Hidden = false;
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                //Area Number
                WardNumberComboBox.Hidden = true;
                // Only the area combo is needed because the area branch filters CustomerInfoView
                // on AreaNumber alone.
                AreaNumberComboBox.Hidden = false;
                MeterReadersComboBox.Hidden = true;
            }
        }

        /// <summary>
        /// Looks up the selected meter reader's serial-number range and keeps it in two hidden
        /// fields; ShowReportButton_Click later turns those into the BETWEEN bounds on
        /// MeterReadingSN.
        /// </summary>
        protected void MeterReadersComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            //clean the values
            if (MeterReadersComboBox.SelectedItem.Text == "")
            {
                // An empty selection leaves whatever range the hidden fields already held.
                return;
            }
            else
            {
                //select the query
                string selectCommand = @"SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";

                // The reader id goes in as a parameter rather than being formatted into the SQL
                // text.
                using (SqlCommand cmd = new SqlCommand(selectCommand))
                {
                    cmd.Parameters.AddWithValue("@MeterReaderUserId", MeterReadersComboBox.SelectedItem.Value);
                    // GetDataTable runs the command and returns the rows; the using block disposes
                    // the table once the values are copied out.
                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        // Only the first range row is used if a reader has several.
                        if (dtbl.Rows.Count > 0)
                        {
                            //set the values back
                            SNFromHiddenField.Value = Convert.ToString(dtbl.Rows[0]["SNFrom"]);
                            // Kept as text in the hidden fields; ShowReportButton_Click converts
                            // both with Convert.ToDecimal.
                            SNToHiddenField.Value = Convert.ToString(dtbl.Rows[0]["SNTo"]);
                        }
                        else
                        {
                            //set the values back
                            SNFromHiddenField.Value = "0";
                            // A reader with no range row gets 0 to 0, so the meter-reader report
                            // then selects only customers whose MeterReadingSN is 0.
                            SNToHiddenField.Value = "0";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the whole generation step: clears old rows, validates filters, builds the customer
        /// query, fills TempOutstanding, then redirects so Page_Load shows the result.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // selectCommand is assigned in every report-type branch before any return, so it is
            // always set once validation passes.
            string selectCommand, lapsedDays, calcType;
            // Becomes a comma list of the chosen outstanding types ending in "0", for example "1,
            // 3, 0", or just "0" for all types; InsertIntoTempTable checks it with == "0" and
            // Contains.
            string reportOption = "";

            //first call clear function for clearing temporary outstanding table
            DatabaseOperationClass.ClearTempTable("TempOutstanding", Session["UserId"].ToString());

            //selecting filter for view command according to combo box
            if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                //word wise
                if (WardNumberComboBox.Text == "")
                {
                    //show message
                    MessageBoxClass.ShowWarningMessage("कृपया वडा नं. छान्नुहोस् ।", false, "WardNumberComboBox");
                    // Returning here happens after the temp table was already cleared, so this
                    // user's earlier report rows are gone even though no new ones are made.
                    return;
                }

                //formulate the select Command string                                      
                selectCommand = string.Format(@"SELECT EntryDate, CustomerId, CustomerCode, CustomerName, Address, 
                                        MobileNumber, TapTypeId, PipeSizeId, 
                                        MeterReadingSN, OutstandingAmount, AllowDiscount, AllowFine, TapStatusName  
                                    FROM CustomerInfoView 
                                    WHERE WardNumber='{0}'
                                    ORDER BY CustomerId;",
                                        (WardNumberComboBox.SelectedItem.Text ?? "").Replace("'", "''"));

            }
            else if (ReportTypeComboBox.SelectedItem.Value == "3")
            {
                //meter reader wise
                if (MeterReadersComboBox.Text == "")
                {
                    //show message
                    MessageBoxClass.ShowMeterReaderEmptyMessage("MeterReadersComboBox");
                    // The meter-reader branch depends on the hidden SN range fields, which are
                    // only filled once a reader has been selected.
                    return;
                }

                //formulate the select Command string                                      
                selectCommand = string.Format(@"SELECT EntryDate, CustomerId, CustomerCode, CustomerName, Address, 
                                        MobileNumber, TapTypeId, PipeSizeId, 
                                        MeterReadingSN, OutstandingAmount, AllowDiscount, AllowFine, TapStatusName 
                                    FROM CustomerInfoView 
                                    WHERE MeterReadingSN BETWEEN {0} AND {1}
                                    ORDER BY CustomerId;",
                                        Convert.ToDecimal(SNFromHiddenField.Value).ToString(CultureInfo.InvariantCulture),
                                        Convert.ToDecimal(SNToHiddenField.Value).ToString(CultureInfo.InvariantCulture));
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "4")
            {
                //area number wise
                if (AreaNumberComboBox.Text == "")
                {
                    //show message
                    MessageBoxClass.ShowWarningMessage("कृपया ईकाइ नं. छान्नुहोस् ।", false, "AreaNumberComboBox");
                    // The area branch formats the selected text into the WHERE clause with single
                    // quotes doubled, as the ward branch does.
                    return;
                }

                //formulate the select Command string                                      
                selectCommand = string.Format(@"SELECT EntryDate, CustomerId, CustomerCode, CustomerName, Address, 
                                        MobileNumber, TapTypeId, PipeSizeId, 
                                        MeterReadingSN, OutstandingAmount, AllowDiscount, AllowFine, TapStatusName 
                                    FROM CustomerInfoView 
                                    WHERE AreaNumber='{0}'
                                    ORDER BY CustomerId;",
                                        (AreaNumberComboBox.SelectedItem.Text ?? "").Replace("'", "''"));
            }
            else
            {
                //formulate the select Command string for pending report                                     
                selectCommand = @"SELECT EntryDate, CustomerId, CustomerCode, CustomerName, Address, 
                            MobileNumber, TapTypeId, PipeSizeId, 
                            MeterReadingSN, OutstandingAmount, AllowDiscount, AllowFine, TapStatusName 
                        FROM CustomerInfoView 
                        ORDER BY CustomerId;";
            }

            //for amount from & to validation
            if (AmountFrom.Text.Trim() == "")
            {
                //show message
                MessageBoxClass.ShowWarningMessage("कृपया बक्यौता रकम देखि हाल्नुहोस् ।", false, "AmountFrom");
                // The amount checks run only after the report-type branch has built its query, and
                // each failure stops before any data is written.
                return;
            }
            else if (AmountTo.Text.Trim() == "")
            {
                //show message
                MessageBoxClass.ShowWarningMessage("कृपया बक्यौता रकम सम्म हाल्नुहोस् ।", false, "AmountTo");
                // Both ends of the range are required because Page_Load and SendSMSButton_Click
                // filter DueAmount with BETWEEN on these same two values.
                return;
            }
            else if (AmountFrom.Text.Trim() == "0")
            {
                //show message
                MessageBoxClass.ShowWarningMessage("कृपया बक्यौता रकम 0 भन्दा बढी हाल्नुहोस् ।", false, "AmountFrom");
                // Only the exact text "0" is rejected here; the next check compares the parsed
                // numbers.
                return;
            }
            else if (Convert.ToDouble(AmountFrom.Text) > Convert.ToDouble(AmountTo.Text))
            {
                //show message
                MessageBoxClass.ShowWarningMessage("कृपया बक्यौता सम्मको रकम अग्रिम रकम देखिको भन्दा बढी हाल्नुहोस् ।",
                                                        false, "AmountTo");
                // The range is compared as doubles, so from 500 to 100 is rejected while from 300
                // to 300 passes and selects due amounts equal to 300.
                return;
            }
            else
            {

                //check that colleciton box is checked
                if (!AllOutstandingTypeCheckBox.Checked)
                {

                    //make the filter for due types
                    foreach (Ext.Net.SelectedListItem item in OutstandingTypeComboBox.SelectedItems)
                    {
                        // Each selected type adds its value and a comma, so picking types 1 and 3
                        // gives "1, 3, " before the closing "0" is added.
                        reportOption += item.Value + ", ";
                    }

                    //validation
                    if (reportOption == "")
                    {
                        // An empty list means the all-types box is unchecked and nothing was
                        // picked in the multi-combo, so there is no type to report.
                        MessageBoxClass.ShowWarningMessage("कृपया बक्यौताको प्रकार छान्नुहोस् ।", false,
                                                                "AllOutstandingTypeCheckBox");
                        // Stops before any rows are generated, as with the other checks.
                        return;
                    }

                    //finalize the combo-box select string value
                    reportOption += "0";
                }
                else
                {
                    // "0" on its own makes InsertIntoTempTable include every outstanding source.
                    reportOption = "0";
                }

                //get lapsed days and calc type from the combo box
                if (OutstandingCalculationTypeComboBox.SelectedItem.Value == "1")
                {
                    // Mode "1" ages dues by lapsed days rather than by a fiscal-year cutoff.
                    calcType = "1";
                    // The typed days go unparsed into the LD query value, and Page_Load uses them
                    // as the LapsedDays lower bound unless they are "0".
                    lapsedDays = LapsedDaysField.Text.Trim();
                }
                else
                {
                    // Any calculation type other than "1" is handled as the fiscal year and month
                    // mode.
                    calcType = "2";
                    // LD is forced to "0", so after the redirect the lapsed-days field shows 0 and
                    // the due letter is requested with LD 0.
                    lapsedDays = "0";

                    //validation for combo box inputs
                    if (FiscalYearsComboBox.Text == "")
                    {
                        // A fiscal year is required because InsertIntoTempTable reads
                        // FiscalYearsComboBox directly as the upper limit for unpaid bills and
                        // credit sales in this mode.
                        MessageBoxClass.ShowFiscalYearEmptyMessage();
                        // Nothing is written before this point except the earlier clearing of the
                        // temp table.
                        return;
                    }
                    // A month must also be chosen before the fiscal-year mode can run.
                    if (MonthsComboBox.Text == "")
                    {
                        MessageBoxClass.ShowMonthNameEmptyMessage();
                        // Stops here, so the report is generated only once both the fiscal year
                        // and the month are set.
                        return;
                    }
                }

                //get the server date
                DateTime serverDate = DataExtractionClass.GetServerDate();

                //before calling the view report, call insert into temp table
                if (InsertIntoTempTable(selectCommand, calcType, reportOption, serverDate) == true)
                {
                    //set the url
                    Response.Redirect(string.Format("~/Sites/Billing/Reports/OutstandingReport.aspx?ReportType={0}&AF={1}&AT={2}&LD={3}&CT={4}",
                                                        "1", AmountFrom.Text.Trim(), AmountTo.Text.Trim(),
                                                        lapsedDays, calcType));
                }
                else
                {
                    //show generic error message
                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                }
            }
        }

        /// <summary>
        /// Shows the field for the chosen calculation mode, using the same "1" versus
        /// everything-else split as ShowReportButton_Click.
        /// </summary>
        protected void OutstandingCalculationTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (OutstandingCalculationTypeComboBox.SelectedItem.Value == "1")
            {
                // Mode "1" reads LapsedDaysField when the report is generated.
                LapsedDaysField.Hidden = false;
                SelectedFYMonthCF.Hidden = true;
            }
            else
            {
                // In the other mode the lapsed-days field is hidden and ShowReportButton_Click
                // sends "0" in its place.
                LapsedDaysField.Hidden = true;
                SelectedFYMonthCF.Hidden = false;
            }
        }

        /// <summary>
        /// Opens the due-letter print page in PreviewWindow, passing the session user and the
        /// lapsed-days and amount values that Page_Load put back into the fields, so the letters
        /// match the report's filter.
        /// </summary>
        protected void ShowDueLetterButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // JRawValue is sent to the client as raw JavaScript, so the text must be a valid
            // object literal; JavaScriptStringEncode escapes the field text so quotes in it cannot
            // end the string values early.
            PreviewWindow.Call("load", new Ext.Net.JRawValue(
                                                            "{ url: '/Sites/Reports/PrintWindow.aspx', " +
                                                            "params: { FT: 'OSL', USID: '" +
                                                            Session["UserId"].ToString() + "', LD: '" +
                                                            HttpUtility.JavaScriptStringEncode(LapsedDaysField.Text) + "', AF: '" + HttpUtility.JavaScriptStringEncode(AmountFrom.Text) + "', AT: '" +
                                                            HttpUtility.JavaScriptStringEncode(AmountTo.Text) + "'}, nocache: true}"));

            //Window settings
            PreviewWindow.SetTitle("बक्यौता चिठ्ठी प्रिन्ट");
            // The load configuration is set first, so the reload fetches the print page with these
            // parameters before the window is shown.
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        /// <summary>
        /// Checking the all-types box clears and locks the type picker, so ShowReportButton_Click
        /// takes its "0" path with no leftover selections.
        /// </summary>
        protected void AllOutstandingTypeCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (AllOutstandingTypeCheckBox.Checked)
            {
                // Clearing selections matters because the picker would otherwise still hold values
                // that the check no longer uses.
                OutstandingTypeComboBox.ClearSelections();
                OutstandingTypeComboBox.Disabled = true;
            }
            else
            {
                // Unchecking re-enables the picker, and ShowReportButton_Click then requires at
                // least one selection.
                OutstandingTypeComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Sends a dues reminder SMS to each of this user's TempOutstanding rows that passes the
        /// lapsed-days, mobile-number and amount filters, then shows how many were sent, how many
        /// failed and how many numbers were invalid.
        /// </summary>
        protected void SendSMSButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            //variables
            double dueAmount;
            // The array is replaced by the one ExtractSMSParameters returns before any of its
            // slots are read.
            string[] smsParameters = new string[3]; //the array returns the postUrl (0), user (1), & password (2)
            // Each fetched row adds to exactly one of these three counters, so for a run that
            // finishes they add up to the number of rows.
            int invalidMobileNumber = 0, sentCount = 0, unsentCount = 0;
            // dueDays is only text inside the message body, while lapsedDays is a query parameter.
            string dueDays, lapsedDays, customerCode, customerName, mobileNumber, message;

            //get all the arguments from interface
            if (string.IsNullOrWhiteSpace(DaysField.Text.Trim()))
            {
                //set default value of days
                dueDays = "7";
            }
            else
            {
                // Used as written in the message, so whatever number is typed appears as the
                // number of days given to pay.
                dueDays = DaysField.Text.Trim();
            }

            //for lapsed days
            if (string.IsNullOrWhiteSpace(SendMessageToDaysCrossedField.Text.Trim()))
            {
                //set default value of days
                lapsedDays = "1";
            }
            else
            {
                // This threshold is separate from the report's own lapsed-days filter; with the
                // default of 1, a customer at 0 lapsed days gets no SMS.
                lapsedDays = SendMessageToDaysCrossedField.Text.Trim();
            }

            //selecting query
            string selectCommand = @"SELECT CustomerCode, CustomerName, MobileNumber, DueAmount FROM TempOutstanding
                                        WHERE UserSessionId=@UserSessionId AND LapsedDays>=@LapsedDays AND 
                                            MobileNumber<>'' AND DueAmount BETWEEN @AmountFrom AND @AmountTo;";

            //set the query
            using (SqlCommand cmd = new SqlCommand(selectCommand))
            {
                // The same session tag used by Page_Load, so only rows from this user's last
                // generated report are reached.
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                // These values are passed as strings, so SQL Server converts them when comparing
                // them with the LapsedDays and DueAmount columns.
                cmd.Parameters.AddWithValue("@LapsedDays", lapsedDays);
                cmd.Parameters.AddWithValue("@AmountFrom", AmountFrom.Text.Trim());
                // The amount range comes from the fields Page_Load refilled, so the recipients
                // fall in the same range as the displayed report.
                cmd.Parameters.AddWithValue("@AmountTo", AmountTo.Text.Trim());

                //execute the query
                using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                {
                    //checking
                    if (dtbl.Rows.Count > 0)
                    {
                        //get sms parameters
                        smsParameters = SMSClass.ExtractSMSParameters();
                        // The literal text "NULL" in the first slot is read as no SMS settings
                        // being configured.
                        if (smsParameters[0] == "NULL")
                        {
                            MessageBoxClass.ShowWarningMessage("<b>SMS को सेटिङ्ग भेटिएन ।</b> <br/> कृपया SMS सेवा बाट सेटिङ्ग मिलाउनुहोस् ।",
                                                                false, "");
                            // Returns before any message is sent, so the counters and summary are
                            // skipped.
                            return;
                        }

                        //get the organization name
                        string shortName = DataExtractionClass.GetOrganizationShortName();

                        //iterate and prepare messages
                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            //get values
                            customerCode = dtbl.Rows[i]["CustomerCode"].ToString();
                            // Name and code go into the message body as stored.
                            customerName = dtbl.Rows[i]["CustomerName"].ToString();
                            // The number is checked with IsValidPhoneNumber below before any send;
                            // the query already dropped empty ones.
                            mobileNumber = dtbl.Rows[i]["MobileNumber"].ToString();
                            // Converted to double so it can be formatted with "#,##0.##", where
                            // 12345.5 becomes 12,345.5 and 1000 becomes 1,000.
                            dueAmount = Convert.ToDouble(dtbl.Rows[i]["DueAmount"]);

                            //validate the mobile number
                            if (SMSClass.IsValidPhoneNumber(mobileNumber))
                            {
                                //format the messages
                                message = string.Format("{0}ज्यू ({1}), तपाईको हालसम्मको बक्यौता रकम रु.{2}/- {3} दिन भित्रमा भुक्तानी गर्नुहोला । {4}",
                                                                                    customerName, customerCode,
                                                                                    dueAmount.ToString("#,##0.##"), dueDays,
                                                                                    shortName);

                                //send the sms
                                SMSLabResponse response = SMSLabV1Class.SendSMS(smsParameters[0], mobileNumber, message, "1",
                                                                                smsParameters[1], smsParameters[2]);

                                //check for response status
                                if (response.StatusCode == "200")
                                {
                                    //update the sms balance
                                    SMSClass.UpdateSMSBalance(Convert.ToDecimal(response.SMSBalance));

                                    //record sms history
                                    SMSClass.RecordSMSHistory(Session["UserId"].ToString(), mobileNumber, message);

                                    //increment the counter
                                    sentCount++;
                                }
                                else
                                {
                                    //increment the counter
                                    unsentCount++;
                                }
                            }
                            else
                            {
                                //increment the value
                                invalidMobileNumber++;
                            }
                        }

                        //show message
                        message = string.Format(@"<b>SMS अवस्था</b> <br />
                                        जम्मा पठाएको SMS: {0} <br/>
                                        नपठाएको SMS: {1} <br/>
                                        गलत मोबाईल नम्बरहरु: {2}", sentCount, unsentCount, invalidMobileNumber);

                        // The summary lists sent, unsent and invalid counts in that order.
                        MessageBoxClass.ShowInformationMessage(message, false, "");
                    }
                    else
                    {
                        //show message
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, कुनै विवरण भेटिएन ।", false, "");
                        // No matching rows means either no report has been generated for this user
                        // or no row passes the lapsed-days, mobile and amount filters.
                        return;
                    }
                }
            }

        }

        //function used to insert into temp table used for displaying reports
        protected bool InsertIntoTempTable(string sql, string outstandingCalculationType, string outstandingType, DateTime serverDate)
        {
            //declaring local variables
            DateTime meterReadingDateAD;
            // InsertIntoTempTable runs the given customer query and, for each customer, adds
            // unpaid bills with fines, COAR and credit sales to the outstanding amount, then
            // inserts one TempOutstanding row, all inside one transaction that is rolled back if
            // an insert fails. calcResults is replaced by what CalculateFineDiscount returns, and
            // only slots 0, 4 and 5 are read.
            string[] calcResults = new string[5];
            // Both flags come from the customer row and are passed to CalculateFineDiscount for
            // every unpaid bill.
            bool isDiscountAllowed, isFineAllowed;
            // lapsedDays ends each customer as the largest of the oldest unpaid bill's age, the
            // COAR age and the credit-sales age, in that order of updates.
            int lapsedDays = 0, coarLapsedDays, creditSalesLapsedDays, totalUnit, endingUnit, fiscalYearId;
            // fineAmount first holds the percentage fine on the outstanding amount and later, when
            // credit sales are checked, the credit-sales total.
            double totalOutstandingAmount, fineAmount, finePercent;
            // totalFineAmount sums each unpaid bill's amount with any fine, registeringFeeRate
            // holds the COAR outstanding sum, and tempAmount holds a single bill's amount inside
            // the loop and then the customer's final due amount.
            double totalFineAmount, perUnitRate, registeringFeeRate, tempAmount = 0;
            string customerId, customerCode, customerName, meterReadingSN,
                customerAddress, mobileNumber, tapTypeId, pipeSizeId, amountInWords,
                tapStatusName, monthSN;

            // This keeps its value across the rows of one customer and is reset for each customer.
            string prevMonthFineIdentifier = "";
            // These hold the fiscal-year and month names of the oldest and newest unpaid bills,
            // giving the From and To period of each row.
            string tempFromFY = "", tempToFY = "", tempFromMonth = "",
                    tempToMonth = "";

            //connection string
            string myConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            //get the current fiscal year
            int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            //get server Date as text
            string serverDateText = DataExtractionClass.GetServerDateBS();

            //set the connection
            using (SqlConnection cnn = new SqlConnection(myConnectionString))
            {
                // The connection is opened here and used for every query and insert in this
                // method.
                cnn.Open();
                // All lookups and inserts share this transaction; ADO.NET will not run a command
                // on a connection with a pending local transaction unless the command carries it,
                // which is why cnn and the transaction go to every DataExtractionClass call.
                using (SqlTransaction transactionScope = cnn.BeginTransaction())
                {
                    //execute command
                    using (SqlCommand cmd = new SqlCommand(sql, cnn, transactionScope))
                    {

                        // The adapter runs the customer query built by ShowReportButton_Click
                        // within the transaction.
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dtbl = new DataTable())
                            {
                                // Fill loads every selected customer at once before the loop, so
                                // the per-customer queries below run on the same connection
                                // without an open reader.
                                da.Fill(dtbl);

                                //loop if more than one
                                if (dtbl.Rows.Count > 0)
                                {
                                    // Each customer produces exactly one insert, or the whole run
                                    // is rolled back on a SqlException.
                                    for (int i = 0; i < dtbl.Rows.Count; i++)
                                    {
                                        // The running sums, ages and period names are reset per
                                        // customer so nothing carries over from the previous row.
                                        totalFineAmount = 0;              //init to 0
                                        tempAmount = 0;
                                        lapsedDays = 0;
                                        // Resetting this makes the first unpaid bill of each
                                        // customer always include its fine slot.
                                        prevMonthFineIdentifier = "";
                                        tempFromFY = "";
                                        tempToFY = "";
                                        tempFromMonth = "";
                                        // Clearing the period names matters because Page_Load in
                                        // mode "2" keeps only rows with a non-empty MonthTo.
                                        tempToMonth = "";
                                        // EntryDate from the customer view serves as the date for
                                        // the fine-percent lookup; the bill loop later overwrites
                                        // this variable with each bill's own date.
                                        meterReadingDateAD = Convert.ToDateTime(dtbl.Rows[i]["EntryDate"]);
                                        customerId = Convert.ToString(dtbl.Rows[i]["CustomerId"]);
                                        customerCode = Convert.ToString(dtbl.Rows[i]["CustomerCode"]);
                                        customerName = Convert.ToString(dtbl.Rows[i]["CustomerName"]);
                                        customerAddress = Convert.ToString(dtbl.Rows[i]["Address"]);
                                        mobileNumber = Convert.ToString(dtbl.Rows[i]["MobileNumber"]);
                                        tapTypeId = Convert.ToString(dtbl.Rows[i]["TapTypeId"]);
                                        pipeSizeId = Convert.ToString(dtbl.Rows[i]["PipeSizeId"]);
                                        meterReadingSN = Convert.ToString(dtbl.Rows[i]["MeterReadingSN"]);
                                        // Only a positive amount gets the percentage fine added
                                        // below: at 2 percent on 1525, 30.5 rounds away from zero
                                        // to 31, giving 1556, while zero or negative amounts stay
                                        // unchanged.
                                        totalOutstandingAmount = Convert.ToDouble(dtbl.Rows[i]["OutstandingAmount"]);
                                        isDiscountAllowed = Convert.ToBoolean(dtbl.Rows[i]["AllowDiscount"]);
                                        isFineAllowed = Convert.ToBoolean(dtbl.Rows[i]["AllowFine"]);
                                        // The ending unit and per-unit rate fetched next depend
                                        // only on tap type and pipe size, so they are looked up
                                        // once per customer and reused for every bill.
                                        tapStatusName = Convert.ToString(dtbl.Rows[i]["TapStatusName"]);

                                        //get endingUnit
                                        endingUnit = DataExtractionClass.GetEndingUnit(cnn, transactionScope, 0, tapTypeId, pipeSizeId);

                                        //get per unit rate
                                        perUnitRate = DataExtractionClass.GetPerUnitRate(cnn, transactionScope, 0, tapTypeId, pipeSizeId, false);

                                        //This is for adding fine on OutstandingAmount
                                        if (totalOutstandingAmount > 0)
                                        {
                                            //get fine percent for outstanding amount
                                            finePercent = DataExtractionClass.GetFinePercentForOutstandingAmount(cnn, transactionScope, meterReadingDateAD);

                                            //calculate the percent
                                            fineAmount = Math.Round(((finePercent * totalOutstandingAmount) / 100), MidpointRounding.AwayFromZero);

                                            //also add on the total amount
                                            totalOutstandingAmount = totalOutstandingAmount + fineAmount;
                                        }

                                        //run this outstanding check only of which isn't selected
                                        //or selected portion contains
                                        if (outstandingType == "0" || outstandingType.Contains("1"))
                                        {
                                            //select the query 
                                            sql = @"SELECT CustomerId, TotalAmountToPay, MeterReadingDateAD,
                                                            ISNULL(DATEDIFF(day,MeterReadingDateAD,GETDATE()), 0) AS LapsedDays,
                                                            (CurrentUnit - PreviousUnit) AS TotalUnit, FiscalYearId, FiscalYearName,  
                                                            MonthName, MonthSN    
                                                        FROM MeterReadingEntryView 
                                                        WHERE PaymentStatus = 0 AND CustomerId=@CustomerId AND 
                                                                FiscalYearId<=@FiscalYearId 
                                                        ORDER BY LapsedDays;";

                                            //formulate query
                                            using (SqlCommand cmd2 = new SqlCommand(sql, cnn, transactionScope))
                                            {
                                                // Mode "2" caps unpaid bills at the fiscal year
                                                // chosen on the page, read straight from the combo,
                                                // while mode "1" caps them at the current fiscal
                                                // year.
                                                if (outstandingCalculationType == "2")
                                                {
                                                    // The combo value is text, and SQL Server converts
                                                    // it when comparing it with FiscalYearId.
                                                    cmd2.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                                }
                                                else
                                                {
                                                    //pass only till current fiscal year
                                                    cmd2.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                                                }

                                                // The customer id limits the bill query to unpaid
                                                // entries of this customer only.
                                                cmd2.Parameters.AddWithValue("@CustomerId", customerId);

                                                //execute the query
                                                using (SqlDataAdapter da2 = new SqlDataAdapter(cmd2))
                                                {
                                                    using (DataTable dtbl2 = new DataTable())
                                                    {
                                                        // Bills come back ordered by LapsedDays ascending,
                                                        // so the first row is the newest bill and the last
                                                        // row is the oldest.
                                                        da2.Fill(dtbl2);

                                                        //check
                                                        if (dtbl2.Rows.Count > 0)
                                                        {
                                                            // Each unpaid bill adds its computed amount to
                                                            // totalFineAmount, and the loop order decides both
                                                            // the period names and the final lapsedDays.
                                                            for (int j = 0; j < dtbl2.Rows.Count; j++)
                                                            {
                                                                //reinitialize necessary variables
                                                                tempAmount = Convert.ToDouble(dtbl2.Rows[j]["TotalAmountToPay"]);
                                                                // This bill's date replaces the customer EntryDate
                                                                // used earlier and is passed to
                                                                // CalculateFineDiscount.
                                                                meterReadingDateAD = Convert.ToDateTime(dtbl2.Rows[j]["MeterReadingDateAD"]);
                                                                // After the loop this holds the last row's value,
                                                                // the oldest bill's age, which is the largest
                                                                // because of the ordering.
                                                                lapsedDays = Convert.ToInt32(dtbl2.Rows[j]["LapsedDays"]);
                                                                totalUnit = Convert.ToInt32(dtbl2.Rows[j]["TotalUnit"]);

                                                                //prepare the calculation string
                                                                monthSN = Convert.ToString(dtbl2.Rows[j]["MonthSN"]);
                                                                // Fiscal year and month are passed as text to
                                                                // CalculateFineDiscount for this bill.
                                                                fiscalYearId = Convert.ToInt32(dtbl2.Rows[j]["FiscalYearId"]);

                                                                //get the fine calculation
                                                                calcResults = DataExtractionClass.CalculateFineDiscount(cnn, transactionScope, meterReadingDateAD,
                                                                                                            tempAmount, totalUnit,
                                                                                                            endingUnit, perUnitRate,
                                                                                                            isDiscountAllowed, isFineAllowed,
                                                                                                            fiscalYearId.ToString(), monthSN,
                                                                                                            customerId, true, serverDate,
                                                                                                            null);

                                                                //get to month/year value
                                                                if (j == 0)
                                                                {
                                                                    // The newest bill gives the To year and month.
                                                                    tempToFY = Convert.ToString(dtbl2.Rows[j]["FiscalYearName"]);
                                                                    tempToMonth = Convert.ToString(dtbl2.Rows[j]["MonthName"]);
                                                                }

                                                                //get from month/year value
                                                                if (j == dtbl2.Rows.Count - 1)
                                                                {
                                                                    // The oldest bill gives the From year and month;
                                                                    // with one bill, From and To are the same.
                                                                    tempFromFY = Convert.ToString(dtbl2.Rows[j]["FiscalYearName"]);
                                                                    tempFromMonth = Convert.ToString(dtbl2.Rows[j]["MonthName"]);
                                                                }

                                                                //check whether it is FineApplicableMonth
                                                                //if Yes: get TotalAmount - LastMonthFine + Fine + RegisteringFee
                                                                //if No: get TotalAmount + RegisteringFee
                                                                if (prevMonthFineIdentifier != "")
                                                                {
                                                                    // Slot 5 identifies the fine, and a run of
                                                                    // consecutive bills with the same value adds slot 4
                                                                    // only once: with identifiers A, A, B the first bill
                                                                    // adds 0 plus 4, the second only 0, and the third 0
                                                                    // plus 4.
                                                                    if (prevMonthFineIdentifier == calcResults[5])
                                                                    {
                                                                        //set TotalAmountToPay
                                                                        tempAmount = Convert.ToDouble(calcResults[0]);
                                                                    }
                                                                    else
                                                                    {
                                                                        //set TotalAmountToPay w/ Fine
                                                                        tempAmount = Convert.ToDouble(calcResults[0]) + Convert.ToDouble(calcResults[4]);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    //set TotalAmountToPay w/ Fine
                                                                    tempAmount = Convert.ToDouble(calcResults[0]) + Convert.ToDouble(calcResults[4]);
                                                                }

                                                                //accumulate the total fine amount
                                                                totalFineAmount += tempAmount;

                                                                //update
                                                                prevMonthFineIdentifier = calcResults[5];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With no unpaid bills the period stays empty and
                                                            // the age stays 0, so COAR or credit sales can still
                                                            // set lapsedDays, but mode "2" hides this customer.
                                                            tempAmount = 0;
                                                            lapsedDays = 0;
                                                            tempFromFY = "";
                                                            tempToFY = "";
                                                            tempFromMonth = "";
                                                            tempToMonth = "";
                                                        }
                                                    }
                                                }
                                            }


                                            //get the COAR value
                                            sql = @"SELECT ISNULL(MAX(DATEDIFF(day,EntryDate,GETDATE())), 0) AS LapsedDays,  
                                                    ISNULL(SUM(OutstandingAmount), 0) AS COAROS
                                                FROM COAR 
                                                WHERE CustomerId=@CustomerId AND AdvanceAmount = 0 AND IsClear = 0;";

                                            // Same connection and transaction as the other
                                            // queries.
                                            using (SqlCommand cmd3 = new SqlCommand(sql, cnn, transactionScope))
                                            {
                                                // COAR rows are matched by customer id only, with no
                                                // fiscal-year limit.
                                                cmd3.Parameters.AddWithValue("@CustomerId", customerId);

                                                //execute
                                                using (SqlDataAdapter da3 = new SqlDataAdapter(cmd3))
                                                {
                                                    using (DataTable dtbl3 = new DataTable())
                                                    {
                                                        // An aggregate with no GROUP BY always returns one
                                                        // row, and ISNULL turns the no-match case into 0
                                                        // days and 0 amount.
                                                        da3.Fill(dtbl3);

                                                        // With the aggregate query this test finds the
                                                        // single summary row.
                                                        if (dtbl3.Rows.Count > 0)
                                                        {
                                                            // Despite its name, registeringFeeRate carries the
                                                            // COAR outstanding sum into the final due amount.
                                                            registeringFeeRate = Convert.ToDouble(dtbl3.Rows[0]["COAROS"]);
                                                            // The age of the oldest uncleared COAR entry in
                                                            // days.
                                                            coarLapsedDays = Convert.ToInt32(dtbl3.Rows[0]["LapsedDays"]);

                                                            //get the max lapsed days
                                                            if (coarLapsedDays >= lapsedDays)
                                                            {
                                                                // Replaces the bill age when the COAR age is at
                                                                // least as large, so lapsedDays keeps the larger of
                                                                // the two.
                                                                lapsedDays = coarLapsedDays;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Zero keeps the later sum well defined.
                                                            registeringFeeRate = 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When type 1 is not selected, no bills or COAR are
                                            // counted, so bills add nothing, COAR adds 0 and
                                            // lapsedDays stays 0 unless credit sales raise it.
                                            registeringFeeRate = 0;
                                        }

                                        //get the CreditSales value                                        
                                        if (outstandingType == "0" || outstandingType.Contains("2") ||
                                            outstandingType.Contains("3"))
                                        {
                                            //select the query
                                            sql = @"SELECT ISNULL(MAX(DATEDIFF(day,CreditSalesDateAD,GETDATE())), 0) AS LapsedDays,  
                                                            ISNULL(SUM(Amount), 0) AS CreditSalesAmount                                                      
                                                        FROM CreditSales 
                                                        WHERE CustomerId=@CustomerId AND Status = 0 AND 
                                                            FiscalYearId<=@FiscalYearId;";

                                            // Credit sales are counted for "all" or when type 2 or
                                            // 3 appears in the list.
                                            using (SqlCommand cmd4 = new SqlCommand(sql, cnn, transactionScope))
                                            {
                                                // Same fiscal-year cap as the bill query: the page's
                                                // chosen year in mode "2", otherwise the current
                                                // one.
                                                if (outstandingCalculationType == "2")
                                                {
                                                    // As with the bill query, the combo's text value is
                                                    // compared with FiscalYearId on the server.
                                                    cmd4.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                                }
                                                else
                                                {
                                                    //pass only till current fiscal year
                                                    cmd4.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                                                }

                                                // The customer id limits the credit-sales total to
                                                // this customer's unpaid entries.
                                                cmd4.Parameters.AddWithValue("@CustomerId", customerId);

                                                //execute
                                                using (SqlDataAdapter da4 = new SqlDataAdapter(cmd4))
                                                {
                                                    using (DataTable dtbl4 = new DataTable())
                                                    {
                                                        // Like the COAR query, this aggregate yields one
                                                        // row, with zero values when nothing matches.
                                                        da4.Fill(dtbl4);

                                                        // With the aggregate query this test finds the
                                                        // single summary row.
                                                        if (dtbl4.Rows.Count > 0)
                                                        {
                                                            // fineAmount is reused here to carry the
                                                            // credit-sales total, replacing the percentage fine
                                                            // already added into totalOutstandingAmount.
                                                            fineAmount = Convert.ToDouble(dtbl4.Rows[0]["CreditSalesAmount"]);
                                                            // The age of the oldest unpaid credit sale in days.
                                                            creditSalesLapsedDays = Convert.ToInt32(dtbl4.Rows[0]["LapsedDays"]);

                                                            //get the max lapsed days
                                                            if (creditSalesLapsedDays >= lapsedDays)
                                                            {
                                                                // Takes the credit-sales age when it is at least the
                                                                // current maximum, so lapsedDays ends as the largest
                                                                // of all sources.
                                                                lapsedDays = creditSalesLapsedDays;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Zero keeps the later sum well defined.
                                                            fineAmount = 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Zero here means credit sales add nothing to the due
                                            // amount, which next adds bills, outstanding with
                                            // fine, COAR and credit sales: 1200 + 1556 + 0 + 300
                                            // gives 3056.
                                            fineAmount = 0;
                                        }

                                        //get total outstanding amount
                                        tempAmount = totalFineAmount + totalOutstandingAmount +
                                                            registeringFeeRate + fineAmount;

                                        //number to words
                                        if (tempAmount > 0)
                                        {
                                            //convert
                                            amountInWords = NumberToWordsClass.SpellNumberToText(Convert.ToString(tempAmount));
                                        }
                                        else
                                        {
                                            // Only a positive total is spelled out in words; a
                                            // zero or negative due amount gets empty words but is
                                            // still inserted.
                                            amountInWords = "";
                                        }

                                        //insert into temp table
                                        sql = @"INSERT INTO TempOutstanding(TempId, UserSessionId, CustomerCode, CustomerName, 
                                                        CustomerAddress, MobileNumber, MeterReadingHouseSN, LapsedDays, 
                                                        DueAmount, DateBS, AmountInWords, 
                                                        FiscalYearFrom, FiscalYearTo, MonthFrom, MonthTo, TapStatus) 
                                                    SELECT @TempId, @UserSessionId, @CustomerCode, @CustomerName, 
                                                        @CustomerAddress, @MobileNumber, @MeterReadingHouseSN, @LapsedDays, 
                                                        @DueAmount, @DateBS, @AmountInWords, 
                                                        @FiscalYearFrom, @FiscalYearTo, @MonthFrom, @MonthTo, @TapStatus;";

                                        // The insert runs in the same transaction as every other
                                        // command, so a later failure can still undo it.
                                        using (SqlCommand cmd5 = new SqlCommand(sql, cnn, transactionScope))
                                        {
                                            // TempId numbers customers 1, 2, 3 in the order of the
                                            // customer query.
                                            cmd5.Parameters.AddWithValue("@TempId", (i + 1));
                                            // The session tag is the key Page_Load, the due letter
                                            // and the SMS query use to find this run's rows.
                                            cmd5.Parameters.AddWithValue("@UserSessionId", Convert.ToString(Session["UserId"]));
                                            cmd5.Parameters.AddWithValue("@CustomerCode", customerCode);
                                            cmd5.Parameters.AddWithValue("@CustomerName", customerName);
                                            cmd5.Parameters.AddWithValue("@CustomerAddress", customerAddress);
                                            cmd5.Parameters.AddWithValue("@MobileNumber", mobileNumber);
                                            // The customer's meter-reading serial number is stored
                                            // as MeterReadingHouseSN, which Page_Load orders the
                                            // report by.
                                            cmd5.Parameters.AddWithValue("@MeterReadingHouseSN", meterReadingSN);
                                            // The largest age across bills, COAR and credit sales,
                                            // which Page_Load and the SMS query compare with their
                                            // thresholds.
                                            cmd5.Parameters.AddWithValue("@LapsedDays", lapsedDays);
                                            // The combined due amount, which the report and the
                                            // SMS query filter with the amount range.
                                            cmd5.Parameters.AddWithValue("@DueAmount", tempAmount);
                                            // The same server date text is stamped on every row of
                                            // the run.
                                            cmd5.Parameters.AddWithValue("@DateBS", serverDateText);
                                            cmd5.Parameters.AddWithValue("@AmountInWords", amountInWords);
                                            // FiscalYearFrom and MonthFrom come from the oldest
                                            // unpaid bill, the To values from the newest.
                                            cmd5.Parameters.AddWithValue("@FiscalYearFrom", tempFromFY);
                                            cmd5.Parameters.AddWithValue("@FiscalYearTo", tempToFY);
                                            cmd5.Parameters.AddWithValue("@MonthFrom", tempFromMonth);
                                            // An empty MonthTo marks a customer with no unpaid
                                            // bills in range, which mode "2" in Page_Load leaves
                                            // out.
                                            cmd5.Parameters.AddWithValue("@MonthTo", tempToMonth);
                                            // The tap status name is copied from the customer row
                                            // as it stands.
                                            cmd5.Parameters.AddWithValue("@TapStatus", tapStatusName);

                                            //execute
                                            try
                                            {
                                                // On a SqlException everything inserted so far is
                                                // rolled back and false is returned, so
                                                // ShowReportButton_Click shows its error and does
                                                // not redirect; other exceptions leave the method
                                                // early, and disposing an uncommitted SqlTransaction
                                                // rolls it back.
                                                cmd5.ExecuteNonQuery();
                                            }
                                            catch (SqlException)
                                            {
                                                //rollback
                                                transactionScope.Rollback();

                                                // Returning false leaves this user's TempOutstanding
                                                // empty, since ShowReportButton_Click cleared it
                                                // before calling here.
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //commit the transaction and proceed
                        transactionScope.Commit();

                        //exit the connection and return true
                        cnn.Close();
                        // The transaction is committed just before; disposing again when the using
                        // blocks end has no further effect on a SqlConnection.
                        cnn.Dispose();

                        // True is also returned when the customer query matched nobody, so the
                        // page redirects and shows an empty report.
                        return true;

                    }

                }
            }
        }

    }
}
