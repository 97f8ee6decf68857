/*
 * Edits the single set of SMS connection settings (sender id, token and API URL) and lets the user
 * send a test message to check them. On first load the page fills the sender id and URL from the
 * table. Saving validates all three fields, encrypts the token, writes the row and reveals the
 * test-message controls. The test handler reads the stored parameters back through SMSClass and
 * sends a fixed message, so a test reflects what was last saved rather than what is in the form.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxtaBex.Sites.SMS
{
    public partial class SMSSettings : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Settings are loaded only on the first load, so a later direct event does not
            // overwrite values the user is editing.
            if (!IsPostBack)
            {
                LoggedUserHiddenField.Value = (Session["UserId"]).ToString();
                LoadSMSSetting();
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Fields are checked in the order sender id, token, URL, and only the first empty one
            // is reported. The token is never loaded back into the form, so it has to be typed
            // again on every save.
            if(SenderIdTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("Please enter the sender id!", false, "");
            }
            else if (TokenTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("Please enter the token!", false, "");
            }
            else if(ApiUrlTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("Please enter the api url!", false, "");
            }
            else
            {
                // This updates existing rows, or inserts one when SMSSettings is empty. Every row present
                // gets the same values.
                string Query = "IF EXISTS (SELECT 1 FROM SMSSettings) UPDATE SMSSettings SET SenderId=@SenderId, Token=@Token, ApiUrl=@ApiUrl; " +
                               "ELSE INSERT INTO SMSSettings (SenderId, Token, ApiUrl) VALUES (@SenderId, @Token, @ApiUrl);";

                using (SqlCommand cmd = new SqlCommand(Query))
                {
                    cmd.Parameters.AddWithValue("@SenderId", SenderIdTextField.Text);
                    // The token is stored encrypted with StringCipher, so the column never holds
                    // the plain text typed here.
                    cmd.Parameters.AddWithValue("@Token", StringCipher.Encrypt(TokenTextField.Text));
                    cmd.Parameters.AddWithValue("@ApiUrl", ApiUrlTextField.Text);

                    try
                    {
                        // The data layer returns "1" on success; any other string is treated as an
                        // error text and shown to the user.
                        string status = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        if (status != "1") { MessageBoxClass.ShowUserFriendlyErrorMessage(status, false, ""); return; }
                        MessageBoxClass.ShowInformationMessage(@"<b>SMS settings saved successfully!</b> <br/>
                                                                You can send the test message to check the configuration. <br/> <br/>
                                                            <b>INFO:</b> 1 SMS balance will be deducted from your total SMS balance.", false, "");
                        // The test-number controls appear only after a successful save.
                        TestSMSCF.Hidden = false;
                    }
                    catch (SqlException ex)
                    {
                        // Database exceptions are shown through the error box with different
                        // arguments from the user-friendly path above.
                        MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    }
                }
            }
        }

        protected void SendTestMessageButton_Click(object sender, EventArgs e)
        {
            string[] smsParameters = new string[3];

            // The empty check comes first so a blank field gets its own message before the
            // validator runs.
            if(SMSTestNumber.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("<b>Mobile Number is Empty!</b> <br/>Please enter the mobile number to send test message.", false, "");
            }
            else if (!SMSClass.IsValidPhoneNumber(SMSTestNumber.Text))
            {
                MessageBoxClass.ShowWarningMessage("<b>Invalid Mobile Number!</b> <br/> Please enter the valid mobile number to send test message.", false, "");
            }
            else
            {
                #region GettingSMSParameters
                // Parameters come from the stored settings, not from the form fields, so unsaved
                // edits are not tested.
                smsParameters = SMSClass.ExtractSMSParameters();

                if (smsParameters[0] == "NULL")
                {
                    MessageBoxClass.ShowWarningMessage("<b>SMS Parameters Not Found!</b> <br/> Please set sms parameters in settings.", false, "");
                }
                else
                {
                    // Sends a fixed confirmation text with message type "1".
                    SMSLabResponse smsv3 = SMSLabV1Class.SendSMS(smsParameters[0], SMSTestNumber.Text.Trim(), "SMS module is successfully configured in IXVOTIA.", "1", 
                                                    smsParameters[1], smsParameters[2]);

                    // A successful test updates the stored balance but, unlike the send pages,
                    // records no history. A failure shows the provider's status code and message.
                    if (smsv3.StatusCode == "200")
                    {
                        MessageBoxClass.ShowInformationMessage(String.Format("Test SMS successfully sent to mobile number {0}.", SMSTestNumber.Text.Trim()), false, "");
                        SMSClass.UpdateSMSBalance(Convert.ToDecimal(smsv3.SMSBalance));
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage(String.Format(@"Error sending test SMS to {0}. <br/>
                                                                    Error Detail: {1} {2}", SMSTestNumber.Text.Trim(), 
                                                                    smsv3.StatusCode, smsv3.StatusMessage), false, "NP");
                    }
                }
                #endregion
            }
        }

        #region Methods
        /// <summary>
        /// Reads only the first row and fills the sender id and URL. The token field stays empty,
        /// and an empty table leaves every field blank.
        /// </summary>
        protected void LoadSMSSetting()
        {
            string sQuery = string.Empty;
            sQuery = @"SELECT * FROM SMSSettings;";

            using (SqlCommand cmd = new SqlCommand(sQuery))
            {
                using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dtbl.Rows.Count>0)
                    {
                        SenderIdTextField.Text = dtbl.Rows[0]["SenderId"].ToString();
                        ApiUrlTextField.Text = dtbl.Rows[0]["ApiUrl"].ToString();
                    }
                }
            }
        }
        #endregion
    }
}
