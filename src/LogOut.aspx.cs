using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.SecurityLayer;

namespace IxtaBex
{
    public partial class LogOut : BasePageClass
    {
        /// <summary>
        /// 
        /// THIS CLASS WILL BE USED TO REMOVE SESSIONS ON LOGOUT
        ///
        /// </summary>

        protected void Page_Load(object sender, EventArgs e)
        {

                //Current user set to offline

                if(Session["UserLoggedIn"]!=null)
                {
                    // Read the user id before the session is cleared below, since both cleanup
                    // calls need it.
                    string userId = Session["UserLoggedIn"].ToString();
                    // Runs only for a logged-in session, so an expired session leaves its
                    // TempBilling rows in place.
                    DatabaseOperationClass.ClearTempTable("TempBilling", userId);
                    SecurityClass.UpdateUserOnlineTimeStatus(userId, 0);
                }


                // Set session variables to blank
                Session["UserId"] = null;
                Session["RoleId"] = null;
                // Clear all the session
                Session.Clear();
                Session.RemoveAll();
                // Release all resources allocated within this session
                Session.Abandon();
        }
    }
}
