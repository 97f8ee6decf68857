/*
 * Lists item usages and lets the user add, edit or delete them. Add and edit reuse one Ext.Net
 * window, which loads UsageAddModify.aspx with a formType parameter. Edit also passes the id held
 * in SelectedDataIdHiddenField. Delete is a two-step flow: ConfirmBox shows a client dialog, and
 * that dialog calls DeleteButton_Click as a direct method, which runs a parameterized DELETE and
 * then refreshes the grid. AddNew and Edit are direct-method wrappers, so client script can start
 * the same flows as the toolbar buttons.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.FAMS.ItemUsages
{
    public partial class UsagesList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page_Load runs on every request, so the add button takes focus again after each one.
            AddNewButton.Focus();
        }

        protected void AddNewButton_Click()
        {
            // The raw JSON is passed as the loader config. formType AddForm asks the target page
            // for add mode, and nocache stops a cached copy being shown. Reload then Show makes
            // the window display a freshly loaded form.
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemUsages/UsageAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ प्रयोजन थप्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            // The hidden field holds the id of the selected grid row. It goes into the selectedId
            // parameter of the edit form.
            string SelectedId = SelectedDataIdHiddenField.Value.ToString();

            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemUsages/UsageAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + SelectedId + "'}, nocache: true}"));
            // The window is the same one used for adding, so its title is reset on each open.
            AddModifyWindow.SetTitle("प्रयोजनलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        [Ext.Net.DirectMethod()]
        public void DeleteButton_Click()
        {
            string query;
            string Result = String.Empty;
            string SelectedId = SelectedDataIdHiddenField.Value.ToString();

            if (SelectedId == null)
                return;

            // The id is bound as a parameter rather than joined into the SQL text.
            query = "DELETE FROM ItemUsages WHERE ItemUsageId=@ItemUsageId;";

            using (SqlCommand UpdateCommand = new SqlCommand(query))
            {
                UpdateCommand.Parameters.AddWithValue("@ItemUsageId", SelectedId);

                try
                {
                    Result = DatabaseOperationClass.ExecuteNonQuery(UpdateCommand);

                    // The helper returns a string, and "1" is taken as one row deleted. Any other
                    // string is shown to the user as error text.
                    if (Result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("प्रयोजनलाई सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");

                        // Reloading Store1 drops the deleted row from the grid. Disabling the
                        // buttons and clearing the hidden field leaves no selection, so a later
                        // Edit or ConfirmBox call returns early.
                        Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }

                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Result, false, "");
                        return;
                    }
                }

                catch (System.Data.SqlClient.SqlException Ex)
                {
                    // Shows the SQL error number and message joined by " ~ ", for example "547 ~
                    // ...".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", Ex.Number.ToString(), Ex.Message), false, "");
                }
            }
        }

        [Ext.Net.DirectMethod()]
        public void ConfirmBox()
        {
            string SelectedId = SelectedDataIdHiddenField.Value.ToString();

            // When no row is selected, no confirm dialog appears.
            if (String.IsNullOrEmpty(SelectedId))
                return;

            // The client callback calls the DeleteButton_Click direct method only when the user
            // presses yes.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो प्रयोजनलाई मेटाउन चाहनुहुन्छ?",
                @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [Ext.Net.DirectMethod()]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [Ext.Net.DirectMethod()]
        public void Edit()
        {
            string SelectedId = SelectedDataIdHiddenField.Value.ToString();

            // Same guard as ConfirmBox: with no row selected, the edit window is not opened.
            if (String.IsNullOrEmpty(SelectedId))
                return;

            EditButton_Click();
        }
    }
}
