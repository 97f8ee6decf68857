/*
 * Re-checks the logged-in user's password and, for a meter-reading deletion request, undoes that
 * reading's effects inside one SQL transaction. On the first request Page_Load copies the form
 * type, customer code and selected id from the request, plus the session user id, into hidden
 * fields. SaveButton_Click reads those fields back after verifying the password. ReverseData then
 * restores or removes the credit sales rows tied to the reading, writes a new COAR balance row,
 * and calls DeleteReading with the same connection and transaction. Any failing SQL step shows the
 * error, rolls back and stops, so the commit happens only after every stage that runs has
 * succeeded.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Ext.Net;
using IxtaBex.ApplicationLogic.SecurityLayer;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;


namespace IxtaBex.Sites.Core
{
    public partial class ConfirmationWindow : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Full page loads are the only requests where X.IsAjaxRequest is false, so focus and icon
        /// registration run just then; DirectEvent callbacks such as the save click skip them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                UserNameTextField.Focus();
                ResourceManager1.RegisterIcon(Icon.Accept);
            }
            // Hidden fields are filled only on the first request, so later postbacks keep the
            // values the window opened with. Session["UserId"] must be set, or ToString throws.
            if (!this.IsPostBack)
            {
                String formType = Request["formType"];

                CustomerCodeHiddenField.Value = Request["customerCode"];
                SelectedDataIdHiddenField.Value = Request["selectedId"];

                FormTypeHiddenField.Value = formType;
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
            }
        }

        /// <summary>
        /// The password is checked against the session user id, not against the typed user name. A
        /// failed check only shows a warning. Only the form type "MeterReadingDelete" leads to any
        /// work; any other value returns without changes.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (!SecurityClass.IsUserVerified(Session["UserId"].ToString(), PasswordTextField.Text))
            {
                MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, उपयोगकर्ताको नाम/पासवर्ड मिलेन ।");
                return;
            }

            if (FormTypeHiddenField.Value.ToString() == "MeterReadingDelete")
            {
                ReverseData();
                return;
            }
        }
        /// <summary>
        /// Customer balances are read before the transaction opens. FYFODetail[0] seeds PaidAmount
        /// and FYFODetail[1] seeds TrialAmount, and both are adjusted by the reading's rows before
        /// being written back to COAR.
        /// </summary>
        private void ReverseData()
        {
            string conString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            bool isMonthlyRecur;
            DateTime receiptDate;

            string qry, selectedId, customerCode, customerId, creditSalesId;

            string[] FYFODetail = new string[3];
            double trialBalanceBalance, PaidAmount, TrialAmount, PaidAmountFromAdvance, AmountForBill, AddedOutstandingAmount;

            string loggedFiscalYearId;
            string loggedUserId;

            selectedId = SelectedDataIdHiddenField.Value.ToString();
            customerCode = this.CustomerCodeHiddenField.Value.ToString();

            customerId = Convert.ToString(DataExtractionClass.GetCustomerId(customerCode));
            FYFODetail = DataExtractionClass.GetAdvanceOutstandingAmount(customerId);

            loggedFiscalYearId = Convert.ToString(DataExtractionClass.GetCurrentFiscalYearId());
            loggedUserId = Session["UserId"].ToString();


            trialBalanceBalance = Convert.ToDouble(FYFODetail[0]);
            TrialAmount = Convert.ToDouble(FYFODetail[1]);

            // The stored outstanding receipt date is fetched only when the outstanding amount is
            // positive. Otherwise the current time is used.
            if (TrialAmount > 0)
            {
                receiptDate = DataExtractionClass.GetOutstandingReceiptDate(customerId);
            }
            else
            {
                receiptDate = DateTime.Now;
            }

            PaidAmount = trialBalanceBalance;
            TrialAmount = TrialAmount;

            //start transaction
            using (SqlConnection conn = new SqlConnection(conString))
            {
                conn.Open();
                // Every command below is given this transaction. SqlClient rejects a command on
                // this connection that lacks it while the transaction is pending.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    qry = @"SELECT CreditSalesId, Amount, PaidAmountFromAdvance, IsMonthlyRecurring FROM CreditSalesView  
                                WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                    using (SqlCommand cmd = new SqlCommand(qry, conn, tran))
                    {
                        cmd.Parameters.AddWithValue("@MeterReadingEntryId", selectedId);
                        using (SqlDataAdapter adap = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                adap.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    // Each credit sale linked to the reading adds its advance-paid
                                    // portion back to PaidAmount. For example, with a balance of
                                    // 500 and two rows paying 100 and 50 from advance, PaidAmount
                                    // becomes 650 before the reading-level amount is added.
                                    for (int h = 0; h < dt.Rows.Count; h++)
                                    {
                                        creditSalesId = Convert.ToString(dt.Rows[h]["CreditSalesId"]);
                                        AmountForBill = Convert.ToDouble(dt.Rows[h]["Amount"]);
                                        PaidAmountFromAdvance = Convert.ToDouble(dt.Rows[h]["PaidAmountFromAdvance"]);
                                        isMonthlyRecur = Convert.ToBoolean(dt.Rows[h]["IsMonthlyRecurring"]);

                                        PaidAmount = PaidAmount + PaidAmountFromAdvance;

                                        // Monthly recurring sales are deleted outright. Other
                                        // sales are reset to unpaid (Status 0) with the advance
                                        // portion moved back into Amount. For example, Amount 300
                                        // with advance 200 becomes Amount 500 with advance 0.
                                        if (isMonthlyRecur)
                                        {
                                            qry = @"DELETE FROM CreditSales WHERE CreditSalesId=@CreditSalesId;";
                                        }
                                        else
                                        {
                                            qry = @"UPDATE CreditSales SET Amount=@Amount, PaidAmountFromAdvance=0, Status=0 
                                                    WHERE CreditSalesId=@CreditSalesId;";
                                        }
                                        using (SqlCommand cmd1 = new SqlCommand(qry, conn, tran))
                                        {
                                            cmd1.Parameters.AddWithValue("@Amount", AmountForBill + PaidAmountFromAdvance);
                                            cmd1.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                                            // On a SQL error the whole transaction is rolled back
                                            // and the method returns. The finally block still
                                            // disposes the transaction, and the using block closes
                                            // the connection.
                                            try
                                            {
                                                cmd1.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                                                tran.Rollback();
                                                return;
                                            } //catch
                                        } //sql command using block
                                    } //looping
                                }//row count checking
                            } //datatable using block
                        } //Sql Adapter using block
                    } //SqlCommand using block
                    // Reads the advance and added-outstanding figures stored on the reading
                    // itself. They are added to PaidAmount and TrialAmount respectively.
                    qry = @"SELECT PaidAmountFromAdvance, AddedOutstandingAmount FROM MeterReadingEntries
                                WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                    using (SqlCommand cmd1 = new SqlCommand(qry, conn, tran))
                    {
                        cmd1.Parameters.AddWithValue("@MeterReadingEntryId", selectedId);
                        using (SqlDataAdapter adap = new SqlDataAdapter(cmd1))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                adap.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    PaidAmountFromAdvance = Convert.ToDouble(dt.Rows[0]["PaidAmountFromAdvance"]);
                                    AddedOutstandingAmount = Convert.ToDouble(dt.Rows[0]["AddedOutstandingAmount"]);


                                    PaidAmount = PaidAmount + PaidAmountFromAdvance;
                                    TrialAmount = TrialAmount + AddedOutstandingAmount;

                                    // A new COAR row is written only when the adjusted PaidAmount
                                    // is zero or more. A negative value skips this stage and goes
                                    // straight to deleting the reading.
                                    if ((PaidAmount) >= 0)
                                    {
                                        // One batch marks every existing COAR row for the customer
                                        // as clear, then inserts the new row. As a result, the new
                                        // row is the only one that can be left not clear.
                                        qry = @"UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;
                                                INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, IsClear)
                                                SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, @IsClear;";
                                        using (SqlCommand cmd2 = new SqlCommand(qry, conn, tran))
                                        {
                                            cmd2.Parameters.AddWithValue("@FiscalYearId", loggedFiscalYearId);
                                            cmd2.Parameters.AddWithValue("@CustomerId", customerId);
                                            cmd2.Parameters.AddWithValue("@EntryByUserId", loggedUserId);
                                            cmd2.Parameters.AddWithValue("@OutstandingAmount", TrialAmount);
                                            cmd2.Parameters.AddWithValue("@AdvanceAmount", PaidAmount);

                                            // IsClear is 1 only when PaidAmount is exactly 0. For
                                            // example, 0 gives 1, while 120.5 gives 0 and the row
                                            // stays open as an advance.
                                            if (PaidAmount == 0)
                                            {
                                                cmd2.Parameters.AddWithValue("@IsClear", 1);
                                            }
                                            else
                                            {
                                                cmd2.Parameters.AddWithValue("@IsClear", 0);
                                            }

                                            try
                                            {
                                                cmd2.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                                                tran.Rollback();
                                                return;
                                            } //catch
                                        } //Sql Command using block
                                    } //paid amount checking if clear block
                                } // row count checking block
                            } //datatable using block
                        }//sql adapter using block
                    } //SqlCommand using block

                    // DeleteReading runs last, on the same transaction, so the credit-sale and
                    // COAR changes commit together with the deletion or not at all. On success the
                    // connection is closed before the message asks the form to reload.
                    if (DeleteReading(conn, tran, selectedId))
                    {
                        tran.Commit();
                        conn.Close(); conn.Dispose();

                        MessageBoxClass.ShowInformationMessage("मिटर रिडिङ्ग अंक सिस्टमबाट पूर्ण रुपमा हटाईएको छ ।", reloadFormAfterClosing: true);
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", reloadFormAfterClosing: true);
                        return;
                    } //delete function block
                }// try for transaction
                finally
                {
                    // Runs on every exit, including the early returns. If an exception other than
                    // SqlException escapes before the commit, disposing the transaction rolls back
                    // the uncommitted work.
                    tran.Dispose();
                } //finally
            } //connection using block
        } // Reverse function 

        /// <summary>
        /// Deletes the reading row using the caller's connection and transaction. It returns true
        /// once the statement runs, even if no row matched. On a SqlException it rolls back the
        /// caller's transaction itself, shows the error against the "CurrentUnitField" control, and
        /// returns false, so the caller must not commit or roll back again.
        /// </summary>
        private bool DeleteReading(
            SqlConnection con,
            SqlTransaction tran,
            string meterReadingId)
        {
            string qry = @"DELETE FROM MeterReadingEntries
                            WHERE MeterReadingEntryId=@MeterReadingEntryId;";

            using (SqlCommand cmd = new SqlCommand(qry, con, tran))
            {
                cmd.Parameters.AddWithValue("@MeterReadingEntryId", meterReadingId);

                try
                {
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, controlId: "CurrentUnitField");
                    tran.Rollback();
                    return false;
                } //catch
            } //SqlCommand using block
        }
    }
}
