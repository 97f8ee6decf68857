/*
 * Serves the popup form that adds or edits a row in LabSampleSourcesTypes, where each row pairs a
 * source type picked from a combo box with a free-text name. The formType request value set by the
 * list page chooses the mode. In edit mode the requested id is stored in SelectedId before
 * LoadDetails fills the fields from it, and SaveButton_Click uses the same id for its UPDATE. Both
 * write handlers send parameterised commands through DatabaseOperationClass, count only a "1"
 * result as success, and show other results or SqlException details in an error box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.WaterLab.LabSampleSourceTypes
{
    public partial class LabSampleSourceTypeAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration happens only on a full page render, not on the Ajax direct events
            // raised by the form buttons.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Table);
            }

            // The mode switch and row load happen only on the first render, so direct events from
            // the form buttons do not repeat them.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // formType is page identifier whether it is for add of edit
                string formTypeText = Request["formType"];

                // Only the exact text "EditForm" selects edit mode; a missing or different
                // formType gives add mode with the Save button hidden.
                if (formTypeText == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // The id arrives as a string such as "7" and is stored as the int 7.
                    // LoadDetails below reads SelectedId, so this assignment has to come first.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    LabSampleSourceTypeComboBox.Focus();
                }
            }
        }

        /// <summary>
        /// Inserts the selected combo value, the trimmed name and the session user's id. On success
        /// it clears the form and returns focus to the combo box for the next entry.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            const string SqlStringCommand = "INSERT INTO LabSampleSourcesTypes(LabSampleSourceType, LabSampleSourceTypeName, EntryByUserId) SELECT @LabSampleSourceType, @LabSampleSourceTypeName, @EntryByUserId;";
            string flagResultStr = string.Empty;

            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                // The type comes from the combo box's selected item value rather than its display
                // text.
                MyCommand.Parameters.AddWithValue("@LabSampleSourceType", LabSampleSourceTypeComboBox.SelectedItem.Value);
                MyCommand.Parameters.AddWithValue("@LabSampleSourceTypeName", LabSampleSourceTypeNameTextField.Text.Trim());
                MyCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    flagResultStr = DatabaseOperationClass.ExecuteNonQuery(MyCommand);

                    // The helper's string result counts as success only when it is exactly "1";
                    // any other string is passed to the error box as it is.
                    if (flagResultStr == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ पानीको श्रोत/प्रकार थपीएको छ ।");
                        AddModifyFormPanel.Reset();
                        LabSampleSourceTypeComboBox.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(flagResultStr);
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    // SQL errors are shown as "number ~ message", e.g. number 50000 and message
                    // "x" give "50000 ~ x".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message));
                    return;
                }
            }
        }

        /// <summary>
        /// Overwrites type, name and active flag of the row with the stored id. It also stamps the
        /// current session user and the server time from GETDATE(), so the entry fields always
        /// reflect the last save.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            const string SqlStringCommand = @"UPDATE LabSampleSourcesTypes SET LabSampleSourceType=@LabSampleSourceType, LabSampleSourceTypeName=@LabSampleSourceTypeName, 
                        IsActive=@IsActive, EntryByUserId=@EntryByUserId, EntryDate=GETDATE()   
                    WHERE LabSampleSourceTypeId=@LabSampleSourceTypeId;";
            string flagResultStr = string.Empty;

            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                // Parameters are bound by name, so their order here need not match the order of
                // the columns in the UPDATE text.
                MyCommand.Parameters.AddWithValue("@LabSampleSourceType", LabSampleSourceTypeComboBox.SelectedItem.Value);
                MyCommand.Parameters.AddWithValue("@LabSampleSourceTypeName", LabSampleSourceTypeNameTextField.Text.Trim());
                MyCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                MyCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                MyCommand.Parameters.AddWithValue("@LabSampleSourceTypeId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    flagResultStr = DatabaseOperationClass.ExecuteNonQuery(MyCommand);

                    if (flagResultStr == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("पानीको श्रोत/प्रकारको विवरण सम्पादन गरिएको छ ।", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(flagResultStr);
                        return;
                    }
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message));
                    return;
                }
            }
        }

        // load sample source types details
        private void LoadDetails()
        {
            // Reads the row by id and fills the controls from the first returned row; when none is
            // found an error message is shown and the controls keep their current values.
            const string SqlStringCommand = "SELECT * FROM LabSampleSourcesTypes WHERE LabSampleSourceTypeId=@LabSampleSourceTypeId;";
            using (SqlCommand MyCommand = new SqlCommand(SqlStringCommand))
            {
                MyCommand.Parameters.AddWithValue("@LabSampleSourceTypeId", Convert.ToInt32(SelectedId.Value));
                using (DataTable dt = DatabaseOperationClass.GetDataTable(MyCommand))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // The stored type is selected in the combo box through its value.
                        LabSampleSourceTypeComboBox.SelectedItem.Value = dt.Rows[0]["LabSampleSourceType"].ToString();
                        LabSampleSourceTypeNameTextField.Text = dt.Rows[0]["LabSampleSourceTypeName"].ToString();
                        // IsActive is converted to text and parsed back by Convert.ToBoolean, so
                        // the stored value must read as "True" or "False".
                        IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस पानीको श्रोत/प्रकारको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }
    }
}
