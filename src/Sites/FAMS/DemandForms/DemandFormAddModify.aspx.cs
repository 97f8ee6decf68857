/*
 * Handles an Ext.Net page that creates a new demand form or edits an existing one. A demand form
 * records a staff member, a fiscal year, a Nepali (BS) date, an item usage and a list of requested
 * stock items. Item lines are first staged in TempDemandForms, keyed by the session's UserId,
 * through the AddToTable and RemoveItem direct methods; LoadDemandFormItems rebinds the grid from
 * those rows after each change. On save, AddNew copies the staged rows into DemandForms and
 * DemandFormDetails inside one SQL transaction. For every usage except purchase, it prices each
 * line by FIFO and lowers StockItemsOB, then clears the staged rows and opens a print preview.
 * Edit changes only header fields, and the staged rows are emptied on first load and whenever the
 * fiscal year changes.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.FAMS.DemandForms
{
    public partial class DemandFormAddModify : BasePageClass
    {
        /// <summary>
        /// Does all of its work on the first request only, because later direct events must keep
        /// the user's choices and staged rows. It fills the date fields with the server date
        /// converted to BS, records the user id and empties this user's staged rows. It then binds
        /// the fiscal years, with the active year first because of ORDER BY IsActive DESC, and
        /// either loads an existing form for editing or focuses the staff picker.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime currentEnglishDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(currentEnglishDate.Date);
                // Session["UserId"] must already be set; calling ToString on a missing session
                // entry throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Starts every visit with no staged lines for this user, so the grid does not show
                // rows left from an earlier form.
                DatabaseOperationClass.ClearTempTable("TempDemandForms", LoggedUserId());

                FiscalYearSqlDataSource.SelectCommand = @"SELECT * FROM FiscalYears 
                                                            WHERE IsActive = 1 OR IsStoreClosed = 0
                                                        ORDER BY IsActive DESC;";
                FiscalYearStore.DataBind();

                string formType = Request["formType"];
                // FormTypeHiddenField keeps the mode across direct events, and SaveButton_Click
                // reads it back to choose between Edit and AddNew.
                if (formType == "EditForm")
                {
                    // Convert.ToInt32 throws a FormatException when selectedId is not numeric, so
                    // the edit link must pass a whole number.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    FormTypeHiddenField.SetValue(formType);
                    LoadDetails();
                }
                else
                {
                    StaffNameComboBox.Focus();
                }
            }
        }

        /// <summary>
        /// Every staging-table query on this page filters on this value, which keeps one user's
        /// staged lines apart from another's.
        /// </summary>
        private string LoggedUserId()
        {
            return Session["UserId"].ToString();
        }

        #region Button Controls
        /// <summary>
        /// Requires a fiscal year before anything else. After that, the hidden form type picks Edit
        /// only for the exact text EditForm, and any other value, including the empty value of a
        /// new form, goes to AddNew.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }

        /// <summary>
        /// Validates one item line and appends it to this user's staged rows. The checks run in
        /// order, and the first one that fails shows a message and stops. They are: empty quantity,
        /// quantity 0, no item chosen, item already held by the staff for usage 2, stock rule by
        /// usage, and missing location for a fixed asset.
        /// </summary>
        protected void AddToTable_Click()
        {
            if (QuantityField.Text.Trim() == "")
            {
                MessageBoxClass.ShowQuantityEmptyMessage();
            }
            else if (QuantityField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowQuantityZeroMessage();
            }
            else if (StockItemsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStockItemsEmptyMessage();
            }
            else
            {
                #region Check if Item already in Staff
                // Usage 2 stores the quantity as StockOfStaff on save. A staff member who still
                // holds a positive StockOfStaff of this item is shown a warning, and the line is
                // not added.
                if (ItemUsageComboBox.SelectedItem.Value == "2")
                {
                    if (CheckIfItemsAlreadyInStaffStock())
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस सामाग्रीको माग गर्न मिल्दैन । <br/> यस सामाग्रीको मौज्दात पहिलेनै यस कर्मचारीको नाममा छ ।", false, "QuantityField");
                        return;
                    }
                }
                #endregion

                #region Checking Stock Quantity
                double stockTextFieldValue = Convert.ToDouble(StockQuantityTextField.Text.Trim());
                double quantityTextFieldValue = Convert.ToDouble(QuantityField.Text.Trim());
                // The stock rule depends on the usage. For purchase (usage 3), having enough stock
                // only shows an information note, and the line is still added. For other usages, a
                // demand above stock is refused. Example: with stock 5, a quantity of 8 is refused
                // for usage 1 but added silently for usage 3, while a quantity of 3 for usage 3
                // shows the note and is added.
                if (ItemUsageComboBox.SelectedItem.Value == "3")
                {
                    if (stockTextFieldValue >= quantityTextFieldValue)
                    {
                        MessageBoxClass.ShowInformationMessage("<b>जानकारी:</b> तपाईले खरीद प्रयोजनका लागी माग गर्नुभएको परिमाणको संख्या पहिलेनै मौज्दातमा छ ।", false, "");
                    }
                }
                else
                {
                    if (stockTextFieldValue < quantityTextFieldValue)
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले माग गर्नुभएको परिमाणको संख्या मौज्दातमा छैन ।", false, "QuantityField");
                        return;
                    } 
                }
                #endregion

                #region Type Fixed Asset
                // Type 2 marks a fixed asset, which must have a location. Type 1 lines are stored
                // with a null LocationId below.
                if (TypeComboBox.SelectedItem.Value == "2")
                {
                    if (LocationComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowLocationNameEmptyMessage("LocationComboBox");
                        return;
                    }
                }
                #endregion

                // Each staged row copies the item and unit names as text, so the grid can show
                // them without joins.
                string sqlCommandText = @"INSERT INTO TempDemandForms(UserSessionId, ItemId, ItemName, Quantity, UnitId, UnitName, LocationId) 
                        SELECT @UserSessionId, @ItemId, @ItemName, @Quantity, @UnitId, @UnitName, @LocationId;";
                using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
                {
                    sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserId());
                    sqlCommand.Parameters.AddWithValue("@ItemId", StockItemsComboBox.SelectedItem.Value);
                    sqlCommand.Parameters.AddWithValue("@ItemName", StockItemsComboBox.SelectedItem.Text);
                    // The quantity is passed as the trimmed text, so the database column's type
                    // decides how it is converted.
                    sqlCommand.Parameters.AddWithValue("@Quantity", QuantityField.Text.Trim());
                    sqlCommand.Parameters.AddWithValue("@UnitId", UnitIdHiddenField.Value.ToString());
                    sqlCommand.Parameters.AddWithValue("@UnitName", UnitTextField.Text.Trim());

                    if (TypeComboBox.SelectedItem.Value == "1")
                    {
                        sqlCommand.Parameters.AddWithValue("@LocationId", DBNull.Value);
                    }
                    else
                    {
                        sqlCommand.Parameters.AddWithValue("@LocationId", LocationComboBox.SelectedItem.Value);
                    }

                    try
                    {
                        string result = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);

                        // DatabaseOperationClass.ExecuteNonQuery returns a string here. Anything
                        // other than "1" is shown to the user as error text, and nothing else is
                        // done.
                        if (result != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }

                        // On success the grid is rebound, and only the quantity is cleared. The
                        // item, unit and stock fields keep their values, and focus returns to the
                        // item picker for the next line.
                        LoadDemandFormItems();
                        QuantityField.Clear();
                        StockItemsComboBox.Focus();
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Called from the client with a staged row's TempId. The delete also matches
        /// UserSessionId, so a TempId that belongs to another user removes nothing. The result of
        /// the delete is not checked before the grid is rebound.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveItem(string selectedId)
        {
            string sqlCommandText = "DELETE FROM TempDemandForms WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";

            using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
            {
                sqlCommand.Parameters.AddWithValue("@TempId", selectedId);
                sqlCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserId());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    LoadDemandFormItems();
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowErrorMessage(sqlException.Message, true, "NP");
                    return;
                }
            }
        }
        #endregion
        #region DropDown Events
        /// <summary>
        /// Fills the contact number of the chosen staff member. Convert.ToString turns a null or
        /// DBNull scalar into an empty string, so a staff member without a number clears the field
        /// instead of throwing.
        /// </summary>
        protected void StaffNameComboBox_Select(object sender, DirectEventArgs e)
        {
            string sqlCommandText = "SELECT ContactNumber FROM StaffsInfo WHERE StaffId=@StaffId;";
            using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
            {
                sqlCommand.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                try
                {
                    ContactNumberTextField.Text = Convert.ToString(DatabaseOperationClass.GetScalarValue(sqlCommand));
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowErrorMessage(sqlException.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the unit name, the hidden unit id and the current stock of the chosen item for the
        /// chosen fiscal year. AddToTable_Click later reads the unit id for the insert and the
        /// stock figure for its quantity rule.
        /// </summary>
        protected void StockItemsComboBox_Select(object sender, DirectEventArgs e)
        {
            UnitTextField.Text = DataExtractionClass.GetUnitFullName(StockItemsComboBox.SelectedItem.Value);
            UnitIdHiddenField.Value = DataExtractionClass.GetUnitId(StockItemsComboBox.SelectedItem.Value);

            //Load Stock Qty
            double tempInventoryOnHandValue = DataExtractionClass.GetStockQuantity(StockItemsComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value);
            // GetStockQuantity depends on the selected fiscal year, so picking an item before
            // choosing a year gives a stock figure that does not match the year used on save.
            StockQuantityTextField.Text = Convert.ToString(tempInventoryOnHandValue);

            // Focus move from Item Dropdown to Quantity Textbox
            QuantityField.Focus();
        }

        /// <summary>
        /// Switches the parent-item list between ParentStockItemId 1 for inventory and 2 for fixed
        /// assets. It shows the location picker only for fixed assets. Both item pickers are
        /// cleared first, so a choice from the other type is not left in place.
        /// </summary>
        protected void TypeComboBox_Select(object sender, DirectEventArgs e)
        {
            ParentStockItemComboBox.Text = "";
            StockItemsComboBox.Text = "";

            if (TypeComboBox.SelectedItem.Value == "1")
            {
                //Inventory
                ParentStockItemsSqlDataSource.SelectCommand = "SELECT * FROM StockItems WHERE IsActive=1 AND ParentStockItemId=1;";
                ParentStockItemsStore.DataBind();
                LocationComboBox.Hidden = true;
            }
            else
            {
                //Fixed Asset
                ParentStockItemsSqlDataSource.SelectCommand = "SELECT * FROM StockItems WHERE IsActive=1 AND ParentStockItemId=2;";
                ParentStockItemsStore.DataBind();
                LocationComboBox.Hidden = false;
            }
        }

        /// <summary>
        /// Reloads the item list for the chosen parent. Inventory lists active ItemType 1 items.
        /// Fixed assets list active ItemType 2 items, split by IsAssetsForPurchase: 1 when the
        /// usage is purchase (3), and 0 otherwise. CodeNumber is shown in brackets, or blank when
        /// it is 0 or null; for example, code 12 becomes (12).
        /// </summary>
        protected void ParentStockItemComboBox_Select(object sender, DirectEventArgs e)
        {
            StockItemsComboBox.Text = "";
            // The parameter collection is cleared before adding, so repeated selections do not add
            // a second ParentStockItemId parameter.
            StockItemsSqlDataSource.SelectParameters.Clear();
            StockItemsSqlDataSource.SelectParameters.Add("ParentStockItemId", ParentStockItemComboBox.SelectedItem.Value);

            if (TypeComboBox.SelectedItem.Value == "1")
            {
                //Inventory
                StockItemsCF.FieldLabel="सामाग्री छान्नुहोस्";
                StockItemsComboBox.Note = "सामाग्रीको नाम छान्नुहोस्";
                StockItemsSqlDataSource.SelectCommand = @"SELECT  
                                                                CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                                ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                                END AS CodeNumber, StockItemId, StockItemName
                                                            FROM StockItems WHERE ItemType=1 AND IsActive = 1 AND ParentStockItemId=@ParentStockItemId;";
                StockItemsStore.DataBind();
                LocationComboBox.Hidden = true;
            }
            else
            {
                //Fixed Asset
                StockItemsCF.FieldLabel = "स्थीर सम्पत्ति छान्नुहोस्";
                StockItemsComboBox.Note = "स्थीर सम्पत्ति नाम छान्नुहोस्";

                // The purchase split is decided when the parent item is picked. Changing the usage
                // afterwards clears the item text but does not rebind this list until a parent is
                // picked again.
                if (ItemUsageComboBox.SelectedItem.Value == "3")
                {
                    StockItemsSqlDataSource.SelectCommand = @"SELECT 
                                                                CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                                ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                                END AS CodeNumber, StockItemId, StockItemName
                                                            FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND IsAssetsForPurchase=1 AND ParentStockItemId=@ParentStockItemId;";
            
                } else {
                    StockItemsSqlDataSource.SelectCommand = @"SELECT 
                                                                CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                                ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                                END AS CodeNumber, StockItemId, StockItemName
                                                            FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND IsAssetsForPurchase=0 AND ParentStockItemId=@ParentStockItemId;";
                }
                
                StockItemsStore.DataBind();
                LocationComboBox.Hidden = false;
            }
        }

        /// <summary>
        /// Usages 1 and 3 leave the type picker enabled. Any other usage, such as 2, does four
        /// things: it sets the type to index 0, disables the type picker, hides the location and
        /// reloads the parent list with ParentStockItemId 1. Those lines are then stored without a
        /// location.
        /// </summary>
        protected void ItemUsageComboBox_Select(object sender, DirectEventArgs e)
        {
            StockItemsComboBox.Text = "";

            if (ItemUsageComboBox.SelectedItem.Value == "1" || ItemUsageComboBox.SelectedItem.Value == "3")
            {
                TypeComboBox.Disabled = false;
            }
            else
            {
                LocationComboBox.Hidden = true;
                TypeComboBox.Disabled = true;
                TypeComboBox.SelectedIndex = 0;
                StockItemsCF.FieldLabel = "सामाग्री छान्नुहोस्";
                StockItemsComboBox.Note = "सामाग्रीको नाम छान्नुहोस्";

                ParentStockItemsSqlDataSource.SelectCommand = "SELECT * FROM StockItems WHERE IsActive=1 AND ParentStockItemId=1;";
                ParentStockItemsStore.DataBind();
                LocationComboBox.Hidden = true;
            }
        }

        /// <summary>
        /// Changing the year empties the line fields and this user's staged rows, because stock
        /// figures and FIFO amounts are worked out per fiscal year.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            StockItemsComboBox.Text = "";
            QuantityField.Clear();
            UnitTextField.Clear();
            StockQuantityTextField.Clear();
            DatabaseOperationClass.ClearTempTable("TempDemandForms", LoggedUserId());
            LoadDemandFormItems();
        }
        #endregion

        /// <summary>
        /// Saves a new form in order: date entered, date convertible, date within the fiscal year,
        /// staff chosen, usage chosen, and at least one staged row. Only then does one transaction
        /// insert the header and a detail row per staged row, with a stock deduction for each
        /// non-purchase line. Any SqlException rolls back and returns, and the staged rows stay in
        /// place for another attempt.
        /// </summary>
        protected void AddNew()
        {
            //create the ConnectionString
            string EmpfileConnStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            string commandString = string.Empty;
            double amountValue;
            double quantityValue;
            string dateAD;
            // The form number is generated once, for the selected fiscal year, before validation.
            // The same value goes into the header insert and the print preview parameters.
            string formNumber = DataExtractionClass.GenerateDemandFormNumber(FiscalYearComboBox.SelectedItem.Value);

            #region Checking Nepali Date Validity
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            // dateBS is stored as formatted text. ConvertToEnglishDate yields an empty string when
            // the BS date cannot be converted, which is the case tested next.
            string dateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (dateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            }
            else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
            }
                #endregion

                #region Validation Check
            else if (StaffNameComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStaffNameEmptyMessage();
            }
            else if (ItemUsageComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया प्रयोजन छान्नुहोस् ।", false, "ItemUsageComboBox");
            }
            #endregion
            else
            {
                // The row count comes back as a string, and only the value "0" blocks saving.
                string tempDemandFormItemRows = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempDemandForms", LoggedUserId());
                //Checking count of Rows in Temp table
                if (tempDemandFormItemRows == "0")
                {
                    MessageBoxClass.ShowGridEmptyMessage();
                }
                else
                {
                    //Create your connection and command
                    using (SqlConnection conn = new SqlConnection(EmpfileConnStr))
                    {
                        conn.Open();
                        // All inserts and stock updates share this transaction, so a failure on
                        // any line undoes the header and every earlier line.
                        using (SqlTransaction sqlTransaction = conn.BeginTransaction())
                        {
                            #region Entry in Main Table
                            // SCOPE_IDENTITY returns the id generated by this insert, which
                            // becomes the DemandFormId of every detail row below.
                            commandString = @"INSERT INTO DemandForms(FormNumber, DateBS, DateAD, FiscalYearId, StaffId, ItemUsageId, Remarks, EntryByUserId) 
                                SELECT @FormNumber, @DateBS, @DateAD, @FiscalYearId, @StaffId, @ItemUsageId, @Remarks, @EntryByUserId;
                            SELECT SCOPE_IDENTITY();";

                            using (SqlCommand sqlCommand = new SqlCommand(commandString, conn, sqlTransaction))
                            {
                                sqlCommand.Parameters.AddWithValue("@FormNumber", formNumber);
                                sqlCommand.Parameters.AddWithValue("@DateBS", dateBS);
                                sqlCommand.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(dateAD));
                                sqlCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                sqlCommand.Parameters.AddWithValue("@StaffId ", StaffNameComboBox.SelectedItem.Value);
                                sqlCommand.Parameters.AddWithValue("@ItemUsageId", ItemUsageComboBox.SelectedItem.Value);
                                sqlCommand.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                                sqlCommand.Parameters.AddWithValue("@EntryByUserId", LoggedUserId());

                                try
                                {
                                    //Get the INSERT ID of Primary Table
                                    string primaryInsertedId = Convert.ToString(sqlCommand.ExecuteScalar());
                                    #endregion //Entry in Main Table

                                    #region Entry in Temporary Detail Table

                                    // Staged rows are read on the same connection and transaction.
                                    // The staging table itself is only cleared after the commit.
                                    commandString = "SELECT * FROM TempDemandForms WHERE UserSessionId=@UserSessionId";
                                    using (SqlCommand sqlCommand1 = new SqlCommand(commandString, conn, sqlTransaction))
                                    {
                                        sqlCommand1.Parameters.AddWithValue("@UserSessionId", LoggedUserId());

                                        using (SqlDataAdapter da = new SqlDataAdapter(sqlCommand1))
                                        using (DataTable dt = new DataTable())
                                        {
                                            da.Fill(dt);
                                            if (dt.Rows.Count > 0)
                                            {
                                                string stockItemId, unitId, locationId;
                                                for (int i = 0; i < dt.Rows.Count; i++)
                                                {
                                                    stockItemId = Convert.ToString(dt.Rows[i]["ItemId"]);                        
                                                    quantityValue = Convert.ToDouble(dt.Rows[i]["Quantity"]);
                                                    unitId = Convert.ToString(dt.Rows[i]["UnitId"]);
                                                    locationId = Convert.ToString(dt.Rows[i]["LocationId"]);

                                                    // Check if purchase usage is selected
                                                    if (ItemUsageComboBox.SelectedItem.Value == "3")
                                                    {
                                                        amountValue = 0;
                                                    }
                                                    else
                                                    {
                                                        // Calculate Amount using the FIFO Method
                                                        amountValue = DataExtractionClass.GetAmountByFifoMethod(conn, sqlTransaction, stockItemId, Convert.ToDouble(quantityValue), FiscalYearComboBox.SelectedItem.Value);
                                                    }

                                                    #region Primary Detail Entry
                                                    commandString = @"INSERT INTO DemandFormDetails(DemandFormId, StockItemId, Quantity, 
                                                            Amount, UnitId, LocationId, StockOfStaff)
                                                        SELECT @DemandFormId, @StockItemId, @Quantity, 
                                                            @Amount, @UnitId, @LocationId, @StockOfStaff;";
                                                    using (SqlCommand sqlCommand2 = new SqlCommand(commandString, conn, sqlTransaction))
                                                    {
                                                        sqlCommand2.Parameters.AddWithValue("@DemandFormId", primaryInsertedId);
                                                        // StockOfStaff holds the full quantity only for
                                                        // usage 2 and is 0 otherwise. While it stays
                                                        // positive, CheckIfItemsAlreadyInStaffStock refuses
                                                        // the same item for the same staff member.
                                                        if (ItemUsageComboBox.SelectedItem.Value == "2")
                                                        {
                                                            sqlCommand2.Parameters.AddWithValue("@StockOfStaff", quantityValue);
                                                        }
                                                        else
                                                        {
                                                            sqlCommand2.Parameters.AddWithValue("@StockOfStaff", 0);
                                                        }
                                                        sqlCommand2.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                        // Quantity and amount are rounded to two decimals,
                                                        // for example 3.14159 becomes 3.14. The stock
                                                        // deduction below uses the same rounded quantity.
                                                        sqlCommand2.Parameters.AddWithValue("@Quantity", Math.Round(quantityValue, 2));
                                                        sqlCommand2.Parameters.AddWithValue("@Amount", Math.Round(amountValue, 2));
                                                        sqlCommand2.Parameters.AddWithValue("@UnitId", unitId);
                                                        // Convert.ToString turns the DBNull LocationId of an
                                                        // inventory line into an empty string, which is
                                                        // mapped back to DBNull for the insert.
                                                        if (locationId == "")
                                                        {
                                                            sqlCommand2.Parameters.AddWithValue("@LocationId", DBNull.Value);
                                                        }
                                                        else
                                                        {
                                                            sqlCommand2.Parameters.AddWithValue("@LocationId", locationId);
                                                        }
                                                        try
                                                        {
                                                            sqlCommand2.ExecuteNonQuery();
                                                            // Check if purchase usage is selected
                                                            if (ItemUsageComboBox.SelectedItem.Value == "3")
                                                            {
                                                            }
                                                            else
                                                            {
                                                                #region Update StockItemsOB Stock
                                                                // Lowers the opening-stock row of this item for the
                                                                // selected fiscal year by the demanded quantity. For
                                                                // example, 10 in stock and 4 demanded leaves 6. If
                                                                // no row matches, the update changes nothing, and no
                                                                // error is raised.
                                                                commandString = @"UPDATE StockItemsOB SET StockQuantity=StockQuantity-@StockQuantity 
                                                            WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId;";
                                                                using (SqlCommand sqlCommand3 = new SqlCommand(commandString, conn, sqlTransaction))
                                                                {
                                                                    sqlCommand3.Parameters.AddWithValue("@StockQuantity", Math.Round(quantityValue, 2));
                                                                    sqlCommand3.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                                                    sqlCommand3.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                                    try
                                                                    {
                                                                        sqlCommand3.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException sqlException)
                                                                    {
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                                                        sqlTransaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                                #endregion   
                                                            }
                                                        }
                                                        catch (SqlException sqlException)
                                                        {
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                                            sqlTransaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                    #endregion //Detail Table
                                                }
                                            }

                                            // Commit is reached only after every staged row has
                                            // been inserted, and deducted where needed, without a
                                            // SqlException.
                                            sqlTransaction.Commit();
                                            conn.Close();
                                            conn.Dispose();
                                        }
                                    }
                                    #endregion //Entry in Temporary Detail Table
                    
                                    // After the commit, the staged rows are cleared, the grid is
                                    // emptied and the form is reset. A confirmation is shown, and
                                    // PrintWindow is opened with the form number, the fiscal year
                                    // id and FT set to DF.
                                    DatabaseOperationClass.ClearTempTable("TempDemandForms", LoggedUserId());
                                    LoadDemandFormItems();
                                    AddModifyFormPanel.Reset();
                                    MessageBoxClass.ShowInformationMessage("माग फारम भरिएको छ ।", true, "");
                                    PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '"+ formNumber + "', FYID: '"+ FiscalYearComboBox.SelectedItem.Value +"', FT: 'DF'}, nocache: true}"));
                                    PreviewWindow.SetTitle("माग फारम");
                                    PreviewWindow.Reload();
                                    PreviewWindow.Show();

                                }
                                catch (SqlException sqlException)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                    sqlTransaction.Rollback();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates only the header of an existing form: the BS and AD dates, the staff member and
        /// the remarks. It stamps EntryDate with GETDATE() and EntryByUserId with the current user.
        /// Usage, fiscal year and item lines are not written, which matches the controls
        /// LoadDetails disables. The date is still checked against the currently selected fiscal
        /// year.
        /// </summary>
        protected void Edit()
        {
            #region Validation Check
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            string dateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string dateAD;
            dateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (dateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            }
            else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(dateAD), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
            }
            #endregion

            #region Validation Check
            else if (StaffNameComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowStaffNameEmptyMessage();
            }
            #endregion
            else
            {
                // The WHERE clause uses the hidden SelectedId that Page_Load set from the query
                // string, so only that one form is changed.
                string commandText = @"UPDATE DemandForms SET DateBS=@DateBS, DateAD=@DateAD, StaffId=@StaffId, 
                                Remarks=@Remarks, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                            WHERE DemandFormId=@DemandFormId;";

                using (SqlCommand sqlCommand = new SqlCommand(commandText))
                {
                    sqlCommand.Parameters.AddWithValue("@DateBS", dateBS);
                    sqlCommand.Parameters.AddWithValue("@DateAD", dateAD);
                    sqlCommand.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                    sqlCommand.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                    sqlCommand.Parameters.AddWithValue("@EntryByUserId", LoggedUserId());
                    sqlCommand.Parameters.AddWithValue("@DemandFormId", SelectedId.Value.ToString());

                    try
                    {
                        // The UPDATE is run through GetDataTable, and its result is not read. The
                        // success message appears whenever no SqlException is thrown, even if no
                        // row matched.
                        DatabaseOperationClass.GetDataTable(sqlCommand);
                        MessageBoxClass.ShowInformationMessage("माग फारम सम्पादन गरीएको छ ।", true, "");
                    }
                    catch (SqlException sqlException)
                    {
                        MessageBoxClass.ShowErrorMessage(sqlException.Message, false, "NP");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets client script run the same validation and insert as AddToTable_Click.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTable_Click();
        }

        /// <summary>
        /// Expects ConvertToNepaliDate to return year, month and day joined by '/', in that order.
        /// The split allows at most three parts, and fewer than three makes the index lookups
        /// throw.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] separateDate = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // Splitting the date on a '/'
            separateDate = nepaliDate.Split(new Char[] { '/' }, 3);
            NepaliDateBSDate.Text = separateDate[2];
            NepaliDateBSMonth.Text = separateDate[1];
            NepaliDateBSYear.Text = separateDate[0];
        }

        /// <summary>
        /// Loading the Temporary demand forms detail table
        /// </summary>
        protected void LoadDemandFormItems()
        {
            // Parameters are cleared before adding, so repeated rebinds do not stack a second
            // UserSessionId parameter.
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserId());
            DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM TempDemandForms 
                                                                        WHERE UserSessionId=@UserSessionId;";
            DemandFormsStore.DataBind();
        }

        /// <summary>
        /// Checking if Item already has been requested to the Staff
        /// </summary>
        /// <returns>bool value</returns>
        protected bool CheckIfItemsAlreadyInStaffStock()
        {
            // Looks for any earlier usage-2 demand of this item by this staff member with
            // StockOfStaff above 0; an empty scalar means none was found. On a SqlException the
            // error is shown and true is returned, so AddToTable_Click refuses the line instead of
            // adding it without the check.
            string commandText = @"SELECT TOP 1 DemandFormId FROM DemandFormView
                            WHERE ItemUsageId=2 AND StaffId=@StaffId AND StockItemId=@StockItemId AND StockOfStaff > 0;";

            using (SqlCommand sqlCommand = new SqlCommand(commandText))
            {
                sqlCommand.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                sqlCommand.Parameters.AddWithValue("@StockItemId", StockItemsComboBox.SelectedItem.Value);

                try
                {
                    string result = Convert.ToString(DatabaseOperationClass.GetScalarValue(sqlCommand));
                    if(result == "")
                    {
                        return false;
                    }

                    return true;
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlException.Message, false, "");
                    return true;
                }
            }
        }

        /// <summary>
        /// Loading the Details to the Form
        /// </summary>
        protected void LoadDetails()
        {
            // Runs only when SelectedId has a value, and fills the form from the first row that
            // DemandFormView returns for that id. If no row is found, the form keeps its defaults
            // and stays fully enabled.
            if (SelectedId.Value != null)
            {
                string recordedDateAD;
                string[] separateDate = new string[3];
                string sqlCommandText = @"SELECT * FROM DemandFormView 
                                    WHERE DemandFormId=@DemandFormId;";

                using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
                {
                    sqlCommand.Parameters.AddWithValue("@DemandFormId", SelectedId.Value);
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(sqlCommand))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // The stored DateBS text is split as year/month/day into the three
                            // date fields, the reverse of what FormatedDate builds on save.
                            recordedDateAD = dt.Rows[0]["DateBS"].ToString();
                            StaffNameComboBox.SelectedItem.Value = dt.Rows[0]["StaffId"].ToString();
                            RemarksTextArea.Text = dt.Rows[0]["Remarks"].ToString();
                            // Splitting date on a '/'
                            separateDate = recordedDateAD.Split(new Char[] { '/' }, 3);
                            NepaliDateBSYear.Text = separateDate[0];
                            NepaliDateBSMonth.Text = separateDate[1];
                            NepaliDateBSDate.Text = separateDate[2];

                            // Disables usage, type, item entry, the add button and the grid,
                            // because Edit saves only header fields and would ignore any line
                            // changes.
                            ItemUsageComboBox.Disabled = true;
                            TypeComboBox.Disabled = true;
                            StockItemsCF.Disabled = true;
                            AddToTableButton.Disabled = true;
                            GridPanel1.Disabled = true;
                        }
                    }
                }
            }
        }
    }
}
