/*
 * Builds a per-user ledger for one account head over a date range and shows it in an Ext.Net grid,
 * with voucher drill-down and Excel and PDF export. A search empties the user's rows in the
 * TempAccountLedgers table, checks the fiscal year, the two Nepali (BS) dates and the account
 * head, then, in one transaction, writes an optional opening-balance row and one row per journal
 * voucher line with a running balance. The grid is then bound to those rows, and debit, credit and
 * balance totals are read back from the same table. The running balance is carried between steps
 * in CumulativeBalanceHiddenField. The user id from session, held in LoggedUserIdHiddenField, keys
 * every temp-table read and write.
 */
using System;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using System.Data;
using System.Configuration;
using System.Xml;
using Ext.Net;

namespace IxtaBex.Sites.Accounts
{
    public partial class LedgerAccounts : BasePageClass
    {
        /// <summary>
        /// On the first request only, this ties the page to the session user, empties that user's
        /// temp ledger rows, sets the account-head list source and fills the date boxes. Postbacks
        /// keep whatever the controls already hold.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Requires Session["UserId"] to be set; a missing value throws here. The hidden
                // field then serves as the temp-table key on every later postback.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Starts the page with no leftover ledger rows for this user, so the grid shows
                // nothing until a search rebuilds them.
                DatabaseOperationClass.ClearTempTable("TempAccountLedgers", LoggedUserIdHiddenField.Value.ToString());

                // Only active heads, sorted by name, are offered for selection.
                AccountHeadSqlDataSource.SelectCommand = "SELECT * FROM [AccountHeadView] WHERE IsActive=1 ORDER BY AccountHeadName;";

