/*
 * Lets a page load only when the database connection is up and the session holds a non-blank
 * UserId and RoleId for a user marked online. Any failed check ends the session through LogOut and
 * redirects to the login page. After all checks pass, the user's online status is updated with 1
 * and normal page loading continues. CopyToTempFiles and DeleteOldFiles manage the shared preview
 * folder, with file age measured against the session timeout.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.SecurityLayer;

namespace IxtaBex.ApplicationLogic
{
    public class BasePageClass : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            if (!DatabaseOperationClass.DatabaseConnectionStatus())
            {
                LogOut("Relogin");
            }
            else
            {
                if ((Session["UserId"] == null) || (Session["RoleId"] == null))
                {
                    LogOut("Relogin");
                }
                else
                {
                    string roleId = Session["RoleId"].ToString();
                    string userId = Session["UserId"].ToString();

                    // The null checks above make these ToString calls safe; this branch catches
                    // values that exist but are empty or whitespace.
                    if (string.IsNullOrWhiteSpace(Session["UserId"].ToString()) ||
                        string.IsNullOrWhiteSpace(Session["RoleId"].ToString()))
                    {
                        LogOut("Relogin");
                    }
                    else
                    {
                        if (!SecurityClass.IsUserStatusOnline(userId))
                        {
                            LogOut("Relogin");
                        }
                        else
                        {
                            SecurityClass.UpdateUserOnlineTimeStatus(userId, 1);
                            // Base loading runs only on this path, so a derived page's Load
                            // handlers never run for a session that failed a check.
                            base.OnLoad(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a stored document into /Resources/TempFiles for preview. The copy is stamped
        /// now, so another user's DeleteOldFiles leaves it for the session timeout.
        /// </summary>
        protected void CopyToTempFiles(string sourcePath, string fileName)
        {
            string targetPath = Server.MapPath("/Resources/TempFiles/" + fileName);
            System.IO.File.Copy(sourcePath, targetPath, true);
            // File.Copy keeps the source's last write time, so without this stamp an old document
            // could be removed by the next DeleteOldFiles call.
            System.IO.File.SetLastWriteTimeUtc(targetPath, DateTime.UtcNow);
        }

        /// <summary>
        /// Deletes the preview copies in /Resources/TempFiles older than the session timeout; a
        /// file in use is left in place.
        /// </summary>
        protected void DeleteOldFiles()
        {
            // With a 20-minute timeout at 10:30 UTC, the cutoff is 10:10: a file written at 10:05
            // is deleted and one written at 10:15 is kept.
            DateTime cutoff = DateTime.UtcNow.AddMinutes(-Session.Timeout);
            foreach (System.IO.FileInfo file in new System.IO.DirectoryInfo(Server.MapPath("/Resources/TempFiles")).GetFiles())
            {
                if (file.LastWriteTimeUtc >= cutoff) continue;
                try { file.Delete(); } catch (System.IO.IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        private void LogOut(string type)
        {
            // Cleanup is keyed on UserLoggedIn, not UserId, and is skipped when that key is
            // absent.
            if (Session["UserLoggedIn"] != null)
            {
                string userloggedIn = Session["UserLoggedIn"].ToString();
                DatabaseOperationClass.ClearTempTable("TempBilling", userloggedIn);
                SecurityClass.UpdateUserOnlineTimeStatus(userloggedIn, 0);
            }

            Session["UserId"] = null;
            Session["RoleId"] = null;
            Session.Clear();
            Session.RemoveAll();
            Session.Abandon();

            // Only the "Relogin" type redirects; any other value just ends the session.
            if (type == "Relogin")
            {
                Response.Redirect("~/Login.aspx?Type=Relogin");
            }
        }


    }
}
