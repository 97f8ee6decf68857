/*
 * Moves an asset to a new location. Choosing a group reloads the asset combo with the active stock
 * items of type 2 under that parent. Choosing an asset shows its current location and checks
 * whether DataExtractionClass treats it as an item; if so, quantity and unit fields appear. Save
 * validates the form, then takes one of two paths. A plain asset gets its StockItems.LocationId
 * updated. An item-treated asset gets a new AssetsAsItemLocations row with quantity, unit and the
 * session user. Any failure returns early; success shows a message and clears the form.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.FAMS.Locations
{
    public partial class AssetsLocationChange : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Requires UserId in session, since calling ToString on a missing value throws.
                // Both hidden values are set on the first load only.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CurrentFiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
            }
        }

        protected void AssetsGroupComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // The location and asset shown belong to the previous group, so they are cleared
            // before the asset list is rebuilt.
            CurrentLocationTextField.Text = "";
            AssetsComboBox.Text = "";

            // CodeNumber is turned into display text: 0 or NULL gives '', and 15 gives '(15)'.
            // Only rows with ItemType 2 and IsActive 1 under the chosen parent are listed.
            AssetsSqlDataSource.SelectCommand = @"SELECT
                                                            CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                            ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                            END AS CodeNumber, StockItemId, StockItemName
                                                        FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND 
                                                             ParentStockItemId=@ParentStockItemId;";
            // The old parameter is cleared first, so repeated selections do not add
            // ParentStockItemId twice.
            AssetsSqlDataSource.SelectParameters.Clear();
            AssetsSqlDataSource.SelectParameters.Add("ParentStockItemId", AssetsGroupComboBox.SelectedItem.Value);

            // Binding the store runs the new select and sends the asset list to the client combo.
            AssetsStore.DataBind();
        }

        protected void AssetsComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            CurrentLocationTextField.Text = DataExtractionClass.GetAssetsLocationName(AssetsComboBox.SelectedItem.Value);
            bool IsTreatedAsItem = DataExtractionClass.IsAssetTreatedAsItem(AssetsComboBox.SelectedItem.Value);

            if (IsTreatedAsItem)
            {
                //handle quantityCF
                QuantityCF.Hidden = false;
                // Quantity starts at "0", which save rejects, so the user has to enter a real
                // amount.
                QuantityField.Text = "0";
                UnitTextField.Text = DataExtractionClass.GetUnitFullName(AssetsComboBox.SelectedItem.Value);
                // The unit name is for display, and the unit id is kept for the insert.
                UnitIdHiddenField.Value = DataExtractionClass.GetUnitId(AssetsComboBox.SelectedItem.Value);
            }
            else
            {
                // Plain assets move as a whole, so no quantity is asked.
                QuantityCF.Hidden = true;
            }
        }

        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            //validations:
            if (AssetsComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सम्पत्तिको नाम छान्नुहोस् ।", false, "AssetsComboBox");
            }
            else if (LocationComboBox.Text == "")
            {
                MessageBoxClass.ShowLocationNameEmptyMessage("LocationComboBox");
            }
            else
            { 
                // On save, the item check is repeated from the database rather than read from
                // QuantityCF visibility.
                bool IsTreatedAsItem = DataExtractionClass.IsAssetTreatedAsItem(AssetsComboBox.SelectedItem.Value);

                if (!IsTreatedAsItem)
                {
                    // A plain asset keeps its location on its own StockItems row, so moving it
                    // overwrites LocationId.
                    string query = @"UPDATE StockItems SET LocationId=@LocationId WHERE StockItemId=@StockItemId;";

                    //save location in StockItems table
                    using (SqlCommand UpdateCommand = new SqlCommand(query))
                    {
                        try
                        {
                            UpdateCommand.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                            UpdateCommand.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);
                            // The helper returns its error text instead of throwing, and that
                            // text stops the success message below.
                            string result = DatabaseOperationClass.ExecuteNonQuery(UpdateCommand);
                            if (result != "1")
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                                return;
                            }
                        }
                        catch (SqlException SqlEx)
                        {
                            MessageBoxClass.ShowErrorMessage(SqlEx.Message, false, "NP");
                            return;
                        }
                    }
                }
                else
                {
                    // Quantity is compared as text, so only an empty field or the exact text "0"
                    // is caught here.
                    if (QuantityField.Text == "")
                    {
                        MessageBoxClass.ShowQuantityEmptyMessage();
                        return;
                    }
                    else if (QuantityField.Text == "0")
                    {
                        MessageBoxClass.ShowQuantityZeroMessage();
                        return;
                    }
                    else if (UnitTextField.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("यस सम्पत्तिको ईकाइ भेटिएन ।", false, "");
                        return;
                    }

                    // An item-treated asset is not updated in place. Each move adds one row
                    // recording the quantity, unit and user.
                    string query = @"INSERT INTO AssetsAsItemLocations(StockItemId, LocationId, Quantity, UnitId, EntryByUserId)
                        SELECT @StockItemId, @LocationId, @Quantity, @UnitId, @EntryByUserId;";

                    //save in AssetsAsItemLocations table
                    using (SqlCommand InsertCommand = new SqlCommand(query))
                    {
                        try
                        {
                            InsertCommand.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);
                            InsertCommand.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                            InsertCommand.Parameters.AddWithValue("@Quantity", QuantityField.Text);
                            InsertCommand.Parameters.AddWithValue("@UnitId", UnitIdHiddenField.Value.ToString());
                            // The user id is read from Session again, not from
                            // LoggedUserIdHiddenField.
                            InsertCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                            string result = DatabaseOperationClass.ExecuteNonQuery(InsertCommand);
                            if (result != "1")
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                                return;
                            }
                        }
                        catch (SqlException SqlEx)
                        {
                            MessageBoxClass.ShowErrorMessage(SqlEx.Message, false, "NP");
                            return;
                        }
                    }

                }

                // Reached only when the chosen branch wrote its row, because every failure above
                // returns.
                MessageBoxClass.ShowInformationMessage("सम्पत्तिको स्थानान्तरण गरिएको छ ।", false, "");

                // The form goes back to its starting state: quantity "0", the quantity fields
                // hidden and the unit shown as "-".
                AssetsGroupComboBox.Text = "";
                AssetsComboBox.Text = "";
                CurrentLocationTextField.Text = "";
                LocationComboBox.Text = "";
                QuantityField.Text = "0";
                QuantityCF.Hidden = true;
                UnitTextField.Text = "-";
            }
        }
    }
}