                // An empty id is passed because no fiscal year is chosen yet; what range comes
                // back for "" is decided by GetFiscalYearDateBSRange.
                LoadFiscalYearDateRange("");
            }
        }

        /// <summary>
        /// Choosing a fiscal year resets both BS date ranges to that year's start and end, so the
        /// user starts from a range that passes the fiscal-range checks in SearchButton_Click.
        /// </summary>
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            LoadFiscalYearDateRange(FiscalYearComboBox.SelectedItem.Value);
        }

        /// <summary>
        /// The button and a row double-click share ShowVoucher, so both open the same voucher
        /// window for whatever SelectedDataIdHiddenField holds.
        /// </summary>
        protected void ShowVoucherDetailButton_Click(object sender, DirectEventArgs e)
        {
            ShowVoucher();
        }

        protected void GridPanel1_RowDblClick(object sender, DirectEventArgs e)
        {
            ShowVoucher();
        }

        /// <summary>
        /// The preview page gets only RT=GL in the query string; the account, year and dates
        /// selected on this page are not passed along.
        /// </summary>
        protected void PrintPreviewButton_Click(object sender, DirectEventArgs e)
        {
            Response.Redirect("~/Sites/Accounts/LedgerAccountsPreview.aspx?RT=GL");
        }

        /// <summary>
        /// Rebuilds the ledger for the chosen year, date range and account head. Each validation
        /// failure shows one message and stops, leaving the temp table empty because it was cleared
        /// first. Example of the running balance for master head 1 with opening balance 1000: a row
        /// with debit 500 and credit 200 gives 1300, marked "1". For any other master head, opening
        /// 1000 with debit 1500 and credit 300 gives -200, also marked "1".
        /// </summary>
        protected void SearchButton_Click(object sender, DirectEventArgs e)
        {
            //Clears Exsisting rows in TempAccountLedgers Table
            DatabaseOperationClass.ClearTempTable("TempAccountLedgers", LoggedUserIdHiddenField.Value.ToString());

            // Disabled before any work so a stale selection from the previous result cannot open a
            // voucher.
            ShowVoucherDetailButton.Disabled = true;
            string sqlCommand = string.Empty;
            int fiscalYearId;
            // If the value is not a number, fiscalYearId stays 0 and the queries below match that
            // id.
            int.TryParse(FiscalYearComboBox.SelectedItem.Value, out fiscalYearId);
            // An empty combo text gives an empty name, and the warning below stops the search
            // anyway. Otherwise the name is looked up once and written to every temp row.
            string fiscalYearName = FiscalYearComboBox.SelectedItem.Text == "" ? string.Empty : DataExtractionClass.GetFiscalYearName(fiscalYearId.ToString());
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string drCrId;
            double amt, balance, oldBalance, debitTotal, creditTotal;
            int j;
            // The grid title is set before validation, so it changes even when the search is then
            // rejected.
            GridPanel1.Title = AccountHeadComboBox.SelectedItem.Text;
            // The running balance starts at 0. It becomes the opening balance only if that is
            // shown and found below.
            CumulativeBalanceHiddenField.Clear();
            CumulativeBalanceHiddenField.SetValue(0);
            // Validation order is fiscal year, from date (convertible, then inside the year), to
            // date (same two checks), then account head. Only the first failure is reported.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् !");
            }
            else
            {
                // The BS day, month and year boxes are converted to an AD date string. An empty
                // result means the combination could not be converted.
                string fromDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                if (fromDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                }
                else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(fromDate), FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                }
                else
                {
                    // The to date is checked against the fiscal year only, not against the from
                    // date; a reversed range just returns no voucher rows from BETWEEN.
                    string toDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                    if (toDate == "")
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    }
                    else if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(toDate), FiscalYearComboBox.SelectedItem.Value))
                    {
                        MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    }
                    else if (AccountHeadComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया लेखा हिसाब खाता छान्नुहोस् !");
                    }
                    else
                    {
                        // The opening-balance insert and all voucher-row inserts share one
                        // connection and transaction. A failed insert rolls back all rows written
                        // in this search, so the grid never shows a partial ledger.
                        using (SqlConnection con = new SqlConnection(connectionString))
                        {
                            con.Open();

                            using (SqlTransaction transaction = con.BeginTransaction())
                            {
                                //To Load Account Details And Show Opening Balance
                                bool showOpeningBalance = HideOpeningBalanceCheckBox.Checked == false;
                                {
                                    // Reads the head's opening balance and party details for the
                                    // chosen year. If no row exists, no opening row is written and
                                    // the running balance stays 0.
                                    sqlCommand = "SELECT * FROM AccountHeadOBView WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
                                    using (SqlCommand cm = new SqlCommand(sqlCommand, con, transaction))
                                    {
                                        cm.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cm.Parameters.AddWithValue("@AccountHeadId", AccountHeadComboBox.SelectedItem.Value);

                                        using (SqlDataAdapter dr = new SqlDataAdapter(cm))
                                        {
                                            using (DataTable dt = new DataTable())
                                            {
                                                dr.Fill(dt);

                                                // Only the first returned row is used. Its party
                                                // details are kept in hidden fields and reused by
                                                // every voucher row inserted below.
                                                if (dt.Rows.Count > 0)
                                                {
                                                    MasterAccountHeadIdHiddenField.Value = dt.Rows[0]["MasterAccountHeadId"].ToString();
                                                    AccountHeadIdHiddenField.Value = dt.Rows[0]["AccountHeadId"].ToString();
                                                    AccountHeadNameHiddenField.Value = dt.Rows[0]["AccountHeadName"].ToString();
                                                    NameHiddenField.Value = dt.Rows[0]["Name"].ToString();
                                                    AddressHiddenField.Value = dt.Rows[0]["Address"].ToString();
                                                    ContactNumberHiddenField.Value = dt.Rows[0]["ContactNumber"].ToString();
                                                    RemarksHiddenField.Value = dt.Rows[0]["Remarks"].ToString();


                                                    //Get Fiscal Year Start Date BS
                                                    string valueDate = DataExtractionClass.GetFiscalYearStartDateBS(FiscalYearComboBox.SelectedItem.Value);

                                                    // This DrCrId decides only which column, debit or
                                                    // credit, receives the opening amount. "1" puts it
                                                    // in debit; any other value puts it in credit.
                                                    drCrId = dt.Rows[0]["DrCrId"].ToString();
                                                    string ob = dt.Rows[0]["OpeningBalance"].ToString();
                                                    // When the opening balance is hidden, the running
                                                    // balance starts from 0. Voucher rows then show
                                                    // movement within the range only, not the true
                                                    // closing balance.
                                                    if (showOpeningBalance)
                                                    {
                                                        CumulativeBalanceHiddenField.Value = ob;
                                                    }

                                                    // A hidden opening balance, or one whose text is
                                                    // exactly "0.0000", writes no opening row. In the
                                                    // second case the running balance still starts from
                                                    // that value.
                                                    if (showOpeningBalance && ob != "0.0000")
                                                    {
                                                        // The opening row's date is the fiscal year's BS
                                                        // start date, not the search from date.
                                                        sqlCommand = "INSERT INTO TempAccountLedgers(UserSessionId, FiscalYearName, AccountHeadId, AccountHeadName, Name, Address, ContactNumber, Remarks, ValueDate, Particulars, VoucherNumber, DrCrId, DebitAmount, CreditAmount, CumulativeBalanceAmount) SELECT @UserSessionId, @FiscalYearName, @AccountHeadId, @AccountHeadName, @Name, @Address, @ContactNumber, @Remarks, @ValueDate, @Particulars, @VoucherNumber, @DrCrId, @DebitAmount, @CreditAmount, @CumulativeBalanceAmount;";
                                                        using (SqlCommand com = new SqlCommand(sqlCommand, con, transaction))
                                                        {
                                                            com.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                                            com.Parameters.AddWithValue("@AccountHeadId", AccountHeadIdHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@AccountHeadName", AccountHeadNameHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@Name", NameHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@Address", AddressHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@ContactNumber", ContactNumberHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@Remarks", RemarksHiddenField.Value.ToString());
                                                            com.Parameters.AddWithValue("@ValueDate", valueDate);
                                                            com.Parameters.AddWithValue("@DrCrId", drCrId);

                                                            // The Particulars text is the same in both branches;
                                                            // only the debit/credit placement of ob differs.
                                                            if (drCrId == "1")
                                                            {
                                                                com.Parameters.AddWithValue("@Particulars", "अल्या");
                                                                com.Parameters.AddWithValue("@DebitAmount", ob);
                                                                com.Parameters.AddWithValue("@CreditAmount", 0);
                                                            }
                                                            else
                                                            {
                                                                com.Parameters.AddWithValue("@Particulars", "अल्या");
                                                                com.Parameters.AddWithValue("@DebitAmount", 0);
                                                                com.Parameters.AddWithValue("@CreditAmount", ob);
                                                            }

                                                            // Voucher number 0 marks the opening row. Its
                                                            // CumulativeBalanceAmount is the opening amount
                                                            // itself, and the voucher rows continue from it.
                                                            com.Parameters.AddWithValue("@VoucherNumber", 0);
                                                            com.Parameters.AddWithValue("@CumulativeBalanceAmount", ob);

                                                            // On a database error the message shows the SQL
                                                            // error number and text. The transaction is rolled
                                                            // back and the handler returns before any voucher
                                                            // rows are read or the grid is rebound.
                                                            try
                                                            {
                                                                com.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException exOB)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", exOB.Number.ToString(), exOB.Message));
                                                                transaction.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }


                                //To Show Rows on the basis of FiscalYear And AccountHead
                                sqlCommand = @"SELECT * FROM JournalVoucherView 
                                            WHERE FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId AND 
                                                ValueDateAD BETWEEN CONVERT(date, @FromDate) AND CONVERT(date, @ToDate)
                                            ORDER BY VoucherNumber;";

                                // BETWEEN with CONVERT(date, …) includes both end days whole,
                                // whatever time part the parameters carry. Rows come back ordered
                                // by voucher number, and the running balance follows that order,
                                // not date order.
                                using (SqlCommand cm = new SqlCommand(sqlCommand, con, transaction))
                                {
                                    cm.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                    cm.Parameters.AddWithValue("@AccountHeadId", AccountHeadComboBox.SelectedItem.Value);
                                    cm.Parameters.AddWithValue("@FromDate", Convert.ToDateTime(fromDate));
                                    cm.Parameters.AddWithValue("@ToDate", Convert.ToDateTime(toDate));

                                    using (SqlDataAdapter dr = new SqlDataAdapter(cm))
                                    {
                                        using (DataTable dt = new DataTable())
                                        {
                                            dr.Fill(dt);

                                            // With no voucher rows, the transaction still commits,
                                            // keeping only the opening row if one was written, and
                                            // the grid shows just that.
                                            int drCount = dt.Rows.Count;
                                            if (drCount > 0)
                                            {
                                                //Start: Fetch Rows from DataTable and Insert Into the TempAccountLedgers Table
                                                for (j = 0; j < drCount; j++)
                                                {
                                                    // The master head id is read from the first result
                                                    // row on every pass. All rows therefore use the same
                                                    // balance rule, chosen by that first row.
                                                    MasterAccountHeadIdHiddenField.Value = dt.Rows[0]["MasterAccountHeadId"].ToString();
                                                    string jvId = dt.Rows[j]["JournalVoucherId"].ToString();
                                                    string valueDateAD = dt.Rows[j]["ValueDateAD"].ToString();
                                                    string valueDateBS = dt.Rows[j]["ValueDateBS"].ToString();
                                                    drCrId = dt.Rows[j]["DrCrId"].ToString();
                                                    // Each row carries its own debit and credit amounts.
                                                    // These are written to the temp table unchanged;
                                                    // only the balance and DrCrId are derived.
                                                    debitTotal = Convert.ToDouble(dt.Rows[j]["DebitAmount"]);
                                                    creditTotal = Convert.ToDouble(dt.Rows[j]["CreditAmount"]);
                                                    string voucherNumber = dt.Rows[j]["VoucherNumber"].ToString();
                                                    string narration = dt.Rows[j]["Narration"].ToString();
                                                    string voucherType = dt.Rows[j]["VoucherType"].ToString();
                                                    string statementReference = dt.Rows[j]["StatementReference"].ToString();

                                                    //Balance Calculation Are Different For Assets+Expenses and Liablities+Income
                                                    if ((MasterAccountHeadIdHiddenField.Value.ToString() == "1") || (MasterAccountHeadIdHiddenField.Value.ToString() == "4"))
                                                    {
                                                        // The running balance is carried between rows
                                                        // through the hidden field. The first pass reads the
                                                        // opening balance, or 0, set before the loop.
                                                        oldBalance = Convert.ToDouble(CumulativeBalanceHiddenField.Value);
                                                        // For master heads 1 and 4, debits raise the balance
                                                        // and credits lower it. DrCrId becomes "1" when the
                                                        // result is positive, "2" when negative and "0" when
                                                        // it is exactly zero.
                                                        balance = oldBalance + debitTotal - creditTotal;
                                                        CumulativeBalanceHiddenField.Value = balance;
                                                        if (balance < 0)
                                                        {
                                                            drCrId = "2";
                                                        }
                                                        else if (balance > 0)
                                                        {
                                                            drCrId = "1";
                                                        }
                                                        else
                                                        {
                                                            drCrId = "0";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // For every other master head the sign is reversed:
                                                        // credits raise the balance. A positive result is
                                                        // marked "2" and a negative one "1".
                                                        oldBalance = Convert.ToDouble(CumulativeBalanceHiddenField.Value);
                                                        balance = oldBalance + creditTotal - debitTotal;
                                                        CumulativeBalanceHiddenField.Value = balance;
                                                        if (balance < 0)
                                                        {
                                                            drCrId = "1";
                                                        }
                                                        else if (balance > 0)
                                                        {
                                                            drCrId = "2";
                                                        }
                                                        else
                                                        {
                                                            drCrId = "0";
                                                        }
                                                    }

                                                    // Unlike the opening-row insert, this one also fills
                                                    // VoucherType, which ShowVoucher later passes to the
                                                    // detail page.
                                                    sqlCommand = @"INSERT INTO TempAccountLedgers(UserSessionId, FiscalYearName, AccountHeadId, 
                                                    AccountHeadName, Name, Address, ContactNumber, Remarks, ValueDate, Particulars, 
                                                    VoucherNumber, DrCrId, DebitAmount, CreditAmount, CumulativeBalanceAmount, VoucherType) 
                                                SELECT @UserSessionId, @FiscalYearName, @AccountHeadId, 
                                                    @AccountHeadName, @Name, @Address, @ContactNumber, @Remarks, @ValueDate, @Particulars, 
                                                    @VoucherNumber, @DrCrId, @DebitAmount, @CreditAmount, @CumulativeBalanceAmount, @VoucherType;";

                                                    using (SqlCommand com = new SqlCommand(sqlCommand, con, transaction))
                                                    {
                                                        com.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                                        com.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                                        // Id and name come straight from the combo box here,
                                                        // while the opening row took them from the
                                                        // AccountHeadOBView result.
                                                        com.Parameters.AddWithValue("@AccountHeadId", AccountHeadComboBox.SelectedItem.Value);
                                                        com.Parameters.AddWithValue("@AccountHeadName", AccountHeadComboBox.SelectedItem.Text);
                                                        com.Parameters.AddWithValue("@Name", NameHiddenField.Value.ToString());
                                                        com.Parameters.AddWithValue("@Address", AddressHiddenField.Value.ToString());
                                                        com.Parameters.AddWithValue("@ContactNumber", ContactNumberHiddenField.Value.ToString());
                                                        com.Parameters.AddWithValue("@Remarks", RemarksHiddenField.Value.ToString());
                                                        // The BS date string from the view is stored, so the
                                                        // grid and totals show BS dates.
                                                        com.Parameters.AddWithValue("@ValueDate", valueDateBS);

                                                        // A non-empty statement reference replaces the
                                                        // narration as the row's Particulars. Otherwise the
                                                        // narration is used.
                                                        if (statementReference == "")
                                                        {
                                                            com.Parameters.AddWithValue("@Particulars", narration);
                                                        }
                                                        else
                                                        {
                                                            com.Parameters.AddWithValue("@Particulars", statementReference);
                                                        }

                                                        com.Parameters.AddWithValue("@VoucherNumber", voucherNumber);
                                                        com.Parameters.AddWithValue("@DrCrId", drCrId);
                                                        com.Parameters.AddWithValue("@DebitAmount", debitTotal);
                                                        com.Parameters.AddWithValue("@CreditAmount", creditTotal);
                                                        com.Parameters.AddWithValue("@VoucherType", voucherType);
                                                        // The stored balance is the signed running value.
                                                        // DrCrId, set above, records its side.
                                                        com.Parameters.AddWithValue("@CumulativeBalanceAmount", balance);

                                                        try
                                                        {
                                                            // A failing row undoes every row inserted so far in
                                                            // this search, including the opening row, and skips
                                                            // the grid refresh and totals.
                                                            com.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException exOB)
                                                        {
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", exOB.Number.ToString(), exOB.Message));
                                                            transaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                                //End: Fetch Rows from DataTable and Insert Into the TempAccountLedgers Table
                                            }
                                        }
                                    }
                                }


                                //Committing The Transaction
                                transaction.Commit();
                                // Committing before the grid binds matters because SqlDataSource1
                                // reads through its own connection and must see the inserted rows.
                                con.Close();

                                // The grid reads only this user's rows, with the user id passed as
                                // a parameter.
                                SqlDataSource1.SelectCommand = "SELECT * FROM TempAccountLedgers WHERE UserSessionId=@UserSessionId;";
                                SqlDataSource1.SelectParameters.Clear();
                                SqlDataSource1.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                // Rebinding the store pushes the fresh rows to the client grid for
                                // this DirectEvent.
                                Store1.DataBind();
                            }
                        }

                        //Debit Total
                        debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("DebitAmount", "TempAccountLedgers", string.Format("UserSessionId='{0}'", LoggedUserIdHiddenField.Value.ToString().Replace("'", "''"))));
                        //Credit Total
                        creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalSumFromTable("CreditAmount", "TempAccountLedgers", string.Format("UserSessionId='{0}'", LoggedUserIdHiddenField.Value.ToString().Replace("'", "''"))));

                        //Balance Total
                        amt = Convert.ToDouble(DataExtractionClass.GetAccountLedgerCumulativeBalance(LoggedUserIdHiddenField.Value.ToString(), FiscalYearComboBox.SelectedItem.Text, AccountHeadComboBox.SelectedItem.Value));

                        // Totals are shown with thousands separators and up to two decimals,
                        // followed by "/-". For example, 1234.5 shows as "1,234.5/-" and 1234
                        // shows as "1,234/-". The debit and credit sums include the opening row
                        // when it was written.
                        DebitTotalField.Text = debitTotal.ToString("#,##0.##") + "/-";
                        CreditTotalField.Text = creditTotal.ToString("#,##0.##") + "/-";
                        // The balance total comes from GetAccountLedgerCumulativeBalance for this
                        // user, fiscal year name and head, not from the balance variable left by
                        // the loop.
                        BalanceTotalField.Text = amt.ToString("#,##0.##") + "/-";
                    }
                }
            }
        }

        /// <summary>
        /// Fills the six BS date boxes from the fiscal year's range. getDate[0] holds the start and
        /// getDate[1] the end. An empty string leaves that side's boxes unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] frmDate = new string[3];
            string[] tDate = new string[3];
            string[] getDate = new string[2];

            //Get Date From Database
            getDate = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            //Start: From Date
            if (getDate[0] != "")
            {
                // Splitting on '/' into at most three parts gives year, month and day. Any further
                // slashes stay in the day part, and fewer than three parts makes the index read
                // throw.
                frmDate = getDate[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = frmDate[0];
                NepaliDateBSMonthFrom.Text = frmDate[1];
                NepaliDateBSDateFrom.Text = frmDate[2];
            }
            //End: From Date

            //Start: To Date
            if (getDate[1] != "")
            {
                // Same year/month/day split for the end date, filling the To boxes.
                tDate = getDate[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = tDate[0];
                NepaliDateBSMonthTo.Text = tDate[1];
                NepaliDateBSDateTo.Text = tDate[2];
            }
            //End: To Date
        }


        //Start: Show Voucher Detail
        protected void ShowVoucher() 
        {
            // The voucher number comes from SelectedDataIdHiddenField and the type from
            // VoucherTypeHiddenField. Neither is checked, so an empty selection opens the detail
            // page with empty values.
            string vn = SelectedDataIdHiddenField.Value.ToString();

            // Builds a raw JavaScript config that loads the detail page with voucher type, voucher
            // number and fiscal year id as parameters. nocache forces a fresh request each time.
            ShowVoucherDetailWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Vouchers/ShowVoucherDetail.aspx', params: { voucherType:'" + VoucherTypeHiddenField.Text + "', voucherNumber: '" + vn + "', fiscalYearId: '" + FiscalYearComboBox.SelectedItem.Value + "'}, nocache: true}"));
            ShowVoucherDetailWindow.SetTitle("भौचर विवरण");
            // The window is reloaded after the load config is set, then shown, so it displays the
            // newly chosen voucher rather than a cached one.
            ShowVoucherDetailWindow.Reload();
            ShowVoucherDetailWindow.Show();
            // The button is disabled again after use, so another row has to be selected before the
            // next click.
            ShowVoucherDetailButton.Disabled = true;
        }
        //End: Show Voucher Detail


        //Start: Excel-PDF Export
        protected void ToExcel(object sender, EventArgs e)
        {
            string title = string.Empty;
            title = AccountHeadComboBox.SelectedItem.Text;
            // FormatTypeHiddenField holds the grid data submitted as JSON.
            // StoreSubmitDataEventArgs turns it into XML for the transform.
            string json = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(json, null);
            XmlNode xml = eSubmit.Xml;

            Response.Clear();
            // The account head name becomes the download file name, with ".xls" appended.
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + title + ".xls");
            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();
            // The spreadsheet content is whatever Excel.xsl produces from the grid XML, written
            // directly to the response stream.
            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            xtExcel.Transform(xml, null, Response.OutputStream);
            // Ending the response stops the rest of the page from rendering into the download.
            Response.End();

        }

        /// <summary>
        /// Renders the submitted grid data as a landscape A4 PDF table: one header row of column
        /// names, then one cell per value. It is built in memory and sent as a download named after
        /// the account head.
        /// </summary>
        protected void ToPdf(object sender, EventArgs e)
        {
            string title = string.Empty;
            title = AccountHeadComboBox.SelectedItem.Text;
            // The whole PDF is built in this stream first. Nothing reaches the response until the
            // document is closed.
            System.IO.MemoryStream PDFData = new System.IO.MemoryStream();

            // A4 turned to landscape, with 10-point margins on every side.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 10, 10);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, PDFData);
            DataSet ds = null;

            string json = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(json, null);
            XmlNode xml = eSubmit.Xml;

            // If the submitted data yields no XML, nothing is written and the request ends without
            // a file.
            if (xml != null)
            {
                System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                // Clearing the resolver keeps the reader from fetching external entities or DTDs
                // named in the submitted XML.
                xmlReader.XmlResolver = null;
                ds = new DataSet();
                // The schema is inferred from the XML, so the PDF columns follow whatever fields
                // the grid submitted, in that order.
                ds.ReadXml(xmlReader, XmlReadMode.InferSchema);
                // No inferred table means no rows to print, so the handler returns before any
                // response is written.
                if (ds.Tables.Count == 0) return;

                int columnCount = ds.Tables[0].Columns.Count;

                iTextSharp.text.pdf.PdfPTable table = new iTextSharp.text.pdf.PdfPTable(columnCount);
                table.DefaultCell.Padding = 4;
                table.WidthPercentage = 100;
                table.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                table.DefaultCell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
                // The first row, the column names, is repeated at the top of each page when the
                // table spans several pages.
                table.HeaderRows = 1;

                table.DefaultCell.BorderWidth = 1;
                table.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                table.DefaultCell.BackgroundColor = iTextSharp.text.BaseColor.White;

                //Write Table Coloumn Headers
                for (int i = 0; i <= columnCount - 1; i++)
                {
                    // Header cells use the raw column names from the inferred schema, in bold blue
                    // Tahoma 10.
                    table.AddCell(new iTextSharp.text.Phrase(ds.Tables[0].Columns[i].ColumnName, iTextSharp.text.FontFactory.GetFont("Tahoma", 10, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));
                }

                // Values are written row by row, one cell per column. Cells fill left to right and
                // wrap every columnCount cells to form table rows.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    for (int i = 0; i <= columnCount - 1; i++)
                    {
                        table.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(193, 211, 236);
                        table.AddCell(new iTextSharp.text.Phrase(dr[i].ToString(), iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                    }
                }

                // The document is opened only after the table is built, and content is added after
                // that.
                document.Open();

                document.Add(new iTextSharp.text.Phrase(Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase(Environment.NewLine));

                // The title is the grid title set during the last search, not the current combo
                // selection.
                document.Add(new iTextSharp.text.Phrase(GridPanel1.Title, iTextSharp.text.FontFactory.GetFont("Trebuchet MS", 18, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(21, 66, 157))));
                document.Add(table);

                document.Add(new iTextSharp.text.Phrase(Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase("Printed On: " + DateTime.Now.ToString(), iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));
                document.Add(new iTextSharp.text.Phrase(Environment.NewLine));
                document.Add(new iTextSharp.text.Phrase("Powered By: IxtaBex (R) - Account Management System | All Rights Reserved", iTextSharp.text.FontFactory.GetFont("Tahoma", 9, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80))));

                // Closing the document finishes writing the PDF into the memory stream, which must
                // happen before its bytes are copied out.
                document.Close();

                // The attachment disposition makes the browser download the file rather than show
                // it inline.
                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + title + ".pdf");
                // All bytes are copied from the memory stream and written in one call, then the
                // output stream is flushed and closed.
                byte[] pdfBytes = PDFData.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();

            }
        }
        //End: Excel-PDF Export
    }
}
