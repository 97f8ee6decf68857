/*
 * Maintains a table of advance-deposit discount bands and shows them in a grid; each band has an
 * amount range, a discount percent and a minimum-unit flag. A new band always starts one above the
 * highest existing upper bound. GetMaxAmount writes that start into AmountFromField on first load,
 * after each save and after each removal, so the user types only the upper bound and the percent.
 * Saving and removing both move the IsLastRecord flag before RefreshGrid rebinds the grid store.
 * Save is exposed to client script and runs the same logic as SaveButton_Click.
 */
using System;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Billing
{
    public partial class AdvanceDepositDiscountSettings : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, not on later postbacks.
            if (!IsPostBack)
            {
                // Session["UserId"] must already be set here; calling ToString on a missing
                // session entry throws a NullReferenceException.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                AmountToField.Focus();
                // The start amount is filled before the grid is bound, so the form is ready for
                // the next band right away.
                GetMaxAmount();
                RefreshGrid();
            }
        }

        protected void SaveButton_Click()
        {
            if (AmountToField.Text.Trim() == "")
            {
                // Checks run in order and stop at the first failure; each warning passes the id of
                // the field to focus.
                MessageBoxClass.ShowWarningMessage("कृपया रकम सम्म हाल्नुहोस्!", false, "AmountToField");
            }
            else if (Convert.ToInt32(AmountFromField.Text) > Convert.ToInt32(AmountToField.Text))
            {
                // Reached only when From is greater than To; equal values pass, so a one-amount
                // band such as 5001–5001 is accepted.
                MessageBoxClass.ShowWarningMessage("कृपया रकम सम्म, रकम देखि भन्दा बढी हाल्नुहोस्!", false, "AmountToField");
            }
            else if (DiscountPercentNumberField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया छुट प्रतिशत हाल्नुहोस्!", false, "DiscountPercentNumberField");
            }
            else
            {
                string resultString = string.Empty;

                // Both statements run as one batch: every existing row loses its IsLastRecord flag
                // before the new row is inserted, so no older band keeps the flag once a new one
                // is added.
                string queryString = @"UPDATE AdvanceDepositDiscountSettings SET IsLastRecord=0;
                            INSERT INTO AdvanceDepositDiscountSettings(AmountFrom, AmountTo, DiscountPercent, NoDiscountForMinUnit, EntryByUserId) 
                            SELECT @AmountFrom, @AmountTo, @DiscountPercent, @NoDiscountForMinUnit, @EntryByUserId;";
                using (SqlCommand queryCommand = new SqlCommand(queryString))
                {
                    // Values are sent as trimmed text strings rather than parsed numbers.
                    queryCommand.Parameters.AddWithValue("@AmountFrom", AmountFromField.Text.Trim());
                    queryCommand.Parameters.AddWithValue("@AmountTo", AmountToField.Text.Trim());
                    queryCommand.Parameters.AddWithValue("@DiscountPercent", DiscountPercentNumberField.Text.Trim());
                    queryCommand.Parameters.AddWithValue("@NoDiscountForMinUnit", NoDiscountToMinUnitCheckBox.Value);
                    queryCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    try
                    {
                        resultString = DatabaseOperationClass.ExecuteNonQuery(queryCommand);
                        // DatabaseOperationClass.ExecuteNonQuery returns a string; only "1" is
                        // treated as success, and any other string is shown to the user as the
                        // error text.
                        if (resultString == "1")
                        {
                            // The next start is recomputed from the new highest AmountTo; for
                            // example, a saved band ending at 5000 makes the next band start at
                            // 5001. Only the upper bound and percent are cleared.
                            GetMaxAmount();

                            AmountToField.Clear();
                            DiscountPercentNumberField.Clear();
                            AmountToField.Focus();

                            RefreshGrid();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(resultString, false, string.Empty);
                            return;
                        }
                    }
                    catch (SqlException exception)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", exception.Number.ToString(), exception.Message), false, string.Empty);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// This direct method is responsible for removing a selected advance deposit discount setting.
        /// </summary>
        /// <param name="selectedId"> accepts a unique Id of a selected advance deposit discount setting</param>
        [DirectMethod]
        public void RemoveAdvanceDepositDiscountSettings(string selectedId)
        {
            // After the delete, the row with the highest Id, if any remains, gets IsLastRecord=1,
            // so the flag follows insertion order rather than amount order.
            string removeQueryString = @"DELETE FROM AdvanceDepositDiscountSettings WHERE AdvanceDepositDiscountSettingsId=@AdvanceDepositDiscountSettingsId;
                            UPDATE AdvanceDepositDiscountSettings SET IsLastRecord=1 
                            WHERE AdvanceDepositDiscountSettingsId = (SELECT MAX(AdvanceDepositDiscountSettingsId) FROM AdvanceDepositDiscountSettings);";
            using (SqlCommand removeCommand = new SqlCommand(removeQueryString))
            {
                removeCommand.Parameters.AddWithValue("@AdvanceDepositDiscountSettingsId", selectedId);

                try
                {
                    // The returned string is not checked here; only a SqlException reports
                    // failure. Removing the top band, for example 1001–5000 when 1–1000 remains,
                    // makes the next band start at 1001 again.
                    DatabaseOperationClass.ExecuteNonQuery(removeCommand);
                    GetMaxAmount();
                    AmountToField.Focus();
                    RefreshGrid();
                }
                catch (SqlException exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// This method is responsible for refreshing the GridPanel after Insert, Update and Delete operation
        /// </summary>
        private void RefreshGrid()
        {
            // Rows are listed by Id, which is insertion order.
            AdvnaceDepositDiscountSqlDataSource.SelectCommand = "SELECT * FROM AdvanceDepositDiscountSettings ORDER BY AdvanceDepositDiscountSettingsId;";
            AdvnaceDepositDiscountStore.DataBind();
        }

        protected void GetMaxAmount()
        {
            string maxValue;
            string queryString = @"SELECT MAX(AmountTo) FROM AdvanceDepositDiscountSettings;";
            using (SqlCommand queryCommand = new SqlCommand(queryString))
            {
                try
                {
                    maxValue = Convert.ToString(DatabaseOperationClass.GetScalarValue(queryCommand));
                    // When MAX finds no rows, Convert.ToString yields an empty string and the
                    // first band starts at 1; otherwise the start is one above the highest
                    // AmountTo, so 2500 gives 2501.
                    if (maxValue == "")
                    {
                        maxValue = "1";
                    }
                    else
                    {
                        maxValue = (Convert.ToDecimal(maxValue) + 1).ToString();
                    }
                }
                catch (SqlException exception)
                {
                    // Because of the early return, a database error leaves AmountFromField
                    // unchanged.
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return;
                }
            }
            AmountFromField.Text = maxValue.ToString();
        }

        /// <summary>
        /// This direct method is responsible for saving when Save button is clicked. This method is called from JS.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            // SaveButton_Click takes no event arguments, so it can be called directly here.
            this.SaveButton_Click();
        }
    }
}
