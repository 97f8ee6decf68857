/*
 * Serves one Ext.Net form that both creates and edits a user, with the mode chosen on first load
 * by the formType query value. EditForm hides the add and reset buttons, locks the user name and
 * fills the fields from the Users row named by selectedId; any other value hides the save button.
 * Adding and saving each use one SqlConnection and one SqlTransaction: first the photo goes to
 * PhotoStorages, then the Users row is written, then, if the permission checkbox is ticked, the
 * user's MenuAccessPermissions rows are replaced. Any SqlException inside those steps shows a
 * message, rolls back and returns, so a partial write is never committed. The photo comes from the
 * upload field or, failing that, from a path kept in Session["CapturedImage"], which is removed
 * after a commit.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using System.Data.Common;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Newtonsoft.Json;


namespace IxtaBex.Sites.Users
{
    public partial class UserAddModify : BasePageClass
    {
        ////------------------------------------------------------         
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration happens only on a full page request; Ext.Net direct events arrive
            // as Ajax requests and skip it.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.User);
            }
            

            // Setup runs only on the first request, not on postbacks such as the button direct
            // events, so values set here are not reset by later events.
            if (!this.IsPostBack)
            {
                // Session["UserId"] must already be set when this page opens; calling ToString on
                // a missing session value throws.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Only the exact text EditForm selects edit mode; any other value, including a
                // missing one, falls to add mode.
                string getFormType = Request["formType"];

                if (getFormType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // A new photo is optional on edit because SaveButton_Click touches
                    // PhotoStorages only when a file or captured image is present; otherwise the
                    // stored photo stays.
                    this.PhotoUpload.AllowBlank = true;
                    // The user name is fixed once created; SaveButton_Click never writes the
                    // UserName column.
                    this.UserNameTextField.Disabled = true;
                    this.PhotoUpload.EmptyText = "उपयोगकर्ताको फोटो परिवर्तन गर्न नयाँ फोटो छान्नुहोस्...";

                    // Convert.ToInt32 gives 0 for a missing selectedId and throws on non-numeric
                    // text. The id is kept in a hidden field so later direct events can read it
                    // back.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.IsActiveCheckbox.Hidden = false;
          
                    // Must run after SelectedId is set, because LoadUsersInfo reads the user id
                    // from that field.
                    this.LoadUsersInfo();
                }
                else
                {
                    // Add mode: only AddNewButton saves, so the save button is hidden.
                    this.SaveButton.Hidden = true;
                    this.RoleComboBox.Focus();
                }
            }
        }


        ////------------------------------------------------------------------
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string sqlStatement = string.Empty;
            string getLastUserId, getLastPhotoId;

            // The password is turned into its stored form before anything else; only the value
            // returned by GetMd5Sum is written to Users, never the raw text.
            string encryptedPassword = SecurityClass.GetMd5Sum(this.PasswordTextField.Text.Trim());

            // IsUserNameAlreadyExist also returns true when its own query fails, so a database
            // error there stops the add as well, after its error message.
            if (IsUserNameAlreadyExist(this.UserNameTextField.Text.Trim()) == true)
            {
                MessageBoxClass.ShowWarningMessage("उपयोगकर्ताको नाम पहिलेनै प्रयोगमा छ। <br /> कृपया नयाँ नाम हाल्नुहोस्!", false, "");
            }
            else
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // The photo, user and permission writes share this transaction, so a failure
                    // at any step leaves none of them stored.
                    using (SqlTransaction transaction = conn.BeginTransaction())
                    {
                        // get last UID
                        sqlStatement = @"INSERT INTO PhotoStorages(Photo) SELECT @Photo; SELECT SCOPE_IDENTITY();";

                        // Inserts the photo row first and returns its new key through
                        // SCOPE_IDENTITY, because the Users insert needs it as PhotoStorageId.
                        using (SqlCommand cmd = new SqlCommand(sqlStatement, conn, transaction))
                        {
                            // Handling the Binary Large Object (BLOB) from the web-cam. 
                            // Convert the posted image into byte stream for storing into database use FromStream method instead of FromFile. The former is use to convert file posted from server using file upload whereas the int later is used for posting images from local file system.

                            if (this.PhotoUpload.PostedFile != null && this.PhotoUpload.PostedFile.FileName != "")
                            {
                                // An uploaded file takes precedence over a webcam capture; the
                                // session image is used only when no file was posted.
                                System.Drawing.Image imgPhoto = System.Drawing.Image.FromStream(this.PhotoUpload.PostedFile.InputStream);
                                // ResizeImage returns the byte array that is stored in the Photo
                                // column.
                                byte[] photoByteData = FormProcessingClass.ResizeImage(imgPhoto);

                                // Allocating memory to store the photo files...................
                                SqlParameter prmPhotoAsBlob = new SqlParameter("@Photo", SqlDbType.Image, photoByteData.Length);
                                prmPhotoAsBlob.Value = photoByteData;
                                cmd.Parameters.Add(prmPhotoAsBlob);
                            }
                            // For from captured image with webcam
                            else
                            {
                                // Convert.ToString turns a missing session value into an empty
                                // string, so the check below covers both "never captured" and
                                // "empty path".
                                string cropTheImage = Convert.ToString(Session["CapturedImage"]);
                                // With no upload and no capture, @Photo is never added and the
                                // INSERT fails with a SqlException. The catch at the end turns
                                // that into a rollback, so adding in practice requires a photo
                                // from one of the two sources.
                                if (cropTheImage != "")
                                {
                                    // The session holds a site-relative path, which Server.MapPath
                                    // turns into a file path on disk.
                                    System.Drawing.Image imgPhoto = System.Drawing.Image.FromFile(Server.MapPath(cropTheImage), true);
                                    byte[] photoByteData = FormProcessingClass.ResizeImage(imgPhoto);

                                    // Allocating memory to store the photo files...................
                                    SqlParameter prmPhotoAsBlob = new SqlParameter("@Photo", SqlDbType.Image, photoByteData.Length);
                                    prmPhotoAsBlob.Value = photoByteData;
                                    cmd.Parameters.Add(prmPhotoAsBlob);
                                }
                            }
                            
                            
                            // This outer catch covers the photo insert and the commit. The later
                            // steps have their own catches that roll back and return before
                            // reaching here.
                            try
                            {
                                // assigning value to the SCOPE_IDENTITY on the previous sql command
                                getLastPhotoId = cmd.ExecuteScalar().ToString();

                                // Saving the Users info on the below sql commands..............
                                sqlStatement = @"INSERT INTO Users(RoleId, UserName, FullName, ContactNumber, EmailAddress, Password, PhotoStorageId) 
                                    SELECT @RoleId, @UserName, @FullName, @ContactNumber, @EmailAddress, @Password, @PhotoStorageId;
                                    SELECT SCOPE_IDENTITY();";

                                // Inserts the user row and again reads SCOPE_IDENTITY to get the
                                // new UserId needed for the permission rows.
                                using (SqlCommand cmd2 = new SqlCommand(sqlStatement, conn, transaction))
                                {
                                    cmd2.Parameters.AddWithValue("@RoleId", this.RoleComboBox.SelectedItem.Value);
                                    // User name and email are stored lower-cased and trimmed; the
                                    // full name goes through UpperCaseWords before it is saved.
                                    cmd2.Parameters.AddWithValue("@UserName", this.UserNameTextField.Text.ToLower().Trim());
                                    cmd2.Parameters.AddWithValue("@FullName", FormProcessingClass.UpperCaseWords(this.FullNameTextField.Text));
                                    cmd2.Parameters.AddWithValue("@ContactNumber", this.ContactNumberTextField.Text.Trim());
                                    cmd2.Parameters.AddWithValue("@EmailAddress", this.EmailAddressTextField.Text.ToLower().Trim());
                                    cmd2.Parameters.AddWithValue("@Password", encryptedPassword);
                                    // The photo key is passed as the text ExecuteScalar produced.
                                    // For example, a new key 42 arrives as "42" and SQL Server
                                    // converts it to the column type.
                                    cmd2.Parameters.AddWithValue("@PhotoStorageId", getLastPhotoId);

                                    try
                                    {
                                        // assigning value to the SCOPE_IDENTITY on the previous sql command
                                        getLastUserId = cmd2.ExecuteScalar().ToString();


                                        // Menu permissions are written only when the checkbox is
                                        // ticked; otherwise the new user gets no
                                        // MenuAccessPermissions rows.
                                        if (this.ChangeMenuPermissionCheckBox.Checked == true)
                                        {
                                            //removing previously, if any assigned menu permission..............
                                            sqlStatement = "DELETE FROM MenuAccessPermissions WHERE UserId=@UserId;";
                                            // For a brand-new user this delete matches nothing. It
                                            // is the same replace-all step the edit path uses.
                                            using (SqlCommand cmd3 = new SqlCommand(sqlStatement, conn, transaction))
                                            {
                                                cmd3.Parameters.AddWithValue("@UserId", getLastUserId);
                                                try
                                                {
                                                    cmd3.ExecuteNonQuery();
                                                }
                                                catch (SqlException sqlEx3)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx3.Number.ToString() + " ~ " + sqlEx3.Message, false, "");
                                                    // Rolling back and returning skips the commit and
                                                    // leaves the form as filled; the using blocks still
                                                    // close the connection.
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                            //// Saving new menu permission..............
                                            foreach (Ext.Net.SelectedListItem item in this.MenuNamesComboBox.SelectedItems)
                                            {
                                                // Runs one INSERT per selected menu, so three picked
                                                // menus mean three commands. Any one failing rolls
                                                // back the whole add, including the user and photo
                                                // rows.
                                                sqlStatement = "INSERT INTO MenuAccessPermissions(UserId, MenuId) SELECT @UserId, @MenuId;";
                                                using (SqlCommand cmd4 = new SqlCommand(sqlStatement, conn, transaction))
                                                {
                                                    cmd4.Parameters.AddWithValue("@UserId", getLastUserId);
                                                    cmd4.Parameters.AddWithValue("@MenuId", item.Value);

                                                    try
                                                    {
                                                        cmd4.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException sqlEx4)
                                                    {
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx4.Number.ToString() + " ~ " + sqlEx4.Message, false, "");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }//// closing for each loop........
                                        }
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        // Reached when the Users insert fails; the rollback also
                                        // removes the photo row inserted earlier in this
                                        // transaction.
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");
                                        transaction.Rollback();
                                        return;
                                    }
                                }
                                // Commit is reached only after every step succeeded. The explicit
                                // Close and Dispose come before the using blocks would release the
                                // connection anyway.
                                transaction.Commit();
                                conn.Close();
                                conn.Dispose();
                                // Removing the capture path keeps the same webcam image from being
                                // reused for the next user added in this session.
                                Session.Remove("CapturedImage");
                                MessageBoxClass.ShowInformationMessage("नयाँ उपयोगकर्ता बनाईएको छ !", false, "");
                                // Clears the form so another user can be entered right away; the
                                // edit path does not reset.
                                this.AddModifyFormPanel.Reset();
                            }
                            catch (SqlException sqlEx)
                            {
                                // Reached when the photo insert fails, which includes the case
                                // where no photo was supplied.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");
                                transaction.Rollback();
                                return;
                            }

                        }//// Closing for sql Photo command 
                    }//// Closing sql transaction
                }//// Closing sql connection

            }
        }


        ////------------------------------------------------------------------
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string sqlStatement = string.Empty;
            string getPhotoStorageId;
            
            
            // This value is written on every save, so whatever is in the password field replaces
            // the stored password.
            string encryptedPassword = SecurityClass.GetMd5Sum(this.PasswordTextField.Text.Trim());
            // Looks up the user's existing photo row before the transaction opens. A new photo
            // overwrites that row in place, so PhotoStorageId in Users never changes on edit.
            getPhotoStorageId = DataExtractionClass.GetPhotoStorageId(this.SelectedId.Value.ToString());

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    // cmd starts with an empty statement. It gets SQL and parameters only when a
                    // new photo exists, and otherwise it is never executed.
                    using (SqlCommand cmd = new SqlCommand(sqlStatement, conn, transaction))
                    {
                        ////  Handling the Binary Large Object (BLOB) from the web-cam. 
                         //// Convert the posted image into byte stream for storing into database use FromStream method instead of FromFile. The former is use to convert file posted from server using file upload whereas the int later is used for posting images from local file system.

                        if (this.PhotoUpload.PostedFile != null && this.PhotoUpload.PostedFile.FileName != "")
                        {
                            // Uses the same precedence as adding: an uploaded file wins over a
                            // webcam capture.
                            System.Drawing.Image imgPhoto = System.Drawing.Image.FromStream(this.PhotoUpload.PostedFile.InputStream);
                            byte[] photoByteData = FormProcessingClass.ResizeImage(imgPhoto);

                            // Updates the existing photo row rather than inserting a new one,
                            // keeping the Users link valid.
                            cmd.CommandText = @"UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                            cmd.CommandType = CommandType.Text;
                            cmd.Connection = conn;
                            SqlParameter prmPhotoStorageId = new SqlParameter("@PhotoStorageId", getPhotoStorageId);
                            cmd.Parameters.Add(prmPhotoStorageId);

                             //// Allocating memory to store the Staff photo files...................
                            SqlParameter prmPhotoAsBlob = new SqlParameter("@Photo", SqlDbType.Image, photoByteData.Length);
                            prmPhotoAsBlob.Value = photoByteData;
                            cmd.Parameters.Add(prmPhotoAsBlob);

                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch (SqlException sqlEx1)
                            {
                                // A failed photo update rolls back and returns before the Users
                                // row is touched.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx1.Number.ToString() + " ~ " + sqlEx1.Message, false, "");
                                transaction.Rollback();
                                return;
                            }
                        }
                        //// For from captured image with webcam
                        else
                        {
                            string cropTheImage = Convert.ToString(Session["CapturedImage"]);
                            // With neither an upload nor a capture, the stored photo is left
                            // unchanged and the code moves straight on to the user update.
                            if (cropTheImage != "")
                            {
                                System.Drawing.Image imgPhoto = System.Drawing.Image.FromFile(Server.MapPath(cropTheImage), true);
                                byte[] photoByteData = FormProcessingClass.ResizeImage(imgPhoto);

                                cmd.CommandText = @"UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                                cmd.CommandType = CommandType.Text;
                                cmd.Connection = conn;
                                SqlParameter prmPhotoStorageId = new SqlParameter("@PhotoStorageId", getPhotoStorageId);
                                cmd.Parameters.Add(prmPhotoStorageId);

                                // Allocating memory to store the Staff photo files...................
                                SqlParameter prmPhotoAsBlob = new SqlParameter("@Photo", SqlDbType.Image);
                                prmPhotoAsBlob.Value = photoByteData;
                                cmd.Parameters.Add(prmPhotoAsBlob);

                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch (SqlException sqlEx1)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx1.Number.ToString() + " ~ " + sqlEx1.Message, false, "");
                                    transaction.Rollback();
                                    return;
                                }
                            }
                        }



                        //// Saving the Users info on the below sql commands..............
                        sqlStatement = @"UPDATE Users SET RoleId=@RoleId, FullName=@FullName, ContactNumber=@ContactNumber, 
                                    EmailAddress=@EmailAddress, Password=@Password, Status=@Status 
                                WHERE UserId=@UserId;";

                        // Updates every editable field except UserName, which stays as it was
                        // created.
                        using (SqlCommand cmd2 = new SqlCommand(sqlStatement, conn, transaction))
                        {
                            cmd2.Parameters.AddWithValue("@RoleId", this.RoleComboBox.SelectedItem.Value);
                            cmd2.Parameters.AddWithValue("@FullName", FormProcessingClass.UpperCaseWords(this.FullNameTextField.Text));
                            cmd2.Parameters.AddWithValue("@ContactNumber", this.ContactNumberTextField.Text.Trim());
                            // Here the email is trimmed but kept in the case the user typed.
                            cmd2.Parameters.AddWithValue("@EmailAddress", this.EmailAddressTextField.Text.Trim());
                            cmd2.Parameters.AddWithValue("@Password", encryptedPassword);
                            // Status takes the active checkbox, which LoadUsersInfo filled from
                            // the stored Status on first load.
                            cmd2.Parameters.AddWithValue("@Status", this.IsActiveCheckbox.Checked);

                            // SelectedId is the id set on first load; it is read back from the
                            // hidden field during this direct event.
                            cmd2.Parameters.AddWithValue("@UserId", this.SelectedId.Value.ToString());
                            try
                            {
                                cmd2.ExecuteNonQuery();
                                                               

                                // saving  menu permission if new settings
                                if (this.ChangeMenuPermissionCheckBox.Checked == true)
                                {
                                    //removing previously, if any assigned menu permission..............
                                    sqlStatement = "DELETE FROM MenuAccessPermissions WHERE UserId=@UserId;";
                                    // Permissions are replaced wholesale: every existing row for
                                    // the user is deleted, then one row is inserted per selected
                                    // menu. For example, a user with menus 1, 2 and 3 who now
                                    // selects only 2 ends with the single row for 2.
                                    using (SqlCommand cmd3 = new SqlCommand(sqlStatement, conn, transaction))
                                    {
                                        cmd3.Parameters.AddWithValue("@UserId", Convert.ToInt32(this.SelectedId.Value));
                                        try
                                        {
                                            cmd3.ExecuteNonQuery();
                                        }
                                        catch (SqlException sqlEx3)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx3.Number.ToString() + " ~ " + sqlEx3.Message, false, "");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }


                                    ////Saving new menu permission..............
                                    foreach (Ext.Net.SelectedListItem item in this.MenuNamesComboBox.SelectedItems)
                                    {
                                        // One INSERT per selected menu; with nothing selected, the
                                        // user ends with no menu permissions at all.
                                        sqlStatement = "INSERT INTO MenuAccessPermissions(UserId, MenuId) SELECT @UserId, @MenuId;";
                                        using (SqlCommand cmd4 = new SqlCommand(sqlStatement, conn, transaction))
                                        {
                                            cmd4.Parameters.AddWithValue("@UserId", Convert.ToInt32(this.SelectedId.Value));
                                            cmd4.Parameters.AddWithValue("@MenuId", item.Value);

                                            try
                                            {
                                                cmd4.ExecuteNonQuery();
                                            }
                                            catch (SqlException sqlEx4)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx4.Number.ToString() + " ~ " + sqlEx4.Message, false, "");
                                                transaction.Rollback();
                                                return;
                                            }
                                        }
                                    }//// closing for each loop........
                                }//// Closing for checkbox control
                            }
                            catch (SqlException sqlEx)
                            {
                                // Reached when the Users update fails; a photo update already made
                                // in this transaction is rolled back with it.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");
                                transaction.Rollback();
                                return;
                            }
                        }
                        // Commits the photo, user and permission changes together. The form is not
                        // reset afterwards, so the edited values stay on screen.
                        transaction.Commit();
                        conn.Close();
                        conn.Dispose();
                        Session.Remove("CapturedImage");
                        MessageBoxClass.ShowInformationMessage("उपयोगकर्ताको विवरण सम्पादन गरिएको छ !", true, "");
                    }//// Closing for sql Photo command 
                }//// Closing sql transaction
            }//// Closing sql connection

        }



        /////------------------------------------------------------------------
        protected void ChangeMenuPermissionCheckBox_Check(object sender, DirectEventArgs e)
        {
            // Keeps the menu picker enabled only while the checkbox is ticked. Both save handlers
            // ignore its selection when the checkbox is clear.
            if (this.ChangeMenuPermissionCheckBox.Checked == true)
            {
                this.MenuNamesComboBox.Disabled = false;
            }
            else
            {
                this.MenuNamesComboBox.Disabled = true;
            }
        }


        ////------------------------------------------------------
        protected void CapturePhotoButton_Click(object sender, DirectEventArgs e)
        {
            // Loads the capture page into the window with nocache, so each press fetches a fresh
            // copy before the window is shown.
            this.CapturePhotoWindow.Call("load", new JRawValue("{ url: '/Sites/Core/CapturePhoto.aspx', params: { formType: 'CapturePhoto'}, nocache: true}"));
            this.CapturePhotoWindow.SetTitle("फोटो खिच्नुहोस्");
            this.CapturePhotoWindow.Reload();
            this.CapturePhotoWindow.Show();
        }

        ////------------------------------------------------------
        protected void SignatureButton_Click(object sender, DirectEventArgs e)
        {
            // The current SelectedId is built into the load parameters as selectedId for the
            // signature page.
            this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/SignaturePanel.aspx', params: { formType: 'CaptureStaffSignature', selectedId: '" + this.SelectedId.Value.ToString() + "'}, nocache: true}"));
            this.PreviewWindow.SetTitle("दस्तखत गर्नुहोस");
            this.PreviewWindow.Icon = Icon.Pencil;
            this.PreviewWindow.Reload();
            this.PreviewWindow.Show();
        }




        ////---------------------------------------------------------------
        protected void LoadUsersInfo()
        {
            // Without an id there is nothing to load, and the fields stay empty.
            if (this.SelectedId.Value == null)
            {
                return;
            }

            string sqlStatement = string.Empty;


            sqlStatement = @"SELECT * FROM Users WHERE UserId=@UserId;";

            // No connection is attached here; the command is handed to
            // DatabaseOperationClass.GetDataTable to run.
            using (SqlCommand cmd = new SqlCommand(sqlStatement))
            {
                cmd.Parameters.AddWithValue("@UserId", this.SelectedId.Value);
                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        // Check the DataTable is not empty
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first row is used. An unknown id returns no rows and leaves
                            // every field empty.
                            this.RoleComboBox.SelectedItem.Value = dt.Rows[0]["RoleId"].ToString();
                            this.UserNameTextField.Text = dt.Rows[0]["UserName"].ToString();
                            this.FullNameTextField.Text = dt.Rows[0]["FullName"].ToString();
                            this.ContactNumberTextField.Text = dt.Rows[0]["ContactNumber"].ToString();
                            this.EmailAddressTextField.Text = dt.Rows[0]["EmailAddress"].ToString();

                            // Status is converted through its text form; a bit column's "True" or
                            // "False" maps back to the checkbox state.
                            this.IsActiveCheckbox.Checked = Convert.ToBoolean(dt.Rows[0]["Status"].ToString());
                        }
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");
                }
            }
        }

        ////---------------------------------------------------------------
        private bool IsUserNameAlreadyExist(string userName)
        {
            string getUserName = string.Empty;
           
            // Any matching row means the name is already taken.
            string sqlStatement = "SELECT UserName FROM Users WHERE UserName=@UserName;";
            using (SqlCommand cmd = new SqlCommand(sqlStatement))
            {
                cmd.Parameters.AddWithValue("@UserName", userName);
                try
                {
                    // An empty result string means no row matched, so the name is free and false
                    // is returned.
                    getUserName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (getUserName == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (SqlException sqlEx)
                {
                    // Shows the error message and then falls through to the final return.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Message, false, "");
                }
            }

            // Reached only after a query error. Returning true makes the caller treat the name as
            // taken and stop the add.
            return true;
        }
               
              

    }

}
