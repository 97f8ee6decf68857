/*
 * Moves part or all of one customer's advance balance to another customer inside a single SQL
 * transaction. The two blur handlers look up each customer by code, then fill the id hidden fields
 * and the display fields. The source-side handler also enables saving only when that customer has
 * a positive advance. SaveButton_Click depends on those hidden ids, so both blurs must run before
 * it. The transfer first spends the amount on the recipient's meter reading entries with
 * PaymentStatus 0, in Id order. It then closes the source's COAR rows and re-inserts any balance
 * the source still holds, adds a recipient COAR row for whatever the entries did not absorb, and
 * logs the transfer; a SqlException from these statements rolls back the whole transaction.
 */
using System;
using Ext.Net;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Billing
{
    public partial class AdvanceTransfer : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                CustomerCodeTextField.Focus();
            }
        }

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            bool isAdvanceTransferCleared;
            string queryString;
            string atMeterReadingEntryId;
            double atRestOfAdvanceAmount;
            double atTotalAmountToPay;
            double atAdvanceAmountRemained;

            // This handler opens its own connection so that every statement below shares one
            // transaction, instead of going through DatabaseOperationClass.
            string ConnString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // The fiscal year is stamped on every COAR row and transfer record inserted below.
            int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            // Checks stop at the first empty required field; the remarks check comes later, after
            // the amount checks.
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else if (TransferToCustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको कोड हाल्नुहोस्!", false, "TransferToCustomerCodeTextField");
            }
            else if (AmountField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् ।", false, "AmountField");
            }
            else
            {
                // The entered amount is parsed once and then consumed by the bill loop, while
                // AmountField.Text is logged unchanged at the end.
                atRestOfAdvanceAmount = Convert.ToDouble(AmountField.Text);

                double txtAdvanceAmt;
                // The source's advance is read again from the database here rather than taken from
                // AdvanceAmountTextField. A null, empty or blank result counts as zero, so any
                // positive amount is then rejected.
                string[] storedCoarInfo = DataExtractionClass.GetAdvanceOutstandingAmount(CustomerIdHiddenField.Value.ToString());

                if (storedCoarInfo == null || storedCoarInfo.Length == 0 || string.IsNullOrEmpty(storedCoarInfo[0]))
                    txtAdvanceAmt = 0;
                else
                    txtAdvanceAmt = Convert.ToDouble(storedCoarInfo[0]);

                if (atRestOfAdvanceAmount <= 0)
                {
                    // Zero or negative amounts stop here before any database write.
                    MessageBoxClass.ShowWarningMessage("कृपया रकम १ वा १ भन्दा बढी हाल्नुहोस् ।", false, "AmountField");
                }
                else if (atRestOfAdvanceAmount > txtAdvanceAmt)
                {
                    // The transfer is capped at the stored advance; for example, an advance of
                    // 1000 allows at most 1000.
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला अग्रिममा भएको रकम भन्दा बढी रकमान्तर गर्न मिल्दैन ।", false, "AmountField");
                }
                else
                {
                    //To check whether the COAR for transferring customer will be cleared or not.
                    if (atRestOfAdvanceAmount == txtAdvanceAmt)
                    {
                        // Moving the whole advance empties the source; for example, advance 1000
                        // and transfer 1000 leave nothing to re-insert.
                        isAdvanceTransferCleared = true;
                        atAdvanceAmountRemained = 0;
                    }
                    else
                    {
                        isAdvanceTransferCleared = false;
                        // For example, advance 1000 and transfer 300 leave 700, which is written
                        // back below as a new open COAR row for the source.
                        atAdvanceAmountRemained = txtAdvanceAmt - atRestOfAdvanceAmount;
                    }

                    // Remarks are required, and this check runs before the connection opens, so
                    // nothing has been written yet when it fails.
                    if (RemarksTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया कैफियत लेख्नुहोस् ।", false, "RemarksTextField");
                    }
                    else
                    {
                        using (SqlConnection myConnection = new SqlConnection(ConnString))
                        {
                            // Every following command uses this connection and myTrans, so no
                            // change takes effect until Commit.
                            myConnection.Open();

                            using (SqlTransaction myTrans = myConnection.BeginTransaction())
                            {
                                // Only the recipient's entries with PaymentStatus 0 are selected,
                                // lowest Id first, so earlier entries are paid before later ones.
                                queryString = @"SELECT MeterReadingEntryId, TotalAmountToPay FROM MeterReadingEntries 
                            WHERE CustomerId=@CustomerId AND PaymentStatus=0
                            ORDER BY MeterReadingEntryId;";
                                using (SqlCommand getMTDAmountCommand = new SqlCommand(queryString, myConnection, myTrans))
                                {
                                    // The recipient's id comes from the hidden field filled by
                                    // TransferToCustomerCodeTextField_Blur.
                                    getMTDAmountCommand.Parameters.AddWithValue("@CustomerId", TransferToCustomerIdHiddenField.Value.ToString());

                                    using (SqlDataAdapter dataAdapter2 = new SqlDataAdapter(getMTDAmountCommand))
                                    {
                                        using (DataTable thisDataTable = new DataTable())
                                        {
                                            dataAdapter2.Fill(thisDataTable);

                                            if (thisDataTable.Rows.Count > 0)
                                            {
                                                for (int i = 0; i < thisDataTable.Rows.Count; i++)
                                                {
                                                    atMeterReadingEntryId = Convert.ToString(thisDataTable.Rows[i]["MeterReadingEntryId"]);
                                                    atTotalAmountToPay = Convert.ToDouble(thisDataTable.Rows[i]["TotalAmountToPay"]);
                                                    // Once the remaining amount reaches zero, break
                                                    // skips the rest of the entries.
                                                    if (atRestOfAdvanceAmount > 0)
                                                    {
                                                        // When the amount covers an entry fully, its status
                                                        // becomes 2, its whole TotalAmountToPay is added to
                                                        // PaidAmountFromAdvance, and the remaining amount
                                                        // shrinks by that total.
                                                        if (atTotalAmountToPay <= atRestOfAdvanceAmount)
                                                        {
                                                            queryString = @"UPDATE MeterReadingEntries SET PaymentStatus=2, 
                                                        PaidAmountFromAdvance=PaidAmountFromAdvance + @PaidAmountFromAdvance
                                                    WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                                                            atRestOfAdvanceAmount = atRestOfAdvanceAmount - atTotalAmountToPay;
                                                        }
                                                        else
                                                        {
                                                            // In a partial payment the status stays 0, only what
                                                            // is left is added, and the remainder drops to zero.
                                                            // For example, 500 over entries of 200 and 400 sets
                                                            // the first to status 2 with 200 paid, leaving 300.
                                                            // The second keeps status 0 with 300 added, and the
                                                            // loop then breaks.
                                                            queryString = @"UPDATE MeterReadingEntries SET PaymentStatus=0, 
                                                        PaidAmountFromAdvance=PaidAmountFromAdvance + @PaidAmountFromAdvance
                                                    WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                                                            // atTotalAmountToPay is reused as the amount
                                                            // applied, so the parameter below always holds what
                                                            // this pass pays to the entry.
                                                            atTotalAmountToPay = atRestOfAdvanceAmount;
                                                            atRestOfAdvanceAmount = 0;
                                                        }

                                                        using (SqlCommand updateMeterReadingEntriesCommand = new SqlCommand(queryString, myConnection, myTrans))
                                                        {
                                                            updateMeterReadingEntriesCommand.Parameters.AddWithValue("@PaidAmountFromAdvance", atTotalAmountToPay);

                                                            updateMeterReadingEntriesCommand.Parameters.AddWithValue("@MeterReadingEntryId", atMeterReadingEntryId);
                                                            try
                                                            {
                                                                updateMeterReadingEntriesCommand.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException exception)
                                                            {
                                                                // Rollback undoes the entry updates already made in
                                                                // this transaction, and return leaves the form as it
                                                                // was.
                                                                MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                                                                myTrans.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }

                                            // Every COAR row of the source gets IsClear=1. When
                                            // the advance is not emptied, the same batch inserts a
                                            // new row with OutstandingAmount 0, IsClear 0 and the
                                            // remaining advance. The insert parameters are added
                                            // in both cases; the single update statement simply
                                            // does not use them.
                                            if (isAdvanceTransferCleared)
                                            {
                                                queryString = @"UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;";
                                            }
                                            else
                                            {
                                                queryString = @"UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;
                                            INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, IsClear)
                                            SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, @IsClear;";
                                            }

                                            using (SqlCommand updateCOARCommand = new SqlCommand(queryString, myConnection, myTrans))
                                            {
                                                // The source's id comes from the hidden field filled
                                                // by CustomerCodeTextField_Blur.
                                                updateCOARCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                updateCOARCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@OutstandingAmount", 0);
                                                updateCOARCommand.Parameters.AddWithValue("@AdvanceAmount", atAdvanceAmountRemained);
                                                updateCOARCommand.Parameters.AddWithValue("@IsClear", 0);
                                                try
                                                {
                                                    updateCOARCommand.ExecuteNonQuery();
                                                }
                                                catch (SqlException exception)
                                                {
                                                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                                                    myTrans.Rollback();
                                                    return;
                                                }
                                            }

                                            #region COAR for Transferring Customer
                                            // Any amount the recipient's entries did not absorb
                                            // becomes a new open COAR row for the recipient. For
                                            // example, 500 against one entry of 200 leaves 300 as
                                            // the recipient's advance; if the entries absorbed
                                            // everything, no row is added.
                                            if (atRestOfAdvanceAmount > 0)
                                            {
                                                queryString = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, IsClear)
                                            SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, @IsClear;";
                                                using (SqlCommand updateCOARCommand = new SqlCommand(queryString, myConnection, myTrans))
                                                {
                                                    updateCOARCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                    updateCOARCommand.Parameters.AddWithValue("@CustomerId", TransferToCustomerIdHiddenField.Value.ToString());
                                                    updateCOARCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                    updateCOARCommand.Parameters.AddWithValue("@OutstandingAmount", 0);
                                                    updateCOARCommand.Parameters.AddWithValue("@AdvanceAmount", atRestOfAdvanceAmount);
                                                    updateCOARCommand.Parameters.AddWithValue("@IsClear", 0);
                                                    try
                                                    {
                                                        updateCOARCommand.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException exception)
                                                    {
                                                        MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                                                        myTrans.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                            #endregion COAR for Transferring Customer

                                            // The log stores the amount as entered, not how it was
                                            // split between entries and advance.
                                            queryString = @"INSERT INTO AdvanceTransferRecords(FiscalYearId, CustomerIdFrom, CustomerIdTo, 
                                            Amount, EntryByUserId, Remarks)
                                        SELECT @FiscalYearId, @CustomerIdFrom, @CustomerIdTo, 
                                            @Amount, @EntryByUserId, @Remarks;";
                                            using (SqlCommand updateCOARCommand = new SqlCommand(queryString, myConnection, myTrans))
                                            {
                                                updateCOARCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                updateCOARCommand.Parameters.AddWithValue("@CustomerIdFrom", CustomerIdHiddenField.Value.ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@CustomerIdTo", TransferToCustomerIdHiddenField.Value.ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@Amount", AmountField.Text.ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                updateCOARCommand.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.ToString());
                                                try
                                                {
                                                    updateCOARCommand.ExecuteNonQuery();
                                                }
                                                catch (SqlException exception)
                                                {
                                                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                                                    myTrans.Rollback();
                                                    return;
                                                }
                                            }

                                            // Commit happens only after every statement has
                                            // succeeded; the enclosing using blocks also dispose
                                            // the connection and transaction.
                                            myTrans.Commit();
                                            myConnection.Close();
                                            myConnection.Dispose();

                                            MessageBoxClass.ShowInformationMessage("अग्रिम रकम रकमान्तर भएको छ ।", false, "CustomerCodeTextField");
                                            TransferFromCustomerInfoCF.Clear();
                                            TransferToCustomerInfoCF.Clear();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                // IsCustomerAvailable also writes the customer name into CustomerNameTextField, so
                // on success the name is already shown.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    string txtOwnerType;
                    string[] tapMeterInfo = new string[1];
                    string[] coarInfo = new string[2];

                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    tapMeterInfo = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                    // The first element is taken as the advance amount; it is shown on the form
                    // and decides whether Save is enabled.
                    coarInfo = DataExtractionClass.GetAdvanceOutstandingAmount(CustomerIdHiddenField.Value.ToString());
                    double advanceAmt = Convert.ToDouble(coarInfo[0]);
                    AdvanceAmountTextField.Text = advanceAmt.ToString();

                    // Save is enabled only for a positive advance, which matches the server-side
                    // check that rejects any transfer above the stored advance.
                    if (advanceAmt > 0)
                    {
                        SaveButton.Disabled = false;
                    }
                    else
                    {
                        SaveButton.Disabled = true;
                    }

                    // A first element equal to the text "NULL" ends the handler and keeps the
                    // fields already filled. Otherwise, element 6 is compared with "7"; on a match
                    // a message is shown and the code, name, address and advance fields are
                    // cleared.
                    if (tapMeterInfo[0] != "NULL")
                    {
                        txtOwnerType = tapMeterInfo[6];
                        if (txtOwnerType == "7")
                        {
                            MessageBoxClass.ShowTapCancelMessage();

                            CustomerCodeTextField.Clear();
                            CustomerNameTextField.Clear();
                            CustomerAddressTextField.Clear();
                            AdvanceAmountTextField.Clear();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // For an unknown code the hidden id is cleared too, so a later save has no id
                    // left from an earlier lookup.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                    AdvanceAmountTextField.Clear();
                    return;
                }
            }
            else
            {
                // An emptied code field clears the id and all display fields for the source
                // customer.
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
                AdvanceAmountTextField.Clear();
            }
        }

        protected void TransferToCustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (TransferToCustomerCodeTextField.Text.Trim() != "")
            {
                // Same lookup flow as the source customer, but with no advance lookup and no
                // change to the Save button.
                if (IsNeighbourCustomerAvailable(TransferToCustomerCodeTextField.Text.Trim()))
                {
                    string txtOwnerType;
                    string[] tapMeterInfo = new string[1];

                    TransferToCustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(TransferToCustomerCodeTextField.Text.Trim());
                    NeighbourCustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(TransferToCustomerCodeTextField.Text.Trim());
                    tapMeterInfo = DataExtractionClass.GetCustomerTapMeterInfo(TransferToCustomerCodeTextField.Text.Trim());

                    // The same check as for the source: the text "NULL" stops the handler, and
                    // element 6 equal to "7" clears the recipient fields.
                    if (tapMeterInfo[0] != "NULL")
                    {
                        txtOwnerType = tapMeterInfo[6];
                        if (txtOwnerType == "7")
                        {
                            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धाराको लगत खारेज गरीएको छ ।", false, "TransferToCustomerCodeTextField");

                            TransferToCustomerCodeTextField.Clear();
                            NeighbourCustomerNameTextField.Clear();
                            NeighbourCustomerAddressTextField.Clear();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // For an invalid recipient code the recipient id is cleared along with the
                    // display fields.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("TransferToCustomerCodeTextField");

                    TransferToCustomerIdHiddenField.Clear();
                    TransferToCustomerCodeTextField.Clear();
                    NeighbourCustomerAddressTextField.Clear();
                    return;
                }
            }
            else
            {
                // An emptied recipient code clears the recipient id, name and address.
                TransferToCustomerIdHiddenField.Clear();
                NeighbourCustomerNameTextField.Clear();
                NeighbourCustomerAddressTextField.Clear();
            }
        }

        /// <summary>
        /// This method is responsible for checking the availability or existance of 
        /// a Customer in the database.
        /// </summary>
        /// <param name="customerCode">accepts a customer code which has to be checked.</param>
        /// <returns> a boolean value </returns>
        private bool IsCustomerAvailable(string customerCode)
        {
            // An empty code returns false without a lookup. Otherwise, the name lookup doubles as
            // the existence test, and a blank name means not found. The lookup reads
            // CustomerCodeTextField directly rather than the parameter; the caller passes that
            // same trimmed text.
            if (customerCode != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());

                if (CustomerNameTextField.Text.Trim() == "") // if it returns NULL, that means the row does not exists for the query.
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else return false;
        }

        /// <summary>
        /// This method is responsible for checking the availability or existance of 
        /// the Customer to transfer to in the database.
        /// </summary>
        /// <param name="customerCode">accepts a customer code which has to be checked.</param>
        /// <returns> a boolean value </returns>
        private bool IsNeighbourCustomerAvailable(string customerCode)
        {
            // Same test as IsCustomerAvailable, applied to the recipient fields; the name lookup
            // reads TransferToCustomerCodeTextField directly.
            if (customerCode != "")
            {
                NeighbourCustomerNameTextField.Text = DataExtractionClass.GetCustomerName(TransferToCustomerCodeTextField.Text.Trim());

                if (NeighbourCustomerNameTextField.Text.Trim() == "") // if it returns NULL, that means the row does not exists for the query.
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else return false;
        }
    }
}
