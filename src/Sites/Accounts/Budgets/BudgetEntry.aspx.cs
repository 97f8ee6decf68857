/*
 * Stages the budgets of every active account head under a chosen budget master head into a
 * per-user working table, shows them in a grid, and writes them back to Budgets for the current
 * fiscal year. ListButton_Click finds each head, looks up its existing Budgets row, and stages one
 * TempBudgets row that carries the current amount and an IsNewRecord flag. Save is called from the
 * client as a direct method. It reads the staged rows and, inside one transaction, inserts or
 * updates Budgets for each one, then empties the staging set. TempBudgets rows are keyed by the
 * logged-in user id from session, and the grid, the staging insert and Save all filter on that
 * key. Save stores whatever TempBudgets holds at that moment, so a grid edit is only saved once it
 * has been written into TempBudgets.
 */
using System;
using System.Configuration;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using System.Data;

namespace IxtaBex.Sites.Accounts.Budgets
{
    public partial class BudgetEntry : IxtaBex.ApplicationLogic.BasePageClass
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The user id is kept in a hidden field so that the first-load clearing of the
                // staging table can use it. Because the key is the user id, two open pages for the
                // same user share one staging set.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Clear Temp Table
                DatabaseOperationClass.ClearTempTable(
                    "TempBudgets", LoggedUserIdHiddenField.Value.ToString());
            } // End of if
        } // End of Page_Load

        /// <summary>
        /// Rebuilds this user's staging set from scratch for the selected master head. It does one
        /// Budgets lookup and one insert per head, so 20 heads cost 1 + 20 + 20 database calls.
        /// </summary>
        protected void ListButton_Click(
            object sender, Ext.Net.DirectEventArgs e)
        {
            // The check reads the combo's text, while the head query below binds
            // SelectedItem.Value.
            if (BudgetMasterAccountHeadComboBox.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage(
                    "कृपया बजेटतर्फको प्रकार छान्नुहोस् ।");
                return;
            } // End of if

            // Clear Temp Table
            DatabaseOperationClass.ClearTempTable(
                "TempBudgets", Session["UserId"].ToString());

            // isNewRecord tells whether Budgets already holds a row for this head in the current
            // fiscal year. Save later uses it to choose between INSERT and UPDATE.
            bool isNewRecord, forceBudget;
            string strSQL, accountHeadId, accountHeadName, 
                masterAccountHeadId, reportSN, parentAccountHeadName, 
                parentHeadReportSN, budgetAmount;

            // The fiscal year is not picked on this page; it is always the current one. Save reads
            // it again, so listing and saving must both see the same current year.
            int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            // The parent name and the two report serial columns are only copied into staging.
            // There they drive the grid's ORDER BY.
            strSQL = @"SELECT AccountHeadId, AccountHeadName, MasterAccountHeadId, ParentAccountHeadName, 
                        ParentHeadReportSN, ReportSN 
                        FROM AccountHeadView  
                        WHERE BudgetMasterAccountHeadId=@BudgetMasterAccountHeadId AND IsActive=1;";
            using (SqlCommand cmd = new SqlCommand(strSQL))
            {
                cmd.Parameters.AddWithValue("@BudgetMasterAccountHeadId",
                    BudgetMasterAccountHeadComboBox.SelectedItem.Value);

                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // An empty result shows a warning and returns before the grid is rebound. The
                    // staging set has already been cleared above, so nothing is left staged.
                    if (dataTable.Rows.Count > 0)
                    {
                        for(int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            // Convert.ToString turns DBNull into an empty string, so null view
                            // columns are staged as empty text instead of throwing.
                            accountHeadId = Convert.ToString(dataTable.Rows[i]["AccountHeadId"]);
                            accountHeadName = Convert.ToString(dataTable.Rows[i]["AccountHeadName"]);
                            masterAccountHeadId = Convert.ToString(dataTable.Rows[i]["MasterAccountHeadId"]);
                            parentAccountHeadName = Convert.ToString(dataTable.Rows[i]["ParentAccountHeadName"]);
                            parentHeadReportSN = Convert.ToString(dataTable.Rows[i]["ParentHeadReportSN"]);
                            reportSN = Convert.ToString(dataTable.Rows[i]["ReportSN"]);

                            strSQL = @"SELECT * FROM Budgets 
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                            using (SqlCommand cmdBudget = new SqlCommand(strSQL))
                            {
                                cmdBudget.Parameters.AddWithValue("FiscalYearId", fiscalYearId);
                                cmdBudget.Parameters.AddWithValue("AccountHeadId", accountHeadId);

                                using (DataTable dtBudget =
                                    DatabaseOperationClass.GetDataTable(cmdBudget))
                                {
                                    // Only the first matching Budgets row is read. Any further
                                    // rows for the same year and head are ignored.
                                    if (dtBudget.Rows.Count > 0)
                                    {
                                        // The amount is kept in its string form and passed to the
                                        // staging insert as a string parameter.
                                        budgetAmount = dtBudget.Rows[0]["BudgetAmount"].ToString();
                                        forceBudget = Convert.ToBoolean(dtBudget.Rows[0]["ForceBudget"]);
                                        isNewRecord = false;
                                    } // End of if
                                    else
                                    {
                                        // A head with no budget yet is staged as amount "0",
                                        // ForceBudget true and IsNewRecord true, so Save will
                                        // INSERT it. A head that already has a budget of 5000 is
                                        // staged as "5000" with its stored ForceBudget and
                                        // IsNewRecord false, so Save will UPDATE it.
                                        budgetAmount = "0";
                                        forceBudget = true;
                                        isNewRecord = true;
                                    } // End of else
                                } // End of using

                                // INSERT with a SELECT of parameters only adds exactly one row per
                                // head.
                                strSQL = @"INSERT INTO TempBudgets(UserSessionId, AccountHeadId, AccountHeadName, BudgetAmount, 
                                                ForceBudget, IsNewRecord, MasterAccountHeadId, ParentAccountHeadName, 
                                                ParentHeadReportSN, ReportSN) 
                                            SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, @BudgetAmount, 
                                                @ForceBudget, @IsNewRecord, @MasterAccountHeadId, @ParentAccountHeadName, 
                                                @ParentHeadReportSN, @ReportSN;";
                                using (SqlCommand oCmd = new SqlCommand(strSQL))
                                {
                                    // The staging key is the session user id. It is the same value
                                    // the grid query and the staging-table clear use.
                                    oCmd.Parameters.AddWithValue("@UserSessionId", 
                                        Session["UserId"].ToString());
                                    oCmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                    oCmd.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                    oCmd.Parameters.AddWithValue("@BudgetAmount", budgetAmount);
                                    oCmd.Parameters.AddWithValue("@ForceBudget", forceBudget);
                                    oCmd.Parameters.AddWithValue("@IsNewRecord", isNewRecord);
                                    oCmd.Parameters.AddWithValue("@MasterAccountHeadId", masterAccountHeadId);
                                    oCmd.Parameters.AddWithValue("@ParentAccountHeadName", parentAccountHeadName);
                                    oCmd.Parameters.AddWithValue("@ParentHeadReportSN", parentHeadReportSN);
                                    oCmd.Parameters.AddWithValue("@ReportSN", reportSN);
                                    try
                                    {
                                        DatabaseOperationClass.ExecuteNonQuery(oCmd);
                                    } // End of try
                                    catch (SqlException ex)
                                    {
                                        // A failed insert stops the loop. Rows staged before it
                                        // stay in TempBudgets, the grid is not rebound, and the
                                        // Save button keeps its previous state.
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);
                                        return;
                                    } // End of catch
                                } // End of using
                            } // End of using
                        } // End of for
                    } // End of if
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(
                            "माफ गर्नुहोला, यस मुख्य लेखा शिर्षक अन्तरगत कुनै लेखा शिर्षक भेटिएन ।");
                        return;
                    } // End of else
                } // End of using
            } // End of using

            // Populate the Grid
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("UserSessionId",
                Session["UserId"].ToString());
            // Sorting by master head, then by parent serial and parent name, then by ReportSN
            // keeps each parent's child heads together in report order.
            SqlDataSource1.SelectCommand = "SELECT * FROM TempBudgets WHERE UserSessionId=@UserSessionId ORDER BY MasterAccountHeadId, ParentHeadReportSN, ParentAccountHeadName, ReportSN;";
            BudgetStore.DataBind();
            // Saving is enabled only after a full listing has been staged and bound.
            SaveButton.Disabled = false;
        } // End of ListButton_Click

        /// <summary>
        /// Invoked from the client through Ext.NET. Reading the staged rows and all Budgets writes
        /// share one connection and one transaction, so the save is all-or-nothing.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            string strSQL;
            string accountHeadId, budgetAmount;
            bool forceBudget, isNewRecord;
            int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            // Save opens its own connection instead of using the DatabaseOperationClass helpers,
            // because every command has to be enlisted in oTran.
            string connectionString = ConfigurationManager
                .ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection oCon = new SqlConnection(connectionString))
            {
                oCon.Open();
                using (SqlTransaction oTran = oCon.BeginTransaction())
                {
                    // Insert into Proper Tables 
                    strSQL = "SELECT * FROM TempBudgets WHERE UserSessionId=@UserSessionId;";
                    using (SqlCommand cmd = new SqlCommand(strSQL, oCon, oTran))
                    {
                        cmd.Parameters.AddWithValue("@UserSessionId",
                            Session["UserId"].ToString());
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable tblBudget = new DataTable())
                            {
                                // The adapter is given a connection that is already open, so Fill
                                // leaves it open for the writes that follow.
                                da.Fill(tblBudget);
                                if (tblBudget.Rows.Count > 0)
                                {
                                    for (int i = 0; i < tblBudget.Rows.Count; i++)
                                    {
                                        accountHeadId = Convert.ToString(tblBudget.Rows[i]["AccountHeadId"]);
                                        budgetAmount = Convert.ToString(tblBudget.Rows[i]["BudgetAmount"]);
                                        forceBudget = Convert.ToBoolean(tblBudget.Rows[i]["ForceBudget"]);
                                        isNewRecord = Convert.ToBoolean(tblBudget.Rows[i]["IsNewRecord"]);

                                        // An amount cleared in the grid is staged as an empty
                                        // string, and that is stored as 0.
                                        if (budgetAmount == "")
                                        {
                                            budgetAmount = "0";
                                        } // End of if

                                        if (isNewRecord) // INSERT
                                        {
                                            strSQL = @"INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount, ForceBudget, EntryByUserId)
                                                SELECT @FiscalYearId, @AccountHeadId, @BudgetAmount, @ForceBudget, @EntryByUserId;";
                                        } // End of if
                                        else // UPDATE
                                        {
                                            strSQL = @"UPDATE Budgets SET BudgetAmount=@BudgetAmount, ForceBudget=@ForceBudget,
                                                        EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                                                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                                        } // End of else

                                        using (SqlCommand oCmd = new SqlCommand(strSQL, oCon, oTran))
                                        {
                                            // SqlClient binds parameters by name, so adding them
                                            // in a different order for UPDATE does not matter.
                                            if (isNewRecord) // INSERT
                                            {
                                                oCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                oCmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                oCmd.Parameters.AddWithValue("@BudgetAmount", budgetAmount);
                                                oCmd.Parameters.AddWithValue("@ForceBudget", forceBudget);
                                            } // End of if
                                            else
                                            {
                                                oCmd.Parameters.AddWithValue("@BudgetAmount", budgetAmount);
                                                oCmd.Parameters.AddWithValue("@ForceBudget", forceBudget);
                                                oCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                oCmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                            } // End of else   

                                            // Both statements record the saving user. Only the
                                            // UPDATE also stamps EntryDate with the server time.
                                            oCmd.Parameters.AddWithValue("@EntryByUserId",
                                                Session["UserId"].ToString());
                                            try
                                            {
                                                oCmd.ExecuteNonQuery();
                                            } // End of try
                                            catch (SqlException ex)
                                            {
                                                // One failing row rolls back every Budgets write
                                                // made so far in this save. The staging rows stay in
                                                // place, so the user can correct them and save
                                                // again.
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);
                                                oTran.Rollback();
                                                return;
                                            } // End of catch
                                        } // End of using
                                    } // End of for
                                } // End of if
                                else
                                {
                                    // With nothing staged, the method warns and returns without
                                    // committing, so Budgets is left untouched.
                                    MessageBoxClass.ShowWarningMessage(
                                        "माफ गर्नुहोला, कुनै जानकारी भेटिएन ।");
                                    oCon.Close();
                                    return;
                                } // End of else
                            } // End of using
                        } // End of using   

                        // Commit happens only after every staged row has been written without an
                        // SqlException.
                        oTran.Commit();
                        oCon.Close();
                        oCon.Dispose();

                        // Display Success Message
                        MessageBoxClass.ShowInformationMessage(
                            "बजेट दाखिला भएको छ ।");

                        // Clear Temp Table
                        DatabaseOperationClass.ClearTempTable(
                            "TempBudgets", Session["UserId"].ToString());

                        // Populate the Grid
                        SqlDataSource1.SelectParameters.Clear();
                        SqlDataSource1.SelectParameters.Add("UserSessionId",
                            Session["UserId"].ToString());
                        SqlDataSource1.SelectCommand = "SELECT * FROM TempBudgets WHERE UserSessionId=@UserSessionId;";
                        BudgetStore.DataBind();
                        // After the commit, the staging set is cleared and the grid is rebound to
                        // it, and saving stays disabled until ListButton_Click stages a new set.
                        SaveButton.Disabled = true;
                    } // End of using   
                } // End of using
            } // End of using   
        } // End of Save() 
    } // End of BudgetEntry Class
} // End of Namespace
