/*
 * Backs a list page for tap transfer types. Add and Edit load a separate add/modify page into a
 * popup window, passing the form type and, for edits, the id kept in SelectedDataIdHiddenField.
 * That hidden field is the state the edit and delete handlers share. Deletion takes two steps:
 * ConfirmBox shows a yes/no prompt whose client script calls DeleteButton_Click as a direct
 * method. A successful delete refreshes the grid store and clears the selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo.TapTransferTypes
{
    public partial class TapTransferTypesList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // The formType param tells the add/modify page which form to build, and nocache makes
            // it fetch fresh content each time.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapTransferTypes/TapTransferTypeAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ धारा नामसारीको प्रकार थप्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string selectedId = ((object)this.SelectedDataIdHiddenField.Value).ToString();


            // The selected id is sent with formType 'EditForm' so the add/modify page can work on
            // that record.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapTransferTypes/TapTransferTypeAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + selectedId + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("धारा नामसारीको प्रकारलाई सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }



        /// <summary>
        /// DirectMethod lets the confirm prompt's client script call this method by name from the
        /// browser.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string result = string.Empty;

            string tapTransferTypeId = ((object)this.SelectedDataIdHiddenField.Value).ToString();
            if ((tapTransferTypeId) == null)
            {
                return;
            }
            else
            {
                string strQuery = "DELETE FROM TapTransferTypes WHERE TapTransferTypeId=@TapTransferTypeId;";

                using (SqlCommand myCommand = new SqlCommand(strQuery))
                {
                    myCommand.Parameters.AddWithValue("@TapTransferTypeId", tapTransferTypeId);
                    try
                    {
                        // The helper returns a string. Only "1" counts as success, and any other
                        // returned text is shown to the user as an error.
                        result = DatabaseOperationClass.ExecuteNonQuery(myCommand);
                        if (result == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("धारा नामसारीको प्रकार हटाईएको छ!", false, "");
                            // No row is selected after the reload, so Edit and Delete are disabled
                            // until a new selection is made.
                            Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                            // Clearing the id stops a later edit or delete from reusing the
                            // removed record's id.
                            this.SelectedDataIdHiddenField.SetValue(null);
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }
                    }
                    catch (SqlException myException)
                    {
                        // SQL errors are shown as "number ~ message".
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", myException.Number.ToString(), myException.Message), false, "");
                    }
                }
            }
        }



        [DirectMethod]
        public void ConfirmBox()
        {
            // DeleteButton_Click runs only when the user presses 'yes'.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो धारा नामसारीको प्रकार हटाउन चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }

    }
}
