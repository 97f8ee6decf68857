/*
 * Lets a user change a password. The page keeps the target UserId in a hidden field.
 * SaveButton_Click checks that the two new entries match and that the MD5 of the entered old
 * password equals the Password stored in Users, and only then calls UpdatePassword, which stores
 * the MD5 of the new password. Outcomes and SQL errors are shown through MessageBoxClass.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.SecurityLayer;


namespace IxtaBex.Sites.Core
{
    public partial class ChangePassword : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            // X.IsAjaxRequest is true for Ext.Net direct events such as the save click, so
            // focusing the field and registering the icon happen only on full page requests.
            if (!X.IsAjaxRequest)
            {
                OldPasswordTextField.Focus();
                ResourceManager1.RegisterIcon(Icon.Lock);
            }

            if (!IsPostBack)
            {
                // Set only on the first load, so postbacks keep the original id. A missing UserId
                // request value converts to 0 through Convert.ToInt32(null), and a non-numeric one
                // throws FormatException.
                this.UserIdHiddenField.Value = System.Convert.ToInt32(Request["UserId"]);
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string getOldPassword = string.Empty;
            string md5Password = string.Empty;

            //check if new password and re-enter the  new password
            //match with each other or not
            //if not match then show error.
            if (NewPasswordTextField.Text != ReenterNewPasswordTextField.Text)
            {
                MessageBoxClass.ShowErrorMessage("नयाँ पासवर्ड हालेको मिलेन । कृपया दुबै ठाउँमा एउटै पासवर्ड हाल्नुहोस् ।", false, "NP");
                ReenterNewPasswordTextField.Focus();
            }
            else //after checking new password and re-enter the new password matches 
            {
                //then check the old password first
                try
                {
                    // The old password is compared as MD5 text from SecurityClass.GetMd5Sum, so
                    // the stored Password must be in the same format for the check to pass.
                    md5Password = SecurityClass.GetMd5Sum(OldPasswordTextField.Text);

                    string sql = "SELECT * FROM Users WHERE UserId=@UserId;";

                    using (SqlCommand comm = new SqlCommand(sql))
                    {
                        comm.Parameters.AddWithValue("@UserId", UserIdHiddenField.Value);

                        using (DataTable dt = DatabaseOperationClass.GetDataTable(comm))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                // Only the first row is read. If no Users row has this id,
                                // getOldPassword keeps its initial value for the comparison below.
                                getOldPassword = dt.Rows[0]["Password"].ToString();
                            }

                            //if old password != entrd password
                            //show invalid old password message and do nothing
                            if (getOldPassword != md5Password)
                            {
                                MessageBoxClass.ShowInformationMessage("माफ गर्नुहोला, तपाईको पुरानो पासवर्ड मिलेन ।", false, "");
                                return;
                            }
                            else //if old password = entered password
                            {
                                //then change the password with the new password
                                //update Users with new password
                                UpdatePassword(sender, e);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors are shown as the error number and message joined by " ~ ". Other
                    // exception types are not caught here.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }

            }
        }

        /// <summary>
        /// Hashes NewPasswordTextField with the same MD5 helper the old-password check uses, so a
        /// later run of that check can match it. The Users row is chosen by the hidden UserId.
        /// </summary>
        protected void UpdatePassword(object sender, EventArgs e)
        {
            string returnString = string.Empty;

            //Get MD5 of the password to store it in database
            string password = SecurityClass.GetMd5Sum(NewPasswordTextField.Text);

            string sql = "UPDATE Users SET Password=@Password WHERE UserId=@UserId;";

            using (SqlCommand comm = new SqlCommand(sql))
            {
                comm.Parameters.AddWithValue("@Password", password);
                comm.Parameters.AddWithValue("@UserId", UserIdHiddenField.Value);

                try
                {
                    returnString = DatabaseOperationClass.ExecuteNonQuery(comm);
                    // DatabaseOperationClass.ExecuteNonQuery returns a string. Only the exact text
                    // "1" counts as success; any other returned string is shown to the user as an
                    // error message.
                    if (returnString == "1") //Update Successful
                    {
                        MessageBoxClass.ShowInformationMessage("तपाईको पासवर्ड परिवर्तन भएको छ !", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(returnString, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // The update only runs after the old-password check, and SQL errors raised by
                    // it are shown in the same number ~ message form as in SaveButton_Click.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }

            }
        }

    }
}
