/*
 * Builds and saves maintenance demand forms. Each form has a header (Nepali date, staff,
 * maintenance topic, remarks) and a list of assets that are first staged in
 * TempMaintenanceDemandFormDetails, keyed by the logged user's id. The first page load sets the
 * fiscal year, today's Nepali date and the user id, and clears that user's staged rows. In edit
 * mode it also loads the header from MaintenanceDemandFormShortView. The add button inserts one
 * staged row and rebinds the grid, and RemoveAssetItem deletes one. Save routes either to AddNew,
 * which copies staged rows into MaintenanceDemandFormDetails under one transaction, or to Edit,
 * which updates only the header.
 */
using IxtaBex.ApplicationLogic;
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Utility = IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    /// <summary>
    /// Server handlers here run as Ext.Net DirectEvents. Values needed across those calls, such as
    /// the fiscal year, user id, form type and edited id, are kept in Hidden controls set during
    /// the first load.
    /// </summary>
    public class MaintenanceDemandFormAddModify : BasePageClass
    {
        #region Controls

        protected HtmlHead Head1;
        protected ResourcePlaceHolder ResourcePlaceHolder1;
        protected HtmlForm form1;
        protected ResourceManager ResourceManager1;
        protected SqlDataSource DemandFormsSqlDataSource;
        protected SqlDataSource AssetsGridSqlDataSource;
        protected SqlDataSource StaffsSqlDataSource;
        protected SqlDataSource UnitsSqlDataSource;
        protected SqlDataSource AssetsSqlDataSource;
        protected SqlDataSource MaintenanceTopicsSqlDataSource;
        protected SqlDataSource StockItemsSqlDataSource;
        protected Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Toolbar Toolbar1;
        protected Ext.Net.Button SaveButton;
        protected ToolTip SaveToolTip;
        protected Ext.Net.Button CloseButton;
        /// <summary>
        /// Id of the form being edited, set only in edit mode. Edit uses it as the key of its
        /// UPDATE and LoadDetails uses it as the key of its SELECT.
        /// </summary>
        protected Hidden SelectedId;
        protected FormPanel AddModifyFormPanel;
        /// <summary>
        /// Current fiscal year id. It feeds form number generation, the fiscal date range check,
        /// the stock quantity lookup and the print preview parameters.
        /// </summary>
        protected Hidden FiscalYearIdHiddenField;
        /// <summary>
        /// Session user id stored as text. It is the key that ties staged rows in
        /// TempMaintenanceDemandFormDetails to this user, for insert, grid load, count, copy and
        /// clear.
        /// </summary>
        protected Hidden LoggedUserIdHiddenField;
        /// <summary>
        /// Holds "EditForm" only when the page was opened in edit mode. In any other state
        /// SaveButton_Click goes to AddNew.
        /// </summary>
        protected Hidden FormTypeHiddenField;
        protected CompositeField NepaliDateCompositeField;
        protected NumberField NepaliDateBSYear;
        protected ToolTip ToolTip3;
        protected Ext.Net.Label Label21;
        protected NumberField NepaliDateBSMonth;
        protected ToolTip ToolTip4;
        protected Ext.Net.Label Label3;
        protected NumberField NepaliDateBSDate;
        protected ToolTip ToolTip7;
        protected CompositeField StaffsInfoCF;
        protected ComboBox StaffNameComboBox;
        protected Store Store1;
        protected TextField ContactNumberTextField;
        protected ToolTip ToolTip6;
        protected ComboBox MaintenanceTopicsComboBox;
        protected Store MaintenanceTopicsStore;
        protected CompositeField AssetsCompositeField;
        protected ComboBox AssetsGroupComboBox;
        protected Store StockItemsStore;
        protected ComboBox AssetsComboBox;
        protected Store AssetsStore;
        protected NumberField AssetQuantityNumberField;
        protected ComboBox AssetUnitComboBox;
        protected Store Store2;
        protected Ext.Net.Button AddAssetsToTableButton;
        protected GridPanel GridPanel1;
        protected Store AssetsGridStore;
        protected RowSelectionModel RowSelectionModel2;
        protected TextArea RemarksTextArea;
        protected KeyMap KeyMapId;
        protected Window PreviewWindow;

        #endregion

        #region LoadEvent

        protected void Page_Load(object sender, EventArgs e)
        {
            // Initialisation runs only on the first request. Later DirectEvents read the values it
            // leaves in the hidden fields.
            if (!IsPostBack)
            {
                // Fetch Current Fiscal Year Id
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                // Load current nepali date
                DateTime serverDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(serverDate.Date);

                // Throws a NullReferenceException if Session["UserId"] is missing, because
                // ToString is called on null.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Clear temp table
                DatabaseOperationClass.ClearTempTable("TempMaintenanceDemandFormDetails", LoggedUserIdHiddenField.Value.ToString());

                // Form Type
                string formType = Request["formType"];
                // Edit mode is chosen only when the formType query value is exactly "EditForm". A
                // missing or different value opens a blank add form.
                if (formType == "EditForm")
                {
                    // Convert.ToInt32 throws a FormatException on non-numeric text and turns a
                    // null query value into 0. With 0, LoadDetails finds no row and leaves the
                    // fields unchanged.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // Keeps the mode on the client so that the later Save DirectEvent can route to
                    // Edit.
                    FormTypeHiddenField.SetValue(formType);
                    LoadDetails();
                }
                else
                {
                    StaffNameComboBox.Focus();
                }
            }
        }

        #endregion

        #region SaveButtonClick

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

        #endregion

        #region DataAddToTableEventStarts

        /// <summary>
        /// Checks run in order and stop at the first failure. That failure shows one warning naming
        /// the control to focus. The zero check compares trimmed text, so only the exact string "0"
        /// is caught by it.
        /// </summary>
        protected void AddAssetsToTableButton_Click(object sender, DirectEventArgs e)
        {
            if (AssetsComboBox.Text.Trim() == "")
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया मर्मत गर्नुपर्ने सम्पत्ति छान्नुहोस् ।", false, "AssetsComboBox");
            }
            else if (AssetQuantityNumberField.Text.Trim() == "")
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया परिमाण संख्या हाल्नुहोस् !", false, "AssetQuantityNumberField");
            }
            else if (AssetQuantityNumberField.Text.Trim() == "0")
            {
                Utility.MessageBoxClass.ShowWarningMessage("परिमाण संख्या शुन्य राख्न मिल्दैन !", false, "AssetQuantityNumberField");
            }
            else if (AssetUnitComboBox.SelectedItem.Text == "")
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया ईकाइ छान्नुहोस् ।", false, "AssetUnitComboBox");
            }
            else
            {
                // INSERT ... SELECT of parameter values adds exactly one row. Display text
                // (Particulars, UnitName) is stored next to the ids, and LoadTempTable's SELECT *
                // returns both to the grid.
                string sqlCommandText = @"INSERT INTO TempMaintenanceDemandFormDetails(UserSessionId, StockItemId, Particulars, Quantity, UnitId, UnitName) 
                        SELECT @UserSessionId, @StockItemId, @Particulars, @Quantity, @UnitId, @UnitName;";

                using (SqlCommand dbCommand = new SqlCommand(sqlCommandText))
                {
                    dbCommand.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    dbCommand.Parameters.AddWithValue("@StockItemId", AssetsComboBox.SelectedItem.Value);
                    dbCommand.Parameters.AddWithValue("@Particulars", AssetsComboBox.SelectedItem.Text);
                    dbCommand.Parameters.AddWithValue("@Quantity", AssetQuantityNumberField.Text.Trim());
                    dbCommand.Parameters.AddWithValue("@UnitId", AssetUnitComboBox.SelectedItem.Value);
                    dbCommand.Parameters.AddWithValue("@UnitName", AssetUnitComboBox.SelectedItem.Text);

                    try
                    {
                        string validationResult;
                        // The helper's result is compared as text. Anything other than "1" is
                        // shown as an error, and the inputs are left as typed so the user can
                        // retry.
                        validationResult = DatabaseOperationClass.ExecuteNonQuery(dbCommand);
                        if (validationResult != "1")
                        {
                            Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(validationResult, false, "");
                            return;
                        }
                        // The grid is rebound first. Then the inputs are cleared and focus returns
                        // to the asset combo for the next item.
                        LoadTempTable();

                        AssetsComboBox.Text = "";
                        AssetQuantityNumberField.Clear();
                        AssetUnitComboBox.Text = "";
                        AssetsComboBox.Focus();
                    }
                    catch (SqlException dbError)
                    {
                        // SQL errors are shown as "number ~ message", for example "2627 ~
                        // Violation of ...", and nothing is staged.
                        Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", dbError.Number.ToString(), dbError.Message), false, "");
                        return;
                    }
                }
            }
        }

        #endregion

        #region Remove Asset Items

        /// <summary>
        /// Callable from client script with the TempId of a grid row. The WHERE clause also matches
        /// the session user, so only this user's staged rows can be removed. The affected count is
        /// ignored, so a TempId that matches nothing still just refreshes the grid.
        /// </summary>
        [DirectMethod]
        public void RemoveAssetItem(string selectedId)
        {
            string sqlCommandText = @"DELETE FROM TempMaintenanceDemandFormDetails WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";

            using (SqlCommand dbCommand = new SqlCommand(sqlCommandText))
            {
                dbCommand.Parameters.AddWithValue("@TempId", selectedId);
                // Reads the session directly. This is the same value that Page_Load stored in
                // LoggedUserIdHiddenField.
                dbCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(dbCommand);
                    LoadTempTable();
                }
                catch (SqlException ex)
                {
                    Utility.MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        #endregion

        #region GetStaffContactNumber

        /// <summary>
        /// Fills the contact number for the chosen staff member. Convert.ToString turns a null
        /// scalar into an empty string, so a missing staff row blanks the field instead of
        /// throwing.
        /// </summary>
        protected void StaffNameComboBox_Select(object sender, DirectEventArgs e)
        {
            string sqlCommandText = @"SELECT ContactNumber FROM StaffsInfo WHERE StaffId=@StaffId;";

            using (SqlCommand dbCommand = new SqlCommand(sqlCommandText))
            {
                dbCommand.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);

                try
                {
                    ContactNumberTextField.Text = Convert.ToString(DatabaseOperationClass.GetScalarValue(dbCommand));
                }
                catch (SqlException ex)
                {
                    Utility.MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                }
            }
        }

        #endregion

        #region Load Sub Group

        /// <summary>
        /// Cascading selection: the chosen group's value becomes ParentStockItemId, and the asset
        /// list is rebound to active items of ItemType 2 under it. The parameters are cleared first
        /// so repeated selections do not add a second parameter of the same name.
        /// </summary>
        protected void AssetsGroupComboBox_Select(object sender, DirectEventArgs e)
        {
            AssetsSqlDataSource.SelectParameters.Clear();
            AssetsSqlDataSource.SelectParameters.Add("ParentStockItemId", AssetsGroupComboBox.SelectedItem.Value);
            // CodeNumber is returned as display text. For example, 45 becomes "(45)", while 0 or
            // NULL becomes an empty string.
            AssetsSqlDataSource.SelectCommand = @"SELECT
                                                            CASE WHEN CodeNumber = 0 OR CodeNumber IS NULL THEN ''
                                                            ELSE  '(' + CAST(CodeNumber AS VARCHAR(10)) +')' 
                                                            END AS CodeNumber, StockItemId, StockItemName
                                                        FROM StockItems WHERE ItemType=2 AND IsActive = 1 AND 
                                                             ParentStockItemId=@ParentStockItemId;";
            AssetsStore.DataBind();
        }

        #endregion

        #region FillBesicInformations

        /// <summary>
        /// Prefills the unit and the stock quantity of the selected item for the current fiscal
        /// year. The user can change the quantity before pressing the add button.
        /// </summary>
        protected void AssetsComboBox_Select(object sender, DirectEventArgs e)
        {
            AssetUnitComboBox.SelectedItem.Value = DataExtractionClass.GetUnitId(AssetsComboBox.SelectedItem.Value);
            AssetQuantityNumberField.Text = Convert.ToString(DataExtractionClass.GetStockQuantity(AssetsComboBox.SelectedItem.Value, FiscalYearIdHiddenField.Value.ToString()));
        }

        #endregion

        #region SaveDataMethod

        /// <summary>
        /// Validates the header, then writes the header row and one detail row per staged item in a
        /// single transaction. After commit it clears the staging rows, resets the form and opens
        /// the print preview.
        /// </summary>
        protected void AddNew()
        {
            string sqlCommandText = string.Empty;
            Double asset_quantity;

            // Get Form Number
            string formNumber = DataExtractionClass.GenerateMaintenanceDemandFormNumber(FiscalYearIdHiddenField.Value.ToString());

            // Get connection string from web.config
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // Validation starts only after the form number has already been requested above. All
            // three date parts must be non-empty.
            if ((NepaliDateBSMonth.Text == "") || (NepaliDateBSDate.Text == "") || (NepaliDateBSYear.Text == ""))
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            // nepalidate is stored as DateBS. engDate is the AD equivalent as text, and an empty
            // engDate means the BS date could not be converted.
            string nepalidate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string engDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (engDate == "")
            {
                Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDate), FiscalYearIdHiddenField.Value.ToString()) == false)
            {
                Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            else if (StaffNameComboBox.SelectedItem.Text == "")
            {
                Utility.MessageBoxClass.ShowStaffNameEmptyMessage();
                return;
            }
            else if (MaintenanceTopicsComboBox.SelectedItem.Text == "")
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया मर्मत शीर्षक छान्नुहोस् ।", false, "MaintenanceTopicsComboBox");
                return;
            }

            // Count Total Items in Temp table
            string totalItems = DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempMaintenanceDemandFormDetails", LoggedUserIdHiddenField.Value.ToString());
            // The count comes back as text. "0" stops the save, so a header is never written
            // without staged items.
            if (totalItems == "0")
            {
                Utility.MessageBoxClass.ShowGridEmptyMessage();
                return;
            }

            // The header insert and all detail inserts share this connection and transaction, so a
            // failure in any of them can roll back the whole form.
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                SqlTransaction transaction = cn.BeginTransaction();

                try
                {
                    // The insert and SCOPE_IDENTITY run in one batch. ExecuteScalar returns the
                    // new header id from the second statement, and that id is then used as the
                    // foreign key of each detail row.
                    sqlCommandText = @"INSERT INTO MaintenanceDemandForms(FormNumber, DateBS, DateAD, FiscalYearId, StaffId, MaintenanceTopicId, Remarks, EntryByUserId) 
                                SELECT @FormNumber, @DateBS, @DateAD, @FiscalYearId, @StaffId, @MaintenanceTopicId, @Remarks, @EntryByUserId;
                                SELECT SCOPE_IDENTITY();";

                    using (SqlCommand cmd = new SqlCommand(sqlCommandText, cn, transaction))
                    {
                        cmd.Parameters.AddWithValue("@FormNumber", formNumber);
                        cmd.Parameters.AddWithValue("@DateBS", nepalidate);
                        cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(engDate));
                        cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@StaffId ", StaffNameComboBox.SelectedItem.Value);
                        cmd.Parameters.AddWithValue("@MaintenanceTopicId", MaintenanceTopicsComboBox.SelectedItem.Value);
                        cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                        cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        try
                        {
                            string maintenanceDemandFormId = Convert.ToString(cmd.ExecuteScalar());

                            // Select data from temp table
                            sqlCommandText = "SELECT * FROM TempMaintenanceDemandFormDetails WHERE UserSessionId=@UserSessionId";
                            // The staging read runs on the same connection and is enlisted in the
                            // transaction. SqlClient requires every command on a connection with a
                            // pending transaction to carry that transaction.
                            using (SqlCommand tempCmd = new SqlCommand(sqlCommandText, cn, transaction))
                            {
                                tempCmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                using (SqlDataAdapter da = new SqlDataAdapter(tempCmd))
                                {
                                    using (DataTable dt = new DataTable())
                                    {
                                        da.Fill(dt);
                                        if (dt.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dt.Rows.Count; i++)
                                            {
                                                string stockItemId = Convert.ToString(dt.Rows[i]["StockItemId"]);
                                                // Quantity is read as double and later rounded to
                                                // two decimals before insert. For example, 3.456 is
                                                // stored as 3.46.
                                                asset_quantity = Convert.ToDouble(dt.Rows[i]["Quantity"]);
                                                string unitId = Convert.ToString(dt.Rows[i]["UnitId"]);

                                                sqlCommandText = @"INSERT INTO MaintenanceDemandFormDetails(MaintenanceDemandFormId, StockItemId, 
                                                            Quantity, UnitId)
                                                        SELECT @MaintenanceDemandFormId, @StockItemId, 
                                                            @Quantity, @UnitId;";

                                                using (SqlCommand stockcmd = new SqlCommand(sqlCommandText, cn, transaction))
                                                {
                                                    stockcmd.Parameters.AddWithValue("@MaintenanceDemandFormId", maintenanceDemandFormId);
                                                    stockcmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                                                    stockcmd.Parameters.AddWithValue("@Quantity", Math.Round(asset_quantity, 2));
                                                    stockcmd.Parameters.AddWithValue("@UnitId", unitId);

                                                    try
                                                    {
                                                        stockcmd.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException dbError)
                                                    {
                                                        Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", dbError.Number.ToString(), dbError.Message), false, "");
                                                        // A failed detail insert rolls back the header and
                                                        // any details already inserted, then returns without
                                                        // clearing the staged rows.
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Commit happens before the staging rows are cleared. The clear runs
                            // through a separate helper outside this transaction.
                            transaction.Commit();
                            cn.Close();
                            cn.Dispose();

                            DatabaseOperationClass.ClearTempTable("TempMaintenanceDemandFormDetails", LoggedUserIdHiddenField.Value.ToString());

                            AddModifyFormPanel.Reset();

                            Utility.MessageBoxClass.ShowInformationMessage("मर्मत माग फारम भरिएको छ ।", true, "");

                            // Loads the print page into the preview window. FN is the form number
                            // just saved, FYID is the fiscal year and FT is "MDF". nocache forces
                            // a fresh load.
                            PreviewWindow.Call("load", new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { FN = formNumber, 
                                FYID = FiscalYearIdHiddenField.Value.ToString(),FT = "MDF"}, nocache = true });
                            PreviewWindow.SetTitle("मर्मत माग फारम");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();
                        }
                        catch (SqlException dbError)
                        {
                            // Catches SQL errors from the header insert, the staging read or the
                            // commit, and rolls back the transaction before showing them.
                            Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format(@"{0} ~ {1}", dbError.Number.ToString(), dbError.Message), false, "");
                            transaction.Rollback();
                            return;
                        }
                    }
                }
                finally
                {
                    // Disposes the transaction on every exit path, including the early returns
                    // after a rollback.
                    transaction.Dispose();
                }
            }
        }

        #endregion

        #region EditMethod

        /// <summary>
        /// Runs the same header validation as AddNew, then updates only the header row. Detail rows
        /// are not touched, since the asset inputs and grid are disabled in edit mode. EntryDate is
        /// reset to the server time and EntryByUserId to the current user.
        /// </summary>
        protected void Edit()
        {
            if ((NepaliDateBSMonth.Text == "") || (NepaliDateBSDate.Text == "") || (NepaliDateBSYear.Text == ""))
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }

            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string engDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            
            if (engDate == "")
            {
                Utility.MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            else if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDate), FiscalYearIdHiddenField.Value.ToString()) == false)
            {
                Utility.MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            else if (StaffNameComboBox.SelectedItem.Text == "")
            {
                Utility.MessageBoxClass.ShowStaffNameEmptyMessage();
                return;
            }
            else if (MaintenanceTopicsComboBox.SelectedItem.Text == "")
            {
                Utility.MessageBoxClass.ShowWarningMessage("कृपया मर्मत शीर्षक छान्नुहोस् ।", false, "MaintenanceTopicsComboBox");
                return;
            }

            string sqlCommandText = @"UPDATE MaintenanceDemandForms SET DateBS=@DateBS, DateAD=@DateAD, StaffId=@StaffId, 
                                MaintenanceTopicId=@MaintenanceTopicId, Remarks=@Remarks, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                            WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

            using (SqlCommand dbCommand = new SqlCommand(sqlCommandText))
            {
                dbCommand.Parameters.AddWithValue("@DateBS", nepaliDate);
                dbCommand.Parameters.AddWithValue("@DateAD", engDate);
                dbCommand.Parameters.AddWithValue("@StaffId", StaffNameComboBox.SelectedItem.Value);
                dbCommand.Parameters.AddWithValue("@MaintenanceTopicId", MaintenanceTopicsComboBox.SelectedItem.Value);
                dbCommand.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                dbCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                dbCommand.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value.ToString());

                try
                {
                    // The UPDATE is executed through GetDataTable and its result is discarded. The
                    // success message appears whether or not a row matched the id.
                    DatabaseOperationClass.GetDataTable(dbCommand);
                    Utility.MessageBoxClass.ShowInformationMessage("मर्मत माग फारम सम्पादन गरीएको छ ।", true, "");
                }
                catch (SqlException ex)
                {
                    Utility.MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return;
                }
            }
        }	

        #endregion

        #region Load All Methods Starts Here

        /// <summary>
        /// The converted date is text in year/month/day order, split into at most three parts.
        /// Index 0 is the year, 1 the month and 2 the day. A result with fewer than three parts
        /// would make the indexing below throw.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            //Declare Variables
            string[] serverDate = new string[3];
            string currentDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            serverDate = currentDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = serverDate[2];
            NepaliDateBSMonth.Text = serverDate[1];
            NepaliDateBSYear.Text = serverDate[0];
        }

        /// <summary>
        /// Rebinds the asset grid to this user's staged rows. It is called after each add and
        /// remove so the grid matches the table.
        /// </summary>
        protected void LoadTempTable()
        {
            AssetsGridSqlDataSource.SelectParameters.Clear();
            AssetsGridSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            AssetsGridSqlDataSource.SelectCommand = @"SELECT * FROM TempMaintenanceDemandFormDetails 
                                                                        WHERE UserSessionId=@UserSessionId;";
            AssetsGridStore.DataBind();
        }

        /// <summary>
        /// Fills the header controls from the stored form. The stored DateBS overwrites the current
        /// date set earlier in Page_Load. A missing row leaves every control as it was.
        /// </summary>
        protected void LoadDetails()
        {
            if (SelectedId.Value != null)
            {
                string currentDate;
                string[] serverDate = new string[3];

                string sqlCommandText = @"SELECT * FROM MaintenanceDemandFormShortView   
                                    WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

                using (SqlCommand dbCommand = new SqlCommand(sqlCommandText))
                {
                    dbCommand.Parameters.AddWithValue("@MaintenanceDemandFormId", SelectedId.Value);
                    using (DataTable dbTable = DatabaseOperationClass.GetDataTable(dbCommand))
                    {
                        if (dbTable.Rows.Count > 0)
                        {
                            // Get Nepali Date
                            currentDate = dbTable.Rows[0]["DateBS"].ToString();

                            // Common fields
                            StaffNameComboBox.SelectedItem.Value = dbTable.Rows[0]["StaffId"].ToString();
                            // Null remarks become an empty string through ToString on DBNull.
                            RemarksTextArea.Text = dbTable.Rows[0]["Remarks"].ToString();
                            MaintenanceTopicsComboBox.SelectedItem.Value = dbTable.Rows[0]["MaintenanceTopicId"].ToString();

                            // Parses DateBS in the same year/month/day order as
                            // LoadCurrentNepaliDate.
                            serverDate = currentDate.Split(new char[] { '/' }, 3);
                            NepaliDateBSYear.Text = serverDate[0];
                            NepaliDateBSMonth.Text = serverDate[1];
                            NepaliDateBSDate.Text = serverDate[2];

                            // Only header fields are changed on edit, so the asset inputs and grid
                            // are disabled, as on the estimate form.
                            AssetsCompositeField.Disabled = true;
                            GridPanel1.Disabled = true;
                        }
                    }
                }
            }
        }



        #endregion
    }//End of Class
}//End of namespace
