/*
 * Shows a stored document image. The FT and ID request values form a .jpg name, and that file is
 * copied from a folder named after the current database into the temp resources folder. The image
 * control then points at the copy, and a bad or missing name shows a warning instead.
 */
using System;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Core
{
    public partial class DocsPreview : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string FileType = Request["FT"];
            // Without FT nothing is shown. ID is not checked, so a missing ID gives a name such as
            // "A-".
            if (FileType == null) return;

            string DocId = Request["ID"];

            // Example: FT=A and ID=12 give A-12, which later becomes the file A-12.jpg.
            this.ShowDocs(string.Format("{0}-{1}", FileType, DocId));
        }
        protected void ShowDocs(string docId)
        {
            this.DeleteOldFiles();

            string strPath;

            string LoggedInDatabase = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
            string strFolderPath = string.Format(@"D:\Database Backup\Customer Docs\{0}", LoggedInDatabase); ;

            strPath = string.Format(@"{0}.jpg", docId);

            // A name with a character that is invalid in a file name, such as a path separator,
            // gets the warning before any copy.
            if (strPath.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }

            // Only a missing file or folder is caught here; other copy errors propagate.
            try
            {
                CopyToTempFiles(string.Format(@"{0}\{1}", strFolderPath, strPath), strPath);
            }
            catch (System.IO.FileNotFoundException)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }

            this.DocsImage.ImageUrl = string.Format("~/Resources/TempFiles/{0}?T=0000", strPath);
        }
    }
}
