/*
 * Adds or edits a row in Locations. The first non-postback load picks the mode from the formType
 * request value. EditForm hides Add and Reset, keeps the location id in the SelectedId hidden
 * field and fills the form from the database. Any other value, including none, hides Save and
 * gives add mode. AddNewButton_Click inserts a name and parent, and SaveButton_Click updates name,
 * parent and status for the stored id. Both pass the trimmed name through
 * FormProcessingClass.UpperCaseWords and treat a helper result of "1" as success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data;

namespace IxtaBex.Sites.FAMS.Locations
{
    public partial class AddModify : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration happens only on full page requests, not on Ajax direct-event
            // requests.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.Note);
            }
                
            // Mode setup runs once. Later direct events rely on the hidden field and button
            // visibility kept from this first load.
            if (!IsPostBack)
            {
                string FormType = Request["formType"];

                if (FormType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws on non-numeric
                    // text.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

                    LoadLocationDetails();
                }

                else
                {
                    // This branch covers AddForm and also any unknown or missing formType.
                    SaveButton.Hidden = true;
                    LocationNameTextField.Focus();
                }
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string Result = string.Empty;
            // Only this update writes Status. The insert path never sets it.
            string query = "UPDATE Locations SET LocationName=@LocationName, ParentLocationId=@ParentLocationId, "
                         + "Status=@Status WHERE LocationId=@LocationId;";


            using (SqlCommand UpdateCommand = new SqlCommand(query))
            {
                UpdateCommand.Parameters.AddWithValue("@LocationName", FormProcessingClass.UpperCaseWords(LocationNameTextField.Text.Trim()));
                // The parent is sent as the combo's selected value string.
                UpdateCommand.Parameters.AddWithValue("@ParentLocationId", ParentLocationComboBox.SelectedItem.Value);
                UpdateCommand.Parameters.AddWithValue("@Status", IsActiveCheckbox.Value);
                // The id comes from the hidden field set during the first EditForm load.
                UpdateCommand.Parameters.AddWithValue("@LocationId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    Result = DatabaseOperationClass.ExecuteNonQuery(UpdateCommand);

                    // Any result other than "1" is treated as error text and shown, and no success
                    // message appears.
                    if (Result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("स्थानको विवरण सम्पादन गरीएको छ!", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Result, false, "");
                        return;
                    }

                }
                catch (SqlException SqlEx)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", SqlEx.Number.ToString(), SqlEx.Message), false, "");
                    return;
                }
            }
        }

        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string Result = string.Empty;
            // The INSERT ... SELECT form supplies one row of values from the two parameters.
            string query = "INSERT INTO Locations(LocationName, ParentLocationId) "
                         + "SELECT @LocationName, @ParentLocationId;";


            using (SqlCommand InsertCommand = new SqlCommand(query))
            {
                InsertCommand.Parameters.AddWithValue("@LocationName", FormProcessingClass.UpperCaseWords(LocationNameTextField.Text.Trim()));
                InsertCommand.Parameters.AddWithValue("@ParentLocationId", ParentLocationComboBox.SelectedItem.Value);

                try
                {
                    Result = DatabaseOperationClass.ExecuteNonQuery(InsertCommand);

                    if (Result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ स्थान थपीएको छ!", false, "");
                        // After a successful insert, the form is cleared for the next entry and
                        // the parent combo is rebound, so its items are fetched again after the
                        // insert.
                        AddModifyFormPanel.Reset();
                        ParentLocationComboBox.DataBind();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Result, false, "");
                        return;
                    }

                }
                catch (SqlException SqlEx)
                {
                    // The SQL error number and message are shown together as "number ~ message".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", SqlEx.Number.ToString(), SqlEx.Message), false, "");
                    return;
                }
            }
        }

        private void LoadLocationDetails()
        {
            // The status checkbox is only made visible here, so it appears in edit mode only.
            IsActiveCheckbox.Hidden = false;

            if(SelectedId.Value != null)
            {
                string query;
                query = "SELECT * FROM Locations WHERE LocationId=@LocationId;";

                using (SqlCommand SelectCommand = new SqlCommand(query))
                {
                    SelectCommand.Parameters.AddWithValue("@LocationId", Convert.ToInt32(SelectedId.Value));

                    using (DataTable ResultDataTable = DatabaseOperationClass.GetDataTable(SelectCommand))
                    {
                        // When no row matches, the fields stay at their defaults.
                        if (ResultDataTable.Rows.Count > 0)
                        {
                            LocationNameTextField.Text = ResultDataTable.Rows[0]["LocationName"].ToString();
                            // The parent id is set as text. A NULL parent becomes an empty string.
                            ParentLocationComboBox.SelectedItem.Value = ResultDataTable.Rows[0]["ParentLocationId"].ToString();
                            // A bit column prints as "True" or "False", which Convert.ToBoolean
                            // parses. An empty string from NULL would throw.
                            IsActiveCheckbox.Value = Convert.ToBoolean(ResultDataTable.Rows[0]["Status"].ToString());
                        }
                    }
                }
            }
        }
    }
}
