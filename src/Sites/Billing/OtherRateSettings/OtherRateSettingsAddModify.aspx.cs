/*
 * Serves one dialog that either adds or edits a row of OtherTariffSettings, chosen by the formType
 * request value. Page_Load decides the mode: edit mode hides the add and reset buttons, shows the
 * active flag and fills the fields through LoadDetails, using the id held in SelectedId. Add mode
 * hides the save button instead. AddNewButton_Click inserts and SaveButton_Click updates by that
 * same SelectedId, both from the same field values and the session user. The installment checkbox
 * handler keeps the flexible-rate flag tied to it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
//IXVOTIA classes
using global::IxtaBex.ApplicationLogic;
using global::IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using global::IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing.OtherRateSettings
{
    public partial class OtherRateSettingAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page requests; DirectEvent callbacks arrive as
            // Ajax requests and skip it.
            if (!ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.ApplicationForm);
            }

            if (!IsPostBack)
            {
                // Session "UserId" must already be set when this page opens; a missing entry
                // throws on ToString.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string formType = Request["formType"];
                // Any formType other than "EditForm", including none at all, opens the add form.
                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // SelectedId must be set before LoadDetails, which reads it for its query; it
                    // stays in the form so SaveButton_Click can read it on the later update
                    // request.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    TariffNameTextField.Focus();
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string sql, resultString = string.Empty;
            // INSERT ... SELECT adds exactly one row built from the parameters; IsActive is not
            // supplied here, so this page sets it only in edit mode.
            sql = @"INSERT INTO OtherTariffSettings(TariffName, Rate, IsMonthlyRecurring, IsFlexibleRate, 
                            IsNewTapInstallationItem, IsInstallmentwise, IsYearlyRecurring, EntryByUserId) 
                        SELECT @TariffName, @Rate, @IsMonthlyRecurring, @IsFlexibleRate, 
                            @IsNewTapInstallationItem, @IsInstallmentwise, @IsYearlyRecurring, @EntryByUserId;";
            using (SqlCommand myCommand = new SqlCommand(sql))
            {
                myCommand.Parameters.AddWithValue("@TariffName", TariffNameTextField.Text.Trim());
                // Rate is sent as trimmed text, not as a number.
                myCommand.Parameters.AddWithValue("@Rate", RateField.Text.Trim());
                myCommand.Parameters.AddWithValue("@IsMonthlyRecurring", IsMonthlyRecurringCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsFlexibleRate", IsFlexibleRateCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsNewTapInstallationItem", IsNewTapInstallationItemCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsInstallmentwise", IsInstallmentwiseCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsYearlyRecurring", IsYearlyRecurringCheckbox.Value);
                myCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(myCommand);
                    // A result of "1" is taken as success; any other string returned by
                    // ExecuteNonQuery is shown to the user as the error text.
                    if (resultString == "1")
                    {
                        // the final query execution is successful
                        MessageBoxClass.ShowInformationMessage("नयाँ शुल्क थपिएको छ ।", false, "");
                        // The form is cleared and focus returns to the name field so the next
                        // tariff can be entered straight away.
                        AddModifyFormPanel.Reset();
                        TariffNameTextField.Focus();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString, false, "");
                        return;
                    }
                }
                catch (SqlException exception)
                {
                    // Database errors are shown as the SQL error number, a tilde, then the
                    // message.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(exception.Number.ToString().Trim() + " ~ " + exception.Message, false, "");
                    return;
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string sql, resultString = string.Empty;
            // Besides the field values, the update stamps EntryDate with the database server's
            // current time and sets EntryByUserId to the editing user, replacing the values stored
            // at entry.
            sql = @"UPDATE OtherTariffSettings SET TariffName=@TariffName, Rate=@Rate, 
                    IsMonthlyRecurring=@IsMonthlyRecurring, IsFlexibleRate=@IsFlexibleRate, 
                    IsNewTapInstallationItem=@IsNewTapInstallationItem, IsInstallmentwise=@IsInstallmentwise, 
                    IsYearlyRecurring=@IsYearlyRecurring, IsActive=@IsActive, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId  
                        WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand myCommand = new SqlCommand(sql))
            {
                myCommand.Parameters.AddWithValue("@TariffName", TariffNameTextField.Text.Trim());
                myCommand.Parameters.AddWithValue("@Rate", RateField.Text.Trim());
                myCommand.Parameters.AddWithValue("@IsMonthlyRecurring", IsMonthlyRecurringCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsFlexibleRate", IsFlexibleRateCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsNewTapInstallationItem", IsNewTapInstallationItemCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsInstallmentwise", IsInstallmentwiseCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsYearlyRecurring", IsYearlyRecurringCheckbox.Value);
                myCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                myCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                myCommand.Parameters.AddWithValue("@OtherTariffSettingId", Convert.ToInt32(SelectedId.Value));
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(myCommand);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("शुल्कको विवरण सम्पादन गरिएको छ ।", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString, false, "");
                        return;
                    }
                }
                catch (SqlException exception)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(exception.Number.ToString().Trim() + " ~ " + exception.Message, false, "");
                    return;
                }
            }
        }

        protected void IsInstallmentwiseCheckbox_Check(object sender, DirectEventArgs e)
        {
            // Installment-wise items always use a flexible rate: checking forces flexible rate on
            // and locks it, and unchecking clears and unlocks it even if the user had ticked it
            // before.
            if (IsInstallmentwiseCheckbox.Checked)
            {
                IsFlexibleRateCheckbox.Checked = true;
                IsFlexibleRateCheckbox.Disabled = true;
            }
            else
            {
                IsFlexibleRateCheckbox.Checked = false;
                IsFlexibleRateCheckbox.Disabled = false;
            }
        }

        private void LoadDetails()
        {
            string sql = @"SELECT * FROM OtherTariffSettings WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand myCommand = new SqlCommand(sql))
            {
                myCommand.Parameters.AddWithValue("@OtherTariffSettingId", Convert.ToInt32(SelectedId.Value));
                using (DataTable detailsDataTable = DatabaseOperationClass.GetDataTable(myCommand))
                {
                    // When no row matches the id, the fields stay empty and only an error message
                    // is shown.
                    if (detailsDataTable.Rows.Count > 0)
                    {
                        TariffNameTextField.Text = detailsDataTable.Rows[0]["TariffName"].ToString();
                        RateField.Text = detailsDataTable.Rows[0]["Rate"].ToString();
                        // Each flag is read through its string form, so a bit column yields "True"
                        // or "False"; a NULL becomes an empty string, which Convert.ToBoolean
                        // rejects with a FormatException.
                        IsMonthlyRecurringCheckbox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsMonthlyRecurring"].ToString());
                        IsFlexibleRateCheckbox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsFlexibleRate"].ToString());
                        IsNewTapInstallationItemCheckbox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsNewTapInstallationItem"].ToString());
                        IsInstallmentwiseCheckbox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsInstallmentwise"].ToString());
                        IsYearlyRecurringCheckbox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsYearlyRecurring"].ToString());
                        IsActiveCheckBox.Value = Convert.ToBoolean(detailsDataTable.Rows[0]["IsActive"].ToString());
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस शुल्कको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }
    }
}
