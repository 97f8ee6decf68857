/*
 * Moves part of one account head's budget to another head within a fiscal year and logs the move.
 * The selections cascade. Picking a fiscal year loads the heads that have a budget in that year
 * into the From list. Picking a From head loads the To list without that head and shows the From
 * amount. Picking a To head shows its amount. Save is the client-callable entry point, and it runs
 * SaveButton_Click. That method validates the inputs, re-reads the From head's budget, and then in
 * one transaction inserts a BudgetTransferRecords row and moves the amount between the two Budgets
 * rows. Every amount lookup goes through GetBudgetAmount, which filters by the fiscal year
 * currently selected in FiscalYearComboBox.
 */
using System;
using System.Configuration;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;

namespace IxtaBex.Sites.Accounts.Budgets
{
    public partial class BudgetTransfer : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                #region Fiscal Year

                // Lists the years that are active or whose store is not closed, with active years
                // first.
                FiscalYearSqlDataSource.SelectCommand =
                    @"SELECT * FROM FiscalYears 
                                                            WHERE IsActive = 1 OR IsStoreClosed = 0
                                                        ORDER BY IsActive DESC;";
                FiscalYearStore.DataBind();
                #endregion
            } // End of if
        } // End of Page_Load()

        /// <summary>
        /// Takes no event arguments because it is called directly by Save rather than wired as a
        /// handler.
        /// </summary>
        protected void SaveButton_Click()
        {
            string strSQL;
            string connectionString = ConfigurationManager
                .ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // The checks run in order, and each one stops at the first empty input. The extra
            // arguments on the later warnings name the field concerned.
            if (FiscalYearComboBox.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            } // End of if

            if (AccountHeadFromComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया लेखा शिर्षक छान्नुहोस् ।",
                    false, "AccountHeadFromComboBox");
                return;
            } // End of if

            if (AccountHeadToComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया लेखा शिर्षक छान्नुहोस् ।",
                    false, "AccountHeadToComboBox");
                return;
            } // End of if

            if (AmountField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् ।",
                    false, "AmountField");
                return;
            } // End of if

            double transferAmount = Convert.ToDouble(AmountField.Text);
            // The allocation is read again from the database at save time, not taken from the
            // hidden field filled on selection, so the check uses the current stored value.
            double allocatedAmount = GetBudgetAmount(AccountHeadFromComboBox.SelectedItem.Value);

            // The accepted range is 0 to allocatedAmount inclusive. With an allocation of 10000,
            // both 0 and 10000 pass and 10000.01 is rejected. If GetBudgetAmount returned 0 after
            // an error, any positive amount is rejected.
            if (transferAmount < 0 || transferAmount > allocatedAmount)
            {
                MessageBoxClass.ShowWarningMessage(
                    "कृपया रकमान्तर गर्ने रकम विनियोजीत रकम भन्दा कम हाल्नुहोस् ।",
                    false, "AmountField");
                return;
            } // End of if

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                using (SqlTransaction tran = con.BeginTransaction())
                {
                    // The transfer record is written first, then both budgets are adjusted, all
                    // under tran, so a failure at any step leaves no partial transfer.
                    strSQL = @"INSERT INTO BudgetTransferRecords(FiscalYearId, BudgetTransferFromAccountHeadId, 
                                BudgetTransferToAccountHeadId, Amount, EntryByUserId)
                            SELECT @FiscalYearId, @BudgetTransferFromAccountHeadId, 
                                @BudgetTransferToAccountHeadId, @Amount, @EntryByUserId;";
                    using (SqlCommand oCmd = new SqlCommand(strSQL, con, tran))
                    {
                        oCmd.Parameters.AddWithValue("@FiscalYearId", 
                            FiscalYearComboBox.SelectedItem.Value);
                        oCmd.Parameters.AddWithValue("@BudgetTransferFromAccountHeadId", 
                            AccountHeadFromComboBox.SelectedItem.Value);
                        oCmd.Parameters.AddWithValue("@BudgetTransferToAccountHeadId", 
                            AccountHeadToComboBox.SelectedItem.Value);
                        oCmd.Parameters.AddWithValue("@Amount", transferAmount);
                        oCmd.Parameters.AddWithValue("@EntryByUserId",
                            Session["UserId"].ToString());
                        try
                        {
                            oCmd.ExecuteNonQuery();

                            // Update the Budget from & Budget To
                            strSQL = @"UPDATE Budgets SET BudgetAmount=BudgetAmount - @BudgetAmount 
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@FromAccountHeadId;
                                    UPDATE Budgets SET BudgetAmount=BudgetAmount + @BudgetAmount 
                                        WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@ToAccountHeadId;";
                            // One @BudgetAmount feeds both statements. Moving 2500 from a head
                            // holding 10000 to one holding 4000 leaves 7500 and 6500.
                            using (SqlCommand cmd = new SqlCommand(strSQL, con, tran))
                            {
                                cmd.Parameters.AddWithValue("@FiscalYearId", 
                                    FiscalYearComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@BudgetAmount", transferAmount);
                                cmd.Parameters.AddWithValue("@FromAccountHeadId", 
                                    AccountHeadFromComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@ToAccountHeadId", 
                                    AccountHeadToComboBox.SelectedItem.Value);
                                try
                                {
                                    cmd.ExecuteNonQuery();
                                } // End of try
                                catch (SqlException ex)
                                {
                                    // This rollback undoes the already inserted transfer record
                                    // too. Returning here means the outer catch never sees this
                                    // exception.
                                    tran.Rollback();
                                    IxtaBex.ApplicationLogic.Utility.MessageBoxClass
                                        .ShowErrorMessage(ex.Message, false, "NP");
                                    return;
                                } // End of catch 
                            } // End of using

                            // Commit happens only after the record insert and both updates have
                            // succeeded.
                            tran.Commit();
                            con.Close();
                            con.Dispose();

                            MessageBoxClass.ShowInformationMessage(
                                "बजेट रकमान्तर गरीएको छ ।");

                            // The form is reset only after a committed transfer, so the entered
                            // values stay on screen after a failure.
                            AddModifyFormPanel.Reset();
                        } // End of try
                        catch (SqlException ex)
                        {
                            // Reached when the transfer record insert fails. The rollback leaves
                            // Budgets unchanged.
                            tran.Rollback();
                            IxtaBex.ApplicationLogic.Utility.MessageBoxClass
                                .ShowErrorMessage(ex.Message, false, "NP");
                            return;
                        } // End of catch
                    } // End of using
                } // End of using
            } // End of using
        } // End of SaveButton_Click

        /// <summary>
        /// Restricts the To list to active heads of the same year other than the From head, so a
        /// head cannot be chosen as its own target from the list.
        /// </summary>
        protected void AccountHeadFromComboBox_Select(
            object sender, Ext.Net.DirectEventArgs e)
        {
            // Fill Account Head To
            AccountHeadsToSqlDataSource.SelectParameters.Clear();
            AccountHeadsToSqlDataSource.SelectParameters.Add("FiscalYearId",
                FiscalYearComboBox.SelectedItem.Value);
            AccountHeadsToSqlDataSource.SelectParameters.Add("AccountHeadId",
                AccountHeadFromComboBox.SelectedItem.Value);
            AccountHeadsToSqlDataSource.SelectCommand =
                @"SELECT AccountHeadId, AccountHeadName 
                                                                                FROM BudgetView
                                                                                WHERE FiscalYearId=@FiscalYearId AND IsActive=1 AND 
                                                                            AccountHeadId<>@AccountHeadId;";
            AccountHeadToStore.DataBind();

            // The raw amount goes to the hidden field and a formatted one to the display. For
            // example, 1234567.891 shows as "1,234,567.89", and 0 shows as "0".
            double budgetAmount = GetBudgetAmount(AccountHeadFromComboBox.SelectedItem.Value);

            // Display Budget Amount for Account Head From
            AccountHeadFromAmountHiddenField.Value = budgetAmount;
            AccountHeadFromAmountField.Text = budgetAmount.ToString("#,##0.##");

        } // End of AccountHeadFromComboBox_Select

        protected void AccountHeadToComboBox_Select(
            object sender, Ext.Net.DirectEventArgs e)
        {
            double budgetAmount = GetBudgetAmount(AccountHeadToComboBox.SelectedItem.Value);

            // Display Budget Amount for Account Head To
            AccountHeadToAmountHiddenField.Value = budgetAmount;
            AccountHeadToAmountField.Text = budgetAmount.ToString("#,##0.##");
        } // End of AccountHeadToComboBox_Select

        /// <summary>
        /// Earlier head selections and amounts belong to the previous year, so they are cleared
        /// before the From list is reloaded for the new year.
        /// </summary>
        protected void FiscalYearComboBox_Select(
            object sender, Ext.Net.DirectEventArgs e)
        {
            AccountHeadFromComboBox.Text = "";
            AccountHeadToComboBox.Text = "";
            AccountHeadFromAmountField.Clear();
            AccountHeadToAmountField.Clear();

            AccountHeadsFromSqlDataSource.SelectParameters.Clear();
            AccountHeadsFromSqlDataSource.SelectParameters.Add("FiscalYearId",
                FiscalYearComboBox.SelectedItem.Value);
            AccountHeadsFromSqlDataSource.SelectCommand =
                @"SELECT AccountHeadId, AccountHeadName 
                                                                                FROM BudgetView
                                                                                WHERE FiscalYearId=@FiscalYearId AND IsActive=1;";
                AccountHeadFromStore.DataBind();
        } // End of FiscalYearComboBox_Select

        /// <summary>
        /// Client-callable wrapper, so the same validation and transaction path runs however the
        /// save is triggered.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        } // End of Save()

        #region "Misc Function"

        /// <summary>
        /// Reads one head's budget from BudgetView for the fiscal year selected in the combo, not
        /// for a year passed in. An SqlException is shown to the user and reported as 0, which
        /// callers cannot tell apart from a real zero budget.
        /// </summary>
        private double GetBudgetAmount(string accountHeadId)
        {
            double budgetAmount;

            string strSQL = @"SELECT BudgetAmount FROM BudgetView 
                                WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
            using (SqlCommand cmd = new SqlCommand(strSQL))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", 
                    FiscalYearComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                try
                {
                    budgetAmount = Convert.ToDouble(
                        DatabaseOperationClass.GetScalarValue(cmd));
                    return budgetAmount;
                } // End of try
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return 0;
                } // End of catch
            } // End of using
        } // End of GetBudgetAmount()
        #endregion
    } // End of BudgetTransfer Class
} // End of Namespace
