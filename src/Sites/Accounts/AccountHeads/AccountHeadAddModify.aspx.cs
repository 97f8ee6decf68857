/*
 * Adds a new account head or edits an existing one through an Ext.Net form. On the first request,
 * Page_Load sets labels in Nepali or English from Session["LANG"] and chooses the matching client
 * validator for the buttons. It then prepares a blank add form, or calls LoadAccountHeadDetails
 * when the query string asks for the edit form. AddNewButton_Click inserts an AccountHeads row and
 * its AccountHeadsOB opening-balance row in one transaction, and SaveButton_Click updates both the
 * same way. The combo box select handlers reshape the form between these steps, while
 * Session["UserId"] and the SelectedId hidden value carry the user and the record across requests.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ext.Net;

using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using IxtaBex;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts.AccountHeads
{
    public partial class AccountHeadAddModify : BasePageClass
    {
        /// <summary>
        /// Setup runs in two layers: icon registration on every full request, then language, hidden
        /// fields and add or edit mode only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region  Setting Up Page Icon
            // Ext.Net DirectEvent callbacks arrive as ajax requests, so the icon is registered
            // only when the whole page is rendered.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Application);
            }
            #endregion

            #region Page Loading For The First Time Only
            // Postbacks and DirectEvents skip this block, so labels, button scripts and the loaded
            // record stay as set here.
            if (!IsPostBack)
            {
                // Any other LANG value takes the English branch, including a missing session
                // entry, which Convert.ToString turns into an empty string.
                if (Convert.ToString(Session["LANG"]) == "NP")
                {
                    LoadLangNP();
                    // The Before script runs in the browser before the DirectEvent posts, and a
                    // false return from addRecord stops the server call. Save and AddNew share one
                    // validator, and the two languages differ only in the function name.
                    SaveButton.DirectEvents.Click.Before = "return(addRecord(#{AddModifyFormPanel}));";
                    AddNewButton.DirectEvents.Click.Before = "return(addRecord(#{AddModifyFormPanel}));";
                }
                else
                {
                    LoadLangEN();
                    SaveButton.DirectEvents.Click.Before = "return(addRecordEN(#{AddModifyFormPanel}));";
                    AddNewButton.DirectEvents.Click.Before = "return(addRecordEN(#{AddModifyFormPanel}));";
                }

                // Calling ToString on a missing UserId session value throws, so the page needs a
                // logged-in session.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                
                #region selectedId
                // Only the exact, case-sensitive value "EditForm" selects edit mode. Any other
                // value, or none, gives the add form.
                string _formType = Request["formType"];
                if (_formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, which finds no row later
                    // and shows the not-found message. A non-numeric value throws FormatException.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    IsActiveCheckBox.Hidden = false;
                    // Must follow the SelectedId assignment, because LoadAccountHeadDetails reads
                    // the id from that hidden field.
                    LoadAccountHeadDetails();
                }
                else
                {
                    // Button visibility decides which handler can run. The add form shows only
                    // AddNew, and the edit form hides AddNew and Reset.
                    SaveButton.Hidden = true;
                    MasterAccountHeadComboBox.Focus();
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Inserts the head and then its opening-balance row on one connection and one transaction,
        /// so both rows are committed together or neither is.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            DateTime serverDate = DataExtractionClass.GetServerDate();
            string fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId().ToString();
            // The opening-balance row is dated with the start date of the current fiscal year,
            // taken as a string, not with the server date.
            string transEntryDate = DataExtractionClass.GetFiscalYearStartDateBS(fiscalYearId);

            string accountHeadId;
            string sql = string.Empty;
            
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                // Both commands below are created with this transaction. A rollback in either
                // catch therefore undoes the head insert as well as the balance insert.
                conn.Open();
                // Start a local transaction
                SqlTransaction transaction = conn.BeginTransaction();
                

                #region AccountHeads
                // The trailing SELECT SCOPE_IDENTITY() returns the identity value generated by
                // this INSERT in the same scope, and ExecuteScalar reads it as the new
                // AccountHeadId.
                sql = @"INSERT INTO AccountHeads(MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, 
                                Name, Address, ContactNumber, Remarks, TariffSettingsId, AccountType, PayrollParticularsId, 
                                AllowDepreciation, DepreciationRate, BudgetMasterAccountHeadId, ReportSN, 
                                AccountHeadNameEnglish, ShowInMonthlyPratibedan, EntryByUserId) 
                            SELECT @MasterAccountHeadId, @ParentAccountHeadId, @AccountHeadName, 
                                @Name, @Address, @ContactNumber, @Remarks, @TariffSettingsId, @AccountType, @PayrollParticularsId,
                                @AllowDepreciation, @DepreciationRate, @BudgetMasterAccountHeadId, @ReportSN, 
                                @AccountHeadNameEnglish, @ShowInMonthlyPratibedan, @EntryByUserId; 
                            SELECT SCOPE_IDENTITY();";
                using (SqlCommand cmd = new SqlCommand(sql, conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@MasterAccountHeadId", MasterAccountHeadComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@ParentAccountHeadId", ParentAccountHeadComboBox.SelectedItem.Value);
                    // Text fields are trimmed and passed through FormProcessingClass helpers
                    // before storage. The contact number is only trimmed.
                    cmd.Parameters.AddWithValue("@AccountHeadName", FormProcessingClass.UpperCaseWords(AccountHeadNameTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@Name", FormProcessingClass.UpperCaseWords(ContactNameTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@Address", FormProcessingClass.UpperCaseWords(AddressTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@Remarks", FormProcessingClass.UpperCaseFirstWord(RemarksTextArea.Text.Trim()));
                    // The test is on the displayed text. An empty text means nothing is chosen,
                    // and DBNull.Value stores SQL NULL in the column.
                    if (TariffNameComboBox.SelectedItem.Text == "")
                        cmd.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@TariffSettingsId", TariffNameComboBox.SelectedItem.Value);

                    if (PayrollParticularsComboBox.SelectedItem.Text == "")
                        cmd.Parameters.AddWithValue("@PayrollParticularsId", DBNull.Value);
                    else
                        cmd.Parameters.AddWithValue("@PayrollParticularsId", PayrollParticularsComboBox.SelectedItem.Value);

                    // Only master head "1" stores the depreciation inputs. Every other master head
                    // stores 0 for both, matching the depreciation container that
                    // MasterAccountHeadComboBox_Select shows only for "1".
                    if (MasterAccountHeadComboBox.SelectedItem.Value == "1")
                    {
                        cmd.Parameters.AddWithValue("@AllowDepreciation", AllowDepreciationCheckBox.Value);
                        cmd.Parameters.AddWithValue("@DepreciationRate", DepreciationRateField.Text);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@AllowDepreciation", 0);
                        cmd.Parameters.AddWithValue("@DepreciationRate", 0);
                    }
                    cmd.Parameters.AddWithValue("@BudgetMasterAccountHeadId", BudgetMasterAccountHeadComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@AccountType", AccountTypeComboBox.SelectedItem.Value);
                    // A blank report serial number is stored as the fixed value 9999999 rather
                    // than as NULL.
                    if (ReportSNField.Text.Trim() == "")
                        cmd.Parameters.AddWithValue("@ReportSN", "9999999");
                    else
                        cmd.Parameters.AddWithValue("@ReportSN", ReportSNField.Text.Trim());
                    cmd.Parameters.AddWithValue("@AccountHeadNameEnglish", FormProcessingClass.UpperCaseWords(AccountHeadNameEnglishTextField.Text));
                    cmd.Parameters.AddWithValue("@ShowInMonthlyPratibedan", MonthlyPratibedanComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    try
                    {
                        // SCOPE_IDENTITY returns a numeric value, so ToString gives the plain id
                        // text passed to the second insert. For example, a new id of 42 becomes
                        // "42".
                        accountHeadId = cmd.ExecuteScalar().ToString();

                        #region AccountHeadsOB
                        // Writes one AccountHeadsOB row for the current fiscal year, linked to the
                        // new head through accountHeadId.
                        sql = @"INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId, EntryDate) SELECT @FiscalYearId, @AccountHeadId, @OpeningBalance, @DrCrId, @EntryDate;";
                        using (SqlCommand cmd2 = new SqlCommand(sql, conn, transaction))
                        {
                            cmd2.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                            cmd2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                            cmd2.Parameters.AddWithValue("@OpeningBalance", OpeningBalanceField.Text);
                            // DrCrId depends only on the master head. For example, master "3"
                            // gives 1 and master "4" gives 2.
                            if (MasterAccountHeadComboBox.SelectedItem.Value == "1" || MasterAccountHeadComboBox.SelectedItem.Value == "3")
                                cmd2.Parameters.AddWithValue("@DrCrId", 1);
                            else
                                cmd2.Parameters.AddWithValue("@DrCrId", 2);

                            cmd2.Parameters.AddWithValue("@EntryDate", transEntryDate);
                            // A failure here rolls back the whole transaction, so no AccountHeads
                            // row is left without its balance row.
                            try
                            {
                                cmd2.ExecuteNonQuery();
                            }
                            catch (SqlException ex)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                transaction.Rollback();
                                return;
                            }
                        }
                        #endregion

                        // Commit comes only after both statements succeed, and the form is reset
                        // only on success so entered values stay visible after an error.
                        transaction.Commit();
                        conn.Close();
                        conn.Dispose();
                        MessageBoxClass.ShowInformationMessage("नयाँ लेखा शिर्षक बनाईएको छ !", false, "");
                        AddModifyFormPanel.Reset();
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        transaction.Rollback();
                        return;
                    }

                    

               }
            }
               #endregion
        }

        /// <summary>
        /// Updates the head selected in Page_Load and, when the opening balance field is enabled,
        /// its AccountHeadsOB rows, inside one transaction.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string sql = string.Empty;

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Start a local transaction
                SqlTransaction transaction = conn.BeginTransaction();

                #region AccountHeads
                // An empty mapping selection picks the UPDATE without TariffSettingsId and
                // PayrollParticularsId, which leaves those columns unchanged. A chosen mapping
                // rewrites both columns, each with the selected id or NULL.
                if (AccountMappingComboBox.SelectedItem.Text == "")
                {
                    sql = @"UPDATE AccountHeads SET MasterAccountHeadId=@MasterAccountHeadId, 
                                ParentAccountHeadId=@ParentAccountHeadId, 
                                AccountHeadName=@AccountHeadName, Name=@Name, Address=@Address, 
                                ContactNumber=@ContactNumber, Remarks=@Remarks, IsActive=@IsActive, 
                                AccountType=@AccountType, AllowDepreciation=@AllowDepreciation, 
                                DepreciationRate=@DepreciationRate, BudgetMasterAccountHeadId=@BudgetMasterAccountHeadId,
                                ReportSN=@ReportSN, AccountHeadNameEnglish=@AccountHeadNameEnglish,
                                ShowInMonthlyPratibedan=@ShowInMonthlyPratibedan, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId     
                            WHERE AccountHeadId=@AccountHeadId;";
                }
                else
                {
                    sql = @"UPDATE AccountHeads SET MasterAccountHeadId=@MasterAccountHeadId, 
                                ParentAccountHeadId=@ParentAccountHeadId, 
                                AccountHeadName=@AccountHeadName, Name=@Name, Address=@Address, 
                                ContactNumber=@ContactNumber, Remarks=@Remarks, IsActive=@IsActive, 
                                TariffSettingsId=@TariffSettingsId, AccountType=@AccountType, 
                                PayrollParticularsId=@PayrollParticularsId, AllowDepreciation=@AllowDepreciation, 
                                DepreciationRate=@DepreciationRate, BudgetMasterAccountHeadId=@BudgetMasterAccountHeadId,
                                ReportSN=@ReportSN, AccountHeadNameEnglish=@AccountHeadNameEnglish,
                                ShowInMonthlyPratibedan=@ShowInMonthlyPratibedan, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId      
                            WHERE AccountHeadId=@AccountHeadId;";
                }
                // The command is built from whichever statement was chosen above, so the
                // parameters added below must cover every placeholder in that statement.
                using (SqlCommand cmd = new SqlCommand(sql, conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@MasterAccountHeadId", MasterAccountHeadComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@ParentAccountHeadId", ParentAccountHeadComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@AccountHeadName", FormProcessingClass.UpperCaseWords(AccountHeadNameTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@Name", FormProcessingClass.UpperCaseWords(ContactNameTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@Address", FormProcessingClass.UpperCaseWords(AddressTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@Remarks", FormProcessingClass.UpperCaseFirstWord(RemarksTextArea.Text.Trim()));
                    cmd.Parameters.AddWithValue("@IsActive", IsActiveCheckBox.Value);
                    // This condition must match the one at the statement choice, because only the
                    // second UPDATE refers to these two parameters.
                    if (AccountMappingComboBox.SelectedItem.Text != "")
                    {
                        if (TariffNameComboBox.SelectedItem.Text == "")
                            cmd.Parameters.AddWithValue("@TariffSettingsId", DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@TariffSettingsId", TariffNameComboBox.SelectedItem.Value);

                        if (PayrollParticularsComboBox.SelectedItem.Text == "")
                            cmd.Parameters.AddWithValue("@PayrollParticularsId", DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@PayrollParticularsId", PayrollParticularsComboBox.SelectedItem.Value);
                    }
                    if (MasterAccountHeadComboBox.SelectedItem.Value == "1")
                    {
                        cmd.Parameters.AddWithValue("@AllowDepreciation", AllowDepreciationCheckBox.Value);
                        cmd.Parameters.AddWithValue("@DepreciationRate", DepreciationRateField.Text);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@AllowDepreciation", 0);
                        cmd.Parameters.AddWithValue("@DepreciationRate", 0);
                    }
                    cmd.Parameters.AddWithValue("@BudgetMasterAccountHeadId", BudgetMasterAccountHeadComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@AccountType", AccountTypeComboBox.SelectedItem.Value);
                    // The WHERE clause uses the id stored in SelectedId when Page_Load opened the
                    // edit form.
                    cmd.Parameters.AddWithValue("@AccountHeadId", Convert.ToInt32(SelectedId.Value));
                    cmd.Parameters.AddWithValue("@ShowInMonthlyPratibedan", MonthlyPratibedanComboBox.SelectedItem.Value);
                    // Uses the same 9999999 default for a blank report serial number as
                    // AddNewButton_Click.
                    if (ReportSNField.Text.Trim() == "")
                        cmd.Parameters.AddWithValue("@ReportSN", "9999999");
                    else
                        cmd.Parameters.AddWithValue("@ReportSN", ReportSNField.Text.Trim());
                    cmd.Parameters.AddWithValue("@AccountHeadNameEnglish", FormProcessingClass.UpperCaseWords(AccountHeadNameEnglishTextField.Text.Trim()));
                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                    try
                    {
                        cmd.ExecuteNonQuery();

                        #region AccountHeadsOB
                        // Reads the Disabled state set by LoadAccountHeadDetails and
                        // MasterAccountHeadComboBox_Select. A disabled field leaves the stored
                        // opening balance untouched.
                        if (OpeningBalanceField.Disabled == false)        
                        {
                            // This UPDATE has no fiscal-year filter, so it changes every
                            // AccountHeadsOB row of the head. LoadAccountHeadDetails disables the
                            // field when it finds more than one row.
                            sql = @"UPDATE AccountHeadsOB SET OpeningBalance=@OpeningBalance, DrCrId=@DrCrId WHERE AccountHeadId=@AccountHeadId;";
                            using (SqlCommand cmd2 = new SqlCommand(sql, conn, transaction))
                            {
                                cmd2.Parameters.AddWithValue("@OpeningBalance", OpeningBalanceField.Text);
                                // Uses the same master-head rule as the insert: masters "1" and
                                // "3" give DrCrId 1, all others give 2.
                                if (MasterAccountHeadComboBox.SelectedItem.Value == "1" || MasterAccountHeadComboBox.SelectedItem.Value == "3")
                                    cmd2.Parameters.AddWithValue("@DrCrId", 1);
                                else
                                    cmd2.Parameters.AddWithValue("@DrCrId", 2);
                                cmd2.Parameters.AddWithValue("@AccountHeadId", Convert.ToInt32(SelectedId.Value));
                                // A failure here rolls back the AccountHeads update as well,
                                // because both commands share the transaction.
                                try
                                {
                                    cmd2.ExecuteNonQuery();
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                    transaction.Rollback();
                                    return;
                                }
                            }
                        }
                        #endregion

                        // Commit happens only when the head update and any opening-balance update
                        // have both succeeded.
                        transaction.Commit();
                        conn.Close();
                        conn.Dispose();
                        MessageBoxClass.ShowInformationMessage("लेखा शिर्षकको विवरण सम्पादन गरिएको छ !", true, "");
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        transaction.Rollback();
                        return;
                    }


                }
                #endregion
            }
        }

        /// <summary>
        /// Resets the parent and name fields, then rebinds the parent list for the chosen master
        /// head. For example, selecting "2" lists active heads with MasterAccountHeadId 2 whose
        /// ParentAccountHeadId is 2 or NULL, ordered by name.
        /// </summary>
        protected void MasterAccountHeadComboBox_Select(object sender, DirectEventArgs e)
        {
            ParentAccountHeadComboBox.Clear();
            ParentAccountHeadComboBox.SelectedItem.Text = "";
            ParentAccountHeadComboBox.SelectedItem.Value = null;
            AccountHeadNameTextField.Text = "";

            // Clearing first stops repeated selections from adding a second MasterAccountHeadId
            // parameter to the data source.
            ParentAccountHeadsSqlDataSource.SelectParameters.Clear();
            ParentAccountHeadsSqlDataSource.SelectParameters.Add("MasterAccountHeadId", MasterAccountHeadComboBox.SelectedItem.Value);

            // The branches differ only in the ParentAccountHeadId literal and two field states.
            // The opening balance is enabled for "1" and "2", and depreciation is visible only for
            // "1". The final else covers "4" and any other value, and always filters on 4.
            if (MasterAccountHeadComboBox.SelectedItem.Value == "1")
            {
                ParentAccountHeadsSqlDataSource.SelectCommand = @"SELECT * FROM AccountHeads " +
                                                                    "WHERE MasterAccountHeadId=@MasterAccountHeadId " +
                                                                        "AND IsActive=1 " +
                                                                        "AND (ParentAccountHeadId=1 OR ParentAccountHeadId IS NULL) " +
                                                                    "ORDER BY AccountHeadName;";
                // SelectCommand must be set before DataBind so the store reloads with the new
                // query.
                ParentAccountHeadStore.DataBind();
                OpeningBalanceField.Disabled = false;
                OpeningBalanceField.Clear();

                DepreciationCF.Hidden = false;
                // Depreciation inputs are reset on every switch, so values entered under master
                // "1" are not kept after changing to another master.
                DepreciationRateField.Text = "0";
                AllowDepreciationCheckBox.Checked = false;
            }
            else if (MasterAccountHeadComboBox.SelectedItem.Value == "2")
            {
                ParentAccountHeadsSqlDataSource.SelectCommand = @"SELECT * FROM AccountHeads " +
                                                                    "WHERE MasterAccountHeadId=@MasterAccountHeadId " +
                                                                        "AND IsActive=1 " +
                                                                        "AND (ParentAccountHeadId=2 OR ParentAccountHeadId IS NULL) " +
                                                                    "ORDER BY AccountHeadName;";
                ParentAccountHeadStore.DataBind();
                OpeningBalanceField.Disabled = false;
                OpeningBalanceField.Clear();

                DepreciationCF.Hidden = true;
                DepreciationRateField.Text = "0";
                AllowDepreciationCheckBox.Checked = false;
            }
            else if (MasterAccountHeadComboBox.SelectedItem.Value == "3")
            {
                ParentAccountHeadsSqlDataSource.SelectCommand = @"SELECT * FROM AccountHeads " +
                                                                    "WHERE MasterAccountHeadId=@MasterAccountHeadId " +
                                                                        "AND IsActive=1 " +
                                                                        "AND (ParentAccountHeadId=3 OR ParentAccountHeadId IS NULL) " +
                                                                    "ORDER BY AccountHeadName;";
                ParentAccountHeadStore.DataBind();
                // The opening balance is cleared as well as disabled, so SaveButton_Click skips
                // the balance update for this master head.
                OpeningBalanceField.Disabled = true;
                OpeningBalanceField.Clear();

                DepreciationCF.Hidden = true;
                DepreciationRateField.Text = "0";
                AllowDepreciationCheckBox.Checked = false;
            }
            else
            {
                ParentAccountHeadsSqlDataSource.SelectCommand = @"SELECT * FROM AccountHeads " +
                                                                    "WHERE MasterAccountHeadId=@MasterAccountHeadId " +
                                                                        "AND IsActive=1 " +
                                                                        "AND (ParentAccountHeadId=4 OR ParentAccountHeadId IS NULL) " +
                                                                    "ORDER BY AccountHeadName;";
                ParentAccountHeadStore.DataBind();
                OpeningBalanceField.Disabled = true;
                OpeningBalanceField.Clear();

                DepreciationCF.Hidden = true;
                DepreciationRateField.Text = "0";
                AllowDepreciationCheckBox.Checked = false;
            }
        } 

        /// <summary>
        /// Shows exactly one of the two source lists. Value "1" shows tariffs and clears the
        /// payroll text, and any other value shows payroll and clears the tariff text.
        /// </summary>
        protected void AccountMappingComboBox_Select(object sender, DirectEventArgs e)
        {
            if (AccountMappingComboBox.SelectedItem.Value == "1")
            {
                TariffNameComboBox.Hidden = false;
                PayrollParticularsComboBox.Hidden = true;
                PayrollParticularsComboBox.Text = "";
            }
            else
            {
                TariffNameComboBox.Hidden = true;
                PayrollParticularsComboBox.Hidden = false;
                TariffNameComboBox.Text = "";
            }

            
        }
  
        /// <summary>
        /// Copies the chosen tariff's display text into the account head name, which the user can
        /// still edit before saving.
        /// </summary>
        protected void TariffNameComboBox_Select(object sender, DirectEventArgs e)
        {
            AccountHeadNameTextField.Text = TariffNameComboBox.SelectedItem.Text;
        }

        /// <summary>
        /// Copies the chosen payroll particular's display text into the account head name, as the
        /// tariff handler does.
        /// </summary>
        protected void PayrollParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            AccountHeadNameTextField.Text = PayrollParticularsComboBox.SelectedItem.Text;
        }

        /// <summary>
        /// Loads the selected head from AccountHeadOBView, with one row per fiscal year ordered
        /// newest first, and fills the form from the first row. It then sets the parent list and
        /// the opening-balance and depreciation states from that data.
        /// </summary>
        private void LoadAccountHeadDetails()
        {
            // Loading is skipped when no id has been stored.
            if (SelectedId.Value != null)
            {
                #region  Loading Data To WEB FORM Controls

                int masterAccountHeadId;
                int parentAccountHeadId;

                string sql = @"SELECT * FROM AccountHeadOBView 
                                WHERE AccountHeadId=@AccountHeadId
                                ORDER BY FiscalYearId DESC;";
                // The command has no connection here. It is handed to
                // DatabaseOperationClass.GetDataTable, which runs it and returns the rows.
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@AccountHeadId", Convert.ToInt32(SelectedId.Value));
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        int rowCount = dt.Rows.Count;
                        if (rowCount > 0)           //atleast one row
                        {
                            // Row 0 holds the highest FiscalYearId, so all displayed values,
                            // including the opening balance, come from the latest fiscal year.
                            masterAccountHeadId = Convert.ToInt32(dt.Rows[0]["MasterAccountHeadId"].ToString());
                            // A NULL parent becomes 0, which the parent section below shows as
                            // "-".
                            parentAccountHeadId = dt.Rows[0]["ParentAccountHeadId"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["ParentAccountHeadId"]);
                            AccountHeadNameTextField.Text = dt.Rows[0]["AccountHeadName"].ToString();
                            AccountHeadNameEnglishTextField.Text = dt.Rows[0]["AccountHeadNameEnglish"].ToString();
                            OpeningBalanceField.Text = dt.Rows[0]["OpeningBalance"].ToString();
                            ContactNameTextField.Text = dt.Rows[0]["Name"].ToString();
                            AddressTextField.Text = dt.Rows[0]["Address"].ToString();
                            ContactNumberTextField.Text = dt.Rows[0]["ContactNumber"].ToString();
                            RemarksTextArea.Text = dt.Rows[0]["Remarks"].ToString();
                            AccountTypeComboBox.SelectedItem.Value = dt.Rows[0]["AccountType"].ToString();
                            // A bit column's ToString gives "True" or "False" for
                            // Convert.ToBoolean. A NULL value gives an empty string, which
                            // Convert.ToBoolean cannot parse.
                            IsActiveCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsActive"].ToString());
                            BudgetMasterAccountHeadComboBox.SelectedItem.Value = dt.Rows[0]["BudgetMasterAccountHeadId"].ToString();
                            MasterAccountHeadComboBox.SelectedItem.Value = masterAccountHeadId.ToString();
                            ReportSNField.Text = dt.Rows[0]["ReportSN"].ToString();
                            MonthlyPratibedanComboBox.SelectedItem.Value = dt.Rows[0]["ShowInMonthlyPratibedan"].ToString();

                            // The edit-mode parent list is filtered only by master head and
                            // IsActive, which is wider than the list
                            // MasterAccountHeadComboBox_Select builds.
                            ParentAccountHeadsSqlDataSource.SelectCommand = @"SELECT * FROM AccountHeads 
                                                                              WHERE MasterAccountHeadId=" + masterAccountHeadId + @" AND IsActive=1 
                                                                              ORDER BY AccountHeadName;";
                            ParentAccountHeadStore.DataBind();
                            // Masters 3 and 4 get a cleared, disabled opening balance, so
                            // SaveButton_Click will not update their AccountHeadsOB rows.
                            if ((masterAccountHeadId == 3) || (masterAccountHeadId == 4))
                            {
                                OpeningBalanceField.Clear();
                                OpeningBalanceField.Disabled = true;     //Incomes n Expenses cant have opening balance entered
                            }
                            
                            #region parent a/c details
                            if (parentAccountHeadId == 0)
                            {
                                ParentAccountHeadComboBox.SelectedItem.Text = "-";
                            }
                            else
                            {
                                ParentAccountHeadComboBox.SelectedItem.Value = parentAccountHeadId.ToString();
                            }
                            #endregion
                            
                            #region depreciation
                            // Depreciation values are shown and loaded only for master head 1,
                            // matching the save handlers, which store zeros for all other masters.
                            if (masterAccountHeadId == 1)
                            {
                                DepreciationCF.Hidden = false;
                                AllowDepreciationCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["AllowDepreciation"]);
                                DepreciationRateField.Text = dt.Rows[0]["DepreciationRate"].ToString();
                            }
                            else
                            {
                                DepreciationCF.Hidden = true;
                            }
                            #endregion

                            // This check runs last, so it overrides the enabled state even for
                            // masters 1 and 2. For example, three fiscal-year rows leave the field
                            // cleared and disabled, and saving then skips the balance update.
                            if (rowCount > 1)           //more than one row (multiple fiscal years)
                            {
                                OpeningBalanceField.Clear();
                                OpeningBalanceField.Disabled = true;        //accept open balance for single year only
                            }

                        }
                        else    //zero row
                        {
                            // With no row found, the form stays empty but keeps its edit-mode
                            // buttons.
                            MessageBoxClass.ShowErrorMessage("यस लेखा शिर्षकको विवरण भेटिएन !", false, "NP");
                        }
                    }  
                }
              
                #endregion
            }
        }

        /// <summary>
        /// Applies Resources.Lang_NP texts to the buttons, field labels and the active checkbox box
        /// label. LoadLangEN sets the same controls, so any control added here also needs an entry
        /// there.
        /// </summary>
        private void LoadLangNP()
        {
            this.SaveButton.Text = Resources.Lang_NP.SaveButton;
            this.SaveButton.ToolTip = Resources.Lang_NP.SaveButtonToolTip;
            this.AddNewButton.Text = Resources.Lang_NP.AddNewButton;
            this.AddNewButton.ToolTip = Resources.Lang_NP.AddNewButtonToolTip;
            this.ResetButton.Text = Resources.Lang_NP.ResetButton;
            this.ResetButton.ToolTip = Resources.Lang_NP.ResetButtonToolTip;
            this.CloseButton.Text = Resources.Lang_NP.CloseButton;
            this.CloseButton.ToolTip = Resources.Lang_NP.CloseButtonToolTip;

            this.MasterAccountHeadComboBox.FieldLabel = Resources.Lang_NP.MasterAccountHeadLabel;
            this.ParentAccountHeadComboBox.FieldLabel = Resources.Lang_NP.ParentAccountHeadLabel;
            this.AccountMappingComboBox.FieldLabel = Resources.Lang_NP.AccountMappingLabel;
            this.TariffNameComboBox.FieldLabel = Resources.Lang_NP.IncomeHeadLabel;
            this.PayrollParticularsComboBox.FieldLabel = Resources.Lang_NP.PayrollHeadLabel;    
            this.AccountHeadNameTextField.FieldLabel  = Resources.Lang_NP.AccountHeadLabel;
            this.AccountHeadNameEnglishTextField.FieldLabel = Resources.Lang_NP.AccountHeadEnglishLabel;
            this.AccountTypeComboBox.FieldLabel  = Resources.Lang_NP.AccountHeadTypeLabel;
            this.OpeningBalanceField.FieldLabel  = Resources.Lang_NP.OpeningBalanceLabel;
            this.BudgetMasterAccountHeadComboBox.FieldLabel  = Resources.Lang_NP.BudgetTypeLabel;
            this.MonthlyPratibedanComboBox.FieldLabel = Resources.Lang_NP.MonthlyIncomeExpTypeLabel;
            this.ReportSNField.FieldLabel  = Resources.Lang_NP.ReportSNLabel;
            this.RemarksTextArea.FieldLabel = Resources.Lang_NP.RemarksLabel;
            this.IsActiveCheckBox.BoxLabel  = Resources.Lang_NP.IsAccountHeadActiveCheckBox;
            
        }
        /// <summary>
        /// Mirrors LoadLangNP control for control using Resources.Lang_EN. Page_Load calls it for
        /// every session language other than "NP".
        /// </summary>
        private void LoadLangEN()
        {
             this.SaveButton.Text = Resources.Lang_EN.SaveButton;
            this.SaveButton.ToolTip = Resources.Lang_EN.SaveButtonToolTip;
            this.AddNewButton.Text = Resources.Lang_EN.AddNewButton;
            this.AddNewButton.ToolTip = Resources.Lang_EN.AddNewButtonToolTip;
            this.ResetButton.Text = Resources.Lang_EN.ResetButton;
            this.ResetButton.ToolTip = Resources.Lang_EN.ResetButtonToolTip;
            this.CloseButton.Text = Resources.Lang_EN.CloseButton;
            this.CloseButton.ToolTip = Resources.Lang_EN.CloseButtonToolTip;

            this.MasterAccountHeadComboBox.FieldLabel = Resources.Lang_EN.MasterAccountHeadLabel;
            this.ParentAccountHeadComboBox.FieldLabel = Resources.Lang_EN.ParentAccountHeadLabel;
            this.AccountMappingComboBox.FieldLabel = Resources.Lang_EN.AccountMappingLabel;
            this.TariffNameComboBox.FieldLabel = Resources.Lang_EN.IncomeHeadLabel;
            this.PayrollParticularsComboBox.FieldLabel = Resources.Lang_EN.PayrollHeadLabel;  
            this.AccountHeadNameTextField.FieldLabel  = Resources.Lang_EN.AccountHeadLabel;
            this.AccountHeadNameEnglishTextField.FieldLabel = Resources.Lang_EN.AccountHeadEnglishLabel;
            this.AccountTypeComboBox.FieldLabel  = Resources.Lang_EN.AccountHeadTypeLabel;
            this.OpeningBalanceField.FieldLabel  = Resources.Lang_EN.OpeningBalanceLabel;
            this.BudgetMasterAccountHeadComboBox.FieldLabel  = Resources.Lang_EN.BudgetTypeLabel;
            this.MonthlyPratibedanComboBox.FieldLabel = Resources.Lang_EN.MonthlyIncomeExpTypeLabel;
            this.ReportSNField.FieldLabel  = Resources.Lang_EN.ReportSNLabel;
            this.RemarksTextArea.FieldLabel = Resources.Lang_EN.RemarksLabel;
            this.IsActiveCheckBox.BoxLabel  = Resources.Lang_EN.IsAccountHeadActiveCheckBox;
        }
    }
}
