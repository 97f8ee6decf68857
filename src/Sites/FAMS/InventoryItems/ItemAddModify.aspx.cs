/*
 * Records stock and asset receipts against a fiscal year: purchases tied to an order, quotation or
 * tender, and other entry types chosen in the type combo. Lines are staged in the
 * TempPurchaseRecords table under the logged-in user's id, either copied from an outstanding
 * purchase order when the form number loses focus or added one at a time by hand. They are then
 * adjusted in the grid, where rate and VAT figures are recalculated, and removed through a direct
 * method; RefreshGrid rebinds the grid and its totals after each change. Saving either creates a
 * record through AddNew, which in one transaction writes a PurchaseRecords header and turns every
 * staged row into detail, stock, asset, order-progress and staff-stock changes, or updates only
 * the header through Edit. Page_Load must run first on the initial request, because it stores the
 * user id that every staging query filters on.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web.UI;
using System.Data.SqlClient;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.InventoryItems
{
    public partial class ItemAddModify : BasePageClass
    {
        #region *** Page Load ***

        /// <summary>
        /// Runs on every request. On the first, non-postback request it resets this user's staging
        /// rows, fills the date fields with today's date and switches the form into edit mode when
        /// asked.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // DirectEvent requests come back as Ext.Net ajax calls, so the icon is registered only
            // when the full page is rendered.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.House);
            }

            if (!IsPostBack)
            {
                // The session user id is copied into a hidden field so that later DirectEvents can
                // read it without the session. Every insert, update and select on
                // TempPurchaseRecords filters on this value, so two users' staged lines never mix.
                // ToString throws if the session holds no UserId.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Rows left staged by this user on an earlier visit are deleted here. Without this
                // step they would show up in the grid, and AddNew would save them with the new
                // record.
                DatabaseOperationClass.ClearTempTable("TempPurchaseRecords", LoggedUserIdHiddenField.Value.ToString());

                // The server's clock is used rather than the browser's, so the default date is the
                // same for every client.
                DateTime currentDate = DataExtractionClass.GetServerDate();
                // Only the date part is passed, and it is converted into the three Nepali (BS)
                // date fields that AddNew and Edit later validate.
                LoadCurrentNepaliDate(currentDate.Date);
                // The extra staff entry has value "0". StaffNameComboBox_Select,
                // StockItemsComboBox_Select and AddToTableButton_Click all treat "0" as the path
                // that uses no staff stock.
                StaffNameComboBox.Items.Add(new ListItem("अन्य श्रोत", "0"));

                // formType and selectedId come from the query string. Only the exact text
                // "EditForm" switches to edit mode; any other value or a missing one leaves the
                // page in add mode.
                string formType = Request["formType"];
                if (formType == "EditForm")
                {
                    // Convert.ToInt32 throws on a non-numeric selectedId. A missing one gives 0,
                    // and LoadDetails then finds no row and leaves the form empty.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // The mode is kept in a hidden field because SaveButton_Click runs on a later
                    // request, when the query-string check above no longer runs.
                    FormTypeHiddenField.SetValue(formType);
                    LoadDetails();
                }
            }
        }

        #endregion

        #region *** Event Handling ***

        /// <summary>
        /// Chooses between updating the existing header and creating a new record, based only on
        /// the hidden mode field. An empty or unknown value falls through to AddNew.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }

        /// <summary>
        /// Reconfigures the form for the chosen entry type. Value "1" shows the purchase-type and
        /// form-number fields, enables supplier and bill number, and keeps item selection disabled
        /// until a purchase type is picked. Value "5" enables item selection and shows the staff
        /// combo. Every other value enables item selection with the staff combo hidden. In every
        /// case the supplier and bill fields are disabled except under "1".
        /// </summary>
        protected void TypeComboBox_Select(object sender, DirectEventArgs e)
        {
            // The bill number and supplier are cleared on every change, so a supplier chosen under
            // type "1" is not kept when the user switches to a type that disables the supplier
            // field.
            BillNumberTextField.Clear();
            SuppliersComboBox.Text = "";
            if (TypeComboBox.SelectedItem.Value == "1")
            {
                PurchaseTypeComboBox.Hidden = false;
                FormNumberField.Hidden = false;
                ItemTypeComboBox.Disabled = true;
                ItemsCF.Disabled = true;
                SuppliersComboBox.Disabled = false;
                BillNumberTextField.Disabled = false;
                StaffNameComboBox.Hidden = true;
            }
            else if (TypeComboBox.SelectedItem.Value == "5")
            {
                PurchaseTypeComboBox.Hidden = true;
                FormNumberField.Hidden = true;
                ItemTypeComboBox.Disabled = false;
                ItemsCF.Disabled = false;
                // The unit field is read-only on these paths because StockItemsComboBox_Select
                // fills it from the selected item.
                UnitTextField.Disabled = true;
                SuppliersComboBox.Disabled = true;
                BillNumberTextField.Disabled = true;
                StaffNameComboBox.Hidden = false;
            }
            else
            {
                PurchaseTypeComboBox.Hidden = true;
                FormNumberField.Hidden = true;
                ItemTypeComboBox.Disabled = false;
                ItemsCF.Disabled = false;
                UnitTextField.Disabled = true;
                SuppliersComboBox.Disabled = true;
                BillNumberTextField.Disabled = true;
                StaffNameComboBox.Hidden = true;
            }
        }

        /// <summary>
        /// Sets the form-number label for the purchase type. Purchase type "1" keeps manual item
        /// selection disabled, because its lines come from the order lookup in
        /// FormNumberField_Blur. Types "2" and the rest enable manual entry through
        /// AddToTableButton_Click.
        /// </summary>
        protected void PurchaseTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (PurchaseTypeComboBox.SelectedItem.Value == "1")
            {
                FormNumberField.FieldLabel = "खरिद आदेश नं.";
                ItemTypeComboBox.Disabled = true;
                ItemsCF.Disabled = true;
            }
            else if (PurchaseTypeComboBox.SelectedItem.Value == "2")
            {
                FormNumberField.FieldLabel = "कोटेशन नं.";
                ItemTypeComboBox.Disabled = false;
                ItemsCF.Disabled = false;
                UnitTextField.Disabled = true;
            }
            else
            {
                FormNumberField.FieldLabel = "टेण्डर नं.";
                ItemTypeComboBox.Disabled = false;
                ItemsCF.Disabled = false;
                UnitTextField.Disabled = true;
            }
        }

        /// <summary>
        /// Rebinds the item list for supplies (value "1") or assets (any other value). Supplies
        /// list active rows with ItemType 1. Assets list active rows with ItemType 2 that also have
        /// IsAssetsForPurchase set. Both queries drop rows with no parent and rows whose
        /// ParentStockItemId is 1.
        /// </summary>
        protected void ItemTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (ItemTypeComboBox.SelectedItem.Value == "1")
            {
                ItemsCF.FieldLabel = "सामाग्री छान्नुहोस्";
                StockItemsComboBox.Note = "सामाग्रीको नाम छान्नुहोस्";
                StockItemsSqlDataSource.SelectCommand = @"SELECT * FROM StockItems WHERE IsActive = 1 AND ItemType=1 AND 
                                                            (ParentStockItemId IS NOT NULL AND ParentStockItemId <> 1);";
                // Changing SelectCommand alone does not reload the list; the store has to be bound
                // again for the combo to show the new rows.
                StockItemsStore.DataBind();

            }
            else
            {
                ItemsCF.FieldLabel = "सम्पत्ति छान्नुहोस्";
                StockItemsComboBox.Note = "सम्पत्तिको नाम छान्नुहोस्";
                StockItemsSqlDataSource.SelectCommand = @"SELECT * FROM StockItems WHERE IsActive = 1 AND ItemType=2 AND 
                                                            IsAssetsForPurchase=1 AND 
                                                            (ParentStockItemId IS NOT NULL AND ParentStockItemId <> 1);";
                StockItemsStore.DataBind();
            }
        }

        /// <summary>
        /// Fills the staging table from a purchase order when the form number field loses focus. It
        /// acts only when the field is not blank, the entry type is "1" and the purchase type is
        /// "1"; every other combination leaves the staged lines as they are.
        /// </summary>
        protected void FormNumberField_Blur(object sender, DirectEventArgs e)
        {
            if (FormNumberField.Text.Trim() == "")
            {
                return;
            }
            
            if (TypeComboBox.SelectedItem.Value == "1")
            {
                if (PurchaseTypeComboBox.SelectedItem.Value == "1")
                {
                    // Clearing first makes the grid show only the lines of the order just typed.
                    // Typing a second order number replaces the first order's lines instead of
                    // adding to them.
                    DatabaseOperationClass.ClearTempTable("TempPurchaseRecords", LoggedUserIdHiddenField.Value.ToString());

                    // Only order lines in the selected fiscal year that are not yet fully received
                    // are returned. A line with Quantity 10 and PurchasedQuantity 10 is skipped,
                    // so a finished order yields no rows and falls into the not-found branch.
                    string query = @"SELECT * FROM PurchaseOrderView 
                                    WHERE FiscalYearId=@FiscalYearId AND OrderNumber=@OrderNumber AND
                                     Quantity<>PurchasedQuantity;";
                    using (SqlCommand command = new SqlCommand(query))
                    {
                        command.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@OrderNumber", FormNumberField.Text.Trim());

                        using (DataTable foundData = DatabaseOperationClass.GetDataTable(command))
                        {
                            if (foundData.Rows.Count > 0)
                            {
                                // The supplier is taken from the first returned row, so the
                                // order's supplier is preselected for the save.
                                SuppliersComboBox.SelectedItem.Value = foundData.Rows[0]["SupplierId"].ToString();
                                for (int i = 0; i < foundData.Rows.Count; i++)
                                {
                                    string itemType = foundData.Rows[i]["ItemType"].ToString();
                                    string stockItemId = foundData.Rows[i]["StockItemId"].ToString();
                                    string stockItemName = foundData.Rows[i]["StockItemName"].ToString();
                                    double orderQuantity = Convert.ToDouble(foundData.Rows[i]["Quantity"]);
                                    double purchasedQuantity = Convert.ToDouble(foundData.Rows[i]["PurchasedQuantity"]);
                                    string unitId = foundData.Rows[i]["UnitId"].ToString();
                                    string unitName = foundData.Rows[i]["UnitShortName"].ToString();
                                    string poDetailId = foundData.Rows[i]["PurchaseOrderDetailId"].ToString();
                                    double depreciationRate = Convert.ToDouble(foundData.Rows[i]["DepreciationRate"]);
                                    string parentStockItemId = foundData.Rows[i]["ParentStockItemId"].ToString();
                                    // AssetTreastAsItem is read with Convert.ToBoolean, so a NULL
                                    // in the view throws here rather than being staged.
                                    bool astai = Convert.ToBoolean(foundData.Rows[i]["AssetTreastAsItem"]);

                                    query = @"INSERT INTO TempPurchaseRecords(UserSessionId, PurchaseOrderDetailId, ItemId, ItemName, 
                                                Quantity, ActualQuantity, UnitId, UnitName, ItemType, DepreciationRate, 
                                                ParentStockItemId, AssetTreastAsItem)
                                            SELECT @UserSessionId, @PurchaseOrderDetailId, @ItemId, @ItemName, 
                                                @Quantity, @ActualQuantity, @UnitId, @UnitName, @ItemType, @DepreciationRate, 
                                                @ParentStockItemId, @AssetTreastAsItem;";
                                    using (SqlCommand cmd = new SqlCommand(query))
                                    {
                                        cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        cmd.Parameters.AddWithValue("@PurchaseOrderDetailId", poDetailId);
                                        cmd.Parameters.AddWithValue("@ItemId", stockItemId);
                                        cmd.Parameters.AddWithValue("@ItemName", stockItemName);
                                        // The staged quantity is the amount still outstanding on
                                        // the order. For example, an ordered 10 with 4 already
                                        // purchased stages 6. The same 6 goes into ActualQuantity,
                                        // which RateGridField_Blur later uses as the upper limit
                                        // when the user edits the quantity.
                                        cmd.Parameters.AddWithValue("@Quantity", (orderQuantity - purchasedQuantity));
                                        cmd.Parameters.AddWithValue("@ActualQuantity", (orderQuantity - purchasedQuantity));
                                        cmd.Parameters.AddWithValue("@UnitId", unitId);
                                        cmd.Parameters.AddWithValue("@UnitName", unitName);
                                        cmd.Parameters.AddWithValue("@ItemType", itemType);
                                        cmd.Parameters.AddWithValue("@DepreciationRate", depreciationRate);
                                        cmd.Parameters.AddWithValue("@ParentStockItemId", parentStockItemId);
                                        cmd.Parameters.AddWithValue("@AssetTreastAsItem", astai);
                                        try
                                        {
                                            DatabaseOperationClass.ExecuteNonQuery(cmd);
                                        }
                                        catch (SqlException ex)
                                        {
                                            // On a failed insert the handler stops at once. Rows
                                            // inserted for earlier lines stay staged, and the grid
                                            // is not refreshed on this request.
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When no open lines match, the number is cleared after the
                                // warning. The staging table stays empty because it was cleared
                                // above.
                                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यो खरिद आदेश नं. भेटीएन ।", false, "FormNumberField");
                                FormNumberField.Clear();
                            }
                            // Runs on both the found and the not-found path, so the grid and
                            // totals always show the freshly rebuilt staging table.
                            RefreshGrid();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles leaving the grid's rate or quantity editor. It commits the store's pending
        /// edits, then checks the edited row against its order limit and recalculates its pre-VAT
        /// rate. The SQL here targets only the row flagged IsRecentGridChange = 1, so it depends on
        /// that flag being set for the edited row when the edit is committed.
        /// </summary>
        protected void RateGridField_Blur(object sender, DirectEventArgs e)
        {
            // The edits must be committed before the queries below run. Otherwise the table would
            // still hold the old quantity and rate, and the check and recalculation would use
            // stale values.
            GridPanel1.Store.Primary.CommitChanges();

            // Ordering by IsRecentGridChange DESC puts the flagged row first, so TOP 1 checks that
            // row. The result is 1 when its Quantity is larger than ActualQuantity and 0
            // otherwise. For example, staged 6 and edited to 8 gives 1; edited to 5 gives 0.
            string query = @"SELECT TOP 1
                            CASE
                                WHEN
                                    Quantity <= ActualQuantity
                                THEN
                                    0
                                ELSE
                                    1
                                END
                                AS Result
                            FROM TempPurchaseRecords
                            WHERE UserSessionId=@UserSessionId 
                            ORDER BY IsRecentGridChange DESC;";
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                try
                {
                    // Convert.ToString turns a null or DBNull result, as when the user has no
                    // staged rows, into an empty string. That goes to the else branch, whose
                    // update then matches no rows.
                    string result = Convert.ToString(DatabaseOperationClass.GetScalarValue(command));
                    if (result == "1")
                    {
                        // An over-limit quantity is put back to ActualQuantity in the same
                        // statement that recalculates the pre-VAT rate. The rate is divided by
                        // (100 + VAT) / 100; for example, Rate 113 with VATPercent 13 gives 113 /
                        // 1.13 = 100.
                        query = @"UPDATE TempPurchaseRecords SET Quantity=ActualQuantity, RateWithoutVAT=Rate/((100+VATPercent)/100) 
                                    WHERE UserSessionId=@UserSessionId AND IsRecentGridChange=1;";
                        using (SqlCommand cmd = new SqlCommand(query))
                        {
                            cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                            try
                            {
                                DatabaseOperationClass.ExecuteNonQuery(cmd);
                                // The warning is shown only after the reset has succeeded, so the
                                // grid refreshed at the end already shows the capped quantity.
                                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, खरिद आदेशमा तोकेको भन्दा बढी परिमाण दाखिला गर्न मिल्दैन ।", false, "");
                            }
                            catch (SqlException ex)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Within the limit, only the pre-VAT rate is recalculated from the entered
                        // VAT-inclusive rate; the quantity the user typed is kept.
                        query = @"UPDATE TempPurchaseRecords SET RateWithoutVAT=Rate/((100+VATPercent)/100) 
                                    WHERE UserSessionId=@UserSessionId AND IsRecentGridChange=1;";
                        using (SqlCommand cmd = new SqlCommand(query))
                        {
                            cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                            try
                            {
                                DatabaseOperationClass.ExecuteNonQuery(cmd);
                            }
                            catch (SqlException ex)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                return;
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
            // Any SqlException above returns before this point, so the grid is refreshed only when
            // every statement has succeeded.
            RefreshGrid();
        }

        /// <summary>
        /// Works the other way from RateGridField_Blur: after the pre-VAT rate is edited, Rate is
        /// rebuilt by adding VAT to it. For example, RateWithoutVAT 100 with VATPercent 13 gives
        /// 100 + 1300 / 100 = 113.
        /// </summary>
        protected void RateWithoutVatNumberField_Blur(object sender, DirectEventArgs e)
        {
            // As in the rate handler, the edit must be committed so that the UPDATE sees the new
            // RateWithoutVAT on the row flagged IsRecentGridChange.
            GridPanel1.Store.Primary.CommitChanges();
            
            string query = @"UPDATE TempPurchaseRecords SET Rate=RateWithoutVAT + ((RateWithoutVAT * VATPercent)/100)
                            WHERE UserSessionId=@UserSessionId AND IsRecentGridChange=1;";
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(command);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
            RefreshGrid();
        }

        /// <summary>
        /// Fills the unit fields and related hidden fields once an item is picked. Under entry type
        /// "5" with a real staff member, the unit and the available quantity come from that staff
        /// member's demand-form line. On every other path the unit comes from the item's own
        /// settings. In every case the asset-treated-as-item flag is refreshed at the end.
        /// </summary>
        protected void StockItemsComboBox_Select(object sender, DirectEventArgs e)
        {
            if (TypeComboBox.SelectedItem.Value == "5")
            {
                if (StaffNameComboBox.SelectedItem.Value != "0")
                {
                    // Only demand lines with ItemUsageId 2 for this staff member and item that
                    // still have StockOfStaff above 0 qualify, and the first such row supplies the
                    // detail id and unit.
                    string query = @"SELECT DemandFormDetailId, UnitId, UnitShortName FROM DemandFormView 
                                    WHERE ItemUsageId=2 AND StaffId=@StaffId AND StockItemId=@StockItemId AND StockOfStaff > 0;";
                    using (SqlCommand command = new SqlCommand(query))
                    {
                        command.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@StockItemId", StockItemsComboBox.SelectedItem.Value);
                        using (DataTable returnedValue = DatabaseOperationClass.GetDataTable(command))
                        {
                            // When no demand row matches, the unit and stock hidden fields keep
                            // the values from the previous selection, and focus still moves to the
                            // quantity field.
                            if (returnedValue.Rows.Count > 0)
                            {
                                DemandFormDetailIdHiddenField.Value = returnedValue.Rows[0]["DemandFormDetailId"].ToString();
                                UnitIdHiddenField.Text = returnedValue.Rows[0]["UnitId"].ToString();
                                UnitTextField.Text = returnedValue.Rows[0]["UnitShortName"].ToString();

                                // Sums StockOfStaff for the chosen detail id only, giving the
                                // limit that AddToTableButton_Click compares the entered quantity
                                // against.
                                query = @"SELECT SUM(StockOfStaff) AS StockOfStaff FROM DemandFormView 
                                            WHERE ItemUsageId=2 AND StaffId=@StaffId AND StockItemId=@StockItemId AND DemandFormDetailId=@DemandFormDetailId;";
                                using (SqlCommand cmd = new SqlCommand(query))
                                {
                                    cmd.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                                    cmd.Parameters.AddWithValue("@StockItemId", StockItemsComboBox.SelectedItem.Value);
                                    cmd.Parameters.AddWithValue("@DemandFormDetailId", DemandFormDetailIdHiddenField.Value.ToString());
                                    try
                                    {
                                        // The limit is kept in a hidden field because it is read
                                        // on a later request, when the add button is clicked.
                                        StockOfStaffHiddenField.Value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    QuantityField.Focus();
                }
                else
                {
                    // Without staff stock, the unit name and id come from DataExtractionClass
                    // lookups on the selected item id, as they do in the outer else branch.
                    UnitTextField.Text = DataExtractionClass.GetUnitFullName(StockItemsComboBox.SelectedItem.Value);
                    UnitIdHiddenField.Value = DataExtractionClass.GetUnitId(StockItemsComboBox.SelectedItem.Value);
                    QuantityField.Focus();
                }
            }
            else
            {
                UnitTextField.Text = DataExtractionClass.GetUnitFullName(StockItemsComboBox.SelectedItem.Value);
                UnitIdHiddenField.Value = DataExtractionClass.GetUnitId(StockItemsComboBox.SelectedItem.Value);
                QuantityField.Focus();
            }
            // Stored so that AddToTableButton_Click can stage the flag with the row. AddNew later
            // uses it to decide whether an asset line only increases an existing item's stock or
            // creates one asset row per unit.
            IsAssetTreatedAsItemHF.Value = DataExtractionClass.IsAssetTreatedAsItem(StockItemsComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// Checks the item, quantity, rate and unit fields, applies the staff-stock limit and the
        /// depreciation rule, then stages one manual line for the current user. Each check shows
        /// its own message and stops at the first one that fails.
        /// </summary>
        protected void AddToTableButton_Click(object sender, DirectEventArgs e)
        {
            if (StockItemsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStockItemsEmptyMessage();
            }
            else
            {
                bool isStaffStock;
                double stockOfStaff = 0.0d, quantity = 0.0d;
                string demandFormDetailId;

                // The parent item id is looked up before the field checks and is staged with the
                // row; AddNew uses it to find the unit for assets created one per unit.
                string parentStockItemId = DataExtractionClass.GetParentStockItemId(StockItemsComboBox.SelectedItem.Value);

                if (QuantityField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowQuantityEmptyMessage();
                }
                else if (QuantityField.Text.Trim() == "0")
                {
                    MessageBoxClass.ShowQuantityZeroMessage();
                }
                else if (RateField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowRateEmptyMessage();
                }
                else if (RateField.Text.Trim() == "0")
                {
                    MessageBoxClass.ShowRateZeroMessage();
                }
                else if (UnitTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("यस सामाग्री/सम्पत्तिको ईकाइ भेटिएन ।", false, "UnitTextField");
                }
                else
                {
                    if (TypeComboBox.SelectedItem.Value == "5")
                    {
                        if (StaffNameComboBox.SelectedItem.Value != "0")
                        {
                            // Both values are parsed as doubles, and the check fails when the
                            // entered amount is above the available stock. For example, available
                            // 5 with 7 entered shows the warning and stages nothing; 5 entered
                            // passes.
                            stockOfStaff = Convert.ToDouble(StockOfStaffHiddenField.Value);
                            quantity = Convert.ToDouble(QuantityField.Text.Trim());
                            if (quantity > stockOfStaff)
                            {
                                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले हाल्नु भएको परिमाणको संख्या मौज्दातमा भएको भन्दा बढी छ ।",
                                                                    false,
                                                                    "QuantityField");
                                return;
                            }
                            // The staff flag and the demand detail id travel with the staged row,
                            // so that AddNew can take the quantity off that demand line's
                            // StockOfStaff when the record is saved.
                            isStaffStock = true;
                            demandFormDetailId = DemandFormDetailIdHiddenField.Value.ToString();
                        }
                        else
                        {
                            isStaffStock = false;
                            // "0" marks a line with no demand detail; AddNew never reads it,
                            // because isStaffStock is false on these paths.
                            demandFormDetailId = "0";
                        }
                    }
                    else
                    {
                        isStaffStock = false;
                        demandFormDetailId = "0";
                    }

                    // Asset lines (item type "2") need a depreciation rate before they are staged,
                    // because AddNew copies it onto each asset row it creates.
                    if (ItemTypeComboBox.SelectedItem.Value == "2")
                    {
                        if (DepreciationRateField.Text == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया ह्रास कट्टी प्रतिशत हाल्नुहोस् ।", false, "DepreciationRateField");
                            return;
                        }
                    }
                    string query = @"INSERT INTO TempPurchaseRecords(UserSessionId, PurchaseOrderDetailId, ItemId, ItemName, 
                                Quantity, ActualQuantity, UnitId, UnitName, Rate, IsStaffStock, DemandFormDetailId, 
                                ItemType, DepreciationRate, ParentStockItemId, AssetTreastAsItem)
                            SELECT @UserSessionId, @PurchaseOrderDetailId, @ItemId, @ItemName, 
                                @Quantity, @ActualQuantity, @UnitId, @UnitName, @Rate, @IsStaffStock, @DemandFormDetailId, 
                                @ItemType, @DepreciationRate, @ParentStockItemId, @AssetTreastAsItem;";
                    using (SqlCommand command = new SqlCommand(query))
                    {
                        command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                        // Manual lines carry PurchaseOrderDetailId 0. AddNew's order-progress
                        // UPDATE matches on this id, so it applies to lines that were copied from
                        // an order.
                        command.Parameters.AddWithValue("@PurchaseOrderDetailId", 0);
                        command.Parameters.AddWithValue("@ItemId", StockItemsComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@ItemName", StockItemsComboBox.SelectedItem.Text);
                        // Quantity and ActualQuantity start equal for manual lines, so the limit
                        // in RateGridField_Blur is the quantity first entered.
                        command.Parameters.AddWithValue("@Quantity", QuantityField.Text.Trim());
                        command.Parameters.AddWithValue("@ActualQuantity", QuantityField.Text.Trim());
                        command.Parameters.AddWithValue("@UnitId", UnitIdHiddenField.Value.ToString());
                        command.Parameters.AddWithValue("@UnitName", UnitTextField.Text.Trim());
                        command.Parameters.AddWithValue("@Rate", RateField.Text.Trim());
                        command.Parameters.AddWithValue("@IsStaffStock", isStaffStock);
                        command.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);
                        command.Parameters.AddWithValue("@ItemType", ItemTypeComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@ParentStockItemId", parentStockItemId);
                        command.Parameters.AddWithValue("@AssetTreastAsItem", IsAssetTreatedAsItemHF.Value);
                        // Supplies may leave the depreciation rate empty; it is then stored as
                        // "0".
                        if (DepreciationRateField.Text == "")
                        {
                            command.Parameters.AddWithValue("@DepreciationRate", "0");
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@DepreciationRate", DepreciationRateField.Text);
                        }
                        
                        try
                        {
                            DatabaseOperationClass.ExecuteNonQuery(command);
                            // The input fields are cleared only after a successful insert, so on a
                            // failure the user can correct the entry and retry without retyping.
                            QuantityField.Clear(); RateField.Clear(); UnitTextField.Clear();
                            RefreshGrid();
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region *** Direct Methods ***

        /// <summary>
        /// Called from the client with a grid row's TempId. It deletes that staging row and
        /// refreshes the grid.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveItem(string selectedId)
        {
            string query = @"DELETE FROM TempPurchaseRecords WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@TempId", selectedId);
                // The user id is taken from the session rather than from the hidden field. The
                // delete removes a row only when it belongs to this user, and a TempId owned by
                // someone else deletes nothing.
                command.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(command);
                    RefreshGrid();
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        #endregion

        #region *** My Methods ***

        /// <summary>
        /// Switches the item list between general stock and the selected staff member's demand
        /// stock. "0" lists every active child item and leaves the item type free to change. A real
        /// staff member lists only the items held on that person's demand lines with StockOfStaff
        /// above 0, and locks the item type to its first entry. The item text is cleared first so
        /// that a previous choice is not kept against a list that no longer contains it.
        /// </summary>
        protected void StaffNameComboBox_Select(object sender, DirectEventArgs e)
        {
            StockItemsComboBox.Text = "";
            if (StaffNameComboBox.SelectedItem.Value == "0")
            {
                ItemTypeComboBox.Disabled = false;
                ItemTypeComboBox.SelectedIndex = 0;
                StockItemsSqlDataSource.SelectCommand = @"SELECT * FROM StockItems 
                                                                WHERE IsActive = 1 AND (ParentStockItemId IS NOT NULL 
                                                            AND ParentStockItemId <> 1);";
                StockItemsStore.DataBind();
            }
            else
            {
                ItemTypeComboBox.Disabled = true;
                ItemTypeComboBox.SelectedIndex = 0;
                StockItemsSqlDataSource.SelectCommand = @"SELECT StockItemId, StockItemName FROM DemandFormView 
                                                                        WHERE ItemUsageId=2 AND StaffId=@StaffId AND StockOfStaff > 0;";
                // The StaffId parameter is added on the first selection and only updated on later
                // ones, so each rebind filters by the staff member just chosen.
                if (StockItemsSqlDataSource.SelectParameters["StaffId"] == null)
                {
                    StockItemsSqlDataSource.SelectParameters.Add("StaffId", StaffNameComboBox.SelectedItem.Value);
                }
                else
                {
                    StockItemsSqlDataSource.SelectParameters["StaffId"].DefaultValue = StaffNameComboBox.SelectedItem.Value;
                }
                StockItemsStore.DataBind();
            }
        }

        #region *** Database Operation ***

        /// <summary>
        /// Creates a record from the staged lines. It checks the date, fiscal-year range, form
        /// number and supplier, confirms that at least one line is staged, and generates a record
        /// number. Then, in a single transaction, it inserts the header and processes every staged
        /// row by item type. Any failure rolls back every write made so far.
        /// </summary>
        private void AddNew()
        {
            int assetCode;
            bool isStaffStock, astai;                                             //assets treated as items

            double quantity, rate, depreciationRate;

            string demandFormDetailId, parentStockItemId, stockItemId,
                    itemType, stockItemName, unitId,
                    poDetailId, purchaseRecordId;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // All three date parts must be filled before conversion is attempted.
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                // The BS text is what gets stored. The AD conversion returns an empty string for a
                // BS date that does not exist, and that result is checked next.
                string formattedNepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                string formattedEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text,
                                                                                        NepaliDateBSDate.Text,
                                                                                        NepaliDateBSYear.Text);

                if (formattedEnglishDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(formattedEnglishDate), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else
                {

                    // Only entry type "1" requires a form number for each purchase type and a
                    // supplier; other types save with neither.
                    if (TypeComboBox.SelectedItem.Value == "1")
                    {
                        if (PurchaseTypeComboBox.SelectedItem.Value == "1")
                        {
                            if (FormNumberField.Text.Trim() == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया खरिद आदेश नं. हाल्नुहोस् ।", false, "FormNumberField");
                                return;
                            }
                        }
                        else if (PurchaseTypeComboBox.SelectedItem.Value == "2")
                        {
                            if (FormNumberField.Text.Trim() == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया कोटेशन नं. हाल्नुहोस् ।", false, "FormNumberField");
                                return;
                            }
                        }
                        else
                        {
                            if (FormNumberField.Text.Trim() == "")
                            {
                                MessageBoxClass.ShowWarningMessage("कृपया टेण्डर नं. हाल्नुहोस् ।", false, "FormNumberField");
                                return;
                            }
                        }

                        if (SuppliersComboBox.SelectedItem.Text == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया आपूर्तिकर्ताको नाम छान्नुहोस् ।",
                                                                false,
                                                                "SuppliersComboBox");
                            return;
                        }
                    }

                    // The count comes back as text, so the empty case is detected by comparing
                    // with "0".
                    string recordCount = DatabaseOperationClass.CountTotalItemsInTempTable(
                                                "TempId",
                                                "TempPurchaseRecords",
                                                LoggedUserIdHiddenField.Value.ToString()
                                                );
                    if (recordCount == "0")
                    {
                        MessageBoxClass.ShowGridEmptyMessage();
                    }
                    else
                    {
                        // The record number is generated before the connection and transaction
                        // below are opened.
                        string purchaseRecordNumber = DataExtractionClass.GeneratePurchaseRecordNumber(
                                                                                FiscalYearComboBox.SelectedItem.Value
                                                                                );
                        using (SqlConnection conn = new SqlConnection(connectionString))
                        {
                            conn.Open();
                            // Every write from here down uses this connection and transaction.
                            // Each inner catch and the zero-value checks roll back and return, so
                            // a failure on any row removes the header and all rows already
                            // processed.
                            SqlTransaction transaction = conn.BeginTransaction();
                            try
                            {
                                //INSERT TO PURCHASE TABLE
                                string query = @"INSERT INTO PurchaseRecords(FiscalYearId, DateBS, DateAD, PurchaseType, PurchaseNumber, 
                                    BillNumber, SupplierId, Remarks, EntryByUserId, PurchaseRecordNumber)
                            SELECT @FiscalYearId, @DateBS, @DateAD, @PurchaseType, @PurchaseNumber, 
                                    @BillNumber, @SupplierId, @Remarks, @EntryByUserId, @PurchaseRecordNumber;
                            SELECT SCOPE_IDENTITY();";
                                // Inserts the header, and SCOPE_IDENTITY in the same batch returns
                                // the new PurchaseRecordId, which is attached to every detail row
                                // written below.
                                using (SqlCommand cmd = new SqlCommand(query, conn, transaction))
                                {
                                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                    cmd.Parameters.AddWithValue("@DateBS", formattedNepaliDate);
                                    cmd.Parameters.AddWithValue("@DateAD", formattedEnglishDate);
                                    cmd.Parameters.AddWithValue("@PurchaseNumber", FormNumberField.Text.Trim());
                                    // For type "1" the stored PurchaseType is the purchase type
                                    // (1, 2 or 3). For other types it is the entry type itself,
                                    // with bill 0 and no supplier. LoadDetails reverses this
                                    // mapping when the record is opened for editing.
                                    if (TypeComboBox.SelectedItem.Value == "1")
                                    {
                                        cmd.Parameters.AddWithValue("@BillNumber", BillNumberTextField.Text.Trim());
                                        cmd.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                                        cmd.Parameters.AddWithValue("@PurchaseType", PurchaseTypeComboBox.SelectedItem.Value);
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddWithValue("@BillNumber", 0);
                                        cmd.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                                        cmd.Parameters.AddWithValue("@PurchaseType", TypeComboBox.SelectedItem.Value);
                                    }
                                    cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                    cmd.Parameters.AddWithValue("@PurchaseRecordNumber", purchaseRecordNumber);

                                    // The identity comes back as a decimal and is kept as text; it
                                    // is passed back to SQL Server as a parameter.
                                    purchaseRecordId = Convert.ToString(cmd.ExecuteScalar());

                                    //SELECT ALL THE PURCHASE DETAILS FROM TEMP
                                    query = @"SELECT * FROM TempPurchaseRecords 
                                        WHERE UserSessionId=@UserSessionId;";
                                    // The staged rows are read through the same transaction, so
                                    // they are seen together with the header just inserted.
                                    using (SqlCommand command = new SqlCommand(query, conn, transaction))
                                    {
                                        command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                        {
                                            using (DataTable tempData = new DataTable())
                                            {
                                                adapter.Fill(tempData);
                                                if (tempData.Rows.Count > 0)
                                                {
                                                    for (int i = 0; i < tempData.Rows.Count; i++)
                                                    {
                                                        poDetailId = tempData.Rows[i]["PurchaseOrderDetailId"].ToString();
                                                        itemType = tempData.Rows[i]["ItemType"].ToString();
                                                        stockItemId = tempData.Rows[i]["ItemId"].ToString();
                                                        stockItemName = tempData.Rows[i]["ItemName"].ToString();
                                                        quantity = Convert.ToDouble(tempData.Rows[i]["Quantity"]);
                                                        unitId = tempData.Rows[i]["UnitId"].ToString();
                                                        rate = Convert.ToDouble(tempData.Rows[i]["Rate"]);
                                                        isStaffStock = Convert.ToBoolean(tempData.Rows[i]["IsStaffStock"]);
                                                        demandFormDetailId = tempData.Rows[i]["DemandFormDetailId"].ToString();
                                                        depreciationRate = Convert.ToDouble(tempData.Rows[i]["DepreciationRate"]);
                                                        parentStockItemId = Convert.ToString(tempData.Rows[i]["ParentStockItemId"]);
                                                        astai = Convert.ToBoolean(tempData.Rows[i]["AssetTreastAsItem"]);

                                                        // Grid edits can leave a row at 0 or below even
                                                        // though AddToTableButton_Click refused a zero.
                                                        // Rolling back here discards the header and every
                                                        // earlier row.
                                                        if (quantity <= 0)
                                                        {
                                                            transaction.Rollback();
                                                            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, परिमाण शुन्य राख्न मिल्दैन ।", false, "");
                                                            return;
                                                        }

                                                        if (rate <= 0)
                                                        {
                                                            transaction.Rollback();
                                                            MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, दर शुन्य राख्न मिल्दैन ।", false, "");
                                                            return;
                                                        }

                                                        //IF TYPE IS STOCK ITEMS
                                                        if (itemType == "2")     //IF THIS IS ASSET, THEN INSERT TO STOCKITEMS AND GET THE NEWLY INSERTED ID
                                                        {
                                                            //if astai is true treat them as stock items else as assets
                                                            if (astai)
                                                            {
                                                                // An asset flagged to be treated as an item is not
                                                                // split into separate asset rows. Its existing
                                                                // item's stock for the fiscal year is raised by the
                                                                // quantity rounded to 2 decimals, and its detail row
                                                                // is written further down in the supplies block.
                                                                query = @"UPDATE StockItemsOB SET StockQuantity=StockQuantity + @Quantity 
                                                            WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId;";
                                                                using(SqlCommand com = new SqlCommand(query, conn, transaction))
                                                                {
                                                                    com.Parameters.AddWithValue("@Quantity", Math.Round(quantity, 2));
                                                                    com.Parameters.AddWithValue("@FiscalYearId",
                                                                        FiscalYearComboBox.SelectedItem.Value);
                                                                    com.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                                    try
                                                                    {
                                                                        com.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException ex)
                                                                    {
                                                                        transaction.Rollback();
                                                                        MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                //FOR DENOMINATION

                                                                for (int j = 0; j < quantity; j++)
                                                                {
                                                                    //GENERATE ASSET CODE
                                                                    assetCode = DataExtractionClass.CreateAssetCode(conn, transaction);

                                                                    // CURRENTLY NO UNIT IDEA IN ASSET ADD PAGE
                                                                    unitId = DataExtractionClass.GetUnitId(conn, transaction, parentStockItemId);
                                                                    
                                                                    //INSERT ASSESTS TO STOCKITEMS
                                                                    query = @"INSERT INTO StockItems(StockItemName, ParentStockItemId, ItemType, CodeNumber, DepreciationRate, 
                                                                        LocationId, CompanyName, Model, UnitId)
                                                                    SELECT @StockItemName, @ParentStockItemId, @ItemType, @CodeNumber, @DepreciationRate, 
                                                                        @LocationId, @CompanyName, @Model, @UnitId;
                                                                    SELECT SCOPE_IDENTITY();";
                                                                    // An ordinary asset gets one new StockItems row per
                                                                    // unit, each with a code from CreateAssetCode and
                                                                    // the unit of the parent item, both read inside the
                                                                    // transaction. The loop runs while j < quantity, so
                                                                    // 3 creates three rows and 2.5 runs for j = 0, 1, 2.
                                                                    using (SqlCommand assetCommand = new SqlCommand(query, conn, transaction))
                                                                    {
                                                                        assetCommand.Parameters.AddWithValue("@StockItemName", stockItemName);
                                                                        assetCommand.Parameters.AddWithValue("@ParentStockItemId", parentStockItemId);
                                                                        assetCommand.Parameters.AddWithValue("@ItemType", "2");
                                                                        assetCommand.Parameters.AddWithValue("@CodeNumber", assetCode);
                                                                        assetCommand.Parameters.AddWithValue("@DepreciationRate", depreciationRate);
                                                                        assetCommand.Parameters.AddWithValue("@LocationId", "2");
                                                                        assetCommand.Parameters.AddWithValue("@CompanyName", CompanyNameTextField.Text.Trim());
                                                                        assetCommand.Parameters.AddWithValue("@Model", ModelTextField.Text.Trim());
                                                                        assetCommand.Parameters.AddWithValue("@UnitId", unitId);
                                                                        try
                                                                        {
                                                                            // The new asset's id replaces the staged item id, so
                                                                            // the opening-stock and purchase-detail rows below
                                                                            // point at the asset row just created and not at the
                                                                            // catalogue item that was picked.
                                                                            stockItemId = Convert.ToString(assetCommand.ExecuteScalar());

                                                                            //INSERT ASSETS TO STOCKITEMSOB
                                                                            query = @"INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, 
                                                                                    TotalAmount, StockQuantity, EntryDate, DepreciatedAmount, IsNewAssets, EntryByUserId)
                                                                                SELECT @FiscalYearId, @StockItemId, @OpeningQuantity, 
                                                                                    @TotalAmount, @StockQuantity, @EntryDate, @DepreciatedAmount, @IsNewAssets, @EntryByUserId;";
                                                                            // Each new asset starts with an opening row for the
                                                                            // fiscal year: zero opening quantity, zero amounts
                                                                            // and a current stock of 1, dated with the BS entry
                                                                            // date.
                                                                            using (SqlCommand com = new SqlCommand(query, conn, transaction))
                                                                            {
                                                                                com.Parameters.AddWithValue("@FiscalYearId",
                                                                                            FiscalYearComboBox.SelectedItem.Value);
                                                                                com.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                                                com.Parameters.AddWithValue("@OpeningQuantity", "0");
                                                                                com.Parameters.AddWithValue("@TotalAmount", "0");
                                                                                com.Parameters.AddWithValue("@StockQuantity", 1);
                                                                                com.Parameters.AddWithValue("@EntryDate", FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text,
                                                                                                                            NepaliDateBSDate.Text, NepaliDateBSYear.Text)
                                                                                                            );
                                                                                com.Parameters.AddWithValue("@DepreciatedAmount", "0");
                                                                                com.Parameters.AddWithValue("@IsNewAssets", "0");
                                                                                com.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                                try
                                                                                {
                                                                                    com.ExecuteNonQuery();

                                                                                    // Only entry type "1" records a purchase detail for
                                                                                    // each asset unit, with quantity 1 and the line's
                                                                                    // rate, and adds 1 to the order line's
                                                                                    // PurchasedQuantity. An order line staged as 3 is
                                                                                    // therefore advanced by 3 over three passes. Under
                                                                                    // other types, no detail row is written for the
                                                                                    // asset.
                                                                                    if (TypeComboBox.SelectedItem.Value == "1")
                                                                                    {
                                                                                        //INSERT PURCHASE DETAIL OF ASSET TO DB
                                                                                        query = @"INSERT INTO PurchaseRecordDetails(PurchaseRecordId, StockItemId, Quantity, UnitId, Rate)
                                                                                            SELECT @PurchaseRecordId, @StockItemId, @Quantity, @UnitId, @Rate;
                                                                                        UPDATE PurchaseOrderDetails SET PurchasedQuantity=PurchasedQuantity + @Quantity
                                                                                            WHERE PurchaseOrderDetailId=@PurchaseOrderDetailId;";
                                                                                        using (SqlCommand command1 = new SqlCommand(query, conn, transaction))
                                                                                        {
                                                                                            command1.Parameters.AddWithValue("@PurchaseRecordId", purchaseRecordId);
                                                                                            command1.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                                                            command1.Parameters.AddWithValue("@Quantity", 1);
                                                                                            command1.Parameters.AddWithValue("@UnitId", unitId);
                                                                                            command1.Parameters.AddWithValue("@Rate", Math.Round(rate, 2));
                                                                                            command1.Parameters.AddWithValue("@PurchaseOrderDetailId", poDetailId);
                                                                                            try
                                                                                            {
                                                                                                command1.ExecuteNonQuery();
                                                                                            }
                                                                                            catch (SqlException ex)
                                                                                            {
                                                                                                transaction.Rollback();
                                                                                                MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                                                return;
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                                catch (SqlException ex)
                                                                                {
                                                                                    transaction.Rollback();
                                                                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                                    return;
                                                                                }                 
                                                                            }                                                
                                                                        }
                                                                        catch (SqlException ex)
                                                                        {
                                                                            transaction.Rollback();
                                                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                            return;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        //IF TYPE IS SUPPLIES
                                                        if (itemType == "1" || astai)
                                                        {
                                                            // Supplies, and assets flagged to be treated as
                                                            // items, get their detail row here. Only supplies
                                                            // also update stock in this block, because a flagged
                                                            // asset's stock was already raised above.
                                                            if (itemType == "1")
                                                            {
                                                                //INSERT PURCHASE DETAIL OF SUPPLIES TO DB
                                                                if (TypeComboBox.SelectedItem.Value == "1")
                                                                {
                                                                    // For supplies under type "1", one batch writes the
                                                                    // detail, advances the order line by the quantity,
                                                                    // raises the item's stock for the year and adds a
                                                                    // rate-wise stock row. Each of these is keyed by the
                                                                    // same parameter values.
                                                                    query = @"INSERT INTO PurchaseRecordDetails(PurchaseRecordId, StockItemId, Quantity, UnitId, Rate)
                                                                        SELECT @PurchaseRecordId, @StockItemId, @Quantity, @UnitId, @Rate;
                                                                UPDATE PurchaseOrderDetails SET PurchasedQuantity=PurchasedQuantity + @Quantity
                                                                        WHERE PurchaseOrderDetailId=@PurchaseOrderDetailId;
                                                                UPDATE StockItemsOB SET StockQuantity=StockQuantity + @Quantity 
                                                                        WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId;
                                                                INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, 
                                                                            StockQuantity, IsManualOpening, EntryByUserId)
                                                                        SELECT @FiscalYearId, @StockItemId, @Quantity, @Rate, 
                                                                            @StockQuantity, 0, @EntryByUserId;";
                                                                }
                                                                else
                                                                {
                                                                    // Other entry types write the same supplies rows but
                                                                    // leave purchase orders alone.
                                                                    query = @"INSERT INTO PurchaseRecordDetails(PurchaseRecordId, StockItemId, Quantity, UnitId, Rate)
                                                                        SELECT @PurchaseRecordId, @StockItemId, @Quantity, @UnitId, @Rate;
                                                                UPDATE StockItemsOB SET StockQuantity=StockQuantity + @Quantity 
                                                                        WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId;
                                                                INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, 
                                                                            StockQuantity, IsManualOpening, EntryByUserId)
                                                                        SELECT @FiscalYearId, @StockItemId, @Quantity, @Rate, 
                                                                            @StockQuantity, 0, @EntryByUserId;";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A flagged asset gets only its detail row, because
                                                                // its stock was raised in the earlier asset branch.
                                                                query = @"INSERT INTO PurchaseRecordDetails(PurchaseRecordId, StockItemId, Quantity, UnitId, Rate)
                                                                        SELECT @PurchaseRecordId, @StockItemId, @Quantity, @UnitId, @Rate;";
                                                            }
                                                            using (SqlCommand com = new SqlCommand(query, conn, transaction))
                                                            {
                                                                com.Parameters.AddWithValue("@PurchaseRecordId", purchaseRecordId);
                                                                com.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                                // Quantities and rates are rounded to 2 decimal
                                                                // places before they are written; for example, 2.345
                                                                // becomes 2.34 under Math.Round's default banker's
                                                                // rounding (a tie rounds to the even digit, not up).
                                                                com.Parameters.AddWithValue("@Quantity", Math.Round(quantity, 2));
                                                                com.Parameters.AddWithValue("@UnitId", unitId);
                                                                com.Parameters.AddWithValue("@Rate", Math.Round(rate, 2));
                                                                com.Parameters.AddWithValue("@PurchaseOrderDetailId", poDetailId);
                                                                // The stock, fiscal-year and user parameters are
                                                                // added only for supplies, because the flagged-asset
                                                                // query uses none of them.
                                                                if (itemType == "1")
                                                                {
                                                                    com.Parameters.AddWithValue("@StockQuantity", Math.Round(quantity, 2));
                                                                    com.Parameters.AddWithValue("@FiscalYearId",
                                                                            FiscalYearComboBox.SelectedItem.Value);
                                                                    com.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                }
                                                                try
                                                                {
                                                                    com.ExecuteNonQuery();

                                                                    // For a line drawn from staff stock, the same
                                                                    // quantity is taken off that demand line. For
                                                                    // example, StockOfStaff 5 with quantity 2 leaves 3.
                                                                    // Because it is in the same transaction, a failure
                                                                    // also undoes the stock increase just written.
                                                                    if (isStaffStock)
                                                                    {
                                                                        query = @"UPDATE DemandFormDetails SET StockOfStaff=StockOfStaff-@StockOfStaff 
                                                                    WHERE DemandFormDetailId=@DemandFormDetailId;";
                                                                        using (SqlCommand cmd2 = new SqlCommand(query, conn, transaction))
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@StockOfStaff", Math.Round(quantity, 2));
                                                                            cmd2.Parameters.AddWithValue("@DemandFormDetailId", demandFormDetailId);
                                                                            try
                                                                            {
                                                                                cmd2.ExecuteNonQuery();
                                                                            }
                                                                            catch (SqlException ex)
                                                                            {
                                                                                transaction.Rollback();
                                                                                MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                                return;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                catch (SqlException ex)
                                                                {
                                                                    transaction.Rollback();
                                                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                                                    return;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }                                                                                                           
                                }
                                // The commit happens only after every staged row has been
                                // processed without a rollback, so a saved record always has all
                                // of its lines.
                                transaction.Commit();
                                conn.Close();
                                MessageBoxClass.ShowInformationMessage("सामाग्री/सम्पत्ति दाखिला गरीएको छ ।", true, "");
                            }
                            catch (SqlException ex)
                            {
                                // Catches SqlExceptions not handled inside, such as a failed
                                // header insert or a failed read of the staging rows, and rolls
                                // back the whole transaction.
                                transaction.Rollback();
                                MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates only the header of an existing record: the two dates, supplier, remarks, entry
        /// user and entry time. Its lines, stock figures and order progress stay as saved, which is
        /// why LoadDetails disables the item controls and the grid. The date checks are the same as
        /// in AddNew.
        /// </summary>
        private void Edit()
        {
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                string formattedNepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                string formattedEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text,
                                                                                        NepaliDateBSDate.Text,
                                                                                        NepaliDateBSYear.Text);

                if (formattedEnglishDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(formattedEnglishDate), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else
                {
                    string query = @"UPDATE PurchaseRecords SET DateBS=@DateBS, DateAD=@DateAD, SupplierId=@SupplierId, 
                                Remarks=@Remarks, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                            WHERE PurchaseRecordId=@PurchaseRecordId;";
                    using (SqlCommand command = new SqlCommand(query))
                    {
                        command.Parameters.AddWithValue("@DateBS", formattedNepaliDate);
                        command.Parameters.AddWithValue("@DateAD", formattedEnglishDate);
                        // A blank supplier text is stored as NULL, so records of types that allow
                        // no supplier keep none.
                        if (SuppliersComboBox.Text == "")
                        {
                            command.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                        }
                        command.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                        command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        // The record id is the one read from the query string in Page_Load and
                        // kept in SelectedId.
                        command.Parameters.AddWithValue("@PurchaseRecordId", SelectedId.Value.ToString());
                        try
                        {
                            DatabaseOperationClass.GetDataTable(command);
                            MessageBoxClass.ShowInformationMessage("सामाग्री/सम्पत्ति दाखिला सम्पादन गरीएको छ ।", true, "");
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region  *** Need For my Methods ***
        
        /// <summary>
        /// Splits the converted date, which is in year/month/day order, into the three BS fields. A
        /// result with fewer than two slashes would leave parts too short and throw on the index.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] parts = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            parts = nepaliDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = parts[2];
            NepaliDateBSMonth.Text = parts[1];
            NepaliDateBSYear.Text = parts[0];
        }

        /// <summary>
        /// Rebinds the grid to this user's staging rows and fills the total fields from the sums of
        /// the same rows. Every handler that changes the staging table calls it so that the grid
        /// and the totals stay in step.
        /// </summary>
        protected void RefreshGrid()
        {
            string query = @"SELECT * FROM TempPurchaseRecords 
                                            WHERE UserSessionId=@UserSessionId;";
            GridSqlDataSource.SelectCommand = query;
            // The UserSessionId parameter is added once and only updated afterwards, so repeated
            // refreshes reuse one parameter holding the current user id.
            if (GridSqlDataSource.SelectParameters["UserSessionId"] == null)
            {
                GridSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            }
            else
            {
                GridSqlDataSource.SelectParameters["UserSessionId"].DefaultValue = LoggedUserIdHiddenField.Value.ToString();
            }
            GridStore.DataBind();

            query = @"SELECT  SUM(Quantity) AS Quantity, SUM(Rate) AS Rate, SUM(TotalAmount) AS TotalAmount, 
                        SUM(RateWithoutVat) AS RateWithoutVAT
                    FROM TempPurchaseRecords 
                    WHERE UserSessionId=@UserSessionId;";
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                using (DataTable dt = DatabaseOperationClass.GetDataTable(command))
                {
                    // A SUM query without GROUP BY returns one row even when the user has nothing
                    // staged. Its values are then DBNull, and ToString writes them as empty text.
                    if (dt.Rows.Count > 0)
                    {
                        QuantityDisplayField.Text = dt.Rows[0]["Quantity"].ToString();
                        RateWithoutVATDisplayField.Text = dt.Rows[0]["RateWithoutVAT"].ToString();
                        RateDisplayField.Text = dt.Rows[0]["Rate"].ToString();
                        TotalAmountDisplayField.Text = dt.Rows[0]["TotalAmount"].ToString();
                    }
                    else
                    {
                        QuantityDisplayField.Text = "";
                        RateWithoutVATDisplayField.Text = "";
                        RateDisplayField.Text = "";
                        TotalAmountDisplayField.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Loads an existing header for editing. It fills the date, bill, remarks, fiscal year and
        /// supplier, rebuilds the type selection from the stored PurchaseType, and disables every
        /// control that Edit does not write back. It does nothing when SelectedId has no value, and
        /// it leaves the form as it was when no record matches.
        /// </summary>
        protected void LoadDetails()
        {
            if (SelectedId.Value != null)
            {
                string RecordDate;
                string purchaseType, supplierIdFromDB;
                string[] parts = new string[3];

                string query = @"SELECT * FROM PurchaseRecords 
                                    WHERE PurchaseRecordId=@PurchaseRecordId;";
                using (SqlCommand command = new SqlCommand(query))
                {
                    command.Parameters.AddWithValue("@PurchaseRecordId", SelectedId.Value);
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(command))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            RecordDate = dt.Rows[0]["DateBS"].ToString();
                            BillNumberTextField.Text = dt.Rows[0]["BillNumber"].ToString();
                            StaffNameComboBox.SelectedItem.Value = dt.Rows[0]["SupplierId"].ToString();
                            RemarksTextArea.Text = dt.Rows[0]["Remarks"].ToString();
                            FiscalYearComboBox.SelectedItem.Value = dt.Rows[0]["FiscalYearId"].ToString();
                            purchaseType = dt.Rows[0]["PurchaseType"].ToString();
                            supplierIdFromDB = Convert.ToString(dt.Rows[0]["SupplierId"]);

                            // Stored types 1, 2 and 3 come from entry type "1" with that purchase
                            // type, following AddNew's mapping. Any other value is the entry type
                            // itself, for which the purchase-type and staff combos are hidden.
                            if (purchaseType == "1" || purchaseType == "2" || purchaseType == "3")
                            {
                                TypeComboBox.SelectedItem.Value = "1";
                                PurchaseTypeComboBox.SelectedItem.Value = purchaseType;
                            }
                            else
                            {
                                TypeComboBox.SelectedItem.Value = purchaseType;
                                PurchaseTypeComboBox.Hidden = true;
                                StaffNameComboBox.Hidden = true;
                            }

                            // Types "4" and "5" may be saved without a supplier, so the combo may
                            // be left blank; for every other type a supplier is required.
                            if (purchaseType == "4" || purchaseType == "5")
                            {
                                SuppliersComboBox.AllowBlank = true;
                            }
                            else
                            {
                                SuppliersComboBox.AllowBlank = false;
                            }

                            // A NULL SupplierId converts to an empty string, and then the supplier
                            // combo is left unselected.
                            if (!string.IsNullOrEmpty(supplierIdFromDB))
                            {
                                SuppliersComboBox.SelectedItem.Value = supplierIdFromDB;
                            }

                            // The stored BS date is split in year/month/day order, the same layout
                            // LoadCurrentNepaliDate reads, and needs at least two slashes.
                            parts = RecordDate.Split(new char[] { '/' }, 3);
                            NepaliDateBSYear.Text = parts[0];
                            NepaliDateBSMonth.Text = parts[1];
                            NepaliDateBSDate.Text = parts[2];

                            // Locks everything Edit does not save: type, fiscal year, form number,
                            // item selection, asset details and the grid. Changes to those
                            // controls therefore cannot be made to look saved.
                            TypeCF.Disabled = true;
                            FiscalYearComboBox.Disabled = true;
                            FormNumberField.Disabled = true;
                            ItemTypeComboBox.Disabled = true;
                            ItemsCF.Disabled = true;
                            AssetsDetailsCF.Disabled = true;
                            GridPanel1.Disabled = true;
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
