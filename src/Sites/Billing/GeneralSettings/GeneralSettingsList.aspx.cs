/*
 * Lists one kind of billing setting at a time in a grid and opens the add/edit page in a window.
 * Choosing a kind in the combo box swaps the data source query to that kind's table and rebinds
 * the store. Client script calls the direct methods. AddNew and Edit load the add/edit page with
 * formType, settingType and selectedId request values, and ConfirmBox asks before calling
 * DeleteButton_Click. The selected row's id travels through SelectedDataIdHiddenField, and the
 * combo box value decides which table each action touches.
 */
using System;
using System.Web;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.GeneralSettings
{
    public partial class GeneralSettingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // There is no IsPostBack check, so this runs on every load of the page.
            this.SettingsTypeComboBox.Focus();
        }

        #region "All Page Events"

        protected void AddNewButton_Click()
        {
            // formType AddForm puts the loaded page in add mode, and nocache makes the window
            // fetch it again rather than reuse a cached copy.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Billing/GeneralSettings/GeneralSettingAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ सेटिङ्ग बनाउनुहोस");
            AddModifyWindow.Reload();

            this.AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            string SelectedId = this.SelectedDataIdHiddenField.Value.ToString();

            // Both values are JavaScript-string-encoded because they are spliced between quotes
            // inside a raw script object.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Billing/GeneralSettings/GeneralSettingAddModify.aspx', params: { formType: 'EditForm', settingType: '" + HttpUtility.JavaScriptStringEncode(this.SettingsTypeComboBox.SelectedItem.Value) + "', selectedId: '" + HttpUtility.JavaScriptStringEncode(SelectedId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("सेटिङ्गलाई सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();

            this.AddModifyWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string Query;
            string Status = string.Empty;

            string SelectedId = this.SelectedDataIdHiddenField.Value.ToString();

            if (SelectedId == null)
            {
                return;
            }

            if (this.SettingsTypeComboBox.SelectedItem.Value == "TapType")
            {
                Query = "DELETE FROM TapTypes WHERE Id=@Id;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "TapUsage")
            {
                Query = "DELETE FROM TapUsages WHERE Id=@Id;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "PipeSize")
            {
                Query = "DELETE FROM PipeSizes WHERE Id=@Id;";
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नु भएको सेटिङ्गको प्रकार मिलेन ।", true, SettingsTypeComboBox.ID);
                return;
            }

            using (SqlCommand aCommand = new SqlCommand(Query))
            {
                aCommand.Parameters.AddWithValue("@Id", SelectedId);

                try
                {
                    Status = DatabaseOperationClass.ExecuteNonQuery(aCommand);

                    if (Status == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सेटिङ्गको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।");

                        // On success the grid reloads and the row buttons are disabled, since the
                        // deleted row can no longer be the selection.
                        Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable(); DeleteButton.disable();");

                        // Clearing the stored id stops Edit and ConfirmBox from acting on the
                        // deleted row.
                        this.SelectedDataIdHiddenField.SetValue(null);

                        this.SettingsTypeComboBox.Text = "";
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Status);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                }
            }
        }

        protected void SettingsTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            string Query;
            if (this.SettingsTypeComboBox.SelectedItem.Value == "TapType")
            {
                // Each kind lists its whole table ordered by Id.
                Query = "SELECT * FROM TapTypes ORDER BY Id;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "TapUsage")
            {
                Query = "SELECT * FROM TapUsages ORDER BY Id;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "PipeSize")
            {
                Query = "SELECT * FROM PipeSizes ORDER BY Id;";
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नु भएको सेटिङ्गको प्रकार मिलेन ।", true, this.SettingsTypeComboBox.ID);
                return;
            }

            // The query text replaces the data source's select command before DataBind, so the
            // store reloads from the newly chosen table.
            this.SqlDataSource1.SelectCommand = Query;
            this.Store1.DataBind();

            RowSelectionModel sm = this.GridPanel1.SelectionModel.Primary as RowSelectionModel;
            // Preselects the first row of the rebound grid.
            sm.SelectFirstRow();
        }

        #endregion "All Page Events"

        #region "Direct Methods"

        [DirectMethod]
        public void ConfirmBox()
        {
            string SelectedId = this.SelectedDataIdHiddenField.Value.ToString();
            // Returns without a prompt when no row is selected.
            if (string.IsNullOrEmpty(SelectedId))
            {
                return;
            }

            // Only the yes button runs the delete direct method, which reads the hidden id and the
            // combo box value again on the server.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो सेटिङ्गलाई मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [DirectMethod]
        public void AddNew()
        {
            // Lets client script reach the protected click handler.
            this.AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            string SelectedId = this.SelectedDataIdHiddenField.Value.ToString();
            if (string.IsNullOrEmpty(SelectedId))
            {
                return;
            }

            this.EditButton_Click();
        }

        #endregion "Direct Methods"
    }
}
