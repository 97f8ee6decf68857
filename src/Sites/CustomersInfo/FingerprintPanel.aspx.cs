// ReSharper disable RedundantUsingDirective

using System;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class FingerprintPanel : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs only on the first request, not on postbacks. It puts the session's UserId and the
        /// requested customer id into hidden fields, which later direct events and direct methods
        /// read back. Convert.ToInt32 turns a missing selectedId into 0, so the field then holds 0
        /// rather than being empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                IdHiddenField.Value = Convert.ToInt32(Request["selectedId"]);
            }
        }

        /// <summary>
        /// A blank or whitespace-only Base64 box only raises a warning. Otherwise the untrimmed
        /// text is decoded and saved under the customer id held in the hidden field.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (Base64TextBox.Text.Trim() == "")
                MessageBoxClass.ShowWarningMessage("कृपया पहिले औँठाछाप लिनुहोस् ।", false);
            else
            {
                // For example, the text "AQID" decodes to the three bytes 1, 2 and 3.
                byte[] fileData = Convert.FromBase64String(Base64TextBox.Text);
                SaveImageToDatabase(IdHiddenField.Value.ToString(), fileData);
            }
        }

        /// <summary>
        /// Called from the client-side handler built in ConfirmBox, and only after the user answers
        /// yes. It deletes the rows matching both the hidden customer id and the currently selected
        /// finger type.
        /// </summary>
        [DirectMethod]
        public void RemoveFingerPrintButton_Click()
        {
            const string strQuery = "DELETE FROM CustomersFingerPrints WHERE CustomerId=@CustomerId AND Type=@Type;";
            using (SqlCommand command = new SqlCommand(strQuery))
            {
                command.Parameters.AddWithValue("@CustomerId", IdHiddenField.Value.ToString());
                command.Parameters.AddWithValue("@Type", FingerTypeComboBox.SelectedItem.Value);
                try
                {
                    string result = DatabaseOperationClass.ExecuteNonQuery(command);
                    // ExecuteNonQuery reports its outcome as a string. Only the exact string "1"
                    // counts as success, and any other returned text is shown as a user-friendly
                    // error.
                    if (result == "1")
                        MessageBoxClass.ShowInformationMessage("औँठाछाप हटाईएको छ ।", false);
                    else
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                }
                // ReSharper disable once RedundantCatchClause
                catch (SqlException exception)
                {
                    // Only SqlException is caught here, and its message is shown directly; other
                    // exception types propagate.
                    MessageBoxClass.ShowErrorMessage(exception.Message);
                    // ReSharper disable once RedundantJumpStatement
                    return;
                }
            }
        }

        /// <summary>
        /// Inserts a single row from the customer id, the selected finger type, the image bytes and
        /// the session's UserId. Success resets the form for another capture, while a non-"1"
        /// result or a SqlException shows an error and leaves the save button disabled.
        /// </summary>
        private void SaveImageToDatabase(string customerId, byte[] fpImage)
        {
            const string strQuery = @"INSERT INTO CustomersFingerPrints(CustomerId, Type, FPImage, EntryByUserId)
                            SELECT @CustomerId, @Type, @FPImage, @EntryByUserId;";
            using (SqlCommand command = new SqlCommand(strQuery))
            {
                SqlParameter customerIdParameter = new SqlParameter("@CustomerId", customerId);
                command.Parameters.Add(customerIdParameter);

                // Sizing the Image parameter to the array length lets the full byte array be sent
                // as one value.
                SqlParameter imageParameter = new SqlParameter("@FPImage", System.Data.SqlDbType.Image, fpImage.Length) { Value = fpImage };
                command.Parameters.Add(imageParameter);

                SqlParameter imageTypeParameter = new SqlParameter("@Type", FingerTypeComboBox.SelectedItem.Value);
                command.Parameters.Add(imageTypeParameter);

                SqlParameter loggedUserIdParameter = new SqlParameter("@EntryByUserId", Session["UserId"].ToString());
                command.Parameters.Add(loggedUserIdParameter);
                try
                {
                    string result = DatabaseOperationClass.ExecuteNonQuery(command);
                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ग्राहकको औँठाछाप सफ्टवेयरमा समावेश गरीएको छ ।", false);
                        // Disabling save and moving the combo box back to its first item happens
                        // before the client capture call is queued.
                        SaveButton.Disabled = true;
                        FingerTypeComboBox.SelectedIndex = 0;
                        // Queues a call to the page's client-side beginOperation function with
                        // these three arguments, which runs when the direct event response reaches
                        // the browser.
                        X.AddScript("beginOperation('capture', 'ansisdk', false)");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                        SaveButton.Disabled = true;
                        // ReSharper disable once RedundantJumpStatement
                        return;
                    }
                }
                // ReSharper disable once RedundantCatchClause
                catch (SqlException exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message);
                    SaveButton.Disabled = true;
                    // ReSharper disable once RedundantJumpStatement
                    return;
                }
            }
        }

        /// <summary>
        /// Returns without prompting when the hidden id is empty. Because Page_Load stores 0 when
        /// selectedId is missing, the confirm box is still shown in that case.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            string customerId = IdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(customerId))
                return;

            X.Msg.Confirm("IXVOTIA", "के तपाई छानेको औँठाछाप हटाउन चाहनुहुन्छ?",
                "if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveFingerPrintButton_Click() }").Show();
        }
    }
}
