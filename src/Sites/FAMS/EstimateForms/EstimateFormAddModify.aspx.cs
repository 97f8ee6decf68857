/*
 * Runs a web page that creates or edits an estimate form, which holds a customer, a Nepali (BS)
 * date, a fiscal year and a list of stock items with quantities. While the form is being filled,
 * its item lines are staged in the TempEstimateForms table under the logged user's id. Page load,
 * choosing a fiscal year and entering a valid customer code each clear that staging and refill it
 * with the year's default items, while AddToTable and RemoveItem change one row at a time. Saving
 * a new form copies the staged rows into EstimateForms and EstimateFormDetails inside one SQL
 * transaction, prices each line, subtracts its quantity from StockItemsOB and opens a print
 * preview. Editing updates only the header fields, and item entry is disabled in that mode.
 */
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Data.SqlClient;

namespace IxtaBex.Sites.FAMS.EstimateForms
{
    public partial class EstimateFormAddModify : ApplicationLogic.BasePageClass
    {
        #region PAGE INITIALIZATION
        /// <summary>
        /// Does its work only on the first request. It fills the fiscal-year list, sets the date
        /// fields to the server's date, resets the staging rows and loads the default items. A
        /// formType of "EditForm" then loads the saved header for editing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Active years sort first, and years that are not active but have IsStoreClosed =
                // 0 are listed after them.
                FiscalYearSqlDataSource.SelectCommand = @"SELECT * FROM FiscalYears 
                                                            WHERE IsActive = 1 OR IsStoreClosed = 0
                                                        ORDER BY IsActive DESC;";
                FiscalYearStore.DataBind();

                // The date comes from DataExtractionClass, and only its Date part is converted
                // into the three BS fields.
                DateTime serverDateTime = DataExtractionClass.GetServerDate();
                this.LoadCurrentNepaliDate(serverDateTime.Date);

                // Session["UserId"] must be set here, because ToString on a missing entry throws
                // before anything is loaded.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // The defaults use the year that DataExtractionClass reports as current, not the
                // combo box selection.
                int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                // The form starts from an empty staging list for this user, then the defaults.
                DatabaseOperationClass.ClearTempTable("TempEstimateForms", GetLoggedUserId());
                // LoadDefaultEstimateItems also rebinds the grid, so the user sees the defaults
                // straight away.
                LoadDefaultEstimateItems(currentFiscalYearId.ToString());

