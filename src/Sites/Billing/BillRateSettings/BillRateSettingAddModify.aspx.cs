/*
 * Maintains a tiered per-unit tariff table in UnitTariffSettings for one fiscal year, tap type and
 * pipe size. Choosing a tap type or pipe size calls GetMaxEndingUnit, which reads the highest
 * OrderId and EndingUnit for that combination, prefills the next tier's start unit and order
 * number, and rebinds the grid. SaveButton_Click, also reachable from client script through Save,
 * validates the form and inserts the new tier, then calls GetMaxEndingUnit again so the next tier
 * follows on. RemoveUnitTariffSetting deletes a tier and moves the IsLastRecord flag to the
 * highest remaining id. The fiscal year and the next order number travel between requests in
 * hidden fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;


namespace IxtaBex.Sites.Billing.BillRateSettings
{
    public partial class BillRateSettingAddModify : BasePageClass
    {
        /// <summary>
        /// Only on first load are the hidden fields seeded with the current fiscal year id and the
        /// session user id. Later direct events read the fiscal year back from
        /// FiscalYearIdHiddenField instead of looking it up again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                TapTypesComboBox.Focus();
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }
        }

        /// <summary>
        /// The fields are checked in a fixed order and only the first failing check shows a
        /// warning. The tier is written only when every check passes. The range check runs last, so
        /// UnitToField is already known to be non-empty when it is converted.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (TapTypesComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowTapTypeEmptyMessage();
            }
            else if (PipeSizesComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowPipeSizeEmptyMessage();
            }
            else if (ChargeTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया महशुलको प्रकार छान्नुहोस्!", false, ChargeTypeComboBox.ID);
            }
            else if (UnitToField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया अन्त्य युनिट हाल्नुहोस्!", false, UnitToField.ID);
            }
            else if (RatePerUnitField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया युनिट दर हाल्नुहोस्!", false, RatePerUnitField.ID);
            }
            else if (Convert.ToInt32(UnitFromField.Text) > Convert.ToInt32(UnitToField.Text))
            {
                // This is reached when the end unit is below the prefilled start unit. Equal
                // values pass, so a tier may cover a single unit, for example 10 to 10.
                MessageBoxClass.ShowWarningMessage("कृपया अन्त्य युनिट शुरु युनिट भन्दा बढी हाल्नुहोस्!", false, UnitToField.ID);
            }
            else
            {
                // Both statements run as one batch. IsLastRecord is cleared on every existing row
                // for this year, tap type and pipe size before the insert, so no older tier keeps
                // that flag.
                string insertSql = @"UPDATE UnitTariffSettings SET IsLastRecord=0 WHERE FiscalYearId=@FiscalYearId AND 
                                TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId;
                            INSERT INTO UnitTariffSettings(OrderId, FiscalYearId, TapTypeId, PipeSizeId, ChargeType, 
                                StartingUnit, EndingUnit, RatePerUnit, DiscountPercent, EntryByUserId) 
                            SELECT @OrderId, @FiscalYearId, @TapTypeId, @PipeSizeId, @ChargeType, 
                                @StartingUnit, @EndingUnit, @RatePerUnit, @DiscountPercent, @EntryByUserId;";

                using (SqlCommand insertCmd = new SqlCommand(insertSql))
                {
                    // This value was filled by GetMaxEndingUnit and is one more than the highest
                    // OrderId stored for this combination.
                    insertCmd.Parameters.AddWithValue("@OrderId", OrderIdHiddenField.Value);
                    insertCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);
                    insertCmd.Parameters.AddWithValue("@TapTypeId", TapTypesComboBox.SelectedItem.Value);
                    insertCmd.Parameters.AddWithValue("@PipeSizeId", PipeSizesComboBox.SelectedItem.Value);
                    // The charge type is stored by its display text, not by its item value.
                    insertCmd.Parameters.AddWithValue("@ChargeType", ChargeTypeComboBox.SelectedItem.Text);
                    insertCmd.Parameters.AddWithValue("@StartingUnit", UnitFromField.Text);
                    insertCmd.Parameters.AddWithValue("@EndingUnit", UnitToField.Text);
                    insertCmd.Parameters.AddWithValue("@RatePerUnit", RatePerUnitField.Text);
                    insertCmd.Parameters.AddWithValue("@DiscountPercent", DiscountPercentNumberField.Text);
                    // The user id is read from the session again rather than from
                    // LoggedUserIdHiddenField.
                    insertCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(insertCmd);
                        // Rerunning the lookup after the insert recomputes the next start unit and
                        // OrderId from the new maximum and rebinds the grid. For example, after
                        // saving a tier of 0 to 50, the next start is 51.
                        GetMaxEndingUnit(FiscalYearIdHiddenField.Value.ToString(), TapTypesComboBox.SelectedItem.Value, PipeSizesComboBox.SelectedItem.Value);
                        // Only the end unit and the rate are cleared. Tap type, pipe size and
                        // charge type stay selected, ready for the next tier.
                        UnitToField.Clear();
                        RatePerUnitField.Clear();
                        UnitToField.Focus();
                    }
                    catch (SqlException ex)
                    {
                        // The SQL Server error number is put in front of the message, separated by
                        // a tilde.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The client calls this with a grid row's UnitTariffSettingId. The tap type and pipe size
        /// used to re-flag the last record come from the combo boxes, not from the deleted row.
        /// </summary>
        [DirectMethod]
        public void RemoveUnitTariffSetting(string selectedId)
        {
            // After the delete, the row with the highest UnitTariffSettingId left for this year,
            // tap type and pipe size gets IsLastRecord=1. If no rows remain, the subquery yields
            // NULL and the update matches nothing.
            string deleteSql = @"DELETE FROM UnitTariffSettings WHERE UnitTariffSettingId=@UnitTariffSettingId;
                            UPDATE UnitTariffSettings SET IsLastRecord=1 
                            WHERE UnitTariffSettingId = (SELECT MAX(UnitTariffSettingId) FROM UnitTariffSettings WHERE FiscalYearId=@FiscalYearId AND TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId);";

            using (SqlCommand deleteCmd = new SqlCommand(deleteSql))
            {
                deleteCmd.Parameters.AddWithValue("@UnitTariffSettingId", selectedId);
                deleteCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);
                deleteCmd.Parameters.AddWithValue("@TapTypeId", TapTypesComboBox.SelectedItem.Value);
                deleteCmd.Parameters.AddWithValue("@PipeSizeId", PipeSizesComboBox.SelectedItem.Value);
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(deleteCmd);
                    // Rerunning the lookup moves the next start unit back to one past the highest
                    // EndingUnit that remains.
                    GetMaxEndingUnit(FiscalYearIdHiddenField.Value.ToString(), TapTypesComboBox.SelectedItem.Value, PipeSizesComboBox.SelectedItem.Value);
                    UnitToField.Focus();
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Changing either combo reloads the tiers for the new combination. GetMaxEndingUnit
        /// returns early until both combos are chosen.
        /// </summary>
        protected void TapTypesComboBox_Select(object sender, DirectEventArgs e)
        {
            GetMaxEndingUnit(FiscalYearIdHiddenField.Value.ToString(), TapTypesComboBox.SelectedItem.Value, PipeSizesComboBox.SelectedItem.Value);
        }

        protected void PipeSizesComboBox_Select(object sender, DirectEventArgs e)
        {
            GetMaxEndingUnit(FiscalYearIdHiddenField.Value.ToString(), TapTypesComboBox.SelectedItem.Value, PipeSizesComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// The discount field is enabled only while the box is checked. Unchecking also clears the
        /// field, so a later insert sends an empty discount.
        /// </summary>
        protected void AllowDiscount_Check(object sender, DirectEventArgs e)
        {
            if (AllowDiscount.Checked == true)
            {
                DiscountPercentNumberField.Disabled = false;
            }
            else
            {
                DiscountPercentNumberField.Disabled = true;
                DiscountPercentNumberField.Clear();
            }
        }

        /// <summary>
        /// Does nothing unless both tap type and pipe size are selected. Otherwise it sets the next
        /// tier's defaults and rebinds the grid. Its parameters feed only the MAX query; the grid
        /// query reads the same values straight from the controls.
        /// </summary>
        protected void GetMaxEndingUnit(string fiscalYearId, string tapTypeId, string pipeSizeId)
        {
            if (TapTypesComboBox.SelectedItem.Text == "")
            {
                return;
            }

            if (PipeSizesComboBox.SelectedItem.Text == "")
            {
                return;
            }

            string endingUnit;
            string orderId;

            // An aggregate with no matching rows still returns one row of NULLs. ToString turns
            // those NULLs into empty strings, which the code below handles.
            string sql1 = @"SELECT MAX(OrderId) AS OrderId, MAX(EndingUnit) AS EndingUnit FROM UnitTariffSettings
                            WHERE FiscalYearId=@FiscalYearId AND TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId;";
            using (SqlCommand getOrderIdCmd = new SqlCommand(sql1))
            {
                getOrderIdCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                getOrderIdCmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                getOrderIdCmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    using (DataTable orderIdDataTable = DatabaseOperationClass.GetDataTable(getOrderIdCmd))
                    {
                        if (orderIdDataTable.Rows.Count > 0)
                        {
                            orderId = orderIdDataTable.Rows[0]["OrderId"].ToString();
                            endingUnit = orderIdDataTable.Rows[0]["EndingUnit"].ToString();

                            // With no tiers yet, OrderId starts at 1; otherwise it is the maximum
                            // plus one, so 3 becomes 4.
                            if (orderId == "")
                            {
                                orderId = "1";
                            }
                            else
                            {
                                orderId = (Convert.ToInt32(orderId) + 1).ToString();
                            }


                            // With no tiers, the first tier starts at 0 and the first charge type
                            // is selected. Otherwise the tier starts one past the highest end
                            // unit, so 100 gives 101, and the second charge type is selected.
                            if (endingUnit == "")
                            {
                                endingUnit = "0";
                                ChargeTypeComboBox.SelectedIndex = 0;
                            }
                            else
                            {
                                endingUnit = (Convert.ToInt32(endingUnit) + 1).ToString();
                                ChargeTypeComboBox.SelectedIndex = 1;
                            }

                            UnitFromField.Text = endingUnit.ToString();
                            OrderIdHiddenField.Value = orderId.ToString();
                            DiscountPercentNumberField.Clear();
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // On a SQL error the method returns before the grid is rebound.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true);
                    return;
                }
            }

            string selectRecordsSql = @"SELECT * FROM UnitTariffSettingView 
                            WHERE FiscalYearId=@FiscalYearId AND TapTypeId=@TapTypeId AND PipeSizeId=@PipeSizeId;";

            // The grid's data source gets new parameters on every call. Clearing them first stops
            // parameters from earlier calls from piling up.
            UnitTariffSettingsSqlDataSource.SelectCommand = selectRecordsSql;
            UnitTariffSettingsSqlDataSource.SelectParameters.Clear();
            UnitTariffSettingsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
            UnitTariffSettingsSqlDataSource.SelectParameters.Add("TapTypeId", TapTypesComboBox.SelectedItem.Value);
            UnitTariffSettingsSqlDataSource.SelectParameters.Add("PipeSizeId", PipeSizesComboBox.SelectedItem.Value);
            // Binding the store runs the select and sends the rows to the client grid.
            UnitTariffSettingsStore.DataBind();
        }

        /// <summary>
        /// This wrapper lets client script trigger the same save as the button.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }
    }
}
