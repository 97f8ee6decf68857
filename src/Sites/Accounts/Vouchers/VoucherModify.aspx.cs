/*
 * Edits an existing journal voucher, picked by the fiscal year id and voucher number in the query
 * string. On the first request the header controls are filled from JournalVouchers, and the
 * voucher's lines are copied into TempJournalVoucherDetails under the logged user's id. The grid's
 * data source reads that table, and adding or removing a row changes only that working table.
 * Saving checks the date and the debit/credit balance, rewrites the header and turns each working
 * row into an update, insert or delete on JournalVoucherDetails in one transaction. It then stores
 * an optional attached image. The row handlers and the save all find their working rows through
 * the user id that Page_Load stores, so that value must be set before any of them runs.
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

namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VoucherModify : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs the setup only on the first request, so the working table and the controls are not
        /// reset by later postbacks or direct events.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Later postbacks skip this block, so rows added or removed since the page opened stay
            // in the working table until the save reads them.
            if (!IsPostBack)
            {
                // The user id is kept in a hidden field because every query on
                // TempJournalVoucherDetails filters its UserSessionId column by it. A missing
                // Session["UserId"] entry throws here, before anything is loaded.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // All three date parts are required on the client as well; AddNewButton_Click
                // checks for empty text again on the server.
                NepaliDateBSDate.AllowBlank = false;
                NepaliDateBSMonth.AllowBlank = false;
                NepaliDateBSYear.AllowBlank = false;

                // The working table name and this user's id are handed over before
                // LoadVoucherDetails copies the voucher's lines in under the same id.
                DatabaseOperationClass.ClearTempTable("TempJournalVoucherDetails", LoggedUserIdHiddenField.Value.ToString());

                // Convert.ToInt32 turns a missing query value into 0 and throws FormatException on
                // text that is not a number. Both values are later passed back to SQL as strings
                // through ToString().
                SelectedId.Value = Convert.ToInt32(Request["voucherNumber"]);
                FiscalYearIdHiddenField.Value = Convert.ToInt32(Request["fiscalYearId"]);

                // The header must be loaded first, because it sets JournalVoucherIdHiddenField,
                // which AddRowButton_Click later writes into new working rows.
                LoadDetails();

                // Copies the stored lines into the working table and binds the grid. The same two
                // hidden values select both the header and these lines.
                LoadVoucherDetails(FiscalYearIdHiddenField.Value.ToString(), SelectedId.Value.ToString());
            }
        }

        /// <summary>
        /// Saves the edited voucher. The checks run in this order: date parts present, date
        /// converts, date not after the server date, date inside the fiscal year, and debit total
        /// equal to credit total. Any failing check shows a message and writes nothing. Only when
        /// all pass does it open one transaction for the header and all line changes. The image
        /// upload comes after the commit.
        /// </summary>
        protected void AddNewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // This is called before any validation, so it runs even when the save is later
            // refused.
            GridPanel1.Store.Primary.CommitChanges();

            DateTime serverDate = DataExtractionClass.GetServerDate();

            // Any empty part stops the save with a warning and no field focus (empty control id).
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "");
            }
            else
            {
                // The text form of the date is built from the three parts and saved unchanged into
                // ValueDateBS. LoadDetails later splits that stored value on '/'.
                string valueDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                // An empty result from the conversion means the parts do not form a valid date.
                // That case is caught before Convert.ToDateTime could throw on it.
                string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                if (englishDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                    return;
                }
                // The converted string is parsed into a DateTime, and only its Date part is
                // written to ValueDateAD further down.
                DateTime valueDateAD = Convert.ToDateTime(englishDate);

                int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

                // A date later than the server's current date is refused. For example, a date one
                // day ahead of the server date shows the warning and focuses the day field.
                if (valueDateAD > serverDate)  //validate future date
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, भौचर मिति आजको मिति भन्दा अगाडिको राख्न मिल्दैन ।", false, "NepaliDateBSDate");
                }
                else if (!DataExtractionClass.IsinValidDateRange(valueDateAD, FiscalYearIdHiddenField.Value.ToString()))
                {
                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                }
                else
                {
                    // The user id is placed inside a quoted SQL literal in the filter text passed
                    // to GetTotalCalculatedAmount, so each single quote is doubled to keep that
                    // literal intact.
                    string userSessionIdLiteral = LoggedUserIdHiddenField.Value.ToString().Replace("'", "''");
                    // Both totals are taken over all of this user's working rows, including rows
                    // flagged as removed. RemoveRecord sets a removed row's amounts to 0, so such
                    // rows add nothing to either sum.
                    double totalDebitAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount(
                                                    "TempJournalVoucherDetails", "DebitAmount", string.Format("UserSessionId='{0}'", userSessionIdLiteral)));
                    double totalCreditAmount = Convert.ToDouble(DataExtractionClass.GetTotalCalculatedAmount(
                                                    "TempJournalVoucherDetails", "CreditAmount", string.Format("UserSessionId='{0}'", userSessionIdLiteral)));

                    // The sums must be exactly equal. For example, debit 1500 and credit 1500
                    // passes, while debit 1500 and credit 1499.5 shows the warning and saves
                    // nothing.
                    if (totalDebitAmount != totalCreditAmount)
                    {
                        MessageBoxClass.ShowWarningMessage("भौचरको जम्मा डेविट रकम र क्रेडिट रकम बराबर छैन !", false, "");
                    }
                    else
                    {
                        //update JournalVoucher first
                        string amountInWords = NumberToWordsClass.SpellNumberToText(totalDebitAmount.ToString());

                        // The save opens its own connection and transaction, not the
                        // DatabaseOperationClass helpers, so the header update and every line
                        // change commit or roll back together.
                        string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                        using (SqlConnection cn = new SqlConnection(connectionString))
                        {
                            cn.Open();

                            // Each command below is created with this transaction. Every
                            // SqlException path rolls it back and returns, so no partial line
                            // changes are kept.
                            using (SqlTransaction trans = cn.BeginTransaction())
                            {
                                string queryString;
                                string journalVoucherId, journalVoucherDetailId, accountHeadId, statementReference, supplierId;
                                string debitAmount, creditAmount;
                                bool isRecordRemoved;
                                bool isTDSCalculated;

                                // The header row is matched by FiscalYearId and VoucherNumber, the
                                // same pair LoadDetails read it by. EntryDate1 takes the database
                                // server's GETDATE(), not the web server's clock.
                                queryString = @"UPDATE JournalVouchers SET ValueDateAD=@ValueDateAD, ValueDateBS=@ValueDateBS, 
                                Narration=@Narration, VoucherType=@VoucherType, AmountInWords=@AmountInWords,
                                ChequeNumber=@ChequeNumber, ChequeAmount=@ChequeAmount, IsAcPayee=@IsAcPayee,
                                PaymentReceivedBy=@PaymentReceivedBy, ReceivedAmount=@ReceivedAmount, 
                                EntryDate1=GETDATE(), EntryByUserId=@EntryByUserId  
                            WHERE FiscalYearId=@FiscalYearId AND VoucherNumber=@VoucherNumber";
                                // Every value is added as a string or a control value, so SQL
                                // Server converts them to the column types when the command runs.
                                using (SqlCommand cmd = new SqlCommand(queryString, cn, trans))
                                {
                                    cmd.Parameters.AddWithValue("@ValueDateAD", valueDateAD.Date);
                                    cmd.Parameters.AddWithValue("@ValueDateBS", valueDateBS);
                                    cmd.Parameters.AddWithValue("@Narration", NarrationTextArea.Text.Trim());
                                    // The combo box value is stored as VoucherType and is compared
                                    // below against the same literal used in
                                    // VoucherTypeComboBox_Select.
                                    cmd.Parameters.AddWithValue("@VoucherType", VoucherTypeComboBox.SelectedItem.Value);
                                    cmd.Parameters.AddWithValue("@AmountInWords", amountInWords);
                                    // For that voucher type the cheque fields are hidden on the
                                    // form, so an empty cheque number and a zero amount are saved
                                    // instead of whatever text the hidden fields still hold.
                                    if (VoucherTypeComboBox.SelectedItem.Value == "आम्दानी")
                                    {
                                        cmd.Parameters.AddWithValue("@ChequeNumber", "");
                                        cmd.Parameters.AddWithValue("@ChequeAmount", "0");
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddWithValue("@ChequeNumber", ChequeNumberTextField.Text.Trim());
                                        cmd.Parameters.AddWithValue("@ChequeAmount", ChequeAmountNumberField.Text.Trim());
                                    }
                                    // IsAcPayee, PaymentReceivedBy and ReceivedAmount are written
                                    // from the controls for every voucher type, including the one
                                    // that hides them.
                                    cmd.Parameters.AddWithValue("@IsAcPayee", IsAcPayeeCheckBox.Value);
                                    cmd.Parameters.AddWithValue("@PaymentReceivedBy", PaymentReceivedByTextField.Text.Trim());
                                    cmd.Parameters.AddWithValue("@ReceivedAmount", ReceivedAmountNumberField.Text.Trim());
                                    // Saved under the user id held in Session at save time, while
                                    // the working rows are filtered by the id held in the hidden
                                    // field.
                                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                    cmd.Parameters.AddWithValue("@VoucherNumber", SelectedId.Value.ToString());
                                    cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                    // The SqlException catch at the end of this try covers the
                                    // header update, the reading of the working rows and any
                                    // exception that escapes the per-line catches.
                                    try
                                    {
                                        cmd.ExecuteNonQuery();

                                        //save JournalVoucherDetails
                                        queryString = "SELECT * FROM TempJournalVoucherDetails WHERE UserSessionId=@UserSessionId ORDER BY DrCrId;";
                                        using (SqlCommand cmd1 = new SqlCommand(queryString, cn, trans))
                                        {
                                            cmd1.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                            using (SqlDataAdapter dta = new SqlDataAdapter(cmd1))
                                            {
                                                using (DataTable dt = new DataTable())
                                                {
                                                    // Fill runs the select through cmd1, which already
                                                    // carries the transaction.
                                                    dta.Fill(dt);	//dataadapter method
                                                    if (dt.Rows.Count > 0)
                                                    {
                                                        // Each row is handled in one of three ways: flagged
                                                        // removed means a delete by detail id; a non-zero
                                                        // detail id means an update of that stored line;
                                                        // detail id 0 means an insert of a new line.
                                                        for (int i = 0; i < dt.Rows.Count; i++)
                                                        {
                                                            journalVoucherId = dt.Rows[i]["JournalVoucherId"].ToString();
                                                            journalVoucherDetailId = dt.Rows[i]["JournalVoucherDetailId"].ToString();
                                                            accountHeadId = dt.Rows[i]["AccountHeadId"].ToString();
                                                            statementReference = Convert.ToString(dt.Rows[i]["StatementReference"]);
                                                            supplierId = Convert.ToString(dt.Rows[i]["SupplierId"]);
                                                            // IsTDSCalculated is read here but is only saved
                                                            // when a supplier is set.
                                                            isTDSCalculated = Convert.ToBoolean(dt.Rows[i]["IsTDSCalculated"]);
                                                            debitAmount = Convert.ToString(dt.Rows[i]["DebitAmount"]);
                                                            creditAmount = Convert.ToString(dt.Rows[i]["CreditAmount"]);
                                                            // This flag is set only by RemoveRecord.
                                                            isRecordRemoved = Convert.ToBoolean(dt.Rows[i]["IsRecordRemoved"]);
                                                            // A row removed after being added in this session
                                                            // keeps detail id 0, so its delete is run with id 0.
                                                            if(isRecordRemoved)
                                                            {
                                                                // Lines are deleted by their own detail id alone,
                                                                // without checking JournalVoucherId.
                                                                queryString = "DELETE FROM JournalVoucherDetails WHERE JournalVoucherDetailId=@JournalVoucherDetailId;";
                                                                using (SqlCommand cmd2 = new SqlCommand(queryString, cn, trans))
                                                                {
                                                                    cmd2.Parameters.AddWithValue("@JournalVoucherDetailId", journalVoucherDetailId);
                                                                    try
                                                                    {
                                                                        cmd2.ExecuteNonQuery();
                                                                    }
                                                                    catch (SqlException sqlex)
                                                                    {
                                                                        // The SQL error number and message are joined with "
                                                                        // ~ " for the user. Then the transaction is rolled
                                                                        // back and the handler returns, skipping Commit and
                                                                        // the image upload.
                                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Number.ToString() + ' ' + "~" + ' ' + sqlex.Message, false, "");

                                                                        // Rolling back discards the header update and any
                                                                        // line changes already made in this loop.
                                                                        trans.Rollback();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Detail ids come from JournalVoucherView through
                                                                // LoadVoucherDetails. Rows made by
                                                                // AddRowButton_Click carry 0 and fall through to the
                                                                // insert.
                                                                if (journalVoucherDetailId != "0")
                                                                {
                                                                    // An update rewrites every editable column of the
                                                                    // stored line, so the working row is treated as the
                                                                    // full new state of that line.
                                                                    queryString = @"UPDATE JournalVoucherDetails SET AccountHeadId=@AccountHeadId, SupplierId=@SupplierId, 
                                                                StatementReference=@StatementReference, IsTDSCalculated=@IsTDSCalculated, DrCrId=@DrCrId,
                                                                DebitAmount=@DebitAmount, CreditAmount=@CreditAmount 
                                                            WHERE JournalVoucherDetailId=@JournalVoucherDetailId;";
                                                                    using (SqlCommand cmd2 = new SqlCommand(queryString, cn, trans))
                                                                    {
                                                                        cmd2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                                        // An empty or "0" supplier id is saved as NULL, and
                                                                        // TDS is then forced to false. For example,
                                                                        // SupplierId "0" with IsTDSCalculated true saves
                                                                        // NULL and false.
                                                                        if (supplierId == "" || supplierId == "0")
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                                                                            cmd2.Parameters.AddWithValue("@IsTDSCalculated", false);
                                                                        }
                                                                        else
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@SupplierId", supplierId);
                                                                            cmd2.Parameters.AddWithValue("@IsTDSCalculated", isTDSCalculated);
                                                                        }
                                                                        // A positive debit makes the line a debit (DrCrId 1)
                                                                        // and zeroes its credit. Any other value makes it a
                                                                        // credit (DrCrId 2) with zero debit. So a row with
                                                                        // both amounts 0 is saved as a credit of 0, and a
                                                                        // row with both amounts filled keeps only its debit.
                                                                        if (Convert.ToDouble(debitAmount) > 0)
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@DrCrId", 1);
                                                                            cmd2.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                                                            cmd2.Parameters.AddWithValue("@CreditAmount", 0);
                                                                        }
                                                                        else
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@DrCrId", 2);
                                                                            cmd2.Parameters.AddWithValue("@DebitAmount", 0);
                                                                            cmd2.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                                                        }
                                                                        cmd2.Parameters.AddWithValue("@StatementReference", statementReference);
                                                                        // The WHERE key is bound last; parameter order does
                                                                        // not matter here because SqlClient matches
                                                                        // parameters by name.
                                                                        cmd2.Parameters.AddWithValue("@JournalVoucherDetailId", journalVoucherDetailId);
                                                                        try
                                                                        {
                                                                            cmd2.ExecuteNonQuery();
                                                                        }
                                                                        catch (SqlException sqlex)
                                                                        {
                                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Number.ToString() + ' ' + "~" + ' ' + sqlex.Message, false, "");

                                                                            trans.Rollback();
                                                                            return;
                                                                        }
                                                                    }
                                                                }
                                                                else                    //insert
                                                                {
                                                                    // New lines are attached to the JournalVoucherId
                                                                    // stored on the working row. For rows from
                                                                    // AddRowButton_Click that is the id LoadDetails put
                                                                    // in JournalVoucherIdHiddenField.
                                                                    queryString = @"INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, 
                                                                DebitAmount, CreditAmount, StatementReference, SupplierId, IsTDSCalculated)
                                                            SELECT @JournalVoucherId, @AccountHeadId, @DrCrId, 
                                                                @DebitAmount, @CreditAmount, @StatementReference, @SupplierId, @IsTDSCalculated;";
                                                                    using (SqlCommand cmd2 = new SqlCommand(queryString, cn, trans))
                                                                    {
                                                                        // The INSERT does not supply JournalVoucherDetailId,
                                                                        // so the table itself provides the new line's key.
                                                                        cmd2.Parameters.AddWithValue("@JournalVoucherId", journalVoucherId);
                                                                        cmd2.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                                                                        if (Convert.ToDouble(debitAmount) > 0)
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@DrCrId", 1);
                                                                            cmd2.Parameters.AddWithValue("@DebitAmount", debitAmount);
                                                                            cmd2.Parameters.AddWithValue("@CreditAmount", 0);
                                                                        }
                                                                        else
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@DrCrId", 2);
                                                                            cmd2.Parameters.AddWithValue("@DebitAmount", 0);
                                                                            cmd2.Parameters.AddWithValue("@CreditAmount", creditAmount);
                                                                        }
                                                                        cmd2.Parameters.AddWithValue("@StatementReference", statementReference);
                                                                        // The same supplier rule as the update: an empty or
                                                                        // "0" supplier id becomes NULL with TDS false.
                                                                        if (supplierId == "" || supplierId == "0")
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@SupplierId", DBNull.Value);
                                                                            cmd2.Parameters.AddWithValue("@IsTDSCalculated", false);
                                                                        }
                                                                        else
                                                                        {
                                                                            cmd2.Parameters.AddWithValue("@SupplierId", supplierId);
                                                                            cmd2.Parameters.AddWithValue("@IsTDSCalculated", isTDSCalculated);
                                                                        }

                                                                        // A failed insert rolls back the whole save,
                                                                        // including the header and the lines handled before
                                                                        // it.
                                                                        try
                                                                        {
                                                                            cmd2.ExecuteNonQuery();
                                                                        }
                                                                        catch (SqlException sqlex)
                                                                        {
                                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Number.ToString() + ' ' + "~" + ' ' + sqlex.Message, false, "");

                                                                            // The rollback is followed by a return so the code
                                                                            // after the loop, including Commit, never runs on a
                                                                            // rolled-back transaction.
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

                                            // Commit runs only after every working row has been
                                            // applied without a SqlException.
                                            trans.Commit();

                                            // The connection is closed here, before the image
                                            // upload starts. The lookup below goes through
                                            // DataExtractionClass and does not use cn.
                                            cn.Close();
                                            cn.Dispose();

                                            //save document if there is any file
                                            if (DocsFUF.PostedFile.FileName != "")
                                            {
                                                // The current database name names a subfolder, so
                                                // each database keeps its voucher images apart.
                                                string databaseName = DataExtractionClass.ExecuteQuery(@"SELECT DB_NAME();");
                                                // Images are written under a fixed folder on the D:
                                                // drive of the web server.
                                                string destFolderPath = @"D:\Database Backup\Voucher Docs\" + databaseName;
                                                try
                                                {
                                                    // CreateDirectory does nothing when the folder
                                                    // already exists. An IOException here shows the
                                                    // drive message and returns, but the voucher changes
                                                    // are already committed.
                                                    System.IO.Directory.CreateDirectory(destFolderPath);
                                                }
                                                catch (System.IO.IOException)
                                                {
                                                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP");
                                                    return;
                                                }

                                                try
                                                {
                                                    // The stored file is always named JVID-{journal
                                                    // voucher id}.jpg, whatever the uploaded file's name
                                                    // or type.
                                                    string fileName = string.Format("JVID-{0}.jpg", JournalVoucherIdHiddenField.Value.ToString());
                                                    // The upload is first saved into the site's
                                                    // /Resources/TempFiles folder under that name.
                                                    // ResizeAndSaveImage below is given only the bare
                                                    // file name plus the full destination path.
                                                    DocsFUF.PostedFile.SaveAs(Server.MapPath(string.Format("/Resources/TempFiles/{0}", fileName)));

                                                    // An HttpException from either step shows its
                                                    // message and returns; the committed voucher data
                                                    // stays saved.
                                                    FormProcessingClass.ResizeAndSaveImage(fileName, destFolderPath + @"\" + fileName, 500, 0);
                                                }
                                                catch (HttpException hex)
                                                {
                                                    MessageBoxClass.ShowErrorMessage(hex.Message, true, "NP");
                                                    return;
                                                }
                                            }

                                            // This message is reached only when the commit
                                            // succeeded and the image step either was skipped or
                                            // finished.
                                            MessageBoxClass.ShowInformationMessage("भौचरको विवरण सम्पादन गरीएको छ ।", true, "");
                                        }
                                    }
                                    catch (SqlException sqlex)
                                    {
                                        // Errors from the header update or the row read are
                                        // handled the same way: the message is shown, the
                                        // transaction is rolled back and the handler returns.
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlex.Number.ToString() + ' ' + "~" + ' ' + sqlex.Message, false, "");

                                        // A SqlException raised by the Commit call itself would
                                        // also land here.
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

        /// <summary>
        /// Keeps the cheque and payment-receiver containers in step with the selected voucher type;
        /// LoadDetails applies the same rule when the page first opens.
        /// </summary>
        protected void VoucherTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            // Only this one literal hides both containers; every other type value shows them.
            if (VoucherTypeComboBox.SelectedItem.Value == "आम्दानी")
            {
                ChequeDetailsCF.Hidden = true;
                PaymentReceiverCF.Hidden = true;
            }
            else
            {
                ChequeDetailsCF.Hidden = false;
                PaymentReceiverCF.Hidden = false;
            }
        }

        /// <summary>
        /// Adds one blank working row for this user and rebinds the grid. The row reaches
        /// JournalVoucherDetails only when the save runs and inserts it.
        /// </summary>
        protected void AddRowButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // The INSERT uses SELECT with parameters in place of VALUES. JournalVoucherId is
            // filled in here, unlike the rows copied by LoadVoucherDetails, because the save uses
            // it as the new line's parent.
            string queryString = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, DrCrId, 
                            DebitAmount, CreditAmount, StatementReference, SupplierId, SupplierName,
                            JournalVoucherDetailId, IsTDSCalculated, JournalVoucherId)
                        SELECT @UserSessionId, @AccountHeadId, @AccountHeadName, @DrCrId, 
                            @DebitAmount, @CreditAmount, @StatementReference, @SupplierId, @SupplierName,
                            @JournalVoucherDetailId, @IsTDSCalculated, @JournalVoucherId;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                // Account and supplier ids start at 0. At save time a supplier id of 0 becomes
                // NULL, while the account id is saved as it stands.
                cmd.Parameters.AddWithValue("@AccountHeadId", 0);
                cmd.Parameters.AddWithValue("@AccountHeadName", "");
                // The blank row starts as a debit of 0. The save re-derives DrCrId from the
                // amounts, so this value only affects the grid order until then.
                cmd.Parameters.AddWithValue("@DrCrId", 1);
                cmd.Parameters.AddWithValue("@DebitAmount", 0);
                cmd.Parameters.AddWithValue("@CreditAmount", 0);
                cmd.Parameters.AddWithValue("@StatementReference", "");
                cmd.Parameters.AddWithValue("@SupplierId", 0);
                cmd.Parameters.AddWithValue("@SupplierName", "");
                // A detail id of 0 is what sends this row to the INSERT branch of the save.
                cmd.Parameters.AddWithValue("@JournalVoucherDetailId", 0);
                cmd.Parameters.AddWithValue("@IsTDSCalculated", 0);
                // A new working row takes the parent id loaded by LoadDetails. If no header row
                // was found, this hidden field keeps its starting value.
                cmd.Parameters.AddWithValue("@JournalVoucherId", JournalVoucherIdHiddenField.Value.ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                    // The select parameters are cleared first so the UserSessionId parameter is
                    // not added twice across calls.
                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Clear();
                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    // Removed rows are hidden, and rows are ordered by Id so the new blank row
                    // shows last. Other handlers order by DrCrId instead.
                    TempJournalVoucherDetailsSqlDataSource.SelectCommand = @"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId=@UserSessionId AND IsRecordRemoved=0  
                                                                                            ORDER BY Id;";
                    // Rebinding runs the new select so the grid shows the inserted row.
                    JournalVoucherStore.DataBind();
                }
                catch (SqlException sqlex)
                {
                    // A failed insert only shows the message; the grid is not rebound.
                    MessageBoxClass.ShowErrorMessage(sqlex.Message, true, "NP");
                    return;
                }
            }
        }
        /// <summary>
        /// Fills the header controls from the stored voucher and sets the cheque and receiver
        /// containers to match its type. It must run before any row is added, because it sets
        /// JournalVoucherIdHiddenField.
        /// </summary>
        private void LoadDetails()
        {
            // Page_Load always assigns SelectedId before this call. When no header row matches,
            // the controls keep their defaults.
            if (SelectedId.Value != null)
            {
                string valueDateBS;
                string[] valueDate = new string[3];                
                // Reads the header by fiscal year and voucher number, the same pair the save uses
                // in its UPDATE.
                string queryString = @"SELECT * FROM JournalVouchers WHERE FiscalYearId=@FiscalYearId AND VoucherNumber=@VoucherNumber;";
                using (SqlCommand cmd = new SqlCommand(queryString))
                {
                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                    cmd.Parameters.AddWithValue("@VoucherNumber", SelectedId.Value.ToString());
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // This hidden id becomes the parent of new lines and forms the name of
                            // the attached image file.
                            JournalVoucherIdHiddenField.Value = dt.Rows[0]["JournalVoucherId"].ToString();
                            // The type is set on the selected item's value, and the visibility
                            // check below reads that same value back.
                            VoucherTypeComboBox.SelectedItem.Value = dt.Rows[0]["VoucherType"].ToString();
                            valueDateBS = dt.Rows[0]["ValueDateBS"].ToString();
                            NarrationTextArea.Text = dt.Rows[0]["Narration"].ToString();
                            ChequeNumberTextField.Text = dt.Rows[0]["ChequeNumber"].ToString();
                            ChequeAmountNumberField.Text = dt.Rows[0]["ChequeAmount"].ToString();
                            IsAcPayeeCheckBox.Value = Convert.ToBoolean(dt.Rows[0]["IsAcPayee"]);
                            PaymentReceivedByTextField.Text = dt.Rows[0]["PaymentReceivedBy"].ToString();
                            ReceivedAmountNumberField.Text = dt.Rows[0]["ReceivedAmount"].ToString();

                            // The stored text is read as year/month/day split on '/', with at most
                            // three parts. For example, "2080/04/15" gives year 2080, month 04 and
                            // day 15.
                            valueDate = valueDateBS.Split((new char[] { '/' }), 3);
                            NepaliDateBSYear.Text = valueDate[0];
                            NepaliDateBSMonth.Text = valueDate[1];
                            NepaliDateBSDate.Text = valueDate[2];

                            // The same visibility rule as VoucherTypeComboBox_Select, applied to
                            // the stored type when the page opens.
                            if (VoucherTypeComboBox.SelectedItem.Value == "आम्दानी")
                            {
                                ChequeDetailsCF.Hidden = true;
                                PaymentReceiverCF.Hidden = true;
                            }
                            else
                            {
                                ChequeDetailsCF.Hidden = false;
                                PaymentReceiverCF.Hidden = false;
                            }
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Copies the voucher's stored lines into the working table under this user's id and binds
        /// the grid to them. Each copied row keeps its JournalVoucherDetailId, so the save updates
        /// those lines instead of inserting them again.
        /// </summary>
        protected void LoadVoucherDetails(string fiscalYearId, string voucherNumber)
        {
            // The copy reads from JournalVoucherView so the account and supplier names come with
            // each line for the grid. JournalVoucherId is not copied, because rows with a non-zero
            // detail id are only ever updated or deleted by that id.
            string queryString = @"INSERT INTO TempJournalVoucherDetails(UserSessionId, AccountHeadId, AccountHeadName, DrCrId, 
                                DebitAmount, CreditAmount, StatementReference, SupplierId, SupplierName, 
                                JournalVoucherDetailId, IsTDSCalculated)
                            SELECT @UserSessionId, AccountHeadId, AccountHeadName, DrCrId, 
                                DebitAmount, CreditAmount, StatementReference, SupplierId, SupplierName, 
                                JournalVoucherDetailId, IsTDSCalculated  
                            FROM JournalVoucherView 
                                WHERE FiscalYearId=@FiscalYearId AND VoucherNumber=@VoucherNumber;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                // The user id goes into every copied row; it is the only link between these rows
                // and the later grid, total and save queries.
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmd.Parameters.AddWithValue("@VoucherNumber", voucherNumber);
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Clear();
                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    // Ordering by DrCrId lists debit lines (1) before credit lines (2). Rows just
                    // copied are not filtered on IsRecordRemoved here.
                    TempJournalVoucherDetailsSqlDataSource.SelectCommand = @"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId=@UserSessionId
                                                                                            ORDER BY DrCrId;";
                    JournalVoucherStore.DataBind();
                }
                catch (SqlException e)
                {
                    MessageBoxClass.ShowErrorMessage(e.Message, false, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// A DirectMethod can be called straight from client script, and it receives the working
        /// row's Id as a string.
        /// </summary>
        [DirectMethod]
        public void RemoveRecord(string selectedId)
        {
            // The row is flagged rather than deleted so the save can still see it and delete the
            // stored line. Its amounts are zeroed so the balance totals ignore it.
            string queryString = @"UPDATE TempJournalVoucherDetails SET DebitAmount=0, CreditAmount=0, IsRecordRemoved=1 WHERE Id=@Id AND UserSessionId=@UserSessionId;";
            using (SqlCommand cmd = new SqlCommand(queryString))
            {
                cmd.Parameters.AddWithValue("@Id", selectedId);
                // The UserSessionId filter means only this user's working rows can be flagged,
                // even if another Id is passed in.
                cmd.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);

                    // Rebinding hides flagged rows through the IsRecordRemoved=0 filter while they
                    // stay in the table for the save.
                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Clear();
                    TempJournalVoucherDetailsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    // Unlike AddRowButton_Click, this ordering is by DrCrId, so after a removal
                    // the grid lists debits before credits again.
                    TempJournalVoucherDetailsSqlDataSource.SelectCommand = @"SELECT * FROM TempJournalVoucherDetails 
                                                                                                WHERE UserSessionId=@UserSessionId AND IsRecordRemoved=0 
                                                                                            ORDER BY DrCrId;";
                    JournalVoucherStore.DataBind();
                }
                catch (SqlException sqlex)
                {
                    MessageBoxClass.ShowErrorMessage(sqlex.Message, true, "NP");
                    return;
                }
            }
        }
    }
}
