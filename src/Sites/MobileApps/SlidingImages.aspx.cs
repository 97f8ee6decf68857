/*
 * Manages numbered slides in the SlidingImages table. Saving stores an uploaded photo under a file
 * name built from the chosen slide number and writes that path to the slide's row. Removing blanks
 * a row's path by Id and deletes its file, but only when GetUploadFilePath confirms the file lies
 * inside the AppsUpload folder. Both operations finish with RefreshGrid, which resets the data
 * source's select text and rebinds Store1.
 */
using System;
using System.Data.SqlClient;
using Ext.Net;
using System.IO;


namespace IxtaBex.Sites.MobileApps
{
    public partial class SlidingImages : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                SlideNumberComboBox.Focus();
                RefreshGrid();
            }
        }

        protected void SaveButton_Click()
        {
            // Without a slide number there is no row to update and no file name to build, so the
            // save stops with a warning aimed at the combo box.
            if (SlideNumberComboBox.Text == "")
            { ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया फोटो क्र.सं. छान्नुहोस् !", false, "SlideNumberComboBox"); return; }

            string filePath;
            if (PhotoUpload.HasFile)
            {
                // The name depends only on the slide number, so slide 3 gives
                // /Resources/AppsUpload/SI-3.jpg, and a new upload for that slide writes over the
                // earlier file.
                filePath = string.Format("/Resources/AppsUpload/SI-{0}.jpg", SlideNumberComboBox.SelectedItem.Value);
                PhotoUpload.PostedFile.SaveAs(Server.MapPath(string.Format("{0}", filePath)));
            }
            else
            { filePath = ""; }
      
            // When no file was chosen, filePath is an empty string, so this update blanks that
            // slide's ImagePath.
            string countString = "UPDATE SlidingImages SET ImagePath=@ImagePath WHERE SlideNumber=@SlideNumber;";
            using (SqlCommand cmd = new SqlCommand(countString))
            {
                cmd.Parameters.AddWithValue("@ImagePath", filePath);
                cmd.Parameters.AddWithValue("@SlideNumber", SlideNumberComboBox.SelectedItem.Value);

                try
                {
                    // The return value is not checked: the success message, form reset and refresh
                    // follow whenever no SqlException is thrown.
                    ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(cmd);
                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("फोटो थपीएको छ ।", false, "");
                    AddModifyFormPanel.Reset();
                    SlideNumberComboBox.Focus();
                    RefreshGrid();
                }
                catch (SqlException ex)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        [DirectMethod]
        public void RemoveRecord(string selectedId, string imagePath)
        {
            // The row is matched by Id rather than slide number, and it stays in the table with
            // only its path blanked.
            string countString = "UPDATE SlidingImages SET ImagePath='' WHERE Id=@Id;";
            using (SqlCommand cmd = new SqlCommand(countString))
            {
                cmd.Parameters.AddWithValue("@Id", selectedId);

                try
                {
                    ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(cmd);

                    ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("फोटो हटाईएको छ ।", false, "");

                    string physicalPath = GetUploadFilePath(imagePath);
                    // The file is deleted after the database update, and only when the path
                    // resolves into the upload folder and the file exists.
                    if (physicalPath != null && File.Exists(physicalPath))
                    {
                        File.Delete(physicalPath);
                        
                    }

                    RefreshGrid();
                }
                catch (SqlException ex)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Maps a site-relative image path to a physical path and returns it only when it lies
        /// under /Resources/AppsUpload/. Null or empty input, or a path outside that folder, gives
        /// null.
        /// </summary>
        private string GetUploadFilePath(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
                return null;

            // The folder path is made to end in exactly one separator so the prefix test matches
            // whole folder names; otherwise a sibling such as AppsUploadOld would pass StartsWith.
            string uploadFolder = Path.GetFullPath(Server.MapPath("/Resources/AppsUpload/"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments, so /Resources/AppsUpload/../x.jpg resolves
            // outside the folder and is refused.
            string fullPath = Path.GetFullPath(Server.MapPath(imagePath));

            return fullPath.StartsWith(uploadFolder, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        private void RefreshGrid()
        {

            // Rows are listed in Id order before Store1 is bound again.
            SqlDataSource.SelectCommand = "SELECT * FROM SlidingImages ORDER BY Id;";
            Store1.DataBind();
        }

        /// <summary>
        /// This is a client-callable entry that runs the same save as the button.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }
    }
}
