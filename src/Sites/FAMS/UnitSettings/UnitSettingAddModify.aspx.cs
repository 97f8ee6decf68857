/*
 * Runs the add/edit form for a unit setting, which holds a name, a base unit, a compare unit and a
 * value. On first load Page_Load picks the mode from the formType request value. "EditForm" hides
 * the add and reset buttons, stores the record id in the SelectedId hidden field and fills the
 * form through LoadUnitSettingDetails, while any other value hides the save button.
 * SaveButton_Click updates the row named by SelectedId and AddNewButton_Click inserts a new row.
 * Both build parameterised commands from the form controls and report the helper's result or a
 * SqlException in a message box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.UnitSettings
{
    public partial class UnitSettingAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Decline icon is registered only on full page requests, not on Ext.NET ajax
            // requests such as DirectEvents.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.Decline);
            }
            // The mode is set up only on the first request, so a later postback from a button does
            // not reload the stored record over the user's edits.
            if (!IsPostBack)
            {
                var formType = Request["formType"];
                if (formType == "EditForm")
                {
                    //edit existing unit setting
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, which matches no row, so
                    // the form stays empty; a non-numeric value throws FormatException.
                    // SaveButton_Click later reads back the id kept here.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    this.LoadUnitSettingDetails();
                }
                else
                {
                    //add new 
                    this.SaveButton.Hidden = true;
                    this.UnitSettingNameTextField.Focus();
                }
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            var resultString = string.Empty;
            var sqlCmd = "UPDATE UnitSettings SET UnitSettingName=@UnitSettingName, BaseUnitId=@BaseUnitId, CompareUnitId=@CompareUnitId, Value=@Value WHERE UnitSettingId=@UnitSettingId;";
            using (var cmd = new SqlCommand(sqlCmd))
            {
                // The name is trimmed and passed through UpperCaseWords, the same step the insert
                // uses, so both paths store names in one form.
                cmd.Parameters.AddWithValue("@UnitSettingName", this.UnitSettingNameTextField.Text.Trim().UpperCaseWords());
                cmd.Parameters.AddWithValue("@BaseUnitId", this.BaseUnitComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@CompareUnitId", this.CompareUnitComboBox.SelectedItem.Value);
                // Value goes in as the number field's raw text, so SQL Server does the conversion
                // to the column type.
                cmd.Parameters.AddWithValue("@Value", this.ValueNumberField.Text);
                // SelectedId is set only in edit mode, and that is the only mode in which the save
                // button is visible.
                cmd.Parameters.AddWithValue("@UnitSettingId", Convert.ToInt32(this.SelectedId.Value));
                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // Success is recognised only when the helper returns exactly "1"; any other
                    // string is shown to the user as the error text.
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("ईकाइ सेटिङ्गको विवरण सम्पादन गरीएको छ!", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    // Only SqlException is caught; it is shown as the error number and message
                    // joined by " ~ ". Any other exception propagates.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                    return;
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            var resultString = string.Empty;

            var sqlCmd = "INSERT INTO UnitSettings(UnitSettingName, BaseUnitId, CompareUnitId, Value) SELECT @UnitSettingName, @BaseUnitId, @CompareUnitId, @Value;";
            using (var cmd = new SqlCommand(sqlCmd))
            {
                cmd.Parameters.AddWithValue("@UnitSettingName", this.UnitSettingNameTextField.Text.Trim().UpperCaseWords());
                cmd.Parameters.AddWithValue("@BaseUnitId", this.BaseUnitComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@CompareUnitId", this.CompareUnitComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@Value", this.ValueNumberField.Text);

                try
                {
                    resultString = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    if (resultString == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ ईकाइ सेटिङ्ग थपिएको छ!");
                        // After a successful insert the form is cleared so another setting can be
                        // entered in the same window.
                        this.AddModifyFormPanel.Reset();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultString);
                        return;
                    }
                }
                catch (SqlException sqlEx)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message));
                    return;
                }
            }
        }

        //LoadSelected unit settings details
        void LoadUnitSettingDetails()
        {
            // SelectedId is null unless Page_Load set it in edit mode.
            if (this.SelectedId.Value != null)
            {
                var sqlCmd = "SELECT * FROM UnitSettings WHERE UnitSettingId=@UnitSettingId;";
                using (var cmd = new SqlCommand(sqlCmd))
                {
                    cmd.Parameters.AddWithValue("@UnitSettingId", Convert.ToInt32(this.SelectedId.Value));
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first row is used, and a NULL column becomes an empty
                            // string through ToString.
                            this.UnitSettingNameTextField.Text = dt.Rows[0]["UnitSettingName"].ToString();
                            // The combo boxes receive the stored ids as strings, the same values
                            // that the save handlers read back from SelectedItem.Value.
                            this.BaseUnitComboBox.SelectedItem.Value = dt.Rows[0]["BaseUnitId"].ToString();
                            this.CompareUnitComboBox.SelectedItem.Value = dt.Rows[0]["CompareUnitId"].ToString();
                            this.ValueNumberField.Text = dt.Rows[0]["Value"].ToString();
                        }
                    }
                }
            }
        }
    }
}
