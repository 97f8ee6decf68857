/*
 * Serves one JobRoles form in two modes chosen by the formType request value. EditForm hides the
 * add and reset buttons, stores selectedId in SelectedId and fills the fields through
 * LoadRolesInfo; any other value hides Save and focuses the name. AddNewButton_Click inserts name,
 * base salary and grade rate, while SaveButton_Click also writes IsActive for the stored id. Both
 * check only that the name is not blank, treat "1" from ExecuteNonQuery as success, and show any
 * other returned text or a SqlException as an error.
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
    public partial class JobRoleAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on a full page load, so Ajax requests such as the
            // Ext.Net button events skip it.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.ApplicationForm);
            }

            // Mode setup runs only when the page is first requested, not on postbacks, so the
            // layout and SelectedId set here are not recomputed when a button is clicked.
            if (!IsPostBack)
            {
                // JobRolesList sends AddForm or EditForm here; a missing or unknown value falls
                // through to the add layout.
                string LoadType = Request["formType"];
                if (LoadType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws FormatException
                    // on non-numeric text; SaveButton_Click and LoadRolesInfo read the id back
                    // from SelectedId.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.IsActiveCheckBox.Hidden = false;
                    this.LoadRolesInfo();
                }
                else
                {
                    SaveButton.Hidden = true;
                    JobRoleNameTextField.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string CommandString = string.Empty;
            string InsertString = string.Empty;

            if (JobRoleNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया दर्जाको नाम हाल्नुहोस् ।", false, "JobRoleNameTextField");
            }            
            else
            {
                // INSERT ... SELECT with scalar parameters adds a single row, which is what the
                // "1" check below expects.
                InsertString = @"INSERT INTO JobRoles(JobRoleName, BaseSalary, GradeRate) SELECT @JobRoleName, @BaseSalary, @GradeRate;";
                using (SqlCommand InsertCommand = new SqlCommand(InsertString))
                {
                    InsertCommand.Parameters.AddWithValue("@JobRoleName", this.JobRoleNameTextField.Text.Trim());
                    // Salary and grade rate are passed as raw text; AddWithValue infers nvarchar
                    // from a string, so any conversion to the columns' types happens in SQL
                    // Server.
                    InsertCommand.Parameters.AddWithValue("@BaseSalary", this.BaseSalaryField.Text);
                    InsertCommand.Parameters.AddWithValue("@GradeRate", this.GradeRateField.Text);
                    try
                    {
                        CommandString = DatabaseOperationClass.ExecuteNonQuery(InsertCommand);
                        // Any result other than "1" is taken as a message from the data layer and
                        // shown to the user unchanged.
                        if (CommandString == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("नयाँ दर्जा थपीएको छ ।", false, "");
                            // Resetting the panel clears the fields so another role can be entered
                            // without reopening the window.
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
                        // SQL errors are shown as the error number, a tilde, then the message
                        // text.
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

            if (JobRoleNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया दर्जाको नाम हाल्नुहोस् ।", false, "JobRoleNameTextField");
            }            
            else
            {
                // Unlike the insert, this also writes IsActive, and the WHERE clause limits the
                // change to the row chosen on the list page.
                UpdateString = @"UPDATE JobRoles SET JobRoleName=@JobRoleName, BaseSalary=@BaseSalary, GradeRate=@GradeRate, IsActive=@IsActive 
                        WHERE JobRoleId=@JobRoleId;";
                using (SqlCommand UpdateCommand = new SqlCommand(UpdateString))
                {
                    UpdateCommand.Parameters.AddWithValue("@JobRoleName", this.JobRoleNameTextField.Text.Trim());
                    UpdateCommand.Parameters.AddWithValue("@BaseSalary", this.BaseSalaryField.Text);
                    UpdateCommand.Parameters.AddWithValue("@GradeRate", this.GradeRateField.Text);
                    // The checkbox Value is passed as an object, so its runtime type decides the
                    // parameter's SQL type.
                    UpdateCommand.Parameters.AddWithValue("@IsActive", this.IsActiveCheckBox.Value);
                    UpdateCommand.Parameters.AddWithValue("@JobRoleId", Convert.ToInt32(this.SelectedId.Value));
                        try
                        {
                            CommandString = DatabaseOperationClass.ExecuteNonQuery(UpdateCommand);
                            if (CommandString == "1")
                            {
                                MessageBoxClass.ShowInformationMessage("दर्जाको विवरण सम्पादन गरिएको छ ।", true, "");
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
        /// Fills the form from the JobRoles row whose id is in SelectedId; a null id returns at
        /// once, and when no row matches the fields keep whatever they held before.
        /// </summary>
        protected void LoadRolesInfo()
        {
            if (this.SelectedId.Value == null)
            {
                return;
            }

            string SelectString = string.Empty;
            SelectString = @"SELECT * FROM JobRoles WHERE JobRoleId=@JobRoleId;";
            using (SqlCommand SelectCommand = new SqlCommand(SelectString))
            {
                // The raw control value is bound here, not the converted int, so the parameter
                // type follows whatever SelectedId holds.
                SelectCommand.Parameters.AddWithValue("@JobRoleId", this.SelectedId.Value);

                try
                {
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(SelectCommand))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            this.JobRoleNameTextField.Text = dt.Rows[0]["JobRoleName"].ToString();
                            this.BaseSalaryField.Text = dt.Rows[0]["BaseSalary"].ToString();
                            this.GradeRateField.Text = dt.Rows[0]["GradeRate"].ToString();
                            // ToString renders a bit column as "True" or "False", which
                            // Convert.ToBoolean parses back into the checkbox state.
                            this.IsActiveCheckBox.Checked = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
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
