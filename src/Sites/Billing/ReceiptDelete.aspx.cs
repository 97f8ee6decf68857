/*
 * Cancels a cash or additional cash receipt of the current fiscal year, and can preview the
 * receipt before that. The user first previews the receipt in a print window. ConfirmBox then
 * validates the receipt number, remarks, user name and password, finds which table holds the
 * receipt, and shows a browser confirm dialog whose yes button calls DeleteReceipt or
 * DeleteAdditionalReceipt. Every lookup searches the cash ledger first, so a number found there is
 * handled as a cash receipt even if the additional receipt table also has it. Cash cancellation
 * runs several updates in one SQL transaction, while an additional receipt is cancelled with a
 * single update.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Billing
{
    public partial class ReceiptDelete : BasePageClass
    {
        /// <summary>
        /// On the first request only, stores the session user id and the current fiscal year id in
        /// hidden fields, which the preview and the receipt lookups read on later calls.
        /// Session["UserId"].ToString() throws if the session holds no user id.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CurrentFiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                ReceiptNumber.Focus();
            }
        }

        /// <summary>
        /// Opens the print window for the entered receipt. An empty number shows a warning.
        /// Otherwise the cash ledger is searched first and then the additional receipt table, and
        /// the window is loaded with the fiscal year, the receipt number and an FT code chosen by
        /// which table matched.
        /// </summary>
        protected void PreviewButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ReceiptNumber.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. हाल्नुहोस् ।", false, "ReceiptNumber");
            }
            else
            {
                // Both lookups read the fiscal year from the hidden field set in Page_Load and the
                // trimmed receipt number. Either returns false on a SqlException, so a database
                // error shows the same not-found warning as a missing receipt.
                if (!IsCashReceiptNumberAvailable())
                {
                    if (!IsAdditionalCashReceiptNumberAvailable())
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस आर्थिक वर्षमा यो रसिद नं भेटिएन ।", false, "ReceiptNumber");
                    }
                    else
                    {
                        // The print page receives FYID, RN and FT as parameters, and the window is
                        // then reloaded and shown with this receipt's title.
                        this.PreviewWindow.Call("load", new object[] { new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { FYID = CurrentFiscalYearIdHiddenField.Value.ToString(), RN = ReceiptNumber.Text.Trim(), FT = "ACR" }, nocache = true } });
                        this.PreviewWindow.SetTitle("अतिरिक्त नगदी रसिद प्रतिलिपी प्रिन्ट");
                        this.PreviewWindow.Reload();
                        this.PreviewWindow.Show();
                    }
                }
                else
                {
                    this.PreviewWindow.Call("load", new object[] { new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { FYID = CurrentFiscalYearIdHiddenField.Value.ToString(), RN = ReceiptNumber.Text.Trim(), FT = "CR" }, nocache = true } });
                    this.PreviewWindow.SetTitle("नगदी रसिद प्रतिलिपी प्रिन्ट");
                    this.PreviewWindow.Reload();
                    this.PreviewWindow.Show();
                }
            }
        }

        /// <summary>
        /// Cancels a cash receipt inside one SQL transaction. Ledger rows are flagged cancelled,
        /// matching COAR rows are cleared, and linked credit sales and meter reading entries are
        /// reset to unpaid. A new COAR row may then be added for the customer's outstanding amount.
        /// Each step runs only after the previous one succeeded; a SqlException at any step shows
        /// its number and message, rolls everything back and returns.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteReceipt()
        {
            double TotalOutstandingAmount;
            string CashCustomerId = "";

            // The password is checked again here because this direct method can be called from the
            // client on its own. On failure a warning has already been shown and nothing is
            // changed.
            if (!IsPasswordVerified())
            {
                return;
            }

            // Refreshes both hidden fields from the session and the server, so the statements
            // below use these values rather than whatever the client posted.
            LoggedUserIdHiddenField.Value = Convert.ToString(Session["UserId"]);
            CurrentFiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

            string SQL = String.Empty;
            string strConnString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // The server date fills both cancel date columns: the date itself and its converted
            // string form.
            DateTime ServerDate = DataExtractionClass.GetServerDate();
            string nepalidate = FormProcessingClass.ConvertToNepaliDate(ServerDate);

            using (SqlConnection conn = new SqlConnection(strConnString))
            {
                conn.Open();
                // An exception other than SqlException escapes the handlers below. Disposing the
                // uncommitted transaction at the end of this using block then rolls it back.
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    // Ledger rows are flagged as cancelled, not deleted. Every uncancelled row with
                    // this receipt number in the current year and no online transaction id is
                    // flagged. If no row matches, the transaction is rolled back and nothing else runs.
                    SQL = @"UPDATE CustomerLedgers SET IsCancelled=1, CancelledDateAD=@CancelledDateAD, 
                                CancelledDateBS=@CancelledDateBS, CancelRemarks=@CancelRemarks, CancelledByUserId=@CancelledByUserId 
                            WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0 AND OnlinePaymentTranId = '';";
                    using (SqlCommand cmd = new SqlCommand(SQL, conn, tran))
                    {
                        cmd.Parameters.AddWithValue("@CancelledDateAD", Convert.ToDateTime(ServerDate));
                        cmd.Parameters.AddWithValue("@CancelledDateBS", nepalidate);
                        cmd.Parameters.AddWithValue("@CancelRemarks", RemarksTextField.Text.Trim());
                        cmd.Parameters.AddWithValue("@CancelledByUserId", LoggedUserIdHiddenField.Value.ToString());

                        cmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                        try
                        {
                            // Zero affected rows means the year has no uncancelled, non-online
                            // ledger row with this number, for example because it was already
                            // cancelled. The transaction is rolled back before anything else
                            // changes.
                            if (cmd.ExecuteNonQuery() == 0)
                            {
                                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस आर्थिक वर्षमा यो रसिद नं भेटिएन ।", false, "ReceiptNumber");
                                tran.Rollback();
                                return;
                            }

                            // Marks every COAR row with this receipt number in the year as
                            // cleared. The affected count is not checked, so finding no matching
                            // row is not an error.
                            SQL = @"UPDATE COAR SET IsClear=1 
                                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber;";

                            using (SqlCommand cmdCOAR = new SqlCommand(SQL, conn, tran))
                            {
                                cmdCOAR.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                                cmdCOAR.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                                try
                                {
                                    cmdCOAR.ExecuteNonQuery();

                                    // Credit sales settled by this receipt get their paid
                                    // installment added back to the amount, and their status,
                                    // receipt number and receipt year are reset to zero. Example:
                                    // Amount 300 with InstallmentPaidAmount 200 becomes Amount 500
                                    // and InstallmentPaidAmount 0. Both columns are set in one
                                    // statement, so the right-hand side uses the values from
                                    // before the update.
                                    SQL = @"UPDATE CreditSales SET Status=0, ReceiptNumber=0, ReceiptFYID=0,
                                                    Amount=Amount+InstallmentPaidAmount, InstallmentPaidAmount=0  
                                                WHERE ReceiptNumber=@ReceiptNumber AND ReceiptFYID=@ReceiptFYID;";

                                    using (SqlCommand cmdCreditSales = new SqlCommand(SQL, conn, tran))
                                    {
                                        cmdCreditSales.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());
                                        cmdCreditSales.Parameters.AddWithValue("@ReceiptFYID", CurrentFiscalYearIdHiddenField.Value.ToString());

                                        try
                                        {
                                            cmdCreditSales.ExecuteNonQuery();

                                            // Meter reading entries paid by this receipt go back
                                            // to PaymentStatus 0, with receipt number and year
                                            // reset to 0. The number of changed rows is not
                                            // checked here either.
                                            SQL = @"UPDATE MeterReadingEntries SET PaymentStatus=0, ReceiptNumber=0, ReceiptFYID=0  
                                                        WHERE ReceiptNumber=@ReceiptNumber AND ReceiptFYID=@ReceiptFYID;";

                                            using (SqlCommand cmdMREntries = new SqlCommand(SQL, conn, tran))
                                            {
                                                cmdMREntries.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());
                                                cmdMREntries.Parameters.AddWithValue("@ReceiptFYID", CurrentFiscalYearIdHiddenField.Value.ToString());

                                                try
                                                {
                                                    cmdMREntries.ExecuteNonQuery();

                                                    // Sums TotalAmount of the view's rows with
                                                    // ParticularsId 3 for this receipt and year, giving
                                                    // one row per customer. It runs on the same
                                                    // connection and transaction, so it sees the changes
                                                    // made above.
                                                    SQL = @"SELECT CustomerId, ISNULL(SUM(TotalAmount), 0) AS TotalOutstandingAmount 
                                                                FROM CustomerLedgerView 
                                                                WHERE ParticularsId=3 AND FiscalYearId=@FiscalYearId AND 
                                                                ReceiptNumber=@ReceiptNumber
                                                            GROUP BY CustomerId;";

                                                    using (SqlCommand cmdTotalOutstandingAmount = new SqlCommand(SQL, conn, tran))
                                                    {
                                                        cmdTotalOutstandingAmount.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                                                        cmdTotalOutstandingAmount.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                                                        using (SqlDataAdapter sda = new SqlDataAdapter(cmdTotalOutstandingAmount))
                                                        {
                                                            using (DataTable dt = new DataTable())
                                                            {
                                                                sda.Fill(dt);
                                                                // With no matching rows, nothing is inserted and the
                                                                // commit still follows. Only the first row is read:
                                                                // if the receipt covered several customers the
                                                                // others are ignored, and without ORDER BY the row
                                                                // that comes first is not fixed.
                                                                if (dt.Rows.Count > 0)
                                                                {
                                                                    CashCustomerId = Convert.ToString(dt.Rows[0]["CustomerId"]);
                                                                    TotalOutstandingAmount = Convert.ToDouble(dt.Rows[0]["TotalOutstandingAmount"]);

                                                                    // Only a positive total adds a COAR row; zero or a
                                                                    // negative sum does not. Example: view rows of 1000
                                                                    // and 500 for one customer give 1500, inserted as
                                                                    // OutstandingAmount 1500 with AdvanceAmount 0.
                                                                    if (TotalOutstandingAmount > 0)
                                                                    {
                                                                        // The new row takes the current year, the customer
                                                                        // found above, and the session user as the entry
                                                                        // user. EntryByUserId reads Session["UserId"]
                                                                        // directly, not the hidden field.
                                                                        SQL = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount) 
                                                                        SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount;";

                                                                        using (SqlCommand cmdNaya = new SqlCommand(SQL, conn, tran))
                                                                        {
                                                                            cmdNaya.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                                                                            cmdNaya.Parameters.AddWithValue("@CustomerId", CashCustomerId);
                                                                            cmdNaya.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                            cmdNaya.Parameters.AddWithValue("@OutstandingAmount", TotalOutstandingAmount);
                                                                            cmdNaya.Parameters.AddWithValue("@AdvanceAmount", 0);

                                                                            try
                                                                            {
                                                                                cmdNaya.ExecuteNonQuery();
                                                                            }
                                                                            catch (SqlException sqlexp)
                                                                            {
                                                                                // Shows the error number and message joined by a
                                                                                // tilde, then rolls back the whole transaction,
                                                                                // undoing the ledger, COAR, credit sale and meter
                                                                                // reading changes.
                                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                                                                                tran.Rollback();
                                                                                return;
                                                                            }

                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Commit is reached only after every statement ran
                                                    // without a SqlException. The input fields are
                                                    // cleared only after it, so a failed cancel leaves
                                                    // the entered values in place.
                                                    tran.Commit();
                                                    conn.Close();
                                                    conn.Dispose();

                                                    MessageBoxClass.ShowInformationMessage("रसिद रद्द गरीएको छ ।", false, "ReceiptNumber");
                                                    ReceiptNumber.Clear();
                                                    RemarksTextField.Clear();
                                                }
                                                catch (SqlException sqlexp)
                                                {
                                                    // Also catches failures of the outstanding-amount
                                                    // query, which is nested inside this try block.
                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                                                    tran.Rollback();
                                                    return;
                                                }
                                            }
                                        }
                                        catch (SqlException sqlexp)
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                                            tran.Rollback();
                                            return;
                                        }
                                    }
                                }
                                catch (SqlException sqlexp)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                                    tran.Rollback();
                                    return;
                                }
                            }
                        }
                        catch (SqlException sqlexp)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                            tran.Rollback();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels an additional cash receipt with one update through DatabaseOperationClass,
        /// without a transaction and without touching ledger, COAR, credit sale or meter reading
        /// rows. As in DeleteReceipt, the password is checked first and the hidden fields are
        /// refreshed from the session and the server.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteAdditionalReceipt()
        {
            string SQL, strServerResult;

            if (!IsPasswordVerified())
            {
                return;
            }

            LoggedUserIdHiddenField.Value = Convert.ToString(Session["UserId"]);
            CurrentFiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

            DateTime ServerDate = DataExtractionClass.GetServerDate();
            string nepalidate = FormProcessingClass.ConvertToNepaliDate(ServerDate);

            SQL = @"UPDATE AdditionalCashReceipt SET IsCancelled=1, CancelledDateAD=@CancelledDateAD, 
                        CancelledDateBS=@CancelledDateBS, CancelRemarks=@CancelRemarks, CancelledByUserId=@CancelledByUserId 
                    WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0;";
            using (SqlCommand scmd = new SqlCommand(SQL))
            {
                scmd.Parameters.AddWithValue("@CancelledDateAD", Convert.ToDateTime(ServerDate));
                scmd.Parameters.AddWithValue("@CancelledDateBS", nepalidate);
                scmd.Parameters.AddWithValue("@CancelRemarks", RemarksTextField.Text.Trim());
                scmd.Parameters.AddWithValue("@CancelledByUserId", LoggedUserIdHiddenField.Value.ToString());
                scmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                scmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                try
                {
                    strServerResult = DatabaseOperationClass.ExecuteNonQuery(scmd);
                    // Only the exact string "1" counts as success. Any other returned string is
                    // shown to the user as the error text, and the fields keep their values.
                    if (strServerResult == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("रसिद रद्द गरीएको छ ।", false, "ReceiptNumber");
                        ReceiptNumber.Clear();
                        RemarksTextField.Clear();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(strServerResult, false, "");
                        return;
                    }
                }
                catch (SqlException sqlexp)
                {
                    // A SqlException from the helper shows its number and message. No transaction
                    // is open here, so nothing is rolled back.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlexp.Number.ToString(), sqlexp.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Called from the client before any cancel. Checks the receipt number, remarks, user name
        /// and password in that order, and stops at the first empty one with a warning that focuses
        /// that field.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            if (ReceiptNumber.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रसिद नं. हाल्नुहोस् ।", false, "ReceiptNumber");
                return;
            }
            else if (RemarksTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया विवरण हाल्नुहोस् ।", false, "RemarksTextField");
                return;
            }

            if (UserNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया उपयोगकर्ताको नाम हाल्नुहोस् ।", false, "UserNameTextField");
                return;
            }
            else if (PasswordTextField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया पासवर्ड हाल्नुहोस् ।", false, "PasswordTextField");
                return;
            }
            else
            {
                // The password is verified against the session's user id. The user name field only
                // has to be non-empty and is not passed to the check.
                if (!SecurityClass.IsUserVerified(Convert.ToString(Session["UserId"]), PasswordTextField.Text))
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, उपयोगकर्ताको नाम/पासवर्ड मिलेन ।", false, "");
                    return;
                }
            }

            // Picks the delete method with the same lookup order as the preview, cash ledger
            // first. The confirm script runs in the browser and calls the chosen direct method
            // only when the yes button is pressed.
            if (!IsCashReceiptNumberAvailable())
            {
                if (!IsAdditionalCashReceiptNumberAvailable())
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, यस आर्थिक वर्षमा यो रसिद नं भेटिएन ।", false, "ReceiptNumber");
                    return;
                }

                Ext.Net.X.Msg.Confirm("IXVOTIA", "के तपाई यो रसिदलाई रद्द गर्न चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteAdditionalReceipt() } ").Show();
            }
            else
            {
                Ext.Net.X.Msg.Confirm("IXVOTIA", "के तपाई यो रसिदलाई रद्द गर्न चाहनुहुन्छ?", "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteReceipt() } ").Show();
            }
        }

        /// <summary>
        /// Guard shared by both delete methods. An empty password fails without calling
        /// SecurityClass.IsUserVerified; otherwise the session user id and the password are
        /// checked. Any failure shows the mismatch warning and returns false.
        /// </summary>
        private bool IsPasswordVerified()
        {
            if (PasswordTextField.Text == "" || !SecurityClass.IsUserVerified(Convert.ToString(Session["UserId"]), PasswordTextField.Text))
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, उपयोगकर्ताको नाम/पासवर्ड मिलेन ।", false, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tells whether the current year has an uncancelled ledger row for the receipt with an
        /// empty online payment transaction id. This is the same filter as DeleteReceipt's update,
        /// so the lookup and the cancelling update select the same rows.
        /// </summary>
        private bool IsCashReceiptNumberAvailable()
        {
            string SQL, FindResult;

            SQL = @"SELECT ReceiptNumber FROM CustomerLedgers 
                            WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0 AND OnlinePaymentTranId = '';";
            using (SqlCommand scmd = new SqlCommand(SQL))
            {
                scmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                scmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                try
                {
                    // The scalar result is converted with Convert.ToString, which gives an empty
                    // string for null or DBNull. An empty string is read as not found.
                    FindResult = Convert.ToString(DatabaseOperationClass.GetScalarValue(scmd));

                    if (FindResult == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (SqlException)
                {
                    // A SqlException is reported as not found, and no message is shown.
                    return false;
                }
            }
        }

        /// <summary>
        /// Same lookup for the additional receipt table, filtered only by year, receipt number and
        /// the cancel flag. An empty converted result or a SqlException both give false.
        /// </summary>
        private bool IsAdditionalCashReceiptNumberAvailable()
        {
            string SQL, FindResult;

            SQL = @"SELECT ReceiptNumber FROM AdditionalCashReceipt 
                            WHERE FiscalYearId=@FiscalYearId AND ReceiptNumber=@ReceiptNumber AND IsCancelled=0;";
            using (SqlCommand scmd = new SqlCommand(SQL))
            {
                scmd.Parameters.AddWithValue("@FiscalYearId", CurrentFiscalYearIdHiddenField.Value.ToString());
                scmd.Parameters.AddWithValue("@ReceiptNumber", ReceiptNumber.Text.Trim());

                try
                {
                    FindResult = Convert.ToString(DatabaseOperationClass.GetScalarValue(scmd));

                    if (FindResult == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (SqlException)
                {
                    return false;
                }
            }
        }

    }
}
