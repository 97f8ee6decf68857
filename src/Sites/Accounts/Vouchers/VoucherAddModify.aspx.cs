/*
 * Runs an Ext.Net page where a user builds one journal voucher and then saves it. While the
 * voucher is being built, its lines live in TempJournalVoucherDetails under UserSessionId, which
 * holds the logged-in user id. The first load clears that user's temp rows, checks that a fiscal
 * year exists, and may pre-fill lines by copying an existing voucher or by generating receipt or
 * payroll entries. After that, the add, remove, blur and select handlers change the temp rows and
 * always re-read the debit and credit totals from the table, not from the grid. AddNewButton_Click
 * validates the voucher and, in one transaction, writes the header, copies the temp lines into
 * JournalVoucherDetails and adds an optional cheque-print row. Hidden fields set on first load
 * carry the user id, fiscal year, voucher type, budget and account type into every later direct
 * event.
 */
using Ext.Net;
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Data.SqlClient;
using System.Configuration;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VoucherAddModify : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Setup runs only on the first request; later direct events do not repeat it and rely on
        /// the hidden-field values written here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Needs a UserId entry in session, because calling ToString on a missing entry
                // throws. Every later query that scopes TempJournalVoucherDetails or
                // TempChequePrint reads this hidden value as the UserSessionId.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                PreparedByTextField.Text = DataExtractionClass.GetUserName(LoggedUserIdHiddenField.Value.ToString());


                // The default voucher date comes from the database server's clock, not the
                // browser's, and is split into the three Bikram Sambat text fields.
                DateTime serverDate = DataExtractionClass.GetServerDate();
                this.LoadCurrentNepaliDate(serverDate.Date);

                // Only the three Nepali date parts are shown and required; the English date picker
                // is hidden and optional because the save handler builds the voucher date from the
                // Nepali parts alone.
                NepaliDateCompositeField.Hidden = false;
                TodayDateField.Hidden = true;
                NepaliDateBSDate.AllowBlank = false;
                NepaliDateBSMonth.AllowBlank = false;
                NepaliDateBSYear.AllowBlank = false;
                TodayDateField.AllowBlank = true;

                // Clear temp tables
                DatabaseOperationClass.ClearTempTable("TempJournalVoucherDetails", LoggedUserIdHiddenField.Value.ToString());
                // Both per-user temp tables are emptied so that lines or cheque rows left from an
                // earlier visit by the same user cannot leak into the new voucher.
                DatabaseOperationClass.ClearTempTable("TempChequePrint", LoggedUserIdHiddenField.Value.ToString());

                // Cheking current fiscal year
                int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                // A fiscal year id of 0 means none is current. The page is disabled and setup
                // stops, so the voucher type, the fiscal year store and field visibility are never
                // set on this path.
                if (currentFiscalYearId == 0)
                {
                    MessageBoxClass.ShowWarningMessage("कृपया भौचर दाखिला गर्नु अघि, आर्थिक वर्ष बनाउनुहोस् ।", false, "");
                    Panel1.Disabled = true;
                    AddModifyFormPanel.Disabled = true;
                    return;
                }
                // This fiscal year id, not the one chosen in the combo, is what
                // AccountHeadComboBox_Select uses to look up available balance and budget.
                FiscalYearIdHiddenField.Value = currentFiscalYearId.ToString();


                /* :: Checking if it is in the edit form :: */
                string formType = Request["formType"];
                // formType chooses between editing, copying an existing voucher and starting a new
                // one. Only the copy branch pre-fills the temp table here; the voucher-type
                // branches below may pre-fill it as well.
                if (formType == "EditForm")
                {
                    // In the edit branch the voucher type is read from the voucherType query key;
                    // the other two branches read VType.
                    VoucherTypeHiddenField.Value = Request["voucherType"];

                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;

                    // Convert.ToInt32 turns a missing selectedId into 0 and throws FormatException
                    // on non-numeric text. The add and reset buttons are hidden in edit mode.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                }
                else if (formType == "CopyVoucher")
                {
                    // A copied voucher is saved as a new one: the voucher number read here only
                    // locates the source lines, and a fresh number is generated at save time.
                    VoucherTypeHiddenField.Value = Request["VType"];
                    string voucherNumber = Request["voucherNumber"];
                    string fiscalYearId = Request["fiscalYearId"];

                    // Copies the source voucher's lines and narration into this user's temp rows
                    // and grid, so totals are already shown when the page opens.
                    LoadVoucherDetails(fiscalYearId, voucherNumber);
                    NepaliDateBSMonth.Focus();
                }
                else
                {
                    // A new voucher starts with an empty temp table and focus on the debit/credit
                    // combo, which is the first field of each line.
                    VoucherTypeHiddenField.Value = Request["VType"];
                    DrCrComboBox.Focus();
                }

                // Setting data for Fiscal Year combo
                FiscalYearSqlDataSource.SelectCommand = @"SELECT * FROM FiscalYears 
                                                            WHERE IsActive = 1 OR IsClosed = 0
                                                        ORDER BY IsActive DESC;";
                // The store lists fiscal years that are active or not closed, with active ones
                // first because of ORDER BY IsActive DESC.
                FiscalYearStore.DataBind();

                // Each voucher type decides which cheque, receiver, tax and supplier panels are
                // shown. The three receipt types hide the cheque and receiver panels, so those
                // values are blank for them at save time.
                if (VoucherTypeHiddenField.Value.ToString() == "Receipt")
                {
                    ChequeDetailsCF.Hidden = true;
                    PaymentReceiverCF.Hidden = true;
                    TaxCalculateCheckBox.Hidden = true;
                    SeparatorLabel.Hidden = true;
                }
                else if (VoucherTypeHiddenField.Value.ToString() == "ReceiptAuto")
                {
                    ChequeDetailsCF.Hidden = true;
                    PaymentReceiverCF.Hidden = true;
                    TaxCalculateCheckBox.Hidden = true;
                    SeparatorLabel.Hidden = true;

                    // Builds receipt lines from this user's cash collection report rows that have
                    // an empty OnlinePaymentTranId.
                    AutoVoucherEntry(LoggedUserIdHiddenField.Value.ToString(), VoucherTypeHiddenField.Value.ToString());
                }
                else if (VoucherTypeHiddenField.Value.ToString() == "ReceiptAutoOnline")
                {
                    ChequeDetailsCF.Hidden = true;
                    PaymentReceiverCF.Hidden = true;
                    TaxCalculateCheckBox.Hidden = true;
                    SeparatorLabel.Hidden = true;

                    // Same generation as ReceiptAuto but for rows with a non-empty
                    // OnlinePaymentTranId. The hidden field's text is then rewritten to Receipt,
                    // so the save handler, which reads Text, labels and redirects it as a plain
                    // receipt.
                    AutoVoucherEntry(LoggedUserIdHiddenField.Value.ToString(), VoucherTypeHiddenField.Value.ToString());
                    VoucherTypeHiddenField.Text = "Receipt";
                }
                else if (VoucherTypeHiddenField.Value.ToString() == "PayrollAutoVoucher1")
                {
                    // Payroll vouchers take the fiscal year and month from the FYID and MID query
                    // keys, not from the page's fiscal year combo.
                    string fiscalYearId = Request["FYID"];
                    string monthId = Request["MID"];

                    ChequeDetailsCF.Hidden = false;
                    PaymentReceiverCF.Hidden = false;
                    TaxCalculateCheckBox.Hidden = false;
                    SeparatorLabel.Hidden = false;

                    AutoPayrollVoucherEntry1(fiscalYearId, monthId);
                    // After the payroll lines are generated, the type becomes Payment, so the save
                    // handler treats the voucher as an expense voucher.
                    VoucherTypeHiddenField.Text = "Payment";
                }
                else if (VoucherTypeHiddenField.Value.ToString() == "PayrollAutoVoucher2")
                {
                    string fiscalYearId = Request["FYID"];
                    string monthId = Request["MID"];

                    ChequeDetailsCF.Hidden = false;
                    PaymentReceiverCF.Hidden = false;
                    TaxCalculateCheckBox.Hidden = false;
                    SeparatorLabel.Hidden = false;

                    AutoPayrollVoucherEntry2(fiscalYearId, monthId);
                    VoucherTypeHiddenField.Text = "Payment";
                }
                else if (VoucherTypeHiddenField.Value.ToString() == "Payment")
                {
                    ChequeDetailsCF.Hidden = false;
                    PaymentReceiverCF.Hidden = false;
                    TaxCalculateCheckBox.Hidden = false;
                    SeparatorLabel.Hidden = false;
                    // Only Payment and the fallback branch show the supplier panel; the payroll
                    // branches leave SuppliersCF untouched.
                    SuppliersCF.Hidden = false;

                    VoucherTypeHiddenField.Text = "Payment";
                }
                else
                {
                    // Any other type, including General or a missing VType, gets every optional
                    // panel shown and is saved with the third voucher-type label.
                    ChequeDetailsCF.Hidden = false;
                    PaymentReceiverCF.Hidden = false;
                    TaxCalculateCheckBox.Hidden = false;
                    SeparatorLabel.Hidden = false;
                    SuppliersCF.Hidden = false;
                }        
            }
        }


        /* :: Add New Button :: */
        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {            
            // To prevent Commit changes Error:
            GridPanel1.Store.Primary.CommitChanges();
            
            // Validating Totals            
            string counts = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.CountTotalItemsInTempTable("Id", "TempJournalVoucherDetails", Convert.ToInt32(LoggedUserIdHiddenField.Value).ToString());

            // Totals are read from the temp table for this user, not from the grid. They feed the
            // on-screen totals, the cheque and received-amount limits, the balance check and the
            // amount in words.
            double debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            double creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            // The format keeps thousands separators and at most two decimals; for example 12345.5
            // shows as "12,345.5/-" and 1000 as "1,000/-".
            DebitTotalDisplayField.Text = debitTotal.ToString("#,##0.##") + "/-";
            CreditTotalDisplayField.Text = creditTotal.ToString("#,##0.##") + "/-";


            
            // valueDateEN is only assigned after the Nepali date parts convert; every earlier exit
            // path returns before the value is used.
            DateTime valueDateEN;
            DateTime selectedDate = TodayDateField.SelectedDate;

            DateTime serverDate = DataExtractionClass.GetServerDate();

            // Checks run in a fixed order and the first failure returns with one message. The
            // order is fiscal year, date parts, date conversion, future date, fiscal range, cheque
            // and received limits, cheque number, line count and balance.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
                return;
            }
            else
            {
                // Setting Date Par:
                string valueDateNP = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                // An empty result from ConvertToEnglishDate is taken as an impossible Nepali date,
                // such as a day beyond the month's length, and focus is sent back to the day
                // field.
                string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                if (englishDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                    return;
                }
                valueDateEN = Convert.ToDateTime(englishDate);

                // The comparison uses the full server DateTime, not its Date part, so a converted
                // date of today at midnight is not later and passes. Any later day is refused.
                if (valueDateEN > serverDate)
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, भौचर मिति आजको मिति भन्दा अगाडिको राख्न मिल्दैन ।", false, "NepaliDateBSDate");
                    return;
                }
                else if (!DataExtractionClass.IsinValidDateRange(valueDateEN, FiscalYearComboBox.SelectedItem.Value))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                    return;
                }
                else
                {
                    string chequeNumber;
                    double chequeAmount;

                    string receivedBy;
                    double receivedAmount;

                    // For Receipt and ReceiptAuto the cheque number, cheque amount, receiver and
                    // received amount are all stored blank or zero, whatever the hidden fields
                    // hold.
                    if (VoucherTypeHiddenField.Value.ToString() == "Receipt")
                    {
                        chequeNumber = "";
                        chequeAmount = 0;

                        receivedBy = "";
                        receivedAmount = 0;
                    }
                    else if (VoucherTypeHiddenField.Value.ToString() == "ReceiptAuto")
                    {
                        chequeNumber = "";
                        chequeAmount = 0;

                        receivedBy = "";
                        receivedAmount = 0;
                    }
                    else
                    {                        
                        // The cheque number is trimmed and upper-cased before it is stored.
                        chequeNumber = ChequeNumberTextField.Text.Trim().ToUpper();
                        
                        // Check if values are not in correct format
                        if (ChequeAmountNumberField.Text.Trim() == "")
                        {
                            chequeAmount = 0;
                        }
                        else
                        {
                            double debitAmount = Convert.ToDouble(debitTotal);
                            chequeAmount = Convert.ToDouble(ChequeAmountNumberField.Text);

                            // Do not allow, chequeAmount is greater than the total amount
                            if (chequeAmount > debitAmount)
                            {
                                MessageBoxClass.ShowWarningMessage("<b>चेकको रकम, जम्मा भौचर रकम भन्दा बढी छ !</b> <br /> " +
                                    string.Format("भौचर रकम: {0} <br/> चेक रकम: {1}", debitAmount.ToString("#,##0.##"), chequeAmount.ToString("#,##0.##")), false, "");
                                return;
                            }
                        }

                        // UpperCaseWords is applied to the receiver name before storage; its exact
                        // casing rule lives in FormProcessingClass.
                        receivedBy = FormProcessingClass.UpperCaseWords(PaymentReceivedByTextField.Text);

                        // Check if values are not in correct format
                        if (ReceivedAmountNumberField.Text.Trim() == "")
                        {
                            receivedAmount = 0;
                        }
                        else
                        {
                            double debitAmount = Convert.ToDouble(debitTotal);
                            // The received amount follows the same rule as the cheque amount:
                            // blank means 0, otherwise it must not be above the debit total.
                            receivedAmount = Convert.ToDouble(ReceivedAmountNumberField.Text);

                            // Do not allow, totalAmount is greater than the debit/credit total amount
                            if (receivedAmount > debitAmount)
                            {
                                MessageBoxClass.ShowWarningMessage("<b>बुझिलिएको रकम, जम्मा भौचर रकम भन्दा बढी छ !</b> <br /> " +
                                    string.Format("भौचर रकम: {0} <br/> बुझिलिएको रकम: {1}", debitAmount.ToString("#,##0.##"), receivedAmount.ToString("#,##0.##")), false, "");
                                return;
                            }
                        }
                    }

                    // Checking Cheque details
                    if(ChequeAmountNumberField.Text != "")
                    {
                        // Whenever the cheque amount field has any text, a cheque number is
                        // required. This applies to every voucher type, including receipts, whose
                        // cheque values are otherwise zeroed.
                        if(ChequeNumberTextField.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया चेक नं. हाल्नुहोस् ।", false, "ChequeNumberTextField");
                            return;
                        }
                    }

                    
                    // counts is compared as text: "0" or "1" lines are refused, so at least two
                    // temp rows, such as one debit and one credit, must exist before the balance
                    // is checked.
                    if (counts == "0" || counts == "1")
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, तपाईले भरेको भौचर पुर्ण छैन । कृपया भौचरको विवरणहरु चेक गर्नुहोस् ।", false, "");
                        return;
                    }

                    else if (debitTotal != creditTotal)
                    {
                        // Debit and credit totals must be exactly equal as doubles; for example
                        // 5,000 against 4,999.99 is refused.
                        MessageBoxClass.ShowWarningMessage("भौचरको जम्मा डेविट रकम र क्रेडिट रकम बराबर छैन !", false, "");
                        return;
                    }

                    else
                    {
                        // Executing Query
                        string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                        string query = string.Empty;

                        // The BS date string is built the same way as valueDateNP and goes into
                        // both the header and any cheque-print row.
                        string valueDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                        string voucherNumber = string.Empty;
                        // The header takes the fiscal year chosen in the combo, the same one the
                        // date was range-checked against.
                        int fiscalYearId = Convert.ToInt32(FiscalYearComboBox.SelectedItem.Value);

                        string journalVoucherId = string.Empty;
                        string drCrId = string.Empty;
                        string accountHeadId;
                        string debitAmount;
                        string creditAmount;
                        string statementReferenceText;
                        string supplierId;
                        bool isTDSCalculated;

                        double totalAmount = Convert.ToDouble(debitTotal);
                        // The amount in words always comes from the debit total, which equals the
                        // credit total at this point.
                        string amountInWords = ApplicationLogic.Utility.NumberToWordsClass.SpellNumberToText(totalAmount.ToString());

                        int loggedUserId = Convert.ToInt32(LoggedUserIdHiddenField.Value);

                        string voucherType = VoucherTypeHiddenField.Text;
                        string tranType;
                        // The stored VoucherType is one of three labels: Payment and both payroll
                        // types share the expense label, all receipt kinds share the income label,
                        // and anything else gets the general label.
                        if(voucherType == "Payment")
                        {
                            tranType = "खर्च";
                        }
                        else if(voucherType == "Receipt")
                        {
                            tranType = "आम्दानी";
                        }
                        else if(voucherType == "ReceiptAuto")
                        {
                            tranType = "आम्दानी";
                        }
                        else if(voucherType == "ReceiptAutoOnline")
                        {
                            tranType = "आम्दानी";
                        }
                        else if(voucherType == "PayrollAutoVoucher1")
                        {
                            tranType = "खर्च";
                        }
                        else if(voucherType == "PayrollAutoVoucher2")
                        {
                            tranType = "खर्च";
                        }
                        else
                        {
                            tranType = "गोश्वारा";
                        }

                        // Inserting new Jv Number
                        voucherNumber = DataExtractionClass.GenerateJournalVoucherNumber(fiscalYearId);

                        // The header insert, the detail copy and the optional cheque-print insert
                        // share one connection and transaction. Each SQL failure rolls back and
                        // returns, so a voucher header is never left without its lines. The
                        // voucher number is generated just before this, outside the transaction.
                        using (SqlConnection connection = new SqlConnection(connectionString))
                        {
                            connection.Open();

                            // Start a local transaction.
                            SqlTransaction trans = connection.BeginTransaction();

                            try
                            {
                                // INSERT…SELECT followed by SELECT SCOPE_IDENTITY() returns the
                                // new header id in the same batch. ExecuteScalar reads it, and it
                                // becomes the foreign key of every detail row and part of the
                                // uploaded file's name.
                                query = @"INSERT INTO JournalVouchers(ValueDateAD, ValueDateBS, FiscalYearId, VoucherNumber, 
                                    Narration, AmountInWords, VoucherPreparedBy, VoucherType, 
                                    ChequeNumber, ChequeAmount, PaymentReceivedBy, ReceivedAmount, IsAcPayee, EntryByUserId) 
                                SELECT @ValueDateAD, @ValueDateBS, @FiscalYearId, @VoucherNumber, 
                                    @Narration, @AmountInWords, @VoucherPreparedBy, @VoucherType, 
                                    @ChequeNumber, @ChequeAmount, @PaymentReceivedBy, @ReceivedAmount, @IsAcPayee, @EntryByUserId;
                                SELECT SCOPE_IDENTITY();";

                                using (SqlCommand command = new SqlCommand(query, connection, trans))
                                {
                                    // ::JournalVouchers::
                                    command.Parameters.AddWithValue("@ValueDateAD", valueDateEN);
                                    command.Parameters.AddWithValue("@ValueDateBS", valueDateBS);
                                    command.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                    command.Parameters.AddWithValue("@VoucherNumber", voucherNumber);
                                    command.Parameters.AddWithValue("@Narration", FormProcessingClass.UpperCaseFirstWord(NarrationTextArea.Text.Trim()));
                                    command.Parameters.AddWithValue("@AmountInWords", amountInWords);
                                    command.Parameters.AddWithValue("@VoucherPreparedBy", loggedUserId);
                                    command.Parameters.AddWithValue("@VoucherType", tranType);
                                    command.Parameters.AddWithValue("@ChequeNumber", chequeNumber);
                                    command.Parameters.AddWithValue("@ChequeAmount", chequeAmount);
                                    command.Parameters.AddWithValue("@PaymentReceivedBy", receivedBy);
                                    command.Parameters.AddWithValue("@ReceivedAmount", receivedAmount);
                                    // IsAcPayee is taken straight from the checkbox value for
                                    // every voucher type, even when the cheque fields are hidden.
                                    command.Parameters.AddWithValue("@IsAcPayee", IsAcPayeeCheckBox.Value);
                                    
                                    // EntryByUserId comes from the session while VoucherPreparedBy
                                    // comes from the hidden field; both were set from the same
                                    // session key on first load.
                                    command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                    try
                                    {
                                        // If the header insert fails, the error number and message
                                        // are shown, the transaction is rolled back and the method
                                        // returns before any detail row is written.
                                        journalVoucherId = command.ExecuteScalar().ToString();
                                    }                                    
                                    catch (SqlException sqlException)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                        trans.Rollback();
                                        return;
                                    }
                                }
                            
                                // Transfering data from TempJounalVoucherDetails to JournalVoucherDetails
                                query = @"SELECT * FROM TempJournalVoucherDetails WHERE UserSessionId=@UserSessionId ORDER BY DrCrId;";

                                // The temp rows are read through the same transaction, ordered by
                                // DrCrId, so debit lines (1) are copied before credit lines (2).
                                using (SqlCommand command = new SqlCommand(query, connection, trans))
                                {
                                    command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                    {
                                        using (DataTable ds = new DataTable())
                                        {
                                            adapter.Fill(ds);
                                            // Each temp row becomes one JournalVoucherDetails row
                                            // tied to the new header id. A failed insert rolls
                                            // back everything, including the header.
                                            int rowCount = ds.Rows.Count;  // Getting total number of items

                                            for (int i = 0; i < rowCount; i++)
                                            {
                                                // Setting the fetched value to variable
                                                accountHeadId = ds.Rows[i]["AccountHeadId"].ToString();
                                                drCrId = ds.Rows[i]["DrCrId"].ToString();
                                                debitAmount = ds.Rows[i]["DebitAmount"].ToString();
                                                creditAmount = ds.Rows[i]["CreditAmount"].ToString();
                                                statementReferenceText = ds.Rows[i]["StatementReference"].ToString();
                                                supplierId = ds.Rows[i]["SupplierId"].ToString();
                                                // IsTDSCalculated is read from the temp row but is
                                                // only kept when the row names a supplier.
                                                isTDSCalculated = Convert.ToBoolean(ds.Rows[i]["IsTDSCalculated"]);

                                                query = @"INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, 
                                                            DebitAmount, CreditAmount, StatementReference, 
                                                            SupplierId, IsTDSCalculated) 
                                                        SELECT @JournalVoucherId, @AccountHeadId, @DrCrId, 
                                                            @DebitAmount, @CreditAmount, @StatementReference, 
                                                            @SupplierId, @IsTDSCalculated;";

                                                using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                                {
                                                    _command.Parameters.AddWithValue("@JournalVoucherId", journalVoucherId);
                                                    _command.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                    _command.Parameters.AddWithValue("@DrCrId", drCrId);
                                                    _command.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                                    _command.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                                    _command.Parameters.AddWithValue("@StatementReference", statementReferenceText);

                                                    // A SupplierId of "0" means no supplier; it is
                                                    // stored as NULL with IsTDSCalculated false. Lines
                                                    // copied by LoadVoucherDetails carry 0 in this
                                                    // column.
                                                    if(supplierId == "0")
                                                    {
                                                        _command.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                                                        _command.Parameters.AddWithValue("@IsTDSCalculated", false);
                                                    }
                                                    else
                                                    {
                                                        _command.Parameters.AddWithValue("@SupplierId", supplierId);
                                                        _command.Parameters.AddWithValue("@IsTDSCalculated", isTDSCalculated);
                                                    }                                                                                                       

                                                    try
                                                    {
                                                        _command.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException sqlException)
                                                    {
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                                        trans.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Enting Data in cheque print part
                                if (ChequeAmountNumberField.Text != "")
                                {
                                    // Inserting in TempChequePrinting
                                    string amountInWordsCheque = ApplicationLogic.Utility.NumberToWordsClass.SpellNumberToText(chequeAmount.ToString());
                                    // A cheque-print row is queued only when the cheque amount
                                    // field has text. Its amount in words is spelled from the
                                    // cheque amount, not the voucher total, so 2,000 out of a
                                    // 5,000 voucher prints as two thousand.
                                    query = @"INSERT INTO TempChequePrint(UserSessionId, ReceivedBy, ValueDateBS, ChequeAmount, AmountInWords, IsAcPayee)
                                                    SELECT @UserSessionId, @ReceivedBy, @ValueDateBS, @ChequeAmount, @AmountInWords, @IsAcPayee;";

                                    using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                    {
                                        _command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        _command.Parameters.AddWithValue("@ReceivedBy", receivedBy);
                                        _command.Parameters.AddWithValue("@ValueDateBS", valueDateBS);
                                        _command.Parameters.AddWithValue("@ChequeAmount", chequeAmount);
                                        _command.Parameters.AddWithValue("@AmountInWords", amountInWordsCheque);
                                        _command.Parameters.AddWithValue("@IsAcPayee", IsAcPayeeCheckBox.Value);

                                        try
                                        {
                                            _command.ExecuteNonQuery();
                                        }
                                        catch (SqlException sqlException)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                            trans.Rollback();
                                            return;
                                        }
                                    }
                                }

                                // Commit the transaction.                                
                                trans.Commit();
                                // Commit comes before the file and redirect steps, so a failed
                                // image save later does not undo the saved voucher. It only stops
                                // the redirect to the print preview.
                                connection.Close();
                                connection.Dispose();
                                
                                // ::FILE RESIZING AND SAVING CODE::                                
                                if (DocsFUF.PostedFile.FileName != "")
                                {
                                    // Uploaded documents go to a folder named after the current
                                    // database, so each database keeps its voucher images apart.
                                    string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                                    // Setting Image Upload Path
                                    string folderPath = string.Format(@"D:\Database Backup\Voucher Docs\{0}", databaseName);

                                    // CreateDirectory does nothing if the folder already exists.
                                    // An IOException here is reported as a missing D: drive and
                                    // ends the handler after the voucher has been committed.
                                    try
                                    {
                                        Directory.CreateDirectory(folderPath);
                                    }
                                    catch (IOException)
                                    {
                                        MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP");
                                        return;
                                    }                                    

                                    // Getting file name via JV Id
                                    string fileName;
                                    try
                                    {
                                        // The file name comes from the new header id; for example,
                                        // id 57 gives JVID-57.jpg. The upload is first saved under
                                        // /Resources/TempFiles and then resized into the database
                                        // folder under the same name.
                                        fileName = string.Format("JVID-{0}.jpg", journalVoucherId);

                                        // Saving the image to the data directory & Resing the image and saving to NQ folder
                                        DocsFUF.PostedFile.SaveAs(Server.MapPath(string.Format("/Resources/TempFiles/{0}", fileName)));
                                        FormProcessingClass.ResizeAndSaveImage(
                                            fileName,
                                            string.Format("{0}\\{1}", folderPath, fileName),
                                            500,
                                            0);                                        
                                    }
                                    catch(HttpException httpException)
                                    {
                                        // Only an HttpException from saving or resizing is caught
                                        // here; it is shown and the handler returns without
                                        // redirecting.
                                        MessageBoxClass.ShowErrorMessage(httpException.Message, true, "NP");
                                        return;
                                    }
                                }


                                // All three branches redirect to the same print preview with the
                                // new header id and the voucher type text, so the type only
                                // reaches the preview through the query string.
                                if (VoucherTypeHiddenField.Text == "General")
                                {
                                    Response.Redirect(string.Format("~/Sites/Accounts/Vouchers/VoucherPrintPreview.aspx?JVId={0}&VType={1}", journalVoucherId, VoucherTypeHiddenField.Text.ToString()));
                                    return;
                                }
                                else if (VoucherTypeHiddenField.Text == "Payment")
                                {
                                    Response.Redirect(string.Format("~/Sites/Accounts/Vouchers/VoucherPrintPreview.aspx?JVId={0}&VType={1}", journalVoucherId, VoucherTypeHiddenField.Text.ToString()));
                                    return;
                                }
                                else
                                {
                                    Response.Redirect(string.Format("~/Sites/Accounts/Vouchers/VoucherPrintPreview.aspx?JVId={0}&VType={1}", journalVoucherId, VoucherTypeHiddenField.Text.ToString()));
                                    return;
                                }
                            }
                            catch (SqlException sqlException)
                            {
                                // Catches SqlExceptions raised elsewhere in the try block, such as
                                // while filling the temp-row table, and rolls back the open
                                // transaction.
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                                trans.Rollback();
                                return;
                            }
                        }
                    }                    
                }
            }
        }
        
        
        /* :: MASTER ACCOUNT HEAD SELECT EVENT :: */
        protected void MasterAccountHeadComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // The old account head choice is cleared before the store is rebound, so a head from
            // the previous master cannot stay selected.
            AccountHeadComboBox.Clear();
            AccountHeadComboBox.SelectedItem.Text = "";
            AccountHeadComboBox.SelectedItem.Value = null;

            AccountHeadsSqlDataSource.SelectParameters.Clear();
            // The head list is rebuilt from a stored procedure that takes the chosen master head
            // id as its only parameter.
            AccountHeadsSqlDataSource.SelectParameters.Add("MasterAccountHeadId", MasterAccountHeadComboBox.SelectedItem.Value);
            AccountHeadsSqlDataSource.SelectCommand =
                "EXEC LowerLevelChildAccountHeadsAsPerMasterAccountHead @MasterAccountHeadId ";
            AccountHeadStore.DataBind();
        }


        /* :: ADD TO TABLE BUTTON CLICKED :: */
        protected void AddToTableButton_Click()
        {
            // Variable declaration
            string query;
            string _error = string.Empty;

            // Reached through the AddToTable direct method. It validates one line, checks the
            // budget for debits, inserts the line into this user's temp rows, copies amounts into
            // the payment fields when the type allows, and refreshes the grid and totals.
            string accountHeadId = AccountHeadComboBox.SelectedItem.Value;


            /* Validations */
            if (AccountHeadComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया लेखा खाताको नाम छान्नुहोस् !", false, "");
                return;
            }
            // Each required field is checked in turn (account head, debit/credit choice, amount),
            // and the first empty one stops the handler with its own message.
            if (DrCrComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया खाताको प्रकार छान्नुहोस् !", false, "");
                return;
            }
            if (AmountField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् !", false, "");
                return;
            }




            // The available balance comes from the label that AccountHeadComboBox_Select fills.
            // Adding the new amount gives the balance after this line; for example, 8,000
            // available plus a 3,000 entry gives 11,000.
            double balanceAvailable = Convert.ToDouble(AvailableBalanceLabel.Text);
            double totalBalance = balanceAvailable + Convert.ToDouble(AmountField.Text.Trim());

            // The budget limit applies only to debit lines (value "1") and only when the stored
            // budget is zero or more. With a budget of 10,000 the 11,000 example is refused; a
            // negative stored budget skips the check.
            if (DrCrComboBox.SelectedItem.Value == "1")
            {
                if (Convert.ToDouble(BudgetAmountHiddenField.Value) >= 0)
                {
                    if (totalBalance > Convert.ToDouble(BudgetAmountHiddenField.Value))
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b> यस शिर्षकको खर्च रकम बजेटमा तोकेको भन्दा बढी छ ! </b> <br/>
                                                            कृपया बजेटमा रकम थप गर्नुहोस् ।", false, "");
                        return;
                    }
                }
            }



            // Calculating Debit Credit
            double debitAmount;
            double creditAmount;
            // The amount goes into the debit column for value "1" and into the credit column for
            // any other value; the other column is 0, so each temp row is one-sided.
            if (DrCrComboBox.SelectedItem.Value == "1")
            {
                debitAmount = Convert.ToDouble(AmountField.Text);
                creditAmount = 0;
            }
            else
            {
                debitAmount = 0;
                creditAmount = Convert.ToDouble(AmountField.Text);
            }

            // Main Query
            query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, 
                                    DrCrId, DebitAmount, CreditAmount, StatementReference, SupplierId, SupplierName, IsTDSCalculated) 
                                SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, 
                                    @DrCrId, @DebitAmount, @CreditAmount, @StatementReference, @SupplierId, @SupplierName, @IsTDSCalculated;";

            // The command has no connection of its own; it runs through
            // DatabaseOperationClass.ExecuteNonQuery, which returns a status string instead of a
            // row count.
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                command.Parameters.AddWithValue("@AccountHeadId", AccountHeadComboBox.SelectedItem.Value);
                command.Parameters.AddWithValue("@AccountHeadName", AccountHeadComboBox.SelectedItem.Text);
                command.Parameters.AddWithValue("@DrCrId", DrCrComboBox.SelectedItem.Value);
                command.Parameters.AddWithValue("@DebitAmount", debitAmount);
                command.Parameters.AddWithValue("@CreditAmount", creditAmount);
                command.Parameters.AddWithValue("@StatementReference", FormProcessingClass.UpperCaseFirstWord(StatementReferenceTextField.Text));

                // When no supplier is selected, the supplier id and name are stored as empty
                // strings and TDS as false.
                if (SuppliersComboBox.SelectedItem.Text == "")
                {
                    command.Parameters.AddWithValue("@SupplierId", "");
                    command.Parameters.AddWithValue("@SupplierName", "");
                    command.Parameters.AddWithValue("@IsTDSCalculated", false);
                }
                else
                {
                    command.Parameters.AddWithValue("@SupplierId", SuppliersComboBox.SelectedItem.Value);
                    command.Parameters.AddWithValue("@SupplierName", SuppliersComboBox.SelectedItem.Text);
                    command.Parameters.AddWithValue("@IsTDSCalculated", TDSCalculateCheckBox.Value);
                }

                try
                {                    
                    _error = DatabaseOperationClass.ExecuteNonQuery(command);
                    
                    // Only the string "1" counts as success. Any other returned text is shown as
                    // the error, and the grid, fields and totals are left as they were.
                    if (_error == "1") // 1 Means Ok
                    {
                        // For Payment and General vouchers, a blank receiver name takes the
                        // supplier's name, and the line amount may be copied into the cheque and
                        // received fields.
                        if (VoucherTypeHiddenField.Value.ToString() == "Payment" || VoucherTypeHiddenField.Value.ToString() == "General")
                        {   
                            // Setting Received By:
                            if(PaymentReceivedByTextField.Text.Trim() == "")
                            {
                                PaymentReceivedByTextField.Text = SuppliersComboBox.SelectedItem.Text;
                            }

                            // Setting Values to Appropirate Cheque Amount Field and Receieved Amount Field
                            if(AccountTypeHiddenField.Value.ToString() == "2")
                            {
                                // Payment                                
                                ChequeAmountNumberField.Text = AmountField.Text.Trim();
                                // Account type "2" copies the line amount into both the cheque and
                                // received fields; "3" copies it only into the received field;
                                // other types copy nothing. Each qualifying line overwrites the
                                // previous value instead of adding to it.
                                ReceivedAmountNumberField.Text = AmountField.Text.Trim();
                            }
                            else if (AccountTypeHiddenField.Value.ToString() == "3")
                            {
                                // Supplier                              
                                ReceivedAmountNumberField.Text = AmountField.Text.Trim(); 
                            }
                            else
                            {
                                // Others
                            }
                        }

                        // The grid source is reset to this user's temp rows in DrCrId order and
                        // rebound, so the new line appears with debits first.
                        TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                        string.Format(@"SELECT * FROM TempJournalVoucherDetails WHERE UserSessionId='{0}' ORDER BY DrCrId;",
                        Convert.ToInt32(LoggedUserIdHiddenField.Value));
                        JournalVoucherStore.DataBind();

                        // Clearing some fields
                        AccountHeadComboBox.Text = "";
                        // The line-entry fields are cleared and focus returns to the debit/credit
                        // combo for the next line; the supplier and TDS choices are reset as well.
                        DrCrComboBox.Text = "";
                        AmountField.Clear();
                        StatementReferenceTextField.Clear();
                        DrCrComboBox.Focus();

                        SuppliersComboBox.Text = "";
                        TDSCalculateCheckBox.Checked = false;

                        // Calculating Total Debit and Credit amount and displaying them to label
                        double debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                        double creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                        // Totals are read again from the table after the insert, so they include
                        // the new line.
                        DebitTotalDisplayField.Text = debitTotal.ToString("#,##0.##") + "/-";
                        CreditTotalDisplayField.Text = creditTotal.ToString("#,##0.##") + "/-";
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(_error, false, "");
                    }                    
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlException.Number.ToString(), sqlException.Message), false, "");
                }
            }
        }

        /* :: REMOVE FROM GRID BUTTON CLICK :: */
        protected void RemoveFromGridButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            double debitTotal;
            double creditTotal;
            string result = string.Empty;
            // The delete matches both the row id and the session user, so it only removes a row
            // that belongs to this user's voucher.
            string query = @"DELETE FROM TempJournalVoucherDetails WHERE Id=@Id AND UserSessionId=@UserSessionId;";

            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("Id", SelectedIdHiddenField.Value);
                command.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());

                try
                {
                    // As in AddToTableButton_Click, "1" from ExecuteNonQuery means success; any
                    // other text is shown and nothing is refreshed.
                    result = DatabaseOperationClass.ExecuteNonQuery(command);

                    // On success the grid and both totals are rebuilt from the table, so the
                    // removed line's amount drops out of the totals.
                    if (result == "1")
                    {
                        TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                        string.Format(@"SELECT * FROM TempJournalVoucherDetails WHERE UserSessionId='{0}';",
                        Convert.ToInt32(LoggedUserIdHiddenField.Value));
                        JournalVoucherStore.DataBind();

                        debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                        creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                        DebitTotalDisplayField.Text = debitTotal.ToString("#,##0.##") + "/-";
                        CreditTotalDisplayField.Text = creditTotal.ToString("#,##0.##") + "/-";
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the other handlers, this one catches every exception type, not only
                    // SqlException, and shows its message.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        /* :: DrCrComboBox Select Function :: */
        protected void DrCrComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Choosing debit or credit clears the account head and pre-fills the amount with
            // whatever would balance the voucher.
            AccountHeadComboBox.Clear();
            AccountHeadComboBox.SelectedItem.Text = "";
            
            double debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            double creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));

            double totalDr;
            // For a debit the suggestion is credits minus debits; for a credit it is debits minus
            // credits. A negative difference shows 0. For example, with debits 5,000 and credits
            // 3,000, choosing credit suggests 2,000 and choosing debit suggests 0.
            if (DrCrComboBox.SelectedItem.Value == "1") // DR
            {
                /* Difference = C - D; */
                totalDr = creditTotal - debitTotal;
                if (totalDr < 0)
                {
                    AmountField.Text = "0";
                }
                else
                {
                    AmountField.Text = totalDr.ToString();
                }
            }
            else // CR
            {                
                /* Difference = D - C; */
                totalDr = debitTotal - creditTotal;
                if (totalDr < 0)
                {
                    AmountField.Text = "0";
                }
                else
                {
                    AmountField.Text = totalDr.ToString();
                }
            }            
        }

        protected void AccountHeadComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Nothing is looked up while no head is selected. Otherwise the available balance, the
            // budget and the account type are fetched for the current fiscal year stored in the
            // hidden field. AddToTableButton_Click later reads these values for its budget check
            // and its cheque and received-amount filling.
            if (AccountHeadComboBox.SelectedItem.Text == "") return;
            else
            {
                // Pulling Out available Amount
                AvailableBalanceLabel.Text = DataExtractionClass.GetAvailableAccountBalance(
                    FiscalYearIdHiddenField.Value.ToString(),
                    AccountHeadComboBox.SelectedItem.Value.ToString()).ToString();

                // Pulling Out Budget Amount
                BudgetAmountHiddenField.Value = DataExtractionClass.GetAccountBudgetAmount(
                    FiscalYearIdHiddenField.Value.ToString(),
                    AccountHeadComboBox.SelectedItem.Value.ToString()
                );

                // Getting Account Type                
                AccountTypeHiddenField.Value = DataExtractionClass.GetAccountType(AccountHeadComboBox.SelectedItem.Value, false);
            }
        }

        protected void TaxCalculateCheckBox_Check(object sender, DirectEventArgs e)
        {
            // Checking the box opens an empty tax calculator with focus on its base amount;
            // unchecking it only hides the calculator.
            if (TaxCalculateCheckBox.Checked)
            {
                TaxCalculationCF.Hidden = false;
                TaxCalculateableAmountField.Focus();
                TaxCalculateableAmountField.Clear();
                TaxAmountField.Clear();
            }
            else
            {
                TaxCalculationCF.Hidden = true;
            }
        }

        protected void TaxCalculateButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Both the base amount and the percentage are required; each missing one shows its own
            // message and moves focus to that field.
            if (TaxCalculateableAmountField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया कर कट्टा गर्नुपर्ने रकम हाल्नुहोस् ।", false, "TaxCalculateableAmountField");
                return;
            }
            else if (TaxAmountField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया कर प्रतिशत हाल्नुहोस् ।", false, "TaxAmountField");
                return;
            }
            else
            {
                double taxCalculatableAmount = Convert.ToDouble(TaxCalculateableAmountField.Text);
                double taxAmountPercent = Convert.ToDouble(TaxAmountField.Text);
                // TaxAmountField holds a percentage, not an amount. For example, a base of 20,000
                // at 1.5 gives 20000 × 1.5 / 100 = 300.
                double taxCalculatedValue = (taxCalculatableAmount * taxAmountPercent) / 100;

                // The result becomes the pending line amount, and the calculator closes and
                // unchecks itself; no temp row is written until the line is added.
                AmountField.Text = taxCalculatedValue.ToString();
                TaxCalculateCheckBox.Checked = false;
                TaxCalculationCF.Hidden = true;
            }
        }

        protected void DebitAmount_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            // The grid store's pending edits are committed on the client side, and the totals are
            // then read from the database table, not from the edited grid values.
            GridPanel1.Store.Primary.CommitChanges();
            
            // Sum Debit Credit amounts
            double debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            double creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            DebitTotalDisplayField.Text = debitTotal.ToString("#,##0.##") + "/-";
            CreditTotalDisplayField.Text = creditTotal.ToString("#,##0.##") + "/-";
        }

        protected void CreditAmount_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            // Same refresh as DebitAmount_Blur: commit the store's pending edits and show totals
            // read from the table.
            GridPanel1.Store.Primary.CommitChanges();
            
            // Sum Debit Credit amounts
            double debitTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            double creditTotal = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
            DebitTotalDisplayField.Text = debitTotal.ToString("#,##0.##") + "/-";
            CreditTotalDisplayField.Text = creditTotal.ToString("#,##0.##") + "/-";
        }

        

        /* :: FUNCTIONS :: */
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] dateValue = new string[3];
            string fullNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // The converted date is split on '/' into at most three parts, which are read as year,
            // month and day in that order.
            dateValue = fullNepaliDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = dateValue[2];
            NepaliDateBSMonth.Text = dateValue[1];
            NepaliDateBSYear.Text = dateValue[0];
        }

        /// <summary>
        /// Builds receipt lines in this user's temp table from TempCashCollectionReport inside one
        /// transaction. It writes one credit line per particular, then discount, fine and
        /// outstanding lines, then adds the total advance to a single advance line. Any SQL error,
        /// a missing advance head or an empty report rolls back every row this method inserted.
        /// </summary>
        protected void AutoVoucherEntry(string loggedUserId, string voucherType)
        {
            // Auto Entry for Receipt Voucher
            int count = 0;
            int drCrId;
            string particularsId;
            string particulars;
            string accountHeadId;
            string accountHeadName;
            double totalAmount;
            double fine;
            double advanceAmount;
            double discount;
            double outstandingAmount;
            double debitAmount;
            double creditAmount;
            // These running totals collect the rounded advance, discount and fine amounts from
            // every grouped row for the three closing lines and the advance update.
            double totalAdvance = 0;
            double totalDiscount = 0;
            double totalFine = 0;


            //  Remaining outstanding
            double remainingOutstandingAmount = 0;



            // The connection and transaction belong to this method alone; the grid and totals are
            // refreshed only after the commit.
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                SqlTransaction trans = connection.BeginTransaction();

                #region TempCashCollectionReport
                string query;

                // ReceiptAuto takes report rows with an empty OnlinePaymentTranId; every other
                // caller (ReceiptAutoOnline) takes rows with a non-empty one.
                if(voucherType == "ReceiptAuto")
                {
                    // Rows are grouped per particular. The TotalAmount column becomes total − fine
                    // + discount + outstanding; for example 1,000, 50, 20 and 100 give 1,070, and
                    // that figure is credited to the particular's account head.
                    query = @"SELECT ParticularsId, Particulars, SUM(TotalAmount) - SUM(Fine) + SUM(Discount) + SUM(OutstandingAmount) AS TotalAmount,
                                SUM(Fine) AS Fine, SUM(AdvanceAmount) AS AdvanceAmount, SUM(Discount) AS Discount,
                                SUM(OutstandingAmount) AS OutstandingAmount 
                            FROM TempCashCollectionReport 
                            WHERE UserSessionId=@UserSessionId AND OnlinePaymentTranId = '' 
                            GROUP BY ParticularsId, Particulars 
                            ORDER BY ParticularsId;";
                }
                else
                {
                    query = @"SELECT ParticularsId, Particulars, SUM(TotalAmount) - SUM(Fine) + SUM(Discount) + SUM(OutstandingAmount) AS TotalAmount,
                                SUM(Fine) AS Fine, SUM(AdvanceAmount) AS AdvanceAmount, SUM(Discount) AS Discount,
                                SUM(OutstandingAmount) AS OutstandingAmount 
                            FROM TempCashCollectionReport 
                            WHERE UserSessionId=@UserSessionId AND OnlinePaymentTranId <> '' 
                            GROUP BY ParticularsId, Particulars 
                            ORDER BY ParticularsId;";
                }
                
                using (SqlCommand command = new SqlCommand(query, connection, trans))
                {
                    command.Parameters.AddWithValue("@UserSessionId", loggedUserId);

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        using (DataTable ds = new DataTable())
                        {
                            adapter.Fill(ds);

                            // Zero grouped rows means there is nothing to post, which is handled
                            // by the else branch below.
                            if (ds.Rows.Count > 0)
                            {
                                // The loop runs count + 3 times. Indexes below count are report
                                // rows; count is the discount line, count + 1 the fine line and
                                // count + 2 the outstanding line. For example, 4 particulars give
                                // indexes 0 to 6.
                                count = ds.Rows.Count;

                                // Total Rows + 3 [To add Fine, Discount & Actual Outstanding]
                                for (int i = 0; i < ds.Rows.Count + 3; i++)
                                {
                                    if(i < count)
                                    {
                                        // Setting the fetched value to variable
                                        particularsId = Convert.ToString(ds.Rows[i]["ParticularsId"]);
                                        particulars = Convert.ToString(ds.Rows[i]["Particulars"]);

                                        // Each report row produces a credit line (DrCrId 2) for
                                        // its particular's total.
                                        totalAmount = Convert.ToDouble(ds.Rows[i]["TotalAmount"]);
                                        fine = Convert.ToDouble(ds.Rows[i]["Fine"]);
                                        advanceAmount = Convert.ToDouble(ds.Rows[i]["AdvanceAmount"]);
                                        discount = Convert.ToDouble(ds.Rows[i]["Discount"]);
                                        outstandingAmount = Convert.ToDouble(ds.Rows[i]["OutstandingAmount"]);

                                        // In this case it is credit
                                        drCrId = 2;

                                        // Calculating total adavance
                                        totalAdvance = totalAdvance + Math.Round(advanceAmount, MidpointRounding.AwayFromZero);

                                        // Calculating total Discount
                                        totalDiscount = totalDiscount + Math.Round(discount, MidpointRounding.AwayFromZero);

                                        // Calculating total Fine
                                        totalFine = totalFine + Math.Round(fine, MidpointRounding.AwayFromZero);

                                        // Particular "3" reduces the running outstanding by its
                                        // total and is never posted as a line of its own. Other
                                        // particulars add their outstanding. For example, a row
                                        // with outstanding 200 followed by particular 3 with
                                        // outstanding 0 and total 150 leaves 200 + 0 − 150 = 50.
                                        if (particularsId == "3") // If it is Old Outstanding
                                        {
                                            // Fetching the outstanding from current month [from temp cashcollection report]                                            
                                            remainingOutstandingAmount = remainingOutstandingAmount + outstandingAmount - totalAmount;
                                            // The running outstanding is rounded away from zero
                                            // after each step, so 12.5 becomes 13 before the next
                                            // row is added.
                                            remainingOutstandingAmount = Math.Round(remainingOutstandingAmount, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            // If it is New Outstanding
                                            remainingOutstandingAmount = remainingOutstandingAmount + outstandingAmount;
                                            remainingOutstandingAmount = Math.Round(remainingOutstandingAmount, MidpointRounding.AwayFromZero);
                                        }

                                        // For debit amount, setting 0
                                        debitAmount = 0;
                                        creditAmount = totalAmount;                                            
                                    }
                                    else
                                    {
                                        
                                        if (i == count)
                                        {
                                            // Fetching Discount
                                            particularsId = DataExtractionClass.GetOtherTariffSettingsId("छुट");
                                            // The discount line is a debit for the summed, rounded
                                            // discounts; its account head comes from the tariff
                                            // setting found by the literal name.
                                            drCrId = 1;

                                            debitAmount = totalDiscount;
                                            creditAmount = 0;
                                        }
                                        else if(i == count + 1)
                                        {
                                            // Fetching Fine
                                            particularsId = DataExtractionClass.GetOtherTariffSettingsId("हर्जाना");
                                            // The fine line is a credit for the summed, rounded
                                            // fines.
                                            drCrId = 2;

                                            debitAmount = 0;
                                            creditAmount = totalFine;
                                        }
                                        else
                                        {
                                            // Fetching outstanding
                                            particularsId = DataExtractionClass.GetOtherTariffSettingsId("बक्यौता");
                                            

                                            // A remaining outstanding of zero or more is posted as
                                            // a debit; a negative one is posted as a credit of its
                                            // absolute value, so −75 becomes a credit of 75.
                                            if(remainingOutstandingAmount >= 0)
                                            {
                                                drCrId = 1;

                                                debitAmount = remainingOutstandingAmount;
                                                creditAmount = 0;
                                            }
                                            else
                                            {
                                                drCrId = 2;

                                                debitAmount = 0;
                                                creditAmount = remainingOutstandingAmount * -1;
                                            }                                                                                                
                                        }
                                    }

                                    // Any line whose particular id is "3" is skipped here, so that
                                    // particular only affects the outstanding figure.
                                    if(particularsId != "3")
                                    {
                                        // The account head is found by tariff settings id and only
                                        // the first match is used. If no head maps to the tariff,
                                        // the line is skipped without a message and the voucher
                                        // may not balance.
                                        query = @"SELECT AccountHeadId, AccountHeadName FROM AccountHeads 
                                                    WHERE TariffSettingsId=@TariffSettingsId;";
                                        using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                        {
                                            _command.Parameters.AddWithValue("@TariffSettingsId", particularsId);
                                            using (SqlDataAdapter _adapter = new SqlDataAdapter(_command))
                                            {
                                                using (DataTable _ds = new DataTable())
                                                {
                                                    _adapter.Fill(_ds);
                                                    if (_ds.Rows.Count > 0)
                                                    {
                                                        accountHeadId = Convert.ToString(_ds.Rows[0]["AccountHeadId"]);
                                                        accountHeadName = Convert.ToString(_ds.Rows[0]["AccountHeadName"]);

                                                        query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, 
                                                                    AccountHeadName, DrCrId, DebitAmount, CreditAmount, StatementReference) 
                                                                SELECT @UserSessionId, @AccountHeadId, 
                                                                    @AccountHeadName, @DrCrId, @DebitAmount, @CreditAmount, @StatementReference;";

                                                        using (SqlCommand command1 = new SqlCommand(query, connection, trans))
                                                        {
                                                            command1.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                                                            command1.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                            command1.Parameters.AddWithValue("@AccountHeadName", accountHeadName);
                                                            command1.Parameters.AddWithValue("@DrCrId", drCrId);
                                                            // Both amounts are rounded away from zero as they
                                                            // are inserted; the statement reference is left
                                                            // empty.
                                                            command1.Parameters.AddWithValue("@DebitAmount", Math.Round(debitAmount, MidpointRounding.AwayFromZero));
                                                            command1.Parameters.AddWithValue("@CreditAmount", Math.Round(creditAmount, MidpointRounding.AwayFromZero));
                                                            command1.Parameters.AddWithValue("@StatementReference", "");

                                                            try
                                                            {
                                                                command1.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException ex)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                                                trans.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    
                                }
                            }
                            else
                            {
                                // An empty collection report shows an information message and
                                // rolls back; no temp rows are written.
                                MessageBoxClass.ShowInformationMessage("भौचर दाखिला गर्न, नगद संकलन रिर्पोटमा कुनै विवरण भेटिएन ।", false, "");
                                trans.Rollback();
                                return;
                            }
                        }
                    }                        

                    // Adding Advance outstanding in the main heads
                    query = @"SELECT AccountHeadId FROM TempJournalVoucherDetails
                                    WHERE UserSessionId=@UserSessionId AND AccountHeadName=N'अग्रिम जम्मा';";
                    // The advance line is found by account head name. Convert.ToString on the null
                    // returned when no row matches yields "", which is what the next test checks.
                    using (SqlCommand _command2 = new SqlCommand(query, connection, trans))
                    {
                        _command2.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                        try
                        {
                            accountHeadId = Convert.ToString(_command2.ExecuteScalar());
                            if (accountHeadId == "")
                            {
                                // Now, entry for advance
                                query = @"SELECT AccountHeadId FROM AccountHeads 
                                            WHERE AccountHeadName=N'अग्रिम जम्मा' AND IsActive=1;";
                                using (SqlCommand _command1 = new SqlCommand(query, connection, trans))
                                {
                                    try
                                    {
                                        // If no temp row has the advance head, an active account
                                        // head with that name is looked up. If none exists, the
                                        // user is warned and the rollback also removes the lines
                                        // inserted above.
                                        accountHeadId = Convert.ToString(_command1.ExecuteScalar());
                                        if (accountHeadId == "")
                                        {
                                            MessageBoxClass.ShowWarningMessage("कृपया (अग्रिम जम्मा) नामको लेखा शिर्षक बनाउनुहोस् वा सक्रिय गर्नुहोस् ।", false, "");
                                            trans.Rollback();
                                            return;
                                        }
                                        else
                                        {
                                            query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, 
                                                                            DrCrId, DebitAmount, CreditAmount, StatementReference)
                                                        SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, 
                                                            @DrCrId, @DebitAmount, @CreditAmount, @StatementReference;";
                                            using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                            {
                                                _command.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                                                _command.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                _command.Parameters.AddWithValue("@AccountHeadName", "अग्रिम जम्मा");
                                                // The advance line is created as a credit with zero
                                                // amounts; the update below then fills in its
                                                // amount.
                                                _command.Parameters.AddWithValue("@DrCrId", 2);
                                                _command.Parameters.AddWithValue("@DebitAmount", 0);
                                                _command.Parameters.AddWithValue("@CreditAmount", 0);
                                                _command.Parameters.AddWithValue("@StatementReference", "");

                                                try
                                                {
                                                    _command.ExecuteNonQuery();
                                                }
                                                catch (SqlException ex)
                                                {
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                                    trans.Rollback();
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                        trans.Rollback();
                                        return;
                                    }
                                }                                    
                            }
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                            trans.Rollback();
                            return;
                        }
                    }

                    // Updating Credit Amount
                    query = @"UPDATE TempJournalVoucherDetails SET CreditAmount=CreditAmount+@CreditAmount 
                                    WHERE UserSessionId=@UserSessionId AND AccountHeadName=N'अग्रिम जम्मा';";
                    using (SqlCommand _command3 = new SqlCommand(query, connection, trans))
                    {
                        // The summed advance is added to the advance line's credit instead of
                        // replacing it, so an existing advance row keeps its amount and gains the
                        // total. A total of 0 leaves a zero line in place.
                        _command3.Parameters.AddWithValue("@CreditAmount", totalAdvance);
                        _command3.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                        try
                        {
                            _command3.ExecuteNonQuery();
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                            trans.Rollback();
                            return;
                        }
                    }


                    // Commit the transaction
                    trans.Commit();


                    // After the commit the grid is rebound and the totals are recomputed from the
                    // table, so any imbalance from skipped lines shows on screen.
                    connection.Close();
                    connection.Dispose();

                    TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                        string.Format(@"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId='{0}'
                                                                                            ORDER BY DrCrId;",
                        Convert.ToInt32(LoggedUserIdHiddenField.Value));
                    JournalVoucherStore.DataBind();

                    // Clearing some fields
                    AccountHeadComboBox.Text = "";
                    DrCrComboBox.Text = "";
                    AmountField.Clear();
                    StatementReferenceTextField.Clear();
                    DrCrComboBox.Focus();

                    // Calculating Total Debit and Credit amount and displaying them to label
                    debitAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                    creditAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                    DebitTotalDisplayField.Text = debitAmount.ToString("#,##0.##") + "/-";
                    CreditTotalDisplayField.Text = creditAmount.ToString("#,##0.##") + "/-";
                }

                #endregion
            }
        }

        /// <summary>
        /// Creates ten payroll lines in this user's temp table from the month's PaySlipView sums:
        /// three debits for pay and allowances, and seven credits for deductions. All ten are
        /// inserted in one transaction. Zero lines are deleted afterwards in a separate statement.
        /// </summary>
        protected void AutoPayrollVoucherEntry1(string fiscalYearId, string monthId)
        {
            // Autp voucher entry for payroll 
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlTransaction trans = connection.BeginTransaction();

                // Variable Declaration
                string query;
    
                // The arrays have ten fixed slots: slots 0 to 2 hold debit lines (DrCrId "1") and
                // slots 3 to 9 hold credit lines (DrCrId "2"). Each slot's head comes from a
                // payroll mapping key.
                string[] accountHeadId = new string[10];
                string[] accountHeadName = new string[10];

                string[] debitAmounts = new string[10];
                string[] creditAmounts = new string[10];
                string[] drCrId = new string[10];

                double netSalary, specialAllowanceAdd, miscAdd, fesitvalAllowanceAdd;
                double pfDeduct, insuranceDeduct, nLaganiDeduct, wfDeduct, miscDeduct, taxDeduct, absentDeduct;


                #region Payroll Auto Entry 1

                // First try to get the details of Payslip View
                query = @"SELECT SUM(NetSalary) AS NetSalary, SUM(SpecialAllowanceAdd) AS SpecialAllowanceAdd, SUM(MiscAdd) AS MiscAdd, 
                                SUM(FestivalAllowanceAdd) AS FestivalAllowanceAdd, SUM(ProvidentFundDeduct) AS ProvidentFundDeduct, 
                                SUM(InsuranceDeduct) AS InsuranceDeduct, SUM(WellfareFundDeduct) AS WellfareFundDeduct, 
                                SUM(NagarikLaganiDeduct) AS NagarikLaganiDeduct, SUM(MiscDeduct) AS MiscDeduct, 
                                SUM(TaxDeduct) AS TaxDeduct, SUM(AbsentDeduct) AS AbsentDeduct
                            FROM PaySlipView
                                WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId;";
                // The query reads the FYID and MID values passed from Page_Load, not the page's
                // current fiscal year.
                using (SqlCommand command = new SqlCommand(query, connection, trans))
                {
                    command.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                    command.Parameters.AddWithValue("@MonthId", monthId);

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        using (DataTable ds = new DataTable())
                        {
                            adapter.Fill(ds);
                            // SUM over no matching payslips still returns one row with NULLs, so a
                            // NULL NetSalary is treated as "no payroll data".
                            if (ds.Rows.Count > 0 && ds.Rows[0]["NetSalary"] != DBNull.Value)
                            {
                                netSalary = Convert.ToDouble(ds.Rows[0]["NetSalary"]);
                                specialAllowanceAdd = Convert.ToDouble(ds.Rows[0]["SpecialAllowanceAdd"]);
                                miscAdd = Convert.ToDouble(ds.Rows[0]["MiscAdd"]);
                                fesitvalAllowanceAdd = Convert.ToDouble(ds.Rows[0]["FestivalAllowanceAdd"]);
                                
                                pfDeduct = Convert.ToDouble(ds.Rows[0]["ProvidentFundDeduct"]);
                                insuranceDeduct = Convert.ToDouble(ds.Rows[0]["InsuranceDeduct"]);
                                nLaganiDeduct = Convert.ToDouble(ds.Rows[0]["NagarikLaganiDeduct"]);
                                wfDeduct = Convert.ToDouble(ds.Rows[0]["WellfareFundDeduct"]);
                                miscDeduct = Convert.ToDouble(ds.Rows[0]["MiscDeduct"]);
                                taxDeduct = Convert.ToDouble(ds.Rows[0]["TaxDeduct"]);
                                absentDeduct = Convert.ToDouble(ds.Rows[0]["AbsentDeduct"]);

                                
                                // Setting the fetched value to variable
                                // Salary Heads
                                accountHeadId[0] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("17");
                                accountHeadName[0] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("17");
                                // The first debit combines net salary and festival allowance; for
                                // example, 500,000 and 50,000 give 550,000. Amounts are kept as
                                // strings until they become parameters.
                                debitAmounts[0] = Convert.ToString(netSalary + fesitvalAllowanceAdd);
                                creditAmounts[0] = "0";
                                drCrId[0] = "1";

                                accountHeadId[1] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("3");
                                accountHeadName[1] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("3");
                                debitAmounts[1] = Convert.ToString(specialAllowanceAdd);
                                creditAmounts[1] = "0";
                                drCrId[1] = "1";

                                accountHeadId[2] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("10");
                                accountHeadName[2] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("10");
                                debitAmounts[2] = Convert.ToString(miscAdd);
                                creditAmounts[2] = "0";
                                drCrId[2] = "1";

                                // If credit amount, setting 0 and remaining i==1 signifies the credit amounts
                                accountHeadId[3] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("5");
                                // Deductions become credits, so the voucher balances when the
                                // payslip sums themselves balance.
                                accountHeadName[3] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("5");
                                debitAmounts[3] = "0";
                                creditAmounts[3] = Convert.ToString(pfDeduct);
                                drCrId[3] = "2";

                                accountHeadId[4] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("6");
                                accountHeadName[4] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("6");
                                debitAmounts[4] = "0";
                                creditAmounts[4] = Convert.ToString(insuranceDeduct);
                                drCrId[4] = "2";

                                accountHeadId[5] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("19");
                                accountHeadName[5] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("19");
                                debitAmounts[5] = "0";
                                creditAmounts[5] = Convert.ToString(nLaganiDeduct);
                                drCrId[5] = "2";

                                accountHeadId[6] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("7");
                                accountHeadName[6] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("7");
                                debitAmounts[6] = "0";
                                creditAmounts[6] = Convert.ToString(wfDeduct);
                                drCrId[6] = "2";

                                accountHeadId[7] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("8");
                                accountHeadName[7] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("8");
                                debitAmounts[7] = "0";
                                creditAmounts[7] = Convert.ToString(miscDeduct);
                                drCrId[7] = "2";

                                accountHeadId[8] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("9");
                                accountHeadName[8] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("9");
                                debitAmounts[8] = "0";
                                creditAmounts[8] = Convert.ToString(taxDeduct);
                                drCrId[8] = "2";

                                accountHeadId[9] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("18");
                                accountHeadName[9] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("18");
                                debitAmounts[9] = "0";
                                creditAmounts[9] = Convert.ToString(absentDeduct);
                                drCrId[9] = "2";



                                // Executing a Loop
                                for (int i = 0; i < 10; i++)
                                {
                                    // All ten slots are inserted even when an amount is 0; the
                                    // later delete removes the lines where both sides are zero.
                                    query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, 
                                                    DrCrId, DebitAmount, CreditAmount, StatementReference)
                                                SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, 
                                                    @DrCrId, @DebitAmount, @CreditAmount, @StatementReference;";
                                    using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                    {
                                        _command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        _command.Parameters.AddWithValue("@AccountHeadId", accountHeadId[i]);
                                        _command.Parameters.AddWithValue("@AccountHeadName", accountHeadName[i]);
                                        _command.Parameters.AddWithValue("@DrCrId", drCrId[i]);
                                        _command.Parameters.AddWithValue("@DebitAmount", debitAmounts[i]);
                                        _command.Parameters.AddWithValue("@CreditAmount", creditAmounts[i]);
                                        _command.Parameters.AddWithValue("@StatementReference", "");

                                        try
                                        {
                                            _command.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                            trans.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no payslip data, an information message is shown and the
                                // transaction is rolled back before any line is inserted.
                                MessageBoxClass.ShowInformationMessage("भौचर दाखिला गर्न, तलब भरपाई रिर्पोटमा कुनै विवरण भेटिएन ।", false, "");
                                trans.Rollback();
                                return;
                            }
                        }
                    }
                }

                // Commit the transaction.
                trans.Commit();

                connection.Close();
                connection.Dispose();

                // Runs after the commit and outside the transaction. It removes every zero-debit,
                // zero-credit temp row for this user, not only the payroll lines added here.
                DataExtractionClass.ExecuteNoResultQuery(string.Format(@"DELETE FROM TempJournalVoucherDetails 
                                                                                    WHERE UserSessionId='{0}' AND 
                                                                                        DebitAmount=0 AND CreditAmount=0;",
                                                                                    Convert.ToInt32(LoggedUserIdHiddenField.Value)));
                        

                // The grid and totals are refreshed in the same way as after the other automatic
                // entries.
                TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                    string.Format(@"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId='{0}'
                                                                                            ORDER BY DrCrId;",
                    Convert.ToInt32(LoggedUserIdHiddenField.Value));
                JournalVoucherStore.DataBind();

                // Clearing some fields
                AccountHeadComboBox.Text = "";
                DrCrComboBox.Text = "";
                AmountField.Clear();
                StatementReferenceTextField.Clear();
                DrCrComboBox.Focus();

                // Calculating Total Debit and Credit amount and displaying them to label
                double debitAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                double creditAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                DebitTotalDisplayField.Text = debitAmount.ToString("#,##0.##") + "/-";
                CreditTotalDisplayField.Text = creditAmount.ToString("#,##0.##") + "/-";
                #endregion
            }
        }

        /// <summary>
        /// Creates seven payroll deduction lines, all debits (DrCrId "1"), from the month's
        /// PaySlipView sums, using the same mapping keys that AutoPayrollVoucherEntry1 credits. No
        /// credit line is generated here, so AddNewButton_Click will refuse the save until credit
        /// lines of the same total are added.
        /// </summary>
        protected void AutoPayrollVoucherEntry2(string fiscalYearId, string monthId)
        {
            // Autp voucher entry for payroll 
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlTransaction trans = connection.BeginTransaction();

                // Variable Declaration
                string query;

                // Seven fixed slots, one per deduction total, in the same order as the credit
                // slots of AutoPayrollVoucherEntry1.
                string[] accountHeadId = new string[7];
                string[] accountHeadName = new string[7];

                string[] debitAmounts = new string[7];
                string[] creditAmounts = new string[7];
                string[] drCrId = new string[7];

                double pfDeduct, insuranceDeduct, nLaganiDeduct, wfDeduct, miscDeduct, taxDeduct, absentDeduct;


                #region Payroll Auto Entry 2

                // First try to get the details of Payslip View
                query = @"SELECT SUM(ProvidentFundDeduct) AS ProvidentFundDeduct, SUM(InsuranceDeduct) AS InsuranceDeduct, 
                                SUM(WellfareFundDeduct) AS WellfareFundDeduct, SUM(NagarikLaganiDeduct) AS NagarikLaganiDeduct, 
                                SUM(MiscDeduct) AS MiscDeduct, 
                                SUM(TaxDeduct) AS TaxDeduct, SUM(AbsentDeduct) AS AbsentDeduct
                            FROM PaySlipView
                                WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId;";
                using (SqlCommand command = new SqlCommand(query, connection, trans))
                {
                    command.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                    command.Parameters.AddWithValue("@MonthId", monthId);

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        using (DataTable ds = new DataTable())
                        {
                            adapter.Fill(ds);
                            // A NULL provident fund sum is taken to mean no payslip rows matched
                            // the fiscal year and month.
                            if (ds.Rows.Count > 0 && ds.Rows[0]["ProvidentFundDeduct"] != DBNull.Value)
                            {
                                pfDeduct = Convert.ToDouble(ds.Rows[0]["ProvidentFundDeduct"]);
                                insuranceDeduct = Convert.ToDouble(ds.Rows[0]["InsuranceDeduct"]);
                                nLaganiDeduct = Convert.ToDouble(ds.Rows[0]["NagarikLaganiDeduct"]);
                                wfDeduct = Convert.ToDouble(ds.Rows[0]["WellfareFundDeduct"]);
                                miscDeduct = Convert.ToDouble(ds.Rows[0]["MiscDeduct"]);
                                taxDeduct = Convert.ToDouble(ds.Rows[0]["TaxDeduct"]);
                                absentDeduct = Convert.ToDouble(ds.Rows[0]["AbsentDeduct"]);



                                // Setting the fetched value to variable
                                accountHeadId[0] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("5");
                                accountHeadName[0] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("5");
                                // Each deduction sum is posted as a debit with a zero credit.
                                debitAmounts[0] = Convert.ToString(pfDeduct);
                                creditAmounts[0] = "0";
                                drCrId[0] = "1";

                                accountHeadId[1] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("6");
                                accountHeadName[1] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("6");
                                debitAmounts[1] = Convert.ToString(insuranceDeduct);
                                creditAmounts[1] = "0";
                                drCrId[1] = "1";

                                accountHeadId[2] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("19");
                                accountHeadName[2] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("19");
                                debitAmounts[2] = Convert.ToString(nLaganiDeduct);
                                creditAmounts[2] = "0";
                                drCrId[2] = "1";

                                accountHeadId[3] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("7");
                                accountHeadName[3] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("7");
                                debitAmounts[3] = Convert.ToString(wfDeduct);
                                creditAmounts[3] = "0";
                                drCrId[3] = "1";

                                accountHeadId[4] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("8");
                                accountHeadName[4] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("8");
                                debitAmounts[4] = Convert.ToString(miscDeduct);
                                creditAmounts[4] = "0";
                                drCrId[4] = "1";

                                accountHeadId[5] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("9");
                                accountHeadName[5] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("9");
                                debitAmounts[5] = Convert.ToString(taxDeduct);
                                creditAmounts[5] = "0";
                                drCrId[5] = "1";

                                accountHeadId[6] = DataExtractionClass.GetAccountHeadIdForPayrollMapping("18");
                                accountHeadName[6] = DataExtractionClass.GetAccountHeadNameForPayrollMapping("18");
                                debitAmounts[6] = Convert.ToString(absentDeduct);
                                creditAmounts[6] = "0";
                                drCrId[6] = "1";

                                // Executing a Loop
                                for (int i = 0; i < 7; i++)
                                {
                                    // One insert runs per slot inside the transaction; the first
                                    // failure rolls back every line inserted before it.
                                    query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, 
                                                    DrCrId, DebitAmount, CreditAmount, StatementReference)
                                                SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, 
                                                    @DrCrId, @DebitAmount, @CreditAmount, @StatementReference;";
                                    using (SqlCommand _command = new SqlCommand(query, connection, trans))
                                    {
                                        _command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                        _command.Parameters.AddWithValue("@AccountHeadId", accountHeadId[i]);
                                        _command.Parameters.AddWithValue("@AccountHeadName", accountHeadName[i]);
                                        _command.Parameters.AddWithValue("@DrCrId", drCrId[i]);
                                        _command.Parameters.AddWithValue("@DebitAmount", debitAmounts[i]);
                                        _command.Parameters.AddWithValue("@CreditAmount", creditAmounts[i]);
                                        _command.Parameters.AddWithValue("@StatementReference", "");

                                        try
                                        {
                                            _command.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                            trans.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no payslip data, the same information message as
                                // AutoPayrollVoucherEntry1 is shown and nothing is kept.
                                MessageBoxClass.ShowInformationMessage("भौचर दाखिला गर्न, तलब भरपाई रिर्पोटमा कुनै विवरण भेटिएन ।", false, "");
                                trans.Rollback();
                                return;
                            }
                        }
                    }
                }

                // Commit the transaction.
                trans.Commit();

                connection.Close();
                connection.Dispose();

                // Removes every zero-amount temp row for this user after the commit, in the same
                // way as AutoPayrollVoucherEntry1.
                DataExtractionClass.ExecuteNoResultQuery(string.Format(@"DELETE FROM TempJournalVoucherDetails 
                                                                                    WHERE UserSessionId='{0}' AND 
                                                                                        DebitAmount=0 AND CreditAmount=0;",
                                                                                    Convert.ToInt32(LoggedUserIdHiddenField.Value)));

                TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                    string.Format(@"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId='{0}'
                                                                                            ORDER BY DrCrId;",
                    Convert.ToInt32(LoggedUserIdHiddenField.Value));
                JournalVoucherStore.DataBind();

                // Clearing some fields
                AccountHeadComboBox.Text = "";
                DrCrComboBox.Text = "";
                AmountField.Clear();
                StatementReferenceTextField.Clear();
                DrCrComboBox.Focus();

                // Calculating Total Debit and Credit amount and displaying them to label
                double debitAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                double creditAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                DebitTotalDisplayField.Text = debitAmount.ToString("#,##0.##") + "/-";
                CreditTotalDisplayField.Text = creditAmount.ToString("#,##0.##") + "/-";
                #endregion
            }
        }

        /// <summary>
        /// Copies every line of an existing voucher, chosen by fiscal year and voucher number, into
        /// this user's temp rows. It also copies that voucher's narration and fills the grid and
        /// totals.
        /// </summary>
        protected void LoadVoucherDetails(string fiscalYearId, string voucherNumber)
        {
            double debitAmount;
            double creditAmount;

            // Copy From Journal Voucher Details TO TempCopyVoucherDetails
            string query = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, DrCrId, 
                                DebitAmount, CreditAmount, StatementReference, SupplierId, SupplierName)
                            SELECT @UserSessionId, AccountHeadId, AccountHeadName, DrCrId,
                                DebitAmount, CreditAmount, StatementReference, 0, '' 
                            FROM JournalVoucherView 
                                WHERE FiscalYearId=@FiscalYearId AND VoucherNumber=@VoucherNumber;";

            // Copied lines always get SupplierId 0 and an empty supplier name; at save time 0
            // becomes NULL, so supplier links from the source voucher are not carried over.
            using (SqlCommand command = new SqlCommand(query))
            {
                command.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                command.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                command.Parameters.AddWithValue("@VoucherNumber", voucherNumber);

                try
                {
                    // Inserting Jv Details
                    DatabaseOperationClass.ExecuteNonQuery(command);

                    // The narration is read with the same fiscal year and voucher number.
                    // Convert.ToString turns a missing result into an empty narration.
                    query = @"SELECT Narration FROM JournalVouchers 
                                WHERE FiscalYearId=@FiscalYearId AND VoucherNumber=@VoucherNumber;";
                    using (SqlCommand _command = new SqlCommand(query))
                    {
                        _command.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                        _command.Parameters.AddWithValue("@VoucherNumber", voucherNumber);
                        try
                        {
                            NarrationTextArea.Text = Convert.ToString(DatabaseOperationClass.GetScalarValue(_command));
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                            return;
                        }
                    }


                    // Generating out data
                    TempJournalVoucherDetailsSqlDataSource.SelectCommand =
                        string.Format(@"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId='{0}'
                                                                                            ORDER BY DrCrId;",
                        Convert.ToInt32(LoggedUserIdHiddenField.Value));
                    // The grid shows the copied lines in DrCrId order, and the totals shown
                    // afterwards come from the table.
                    JournalVoucherStore.DataBind();

                    
                    debitAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "DebitAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                    creditAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount("TempJournalVoucherDetails", "CreditAmount",
                                                        string.Format("UserSessionId='{0}'", Convert.ToInt32(LoggedUserIdHiddenField.Value))));
                    DebitTotalDisplayField.Text = debitAmount.ToString("#,##0.##") + "/-";
                    CreditTotalDisplayField.Text = creditAmount.ToString("#,##0.##") + "/-";
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowErrorMessage(sqlException.Message, false, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// The DirectMethod attribute lets client-side Ext.Net script call this server method
        /// directly; it only forwards to AddToTableButton_Click, which reads its inputs from the
        /// posted form fields.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTableButton_Click();
        }
    }
}
