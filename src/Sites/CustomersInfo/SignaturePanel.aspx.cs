/*
 * Takes a signature as base64 text from the page and stores the decoded image either as a customer
 * row in CustomersFingerPrints or on a staff user's record, depending on the form type from the
 * query string. Page_Load keeps the selected id and form type in hidden fields on first load, and
 * the save and remove handlers read them from there later. Removal takes two steps: ConfirmBox
 * shows a yes/no prompt, and its yes button calls RemoveSignatureButton_Click as a direct method.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Data.SqlClient;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class SignaturePanel : BasePageClass
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
               
                // Convert.ToInt32 turns a missing selectedId into 0 and throws on non-numeric
                // text.
                IdHiddenField.Value = Convert.ToInt32(Request["selectedId"]);
                string fType = Request["formType"];
                FormTypeHiddenField.Value = fType;
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // An empty box means no signature has been captured yet, so nothing is saved.
            if (Base64TextBox.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया पहिले दस्तखत लिनुहोस् ।");
                return;
            }
            // FromBase64String throws FormatException if the text is not valid base64.
            Byte[] bytes = Convert.FromBase64String(Base64TextBox.Text);

            // Only the exact value CaptureStaffSignature writes to Users. Any other form type,
            // including empty, treats the id as a customer id.
            if (FormTypeHiddenField.Value.ToString() == "CaptureStaffSignature")
            {
                SaveUserImageToDatabase(IdHiddenField.Value.ToString(), bytes);
            }
            else
            {
                SaveImageToDatabase(IdHiddenField.Value.ToString(), bytes);
            }
        } 

        /// <summary>
        /// Deletes every type 0 row for the customer. A result of "1" is reported as success and
        /// any other result string is shown as a user-facing error.
        /// </summary>
        [DirectMethod]
        public void RemoveSignatureButton_Click()
        {
            string sqlQuery = "DELETE FROM CustomersFingerPrints WHERE CustomerId=@CustomerId AND Type=0;";
            using (SqlCommand myCMD = new SqlCommand(sqlQuery))
            {
                myCMD.Parameters.AddWithValue("@CustomerId", IdHiddenField.Value.ToString());
                try
                {
                    string result = DatabaseOperationClass.ExecuteNonQuery(myCMD);
                    if (result == "1")
                        MessageBoxClass.ShowInformationMessage("ग्राहकको दस्तखत हटाईएको छ ।");
                    else
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                    return;
                }
            }
        }
             
        /// <summary>
        /// Inserts a new row instead of replacing one, so each save adds another type 0 image for
        /// the customer. RemoveSignatureButton_Click deletes them all together.
        /// </summary>
        private void SaveImageToDatabase(string customerId, byte[] fpImage)
        {
            string resultt;
            string sqlQuery;
            sqlQuery = @"INSERT INTO CustomersFingerPrints(CustomerId, Type, FPImage, EntryByUserId)
                            SELECT @CustomerId, 0, @FPImage, @EntryByUserId;";
            SqlCommand myCMD = new SqlCommand(sqlQuery);
            try
            {
                // Create paramater object and add to command object.
                SqlParameter par1 = new SqlParameter("@CustomerId", customerId);
                myCMD.Parameters.Add(par1);

                // The image parameter is typed as SqlDbType.Image and sized to the decoded byte
                // count.
                SqlParameter param = new SqlParameter("@FPImage", SqlDbType.Image, fpImage.Length);
                param.Value = fpImage;
                myCMD.Parameters.Add(param);

                // The entering user comes from the session, not from the hidden field set at load.
                SqlParameter par5 = new SqlParameter("@EntryByUserId", Session["UserId"].ToString());
                myCMD.Parameters.Add(par5);
                //Execute the command
                try
                {
                    resultt = DatabaseOperationClass.ExecuteNonQuery(myCMD);
                    if (resultt == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ग्राहकको दस्तखत सफ्टवेयरमा समावेश गरीएको छ ।", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultt);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                    return;
                }
            }
            finally
            {
                // Disposes the command on every path, including the early returns above.
                if (myCMD != null) { myCMD.Dispose(); }
            }
        }

        /// <summary>
        /// Overwrites the user's SignatureImage in place, so a new capture replaces the old one
        /// instead of adding a row.
        /// </summary>
        private void SaveUserImageToDatabase(string userId, byte[] fpImage)
        {
            string resultt;
            string sqlQuery;
            sqlQuery = @"UPDATE Users SET SignatureImage=@SignatureImage WHERE UserId=@UserId;";
            SqlCommand myCMD = new SqlCommand(sqlQuery);
            try
            {
                // Create paramater object and add to command object.
                SqlParameter par1 = new SqlParameter("@UserId", userId);
                myCMD.Parameters.Add(par1);

                SqlParameter param = new SqlParameter("@SignatureImage", SqlDbType.Image, fpImage.Length);
                param.Value = fpImage;
                myCMD.Parameters.Add(param);

                //Execute the command
                try
                {
                    resultt = DatabaseOperationClass.ExecuteNonQuery(myCMD);
                    if (resultt == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("उपयोगकर्ताको दस्तखत सफ्टवेयरमा समावेश गरीएको छ ।", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultt);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowErrorMessage(sqlEx.Message, false, "NP");
                    return;
                }
            }
            finally
            {
                if (myCMD != null) { myCMD.Dispose(); }
            }
        }

        /// <summary>
        /// Does nothing when the hidden id is empty. Otherwise the dialog's client callback calls
        /// RemoveSignatureButton_Click only when the user presses yes.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            string id = IdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई दस्तखत हटाउन चाहनुहुन्छ?",
                   "if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveSignatureButton_Click() }")
                .Show();
        }
    }
}
