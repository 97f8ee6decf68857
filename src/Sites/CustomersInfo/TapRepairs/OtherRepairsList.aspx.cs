/*
 * Code-behind for a tap-repair list page whose toolbar actions reach the server as Ext.Net
 * DirectMethods. Add and edit load a separate add/modify page into a shared popup window, with the
 * edit case passing the selected row id. Delete first asks for confirmation and then runs a
 * parameterised SQL delete. Every action reads the current row id from the hidden field
 * SelectedDataIdHiddenField.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;
using System.Data.SqlClient;
using Ext.Net;


namespace IxtaBex.Sites.CustomersInfo.TapRepairs
{
    public partial class OtherRepairsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void AddNewButton_Click()
        {
            // The window fetches the add/modify page with formType AddForm, and nocache asks for a
            // fresh copy on every open.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapRepairs/OtherRepairAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("मर्मत दर्ता गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string selectedDataStrId = SelectedDataIdHiddenField.Value.ToString();

            // JavaScriptStringEncode escapes quotes and backslashes so the id stays inside the
            // single-quoted literal of this raw script.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapRepairs/OtherRepairAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedDataStrId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("मर्मत विवरण सम्पादन गर्नुहोस्");
            AddModifyWindow.Icon = Ext.Net.Icon.ApplicationFormEdit;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            String sqlText;
            string msg = string.Empty;

            string selectedDataStrId = SelectedDataIdHiddenField.Value.ToString();
            if (selectedDataStrId == null)
                return;

            sqlText = @"DELETE FROM TapRepairs WHERE TapRepairId=@TapRepairId;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                // The id is sent as a string parameter rather than being concatenated into the SQL
                // text.
                cmd.Parameters.AddWithValue("@TapRepairId", selectedDataStrId);

                try
                {
                    msg = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // A returned "1" means one row was deleted; any other string is shown in the
                    // error box as it is.
                    if (msg == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("धारा मर्मतको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");
                        // After a delete, the grid store is reloaded and Edit and Delete are
                        // disabled, because no row is selected any more.
                        Ext.Net.ExtNet.AddScript("TapRepairStore.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }                 
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(msg, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // Shows the SQL error number and message joined by " ~ ".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
        }

        protected void ShowButton_Click()
        {

        }

        /// <summary>
        /// These wrappers let client script call the protected handlers through
        /// Ext.net.DirectMethods.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }
        [Ext.Net.DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            string selectedDataStrId = SelectedDataIdHiddenField.Value.ToString();
            // Without a selected id, no confirmation box is shown.
            if (string.IsNullOrEmpty(selectedDataStrId))
                return;

            string strId = SelectedDataIdHiddenField.Value.ToString();

            // The first block calls the delete DirectMethod only on Yes, and the second block sits
            // outside the if, so the hidden field is cleared for any button.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो धारा मर्मत विवरण हटाउन चाहनुहुन्छ?",
                    //Does this after the result button is selected
                   @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();


        }

        [DirectMethod]
        public void ShowRecord()
        {
            ShowButton_Click();
        }
    }
}
