/* Purpose: To entry remarks or comments that would be used by meter reader for signifying meter reading in the AndroidReadMeter Application */

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using System;
using System.Data.SqlClient;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingRemarksList : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AddNewButton.Focus();
        }

        /// <summary>
        /// Points AddModifyWindow at the add/edit page with formType AddForm. nocache asks the
        /// loader not to reuse cached content, and the window is reloaded and then shown, so a form
        /// from an earlier edit is not kept.
        /// </summary>
        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Billing/MeterReading/MeterReadingRemarkAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ कैफियत थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            // JavaScriptStringEncode escapes the id before it is placed inside a quoted string of
            // the loader script. A quote in the value then cannot end that string.
            string selectedKey = System.Web.HttpUtility.JavaScriptStringEncode(SelectedDataIdHiddenField.Value.ToString());
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Billing/MeterReading/MeterReadingRemarkAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + selectedKey + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("कैफियतलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Called by the confirm dialog from ConfirmBox after "yes". On "1" it reloads Store1,
        /// disables the edit and delete buttons and clears the hidden id, so no old selection is
        /// left.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            string errMessage = string.Empty;
            string sqlText = string.Empty;

            string selectedKey = SelectedDataIdHiddenField.Value.ToString();
            if (selectedKey == null)
            {
                return;
            }

            sqlText = @"DELETE FROM MeterReadingRemarks WHERE RemarksId=@RemarksId;";
            using (SqlCommand delCmd = new SqlCommand(sqlText))
            {
                delCmd.Parameters.AddWithValue("@RemarksId", selectedKey);
                try
                {
                    errMessage = DatabaseOperationClass.ExecuteNonQuery(delCmd);
                    if (errMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("कैफियत सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");                        
                        Ext.Net.X.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(errMessage, false, "");
                        return;
                    }                    
                }
                catch (SqlException sqlEx)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(sqlEx.Number.ToString() + " ~ " + sqlEx.Message, false, "");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only when a row is selected. Choosing "yes" calls
        /// DeleteButton_Click on the server through Ext.net.DirectMethods.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            string idToDelete = SelectedDataIdHiddenField.Value.ToString();

            if (string.IsNullOrEmpty(idToDelete))
            {
                return;
            }
            Ext.Net.X.Msg.Confirm("IXVOTIA", "के तपाई यो कैफियतलाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        /// <summary>
        /// With no row selected this does nothing. AddNew has no such check, because adding needs
        /// no selection.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Edit()
        {
            var selectedKey = SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(selectedKey))
            {
                return;
            }
            EditButton_Click();
        }
    }
}
