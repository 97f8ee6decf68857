/*
 * Lets a user mark cheques drawn on one bank account head as cleared for a fiscal year. The list
 * button copies that account's cheque lines (non-empty cheque number, DrCrId 2) from
 * JournalVoucherView into TempChequeTransactions under the session user id and binds the grid to
 * them. Save, called from client script, commits grid edits and then writes each temp row's
 * IsCleared flag back to JournalVouchers in one transaction. The temp table is the state shared by
 * the two steps. It is cleared on first load, before each listing and after a successful save, so
 * Save has rows to write only after a listing.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts
{
    public class ChequeTransactions : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource FiscalYearSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource BankNameSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar2;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.Hidden SelectedIdHiddenField;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.Button HelpButton;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.ComboBox FiscalYearsComboBox;
        protected Ext.Net.Store FiscalYearStore;
        protected Ext.Net.ComboBox BanksNameComboBox;
        protected Ext.Net.Store BankNameStore;
        protected Ext.Net.Button ListButton;
        protected Ext.Net.Store CheckStore;
        protected Ext.Net.Checkbox IsClearedCheckBox;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.PagingToolbar PagingBar;

        /// <summary>
        /// Clearing on the first GET drops rows left by this user's earlier visit, so a Save before
        /// any listing finds no rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Remove old data
                DatabaseOperationClass.ClearTempTable("TempChequeTransactions", LoggedUserIdHiddenField.Value.ToString());
            }
        }

        protected void ListButton_Click(object sender, DirectEventArgs e)
        {
            // Both combos must have text before anything is cleared. An empty one shows a warning
            // and leaves the current temp rows and grid as they are.
            if (FiscalYearsComboBox.Text.Trim() == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            if (BanksNameComboBox.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया बैंकको नाम छान्नुहोस् ।", false, "BanksNameComboBox");
                return;
            }

            // Remove old data
            DatabaseOperationClass.ClearTempTable("TempChequeTransactions", Session["UserId"].ToString());

            // Retrieve data from jaournal vouchers within current fiscal year
            bool IsAcPayee, IsCleared;
            string SqlStatement;
            string JournalVoucherId, ValueDateBS, VoucherNumber, BankName, ChequeNumber;
            string ChequeAmount, PayTo;

            // ChequeNumber<>'' also excludes NULL cheque numbers, since a comparison with NULL is
            // never true.
            SqlStatement = @"SELECT JournalVoucherId, ValueDateBS, VoucherNumber, AccountHeadName, 
                        ChequeNumber, ChequeAmount, PaymentReceivedBy, IsAcPayee, IsChequeCleared
                    FROM JournalVoucherView 
                    WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                            ChequeNumber<>'' AND DrCrId=2
                    ORDER BY VoucherNumber;";

            using (SqlCommand cmd = new SqlCommand(SqlStatement))
            {
                // The bank combo's selected value is used as AccountHeadId, so each bank offered
                // in the combo is matched as an account head.
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@AccountHeadId", BanksNameComboBox.SelectedItem.Value);

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            JournalVoucherId = Convert.ToString(dt.Rows[i]["JournalVoucherId"]);
                            ValueDateBS = Convert.ToString(dt.Rows[i]["ValueDateBS"]);
                            VoucherNumber = Convert.ToString(dt.Rows[i]["VoucherNumber"]);
                            BankName = Convert.ToString(dt.Rows[i]["AccountHeadName"]);
                            ChequeNumber = Convert.ToString(dt.Rows[i]["ChequeNumber"]);

                            ChequeAmount = Convert.ToString(dt.Rows[i]["ChequeAmount"]);
                            PayTo = Convert.ToString(dt.Rows[i]["PaymentReceivedBy"]);

                            // Convert.ToBoolean throws on DBNull, so both flags must be non-null.
                            // IsChequeCleared seeds the editable IsCleared column with the
                            // voucher's current state.
                            IsAcPayee = Convert.ToBoolean(dt.Rows[i]["IsAcPayee"]);
                            IsCleared = Convert.ToBoolean(dt.Rows[i]["IsChequeCleared"]);

                            // Populate selected fiscal year's data into temp table
                            SqlStatement = @"INSERT INTO TempChequeTransactions(UserSessionId, ValueDateBS, JournalVoucherId, 
                                        VoucherNumber, BankName, ChequeNumber, ChequeAmount, PaymentReceivedBy, 
                                        IsAcPayee, IsCleared) 
                                    SELECT @UserSessionId, @ValueDateBS, @JournalVoucherId, 
                                        @VoucherNumber, @BankName, @ChequeNumber, @ChequeAmount, @PaymentReceivedBy, 
                                        @IsAcPayee, @IsCleared;";

                            // Each row is inserted on its own, without a transaction. On a
                            // SqlException the loop stops, the rows already inserted stay, and the
                            // method returns before the grid is rebound or Save is enabled.
                            using (SqlCommand cmdInsert = new SqlCommand(SqlStatement))
                            {
                                cmdInsert.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                cmdInsert.Parameters.AddWithValue("@ValueDateBS", ValueDateBS);
                                cmdInsert.Parameters.AddWithValue("@JournalVoucherId", JournalVoucherId);
                                cmdInsert.Parameters.AddWithValue("@VoucherNumber", VoucherNumber);
                                cmdInsert.Parameters.AddWithValue("@BankName", BankName);
                                cmdInsert.Parameters.AddWithValue("@ChequeNumber", ChequeNumber);
                                cmdInsert.Parameters.AddWithValue("@ChequeAmount", ChequeAmount);
                                cmdInsert.Parameters.AddWithValue("@PaymentReceivedBy", PayTo);
                                cmdInsert.Parameters.AddWithValue("@IsAcPayee", IsAcPayee);
                                cmdInsert.Parameters.AddWithValue("@IsCleared", IsCleared);

                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(cmdInsert);
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no rows the warning shows, but execution still falls through to
                        // rebind the now-empty grid and enable Save.
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस बैंकबाट कुनै पनि कारोबार चेकबाट भएको छैन ।");
                    }
                }
            }

            // Retrieve temp table to the wpgGrid that was just populated above
            SqlDataSource1.SelectParameters.Clear();
            // SqlDataSource1 is pointed at this user's temp rows before CheckStore.DataBind pulls
            // them into the grid.
            SqlDataSource1.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());
            SqlDataSource1.SelectCommand = @"SELECT * FROM TempChequeTransactions WHERE UserSessionId=@UserSessionId;";

            CheckStore.DataBind();

            // Enable the Save Button
            SaveButton.Disabled = false;
        }

        /// <summary>
        /// DirectMethod exposes Save to client-side calls. Grid edits are committed before the temp
        /// table is read back. The write-back then runs on one connection and one transaction, so
        /// the JournalVouchers updates are either all committed or all rolled back.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            // Update the data in datasource table
            GridPanel1.Store.Primary.CommitChanges();

            // Save updated data from temp table to the journal vouchers
            bool b;
            string SqlStatement, EntryId;

            // Save
            string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection cn = new SqlConnection(ConnectionString))
            {
                cn.Open();

                using (SqlTransaction tr = cn.BeginTransaction())
                {
                    SqlStatement = @"SELECT * FROM TempChequeTransactions WHERE UserSessionId=@UserSessionId;";

                    // The SELECT is given the transaction because a SqlCommand on a connection
                    // with an open local transaction must be enlisted in it.
                    using (SqlCommand cm = new SqlCommand(SqlStatement, cn, tr))
                    {
                        cm.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());

                        using (SqlDataAdapter adp = new SqlDataAdapter(cm))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                // Get the data
                                adp.Fill(dt);

                                if (dt.Rows.Count > 0)
                                {
                                    // Save all the rows stored in the temp table
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        // Every temp row is written back, changed or not, keyed by
                                        // JournalVoucherId, using the IsCleared value the row
                                        // holds after the grid commit.
                                        EntryId = Convert.ToString(dt.Rows[i]["JournalVoucherId"]);
                                        b = Convert.ToBoolean(dt.Rows[i]["IsCleared"]);

                                        // Update JournalVouchers table
                                        SqlStatement = @"UPDATE JournalVouchers SET IsChequeCleared=@IsChequeCleared 
                                                    WHERE JournalVoucherId=@JournalVoucherId;";

                                        using (SqlCommand cmd = new SqlCommand(SqlStatement, cn, tr))
                                        {
                                            cmd.Parameters.AddWithValue("@IsChequeCleared", b);
                                            cmd.Parameters.AddWithValue("@JournalVoucherId", EntryId);

                                            try
                                            {
                                                cmd.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message);

                                                // The rollback undoes the updates already made in
                                                // this loop. The temp rows and grid are left as they
                                                // are, so the user can save again.
                                                tr.Rollback();
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Returning here leaves the transaction uncommitted. Disposing
                                    // it at the end of its using block rolls it back, although
                                    // nothing was written.
                                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, कुनै जानकारी भेटिएन ।");

                                    cn.Close();
                                    return;
                                }
                            }
                        }
                    }

                    // Commit insert process
                    tr.Commit();

                    // Dispose the connection
                    cn.Close();
                    cn.Dispose();

                    // The temp table is cleared only after the commit succeeds. The grid is then
                    // rebound to the now-empty rows, and Save stays disabled until the next
                    // listing.
                    MessageBoxClass.ShowInformationMessage("चेक साट्न बाँकीको विवरण दाखिला भएको छ ।");

                    // Clear temp table
                    DatabaseOperationClass.ClearTempTable("TempChequeTransactions", Session["UserId"].ToString());

                    // Rebind the grid to the temp table
                    SqlDataSource1.SelectParameters.Clear();
                    SqlDataSource1.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());
                    SqlDataSource1.SelectCommand = @"SELECT * FROM TempChequeTransactions WHERE UserSessionId=@UserSessionId;";

                    CheckStore.DataBind();

                    // Disable the Save Button
                    SaveButton.Disabled = true;
                }
            }
        }
    }
}
