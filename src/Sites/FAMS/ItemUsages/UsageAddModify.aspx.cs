/*
 * Serves one form that either adds an item usage or edits an existing one, chosen by the formType
 * query value on the first load. For editing, Page_Load keeps the requested id in the SelectedId
 * hidden field, and LoadDetails fills the usage name and active flag from ItemUsages.
 * SaveButton_Click later uses the same hidden id to update that row. Adding hides the save button
 * and inserts only a name, then clears the form after each success.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxtaBex.Sites.FAMS.ItemUsages
{
    public class UsageAddModify : ApplicationLogic.BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.Button AddNewButton;
        protected Ext.Net.Button ResetButton;
        protected Ext.Net.Hidden ButtonClicked;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        protected Ext.Net.TextField UsageNameTextField;
        protected Ext.Net.Checkbox IsActiveCheckBox;
        protected Ext.Net.KeyMap KeyMapId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page loads, not on Ext.Net ajax calls.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.DatabaseTableAdd);
            }

            if (!IsPostBack)
            {
                String formType = Request["formType"];
                // Any formType other than EditForm, including none at all, opens the form in add
                // mode.
                if (formType == "EditForm")
                {
                    //form Mode
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;

                    // Convert.ToInt32 makes a missing selectedId 0, which then matches no row in
                    // LoadDetails. Non-numeric text throws FormatException.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // The active flag appears only in edit mode, because an insert sets only the
                    // name.
                    IsActiveCheckBox.Hidden = false;

                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    UsageNameTextField.Focus();
                }
            }
        }

        //ADD NEW...
        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string query;
            string returnMessage = String.Empty;

            // Only the trimmed usage name is inserted, so the table supplies the id and any other
            // columns.
            query = @"INSERT INTO ItemUsages(UsageName) 
                        SELECT @UsageName;";

            using (SqlCommand sqlCommand = new SqlCommand(query))
            {
                sqlCommand.Parameters.AddWithValue("@UsageName", UsageNameTextField.Text.Trim());

                try
                {
                    returnMessage = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    // The string "1" from the helper means success; any other string is shown as
                    // an error message.
                    if (returnMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("नयाँ प्रयोजन थपीएको छ ।", false, "");
                        // The form is reset after each success so that the next usage can be typed
                        // straight away.
                        AddModifyFormPanel.Reset();
                        UsageNameTextField.Focus();
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(returnMessage, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        //update...
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string query;
            string returnMessage = String.Empty;

            // Updates the name and active flag of the ItemUsages row whose id was stored on the
            // first load.
            query = @"UPDATE ItemUsages SET UsageName=@UsageName, IsActive=@IsActive 
                        WHERE ItemUsageId=@ItemUsageId;";

            using (SqlCommand sqlCommand = new SqlCommand(query))
            {
                sqlCommand.Parameters.AddWithValue("@UsageName", UsageNameTextField.Text.Trim());
                sqlCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                sqlCommand.Parameters.AddWithValue("@ItemUsageId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    returnMessage = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    if (returnMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("प्रयोजन सम्पादन गरिएको छ ।", true, "");
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(returnMessage, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // A SQL failure is shown as its error number and message joined by a tilde.
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        private void LoadDetails()
        {
            string query = "SELECT * FROM ItemUsages WHERE ItemUsageId=@ItemUsageId;";

            using (SqlCommand sqlCommand = new SqlCommand(query))
            {
                // Uses the id that Page_Load converted and stored.
                sqlCommand.Parameters.AddWithValue("@ItemUsageId", Convert.ToInt32(SelectedId.Value));

                using (DataTable dataTable = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetDataTable(sqlCommand))
                {
                    // Only the first row is read. An unknown id, such as 0, shows an error and
                    // leaves the fields empty.
                    if (dataTable.Rows.Count > 0)
                    {
                        UsageNameTextField.Text = dataTable.Rows[0]["UsageName"].ToString();
                        // The column's text must read True or False, because Convert.ToBoolean
                        // throws on any other text, including the empty string a null column
                        // gives.
                        IsActiveCheckBox.Value = Convert.ToBoolean(dataTable.Rows[0]["IsActive"].ToString());
                    }
                    else
                        ApplicationLogic.Utility.MessageBoxClass.ShowErrorMessage("यस प्रयोजनको विवरण भेटिएन !", false, "NP");
                }
            }
        }
    }
}
