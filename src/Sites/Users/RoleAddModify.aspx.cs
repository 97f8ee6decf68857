/*
 * Serves one Roles form in add or edit mode, picked by the formType request value. In edit mode
 * the id from selectedId is kept in SelectedId, the add and reset buttons are hidden, and
 * LoadRolesInfo fills the local name, English name and Status checkbox. AddNewButton_Click inserts
 * a new role, while SaveButton_Click updates the stored id and also writes Status. The English
 * name goes through FormProcessingClass.UpperCaseWords on both paths, and a "1" from
 * ExecuteNonQuery counts as success.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data;

namespace IxtaBex.Sites.Users
{
    public partial class RoleAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a full page load registers the icon; Ext.Net direct events from the buttons
            // arrive as Ajax requests.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.ApplicationForm);
            }

            // Runs once on the first request, so later button clicks keep the mode and the stored
            // id.
            if (!IsPostBack)
            {
                string LoadType = Request["formType"];
                if (LoadType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // A missing selectedId converts to 0 and non-numeric text throws
                    // FormatException; the id stays in SelectedId for SaveButton_Click and
                    // LoadRolesInfo.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.IsActiveCheckBox.Hidden = false;
                    this.LoadRolesInfo();
                }
                else
                {
                    SaveButton.Hidden = true;
                    RoleNameTextField.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string CommandString = string.Empty;
            string InsertString = string.Empty;

            // Only the local role name is required; the English name may be blank.
            if (RoleNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया पद हाल्नुहोस् ।", false, "RoleNameTextField");
            }
            else
            {
                // One parameterized row is inserted, matching the "1" success check below.
                InsertString = @"INSERT INTO Roles(RoleName, RoleNameEnglish) SELECT @RoleName, @RoleNameEnglish;";
                using (SqlCommand InsertCommand = new SqlCommand(InsertString))
                {
                    InsertCommand.Parameters.AddWithValue("@RoleName", this.RoleNameTextField.Text.Trim());
                    // The local name is trimmed, but the English name is passed through
                    // UpperCaseWords without a Trim here.
                    InsertCommand.Parameters.AddWithValue("@RoleNameEnglish", FormProcessingClass.UpperCaseWords(this.RoleNameEnglishTextField.Text));
                    try
                    {
                        CommandString = DatabaseOperationClass.ExecuteNonQuery(InsertCommand);
                        // Any other returned text is shown as the error message.
                        if (CommandString == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("नयाँ पद थपीएको छ ।", false, "");
                            // Clearing the panel lets the next role be typed straight away in the
                            // same window.
                            this.AddModifyFormPanel.Reset();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(CommandString);
                            return;
                        }
                    }
                    catch (SqlException ex)
                    {
                        // Errors appear as the SQL error number, a tilde, then the message text.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", ex.Number.ToString(), ex.Message));
                        return;
                    }
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string CommandString = string.Empty;
            string UpdateString = string.Empty;

            if (RoleNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया पद हाल्नुहोस् ।", false, "RoleNameTextField");
            }
            else
            {
                // The checkbox maps to the Status column here, unlike JobRoles which uses
                // IsActive; the WHERE clause on RoleId restricts the change to the role opened
                // from the list.
                UpdateString = @"UPDATE Roles SET RoleName=@RoleName, Status=@Status, RoleNameEnglish=@RoleNameEnglish WHERE RoleId=@RoleId;";
                using (SqlCommand UpdateCommand = new SqlCommand(UpdateString))
                {
                    UpdateCommand.Parameters.AddWithValue("@RoleName", this.RoleNameTextField.Text.Trim());
                    UpdateCommand.Parameters.AddWithValue("@Status", this.IsActiveCheckBox.Value);
                    UpdateCommand.Parameters.AddWithValue("@RoleNameEnglish", FormProcessingClass.UpperCaseWords(this.RoleNameEnglishTextField.Text));
                    // SelectedId was set from the request on first load; in add mode this
                    // handler's button is hidden.
                    UpdateCommand.Parameters.AddWithValue("@RoleId", Convert.ToInt32(this.SelectedId.Value));
                        try
                        {
                            CommandString = DatabaseOperationClass.ExecuteNonQuery(UpdateCommand);
                            if (CommandString == "1")
                            {
                                MessageBoxClass.ShowInformationMessage("पदको विवरण सम्पादन गरिएको छ ।", true, "");
                            }
                            else
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(CommandString);
                                return;
                            }
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", ex.Number.ToString(), ex.Message));
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Loads the Roles row for the stored id into the form; a null id returns early, and no
        /// matching row leaves the fields as they were.
        /// </summary>
        protected void LoadRolesInfo()
        {
            if (this.SelectedId.Value == null)
            {
                return;
            }

            string SelectString = string.Empty;
            SelectString = @"SELECT * FROM Roles WHERE RoleId=@RoleId;";
            using (SqlCommand SelectCommand = new SqlCommand(SelectString))
            {
                SelectCommand.Parameters.AddWithValue("@RoleId", this.SelectedId.Value);

                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(SelectCommand))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            this.RoleNameTextField.Text = dt.Rows[0]["RoleName"].ToString();
                            this.RoleNameEnglishTextField.Text = dt.Rows[0]["RoleNameEnglish"].ToString();
                            // A bit column's ToString gives "True" or "False", which
                            // Convert.ToBoolean turns back into the checkbox state.
                            this.IsActiveCheckBox.Checked = Convert.ToBoolean(dt.Rows[0]["Status"].ToString());
                        }
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", ex.Number.ToString(), ex.Message));
                }
            }
        }
    }
}
