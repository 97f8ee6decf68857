/*
 * Sends one typed message to a comma-separated list of mobile numbers entered by hand. The send
 * handler splits and trims the list, validates each number, and sends each valid one as text or
 * unicode according to the radio choice. It then reports how many were sent, how many failed and
 * how many were invalid.
 */
using System;
using IxtaBex.ApplicationLogic.Utility;
using System.Linq;

namespace IxtaBex.Sites.SMS
{
    public partial class ComposeIndividualSMS : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                LoggedUserHiddenField.Value = (Session["UserId"]).ToString();
                BalanceSMSLabel.Text = SMSClass.GetAvailableBalance();
            }
        }

        #region ButtonEvents
        protected void SendButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string MessageType;
            int textMobileCount = 0, textSMSCount = 0, sendSMSCount = 0;

            String[] smsParameters = new string[3];
            string MobileNumber = MobileNumberTextField.Text.Trim();
            // Splitting "a, b,c" gives three entries, trimmed to "a", "b" and "c". A trailing
            // comma or an empty field yields an empty entry, which still goes through the
            // validator.
            string[] sPhoneArray = MobileNumber.Split(',');

            string[] sPhoneArray_Trimed = sPhoneArray.Select(sValue => sValue.Trim()).ToArray();
            string StatusMessage = string.Empty;

            foreach (string _phoneNumber in sPhoneArray_Trimed)
            {
                if (SMSClass.IsValidPhoneNumber(_phoneNumber))
                {
                    #region GettingSMSParameters
                    // Settings are fetched again for each valid number. If they are missing, the
                    // method returns at once and no summary is shown.
                    smsParameters = SMSClass.ExtractSMSParameters();

                    if (smsParameters[0] == "NULL")
                    {
                        MessageBoxClass.ShowWarningMessage("<b>SMS Parameters Not Found!</b> <br/> Please set sms parameters in settings.", false, "");
                        return;
                    }
                    #endregion

                    // The unicode radio selects "unicode"; anything else sends as "text".
                    if (UnicodeRadioButton.Checked == true)
                    {
                        MessageType = "unicode";
                    }
                    else
                    {
                        MessageType = "text";
                    }

                    SMSLabResponse sms_v1 = SMSLabV1Class.SendSMS(smsParameters[0], _phoneNumber, MessageTextArea.Text, MessageType, 
                                                        smsParameters[1], smsParameters[2]);

                    // Only status "200" counts as sent and updates the stored balance, the history
                    // and the label. Any other status is counted as unsent.
                    if (sms_v1.StatusCode == "200")
                    {
                        SMSClass.UpdateSMSBalance(Convert.ToDecimal(sms_v1.SMSBalance));
                        SMSClass.RecordSMSHistory((Session["UserId"]).ToString(), _phoneNumber, MessageTextArea.Text);

                        BalanceSMSLabel.Text = sms_v1.SMSBalance.ToString();
                        sendSMSCount++;
                    }
                    else
                    {
                        textSMSCount++;
                    }
                }
                else
                {
                    textMobileCount++;
                }
            }

            // Counts in order: sent, unsent (non-200 response) and invalid numbers.
            StatusMessage = string.Format(@"<b>SMS Status</b> <br />
                                        Total SMS Send: {0} <br/>
                                        Total Unsend SMS: {1} <br/>
                                        Total Invalid Numbers: {2}", sendSMSCount, textSMSCount, textMobileCount);

            MessageBoxClass.ShowInformationMessage(StatusMessage, false, "");
        }
        #endregion
    }
}
