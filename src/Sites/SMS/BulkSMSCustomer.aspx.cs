/*
 * Lets a logged-in user build a recipient list of customers, either by ward number or by how many
 * days an unpaid bill has been outstanding, and then send one typed message to every number on
 * that list. ListButton_Click validates the filter and calls ListByWardNumber or ListByDays. Each
 * of these rewrites the TempSMSCustomersList table and rebinds the grid to it. SendSMSButton_Click
 * later reads that same table back, so the table is the state shared between listing and sending.
 * Listing must run before sending, or the send finds no rows and stops with a warning.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxtaBex.Sites.SMS
{
    public partial class BulkSMSCustomer : BasePageClass
    {
        #region PageLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first load, so the hidden user id and the balance label are set
            // once. Later direct events update the label themselves. The page expects
            // Session["UserId"] to be set; if it is missing, ToString throws.
            if(!IsPostBack)
            {
                LoggedUserHiddenField.Value = (Session["UserId"]).ToString();
                BalanceSMSLabel.Text = SMSClass.GetAvailableBalance();
            }
        }
        #endregion

        #region ButtonEvents
        protected void SMSTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Only the label changes here. A value of "1" makes the number field mean a ward
            // number, and any other selection makes it mean a count of days, which is the same
            // split ListButton_Click uses.
            if(SMSTypeComboBox.SelectedItem.Value == "1")
            {
                InputNumberField.FieldLabel = "Ward Number";
            }
            else
            {
                InputNumberField.FieldLabel = "No. of Days";
            }
        }

        protected void ListButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Checks run in order: a filter type must be chosen, then the number field must be
            // filled. Only then is the temp table rebuilt.
            if(SMSTypeComboBox.SelectedItem.Value == "")
            {
                MessageBoxClass.ShowWarningMessage("Please select the list customer by!", false, "");
            }
            else if (SMSTypeComboBox.SelectedItem.Value == "1")
            {
                if(InputNumberField.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("Please enter the ward number!", false, "");
                }
                else
                {
                    ListByWardNumber(InputNumberField.Text);
                }
            }
            else
            {
                if (InputNumberField.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("Please enter no. of days!", false, "");
                }
                else
                {
                    ListByDays(InputNumberField.Text);
                }
            }
        }

        protected void SendSMSButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (MessageTextArea.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("Please compose the message before sending SMS!", false, "");
            }
            else
            {
                String MobileNumber, Message;
                String[] smsParameters = new string[3];

                int textUpdateCount = 0, textNumber = 0, dbUpdateCount = 0;
                string sQuery = "SELECT * FROM TempSMSCustomersList;";

                // Reads whatever the last listing left in the temp table. An empty table ends in
                // the warning at the bottom rather than an error.
                using (SqlCommand cmd = new SqlCommand(sQuery))
                {
                    using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dtbl.Rows.Count > 0)
                        {
                            #region GettingSMSParameters
                            // Settings are fetched once, before any message goes out. The string
                            // "NULL" in the first slot means no settings exist, and the method
                            // returns before anything is sent.
                            smsParameters = SMSClass.ExtractSMSParameters();

                            if(smsParameters[0] == "NULL")
                            {
                                MessageBoxClass.ShowWarningMessage("<b>SMS Parameters Not Found!</b> <br/> Please set sms parameters in settings.", false, "");
                                return;
                            }
                            #endregion

                            for (int i = 0; i < dtbl.Rows.Count; i++)
                            {
                                MobileNumber = dtbl.Rows[i]["ContactNumber"].ToString();
                                Message = MessageTextArea.Text;

                                // Numbers that fail validation make no request and are only
                                // counted as invalid.
                                if(SMSClass.IsValidPhoneNumber(MobileNumber))
                                {
                                    // The response status is not examined, so every number that
                                    // passes validation is counted as sent. The balance label is
                                    // overwritten on each pass and ends showing the balance from
                                    // the last response.
                                    SMSResponse smsv1 = SMSv3Class.SendSMS(smsParameters[0], MobileNumber, Message, smsParameters[1], smsParameters[2]);

                                    SMSClass.UpdateSMSBalance(Convert.ToDecimal(smsv1.Current_Balance));
                                    SMSClass.RecordSMSHistory((Session["UserId"]).ToString(), MobileNumber, Message);

                                    BalanceSMSLabel.Text = smsv1.Current_Balance;

                                    dbUpdateCount++;
                                }
                                else
                                {
                                    textNumber++;
                                }
                            }
                            // Builds the summary as HTML for the message box. The first count is
                            // the sent messages and the third is the invalid numbers.
                            Message = string.Format(@"<b>SMS Status</b> <br />
                                        Total SMS Send: {0} <br/>
                                        Total Unsend SMS: {1} <br/>
                                        Total Invalid Numbers: {2}", dbUpdateCount, textUpdateCount, textNumber);

                            MessageBoxClass.ShowInformationMessage(Message, false, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowWarningMessage("Please list the customers before sending SMS!", false, "");
                            return;
                        }
                    }
                }
            }
        }
        #endregion
   
        #region Methods
        private void ListByWardNumber(string wardNumber)
        {
            // DELETE and INSERT run as one batch, so the temp table holds only the customers of
            // the latest filter and never a mix of old and new rows.
            string Query = @"DELETE FROM TempSMSCustomersList; 
                            INSERT INTO TempSMSCustomersList(CustomerId, ContactNumber)
                            SELECT CustomerId, ContactNumber FROM IXVOTIA.DBO.CustomerInfo
                            WHERE IXVOTIA.DBO.CustomerInfo.WardNumber = @WardNumber";

            using (SqlCommand cmd = new SqlCommand(Query))
            {
                cmd.Parameters.AddWithValue("@WardNumber", InputNumberField.Text);
                DatabaseOperationClass.ExecuteNonQuery(cmd);
            }

            Query = @"SELECT * FROM TempSMSCustomersList ORDER BY CustomerId;";
            // Pointing SqlDataSource1 at the temp table and rebinding Store1 refreshes the grid,
            // ordered by CustomerId.
            SqlDataSource1.SelectCommand = Query;
            Store1.DataBind();
        }

        private void ListByDays(string days)
        {
            // Selects unpaid rows (PaymentStatus = 0) whose meter reading is at least @Days days
            // old. With @Days = 30, a reading 45 days ago gives DATEDIFF 45 and is included; one
            // 10 days ago is not. DISTINCT collapses repeated CustomerId and ContactNumber pairs
            // so a customer gets one row.
            string Query = @"DELETE FROM TempSMSCustomersList; 
                            INSERT INTO TempSMSCustomersList(CustomerId, ContactNumber)
                            SELECT DISTINCT CustomerId, ContactNumber FROM IXVOTIA.DBO.PaymentDueView
                            WHERE IXVOTIA.DBO.PaymentDueView.PaymentStatus = 0 AND 
                            DATEDIFF(DAY, IXVOTIA.DBO.PaymentDueView.MeterReadingDate, GETDATE())>=@Days";

            using (SqlCommand cmd = new SqlCommand(Query))
            {
                // The field text is bound as a string, and SQL Server converts it when comparing
                // it with the DATEDIFF result.
                cmd.Parameters.AddWithValue("@Days", InputNumberField.Text);
                DatabaseOperationClass.ExecuteNonQuery(cmd);
            }

            Query = @"SELECT * FROM TempSMSCustomersList ORDER BY CustomerId;";
            SqlDataSource1.SelectCommand = Query;
            Store1.DataBind();
        }
        #endregion
    }
}
