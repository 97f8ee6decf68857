/*
 * Maintains a consecutive chain of day ranges, each carrying either a fine percentage or a
 * discount percentage, with an optional particular. DayFrom is never typed in: GetMaxDay sets it
 * to one more than the largest stored DayTo on first load and after each save or removal. Saving
 * clears IsLastRecord on all rows before inserting the new range. Removing a range marks the
 * highest remaining SettingId as the last record. The checkbox handlers switch which percentage
 * field and which particulars controls are enabled.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Billing
{
    public partial class FineDiscountSettings : BasePageClass
    {
        /// <summary>
        /// Only the first request sets DayFrom and loads the grid; a missing session UserId throws
        /// here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                DayToField.Focus();
                GetMaxDay();
                RefreshGrid();
                
            }
        }

        /// <summary>
        /// Requires DayTo and requires DayFrom not to exceed it, so equal values form a single-day
        /// range. With DayFrom 31, a DayTo of 30 is rejected and 31 is accepted. Both fields are
        /// parsed with Convert.ToInt32.
        /// </summary>
        protected void SaveButton_Click()
        {
            
            if (DayToField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया दिन सम्म हाल्नुहोस्!", false, "DayToField");
            }
            else if (Convert.ToInt32(DayFromField.Text) > Convert.ToInt32(DayToField.Text))
            {
                MessageBoxClass.ShowWarningMessage("कृपया दिन सम्म दिन बाट भन्दा बढी हाल्नुहोस्!", false, "DayToField");
            }
            else
            {
                string strSaveStatus = string.Empty;

                // Both statements run as one batch: every existing row loses IsLastRecord, then
                // the new row is inserted. The insert does not set IsLastRecord, so the new row
                // gets the column's default.
                string strQuery = @"UPDATE FineDiscountSettings SET IsLastRecord=0;
                            INSERT INTO FineDiscountSettings(DayFrom, DayTo, FinePercent, DiscountPercent, ParticularsId, EntryByUserId, NoDiscountForMinUnit) 
                            SELECT @DayFrom, @DayTo, @FinePercent, @DiscountPercent, @ParticularsId, @EntryByUserId, @NoDiscountForMinUnit;";

                using (SqlCommand cmd = new SqlCommand(strQuery))
                {
                    cmd.Parameters.AddWithValue("@DayFrom", DayFromField.Text);
                    cmd.Parameters.AddWithValue("@DayTo", DayToField.Text);
                    cmd.Parameters.AddWithValue("@FinePercent", FinePercentageNumberField.Text);
                    cmd.Parameters.AddWithValue("@DiscountPercent", DiscountPercentageNumberField.Text);
                    // A blank particular is stored as NULL, so the setting is not tied to a
                    // particular.
                    if (ParticularsComboBox.SelectedItem.Text == "")
                    {
                        cmd.Parameters.AddWithValue("@ParticularsId", DBNull.Value);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);
                    }
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    cmd.Parameters.AddWithValue("@NoDiscountForMinUnit", NoDiscountToMinUnitCheckBox.Value);

                    try
                    {
                        strSaveStatus = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        // On success DayFrom is advanced first, then the form returns to its
                        // initial state: both checkboxes off, the percentage, particulars and
                        // amount fields disabled and empty, and the minimum-unit option disabled
                        // and unchecked.
                        if (strSaveStatus =="1")
                        {
                            GetMaxDay();    // Get max day to increment the value
                            DayToField.Clear();
                            FineCheckbox.Value = false;
                            DiscountCheckBox.Value = false;
                            FinePercentageNumberField.Disabled = true;
                            DiscountPercentageNumberField.Disabled = true;
                            FinePercentageNumberField.Clear();
                            DiscountPercentageNumberField.Clear();
                            ParticularsComboBox.Disabled = true;
                            AmountTextField.Disabled = true;
                            ParticularsComboBox.Clear();
                            AmountTextField.Clear();
                            RefreshGrid();
                            DayToField.Focus();
                            NoDiscountToMinUnitCheckBox.Disabled = true;
                            NoDiscountToMinUnitCheckBox.Checked = false;                            
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(strSaveStatus, false, "");
                            return;
                        }
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Number.ToString() + " ~ " + ex.Message, false, "");
                        return;
                    }
                }
            }

        }

        [DirectMethod]
        public void RemoveFineDiscountSettings(string selectedId)
        {
            // Any row can be deleted, including one from the middle of the chain. The others keep
            // their ranges, and the row with the largest remaining SettingId becomes the last
            // record. DayFrom then continues from the largest remaining DayTo.
            string strQuery = @"DELETE FROM FineDiscountSettings WHERE SettingId=@SettingId;
                            UPDATE FineDiscountSettings SET IsLastRecord=1 
                            WHERE SettingId = (SELECT MAX(SettingId) FROM FineDiscountSettings);";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@SettingId", selectedId);

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    GetMaxDay();    // Get max day to increment the value
                    DayToField.Focus();
                    RefreshGrid();
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }

            }
        }

        /// <summary>
        /// Checking discount unchecks fine, enables only the discount percentage and the
        /// minimum-unit option, and disables and clears the particular. Unchecking disables and
        /// clears both percentages and the particular, and disables the minimum-unit option while
        /// keeping its checked state.
        /// </summary>
        protected void DiscountCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (DiscountCheckBox.Checked)
            {
                FineCheckbox.Value = false;
                DiscountPercentageNumberField.Disabled = false;
                FinePercentageNumberField.Disabled = true;
                FinePercentageNumberField.Clear();
                ParticularsComboBox.Disabled = true;
                ParticularsComboBox.Clear();
                AmountTextField.Clear();
                NoDiscountToMinUnitCheckBox.Disabled = false;
            }
            else
            {
                FineCheckbox.Value = false;
                DiscountPercentageNumberField.Disabled = true;
                DiscountPercentageNumberField.Clear();
                FinePercentageNumberField.Disabled = true;
                FinePercentageNumberField.Clear();
                ParticularsComboBox.Disabled = true;
                ParticularsComboBox.Clear();
                AmountTextField.Clear();
                NoDiscountToMinUnitCheckBox.Disabled = true;
            }
        }

        /// <summary>
        /// Checking fine unchecks discount and enables the fine percentage and the particular.
        /// Unchecking disables and clears both percentages, but the particular stays enabled. The
        /// minimum-unit option is disabled and unchecked in both cases.
        /// </summary>
        protected void FineCheckbox_Check(object sender, DirectEventArgs e)
        {
            if (FineCheckbox.Checked)
            {
                DiscountCheckBox.Value = false;
                DiscountPercentageNumberField.Disabled = true;
                FinePercentageNumberField.Disabled = false;
                DiscountPercentageNumberField.Clear();
                ParticularsComboBox.Disabled = false;
                ParticularsComboBox.Clear();
                AmountTextField.Clear();
                NoDiscountToMinUnitCheckBox.Disabled = true;
                NoDiscountToMinUnitCheckBox.Checked = false;
            }
            else
            {
                DiscountCheckBox.Value = false;
                DiscountPercentageNumberField.Disabled = true;
                FinePercentageNumberField.Disabled = true;
                FinePercentageNumberField.Clear();
                DiscountPercentageNumberField.Clear();
                ParticularsComboBox.Disabled = false;
                ParticularsComboBox.Clear();
                AmountTextField.Clear();
                NoDiscountToMinUnitCheckBox.Disabled = true;
                NoDiscountToMinUnitCheckBox.Checked = false;
            }
        }

        protected void ParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            // The tariff is shown as returned, without the rounding used on the fine clear page.
            AmountTextField.Text = Convert.ToString(DataExtractionClass.GetOtherTariffAmount(ParticularsComboBox.SelectedItem.Value));
        }

       

        /// <summary>
        /// Lists all settings in SettingId order, which is also the order they were saved in.
        /// </summary>
        private void RefreshGrid()
        {
            FineDiscountSettingsSqlDataSource.SelectCommand = @"SELECT * FROM FineDiscountSettingsView ORDER BY SettingId;";
            FineDiscountSettingsStore.DataBind();
        }

        /// <summary>
        /// MAX over an empty table yields NULL, which Convert.ToString turns into "", so the first
        /// range starts at day 1. A largest DayTo of 30 gives "31". On a SQL error the method
        /// returns before writing, so DayFromField keeps its previous value.
        /// </summary>
        protected void GetMaxDay()
        {
            string strDay;

            string strQuery = @"SELECT MAX(DayTo) FROM FineDiscountSettings;";

            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                try
                {
                    strDay = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (strDay == "")
                    {
                        strDay = "1";
                    }
                    else
                    {
                        strDay = (Convert.ToDecimal(strDay) + 1).ToString();
                    }
                          
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }

            DayFromField.Text = strDay.ToString();
        }

        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }


    }
}
