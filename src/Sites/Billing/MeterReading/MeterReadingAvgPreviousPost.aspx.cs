/*
 * Computes a new meter reading for each customer and posts each one to a web API, tracking
 * progress in the TempReadingPostFromApi table. ReadingPostTypeComboBox chooses how the reading is
 * derived and which input fields appear. ConfirmBox checks those inputs and, on confirmation,
 * opens a wait box and calls ReadingPostButton_Click. That method empties the temporary table and
 * fills it with one row per customer from an INSERT…SELECT over MeterReadingEntryView. It then
 * reads the rows back and sends each one as a form POST, marking the row IsPosted when the
 * response is not "error". The temporary table is also emptied on the page's first load.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Net;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingAvgPreviousPost : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DatabaseOperationClass.ClearTempTable("TempReadingPostFromApi");
            }
        }

        protected void ReadingPostTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            // Type "1" needs a fiscal year and month, type "2" needs a unit count, and any other
            // value needs no input.
            if (this.ReadingPostTypeComboBox.SelectedItem.Value == "1")
            {
                this.UnitField.Hidden = true;
                this.FiscalYearsComboBox.Hidden = false;
                this.MonthsComboBox.Hidden = false;
            }
            else if (this.ReadingPostTypeComboBox.SelectedItem.Value == "2")
            {
                this.UnitField.Hidden = false;
                this.FiscalYearsComboBox.Hidden = true;
                this.MonthsComboBox.Hidden = true;
            }
            else
            {
                this.UnitField.Hidden = true;
                this.FiscalYearsComboBox.Hidden = true;
                this.MonthsComboBox.Hidden = true;
            }
        }

        [DirectMethod]
        public void ReadingPostButton_Click()
        {
            string UriStr = DataExtractionClass.GetApiURL();
            // Posts go to the configured base URL with "/api/ReadingPost" appended.
            UriStr = string.Format("{0}/api/ReadingPost", UriStr);

            string Query;            

            if (this.ReadingPostTypeComboBox.SelectedItem.Value == "1")
            {
                // Type 1 adds the consumption (CurrentUnit − PreviousUnit) of entries in the
                // chosen fiscal year and month to the latest reading. UNION ALL puts the
                // latest-reading row next to those month rows so GROUP BY can sum them per
                // customer; for example, a latest reading of 1200 and a month consumption of 35
                // give 1235. Customers with no entry in that month keep their latest reading.
                Query = @"INSERT INTO TempReadingPostFromApi(CustomerCode, ReadingUnit, IsPosted)
                        SELECT CustomerCode, SUM(CurrentUnit) AS CurrentUnit, 0 
                        FROM (
                                SELECT CustomerCode, CurrentUnit FROM MeterReadingEntryView
                                    WHERE MeterReadingEntryId = (SELECT MAX(MeterReadingEntryId) FROM MeterReadingEntryView i WHERE i.CustomerCode = MeterReadingEntryView.CustomerCode)
                                UNION ALL
                                SELECT CustomerCode, (CurrentUnit - PreviousUnit) AS CurrentUnit FROM MeterReadingEntryView 
                                    WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId
                            ) Reading
                        GROUP BY Reading.CustomerCode
                        ORDER BY Reading.CustomerCode;";
            }
            else if (this.ReadingPostTypeComboBox.SelectedItem.Value == "2")
            {
                // Type 2 adds a fixed unit count entered by the user to the latest reading, e.g.
                // 1200 + 20 = 1220. The correlated subquery picks each customer's row with the
                // highest MeterReadingEntryId.
                Query = @"INSERT INTO TempReadingPostFromApi(CustomerCode, ReadingUnit, IsPosted)
                        SELECT CustomerCode, CurrentUnit + @Unit, 0 FROM MeterReadingEntryView
                            WHERE MeterReadingEntryId = (SELECT MAX(MeterReadingEntryId) FROM MeterReadingEntryView i WHERE i.CustomerCode = MeterReadingEntryView.CustomerCode);";
            }
            else
            {
                // The default adds the average consumption of the customer's last three entries,
                // ranked by MeterReadingEntryId descending, to the latest reading. For example,
                // consumptions of 30, 40 and 50 on top of 1200 give 1240. A customer with fewer
                // entries is averaged over the ones it has.
                Query = @"INSERT INTO TempReadingPostFromApi(CustomerCode, ReadingUnit, IsPosted)
                        SELECT CustomerCode, SUM(CurrentUnit) AS CurrentUnit, 0 
                        FROM (
                                SELECT CustomerCode, CurrentUnit FROM MeterReadingEntryView
                                    WHERE MeterReadingEntryId = (SELECT MAX(MeterReadingEntryId) FROM MeterReadingEntryView i WHERE i.CustomerCode = MeterReadingEntryView.CustomerCode)
                                UNION ALL
								SELECT CustomerCode, SUM(Unit) / COUNT(*) AS CurrentUnit
								FROM (
										SELECT * FROM (
											SELECT CustomerCode, (CurrentUnit - PreviousUnit) AS Unit, 
												row_number() over (partition by CustomerCode ORDER BY MeterReadingEntryId DESC) AS Rank 
											FROM MeterReadingEntryView ) Ranks
										WHERE Rank <= 3
									) TempTable
								GROUP BY CustomerCode
                            ) Reading
                        GROUP BY Reading.CustomerCode
                        ORDER BY Reading.CustomerCode;";
            }

            using (SqlCommand aCommand = new SqlCommand(Query))
            {
                // Parameters match the chosen query: only type 1 uses fiscal year and month, only
                // type 2 uses the unit, and the default query takes none.
                if (this.ReadingPostTypeComboBox.SelectedItem.Value == "1")
                {
                    aCommand.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value);
                    aCommand.Parameters.AddWithValue("@MonthId", this.MonthsComboBox.SelectedItem.Value);
                }
                else if (this.ReadingPostTypeComboBox.SelectedItem.Value == "2")
                {
                    // The unit is sent as the trimmed text of the field.
                    aCommand.Parameters.AddWithValue("@Unit", this.UnitField.Text.Trim());
                }

                try
                {
                    // Emptying the table right before the insert keeps rows from an earlier run
                    // from being posted again.
                    DatabaseOperationClass.ClearTempTable("TempReadingPostFromApi");
                    DatabaseOperationClass.ExecuteNonQuery(aCommand);                    

                    Query = "SELECT * FROM TempReadingPostFromApi;";
                    using (SqlCommand aCommand1 = new SqlCommand(Query))
                    {
                        using (DataTable aDataTable1 = DatabaseOperationClass.GetDataTable(aCommand1))
                        {
                            if (aDataTable1.Rows.Count > 0)
                            {
                                // Reading Draft Details
                                for (int i = 0; i < aDataTable1.Rows.Count; i++)
                                {
                                    // TempId identifies the temporary row, so only that row is
                                    // marked as posted.
                                    string DraftId = aDataTable1.Rows[i]["TempId"].ToString();
                                    string CustomerCode = aDataTable1.Rows[i]["CustomerCode"].ToString();
                                    string ReadingUnit = aDataTable1.Rows[i]["ReadingUnit"].ToString();

                                    #region IXVOTIA Website API Call

                                    using (WebClient client = new WebClient())
                                    {
                                        // UploadValues sends the value collection form-encoded in
                                        // the request body.
                                        client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                                        client.QueryString.Add("SecretCode", "YOUR_SECRET_CODE");
                                        client.QueryString.Add("CustomerCode", CustomerCode);
                                        // MobileNumber is always sent empty.
                                        client.QueryString.Add("MobileNumber", "");
                                        client.QueryString.Add("ReadingUnit", ReadingUnit);

                                        try
                                        {
                                            byte[] response = client.UploadValues(string.Format("{0}", UriStr), "POST", client.QueryString);

                                            // decode the response byte array  
                                            string result = System.Text.Encoding.UTF8.GetString(response);

                                            // Any response other than the exact text "error"
                                            // counts as a successful post, including an empty one.
                                            if (result != "error")
                                            {
                                                Query = "UPDATE TempReadingPostFromApi SET IsPosted=1 WHERE TempId=@TempId;";
                                                using (SqlCommand aWebCommand = new SqlCommand(Query))
                                                {
                                                    aWebCommand.Parameters.AddWithValue("@TempId", DraftId);
                                                    try
                                                    {
                                                        DatabaseOperationClass.ExecuteNonQuery(aWebCommand);                                                        
                                                    }
                                                    catch (SqlException ex)
                                                    {
                                                        // A failure here ends the run: rows already marked
                                                        // stay IsPosted=1 and the remaining rows stay 0.
                                                        MessageBoxClass.ShowErrorMessage(string.Format("Status: SQL Error: {0}", ex.Message));
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                        catch (WebException ex)
                                        {
                                            // A web error also ends the run, so later customers
                                            // are not sent.
                                            MessageBoxClass.ShowErrorMessage(string.Format("Status: Web Error: {0}", ex.Message));
                                            return;
                                        }
                                    }

                                    #endregion IXVOTIA Website API Call
                                }

                                // Shown once the loop finishes, whatever the individual responses
                                // were.
                                MessageBoxClass.ShowInformationMessage("मिटर रिडिङ्ग पोष्ट भएको छ ।");
                            }
                            else
                            {
                                // Reached when the insert produced no rows for the chosen post
                                // type.
                                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला तपाईले छान्नुभएको रिडिङ्ग पोष्ट अनुसार कुनै ग्राहक भेटिएन ।");
                                return;
                            }
                        }
                    }                    
                }
                catch (SqlException ex)
                {
                    // Catches SQL errors raised while clearing, filling or reading back the
                    // temporary table.
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                    return;
                }
            }
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            // Validation covers only types 1 and 2; any other type goes straight to the prompt.
            if (this.ReadingPostTypeComboBox.SelectedItem.Value == "1")
            {
                if (this.FiscalYearsComboBox.Text == "")
                {
                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                if (this.MonthsComboBox.Text == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                    return;
                }
            }
            else if (this.ReadingPostTypeComboBox.SelectedItem.Value == "2")
            {
                if (this.UnitField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया खपत युनिट हाल्नुहोस् ।", false, "UnitField");
                    return;
                }
            }


            // The yes handler opens a wait box with no close button and then calls
            // ReadingPostButton_Click, which reads the same combo box and field values on the
            // server.
            X.Msg.Confirm("IXVOTIA", "के तपाई रिडिङ्ग पोष्ट गर्न चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.Msg.show({ title: 'IXVOTIA', msg: 'मिटर रिडिङ्ग युनिट पोष्ट हुँदैछ, कृपया प्रतिक्षा गर्नुहोस्...', width: 350, closeVisible: false, wait: true, icon: Ext.Msg.INFO }); Ext.net.DirectMethods.ReadingPostButton_Click() }").Show();
        }
    }
}
