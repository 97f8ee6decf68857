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
                            // Marks the user online (1) on every accepted load. LogOut writes 0.
                            SecurityClass.UpdateUserOnlineTimeStatus(userId, 1);
                            // Base Load runs only after every check passes, so a derived page's
                            // Load handlers never run for a failed check.
                            base.OnLoad(e);
                        }
                    }
                }
            }
        }

        private void LogOut(string type)
        {
            // Cleanup is keyed by UserLoggedIn, not UserId, and is skipped when that value is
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

            // Any other type only ends the session, with no redirect.
            if (type == "Relogin")
            {
                // Redirect ends the current response, so nothing after the logout runs.
                Response.Redirect("~/Login.aspx?Type=Relogin");
            }
        }


    }
}
