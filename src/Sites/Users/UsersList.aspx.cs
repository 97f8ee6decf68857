/*
 * Backs the user grid page. Its buttons open UserAddModify.aspx inside AddModifyWindow, either in
 * add mode or in edit mode for the row id held in SelectedDataIdHiddenField. Its logout action
 * resets a user's online status, reloads the grid and clears that user's TempBilling data.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.Common;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Newtonsoft.Json;


namespace IxtaBex.Sites.Users
{
    public partial class UsersList : BasePageClass
    {
        //// -------------------------------------------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
        }



        ////------------------------------------------------------------
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // formType AddForm puts UserAddModify into add mode, since any value other than
            // EditForm does.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Users/UserAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ उपयोगकर्ता बनाउनुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }


        //// -------------------------------------------------------------
        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            // The selected row's id is passed on as selectedId, and the edit form converts it to
            // an int.
            string getSelectedRowId = this.SelectedDataIdHiddenField.Value.ToString();

            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Users/UserAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + getSelectedRowId + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("उपयोगकर्ताको विवरण सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }


        ////------------------------------------------------------------
        protected void LogoutUser_Click(object sender, DirectEventArgs e)
        {
            // UserId comes from the extra parameters the client attaches to this direct event.
            string getUserId = e.ExtraParams["UserId"];
            SecurityClass.UpdateUserOnlineTimeStatus(getUserId, 0);
            // The select command is set again before DataBind, so the grid reloads from UsersView
            // ordered by UserId and shows the changed status.
            this.UsersSqlDataSource.SelectCommand = "SELECT * FROM [UsersView] ORDER BY UserId;";
            this.UsersStore.DataBind();

            // Passes the logged-out user's id to ClearTempTable for the TempBilling table, after
            // the grid has been rebound.
            DatabaseOperationClass.ClearTempTable("TempBilling", getUserId);
        }

    }
}
