/*
 * Serves the add/edit form for three kinds of billing lookup settings: tap types, tap usages and
 * pipe sizes, each kept in its own table. The list page opens it with a formType request value,
 * and for "EditForm" it also passes settingType and selectedId. Page_Load stores those in hidden
 * fields, and LoadSettingsDetails then fills the name and active flag from the matching table. In
 * add mode the user picks the kind in a combo box, whose Select handler relabels the name field,
 * and AddNewButton_Click inserts a row. SaveButton_Click reads the same hidden fields to pick the
 * table and row to update.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.GeneralSettings
{
    public partial class GeneralSettingAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipped on direct-event ajax requests, so the icon is registered only when the page
            // itself is rendered.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.GroupEdit);
            }
            if (!IsPostBack)
            {
                // Keeps the session's user id on the page; a session without UserId makes ToString
                // throw here.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string MyTask = Request["formType"];
                // Any formType other than "EditForm", including none at all, opens the form in add
                // mode.
                if (MyTask == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, which matches no row, and
                    // throws on non-numeric text.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.SelectedSettingTypeHiddenField.Value = Convert.ToString(Request["settingType"]);
                    this.IsActiveCheckBox.Hidden = false;
                    this.SettingsTypeComboBox.Hidden = true;
                    // In edit mode the kind is fixed by settingType, so the hidden combo box may
                    // stay blank without failing form validation.
                    this.SettingsTypeComboBox.AllowBlank = true;

                    // Must run after SelectedId is set above, because the lookup query reads its
                    // value.
                    this.LoadSettingsDetails(this.SelectedSettingTypeHiddenField.Value.ToString());
                }
                else
                {
                    this.SaveButton.Hidden = true;
                    this.SettingsTypeComboBox.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // SettingsTag stays null except for tap types, which also need a tariff calculation
            // method id.
            string Query, SettingsTag = null;
            string Status = string.Empty;

            if (this.SettingsTypeComboBox.SelectedItem.Value == "TapType")
            {
                SettingsTag = DataExtractionClass.GetTariffCalculationMethod();

                Query = "INSERT INTO TapTypes(Name, TariffCalculationMethodId, EntryByUserId) SELECT @Name, @TariffCalculationMethodId, @EntryByUserId;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "TapUsage")
            {
                Query = "INSERT INTO TapUsages(Name, EntryByUserId) SELECT @Name, @EntryByUserId;";
            }
            else if (this.SettingsTypeComboBox.SelectedItem.Value == "PipeSize")
            {
                Query = "INSERT INTO PipeSizes(Name, EntryByUserId) SELECT @Name, @EntryByUserId;";
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नु भएको सेटिङ्गको प्रकार मिलेन ।", true, this.SettingsTypeComboBox.ID);
                return;
            }

            using (SqlCommand aCommand = new SqlCommand(Query))
            {
                aCommand.Parameters.AddWithValue("@Name", this.SettingNameTextField.Text.Trim());
                aCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // Only the tap type insert names this parameter, so it is added just in that case.
                if (SettingsTag != null)
                {
                    aCommand.Parameters.AddWithValue("@TariffCalculationMethodId", SettingsTag);
                }

                try
                {
                    Status = DatabaseOperationClass.ExecuteNonQuery(aCommand);

                    // Only the string "1" counts as success; any other returned text is shown as
                    // the error.
                    if (Status == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ सेटिङ्ग थपीएको छ ।");

                        // Clearing the form leaves it ready for the next new setting.
                        this.AddModifyFormPanel.Reset();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Status);
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // Shows the SQL error number and message joined by " ~ ".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string Query;
            string Status = string.Empty;

            // The table comes from the hidden field filled when the edit form loaded, not from the
            // combo box, which is hidden in edit mode.
            if (Convert.ToString(this.SelectedSettingTypeHiddenField.Value) == "TapType")
            {
                // Each update stamps the server's current time and overwrites EntryByUserId with
                // the editing user, so both columns describe the last change.
                Query = "UPDATE TapTypes SET Name=@Name, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId WHERE Id=@Id;";
            }
            else if (Convert.ToString(this.SelectedSettingTypeHiddenField.Value) == "TapUsage")
            {
                Query = "UPDATE TapUsages SET Name=@Name, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId WHERE Id=@Id;";
            }
            else if (Convert.ToString(this.SelectedSettingTypeHiddenField.Value) == "PipeSize")
            {
                Query = "UPDATE PipeSizes SET Name=@Name, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId WHERE Id=@Id;";
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नु भएको सेटिङ्गको प्रकार मिलेन ।", true);
                return;
            }

            using (SqlCommand aCommand = new SqlCommand(Query))
            {
                aCommand.Parameters.AddWithValue("@Name", this.SettingNameTextField.Text.Trim());
                // The active flag is visible only in edit mode, so only updates write it.
                aCommand.Parameters.AddWithValue("@IsActive", this.IsActiveCheckBox.Value);
                aCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                aCommand.Parameters.AddWithValue("@Id", Convert.ToInt32(this.SelectedId.Value));

                try
                {
                    Status = DatabaseOperationClass.ExecuteNonQuery(aCommand);

                    if (Status == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सेटिङ्गको विवरण सम्पादन गरिएको छ ।", true);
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
                    return;
                }
            }
        }

        protected void SettingsTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            // Builds the label from the chosen item's display text plus a fixed suffix.
            this.SettingNameTextField.FieldLabel = this.SettingsTypeComboBox.SelectedItem.Text + "को नाम";
        }

        /// <summary>
        /// Picks the table and a fixed field label from settingType, then reads the row whose Id is
        /// held in SelectedId.
        /// </summary>
        private void LoadSettingsDetails(string settingType)
        {
            string Query;
            if (settingType == "TapType")
            {
                Query = "SELECT * FROM TapTypes WHERE Id=@Id;";
                this.SettingNameTextField.FieldLabel = "धाराको प्रकारको नाम";
            }
            else if (settingType == "TapUsage")
            {
                Query = "SELECT * FROM TapUsages WHERE Id=@Id;";
                this.SettingNameTextField.FieldLabel = "धाराको प्रयोजनको नाम";
            }
            else if (settingType == "PipeSize")
            {
                Query = "SELECT * FROM PipeSizes WHERE Id=@Id;";
                this.SettingNameTextField.FieldLabel = "पाईपको साईजको नाम";
            }
            else
            {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नु भएको सेटिङ्गको प्रकार मिलेन ।", true);
                return;
            }

            using (SqlCommand aCommand = new SqlCommand(Query))
            {
                aCommand.Parameters.AddWithValue("@Id", Convert.ToInt32(this.SelectedId.Value));

                using (DataTable aDataTable = DatabaseOperationClass.GetDataTable(aCommand))
                {
                    // Only the first row is used; an empty result shows an error and leaves the
                    // fields blank.
                    if (aDataTable.Rows.Count > 0)
                    {
                        this.SettingNameTextField.Text = aDataTable.Rows[0]["Name"].ToString();
                        // A bit column reads back as "True" or "False", which Convert.ToBoolean
                        // parses; a NULL gives an empty string and throws.
                        this.IsActiveCheckBox.Value = Convert.ToBoolean(aDataTable.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस सेटिङ्गको विवरण भेटिएन !");
                    }
                }
            }
        }
    }
}
