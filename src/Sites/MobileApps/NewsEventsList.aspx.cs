/*
 * Code-behind for a notice list page. Toolbar handlers and direct methods open AddModifyWindow,
 * which loads a separate add-modify page, and delete the selected row from the Notices table. The
 * selected row's Id is kept in SelectedDataIdHiddenField, and the edit, confirm and delete paths
 * all read it from there. ConfirmBox shows a yes/no dialog whose yes branch calls
 * DeleteButton_Click back on the server. A successful delete reloads Store1 in the browser and
 * empties the hidden field.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System;
using System.Data.SqlClient;
using Ext.Net;

namespace IxtaBex.Sites.MobileApps
{
    public partial class NewsEventsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // There is no IsPostBack test, so the focus is set on every request, including
            // postbacks.
            AddNewButton.Focus();
        }
       
        protected void AddNewButton_Click()
        {
            // The window loads the add-modify page with formType AddForm, and nocache is set so
            // each opening fetches the page again.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/MobileApps/NewsEventAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ सुचना थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
            
        }

        protected void EditButton_Click()
        {
            string selectedId = SelectedDataIdHiddenField.Value.ToString();
            // This uses the same page as adding, but passes formType EditForm and the selected Id
            // as parameters so the loaded page knows which notice to show.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/MobileApps/NewsEventAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + selectedId + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("सुचनालाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string countString;
            string returnValue = String.Empty;

            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            if (selectedDataId == null)
                return;

            countString = "DELETE FROM Notices WHERE Id=@Id;";
            using (SqlCommand cmd = new SqlCommand(countString))
            {
                // The Id is bound as a parameter instead of being placed in the SQL text.
                cmd.Parameters.AddWithValue("@Id", selectedDataId);
                try
                {
                    returnValue = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // Any return value other than "1" becomes the error text, and the grid and
                    // hidden field are left untouched.
                    if (returnValue == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सुचना सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");
                        // After the delete, the browser reloads the grid's store and disables the
                        // buttons that need a selected row.
                        ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");
                        // Emptying the hidden field stops a later edit or delete from reusing the
                        // removed Id.
                        SelectedDataIdHiddenField.SetValue(null);
                        
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(returnValue, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }

            }
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // With no row selected, no dialog appears.
            if (string.IsNullOrEmpty(selectedDataId))
                return;

            // This script runs in the browser when the dialog closes. On 'yes' it calls
            // DeleteButton_Click, which reads the hidden field again on the server.
            ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो सुचनालाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();

        }

        /// <summary>
        /// This is a client-callable wrapper, so script can open the add window through the same
        /// steps as the button.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            String selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            // With an empty Id the method returns early, so the window never opens in edit mode
            // without a row.
            if (string.IsNullOrEmpty(selectedDataId))
                return;

            EditButton_Click();
        }
    }
}