                string formType = Request["formType"];
                // Any other formType, including none, is treated as a new form.
                if (formType == Convert.ToString("EditForm"))
                {
                    // Convert.ToInt32 throws on non-numeric text and gives 0 for a missing
                    // parameter. A value of 0 is still non-null, so LoadDetails runs its query,
                    // finds no row and leaves the fields as they are.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // Later direct events read this hidden field, and SaveButton_Click uses it to
                    // call Edit instead of AddNew.
                    FormTypeHiddenField.SetValue(formType);

                    LoadDetails();
                }
                else
                {
                    CustomerCodeTextField.Focus();
                }
            }
        }
        #endregion

        #region SAVEBUTTON CLICK EVENT
        /// <summary>
        /// Blank fiscal-year text blocks both paths. Otherwise the mode stored by Page_Load picks
        /// Edit or AddNew.
        /// </summary>
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                this.Edit();
            }
            else
            {
                this.AddNew();
            }
        }
        #endregion

        #region ADD TO TABLE CLICK EVENT
        /// <summary>
        /// Checks the quantity text, the item and the stock, then stages one row. For example, with
        /// stock 10 a quantity of 12 only warns and stages nothing, while 8 inserts a row, reloads
        /// the grid and clears the quantity.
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
                string query, response;

                // Stock is read for the selected item within the selected fiscal year.
                double stockQuantity = DataExtractionClass.GetStockQuantity(StockItemsComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Value);
                // The text is parsed as an integer and then held as a double. Text such as "2.5"
                // makes Convert.ToInt32 throw a FormatException.
                double quantity = Convert.ToInt32(QuantityField.Text.Trim());
                if (stockQuantity < quantity)
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले माग गर्नुभएको परिमाणको संख्या मौज्दातमा छैन ।", false, "QuantityField");
                }
                else
                {
                    // INSERT ... SELECT of parameters adds exactly one row. UserSessionId holds
                    // the logged user id, which every other staging query filters on.
                    query = @"INSERT INTO TempEstimateForms(UserSessionId, ItemId, ItemName, Quantity, UnitId, UnitName) 
                        SELECT @UserSessionId, @ItemId, @ItemName, @Quantity, @UnitId, @UnitName;";
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                        cmd.Parameters.AddWithValue("@ItemId", StockItemsComboBox.SelectedItem.Value);
                        cmd.Parameters.AddWithValue("@ItemName", StockItemsComboBox.SelectedItem.Text);
                        // The quantity is stored as the trimmed text the user entered.
                        cmd.Parameters.AddWithValue("@Quantity", QuantityField.Text.Trim());
                        // The unit id and name were filled in by StockItemsComboBox_Select when
                        // the item was picked.
                        cmd.Parameters.AddWithValue("@UnitId", UnitIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@UnitName", UnitTextField.Text.Trim());

                        try
                        {
                            // This ExecuteNonQuery wrapper returns a string, and only "1" counts
                            // as success. Any other value is shown as the error text, and the grid
                            // and quantity stay as they were.
                            response = DatabaseOperationClass.ExecuteNonQuery(cmd);
                            if (response != "1")
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(response, false, "");
                                return;
                            }

                            // Only the quantity is cleared afterwards, so the item and unit stay
                            // selected for the next line.
                            LoadEstimateFormItems();

                            QuantityField.Clear();
                        }
                        catch (SqlException sqlex)
                        {
                            // The error is shown as "number ~ message".
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(sqlex.Number.ToString() + " ~ {0}", sqlex.Message), false, "");
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        #region REMOVE ITEM
        /// <summary>
        /// Exposed to client script. The delete matches both TempId and the caller's UserSessionId,
        /// so a TempId belonging to another user removes nothing. The result string is not checked,
        /// and the grid is reloaded unless a SqlException occurs.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void RemoveItem(string selectedId)
        {
            string query = @"DELETE FROM TempEstimateForms WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";

            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@TempId", selectedId);
                cmd.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                    // Load latest estimate Form items
                    LoadEstimateFormItems();
                }
                catch (SqlException sqlex)
                {
                    // The "NP" argument is passed as it stands to MessageBoxClass.
                    MessageBoxClass.ShowErrorMessage(sqlex.Message, true, "NP");
                    return;
                }
            }
        }
        #endregion

        #region FiscalYearComboBox SELECT EVENT
        /// <summary>
        /// Discards every staged row, including lines added by hand, and stages the new year's
        /// defaults, because both the stock and the default items are looked up per fiscal year.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Clear ALL estimate items
            DatabaseOperationClass.ClearTempTable("TempEstimateForms", GetLoggedUserId());

            // Load default estimate items from Master table based on fiscal year
            LoadDefaultEstimateItems(FiscalYearComboBox.SelectedItem.Value);
        }
        #endregion

        #region StockItemsComboBox SELECT EVENT
        /// <summary>
        /// Unit lookup needs a fiscal year first. Without one, the item selection is blanked out.
        /// </summary>
        protected void StockItemsComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                StockItemsComboBox.Text = "";
            }
            else
            {
                // Fills the unit name and id that AddToTable_Click later stages with the item.
                UnitTextField.Text = DataExtractionClass.GetUnitFullName(StockItemsComboBox.SelectedItem.Value);
                UnitIdHiddenField.Value = DataExtractionClass.GetUnitId(StockItemsComboBox.SelectedItem.Value);
            }
        }
        #endregion

        #region CustomerCodeTextField BLUR EVENT
        /// <summary>
        /// Runs when the customer code loses focus. A valid code restages the defaults and fills
        /// the id and address (IsCustomerAvailable has already filled the name). An invalid code
        /// clears the code, id and address, and an empty code clears the id, name and address.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()) == true)
                {
                    // As with the fiscal-year select, a valid code resets staging to the defaults,
                    // so items added before the code was entered are dropped.
                    DatabaseOperationClass.ClearTempTable("TempEstimateForms", GetLoggedUserId());
                    // Uses the year currently selected in the combo box, which may be blank.
                    this.LoadDefaultEstimateItems(FiscalYearComboBox.SelectedItem.Value);

                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                }
            }
            else
            {
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
            }
        }
        #endregion

        #region ADD NEW RECORD
        /// <summary>
        /// Validates the date, fiscal range, customer and staged rows. It then writes the header,
        /// one detail row per staged item and the matching stock decrements in one transaction.
        /// After the commit it clears staging and the form, and shows the preview for the new form
        /// number.
        /// </summary>
        protected void AddNew()
        {
            GridPanel1.Store.Primary.CommitChanges();
            string estimateFormId = string.Empty;
            double quantity, amount;
            string itemId, unitId, totalItems;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // The number is generated from the selected fiscal year. It is stored in the header
            // and passed as FN to the preview window.
            string estimateFormNumber = DataExtractionClass.GenerateEstimateFormNumber(FiscalYearComboBox.SelectedItem.Value);

            // All three BS date parts must be present before any conversion is tried.
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            // The BS text is stored as DateBS and the converted AD date as DateAD. An empty AD
            // string means the BS date could not be converted.
            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (englishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            }
            else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), FiscalYearComboBox.SelectedItem.Value) == false)
            {
                // Reached when the converted AD date is outside the range that IsinValidDateRange
                // accepts for the selected fiscal year.
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
            }
            else
            {
                if (CustomerCodeTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowCustomerCodeEmptyMessage();
                }
                else
                {
                    // The count comes back as a string. "0" stops the save before any connection
                    // is opened.
                    totalItems = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempEstimateForms", GetLoggedUserId());
                    if (totalItems == "0")
                    {
                        MessageBoxClass.ShowGridEmptyMessage();
                        return;
                    }

                    // The header, details and stock updates share one connection and transaction.
                    // A caught SqlException rolls back everything written so far.
                    using (SqlConnection cn = new SqlConnection(connectionString))
                    {
                        cn.Open();
                        using (SqlTransaction transaction = cn.BeginTransaction())
                        {
                            // The batch inserts the header and then runs SELECT SCOPE_IDENTITY(),
                            // so ExecuteScalar returns the new EstimateFormId that every detail
                            // row links to.
                            string query = @"INSERT INTO EstimateForms(FormNumber, DateBS, DateAD, FiscalYearId, CustomerId, Remarks, EntryByUserId) 
                                SELECT @FormNumber, @DateBS, @DateAD, @FiscalYearId, @CustomerId, @Remarks, @EntryByUserId;
                                SELECT SCOPE_IDENTITY();";
                            using (SqlCommand cmd = new SqlCommand(query, cn, transaction))
                            {
                                cmd.Parameters.AddWithValue("@FormNumber", estimateFormNumber);
                                cmd.Parameters.AddWithValue("@DateBS", nepaliDate);
                                cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(englishDate));
                                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                                cmd.Parameters.AddWithValue("@EntryByUserId", GetLoggedUserId());

                                try
                                {
                                    // Insert the parent record into EstimateForms table
                                    estimateFormId = Convert.ToString(cmd.ExecuteScalar());

                                    // Insert the child records into EstimateFormDetails table
                                    query = @"SELECT * FROM TempEstimateForms WHERE UserSessionId=@UserSessionId;";
                                    // Reads the user's staged rows on the same connection. It must
                                    // be enlisted in the transaction, because ADO.NET rejects a
                                    // command without it while a local transaction is open.
                                    using (SqlCommand cmd1 = new SqlCommand(query, cn, transaction))
                                    {
                                        cmd1.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                                        using (SqlDataAdapter da = new SqlDataAdapter(cmd1))
                                        {
                                            using (DataTable dt = new DataTable())
                                            {
                                                da.Fill(dt);
                                                if (dt.Rows.Count > 0)
                                                {
                                                    for (int i = 0; i < dt.Rows.Count; i++)
                                                    {
                                                        itemId = Convert.ToString(dt.Rows[i]["ItemId"]);
                                                        quantity = Convert.ToDouble(dt.Rows[i]["Quantity"]);
                                                        unitId = Convert.ToString(dt.Rows[i]["UnitId"]);

                                                        // Gets the amount by handing the open connection and
                                                        // transaction to GetAmountByFifoMethod for this
                                                        // item, quantity and fiscal year.
                                                        amount = DataExtractionClass.GetAmountByFifoMethod(cn, transaction, itemId, Convert.ToDouble(quantity), FiscalYearComboBox.SelectedItem.Value);

                                                        // Insert EstimateFormDetails table
                                                        query = @"INSERT INTO EstimateFormDetails(EstimateFormId, StockItemId, Quantity, UnitId, Amount)
                                                            SELECT @EstimateFormId, @StockItemId, @Quantity, @UnitId, @Amount;";
                                                        using (SqlCommand cmd2 = new SqlCommand(query, cn, transaction))
                                                        {
                                                            cmd2.Parameters.AddWithValue("@EstimateFormId", estimateFormId);
                                                            cmd2.Parameters.AddWithValue("@StockItemId", itemId);
                                                            // The quantity and amount are rounded to two
                                                            // decimals, so a quantity of 3.456 is stored as
                                                            // 3.46.
                                                            cmd2.Parameters.AddWithValue("@Quantity", Math.Round(quantity, 2));
                                                            cmd2.Parameters.AddWithValue("@Amount", Math.Round(amount, 2));
                                                            cmd2.Parameters.AddWithValue("@UnitId", unitId);

                                                            try
                                                            {
                                                                cmd2.ExecuteNonQuery();

                                                                // Decrease Stock Quantity of item
                                                                query = @"UPDATE StockItemsOB SET StockQuantity=StockQuantity-@StockQuantity 
                                                                    WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId;";
                                                                // Stock is reduced by the same rounded quantity, in
                                                                // the item's row for the selected fiscal year.
                                                                using (SqlCommand cmd3 = new SqlCommand(query, cn, transaction))
                                                                {
                                                                    cmd3.Parameters.AddWithValue("@StockQuantity", Math.Round(quantity, 2));
                                                                    cmd3.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                                                                    cmd3.Parameters.AddWithValue("@StockItemId", itemId);

                                                                    try
                                                                    {
                                                                        cmd3.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException sqlex)
                                                                    {
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(sqlex.Number.ToString() + " ~ {0}", sqlex.Message), false, "");
                                                                        // Rolling back here also undoes the header and any
                                                                        // detail rows and stock updates from earlier
                                                                        // iterations.
                                                                        transaction.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                            catch (SqlException sqlex)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(sqlex.Number.ToString() + " ~ {0}", sqlex.Message), false, "");
                                                                transaction.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Commit transaction
                                                transaction.Commit();
                                                // Commit happens only after every staged row has
                                                // been written.
                                                cn.Close();
                                                cn.Dispose();
                                            }
                                        }
                                    }

                                    // Clear temporary Estimate Forms table item
                                    DatabaseOperationClass.ClearTempTable("TempEstimateForms", GetLoggedUserId());

                                    // Clear all input fields
                                    AddModifyFormPanel.Reset();

                                    // Display success Message
                                    MessageBoxClass.ShowInformationMessage("इष्टिमेट फारम भरिएको छ ।", true, "");

                                    // Load Preview Window
                                    PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + estimateFormNumber + "', FYID: '" + FiscalYearComboBox.SelectedItem.Value + "', FT: 'EF'}, nocache: true}"));
                                    // The preview loads PrintWindow.aspx with the form number,
                                    // fiscal year id and type "EF".
                                    PreviewWindow.SetTitle("इष्टिमेट फारम");
                                    PreviewWindow.Reload();
                                    PreviewWindow.Show();

                                    // Blanking the fiscal year makes SaveButton_Click refuse
                                    // another save until a year is chosen again.
                                    FiscalYearComboBox.Text = "";

                                    // End of transaction
                                }
                                catch (SqlException sqlex)
                                {
                                    // Covers failures in the header insert or the staging read,
                                    // and rolls back the whole save.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(sqlex.Number.ToString() + " ~ {0}", sqlex.Message), false, "");
                                    transaction.Rollback();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region EDIT EXISTING RECORD
        /// <summary>
        /// Runs the same date, fiscal-range and customer checks as AddNew, then updates only the
        /// header row. Detail rows and stock are not touched, and EntryDate is reset to the
        /// database's GETDATE().
        /// </summary>
        protected void Edit()
        {
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (englishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
            }
            else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(englishDate), FiscalYearComboBox.SelectedItem.Value) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
            }
            else
            {
                if (CustomerCodeTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowCustomerCodeEmptyMessage();
                }
                else
                {
                    string query = @"UPDATE EstimateForms SET DateBS=@DateBS, DateAD=@DateAD, CustomerId=@CustomerId, 
                                Remarks=@Remarks, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                            WHERE EstimateFormId=@EstimateFormId;";
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.Parameters.AddWithValue("@DateBS", nepaliDate);
                        // DateAD is passed as the converted string here, whereas AddNew passes a
                        // DateTime.
                        cmd.Parameters.AddWithValue("@DateAD", englishDate);
                        cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                        cmd.Parameters.AddWithValue("@EntryByUserId", GetLoggedUserId());
                        // SelectedId was set in Page_Load from the selectedId request value.
                        cmd.Parameters.AddWithValue("@EstimateFormId", SelectedId.Value.ToString());

                        try
                        {
                            // The UPDATE runs through GetDataTable, and the returned table is not
                            // used.
                            DatabaseOperationClass.GetDataTable(cmd);
                            MessageBoxClass.ShowInformationMessage("इष्टिमेट फारम सम्पादन गरीएको छ ।", true, "");
                        }
                        catch (SqlException sqlex)
                        {
                            MessageBoxClass.ShowErrorMessage(sqlex.Message, false, "NP");
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        // ===================HELPER METHODS START HERE===================

        #region AddToTable
        [Ext.Net.DirectMethod]
        public void AddToTable()
        {
            // Lets client script run the same checks and insert as AddToTable_Click.
            this.AddToTable_Click();
        }
        #endregion

        #region LOGGED USER ID
        /// <summary>
        /// This id keys every staging row, and it throws if the session has no UserId.
        /// </summary>
        private string GetLoggedUserId()
        {
            return Session["UserId"].ToString();
        }
        #endregion

        #region LOAD CURRENT NEPALI DATE
        /// <summary>
        /// Expects ConvertToNepaliDate to return year/month/day separated by '/'. It writes the
        /// parts into the year, month and day fields.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] arrNepaliDate = new string[3];
            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // A limit of 3 keeps any extra slashes inside the day part. With fewer than three
            // parts, indexing [2] throws.
            arrNepaliDate = nepaliDate.Split(new[] { '/' }, 3);
            NepaliDateBSDate.Text = arrNepaliDate[2];
            NepaliDateBSMonth.Text = arrNepaliDate[1];
            NepaliDateBSYear.Text = arrNepaliDate[0];
        }
        #endregion

        #region LOADING ESTIMATE FORM ITEMS
        /// <summary>
        /// Clears the parameters before adding UserSessionId, so repeated calls don't pile up
        /// duplicate parameters. It then rebinds the grid to this user's staged rows.
        /// </summary>
        protected void LoadEstimateFormItems()
        {
            EstimateFormsSqlDataSource.SelectParameters.Clear();
            EstimateFormsSqlDataSource.SelectParameters.Add("UserSessionId", GetLoggedUserId());
            EstimateFormsSqlDataSource.SelectCommand = @"SELECT * FROM TempEstimateForms 
                                                                        WHERE UserSessionId=@UserSessionId;";
            EstimateFormStore.DataBind();
        }
        #endregion

        #region IsCustomerAvailable
        // To check whether valid customer code or not
        private bool IsCustomerAvailable(string customerCode)
        {
            // Looks up the name from CustomerCodeTextField, not from the argument, which is only
            // tested for emptiness. As a side effect it fills the name field, and the customer
            // counts as available when that name is non-empty.
            if (customerCode != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());
                if (CustomerNameTextField.Text.Trim() == "")
                {
                    // Customer is not available
                    return false;
                }
                else
                {
                    // Cutomer available
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region LOAD DEFAULT ESTIMATE ITEMS
        /// <summary>
        /// Stages each item flagged IncludeInEstimateForm for the year whose EstimateQuantity is no
        /// more than its StockQuantity. Items that fail the check are collected into one warning,
        /// so an estimate of 5 with stock 5 is staged, while 6 with stock 5 is only named.
        /// </summary>
        protected void LoadDefaultEstimateItems(string fiscalYearId)
        {
            double quantity, stockQuantity;
            string itemId, itemName, unitId, unitName;
            string itemLabel = "";

            string query = @"SELECT StockItemId, StockItemName, UnitId, UnitFullName, EstimateQuantity, StockQuantity 
                                FROM StockItemsOBView
                            WHERE FiscalYearId=@FiscalYearId AND IncludeInEstimateForm=1;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            itemId = dt.Rows[i]["StockItemId"].ToString();
                            itemName = dt.Rows[i]["StockItemName"].ToString();
                            unitId = dt.Rows[i]["UnitId"].ToString();
                            unitName = dt.Rows[i]["UnitFullName"].ToString();
                            quantity = Convert.ToDouble(dt.Rows[i]["EstimateQuantity"]);
                            stockQuantity = Convert.ToDouble(dt.Rows[i]["StockQuantity"]);


                            // Check the item quantity from *** Stockitem O/B View
                            if (quantity <= stockQuantity)
                            {
                                query = @"INSERT INTO TempEstimateForms(UserSessionId, ItemId, ItemName, Quantity, UnitId, UnitName)
                                    SELECT @UserSessionId, @ItemId, @ItemName, @Quantity, @UnitId, @UnitName;";
                                using (SqlCommand cmd1 = new SqlCommand(query))
                                {
                                    cmd1.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                                    cmd1.Parameters.AddWithValue("@ItemId", itemId);
                                    cmd1.Parameters.AddWithValue("@ItemName", itemName);
                                    cmd1.Parameters.AddWithValue("@Quantity", quantity);
                                    cmd1.Parameters.AddWithValue("@UnitId", unitId);
                                    cmd1.Parameters.AddWithValue("@UnitName", unitName);

                                    try
                                    {
                                        DatabaseOperationClass.ExecuteNonQuery(cmd1);
                                    }
                                    catch (SqlException sqlex)
                                    {
                                        // Stops at the first failed insert. Rows staged before it
                                        // stay, and the grid is not rebound.
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Message, false, "");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Names are joined with a line-break tag, because the warning is
                                // shown as HTML.
                                itemLabel += string.Format("{0} </br>", itemName);
                            }
                        }

                        if (itemLabel != "")
                        {
                            MessageBoxClass.ShowWarningMessage(string.Format("<b>माफ गर्नुहोला, निम्न उल्लेखीत सामाग्रीहरुको मौज्दात छैन ।</b> <br/> {0}", itemLabel), false, "");
                        }
                    }
                    else
                    {
                        // Returning here skips LoadEstimateFormItems, so the grid is not rebound
                        // when the year has no default items.
                        MessageBoxClass.ShowWarningMessage("इष्टिमेटमा कुनै सामाग्री भेटीएन ।", false, "");
                        return;
                    }
                }
            }

            // Load latest estimate Form items
            LoadEstimateFormItems();
        }
        #endregion

        #region LOAD DETAILS
        /// <summary>
        /// Fills the header fields from the saved form and its customer code, splits DateBS into
        /// the date fields and disables item entry. If no row matches, the page is left as it is.
        /// </summary>
        protected void LoadDetails()
        {
            if (SelectedId.Value != null)
            {
                string nepaliDate;
                string[] arrNepaliDate = new string[3];

                string query = @"SELECT e.*, c.CustomerCode FROM EstimateForms e
                                    LEFT JOIN CustomersInfo c ON c.CustomerId = e.CustomerId
                                    WHERE e.EstimateFormId=@EstimateFormId;";
                using (SqlCommand cmd = new SqlCommand(query))
                {
                    cmd.Parameters.AddWithValue("@EstimateFormId", SelectedId.Value);

                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            nepaliDate = dt.Rows[0]["DateBS"].ToString();

                            RemarksTextArea.Text = dt.Rows[0]["Remarks"].ToString();
                            // Points the fiscal-year combo box at the saved form's year.
                            FiscalYearComboBox.SelectedItem.Value = dt.Rows[0]["FiscalYearId"].ToString();
                            CustomerIdHiddenField.Value = dt.Rows[0]["CustomerId"].ToString();
                            CustomerCodeTextField.Text = dt.Rows[0]["CustomerCode"].ToString();
                            CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text);
                            CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text);

                            // DateBS is read back in the same year/month/day order that
                            // LoadCurrentNepaliDate uses.
                            arrNepaliDate = nepaliDate.Split(new[] { '/' }, 3);
                            NepaliDateBSYear.Text = arrNepaliDate[0];
                            NepaliDateBSMonth.Text = arrNepaliDate[1];
                            NepaliDateBSDate.Text = arrNepaliDate[2];

                            // Disable input fields while updating estimate form
                            ItemsCF.Disabled = true;
                            // Item entry and the grid are disabled in edit mode, which matches
                            // Edit saving only the header fields.
                            AddToTableButton.Disabled = true;
                            GridPanel1.Disabled = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
