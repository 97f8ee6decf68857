/*
 * Shows a stored customer document image. On the first load the CustomerId query value is kept in
 * a hidden field. The show-documents event then builds a file name from the chosen document type
 * and that id, and looks for it in a backup folder named after the current database. It copies the
 * file into the site's temp files and points the image control at the copy; a missing file, a
 * missing folder or an invalid name all end in the same warning.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class GeneralProfile : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string customerId = Context.Request.QueryString["CustomerId"];
                CustomerIdHiddenField.Value = customerId;
            }
        }

        /// <summary>
        /// DeleteOldFiles runs before anything else, and the file-name check runs before any file
        /// access. For example, type "PP" with id "12" reads D:\Database Backup\Customer
        /// Docs\&lt;database&gt;\PP-12.jpg.
        /// </summary>
        protected void ShowDocsButton_Click(object sender, DirectEventArgs e)
        {
            DeleteOldFiles();
            string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
            string backUpFolderLocation = $@"D:\Database Backup\Customer Docs\{databaseName}";
            string fileName = $"{DocumentTypeComboBox.SelectedItem.Value}-{CustomerIdHiddenField.Value}.jpg";
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false);
                return;
            }
            try
            {
                CopyToTempFiles($@"{backUpFolderLocation}\{fileName}", fileName);
            }
            catch (FileNotFoundException)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false);
                return;
            }
            catch (DirectoryNotFoundException)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false);
                return;
            }

            // The image URL is set only after the copy succeeds, so every early return leaves the
            // previous image in place.
            DocsImage.ImageUrl = $"~/Resources/TempFiles/{fileName}?T=0001";
        }
    }
}
