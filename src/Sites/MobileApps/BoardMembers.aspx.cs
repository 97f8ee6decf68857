/*
 * Maintains a list of board members, each with a name, post, contact number and optional photo.
 * Saving comes through the Save direct method, which checks the name and post. It then inserts
 * when SelectedIdHiddenField is empty and updates the selected row otherwise; EditButton_Click
 * loads the selected row into the form first. Photos are stored under /Resources/AppsUpload/ as
 * BM-{Id}.jpg, so an insert must run before its photo can be saved. Removing a row also deletes
 * its photo file when the given path maps inside that folder, and each change rebinds the grid
 * store.
 */
using System;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.MobileApps
{
    public partial class BoardMembers : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                NameTextField.Focus();
                RefreshGrid();
            }
        }

        /// <summary>
        /// Takes no event arguments, so it runs only through the Save direct method; the checks run
        /// in order, and the first empty required field stops the save and gets the warning and
        /// focus.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (NameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया नाम हाल्नुहोस्!", false, "NameTextField");
            }
            else if (PostTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया पद हाल्नुहोस्!", false, "PostTextField");
            }
            else if (SelectedIdHiddenField.Value.ToString() == "")
            {
                AddNew();
            }
            else
            {
                Edit();
            }
        }

        protected void EditButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Without a selected Id there is nothing to load, so the click does nothing.
            if (SelectedIdHiddenField.Value.ToString() != "")
            {
                LoadDetails();
            }
        }

        /// <summary>
        /// Called from the client with the row Id and its stored image path; the row is deleted
        /// first and the file afterwards.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveRecord(string selectedId, string imagePath)
        {
            string query = "DELETE FROM BoardMembers WHERE Id=@Id;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Id", selectedId);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(command);
                    MessageBoxClass.ShowInformationMessage("विवरण हटाईएको छ ।", false);

                    // The client-supplied path is mapped to disk and checked against the upload
                    // folder before any delete; an empty path maps outside that folder, so nothing
                    // is removed.
                    string imageFile = Server.MapPath(imagePath);
                    if (IsInUploadFolder(imageFile) && System.IO.File.Exists(imageFile))
                    {
                        // Only SqlException is caught, so an I/O error here propagates after the
                        // row is already gone and the success message has been shown.
                        System.IO.File.Delete(imageFile);
                    }
                    RefreshGrid();
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowErrorMessage(sqlex.Message, true, "NP");
                    return;
                }
            }
        }

        protected void AddNew()
        {
            // The batch inserts the row and then returns SCOPE_IDENTITY(), the Id generated by
            // this insert, which GetScalarValue hands back as the new key.
            string query = @"INSERT INTO BoardMembers(Name, Post, ContactNumber) 
                                SELECT @Name, @Post, @ContactNumber
                            SELECT SCOPE_IDENTITY();;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Name", NameTextField.Text.Trim());
                command.Parameters.AddWithValue("@Post", PostTextField.Text.Trim());
                command.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());

                try
                {
                    // The new Id names the photo: for Id 12 the file is
                    // /Resources/AppsUpload/BM-12.jpg.
                    string newImageId = Convert.ToString(DatabaseOperationClass.GetScalarValue(command));
                    string imageUrl;

                    if (PhotoUpload.HasFile)
                    {
                        imageUrl = string.Format("/Resources/AppsUpload/BM-{0}.jpg", newImageId);
                        // SaveAs writes to the physical path mapped from the URL and replaces any
                        // existing file of that name.
                        PhotoUpload.PostedFile.SaveAs(Server.MapPath(string.Format("{0}", imageUrl)));
                    }
                    else
                    {
                        imageUrl = "";
                    }

                    // A second UPDATE stores the path, or an empty string when no photo was
                    // uploaded; it must follow the insert because the path needs the new Id.
                    query = "UPDATE BoardMembers SET ImagePath=@ImagePath WHERE Id=@Id;";
                    using (SqlCommand updateImage = new SqlCommand(query))
                    {
                        updateImage.Parameters.AddWithValue("@ImagePath", imageUrl);
                        updateImage.Parameters.AddWithValue("@Id", newImageId);

                        try
                        {
                            DatabaseOperationClass.ExecuteNonQuery(updateImage);
                            MessageBoxClass.ShowInformationMessage("विवरण थपीएको छ ।", false);
                            AddModifyFormPanel.Reset();
                            NameTextField.Focus();
                            RefreshGrid();
                        }
                        catch (SqlException sqlex)
                        {
                            // By this point the row already exists and any photo is on disk; only
                            // the path update has failed.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Message, false);
                            return;
                        }
                    }
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlex.Number.ToString(), sqlex.Message), false);
                    return;
                }
            }
        }

        protected void Edit()
        {
            string id = SelectedIdHiddenField.Value.ToString();
            string imageUrl;
            // A new upload reuses the BM-{Id}.jpg name, so it overwrites the member's previous
            // photo rather than adding a file.
            if (PhotoUpload.HasFile)
            {
                imageUrl = string.Format("/Resources/AppsUpload/BM-{0}.jpg", id);
                PhotoUpload.PostedFile.SaveAs(Server.MapPath(string.Format("{0}", imageUrl)));
            }
            else
            {
                // Without an upload, the path loaded by LoadDetails is written back unchanged, so
                // editing the text keeps the photo.
                if (ImagePathHiddenField.Value.ToString() == "")
                {
                    imageUrl = "";
                }
                else
                {
                    imageUrl = ImagePathHiddenField.Value.ToString();
                }
            }

            string query = @"UPDATE BoardMembers SET Name=@Name, Post=@Post, 
                                ContactNumber=@ContactNumber, ImagePath=@ImagePath 
                            WHERE Id=@Id;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Name", NameTextField.Text.Trim());
                command.Parameters.AddWithValue("@Post", PostTextField.Text.Trim());
                command.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                command.Parameters.AddWithValue("@ImagePath", imageUrl);
                command.Parameters.AddWithValue("@Id", SelectedIdHiddenField.Value.ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(command);
                    MessageBoxClass.ShowInformationMessage("विवरण सम्पादन गरीएको छ ।", false);
                    AddModifyFormPanel.Reset();
                    NameTextField.Focus();
                    RefreshGrid();
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlex.Number.ToString(), sqlex.Message), false);
                    return;
                }
            }
        }

        /// <summary>
        /// Resolves both paths with GetFullPath, which removes ".." segments, and compares them
        /// case-insensitively. The trailing separator stops a sibling folder from matching: with
        /// the folder C:\site\Resources\AppsUpload\, the file C:\site\Resources\AppsUploadOld\a.jpg
        /// does not start with it and returns false.
        /// </summary>
        private bool IsInUploadFolder(string fullPath)
        {
            string uploadFolder = System.IO.Path.GetFullPath(Server.MapPath("/Resources/AppsUpload/"));
            if (!uploadFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                uploadFolder += System.IO.Path.DirectorySeparatorChar;
            }
            return System.IO.Path.GetFullPath(fullPath).StartsWith(uploadFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void RefreshGrid()
        {
            // Reassigning the select command and rebinding the store reloads every row, ordered by
            // Id.
            BoardMembersSqlDataSource.SelectCommand = "SELECT * FROM BoardMembers ORDER BY Id;";
            BoardMembersStore.DataBind();
        }

        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        /// <summary>
        /// Fills the form from the selected row; ImagePathHiddenField keeps the current photo path
        /// so Edit can write it back when no new file is uploaded.
        /// </summary>
        protected void LoadDetails()
        {
            string query = "SELECT * FROM BoardMembers WHERE Id=@Id;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@Id", SelectedIdHiddenField.Value.ToString());

                using (var dataTable = DatabaseOperationClass.GetDataTable(command))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        NameTextField.Text = dataTable.Rows[0]["Name"].ToString();
                        PostTextField.Text = dataTable.Rows[0]["Post"].ToString();
                        ContactNumberTextField.Text = dataTable.Rows[0]["ContactNumber"].ToString();
                        ImagePathHiddenField.Value = dataTable.Rows[0]["ImagePath"].ToString();
                        SelectedIdHiddenField.Value = dataTable.Rows[0]["Id"].ToString();
                    }
                }
            }
        }
    }
}
