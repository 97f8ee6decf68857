/*
 * Runs the fiscal-year list page: it opens the add and edit form window and performs two year-end
 * closings, one for the accounts and one for the store stock. Each closing starts on the client. A
 * confirm box shows a wait message and then calls the matching click handler through Ext.NET
 * direct methods. The handler checks the posted hidden-field status values and the database flags,
 * backs up the database, and fills per-user temporary tables keyed by the session UserId. It then
 * copies balances into the active year's opening tables inside one SQL transaction and marks the
 * selected year closed. For the accounts closing, PrepareBalanceSheet must fill TempBalanceSheet
 * before FiscalYearClosing reads it, and PrepareBalanceSheet also uses page hidden fields as
 * scratch storage between its steps.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Accounts.FiscalYears
{
    public partial class FiscalYearsList : ApplicationLogic.BasePageClass
    {
        #region Initial Load
        /// <summary>
        /// On the first request only, this opens the add form automatically when the SNFY query
        /// value is "true" in any letter case. On that same first request it also copies the
        /// session UserId into a hidden field, which throws if the session has no UserId.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                /*
                 * Get querystring value
                 * if 'SNFY' querystring contains true then automatically open add form. 
                 */
                string loginQS = Context.Request.QueryString["SNFY"];
                // QueryString returns null when SNFY is absent, so this check keeps ToLower from
                // throwing on a plain visit to the page.
                if (loginQS != null)
                {
                    if (loginQS.ToLower() == "true")
                    {
                        // The raw JSON config makes the window load FiscalYearAddModify.aspx with
                        // formType AddForm, and nocache asks for a fresh load. The same four
                        // window calls appear in AddNewButton_Click, so changes to the add form
                        // should be made in both places.
                        this.AddModifyWindow.Call("load", new Ext.Net.JRawValue(@"{ url: '/Sites/Accounts/FiscalYears/FiscalYearAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
                        this.AddModifyWindow.SetTitle("नयाँ आर्थिक वर्ष बनाउनुहोस");
                        this.AddModifyWindow.Reload();
                        this.AddModifyWindow.Show();
                    }
                }
                // Runs on every first load, whether or not the add form was opened, so the client
                // always has the user id after the initial render.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }
        }
#endregion

        #region Buttons
        /// <summary>
        /// Opens the shared modal window on the add form with the same URL, parameters and title as
        /// the SNFY branch of Page_Load.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            this.AddModifyWindow.Call("load", new Ext.Net.JRawValue(@"{ url: '/Sites/Accounts/FiscalYears/FiscalYearAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("नयाँ आर्थिक वर्ष बनाउनुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
        /// <summary>
        /// Editing is refused only when StatusHiddenField holds exactly the string "false". Any
        /// other value, including an empty one, falls through and opens the edit form for the
        /// selected id.
        /// </summary>
        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            // Convert.ToString turns a null Value into an empty string, so an unset status is not
            // treated as "false" here.
            if (Convert.ToString(StatusHiddenField.Value) == "false")
            {
                MessageBoxClass.ShowWarningMessage("निष्क्रिय आ.व. लाई सम्पादन गर्न मिल्दैन!", false, "");
            }
            else
            {
                string SelectedDataValue = SelectedDataIdHiddenField.Value.ToString();
                // The selected id is placed inside single quotes in the raw config string, so the
                // edit page receives formType EditForm plus selectedId as request parameters.
                this.AddModifyWindow.Call("load", new Ext.Net.JRawValue(@"{ url: '/Sites/Accounts/FiscalYears/FiscalYearAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + SelectedDataValue + @"'}, nocache: true}"));
                this.AddModifyWindow.SetTitle("आर्थिक वर्षको विवरण सम्पादन गर्नुहोस");
                this.AddModifyWindow.Reload();
                this.AddModifyWindow.Show();
            }
        }
        /// <summary>
        /// Entry point of the accounts closing, which the confirm box script calls by name through
        /// Ext.net.DirectMethods. The order of work is: refuse an active or already closed year,
        /// require equal asset and liability openings, back up the database, rebuild this user's
        /// TempBalanceSheet, and then run FiscalYearClosing.
        /// </summary>
        public void FiscalClosingButton_Click(object sender, DirectEventArgs e)
        {
            // A year counts as active either by the posted status flag or because its id, compared
            // as a string, equals the current fiscal year id read from the database. Either one
            // blocks closing.
            if (Convert.ToString(StatusHiddenField.Value) == "true" || Convert.ToString(SelectedDataIdHiddenField.Value) == Convert.ToString(DataExtractionClass.GetCurrentFiscalYearId()))
            {
                MessageBoxClass.ShowWarningMessage("सक्रिय आ.व. लाई बन्द गर्न मिल्दैन!", false, "");
            }
            else if (Convert.ToString(FiscalCloseStatusHiddenField.Value) == "true" || DataExtractionClass.IsFiscalYearClosed(Convert.ToString(SelectedDataIdHiddenField.Value)))
            {
                MessageBoxClass.ShowWarningMessage("यो आ.व. हिसाब खाता पहिलेनै बन्द भईसकेको छ!", false, "");
            }
            else
            {
                #region Variables
                //declare variables for storing values
                string fiscalYearStartDateBS;
                // Declared without an initial value because it is assigned only after both guards
                // pass.
                int fiscalYearId;
                #endregion
                #region Check if Assets and Liabilities amount is not same, then fiscal year cannot be closed
                // A non-numeric string in the selected-id hidden field throws FormatException
                // here, before any backup or table change happens.
                fiscalYearId = Convert.ToInt32(SelectedDataIdHiddenField.Value);
                // Sums opening balances for master head 1 (assets) and master head 2 (liabilities)
                // of the selected year. The comparison below is exact double equality, so
                // 150000.50 against 150000.50 passes but a difference of 0.01 stops the closing.
                double totalOpeningAssets = Convert.ToDouble(DataExtractionClass.ExecuteQuery(String.Format(@"SELECT SUM(OpeningBalance) FROM AccountHeadOBView WHERE MasterAccountHeadId='1' AND FiscalYearId='{0}';", fiscalYearId)));
                double totalOpeningLiabilities = Convert.ToDouble(DataExtractionClass.ExecuteQuery(String.Format(@"SELECT SUM(OpeningBalance) FROM AccountHeadOBView WHERE MasterAccountHeadId='2' AND FiscalYearId='{0}';", fiscalYearId)));
                // When the two totals differ, the method returns after the warning, so neither the
                // backup nor the temporary tables are touched.
                if (totalOpeningAssets != totalOpeningLiabilities)
                {
                    MessageBoxClass.ShowWarningMessage(@"<b>Unable to Close Fiscal Year!</b> <br/>
                                                        Closing balance of assets and liabilities not equal. <br/>
                                                        Please check balance sheet of this fiscal year.", false, "");
                    return;
                }
                #endregion
                #region Backup of the database before closing fiscal year
                //Backup of the database before closing fiscal year
                BackupDatabase();
                // The backup has already run by this point. This clears only rows tagged with this
                // user's id, so PrepareBalanceSheet starts from an empty TempBalanceSheet for the
                // session and FiscalYearClosing does not pick up stale rows.
                DatabaseOperationClass.ClearTempTable("TempBalanceSheet", Session["UserId"].ToString());
                //Prepare balance sheet, run here method which stores data on TempBalanceSheet table
                if (!PrepareBalanceSheet(fiscalYearId))
                {
                    // Every false return from PrepareBalanceSheet has already shown its own
                    // message, so this path stops silently. The active year found next is the one
                    // that receives the new opening balances.
                    return;
                }
                //get fiscal year id which is active
                int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                //get fiscal year start date of currently active fiscal year
                fiscalYearStartDateBS = DataExtractionClass.GetFiscalYearStartDateBS(currentFiscalYearId.ToString());
                //call method to start fiscal year closing
                FiscalYearClosing(fiscalYearId, currentFiscalYearId, fiscalYearStartDateBS);
                #endregion
            }
        }
        /// <summary>
        /// Entry point of the store closing. It applies the same active and already-closed guards
        /// as the accounts closing, but against the store flags. It then builds TempAssetsReport
        /// and, in one transaction, copies stock openings into the active year, adds fixed-asset
        /// openings, marks the store closed and removes zero-quantity rate rows.
        /// </summary>
        protected void StoreClosingButton_Click(object sender, DirectEventArgs e)
        {
            // Uses the same active-year test as FiscalClosingButton_Click: the posted status flag,
            // or a string match with the current fiscal year id.
            if (Convert.ToString(StatusHiddenField.Value) == "true" || Convert.ToString(SelectedDataIdHiddenField.Value) == Convert.ToString(DataExtractionClass.GetCurrentFiscalYearId()))
            {
                MessageBoxClass.ShowWarningMessage("सक्रिय आ.व. लाई बन्द गर्न मिल्दैन!", false, "");
            }
            else if (Convert.ToString(StoreCloseStatusHF.Value) == "true" || DataExtractionClass.IsStoreFiscalYearClosed(Convert.ToString(SelectedDataIdHiddenField.Value)))
            {
                MessageBoxClass.ShowWarningMessage("यो आ.व. हिसाब खाता पहिलेनै बन्द भईसकेको छ!", false, "");
            }
            else
            {
                // An empty string returned by PrepareAssetsReport is the success signal checked
                // below. Any other text is shown to the user as the warning.
                string errorMessage = "";
                double stockItemQuantity = 0.00;
                double stockItemBalanceAmount = 0.00;
                // The active year receives the new openings. The closing year is the one selected
                // in the grid.
                string currentFiscalYearId = Convert.ToString(DataExtractionClass.GetCurrentFiscalYearId());
                string closingFiscalYearId = Convert.ToString(SelectedDataIdHiddenField.Value);
                // The report period covers the whole closing year. The AD dates are passed on as
                // ToShortDateString text, so their format follows the current culture.
                DateTime reportFromDate = DataExtractionClass.GetFiscalYearStartDateAD(closingFiscalYearId);
                DateTime reportToDate = DataExtractionClass.GetFiscalYearEndDateAD(closingFiscalYearId);
                // The BS start date of the active year, not of the closing year, becomes the
                // EntryDate of every opening row inserted below.
                string fiscalYearStartDateBS = DataExtractionClass.GetFiscalYearStartDateBS(currentFiscalYearId);
                
                #region Backup of the database before closing store fiscal year
                //Backup of the database before closing fiscal year
                BackupDatabase();
                #endregion
                #region Clear Temp Table
                //First clear the temporary table and then insert stock GRN data into temp table
                DatabaseOperationClass.ClearTempTable("TempAssetsReport", Session["UserId"].ToString());
                #endregion
                #region Call method to get list of all StockItems as Assets Report, we need to type cast here string and return value
                // Fills TempAssetsReport with rows tagged by this user's id. The fixed-asset
                // insert later reads those rows back through UserSessionId.
                errorMessage = DataExtractionClass.PrepareAssetsReport(Session["UserId"].ToString(), closingFiscalYearId, "", "", reportFromDate.ToShortDateString(), reportToDate.ToShortDateString(), "-", "-", false, false);
                if (errorMessage != "")
                {
                    MessageBoxClass.ShowWarningMessage(errorMessage, false, "");
                }
                else
                {
                    #endregion
                    #region SqlConnection and Transaction Configuration
                    //SqlConnection and Transaction Configuration
                    string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                    // All later inserts, the update and the delete share this single connection
                    // and transaction, so a failure at any step rolls back the whole store
                    // closing.
                    using (SqlConnection sqlCon = new SqlConnection(connectionString))
                    {
                        sqlCon.Open();
                        // Every SqlCommand below is built with this transaction. SQL Server
                        // rejects commands on a connection with an open transaction unless they
                        // are enlisted in it.
                        using (SqlTransaction sqlTransaction = sqlCon.BeginTransaction())
                        {
                            // Reused for each statement, and reassigned before each new SqlCommand
                            // is built.
                            string sqlCommandText;
                            #region Prepare query for Stock Item Opening, Insert Detailed OB Table
                            //Prepare query for Stock Item Opening
                            sqlCommandText = @"INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, StockQuantity, IsManualOpening, 
                                DecimalAdjustmentRate, IsFromAutoOpening, EntryByUserId)
                            SELECT @OpeningFiscalYearId, StockItemId, StockQuantity, Rate, StockQuantity, 0, 
                                DecimalAdjustmentRate, 1, @EntryByUserId  
                            FROM StockItemsOBRateWise WHERE FiscalYearId=@ClosingFiscalYearId;";
                            // Copies every rate-wise row of the closing year into the active year,
                            // taking the closing StockQuantity as both the new Quantity and
                            // StockQuantity. For example, a row of 12 units at rate 50 becomes a
                            // new row of Quantity 12, Rate 50, StockQuantity 12, with
                            // IsManualOpening 0 and IsFromAutoOpening 1.
                            using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                            {
                                //Pass parameter values
                                sqlCommand.Parameters.AddWithValue("@OpeningFiscalYearId", currentFiscalYearId);
                                // The parameters are strings here, and SQL Server converts them
                                // when comparing to FiscalYearId.
                                sqlCommand.Parameters.AddWithValue("@ClosingFiscalYearId", closingFiscalYearId);
                                sqlCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                // The outer try covers this first insert. The nested try below
                                // covers the summary insert, and both catches roll back and
                                // return.
                                try
                                {
                                    // The summary insert that follows groups the closing year's
                                    // rate rows by item. For example, rows of 10 at 20 and 5 at 30
                                    // give OpeningQuantity 15 and TotalAmount 350.
                                    sqlCommand.ExecuteNonQuery();
                                    //Prepare query for Stock Item Opening, Insert Summary OB Table
                                    sqlCommandText = @"INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, TotalAmount, StockQuantity, EntryDate, EntryByUserId)
                                    SELECT @OpeningFiscalYearId, StockItemId, SUM(StockQuantity) AS StockQuantity, 
                                        SUM(Rate * StockQuantity) AS TotalAmount, SUM(StockQuantity) AS StockQuantity, @EntryDate, @EntryByUserId
                                    FROM StockItemsOBRateWise WHERE FiscalYearId=@ClosingFiscalYearId 
                                    GROUP BY StockItemId;";
                                    // Reads rows whose FiscalYearId is the closing year, so the
                                    // rate rows just copied into the active year are not counted
                                    // twice.
                                    using (SqlCommand sqlCommandSummary = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                                    {
                                        //Pass parameter values
                                        sqlCommandSummary.Parameters.AddWithValue("@OpeningFiscalYearId", currentFiscalYearId);
                                        sqlCommandSummary.Parameters.AddWithValue("@ClosingFiscalYearId", closingFiscalYearId);
                                        // The summary rows are dated with the BS start of the
                                        // active year, the same date used for the fixed-asset
                                        // rows.
                                        sqlCommandSummary.Parameters.AddWithValue("@EntryDate", fiscalYearStartDateBS);
                                        sqlCommandSummary.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                        //execute command to save data
                                        try
                                        {
                                            // Success is not checked by row count, so zero rows
                                            // inserted, for example when the closing year has no
                                            // stock, still counts as success.
                                            sqlCommandSummary.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            // Returning here leaves the using blocks, which
                                            // dispose the transaction and the connection after the
                                            // rollback.
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                            sqlTransaction.Rollback();
                                            return;
                                        }
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    // Catches only a SqlException from the rate-wise insert, or
                                    // one that escapes the inner block. The rollback undoes both
                                    // inserts.
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    sqlTransaction.Rollback();
                                    return;
                                }
                            }
                            #endregion
                            #region Insert Fixed Assets Opening Here Based on Temp Assets Report Table   
                            // Adds one StockItemsOB row per TempAssetsReport row of this user,
                            // with quantity, amount and depreciation rounded to two places, so
                            // 3.456 becomes 3.46. IsNewAssets is set to 0 and EntryByUserId is not
                            // filled.
                            sqlCommandText = @"INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, 
                                TotalAmount, StockQuantity, EntryDate, DepreciatedAmount, IsNewAssets)
                            SELECT @FiscalYearId, StockItemId, ROUND(BalanceQuantity,2),
                                ROUND(BalanceAmount,2), ROUND(BalanceQuantity,2), @EntryDate, ROUND(DepreciationAmount,2), 0 
                            FROM TempAssetsReport  
                            WHERE UserSessionId=@UserSessionId;";
                            // This command runs in the same transaction, so it sees the stock rows
                            // inserted above.
                            using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                            {
                                //Pass parameter values
                                sqlCommand.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                                sqlCommand.Parameters.AddWithValue("@EntryDate", fiscalYearStartDateBS);
                                // UserSessionId holds the user id string, matching how
                                // PrepareAssetsReport tagged its rows.
                                sqlCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                //execute command to save data
                                try
                                {
                                    // The batch that follows runs two statements in one command.
                                    // It flags the closing year as store-closed and deletes the
                                    // active year's rate rows with StockQuantity 0, including zero
                                    // rows just copied by the first insert.
                                    sqlCommand.ExecuteNonQuery();
                                    //Now close store opening by updating field 'StoreClosed' to 'TRUE' in fiscal years table
                                    sqlCommandText = @"UPDATE FiscalYears SET IsStoreClosed=1, StoreCloseEntryDate=GETDATE(),
                                            StoreCloseEntryByUserId=@StoreCloseEntryByUserId 
                                        WHERE FiscalYearId=@ClosingFiscalYearId;
                                    DELETE FROM StockItemsOBRateWise 
                                        WHERE FiscalYearId=@OpeningFiscalYearId AND StockQuantity=0;";
                                    // Because both statements run as one batch inside the
                                    // transaction, an error in either one rolls back everything
                                    // done since BeginTransaction.
                                    using (SqlCommand sqlCommand2 = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                                    {
                                        //Pass parameter values
                                        sqlCommand2.Parameters.AddWithValue("@StoreCloseEntryByUserId", Session["UserId"].ToString());
                                        sqlCommand2.Parameters.AddWithValue("@ClosingFiscalYearId", closingFiscalYearId);
                                        // The delete targets the opening (active) year, not the
                                        // closing year, so the closing year's rate history stays
                                        // intact.
                                        sqlCommand2.Parameters.AddWithValue("@OpeningFiscalYearId", currentFiscalYearId);
                                        //execute command to save data
                                        try
                                        {
                                            sqlCommand2.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            // Here the rollback comes before the message, the
                                            // reverse of the order in the stock insert catches;
                                            // both paths end the method.
                                            sqlTransaction.Rollback();
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                            return;
                                        }
                                    }
                                    // The commit is reached only when all the commands succeeded.
                                    // The explicit Close and Dispose come before the using blocks
                                    // would do the same.
                                    sqlTransaction.Commit();
                                    sqlCon.Close();
                                    sqlCon.Dispose();
                                    // This confirmation is shown only after the commit.
                                    MessageBoxClass.ShowInformationMessage("स्टोरको आ.व. हिसाब खाता बन्द गरीएको छ ।", false, "");
                                    //refresh form
                                    SqlDataSource1.SelectCommand = "SELECT * FROM [FiscalYears] ORDER BY IsActive DESC, FiscalYearRank DESC;";
                                    // Store1 reads through SqlDataSource1, so the new
                                    // SelectCommand must be set before DataBind.
                                    Store1.DataBind();
                                    FiscalClosingButton.Disabled = true;
                                    StoreClosingButton.Disabled = true;
                                }
                                catch (SqlException ex)
                                {
                                    // Catches a SqlException from the fixed-asset insert or one
                                    // raised while finishing the batch, and undoes all the
                                    // store-closing work.
                                    sqlTransaction.Rollback();
                                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                }
                            }
                        #endregion
                        }
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Called from the client before the accounts closing. It checks only the posted hidden
        /// flags, and the database checks are repeated inside FiscalClosingButton_Click. On "yes"
        /// the script shows a non-closable wait box and then calls FiscalClosingButton_Click
        /// through Ext.net.DirectMethods.
        /// </summary>
        [DirectMethod]
        public void ConfirmFiscalClosingBox()
        {
            // Unlike FiscalClosingButton_Click, this does not compare the selected id with the
            // current fiscal year id, so that case is caught only after the user confirms.
            if (Convert.ToString(StatusHiddenField.Value) == "true")
            {
                MessageBoxClass.ShowWarningMessage("सक्रिय आ.व. लाई बन्द गर्न मिल्दैन!", false, "");
            }
            else if (Convert.ToString(FiscalCloseStatusHiddenField.Value) == "true")
            {
                MessageBoxClass.ShowWarningMessage("यो आ.व. हिसाब खाता पहिलेनै बन्द भईसकेको छ!", false, "");
            }
            else
                ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो आ.व. बन्द गर्न चाहनुहुन्छ?",
                        "if (buttonId == 'yes') { " +
                            "Ext.Msg.show({ title: 'IXVOTIA', msg: 'आर्थिक वर्ष बन्द हुँदैछ, कृपया प्रतिक्षा गर्नुहोस्...', width: 350, closeVisible: false, wait: true, icon: Ext.Msg.INFO });" +
                        " Ext.net.DirectMethods.FiscalClosingButton_Click() }")
                .Show();
        }
        /// <summary>
        /// Store counterpart of ConfirmFiscalClosingBox. It checks StoreCloseStatusHF instead of
        /// the accounts closed flag and calls StoreClosingButton_Click on "yes".
        /// </summary>
        [DirectMethod]
        public void ConfirmStoreFiscalClosingBox()
        {
            if (Convert.ToString(StatusHiddenField.Value) == "true")
            {
                MessageBoxClass.ShowWarningMessage("सक्रिय आ.व. लाई बन्द गर्न मिल्दैन!", false, "");
            }
            else if (Convert.ToString(StoreCloseStatusHF.Value) == "true")
            {
                // The already-closed message reuses the accounts wording, while the flag checked
                // is the store flag.
                MessageBoxClass.ShowWarningMessage("यो आ.व. हिसाब खाता पहिलेनै बन्द भईसकेको छ!", false, "");
            }
            else
                ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो स्टोरको आ.व. बन्द गर्न चाहनुहुन्छ?",
                        "if (buttonId == 'yes') { " +
                            "Ext.Msg.show({ title: 'IXVOTIA', msg: 'स्टोरको आर्थिक वर्ष बन्द हुँदैछ, कृपया प्रतिक्षा गर्नुहोस्...', width: 400, closeVisible: false, wait: true, icon: Ext.Msg.INFO });" +
                        " Ext.net.DirectMethods.StoreClosingButton_Click() }")
                .Show();
        }
        #endregion

        #region Methods
        #region Backup Database Method
        /// <summary>
        /// Writes a full backup named from the database name and the server date, and runs before
        /// any closing change. The date text comes from Convert.ToString, so its form follows the
        /// current culture. Colons and slashes are replaced with hyphens because they cannot appear
        /// in a Windows file name, so a pattern such as M/D/YYYY h:mm:ss becomes M-D-YYYY h-mm-ss.
        /// </summary>
        protected void BackupDatabase()
        {
            //get server date
            DateTime getServerDate = DataExtractionClass.GetServerDate();
            //convert server date to string for creating backup file name with date, and also remove colons and forward slashes
            string serverDateWithTime = Convert.ToString(getServerDate);
            //get database name
            string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
            //loop till serverDateWithTime string length
            for (int i = 0; i < serverDateWithTime.Length; i++)
            {
                // Each Replace call changes every occurrence in the string.
                serverDateWithTime = serverDateWithTime.Replace(":", "-");
                serverDateWithTime = serverDateWithTime.Replace("/", "-");
            }
            // A return value of 1 is treated as success. Any other value triggers a second attempt
            // at the root of D:, and the closing goes on whatever that second call returns.
            if (DatabaseOperationClass.BackupDatabase(string.Format(@"D:\Database Backup\{0} {1}[Auto FY Closing].bak", databaseName, serverDateWithTime)) != 1)
            {
                // If backup on D:\Database Backup\ is failed then backup to D:\
                DatabaseOperationClass.BackupDatabase(string.Format(@"D:\{0} {1}[Auto FY Closing].bak", databaseName, serverDateWithTime));
            }
        }
        #endregion
        #region Method for Preparing Balance Sheet
        /// <summary>
        /// Rebuilds this user's TempBalanceSheet for the selected year from non-system asset and
        /// liability heads, combining each head's opening balance with its trial-balance movement.
        /// It then adds a surplus or deficit row under liabilities and deletes rows whose debit and
        /// credit are both zero. It returns false after showing a message when the query finds no
        /// heads or an insert fails. Rows written before a failure stay, because this method uses
        /// no transaction.
        /// </summary>
        protected bool PrepareBalanceSheet(int selectedFiscalYear)
        {
            #region Local Variables
            // These locals are set for each head inside the loop below.
            string accountHeadId, accountHeadName, drCrId, masterAccountHeadId,
                        masterAccountName, parentAccountHeadId, parentAccountName;
            //get current fiscal year id and other values
            int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
            // tempId starts at 0 and is incremented before use, so the first head gets 1.
            int totalQueries, tempId = 0;
            double openingBalance, tbDebitAmount, tbCreditAmount;
            // Reused for every query and insert in the loop.
            string sqlCommandText = string.Empty;
            // The same server timestamp is used for all rows of this run.
            DateTime accountingDate = DataExtractionClass.GetServerDate();
            // Head rows store this converted Nepali date text in ValueDateAD, while the surplus
            // row later stores the AD DateTime itself.
            string accountingMiti = FormProcessingClass.ConvertToNepaliDate(accountingDate);
            string fiscalYear = DataExtractionClass.GetFiscalYearName(selectedFiscalYear.ToString());
            // These come from IncomeStatementView, not from the asset and liability heads.
            double otherTotalDebitAmount, otherTotalCreditAmount, otherNetAmount;
            string surplusOrDeficit;
            #endregion
            #region Get Income Statement Values
            //Get surplus/deficit amount
            otherTotalDebitAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "IncomeStatementView",
                String.Format(@"FiscalYearId='{0}'", selectedFiscalYear)));
            otherTotalCreditAmount = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "IncomeStatementView",
                String.Format(@"FiscalYearId='{0}'", selectedFiscalYear)));
            // Net is credit minus debit of the income statement. With credit 80000 and debit 65000
            // it is 15000, labelled "Surplus". With the figures reversed it is -15000, labelled
            // "Deficit". When they are equal the label is "Break-Even Point" and no surplus row is
            // inserted later.
            otherNetAmount = otherTotalCreditAmount - otherTotalDebitAmount;
            if (otherNetAmount > 0)
            {
                surplusOrDeficit = "Surplus";
            }
            else if (otherNetAmount < 0)
            {
                surplusOrDeficit = "Deficit";
            }
            else
            {
                surplusOrDeficit = "Break-Even Point";
            }
            #endregion
            #region Get Account Head Values For Account Heads Table and Opening Table
            // Master head 1 is handled below as debit-nature and master head 2 as credit-nature.
            // Heads flagged IsSystem are left out.
            sqlCommandText = @"SELECT * FROM AccountHeadView WHERE (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND IsSystem='0' ORDER BY AccountHeadName;";
            using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
            {
                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlCommand))
                {
                    // An empty result skips the loop and goes to the warning, which stops the
                    // closing with false.
                    totalQueries = dataTable.Rows.Count;
                    if (totalQueries > 0)
                    {
                        for (int i = 0; i < totalQueries; i++)
                        {
                            // TempId 2 is skipped because the surplus or deficit row uses it.
                            // Three heads therefore get 1, 3 and 4, and later heads keep counting
                            // up from there.
                            tempId = tempId + 1;
                            //to avoid duplication set counter manually
                            //this is done owning to the addition of extra row for profit/deficit
                            if (tempId == 2)
                            {
                                tempId = 3;
                            }
                            accountHeadId = dataTable.Rows[i]["AccountHeadId"].ToString();
                            accountHeadName = dataTable.Rows[i]["AccountHeadName"].ToString();
                            masterAccountHeadId = dataTable.Rows[i]["MasterAccountHeadId"].ToString();
                            masterAccountName = dataTable.Rows[i]["MasterAccountName"].ToString();
                            parentAccountHeadId = dataTable.Rows[i]["ParentAccountHeadId"].ToString();
                            parentAccountName = dataTable.Rows[i]["ParentAccountHeadName"].ToString();
                            #region Get Opening Balance
                            //Get opening balance
                            sqlCommandText = @"SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                            using (SqlCommand sqlCommand2 = new SqlCommand(sqlCommandText))
                            {
                                sqlCommand2.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                sqlCommand2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                using (DataTable dataTable2 = DatabaseOperationClass.GetDataTable(sqlCommand2))
                                {
                                    // When no opening row exists, the side defaults to debit (1)
                                    // for asset heads and to credit (2) for all others, with a
                                    // zero opening.
                                    if (dataTable2.Rows.Count > 0)
                                    {
                                        drCrId = dataTable2.Rows[0]["DrCrId"].ToString();
                                        OpeningBalanceHiddenField.Value = Convert.ToDouble(dataTable2.Rows[0]["OpeningBalance"]);
                                    }
                                    else
                                    {
                                        if (masterAccountHeadId == "1")
                                        {
                                            drCrId = "1";
                                        }
                                        else
                                        {
                                            drCrId = "2";
                                        }
                                        OpeningBalanceHiddenField.Value = "0.0";
                                    }
                                }
                            }
                            #endregion
                            #region Get Opening Balance Amount
                            //Get Opening Balance Amount
                            double openingBalanceAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                            #endregion
                            #region Get Trial Balance Values
                            //Get trial balance values
                            TBAccountHeadIdHiddenField.Clear();
                            // The trial-balance fields are reset each iteration. The id field is
                            // filled only when a trial-balance row exists, and the insert step
                            // compares it with the head id to choose between the movement branch
                            // and the opening-only branch.
                            DebitAmountHiddenField.Clear();
                            CreditAmountHiddenField.Clear();
                            // Debit and Credit are taken from the first matching row only.
                            sqlCommandText = @"SELECT * FROM TrialBalanceView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                            using (SqlCommand sqlCommand2 = new SqlCommand(sqlCommandText))
                            {
                                //Pass parameter values
                                sqlCommand2.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                sqlCommand2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                using (DataTable dataTable2 = DatabaseOperationClass.GetDataTable(sqlCommand2))
                                {
                                    if (dataTable2.Rows.Count > 0)
                                    {
                                        TBAccountHeadIdHiddenField.Value = dataTable2.Rows[0]["AccountHeadId"].ToString();
                                        DebitAmountHiddenField.Value = Convert.ToDouble(dataTable2.Rows[0]["Debit"]);
                                        CreditAmountHiddenField.Value = Convert.ToDouble(dataTable2.Rows[0]["Credit"]);
                                    }
                                    else
                                    {
                                        // Defaults of zero keep the total below equal to the
                                        // opening balance alone.
                                        DebitAmountHiddenField.Value = "0.0";
                                        CreditAmountHiddenField.Value = "0.0";
                                    }
                                }
                            }
                            #endregion
                            #region Get Trial Balance Debit and Credit Amount
                            //Get Debit and Credit amount
                            double debitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                            double creditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);
                            double totalAmount;
                            // The total only decides whether the head is skipped. For drCrId 1, an
                            // opening of 5000 and a debit of 2000 give 7000. A credit-side head
                            // with opening 0 and credit 0 gives 0 and is skipped, even if it has a
                            // debit movement.
                            if (drCrId == "1")
                            {
                                totalAmount = openingBalanceAmount + debitAmount;
                            }
                            else
                            {
                                totalAmount = openingBalanceAmount + creditAmount;
                            }
                            #endregion
                            #region If Total Amount is Zero then skip 
                            // A total of exactly zero skips the head, so no TempBalanceSheet row
                            // and no later opening are written for it.
                            if (totalAmount != 0)
                            {
                                //do necessary work and insert related data in balance sheet temp table as of Manually Entered Opening Balance of any Account Head
                                string tbAccountHeadId = TBAccountHeadIdHiddenField.Value.ToString();
                                if (Convert.ToDouble(OpeningBalanceHiddenField.Value) == 0 && Convert.ToDouble(DebitAmountHiddenField.Value) == 0 && Convert.ToDouble(CreditAmountHiddenField.Value) == 0)
                                {
                                    //do nothing, don't insert any data on the temp table
                                }
                                else
                                {
                                    // Each head gets one row keyed by this user's id and the
                                    // selected year, and FiscalYearClosing later reads rows by
                                    // that pair.
                                    sqlCommandText = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, AccountHeadId, AccountHeadName, DrCrId, DebitAmount, CreditAmount, TotalAmount, NetAmount, MasterAccountHeadId, MasterAccountName, ParentAccountHeadId, ParentAccountName) SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, @AccountHeadId, @AccountHeadName, @DrCrId, @DebitAmount, @CreditAmount, @TotalAmount, @NetAmount, @MasterAccountHeadId, @MasterAccountName, @ParentAccountHeadId, @ParentAccountName;";
                                    using (SqlCommand sqlCommandInsert = new SqlCommand(sqlCommandText))
                                    {
                                        //Pass parameter values
                                        //Passing same temp Id for the same subquery group, so that totaling or totals inside groups work natively
                                        sqlCommandInsert.Parameters.AddWithValue("@TempId", tempId);
                                        sqlCommandInsert.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                        sqlCommandInsert.Parameters.AddWithValue("@ValueDateAD", accountingMiti);
                                        sqlCommandInsert.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                                        sqlCommandInsert.Parameters.AddWithValue("@FiscalYearName", fiscalYear);
                                        sqlCommandInsert.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                        sqlCommandInsert.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                        sqlCommandInsert.Parameters.AddWithValue("@DrCrId", drCrId);
                                        sqlCommandInsert.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                        sqlCommandInsert.Parameters.AddWithValue("@MasterAccountName", masterAccountName);
                                        sqlCommandInsert.Parameters.AddWithValue("@ParentAccountHeadId", parentAccountHeadId);
                                        sqlCommandInsert.Parameters.AddWithValue("@ParentAccountName", parentAccountName);
                                        // The branch is chosen by whether a trial-balance row
                                        // matched this head, not by the amounts.
                                        if (accountHeadId == tbAccountHeadId)
                                        {
                                            #region For Account Heads in which Opening Balance + Trial Balance Debit And Credit Amounts Are Not All Zero and Get Opening Balance Amount
                                            openingBalance = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                            tbDebitAmount = Convert.ToDouble(DebitAmountHiddenField.Value);
                                            tbCreditAmount = Convert.ToDouble(CreditAmountHiddenField.Value);

                                            //check if account has Cr nature or Dr nature
                                            if (masterAccountHeadId == "1")
                                            {
                                                //add opening balance to tb debit
                                                tbDebitAmount = tbDebitAmount + openingBalance;
                                                tbCreditAmount = 0;
                                            }
                                            else
                                            {
                                                tbCreditAmount = tbCreditAmount + openingBalance;
                                                tbDebitAmount = 0;
                                            }
                                            //if both debit and credit value is zero, then pass opening balance within
                                            if (tbDebitAmount == 0 && tbCreditAmount == 0)
                                            {
                                                if (masterAccountHeadId == "1")
                                                {
                                                    //add opening balance to tb debit
                                                    tbDebitAmount = openingBalance;
                                                    tbCreditAmount = 0;
                                                }
                                                else
                                                {
                                                    tbCreditAmount = openingBalance;
                                                    tbDebitAmount = 0;
                                                }
                                            }
                                            // One side is always zero at this point, so the total
                                            // equals the non-zero side, and the net is negative
                                            // for asset heads and positive for liability heads.
                                            double tempTotalAmount = tbDebitAmount + tbCreditAmount;
                                            //Debit and Credit Net Amount
                                            double tempNetAmount = tbCreditAmount - tbDebitAmount;
                                            #endregion
                                            //Setting values
                                            sqlCommandInsert.Parameters.AddWithValue("@DebitAmount", tbDebitAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@CreditAmount", tbCreditAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@TotalAmount", tempTotalAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@NetAmount", tempNetAmount);
                                        }
                                        else
                                        {
                                            #region For Account Heads in which Opening Balance Are Not All Zero and Get Opening Balance Amount
                                            //get opening balance and pass it to balance sheet
                                            if (masterAccountHeadId == "1")
                                            {
                                                //add opening balance to tb debit
                                                tbDebitAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                                tbCreditAmount = 0;
                                            }
                                            else
                                            {
                                                tbCreditAmount = Convert.ToDouble(OpeningBalanceHiddenField.Value);
                                                tbDebitAmount = 0;
                                            }
                                            // Same total and net formulas as the movement branch,
                                            // so both kinds of row can be summed the same way.
                                            double tempTotalAmount = tbDebitAmount + tbCreditAmount;
                                            //Debit and Credit Net Amount
                                            double tempNetAmount = tbCreditAmount - tbDebitAmount;
                                            #endregion
                                            //Setting values
                                            sqlCommandInsert.Parameters.AddWithValue("@DebitAmount", tbDebitAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@CreditAmount", tbCreditAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@TotalAmount", tempTotalAmount);
                                            sqlCommandInsert.Parameters.AddWithValue("@NetAmount", tempNetAmount);
                                        }
                                        #region Execute Command and Clear Fields
                                        try
                                        {
                                            // DatabaseOperationClass.ExecuteNonQuery reports
                                            // through a string, and "1" is taken as success. Any
                                            // other text is shown to the user and aborts the
                                            // preparation.
                                            string result = DatabaseOperationClass.ExecuteNonQuery(sqlCommandInsert);
                                            if (result != "1")
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                                                return false;
                                            }
                                            // Cleared only after a successful insert. The next
                                            // head overwrites the field in either opening branch
                                            // anyway.
                                            OpeningBalanceHiddenField.Clear();
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                            return false;
                                        }
                                        #endregion
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // Returning false here stops FiscalClosingButton_Click before
                        // FiscalYearClosing runs, so no opening balances are written.
                        MessageBoxClass.ShowWarningMessage("<b>कुनैपनी लेखा शिर्षक भेटिएन ।</b> <br/> वासलात बनाउनु अघि लेखा शिर्षक बनाएर, भौचर दाखिला गर्नुहोस् ।", false, "");
                        return false;
                    }
                }
            }
            #endregion
            #region Insert Profit/Loss on Start of the Current Fiscal Year
            //get profit/deficit to balance sheet as capital fund
            if (otherNetAmount != 0)
            {
                // AccountHeadId is left out of this insert, and FiscalYearClosing only reads rows
                // with AccountHeadId <> ''.
                sqlCommandText = @"INSERT INTO TempBalanceSheet(TempId, UserSessionId, ValueDateAD, FiscalYearId, FiscalYearName, 
                            AccountHeadName, DrCrId, DebitAmount, CreditAmount, TotalAmount, NetAmount, 
                            MasterAccountHeadId, MasterAccountName, 
                            ParentAccountHeadId, ParentAccountName) 
                        SELECT @TempId, @UserSessionId, @ValueDateAD, @FiscalYearId, @FiscalYearName, 
                            @AccountHeadName, @DrCrId, @DebitAmount, @CreditAmount, @TotalAmount, @NetAmount, 
                            @MasterAccountHeadId, @MasterAccountName, 
                            @ParentAccountHeadId, @ParentAccountName;";
                using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
                {
                    //Pass parameter values
                    sqlCommand.Parameters.AddWithValue("@TempId", "2");
                    sqlCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                    sqlCommand.Parameters.AddWithValue("@ValueDateAD", accountingDate);
                    sqlCommand.Parameters.AddWithValue("@FiscalYearId", selectedFiscalYear);
                    // An empty FiscalYearName sets this row apart from the head rows, which carry
                    // the year name.
                    sqlCommand.Parameters.AddWithValue("@FiscalYearName", "");
                    sqlCommand.Parameters.AddWithValue("@AccountHeadName", surplusOrDeficit);
                    sqlCommand.Parameters.AddWithValue("@DrCrId", "2");
                    sqlCommand.Parameters.AddWithValue("@MasterAccountHeadId", "2");
                    sqlCommand.Parameters.AddWithValue("@MasterAccountName", "दायित्व");
                    sqlCommand.Parameters.AddWithValue("@ParentAccountHeadId", "2");
                    sqlCommand.Parameters.AddWithValue("@ParentAccountName", "-");
                    sqlCommand.Parameters.AddWithValue("@DebitAmount", "0");
                    // Credit, total and net all hold the same signed amount, while debit is 0.
                    sqlCommand.Parameters.AddWithValue("@CreditAmount", otherNetAmount);
                    sqlCommand.Parameters.AddWithValue("@TotalAmount", otherNetAmount);
                    sqlCommand.Parameters.AddWithValue("@NetAmount", otherNetAmount);
                    #region Execute Command
                    try
                    {
                        // The same "1" success test as the head inserts is used here.
                        string result = DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                        if (result != "1")
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return false;
                        }
                    }
                    catch (SqlException ex)
                    {
                        // Shows the SQL error number and message together, separated by a tilde.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        return false;
                    }
                    #endregion
                }
            }
            #endregion
            #region Clear 0.0 rows

            // Removes rows whose debit and credit are both zero. The statement has no
            // UserSessionId or FiscalYearId filter, so it applies to every row in
            // TempBalanceSheet.
            DataExtractionClass.ExecuteNoResultQuery(@"DELETE FROM TempBalanceSheet WHERE DebitAmount = 0.00 AND CreditAmount = 0.00;");

            #endregion
            // Reached only when every insert succeeded, including when there was no surplus row to
            // add.
            return true;
        }
        #endregion
        #region Method: Fiscal Year Closing
        /// <summary>
        /// Turns this user's TempBalanceSheet rows into AccountHeadsOB openings for the active
        /// year, dated with that year's BS start. The surplus or deficit is folded into the capital
        /// fund head. It then marks the previous year closed and commits. Any SqlException inside
        /// the transaction rolls back all openings and the closed flag.
        /// </summary>
        private void FiscalYearClosing(int previousFiscalYearId, int currentFiscalYearId, string fiscalYearStartDate)
        {
            #region Variables
            int totalQueries;
            // Holds each SQL text before its command is built.
            string sqlCommandText = String.Empty;
            String sqlCommandTextInsert = String.Empty;
            double balanceSheetPreviousYearTotalAmount, balanceSheetCurrentYearOpeningBalance;
            string balanceSheetPreviousYearAccountHeadId, balanceSheetPreviousYearAccountHeadName, balanceSheetPreviousYearDrCrId, balanceSheetPreviousYearMasterAccountHeadId, balanceSheetPreviousYearMasterAccountName,
                    balanceSheetPreviousYearParentAccountHeadId, balanceSheetPreviousYearParentAccountName;
            // Read once, before the loop, for this user's session id. A positive value raises the
            // capital fund opening and a negative one lowers it.
            double surplusDeficitAmount = DataExtractionClass.GetSurplusDeficitAmount(Session["UserId"].ToString());
            // Set when the loop meets the capital fund row, so the fallback insert below does not
            // add it a second time.
            bool capitalFundIncluded = false;
            //SqlConnection and Transaction Configuration
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            #endregion
            #region If Capital Fund Account doesn't Exists, then create a new account
            // The capital fund head is created outside the transaction, so it remains even if the
            // later steps roll back. It is inserted with IsSystem 0, so later balance-sheet runs
            // include it among the liability heads.
            if (!(DataExtractionClass.IsCapitalFundAccountExists()))
            {
                // Insert capital fund account head
                sqlCommandText = @"INSERT INTO AccountHeads(MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, Name, Address, ContactNumber, Remarks, IsActive, IsSystem) SELECT 2, 2, N'पुँजी कोष', '', '', '', 'Profit/Loss is added to this account at the time of fiscal year closing.', 1, 0;";
                // This command is built without a connection, and
                // DatabaseOperationClass.ExecuteNonQuery handles it on its own.
                using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText))
                {
                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                        return;
                    }
                }
            }
            #endregion
            // This new connection runs the transaction that holds all the opening inserts and the
            // closed-flag update.
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlTransaction sqlTransaction = sqlCon.BeginTransaction())
                {
                    #region Insert values into account heads opening table
                    // The AccountHeadId <> '' filter leaves out the surplus row, which has no head
                    // id. Its amount reaches the openings through surplusDeficitAmount instead.
                    sqlCommandText = @"SELECT * FROM TempBalanceSheet WHERE 
                                (MasterAccountHeadId='1' OR MasterAccountHeadId='2') AND 
                                AccountHeadId <> '' AND FiscalYearId=@FiscalYearId AND UserSessionId=@UserSessionId 
                            ORDER BY MasterAccountHeadId;";
                    using (SqlCommand sqlCommand = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                    {
                        //Pass parameter values
                        sqlCommand.Parameters.AddWithValue("@FiscalYearId", previousFiscalYearId);
                        sqlCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                        // The adapter runs on the already open connection inside the transaction.
                        using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                        {
                            using (DataTable dataTable = new DataTable())
                            {
                                sqlDataAdapter.Fill(dataTable);
                                // With no rows the loop is skipped, but the capital fund fallback
                                // and the closed flag still run.
                                totalQueries = dataTable.Rows.Count;
                                if (totalQueries > 0)
                                {
                                    for (int i = 0; i < totalQueries; i++)
                                    {
                                        balanceSheetPreviousYearAccountHeadId = dataTable.Rows[i]["AccountHeadId"].ToString();
                                        balanceSheetPreviousYearAccountHeadName = dataTable.Rows[i]["AccountHeadName"].ToString();
                                        balanceSheetPreviousYearDrCrId = dataTable.Rows[i]["DrCrId"].ToString();
                                        balanceSheetPreviousYearMasterAccountHeadId = dataTable.Rows[i]["MasterAccountHeadId"].ToString();
                                        balanceSheetPreviousYearMasterAccountName = dataTable.Rows[i]["MasterAccountName"].ToString();
                                        balanceSheetPreviousYearParentAccountHeadId = dataTable.Rows[i]["ParentAccountHeadId"].ToString();
                                        balanceSheetPreviousYearParentAccountName = dataTable.Rows[i]["ParentAccountName"].ToString();
                                        balanceSheetPreviousYearTotalAmount = Convert.ToDouble(dataTable.Rows[i]["TotalAmount"]);
                                        // The capital fund row is found by its literal head name,
                                        // not by id. A previous total of 200000 with a surplus of
                                        // 15000 opens at 215000, and with a deficit of -15000 it
                                        // opens at 185000.
                                        if (balanceSheetPreviousYearAccountHeadName == "पुँजी कोष")
                                        {
                                            balanceSheetCurrentYearOpeningBalance = balanceSheetPreviousYearTotalAmount + surplusDeficitAmount;
                                            capitalFundIncluded = true;
                                        }
                                        else
                                        {
                                            // Every other head opens the new year at its
                                            // temporary-table total, which is the non-zero side
                                            // amount.
                                            balanceSheetCurrentYearOpeningBalance = balanceSheetPreviousYearTotalAmount;
                                        }
                                        // The opening is stored as a positive side amount with its
                                        // DrCrId, not as a signed net.
                                        sqlCommandText = @"INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId, EntryDate) SELECT @FiscalYearId, @AccountHeadId, @OpeningBalance, @DrCrId, @EntryDate;";
                                        using (SqlCommand sqlCommand2 = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                                        {
                                            sqlCommand2.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                                            sqlCommand2.Parameters.AddWithValue("@AccountHeadId", balanceSheetPreviousYearAccountHeadId);
                                            sqlCommand2.Parameters.AddWithValue("@OpeningBalance", balanceSheetCurrentYearOpeningBalance);
                                            sqlCommand2.Parameters.AddWithValue("@DrCrId", balanceSheetPreviousYearDrCrId);
                                            sqlCommand2.Parameters.AddWithValue("@EntryDate", fiscalYearStartDate);
                                            try
                                            {
                                                // Each insert adds a row for the active year, and
                                                // nothing here removes existing openings for that
                                                // head.
                                                sqlCommand2.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                sqlTransaction.Rollback();
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                                return;
                                            }
                                        }
                                    }
                                }
                                // Used when the capital fund had no balance-sheet row. It opens
                                // the capital fund at the surplus alone on the credit side, and
                                // writes nothing when the amount is zero.
                                if (!capitalFundIncluded && surplusDeficitAmount != 0)
                                {
                                    // TOP 1 picks a single head when more than one shares the
                                    // capital fund name. If no such head exists, no row is
                                    // inserted and no error is raised.
                                    sqlCommandText = @"INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId, EntryDate) SELECT TOP 1 @FiscalYearId, AccountHeadId, @OpeningBalance, 2, @EntryDate FROM AccountHeads WHERE AccountHeadName=N'पुँजी कोष';";
                                    using (SqlCommand sqlCommandFund = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                                    {
                                        sqlCommandFund.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                                        sqlCommandFund.Parameters.AddWithValue("@OpeningBalance", surplusDeficitAmount);
                                        sqlCommandFund.Parameters.AddWithValue("@EntryDate", fiscalYearStartDate);
                                        try
                                        {
                                            sqlCommandFund.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            sqlTransaction.Rollback();
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        #region Update Fiscal Years
                        // Only the previous year is flagged closed. The active year's own state is
                        // not changed.
                        sqlCommandText = @"UPDATE FiscalYears SET IsClosed=1, FiscalYearCloseEntryDate=GETDATE(), FiscalYearCloseEntryByUserId=@FiscalYearCloseEntryByUserId 
                                    WHERE FiscalYearId=@FiscalYearId;";
                        using (SqlCommand sqlCommand2 = new SqlCommand(sqlCommandText, sqlCon, sqlTransaction))
                        {
                            //Pass parameter values
                            sqlCommand2.Parameters.AddWithValue("@FiscalYearCloseEntryByUserId", Session["UserId"].ToString());
                            // previousFiscalYearId is the year selected in the grid when closing
                            // started.
                            sqlCommand2.Parameters.AddWithValue("@FiscalYearId", previousFiscalYearId);
                            try
                            {
                                // The update must succeed for the commit to be reached, so a year
                                // is never flagged closed without its openings, or the reverse.
                                sqlCommand2.ExecuteNonQuery();
                            }
                            catch (SqlException ex)
                            {
                                sqlTransaction.Rollback();
                                MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                return;
                            }
                        }
                        #endregion
                        // The commit comes after every opening insert and the closed flag, so they
                        // become visible together. The explicit Close and Dispose are followed by
                        // the using blocks doing the same.
                        sqlTransaction.Commit();
                        sqlCon.Close();
                        sqlCon.Dispose();
                        // This confirmation is shown only after the commit.
                        MessageBoxClass.ShowInformationMessage("आ.व. हिसाब खाता बन्द गरीएको छ ।", false, "");
                        //Bind it refresh form
                        SqlDataSource1.SelectCommand = "SELECT * FROM [FiscalYears] ORDER BY IsActive DESC, FiscalYearRank DESC;";
                        // The grid is rebound with the same ordering as after the store closing,
                        // so the closed year shows its new flag.
                        Store1.DataBind();
                        // Both closing buttons are disabled after either closing finishes.
                        FiscalClosingButton.Disabled = true;
                        StoreClosingButton.Disabled = true;
                    }
                    #endregion
                }
            }
        }
        #endregion
        #endregion
    }
}
