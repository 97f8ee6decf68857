/*
 * Creates or edits one stock item, either an inventory item (type "1") or an asset (type "2"),
 * together with its opening balance for the current fiscal year. Page_Load picks add or edit mode
 * from the formType query value, and in edit mode LoadDetails fills the controls from
 * StockItemsOBView. AddNewButton_Click validates the input, works out quantity, rate and any split
 * of an asset into several rows, then inserts into StockItems, StockItemsOB and, for inventory,
 * StockItemsOBRateWise inside one transaction. SaveButton_Click updates the same three tables for
 * the item in SelectedId. The field event handlers switch labels, visibility and enabled state,
 * and some of them write "0" into fields that both button handlers later read as text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.FAMS.InventoryTypes
{
    public partial class InventoryTypeAddModify : BasePageClass
    {
        /// <summary>
        /// Runs on every request, but the mode and the hidden fields are set only on the first,
        /// non-postback load. Later DirectEvents depend on what was stored then in
        /// FiscalYearIdHiddenField, SelectedId and the button visibility.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only for full page requests. Ajax DirectEvent requests skip
            // this step.
            if (!Ext.Net.ExtNet.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon((Ext.Net.Icon)455);
            }
            if (!IsPostBack)
            {
                // The fiscal year is fixed when the page first loads. Every opening balance row
                // inserted later uses this stored value, not a lookup made at click time.
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                // Needs Session["UserId"] to be set, or ToString throws a NullReferenceException
                // here. The button handlers read Session["UserId"] again themselves rather than
                // this hidden field.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Any value other than "EditForm", including a missing formType, opens the form in
                // add mode.
                string scriptFormType = Request["formType"];
                if (scriptFormType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws FormatException
                    // on non-numeric text. This id is the key that both LoadDetails and
                    // SaveButton_Click use.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // IsActive is shown only when editing. The INSERT in AddNewButton_Click does
                    // not set the IsActive column, so a new item gets whatever value the table
                    // supplies.
                    IsActiveCheckBox.Hidden = false;
                    LoadDetails();
                }
                else
                {
                    // Add mode leaves only AddNewButton visible, so SaveButton_Click can be
                    // reached only from the edit form.
                    SaveButton.Hidden = true;
                    ItemTypeComboBox.Focus();
                }
            }
        }
        #region BUTTON EVENTS
        /// <summary>
        /// Validates the form, then decides how many StockItems rows to create and what quantity
        /// and amount each row carries. It inserts all of them in one transaction: each row gets a
        /// StockItems record and a StockItemsOB opening balance, and inventory rows also get a
        /// StockItemsOBRateWise line. A SqlException at any step rolls back every row the loop has
        /// added so far, shows the error number and message, and returns without resetting the
        /// form.
        /// </summary>
        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Type and unit are checked first because both branches below and the INSERT read the
            // selected values of these two combos.
            if (ItemTypeComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया प्रकार छान्नुहोस् ।", false, "ItemTypeComboBox");
                return;
            }
            if (UnitsComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ईकाइ छान्नुहोस् ।", false, "UnitsComboBox");
                return;
            }

            string todayDate;
            string stockItemId, stockItemSQL;
            int noOfItemsToAdd,assetSL;
            // Stays null unless an asset's quantity is split over more than one row. While it is
            // null, the opening balance takes TotalAmount from the field text instead.
            double? splitAmount = null;
            double quantity, rate, amount, baseAmount;
            // Only the inventory branch computes this value. Assets, and inventory with a zero
            // quantity or zero amount, store 0.
            double decimalAdjustmentRate = 0;

            // The server date is read once, so every row the loop creates gets the same entry
            // date.
            DateTime nepaliDate = DataExtractionClass.GetServerDate();
            // Asset branch. Rate is 0 on every asset path, and only inventory writes a rate, to
            // StockItemsOBRateWise.
            if (ItemTypeComboBox.SelectedItem.Value == "2")//Asset
            {
                if (LocationComboBox.Text == "")
                {
                    MessageBoxClass.ShowLocationNameEmptyMessage("LocationComboBox");
                    return;
                }
                if (DepreciationRateField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया ह्रास कट्टी प्रतिशत हाल्नुहोस् ।", false, "DepreciationField");
                    return;
                }
                // A new asset skips the quantity and amount checks and becomes one row with
                // quantity 0. Its TotalAmount is taken from the field text, which
                // IsNewAssetsCheckbox_Check sets to "0".
                if (IsNewAssetsCheckbox.Checked)
                {
                    noOfItemsToAdd = 1; //For New Asset always only a single record allowed
                    quantity = 0;
                    rate = 0;
                }
                else
                {
                    // An ordinary asset needs both fields filled in. A quantity of 0 forces amount
                    // to 0, whatever was typed in TotalAmountField.
                    if (MakeThisParentGroupCheckBox.Checked == false)
                    {
                        if (OpeningQuantityField.Text == "")
                        {
                            MessageBoxClass.ShowQuantityEmptyMessage();
                            return;
                        }
                        if (TotalAmountField.Text == "")
                        {
                            MessageBoxClass.ShowAmountEmptyMessage("TotalAmountField");
                            return;
                        }
                        quantity = Convert.ToDouble(OpeningQuantityField.Text);
                        if (quantity == 0)
                            amount = 0;
                        else
                            amount = Convert.ToDouble(TotalAmountField.Text);
                    }
                    else
                    {
                        // A parent group carries no opening stock. The field texts are overwritten
                        // as well because the opening balance INSERT reads TotalAmountField.Text,
                        // not amount.
                        OpeningQuantityField.Text = "0";
                        TotalAmountField.Text = "0";
                        quantity = 0;
                        amount = 0;
                    }

                    // Treat-as-item keeps the asset as a single row holding the whole quantity,
                    // read again from the field. For a parent group that text was set to "0"
                    // above.
                    if (TreatAsItemCheckbox.Checked)
                    {
                        rate = 0;
                        quantity = Convert.ToDouble(OpeningQuantityField.Text);
                        noOfItemsToAdd = 1;
                    }
                    else
                    {
                        // Otherwise each unit of an asset becomes its own StockItems row with its
                        // own asset code.
                        rate = 0;
                        if (MakeThisParentGroupCheckBox.Checked == false)
                        {
                            // A zero quantity still yields one row, so the item itself is always
                            // created. Example: quantity 4 and amount 1000 give four rows with
                            // TotalAmount 250 each. Quantity 1 gives one row, splitAmount stays
                            // null, and the field text 1000 is stored.
                            if (quantity == 0)
                                noOfItemsToAdd = 1;
                            else
                                noOfItemsToAdd = Convert.ToInt32(OpeningQuantityField.Text);
                            // The total amount is shared across the split rows.
                            if (noOfItemsToAdd > 1)
                                splitAmount = amount / noOfItemsToAdd;
                            // From here on quantity means the quantity of each row. It is written
                            // as both OpeningQuantity and StockQuantity for every row.
                            quantity = 1;
                        }
                        else
                        {
                            // An asset parent group is one row with zero quantity, and its
                            // TotalAmount is the "0" written to the field above.
                            noOfItemsToAdd = 1;
                            quantity = 0;
                        }
                    }
                }

            }
            else
            {
                // Inventory branch. A blank quantity counts as 0.
                if (OpeningQuantityField.Text == "")
                    quantity = 0;
                else
                    quantity = Convert.ToDouble(OpeningQuantityField.Text);

                // A blank amount is allowed only when the quantity is zero. Stock entered without
                // an amount is rejected.
                if (TotalAmountField.Text == "")
                {
                    if (quantity == 0)
                        amount = 0;
                    else
                    {
                        MessageBoxClass.ShowAmountEmptyMessage("TotalAmountField");
                        return;
                    }
                }
                else
                    amount = Convert.ToDouble(TotalAmountField.Text);

                // Rate is rounded to two decimals, and the rounding loss is kept in
                // decimalAdjustmentRate so that Rate × Quantity + DecimalAdjustmentRate gives back
                // the total. Example: amount 100 and quantity 3 give rate 33.33, baseAmount 99.99,
                // and an adjustment of about 0.01. It is not exactly 0.01 because the arithmetic
                // is done in double.
                if (quantity == 0 || amount == 0)
                    rate = 0;
                else
                {
                    rate = Math.Round((amount / quantity), 2);
                    baseAmount = rate * quantity;
                    decimalAdjustmentRate = amount - baseAmount;
                }
                // The estimate quantity is checked only when the item is included in the estimate
                // form. Both tests compare the trimmed text as a string.
                if (IncludeInEstimateFormCheckbox.Checked)
                {
                    if (EstimateQuantityField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया इष्टिमेट परिमाण हाल्नुहोस् ।", false, "EstimateQuantityField");
                        return;
                    }
                    if (EstimateQuantityField.Text.Trim() == "0")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया इष्टिमेट परिमाणमा शुन्य भन्दा माथिको अंक हाल्नुहोस् ।", false, "EstimateQuantityField");
                        return;
                    }
                }
                // Inventory items are never split; one row always holds the whole quantity.
                noOfItemsToAdd = 1;
                assetSL = 0;
            }

            // The date is converted once by FormProcessingClass.ConvertToNepaliDate and stored as
            // the EntryDate text of every opening balance row.
            todayDate = FormProcessingClass.ConvertToNepaliDate(nepaliDate.Date);
            stockItemSQL = string.Empty;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // One connection and one transaction cover the whole loop, so either all the rows from
            // this submission are stored or none are.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    //new StockItem 
                    for (int i = 0; i < noOfItemsToAdd; i++)
                    {
                        // The INSERT and SELECT SCOPE_IDENTITY() run as one batch. ExecuteScalar
                        // returns the identity of the StockItems row just inserted in this scope,
                        // and that id links the opening balance rows to it.
                        stockItemSQL = "INSERT INTO StockItems(StockItemName, ParentStockItemId, TariffSettingsId, IncludeInEstimateForm, ItemType, " +
                                        "IsParentItem, CodeNumber, DepreciationRate, LocationId, CompanyName, Model, " +
                                        "SerialNumber, AssetTreastAsItem, EstimateQuantity, IsAssetsForPurchase, Status, UnitId) " +
                                "SELECT @StockItemName, @ParentStockItemId, @TariffSettingsId, @IncludeInEstimateForm, @ItemType," +
                                        "@IsParentItem, @CodeNumber, @DepreciationRate, @LocationId, @CompanyName, @Model, " +
                                        "@SerialNumber, @AssetTreastAsItem, @EstimateQuantity, @IsAssetsForPurchase, @Status, @UnitId; " +
                                "SELECT SCOPE_IDENTITY();";

                        using (SqlCommand stockItemCommand = new SqlCommand(stockItemSQL, connection, transaction))
                        {
                            stockItemCommand.Parameters.AddWithValue("@StockItemName", FormProcessingClass.UpperCaseWords(StockItemNameTextField.Text.Trim()));
                            // The parent id is taken straight from the combo. Its store lists only
                            // active parent items of the chosen type, as set by the query in
                            // ItemTypeComboBox_Select.
                            stockItemCommand.Parameters.AddWithValue("@ParentStockItemId", ParentInventoryItemComboBox.SelectedItem.Value);
                            stockItemCommand.Parameters.AddWithValue("@ItemType", ItemTypeComboBox.SelectedItem.Value);
                            stockItemCommand.Parameters.AddWithValue("@IsParentItem", MakeThisParentGroupCheckBox.Value);

                            // Inventory stores no asset details: CodeNumber "0", depreciation 0,
                            // no location, empty company, model and serial. Status is fixed at 1.
                            if (ItemTypeComboBox.SelectedItem.Value == "1")//Inventory
                            {
                                // The text of the selected tariff, not its value, decides whether
                                // TariffSettingsId is stored as null.
                                if (TariffNameComboBox.SelectedItem.Text == "")
                                    stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                                else
                                    stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", TariffNameComboBox.SelectedItem.Value);
                                stockItemCommand.Parameters.AddWithValue("@IncludeInEstimateForm", IncludeInEstimateFormCheckbox.Value);
                                stockItemCommand.Parameters.AddWithValue("@CodeNumber", "0");
                                stockItemCommand.Parameters.AddWithValue("@DepreciationRate", 0);
                                stockItemCommand.Parameters.AddWithValue("@LocationId", DBNull.Value);
                                stockItemCommand.Parameters.AddWithValue("@CompanyName", "");
                                stockItemCommand.Parameters.AddWithValue("@Model", "");
                                stockItemCommand.Parameters.AddWithValue("@SerialNumber", "");
                                stockItemCommand.Parameters.AddWithValue("@AssetTreastAsItem", 0);
                                stockItemCommand.Parameters.AddWithValue("@EstimateQuantity", EstimateQuantityField.Text.Trim());
                                stockItemCommand.Parameters.AddWithValue("@IsAssetsForPurchase", 0);
                                stockItemCommand.Parameters.AddWithValue("@Status", 1);
                            }
                            else
                            {
                                // Assets get a code from CreateAssetCode on every pass of the
                                // loop, so each split row gets its own code. The call uses this
                                // same connection and transaction.
                                assetSL = DataExtractionClass.CreateAssetCode(connection, transaction);
                                stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                                stockItemCommand.Parameters.AddWithValue("@IncludeInEstimateForm", 0);
                                stockItemCommand.Parameters.AddWithValue("@CodeNumber", assetSL);
                                stockItemCommand.Parameters.AddWithValue("@DepreciationRate", DepreciationRateField.Text);
                                stockItemCommand.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                                stockItemCommand.Parameters.AddWithValue("@CompanyName", CompanyNameTextField.Text.Trim());
                                stockItemCommand.Parameters.AddWithValue("@Model", ModelTextField.Text.Trim());
                                stockItemCommand.Parameters.AddWithValue("@SerialNumber", SerialNumberTextField.Text.Trim());
                                stockItemCommand.Parameters.AddWithValue("@AssetTreastAsItem", TreatAsItemCheckbox.Value);
                                stockItemCommand.Parameters.AddWithValue("@EstimateQuantity", 0);
                                stockItemCommand.Parameters.AddWithValue("@Status", StatusComboBox.SelectedItem.Value);
                                // The new-asset checkbox is stored only here, as
                                // IsAssetsForPurchase 1 or 0.
                                if (IsNewAssetsCheckbox.Checked)
                                    stockItemCommand.Parameters.AddWithValue("@IsAssetsForPurchase", 1);
                                else
                                    stockItemCommand.Parameters.AddWithValue("@IsAssetsForPurchase", 0);
                            }
                            // The unit is set after the type branch because both types store it
                            // the same way.
                            stockItemCommand.Parameters.AddWithValue("@UnitId", UnitsComboBox.SelectedItem.Value);

                            // The three nested try blocks share one handler. Whichever INSERT
                            // fails, the error is shown, the transaction is rolled back, and the
                            // method returns before Commit, discarding rows from earlier loop
                            // passes too.
                            try
                            {
                                // The new identity is kept as a string and passed to both opening
                                // balance commands below.
                                stockItemId = stockItemCommand.ExecuteScalar().ToString();
                                stockItemSQL = "INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, " +
                                            "TotalAmount, StockQuantity, EntryDate, IsNewAssets, EntryByUserId) " +
                                        "SELECT @FiscalYearId, @StockItemId, @OpeningQuantity, " +
                                            "@TotalAmount, @StockQuantity, @EntryDate, @IsNewAssets, @EntryByUserId;";

                                using (SqlCommand obCommand = new SqlCommand(stockItemSQL, connection, transaction))
                                {
                                    // This is the fiscal year stored in Page_Load, not one looked
                                    // up at click time.
                                    obCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                    obCommand.Parameters.AddWithValue("@StockItemId", stockItemId);
                                    obCommand.Parameters.AddWithValue("@OpeningQuantity", quantity);
                                    // TotalAmount comes from the field text, except for split
                                    // asset rows, which each get their share of the amount.
                                    // For a parent group the field was set to "0" above,
                                    // and the new-asset check handler also sets it to "0".
                                    obCommand.Parameters.AddWithValue("@TotalAmount", splitAmount.HasValue ? (object)splitAmount.Value : TotalAmountField.Text);
                                    obCommand.Parameters.AddWithValue("@StockQuantity", quantity);
                                    obCommand.Parameters.AddWithValue("@EntryDate", todayDate);
                                    // IsNewAssets is always written as 0 here. The new-asset
                                    // choice is recorded only as IsAssetsForPurchase on
                                    // StockItems.
                                    obCommand.Parameters.AddWithValue("@IsNewAssets", 0);
                                    obCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                    try
                                    {
                                        obCommand.ExecuteNonQuery();
                                        // Only inventory gets a rate line. Assets have just the
                                        // StockItems and StockItemsOB rows.
                                        if (ItemTypeComboBox.SelectedItem.Value == "1")//Inventory
                                        {
                                            //for inventory items
                                            stockItemSQL = "INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, " +
                                                                "StockQuantity, IsManualOpening, DecimalAdjustmentRate, EntryByUserId)" +
                                                        "SELECT @FiscalYearId, @StockItemId, @Quantity, @Rate, " +
                                                                "@StockQuantity, @IsManualOpening, @DecimalAdjustmentRate, @EntryByUserId;";

                                            using (SqlCommand obRateCommand = new SqlCommand(stockItemSQL, connection, transaction))
                                            {
                                                obRateCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                                obRateCommand.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                obRateCommand.Parameters.AddWithValue("@Quantity", quantity);
                                                obRateCommand.Parameters.AddWithValue("@Rate", rate);
                                                obRateCommand.Parameters.AddWithValue("@StockQuantity", quantity);
                                                // IsManualOpening = 1 marks the line that
                                                // SaveButton_Click later updates, because its UPDATE
                                                // filters on IsManualOpening=1.
                                                obRateCommand.Parameters.AddWithValue("@IsManualOpening", 1);
                                                obRateCommand.Parameters.AddWithValue("@DecimalAdjustmentRate", decimalAdjustmentRate);
                                                obRateCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                                try
                                                {
                                                    obRateCommand.ExecuteNonQuery();
                                                }
                                                catch (SqlException sqlEx)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                        }//if
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                        transaction.Rollback();
                                        return;
                                    }
                                }
                            }
                            catch (SqlException sqlEx)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                transaction.Rollback();
                                return;
                            }
                        }
                    }//for

                    // Commit is reached only after every pass of the loop has succeeded.
                    transaction.Commit();

                    // Commit comes before Close. Closing a SQL Server connection that still has an
                    // open transaction rolls that transaction back.
                    connection.Close();
                    connection.Dispose();
                    MessageBoxClass.ShowInformationMessage("नयाँ सामाग्री/सम्पत्ति थपिएको छ ।", false, "");

                    // The form is cleared for the next entry, and the page stays in add mode.
                    AddModifyFormPanel.Reset();
                }
            }
        }

        /// <summary>
        /// Applies the same validation and rate rules as AddNewButton_Click to a single existing
        /// item, then updates its StockItems row in one transaction. When the opening quantity
        /// field is enabled, it also updates the item's StockItemsOB row and its manual
        /// StockItemsOBRateWise line. There is no splitting and no new asset code. CodeNumber,
        /// ItemType and IsAssetsForPurchase are not in the UPDATE, so they keep the values set when
        /// the item was created.
        /// </summary>
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ItemTypeComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया प्रकार छान्नुहोस् ।", false, "ItemTypeComboBox");
                return;
            }
            if (UnitsComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ईकाइ छान्नुहोस् ।", false, "UnitsComboBox");
                return;
            }

            double quantity, rate, amount, baseAmount;
            double decimalAdjustmentRate = 0;
            // Asset branch, with the same rules as add but without the new-asset and split paths.
            // Rate stays 0.
            if (ItemTypeComboBox.SelectedItem.Value == "2")
            {
                if (LocationComboBox.Text == "")
                {
                    MessageBoxClass.ShowLocationNameEmptyMessage("LocationComboBox");
                    return;
                }
                if (DepreciationRateField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया ह्रास कट्टी प्रतिशत हाल्नुहोस् ।", false, "DepreciationField");
                    return;
                }
                // A parent group asset gets both fields forced to "0". These texts, not the amount
                // variable, are what the opening balance UPDATE stores.
                if (MakeThisParentGroupCheckBox.Checked == false)
                {
                    if (OpeningQuantityField.Text == "")
                    {
                        MessageBoxClass.ShowQuantityEmptyMessage();
                        return;
                    }
                    if (TotalAmountField.Text == "")
                    {
                        MessageBoxClass.ShowAmountEmptyMessage("TotalAmountField");
                        return;
                    }
                    quantity = Convert.ToDouble(OpeningQuantityField.Text);
                    if (quantity == 0)
                        amount = 0;
                    else
                        amount = Convert.ToDouble(TotalAmountField.Text);
                }
                else
                {
                    OpeningQuantityField.Text = "0";
                    TotalAmountField.Text = "0";
                    quantity = 0;
                    amount = 0;
                }

                // Treat-as-item reads the quantity again from the field. Any other asset keeps the
                // quantity worked out above.
                if (TreatAsItemCheckbox.Checked)
                {
                    rate = 0;
                    quantity = Convert.ToDouble(OpeningQuantityField.Text);
                }
                else
                {
                    rate = 0;
                }
            }
            else
            {
                // Inventory branch, with the same blank and zero rules as in AddNewButton_Click.
                if (OpeningQuantityField.Text == "")
                    quantity = 0;
                else
                    quantity = Convert.ToDouble(OpeningQuantityField.Text);


                if (TotalAmountField.Text == "")
                {
                    if (quantity == 0)
                        amount = 0;
                    else
                    {
                        MessageBoxClass.ShowAmountEmptyMessage("TotalAmountField");
                        return;
                    }
                }
                else
                    amount = Convert.ToDouble(TotalAmountField.Text);

                // Same rounding as in add. Example: amount 10 and quantity 3 give rate 3.33,
                // baseAmount 9.99, and an adjustment of about 0.01.
                if (quantity == 0 || amount == 0)
                    rate = 0;
                else
                {
                    rate = Math.Round((amount / quantity), 2);
                    baseAmount = rate * quantity;
                    decimalAdjustmentRate = amount - baseAmount;
                }

                if (IncludeInEstimateFormCheckbox.Checked)
                {
                    if (EstimateQuantityField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया इष्टिमेट परिमाण हाल्नुहोस् ।", false, "EstimateQuantityField");
                        return;
                    }
                    if (EstimateQuantityField.Text.Trim() == "0")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया इष्टिमेट परिमाणमा शुन्य भन्दा माथिको अंक हाल्नुहोस् ।", false, "EstimateQuantityField");
                        return;
                    }
                }
            }

            string stockItemSQL = string.Empty;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    // ItemType is not in the SET list. LoadDetails disables the type combo in edit
                    // mode, so the branches below follow the type stored on the item.
                    stockItemSQL = "UPDATE StockItems SET StockItemName=@StockItemName, ParentStockItemId=@ParentStockItemId, " +
                                "TariffSettingsId=@TariffSettingsId, IncludeInEstimateForm=@IncludeInEstimateForm, " +
                                "IsParentItem=@IsParentItem, DepreciationRate=@DepreciationRate, LocationId=@LocationId, " +
                                "CompanyName=@CompanyName, Model=@Model, SerialNumber=@SerialNumber, " +
                                "AssetTreastAsItem=@AssetTreastAsItem, EstimateQuantity=@EstimateQuantity, " +
                                "IsActive=@IsActive, Status=@Status, UnitId=@UnitId    " +
                            "WHERE StockItemId=@StockItemId;";

                    using (SqlCommand stockItemCommand = new SqlCommand(stockItemSQL, connection, transaction))
                    {
                        stockItemCommand.Parameters.AddWithValue("@StockItemName", FormProcessingClass.UpperCaseWords(StockItemNameTextField.Text.Trim()));
                        stockItemCommand.Parameters.AddWithValue("@ParentStockItemId", ParentInventoryItemComboBox.SelectedItem.Value);
                        stockItemCommand.Parameters.AddWithValue("@IsParentItem", MakeThisParentGroupCheckBox.Value);

                        if (ItemTypeComboBox.SelectedItem.Value == "1")
                        {
                            if (TariffNameComboBox.SelectedItem.Text == "")
                                stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                            else
                                stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", TariffNameComboBox.SelectedItem.Value);
                            stockItemCommand.Parameters.AddWithValue("@IncludeInEstimateForm", IncludeInEstimateFormCheckbox.Value);
                            stockItemCommand.Parameters.AddWithValue("@DepreciationRate", 0);
                            stockItemCommand.Parameters.AddWithValue("@LocationId", DBNull.Value);
                            stockItemCommand.Parameters.AddWithValue("@CompanyName", "");
                            stockItemCommand.Parameters.AddWithValue("@Model", "");
                            stockItemCommand.Parameters.AddWithValue("@SerialNumber", "");
                            stockItemCommand.Parameters.AddWithValue("@AssetTreastAsItem", 0);
                            stockItemCommand.Parameters.AddWithValue("@EstimateQuantity", EstimateQuantityField.Text.Trim());
                            stockItemCommand.Parameters.AddWithValue("@Status", 1);
                        }
                        else
                        {
                            stockItemCommand.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                            stockItemCommand.Parameters.AddWithValue("@IncludeInEstimateForm", 0);
                            stockItemCommand.Parameters.AddWithValue("@DepreciationRate", DepreciationRateField.Text);
                            stockItemCommand.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                            stockItemCommand.Parameters.AddWithValue("@CompanyName", CompanyNameTextField.Text.Trim());
                            stockItemCommand.Parameters.AddWithValue("@Model", ModelTextField.Text.Trim());
                            stockItemCommand.Parameters.AddWithValue("@SerialNumber", SerialNumberTextField.Text.Trim());
                            stockItemCommand.Parameters.AddWithValue("@AssetTreastAsItem", TreatAsItemCheckbox.Value);
                            stockItemCommand.Parameters.AddWithValue("@EstimateQuantity", 0);
                            stockItemCommand.Parameters.AddWithValue("@Status", StatusComboBox.SelectedItem.Value);
                        }
                        stockItemCommand.Parameters.AddWithValue("@UnitId", UnitsComboBox.SelectedItem.Value);

                        // IsActive can be changed only here, because IsActiveCheckBox is shown
                        // only in edit mode.
                        stockItemCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);

                        // The WHERE key is SelectedId, set once in Page_Load from the selectedId
                        // query value.
                        stockItemCommand.Parameters.AddWithValue("@StockItemId", SelectedId.Value.ToString());

                        try
                        {
                            stockItemCommand.ExecuteNonQuery();

                            // The opening balance is rewritten only while OpeningQuantityField is
                            // enabled. LoadDetails disables it when StockItemsOBView returned more
                            // than one fiscal-year row for the item, and then this whole block is
                            // skipped. The StockItemsOB UPDATE below filters on StockItemId alone.
                            if (OpeningQuantityField.Disabled == false)
                            {
                                // StockQuantity receives the same @OpeningQuantity value as
                                // OpeningQuantity. EntryDateAD is set to the database server's
                                // current time.
                                stockItemSQL = "UPDATE StockItemsOB SET OpeningQuantity=@OpeningQuantity, " +
                                            "TotalAmount=@TotalAmount, StockQuantity=@OpeningQuantity, " +
                                            "EntryByUserId=@EntryByUserId, EntryDateAD=GETDATE()   " +
                                        "WHERE StockItemId=@StockItemId;";

                                using (SqlCommand obCommand = new SqlCommand(stockItemSQL, connection, transaction))
                                {
                                    obCommand.Parameters.AddWithValue("@OpeningQuantity", quantity);
                                    // TotalAmount is written from the field text without any
                                    // splitting. For an asset parent group that text was set to
                                    // "0" above.
                                    obCommand.Parameters.AddWithValue("@TotalAmount", TotalAmountField.Text);
                                    obCommand.Parameters.AddWithValue("@StockItemId", SelectedId.Value.ToString());
                                    obCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                    try
                                    {
                                        obCommand.ExecuteNonQuery();
                                        // Only inventory has a rate line to update. The WHERE
                                        // clause limits it to the IsManualOpening=1 line written
                                        // by AddNewButton_Click, so any other rate lines for the
                                        // item are left alone.
                                        if (ItemTypeComboBox.SelectedItem.Value == "1")//Inventory
                                        {
                                            //for inventory items
                                            stockItemSQL = "UPDATE StockItemsOBRateWise SET Quantity=@Quantity, Rate=@Rate, " +
                                                                "StockQuantity=@StockQuantity, DecimalAdjustmentRate=@DecimalAdjustmentRate," +
                                                                "EntryByUserId=@EntryByUserId, EntryDate=GETDATE()    " +
                                                            "WHERE StockItemId=@StockItemId AND IsManualOpening=1;";

                                            using (SqlCommand obRateCommand = new SqlCommand(stockItemSQL, connection, transaction))
                                            {
                                                obRateCommand.Parameters.AddWithValue("@Quantity", quantity);
                                                obRateCommand.Parameters.AddWithValue("@Rate", rate);
                                                obRateCommand.Parameters.AddWithValue("@StockQuantity", quantity);
                                                obRateCommand.Parameters.AddWithValue("@DecimalAdjustmentRate", decimalAdjustmentRate);
                                                obRateCommand.Parameters.AddWithValue("@StockItemId", SelectedId.Value.ToString());
                                                obRateCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                                try
                                                {
                                                    obRateCommand.ExecuteNonQuery();
                                                }
                                                catch (SqlException sqlEx)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                                    transaction.Rollback();
                                                    return;
                                                }
                                            }
                                        }//if
                                    }
                                    catch (SqlException sqlEx)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                                        transaction.Rollback();
                                        return;
                                    }
                                }
                            }
                        }
                        catch (SqlException sqlEx)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                            transaction.Rollback();
                            return;
                        }
                    }

                    transaction.Commit();

                    connection.Close();
                    connection.Dispose();
                    // The connection is closed after Commit, as in AddNewButton_Click. The message
                    // call passes true here, where the add handler passes false.
                    MessageBoxClass.ShowInformationMessage("नयाँ सामाग्री/सम्पत्तिको विवरण सम्पादन गरीएको छ ।", true, "");
                }
            }
        }

        #endregion
        #region GENERAL FUNCTIONS
        /// <summary>
        /// Reads the item's opening balance rows from StockItemsOBView, newest fiscal year first,
        /// and fills the controls from the first row. It also applies the labels and visibility for
        /// the item's type, rebinds the parent store for that type, and locks the type combo.
        /// Quantity and amount stay editable only when a single row came back, and that enabled
        /// state is what lets SaveButton_Click rewrite the opening balance. If no row is found, the
        /// controls keep their defaults.
        /// </summary>
        private void LoadDetails() //LOADS ALL THE DETAILS BASED ON THE SELECTED ID
        {
            // SelectedId is filled in Page_Load just before this method is called.
            if (SelectedId.Value != null)
            {
                // Sorting FiscalYearId descending makes Rows[0] the latest fiscal year, and that
                // row's quantity and amount are shown.
                string selectCommand = "SELECT * FROM StockItemsOBView WHERE StockItemId=@StockItemId ORDER BY FiscalYearId DESC;";

                using (SqlCommand selectedCommand = new SqlCommand(selectCommand))
                {
                    selectedCommand.Parameters.AddWithValue("@StockItemId", Convert.ToInt32(SelectedId.Value));
                    using (DataTable selectedDataTable = DatabaseOperationClass.GetDataTable(selectedCommand))
                    {
                        if (selectedDataTable.Rows.Count > 0)
                        {
                            // The type is set first because the branch below and the labels depend
                            // on it.
                            ItemTypeComboBox.SelectedItem.Value = selectedDataTable.Rows[0]["ItemType"].ToString();

                            if (ItemTypeComboBox.SelectedItem.Value == "1")//सामाग्री
                            {
                                ParentInventoryItemComboBox.FieldLabel = "सामाग्रीको ग्रुप छान्नुहोस";
                                ItemNameCF.FieldLabel = "सामाग्रीको नाम";
                                MakeThisParentGroupCheckBox.BoxLabel = "यस सामाग्रीलाई मुख्य ग्रुप बनाउँनुहोस्";

                                TariffNameComboBox.Hidden = false;
                                DepreciationRateField.Hidden = true;
                                LocationComboBox.Hidden = true;
                                AssetsDetailsCF.Hidden = true;
                                TreatAsItemCheckbox.Hidden = true;
                                QuantityCF.FieldLabel = "अल्या संख्या";
                                TotalAmountField.FieldLabel = "जम्मा रकम";
                                IncludeInEstimateFormCheckbox.Hidden = false;

                                // This uses the same parent-list query as ItemTypeComboBox_Select
                                // for inventory: active parent items of type 1, sorted by name.
                                ParentInventorySqlDataSource.SelectCommand = "SELECT * FROM [StockItems] " +
                                                                            "WHERE ItemType=1 AND IsActive=1 AND IsParentItem=1 " +
                                                                        "ORDER BY StockItemName;";
                                ParentInventoryStore.DataBind();
                                StatusComboBox.Hidden = true;
                            }
                            else//सम्पति
                            {
                                ParentInventoryItemComboBox.FieldLabel = "सम्पत्तिको ग्रुप छान्नुहोस";
                                ItemNameCF.FieldLabel = "सम्पत्तिको नाम";
                                MakeThisParentGroupCheckBox.BoxLabel = "यस सम्पत्तिलाई मुख्य ग्रुप बनाउँनुहोस्";

                                TariffNameComboBox.Hidden = true;
                                DepreciationRateField.Hidden = false;
                                LocationComboBox.Hidden = false;
                                AssetsDetailsCF.Hidden = false;
                                TreatAsItemCheckbox.Hidden = false;
                                QuantityCF.FieldLabel = "जम्मा संख्या";
                                TotalAmountField.FieldLabel = "रकम";
                                IncludeInEstimateFormCheckbox.Hidden = true;

                                ParentInventorySqlDataSource.SelectCommand = "SELECT * FROM [StockItems] " +
                                                                            "WHERE ItemType=2 AND IsActive=1 AND IsParentItem=1 " +
                                                                        "ORDER BY StockItemName;";

                                ParentInventoryStore.DataBind();

                                // The asset columns are read only in this branch. For inventory
                                // items those controls keep their current values.
                                LocationComboBox.SelectedItem.Value = selectedDataTable.Rows[0]["LocationId"].ToString();
                                DepreciationRateField.Text = selectedDataTable.Rows[0]["DepreciationRate"].ToString();
                                CompanyNameTextField.Text = selectedDataTable.Rows[0]["CompanyName"].ToString();
                                ModelTextField.Text = selectedDataTable.Rows[0]["Model"].ToString();
                                SerialNumberTextField.Text = selectedDataTable.Rows[0]["SerialNumber"].ToString();
                                TreatAsItemCheckbox.Value = Convert.ToBoolean(selectedDataTable.Rows[0]["AssetTreastAsItem"].ToString());
                                // The row-count check at the end of this method sets
                                // OpeningQuantityField.Disabled again, so its result is the one
                                // that stands.
                                if (TreatAsItemCheckbox.Checked == false)
                                    OpeningQuantityField.Disabled = true;
                                StatusComboBox.Hidden = false;
                            }
                            StockItemNameTextField.Text = selectedDataTable.Rows[0]["StockItemName"].ToString();
                            // Combo selections are set by value. The parent store was rebound
                            // above, so its list matches the item's type.
                            ParentInventoryItemComboBox.SelectedItem.Value = selectedDataTable.Rows[0]["ParentStockItemId"].ToString();
                            UnitsComboBox.SelectedItem.Value = selectedDataTable.Rows[0]["UnitId"].ToString();
                            OpeningQuantityField.Text = selectedDataTable.Rows[0]["OpeningQuantity"].ToString();
                            TotalAmountField.Text = selectedDataTable.Rows[0]["TotalAmount"].ToString();
                            TariffNameComboBox.SelectedItem.Value = selectedDataTable.Rows[0]["TariffSettingsId"].ToString();
                            IsActiveCheckBox.Value = Convert.ToBoolean(selectedDataTable.Rows[0]["IsActive"].ToString());
                            IncludeInEstimateFormCheckbox.Value = Convert.ToBoolean(selectedDataTable.Rows[0]["IncludeInEstimateForm"].ToString());
                            // The estimate quantity is loaded and shown only when the item is
                            // flagged for the estimate form.
                            if (IncludeInEstimateFormCheckbox.Checked)
                            {
                                EstimateQuantityField.Hidden = false;
                                EstimateQuantityField.Text = selectedDataTable.Rows[0]["EstimateQuantity"].ToString();
                            }
                            else
                                EstimateQuantityField.Hidden = true;
                            // The type cannot be changed while editing, and SaveButton_Click never
                            // writes ItemType.
                            ItemTypeComboBox.Disabled = true;
                            // More than one row means the item has opening balances in several
                            // fiscal years. Example: rows for two years lock both fields and
                            // SaveButton_Click skips the opening balance updates; a single row
                            // leaves them editable.
                            if (selectedDataTable.Rows.Count > 1)
                            {
                                OpeningQuantityField.Disabled = true;
                                TotalAmountField.Disabled = true;
                            }
                            else
                            {
                                OpeningQuantityField.Disabled = false;
                                TotalAmountField.Disabled = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region FIELD EVENT
        /// <summary>
        /// Switches the form between the inventory and asset layouts when the type is picked. It
        /// uses the same labels, visibility and parent-store query as LoadDetails, and also shows
        /// or hides IsNewAssetsCheckbox. A change to either layout probably needs the same change
        /// in LoadDetails.
        /// </summary>
        protected void ItemTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // The parent choice and the estimate flag are cleared because the parent list is
            // rebuilt below for the new type.
            ParentInventoryItemComboBox.Text = "";
            IncludeInEstimateFormCheckbox.Checked = false;
            if (ItemTypeComboBox.SelectedItem.Value == "1")//सामाग्री
            {
                ParentInventoryItemComboBox.FieldLabel = "सामाग्रीको ग्रुप छान्नुहोस";
                ItemNameCF.FieldLabel = "सामाग्रीको नाम";
                MakeThisParentGroupCheckBox.BoxLabel = "यस सामाग्रीलाई मुख्य ग्रुप बनाउँनुहोस्";

                TariffNameComboBox.Hidden = false;
                DepreciationRateField.Hidden = true;
                LocationComboBox.Hidden = true;
                AssetsDetailsCF.Hidden = true;
                TreatAsItemCheckbox.Hidden = true;
                IsNewAssetsCheckbox.Hidden = true;
                QuantityCF.FieldLabel = "अल्या संख्या";
                TotalAmountField.FieldLabel = "जम्मा रकम";
                IncludeInEstimateFormCheckbox.Hidden = false;

                // The parent list is limited to active parent items of the chosen type and
                // rebound, so an earlier selection cannot carry over.
                ParentInventorySqlDataSource.SelectCommand = "SELECT * FROM [StockItems] " +
                                                                    "WHERE ItemType=1 AND IsActive=1 AND IsParentItem=1 " +
                                                                "ORDER BY StockItemName;";
                ParentInventoryStore.DataBind();
                StatusComboBox.Hidden = true;
            }
            else//सम्पति
            {
                ParentInventoryItemComboBox.FieldLabel = "सम्पत्तिको ग्रुप छान्नुहोस";
                ItemNameCF.FieldLabel = "सम्पत्तिको नाम";
                MakeThisParentGroupCheckBox.BoxLabel = "यस सम्पत्तिलाई मुख्य ग्रुप बनाउँनुहोस्";

                TariffNameComboBox.Hidden = true;
                DepreciationRateField.Hidden = false;
                LocationComboBox.Hidden = false;
                AssetsDetailsCF.Hidden = false;
                TreatAsItemCheckbox.Hidden = false;
                IsNewAssetsCheckbox.Hidden = false;
                QuantityCF.FieldLabel = "जम्मा संख्या";
                TotalAmountField.FieldLabel = "रकम";
                IncludeInEstimateFormCheckbox.Hidden = true;

                ParentInventorySqlDataSource.SelectCommand = "SELECT * FROM [StockItems] " +
                                                                    "WHERE ItemType=2 AND IsActive=1 AND IsParentItem=1 " +
                                                                "ORDER BY StockItemName;";

                ParentInventoryStore.DataBind();
                StatusComboBox.Hidden = false;
            }
        }

        /// <summary>
        /// Enables MakeThisParentGroupCheckBox only when the selected parent's value is "1" or "2".
        /// Any other parent disables and unticks it, and the button handlers then take the ordinary
        /// quantity path rather than the parent-group one.
        /// </summary>
        protected void ParentInventoryItemComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ParentInventoryItemComboBox.SelectedItem.Value == "1" || ParentInventoryItemComboBox.SelectedItem.Value == "2")
            {
                MakeThisParentGroupCheckBox.Disabled = false;
            }
            else
            {
                MakeThisParentGroupCheckBox.Disabled = true;
                MakeThisParentGroupCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Copies the tariff's display text into the item name. The user can still edit the name,
        /// and it passes through UpperCaseWords when saved.
        /// </summary>
        protected void TariffNameComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            StockItemNameTextField.Text = TariffNameComboBox.SelectedItem.Text;
        }

        /// <summary>
        /// Shows the estimate quantity field only while the item is included in the estimate form.
        /// The button handlers check that field only when this box is ticked.
        /// </summary>
        protected void IncludeInEstimateFormCheckbox_Checked(object sender, Ext.Net.DirectEventArgs e)
        {
            if (IncludeInEstimateFormCheckbox.Checked)
                EstimateQuantityField.Hidden = false;
            else
                EstimateQuantityField.Hidden = true;

            // The field is cleared on every toggle, so if the box is ticked again the estimate
            // quantity starts empty and must be entered before the button handlers accept it.
            EstimateQuantityField.Clear();
            EstimateQuantityField.Focus();
        }
        #endregion

        /// <summary>
        /// Ticking locks quantity and amount at "0". AddNewButton_Click then stores the "0" field
        /// text as TotalAmount for the new asset.
        /// </summary>
        protected void IsNewAssetsCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (IsNewAssetsCheckbox.Checked)
            {
                OpeningQuantityField.Disabled = true;
                OpeningQuantityField.Text = "0";
                TotalAmountField.Disabled = true;
                TotalAmountField.Text = "0";
            }
            else
            {
                // Unticking re-enables and empties both fields, so they must be filled in again
                // before adding an ordinary asset, because that path requires both.
                OpeningQuantityField.Disabled = false;
                OpeningQuantityField.Clear();
                TotalAmountField.Disabled = false;
                TotalAmountField.Clear();
            }
        }

        /// <summary>
        /// A parent group carries no stock, so quantity, amount and estimate quantity are zeroed
        /// and locked. The estimate flag is unticked and disabled, so the estimate checks in the
        /// button handlers do not run for a parent group.
        /// </summary>
        protected void MakeThisParentGroupCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (MakeThisParentGroupCheckBox.Checked)
            {
                OpeningQuantityField.Text = "0";
                TotalAmountField.Text = "0";
                EstimateQuantityField.Text = "0";
                OpeningQuantityField.Disabled = true;
                TotalAmountField.Disabled = true;
                IncludeInEstimateFormCheckbox.Checked = false;
                IncludeInEstimateFormCheckbox.Disabled = true;
            }
            else
            {
                // Unticking re-enables the fields but leaves the "0" values written when the box
                // was ticked.
                OpeningQuantityField.Disabled = false;
                TotalAmountField.Disabled = false;
                IncludeInEstimateFormCheckbox.Disabled = false;
            }
        }
    }
}
