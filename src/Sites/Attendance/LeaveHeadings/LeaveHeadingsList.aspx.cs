/*
 * Shows leave headings in a grid with add, edit and delete actions. Add and edit load the
 * add/modify page into AddModifyWindow, passing formType and, for edits, the selected id. Deletion
 * takes two round trips: ConfirmBox shows a dialog, and its yes button calls DeleteButton_Click as
 * a direct method. Edit and delete both read the selected row id from SelectedDataIdHiddenField.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Attendance.LeaveHeadings
{
    public partial class LeaveHeadingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // The loaded page reads formType to choose add mode; nocache asks for a fresh copy
            // rather than a cached one.
            this.AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Attendance/LeaveHeadings/LeaveHeadingAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ बिदाको प्रकार थप्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string selectedDataId = this.SelectedDataIdHiddenField.Value.ToString();
            // JavaScriptStringEncode escapes quotes in the id so it cannot end the quoted
            // JavaScript string early.
            this.AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Attendance/LeaveHeadings/LeaveHeadingAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("बिदाको प्रकारलाई सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
         
        }
        
        /// <summary>
        /// The DirectMethod attribute exposes this to the browser as
        /// Ext.net.DirectMethods.DeleteButton_Click, which the confirm dialog calls.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            string strQuery;
            string result = string.Empty;
                      
            string selectedDataId = this.SelectedDataIdHiddenField.Value.ToString();

            if (selectedDataId == null)
            {
                return;
            }

            strQuery = @"DELETE FROM LeaveHeadings WHERE LeaveHeadingId=@LeaveHeadingId;";

            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@LeaveHeadingId", selectedDataId);

                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("बिदाको सेटिङ्ग हटाईएको छ!", false, "");
                        // The deleted row had been the selection, so the grid is reloaded, the
                        // buttons that need a selection are disabled and the stored id is cleared.
                        Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        this.SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
          }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            // The script runs only when the user presses yes; any other answer leaves the record
            // in place.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो बिदाको सेटिङ्ग हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

    }
}
