/*
 * Runs a cash-receipt counter page. A customer code loads that customer's unpaid items into
 * TempBilling, a per-user staging table; the cashier adjusts that list, and Print turns it into a
 * receipt inside one database transaction. ShowCustomerDetails drives the loading: it calls
 * GetOpeningOutstandingAmount, GetDues and GetCreditSales, which write staging rows through
 * InsertIntoTempTable, then refreshes the grids through LoadBillingGrid and
 * LoadCustomerLedgerInfo. Staging rows carry LoggedUserIdHiddenField, set once in Page_Load from
 * the session, as their UserSessionId. CalculateAmount derives change, advance and service amounts
 * from the on-screen totals, and Print reruns it before posting ledger, meter-reading,
 * credit-sales and advance rows.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Billing
{
    public partial class CashReceipt : ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Holds the UserSessionId of a TempBilling row that IsAnotherUserStartedBilling found for
        /// the customer. ShowCustomerDetails reads it right after that call to name the user of the
        /// other session. It is an instance field, so it lives only for the current request.
        /// </summary>
        public string _userSessionId;
        
        /// <summary>
        /// Runs its body on first load only. It copies the session user id into
        /// LoggedUserIdHiddenField, which every later handler uses as the TempBilling and
        /// TempLedgerPreview key. It also records the current fiscal year and server date and fills
        /// both sets of BS date fields. Both temp tables are cleared for this user id so rows from
        /// an earlier visit are not shown. A missing Session["UserId"] makes ToString throw here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                DateTime serverDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(serverDate.Date);
                // ServerDateHF keeps the server date as a short date string. GetDues parses it
                // back with Convert.ToDateTime when it asks for fines, so writing and reading both
                // depend on the current culture's short date format.
                ServerDateHF.Value = serverDate.ToShortDateString();
                MonthsComboBox.SelectedItem.Value = FormProcessingClass.GetCurrentNepaliMonth();
                DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Reloads the customer as the blur handlers do, but also re-enables PrintButton, which
        /// Print and failed adds disable. It then blanks the two up-to selectors so a fiscal year
        /// or month picked for the previous customer is not applied to this one.
        /// </summary>
        protected void SearchButton_Click(object sender, DirectEventArgs e)
        {
            PrintButton.Disabled = false;
            ShowCustomerDetails();
            UptoFiscalYearComboBox.Text = "";
            UptoMonthComboBox.Text = "";
        }

        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            ShowCustomerDetails();
        }

        /// <summary>
        /// An empty old code falls straight through to ShowCustomerDetails with whatever is already
        /// in the new-code field. Otherwise the old code is first mapped to a new code, which
        /// overwrites CustomerCodeTextField, and that new code is what ShowCustomerDetails looks
        /// up. Whatever GetNewCustomerCode returns for an unknown old code therefore decides
        /// whether the customer is treated as missing.
        /// </summary>
        protected void CustomerOldCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerOldCodeTextField.Text.Trim() == "")
            {
                ShowCustomerDetails();
            }
            else
            {
                CustomerCodeTextField.Text = DataExtractionClass.GetNewCustomerCode(CustomerOldCodeTextField.Text.Trim());
                ShowCustomerDetails();
            }
        }

        /// <summary>
        /// Resets the manual-entry fields, then enables only what the chosen particular needs.
        /// Value "1" opens the month picker. Value "2", the item Print adds to advance, is refused
        /// while any of the three due fields is above zero. Value "3" fills the amount with the
        /// opening outstanding figure. Any other value fills the tariff amount, copies it into
        /// ActualTotalAmountHiddenField, and unlocks the amount only for editable tariffs. The
        /// fiscal year check comes first, so no branch applies without a fiscal year.
        /// </summary>
        protected void ParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            TotalUnitTextField.Clear();
            TotalAmountTextField.Clear();
            DiscountTextField.Clear();
            FineTextField.Clear();
            TotalUnitTextField.Disabled = true;
            DiscountTextField.Disabled = true;
            FineTextField.Disabled = true;
            AddToTableButton.Disabled = false;
            TotalAmountTextField.Disabled = true;

            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (ParticularsComboBox.SelectedItem.Value == "1")
            {
                MonthsComboBox.Clear();
                MonthsComboBox.Disabled = false;
                TotalAmountTextField.Disabled = true;
            }
            else if (ParticularsComboBox.SelectedItem.Value == "2")
            {
                if (Convert.ToDouble(DueTextField.Text) > 0)
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, बक्यौता बाँकी रहेको हुँदा अग्रिम जम्मा गर्न मिल्दैन ।", false, "ParticularsComboBox");
                    TotalAmountTextField.Disabled = true;
                    AddToTableButton.Disabled = true;
                }
                else if (Convert.ToDouble(TapDueTextField.Text) > 0)
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, पानी महशुल बक्यौता बाँकी रहेको हुँदा अग्रिम जम्मा गर्न मिल्दैन ।", false, "ParticularsComboBox");
                    TotalAmountTextField.Disabled = true;
                    AddToTableButton.Disabled = true;
                }
                else if (Convert.ToDouble(CreditSalesDueTextField.Text) > 0)
                {
                    MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला, अन्य महशुल बक्यौता बाँकी रहेको हुँदा अग्रिम जम्मा गर्न मिल्दैन ।", false, "ParticularsComboBox");
                    TotalAmountTextField.Disabled = true;
                    AddToTableButton.Disabled = true;
                }
                else
                {
                    AddToTableButton.Disabled = false;
                    MonthsComboBox.Disabled = true;
                    // Only when all three dues are zero is the amount opened for a typed advance
                    // deposit; the month picker is closed in that case.
                    TotalAmountTextField.Disabled = false;
                }
            }
            //Opening Outstanding Amount
            else if (ParticularsComboBox.SelectedItem.Value == "3")
            {
                MonthsComboBox.Disabled = true;
                TotalAmountTextField.Disabled = true;
                // The opening outstanding amount is fetched fresh by customer id and shown
                // read-only, so the cashier cannot change the figure that gets staged.
                TotalAmountTextField.Text = Convert.ToString(DataExtractionClass.GetOpeningOutstandingAmount(CustomerIdHiddenField.Value.ToString()));
            }
            else
            {
                MonthsComboBox.Disabled = true;
                TotalAmountTextField.Disabled = true;
                TotalAmountTextField.Text = Convert.ToString(DataExtractionClass.GetOtherTariffAmount(ParticularsComboBox.SelectedItem.Value));
                // ActualTotalAmountHiddenField keeps the tariff's full amount even if the cashier
                // edits the visible amount. For installment-wise tariffs, AddToTableButton_Click
                // stores it as Amount. Print then subtracts the paid TotalAmount from it to size
                // the remaining installment.
                ActualTotalAmountHiddenField.Text = Convert.ToString(TotalAmountTextField.Text);
                bool isEditable = DataExtractionClass.IsEditableOtherTariffRate(ParticularsComboBox.SelectedItem.Value.ToString());
                if (isEditable)
                {
                    TotalAmountTextField.Disabled = false;
                    TotalAmountTextField.Focus();
                }
                else
                {
                    TotalAmountTextField.Disabled = true;
                }
            }
        }

        /// <summary>
        /// Only validates. It warns when the fiscal year or particulars are missing and otherwise
        /// does nothing, leaving the chosen month for AddToTableButton_Click to read.
        /// </summary>
        protected void MonthsComboBox_Select(object sender, DirectEventArgs e)
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (ParticularsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowParticularsEmptyMessage();
            }
        }

        /// <summary>
        /// Called from the client with a grid row's TempId. The row is not deleted but flagged
        /// IsClear=1, which hides it from LoadBillingGrid, from the totals and from Print.
        /// IsLastRecord is then set on this user's highest uncleared TempId and on every
        /// installment-wise row. For example, with rows 10, 11 and 12, removing 12 flags 11. Other
        /// rows keep their IsLastRecord values.
        /// </summary>
        [DirectMethod]
        public void RemoveParticulars(string selectedId)
        {
            string SQL = @"UPDATE TempBilling SET IsClear=1 WHERE TempId=@TempId;
                            UPDATE TempBilling SET IsLastRecord=1 
                            WHERE TempId IN (SELECT MAX(TempId) FROM TempBilling WHERE UserSessionId=@UserSessionId AND IsClear=0 UNION ALL 
                                    SELECT TempId FROM TempBilling WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=1);";
            using (SqlCommand cmd = new SqlCommand(SQL))
            {
                cmd.Parameters.AddWithValue("@TempId", selectedId);
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // LoadBillingGrid recomputes GrandTotalAmount without the removed row.
                    // CalculateAmount is not rerun here, so the change figures update on the next
                    // received-amount blur.
                    ReceivedAmountTextField.Focus();
                    LoadBillingGrid();
                }
                catch (SqlException sqlExc)
                {
                    MessageBoxClass.ShowErrorMessage(sqlExc.Message, true, "NP");
                }
            }           
        }

        /// <summary>
        /// A new received amount makes any amount set aside for advance stale. The checkbox and
        /// field are therefore cleared before CalculateAmount; otherwise the old advance would
        /// still be subtracted from the change.
        /// </summary>
        protected void ReceivedAmountTextField_Blur(object sender, DirectEventArgs e)
        {
            AddToAdvanceCheckBox.Checked = false;
            AdvanceAddNumberField.Clear();
            CalculateAmount();
        }

        protected void AdvanceAddNumberField_Blur(object sender, DirectEventArgs e)
        {
            CalculateAmount();
        }

        /// <summary>
        /// Checking the box moves the whole current change (ReturnAmount) into the advance field.
        /// Negative change, where the customer underpaid, is clamped to 0. With received 1000 and
        /// grand total 850, ReturnAmount is 150.00, the advance becomes 150, and CalculateAmount
        /// then brings ReturnAmount to 00.00. Unchecking clears the field and recalculates.
        /// </summary>
        protected void AddToAdvanceCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (AddToAdvanceCheckBox.Checked)
            {
                double amount;
                if (ReturnAmount.Text == "")
                {
                    amount = 0;
                }
                else
                {
                    amount = Convert.ToDouble(ReturnAmount.Text);
                }

                if (amount >= 0)
                {
                    AdvanceAddNumberField.Text = Convert.ToString(amount);
                }
                else
                {
                    AdvanceAddNumberField.Text = "0";
                }
            }
            else
            {
                AdvanceAddNumberField.Clear();
            }
            CalculateAmount();
        }

        /// <summary>
        /// Adds the manually chosen particular to this user's TempBilling rows. Value "1" produces
        /// no row. The amount must not be empty, and must be above zero unless the tariff is
        /// installment-wise. An installment-wise particular already staged only has its TotalAmount
        /// replaced, so it never appears twice; anything else is inserted as a new row. On success
        /// the entry fields are reset and the lock Print checks in Session["DoubleClicked"] is
        /// released.
        /// </summary>
        protected void AddToTableButton_Click()
        {
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else if (ParticularsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowParticularsEmptyMessage();
            }
            else if (ParticularsComboBox.SelectedItem.Value == "1")
            {
                // Particular "1" returns without a message or row; the rows for it are staged by
                // GetDues, not by this button.
                return;
            }
            else
            {
                if (ParticularsComboBox.SelectedItem.Value == "2")
                {
                    if (TotalAmountTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् ।", false, "TotalAmountTextField");
                        return;
                    }
                }
                else
                {
                    if (TotalAmountTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् ।", false, "TotalAmountTextField");
                        return;
                    }
                }
                // IsInstallmentwiseOtherTariffRate is asked about whatever value is selected,
                // including "2" and "3". Its result decides both the zero check below and whether
                // the code updates or inserts.
                bool isInstallmentwise = DataExtractionClass.IsInstallmentwiseOtherTariffRate(ParticularsComboBox.SelectedItem.Value.ToString());
                if (!isInstallmentwise)
                {
                    // An amount of 0 or below stops the add with a warning. Installment-wise
                    // tariffs skip this check, so a zero installment can be staged.
                    if (Convert.ToDouble(TotalAmountTextField.Text.Trim()) <= 0)
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया रकम 0 भन्दा माथी हाल्नुहोस् ।", false, "TotalAmountTextField");
                        return;
                    }
                }

                string sql;
                string result = string.Empty;
                if (isInstallmentwise)
                {
                    // When the installment topic is not staged yet, control falls through to the
                    // common insert below, so the first entry of an installment is always an
                    // insert.
                    if (DataExtractionClass.IsInstallmentTopicInTempTable(ParticularsComboBox.SelectedItem.Value))
                    {
                        // Matches on ParticularsId and IsClear and replaces only TotalAmount, the
                        // part being paid now. The staged Amount, the full tariff, stays as first
                        // inserted.
                        sql = @"UPDATE TempBilling SET TotalAmount=@TotalAmount 
                                WHERE ParticularsId=@ParticularsId AND IsClear=0;";

                        using (SqlCommand cmd = new SqlCommand(sql))
                        {
                            cmd.Parameters.AddWithValue("@TotalAmount", TotalAmountTextField.Text.Trim());
                            cmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);
                            try
                            {
                                result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                                // DatabaseOperationClass.ExecuteNonQuery returns a string. The
                                // code treats "1" as success and shows any other string as an
                                // error, and Print stays disabled until a later add succeeds or a
                                // search re-enables it.
                                if (result != "1")
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                                    PrintButton.Disabled = true;
                                    return;
                                }
                                LoadBillingGrid();
                                ParticularsComboBox.Clear();
                                TotalUnitTextField.Clear();
                                TotalAmountTextField.Clear();
                                DiscountTextField.Clear();
                                FineTextField.Clear();
                                MonthsComboBox.Disabled = true;
                                TotalUnitTextField.Disabled = true;
                                TotalAmountTextField.Disabled = true;
                                DiscountTextField.Disabled = true;
                                FineTextField.Disabled = true;
                                PrintButton.Disabled = false;
                                return;
                            }
                            catch (SqlException sqlExc)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                PrintButton.Disabled = true;
                                return;
                            }
                        }
                    }
                }

                // Before inserting, IsLastRecord is cleared on this user's non-installment rows,
                // the same step InsertIntoTempTable performs, so the earlier rows no longer carry
                // the flag once a new row is added.
                sql = @"UPDATE TempBilling SET IsLastRecord=0 WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=0;
                            INSERT INTO TempBilling(UserSessionId, FiscalYearId, FiscalYearName, CustomerId,
                                ParticularsId, Particulars, MonthSN, MonthName, TotalUnit, Amount, 
                                Discount, Fine, TotalAmount, IsInstallmentwise)
                            SELECT @UserSessionId, @FiscalYearId, @FiscalYearName, @CustomerId,
                                @ParticularsId, @Particulars, @MonthSN, @MonthName, @TotalUnit, @Amount, 
                                @Discount, @Fine, @TotalAmount, @IsInstallmentwise;";
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@FiscalYearName", FiscalYearsComboBox.SelectedItem.Text);
                    cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                    cmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@Particulars", ParticularsComboBox.SelectedItem.Text);
                    // MonthSN comes from the receipt date's BS month field, while MonthName comes
                    // from MonthsComboBox; the two differ when the cashier picks a month other
                    // than the current one.
                    cmd.Parameters.AddWithValue("@MonthSN", NepaliDateBSMonth.Text.Trim());
                    cmd.Parameters.AddWithValue("@MonthName", MonthsComboBox.SelectedItem.Text);
                    cmd.Parameters.AddWithValue("@TotalUnit", TotalUnitTextField.Text.Trim());

                    // For installment-wise tariffs, Amount holds the full tariff from
                    // ActualTotalAmountHiddenField and TotalAmount holds the part paid now. Print
                    // later inserts the difference as a new CreditSales row; for example, a 5000
                    // tariff with 2000 entered leaves 3000 outstanding.
                    if (isInstallmentwise)
                    {
                        cmd.Parameters.AddWithValue("@Amount", ActualTotalAmountHiddenField.Text.ToString());
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@Amount", TotalAmountTextField.Text.Trim());
                    }
                    cmd.Parameters.AddWithValue("@Discount", DiscountTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@Fine", FineTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@TotalAmount", TotalAmountTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@IsInstallmentwise", isInstallmentwise);
                    try
                    {
                        result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        if (result == "1")
                        {
                            LoadBillingGrid();
                            ParticularsComboBox.Clear();
                            TotalUnitTextField.Clear();
                            TotalAmountTextField.Clear();
                            DiscountTextField.Clear();
                            FineTextField.Clear();
                            MonthsComboBox.Disabled = true;
                            TotalUnitTextField.Disabled = true;
                            TotalAmountTextField.Disabled = true;
                            DiscountTextField.Disabled = true;
                            FineTextField.Disabled = true;
                            PrintButton.Disabled = false;
                            ReceivedAmountTextField.Focus();
                            // Releasing the lock lets Print run again. Print sets "locked" before
                            // several of its later checks and does not reset it on those early
                            // returns.
                            Session["DoubleClicked"] = "unlocked";
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            PrintButton.Disabled = true;
                            return;
                        }
                    }
                    catch (SqlException sqlExc)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                        PrintButton.Disabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Refills the up-to month list with the months staged for the chosen fiscal year.
        /// Parameters are cleared before being added so repeated selections do not stack parameters
        /// on the data source. The previous month text is blanked because that month may not exist
        /// in the new year.
        /// </summary>
        protected void UptoFiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            UptoMonthComboBox.Text = "";
            UptoMonthsSqlDataSource.SelectParameters.Clear();
            UptoMonthsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            UptoMonthsSqlDataSource.SelectParameters.Add("FiscalYearId", UptoFiscalYearComboBox.SelectedItem.Value);
            UptoMonthsSqlDataSource.SelectCommand = @"SELECT MonthSN, MonthName FROM TempBilling
                                                                        WHERE UserSessionId=@UserSessionId AND FiscalYearId=@FiscalYearId AND IsClear=0 ORDER BY MonthSN;";
            UptoMonthStore.DataBind();
        }

        /// <summary>
        /// Trims the staged list so payment stops at the chosen fiscal year and month. The subquery
        /// finds the highest uncleared TempId of this user for that year and month, and rows with a
        /// larger TempId are flagged IsClear. For example, with TempIds 20 and 21 for months 3 and
        /// 4 of one year and 22 in the next year, picking month 4 clears 22. IsLastRecord is then
        /// reset and set on all remaining uncleared rows and all installment-wise rows. The cut
        /// follows TempId order, which is the order in which rows were staged.
        /// </summary>
        protected void UptoSelectedFYMonthPaymentButton_Click(object sender, DirectEventArgs e)
        {
            if (UptoFiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया आर्थिक वर्ष छान्नुहोस् ।", false, "UptoFiscalYearComboBox");
            }
            else if (UptoMonthComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया महिना छान्नुहोस् ।", false, "UptoMonthComboBox");
            }
            else
            {
                string sql = @"UPDATE TempBilling SET IsClear=1 
                                WHERE TempId > (SELECT TOP 1 TempId FROM TempBilling 
                                                    WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                                                        UserSessionId=@UserSessionId AND IsClear=0 
                                                ORDER BY TempId DESC)
                            UPDATE TempBilling SET IsLastRecord=0 WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=0;
                            UPDATE TempBilling SET IsLastRecord=1 
                                WHERE TempId IN (SELECT TempId FROM TempBilling WHERE UserSessionId=@UserSessionId AND (IsClear=0 OR IsInstallmentwise=1));";
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@FiscalYearId", UptoFiscalYearComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@MonthSN", UptoMonthComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(cmd);
                        LoadBillingGrid();
                        // The month list is rebound without the fiscal year filter, so it lists
                        // every still-staged month, and both selectors are blanked for the next
                        // choice.
                        UptoMonthsSqlDataSource.SelectParameters.Clear();
                        UptoMonthsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                        UptoMonthsSqlDataSource.SelectCommand = @"SELECT MonthSN, MonthName FROM TempBilling
                                                                        WHERE UserSessionId=@UserSessionId AND IsClear=0 ORDER BY MonthSN;";
                        UptoMonthStore.DataBind();
                        UptoFiscalYearComboBox.Text = "";
                        UptoMonthComboBox.Text = "";
                        ReceivedAmountTextField.Focus();
                    }
                    catch (SqlException sqlExc)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlExc.Message, false, "");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves only installment-wise rows on the bill by flagging every other row of this user
        /// as cleared. A database error is shown, but the grid is still reloaded, so it reflects
        /// whatever the table holds.
        /// </summary>
        protected void InstallmentBillingOnly_Click(object sender, DirectEventArgs e)
        {
            string SQL = @"UPDATE TempBilling SET IsClear=1 WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=0";
            using (SqlCommand cmd = new SqlCommand(SQL))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                }
                catch (SqlException sqlExc)
                {
                    MessageBoxClass.ShowErrorMessage(sqlExc.Message, true, "NP");
                }
            }
            LoadBillingGrid();
        }

        /// <summary>
        /// Posts the staged bill as a receipt. It first checks the received amount, the session
        /// lock, the BS date, a non-empty grid and a positive grand total, then derives the paid,
        /// change and advance figures and generates a receipt number. Inside one transaction it
        /// writes the CustomerLedgers header, settles each staged row in FiscalYearId and MonthId
        /// order, records any advance, and commits. Any SQL failure inside rolls the whole receipt
        /// back. After commit the form and temp tables are cleared and the print window opens for
        /// the new receipt number.
        /// </summary>
        [DirectMethod]
        public void Print()
        {
            // Print disables itself at once. It is re-enabled only by SearchButton_Click or a
            // successful add, so the button cannot post the same bill twice.
            PrintButton.Disabled = true;
            if ((ReceivedAmountTextField.Text.Trim() == "") || (Convert.ToDouble(ReceivedAmountTextField.Text.Trim()) <= 0))
            {
                ReceivedAmountTextField.Focus();
                return;
            }

            // The session flag is a second guard against repeated calls. "locked" is set before
            // anything is posted and is reset to "unlocked" only by a successful
            // AddToTableButton_Click or ShowCustomerDetails. An early return after this point
            // therefore also leaves Print locked until one of those runs.
            if (Convert.ToString(Session["DoubleClicked"]) == "locked")
            {
                return;
            }

            Session["DoubleClicked"] = "locked";

            string sql;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string customerLedgerId;
            bool isMonthlyWaterPayment, isCreditSalesItem, isMonthlyRecurring, isInstallmentwise;
            double grandTotalAmount, returnAmount, paidAmount, actualFromAdvance, dueAmount, totalAmount, instAmount, actualPaidAmount;
            string totalAmountInWords, nepaliDateMonth, nepaliDateDate, nepaliDateYear, proFormedNepaliDate, receiptNumber, monthSN, monthId, fiscalYearId, particularsId, totalUnits, amountPerUnit, discount, fine;
            string creditSalesId, creditsalesIdForFine;

            nepaliDateMonth = NepaliDateBSMonth.Text;
            nepaliDateDate = NepaliDateBSDate.Text;
            nepaliDateYear = NepaliDateBSYear.Text;

            GridPanel1.Store.Primary.CommitChanges();
            // ConvertToEnglishDate returns an empty string for a date it cannot convert, which
            // stops the receipt. The AD date is used for DateAD, credit-sales entry dates and the
            // validity check below, while proFormedNepaliDate is stored as the BS text.
            string proFormedDate = FormProcessingClass.ConvertToEnglishDate(nepaliDateMonth, nepaliDateDate, nepaliDateYear);
            if(proFormedDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            proFormedNepaliDate = FormProcessingClass.FormatedDate(nepaliDateMonth, nepaliDateDate, nepaliDateYear);

            // When IsValidDateForBilling rejects the converted date, a warning is shown and
            // nothing is posted.
            if (!DataExtractionClass.IsValidDateForBilling(Convert.ToDateTime(proFormedDate)))
            {
                MessageBoxClass.ShowWarningMessage("<b> माफ गर्नुहोला, तपाईले सेट गरेको मिति मिलेन । </b> <br/> कृपया सर्भर कम्प्यूटरमा आजको सहि मिति सेट गर्नुहोस् ।", false, "");
                return;
            }

            // Counts this user's uncleared staged rows; with none, the grid-empty message is shown
            // and nothing is posted.
            int totalRowsInGrid = Convert.ToInt32(DatabaseOperationClass.CountTotalItemsInTableWithValue("TempId", "TempBilling", string.Format("UserSessionId='{0}' AND IsClear=0", LoggedUserIdHiddenField.Value.ToString())));

            if (totalRowsInGrid == 0)
            {
                MessageBoxClass.ShowGridEmptyMessage();
                return;
            }

            // CalculateAmount is rerun so ReturnAmount matches the current received amount, grand
            // total and advance before those fields are read back below.
            CalculateAmount();

            if (GrandTotalAmount.Text.Trim() == "")
            {
                grandTotalAmount = 0;
            }
            else
            {
                grandTotalAmount = Convert.ToDouble(GrandTotalAmount.Text.Trim());
            }

            // A zero or negative grand total is treated like an empty grid.
            if (grandTotalAmount <= 0)
            {
                MessageBoxClass.ShowGridEmptyMessage();
                return;
            }

            if (ReturnAmount.Text.Trim() == "")
            {
                returnAmount = 0;
            }
            else
            {
                returnAmount = Convert.ToDouble(ReturnAmount.Text.Trim());
            }

            if (ReceivedAmountTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया बुझाएको रकम हाल्नुहोस् ।", false, "ReceivedAmountTextField");
                return;
            }
            else
            {
                paidAmount = Convert.ToDouble(ReceivedAmountTextField.Text.Trim());
            }

            // When there is change, paidAmount becomes what is actually kept: received 1000 with
            // change 150 gives 850. Otherwise paidAmount stays the full received amount.
            if (returnAmount > 0)
            {
                paidAmount = paidAmount - returnAmount;
            }
            else
            {
                paidAmount = Convert.ToDouble(ReceivedAmountTextField.Text.Trim());
            }

            // actualFromAdvance starts as the amount the cashier set aside for advance. Staged
            // items of particular "2" are added to it later in the row loop.
            if (AdvanceAddNumberField.Text.Trim() == "")
            {
                actualFromAdvance = 0;
            }
            else
            {
                double tapDue, due, creditSalesDue;
                if (DueTextField.Text.Trim() != "") due = Convert.ToDouble(DueTextField.Text.Trim()); else due = 0;
                if (TapDueTextField.Text.Trim() != "") tapDue = Convert.ToDouble(TapDueTextField.Text.Trim()); else tapDue = 0;
                if (CreditSalesDueTextField.Text.Trim() != "") creditSalesDue = Convert.ToDouble(CreditSalesDueTextField.Text.Trim()); else creditSalesDue = 0;

                dueAmount = tapDue + due + creditSalesDue;

                actualFromAdvance = Convert.ToDouble(AdvanceAddNumberField.Text.Trim());
            }

            // Negative change means the customer paid less than the bill. The grand total saved on
            // the ledger is then lowered to what was paid, and the change is recorded as 0:
            // received 600 against 850 saves 600 as both grand total and paid amount.
            if (returnAmount < 0)
            {
                grandTotalAmount = paidAmount;
                returnAmount = 0;
            }
            else
            {
                returnAmount = Convert.ToDouble(ReturnAmount.Text.Trim());
            }

            // With positive or zero change, paidAmount already includes the advance, so paid minus
            // grand total equals the advance and the check passes. It rejects an advance only
            // after negative change: received 900, grand total 850 and advance 100 give change
            // -50, grand total becomes 900, and 100 > 0 clears the field and stops.
            if(AdvanceAddNumberField.Text.Trim() != "")
            {
                if (actualFromAdvance > (paidAmount - grandTotalAmount))
                {
                    MessageBoxClass.ShowWarningMessage("कृपया अग्रिम रकम, फिर्तागर्नुपर्ने रकम भन्दा कम हाल्नुहोस् ।", false, "AdvanceAmountTextField");
                    AdvanceAddNumberField.Clear();
                    return;
                }
            }

            // The amount in words and the running actualPaidAmount both start from paidAmount, the
            // money kept for the bill. The receipt number is generated for the hidden fiscal year
            // before the transaction opens.
            totalAmountInWords = NumberToWordsClass.SpellNumberToText(Convert.ToString(paidAmount));
            actualPaidAmount = paidAmount;
            receiptNumber = DataExtractionClass.GenerateReceiptNumber(FiscalYearIdHiddenField.Value.ToString());

            // LastConsumedUnit is fetched for this user id before the transaction opens and is
            // stored on the ledger header.
            string lastConsumedUnit = DataExtractionClass.GetMaxConsumedUnit(LoggedUserIdHiddenField.Value.ToString());

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    // ExecuteScalar returns SCOPE_IDENTITY() from this batch, the id of the new
                    // CustomerLedgers row, and every CustomerLedgerDetails row below points to it.
                    // OnlinePaymentTranId is stored empty for counter receipts.
                    sql = @"INSERT INTO CustomerLedgers(FiscalYearId, CustomerId, DateAD, DateBS, ReceiptNumber, 
                                Remarks, GrandTotalAmount, PaidAmount, ReturnAmount, TotalAmountInWords, EntryByUserId, 
                                OnlinePaymentTranId, LastConsumedUnit)
                            SELECT @FiscalYearId, @CustomerId, @DateAD, @DateBS, @ReceiptNumber, 
                                @Remarks, @GrandTotalAmount, @PaidAmount, @ReturnAmount, @TotalAmountInWords, @EntryByUserId, 
                                @OnlinePaymentTranId, @LastConsumedUnit;
                            SELECT SCOPE_IDENTITY();";
                    using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
                    {
                        cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                        cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(proFormedDate));
                        cmd.Parameters.AddWithValue("@DateBS", proFormedNepaliDate);
                        cmd.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                        cmd.Parameters.AddWithValue("@Remarks",RemarksTextArea.Text.Trim());
                        cmd.Parameters.AddWithValue("@GrandTotalAmount", grandTotalAmount);
                        cmd.Parameters.AddWithValue("@PaidAmount", paidAmount.ToString());
                        cmd.Parameters.AddWithValue("@ReturnAmount", returnAmount.ToString());
                        cmd.Parameters.AddWithValue("@TotalAmountInWords", totalAmountInWords);
                        cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        cmd.Parameters.AddWithValue("@OnlinePaymentTranId", "");
                        cmd.Parameters.AddWithValue("@LastConsumedUnit", lastConsumedUnit);
                        
                        try
                        {
                            customerLedgerId = Convert.ToString(cmd.ExecuteScalar());

                            //For saving all row details in TempBilling table into CustomerLedgerDetails
                            sql = @"SELECT * FROM TempBilling WHERE UserSessionId=@UserSessionId AND IsClear=0 
                    ORDER BY FiscalYearId, MonthId;";
                            // The staged rows are read inside the same transaction in FiscalYearId
                            // then MonthId order, so payment is applied to the oldest items first.
                            // Rows flagged IsClear are excluded.
                            using (SqlCommand cmd1 = new SqlCommand(sql, connection, transaction))
                            {
                                cmd1.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                using (SqlDataAdapter da1 = new SqlDataAdapter(cmd1))
                                {
                                    using (DataTable dt1 = new DataTable())
                                    {
                                        da1.Fill(dt1);
                                        if (dt1.Rows.Count > 0)
                                        {
                                            int serialCounter;
                                            // Each row is settled in turn against
                                            // actualPaidAmount, the money not yet assigned.
                                            // Posting for a row happens only while that balance is
                                            // above zero. The advance, fine-clear and installment
                                            // steps after the posting block run for every row
                                            // regardless.
                                            for (serialCounter = 0; serialCounter < dt1.Rows.Count; serialCounter ++)
                                            {
                                                fiscalYearId = Convert.ToString(dt1.Rows[serialCounter]["FiscalYearId"]);
                                                particularsId = Convert.ToString(dt1.Rows[serialCounter]["ParticularsId"]);
                                                monthSN = Convert.ToString(dt1.Rows[serialCounter]["MonthSN"]);
                                                monthId = Convert.ToString(dt1.Rows[serialCounter]["MonthId"]);
                                                totalUnits = Convert.ToString(dt1.Rows[serialCounter]["TotalUnit"]);
                                                amountPerUnit = Convert.ToString(dt1.Rows[serialCounter]["Amount"]);
                                                discount = Convert.ToString(dt1.Rows[serialCounter]["Discount"]);
                                                fine = Convert.ToString(dt1.Rows[serialCounter]["Fine"]);
                                                // TotalAmount is parsed as a double because it
                                                // drives the running balance; the other columns are
                                                // carried as strings into parameters.
                                                totalAmount = Convert.ToDouble(dt1.Rows[serialCounter]["TotalAmount"]);
                                                isCreditSalesItem = Convert.ToBoolean(dt1.Rows[serialCounter]["IsCreditSalesItem"]);
                                                isMonthlyWaterPayment = Convert.ToBoolean(dt1.Rows[serialCounter]["IsMonthlyWaterPayment"]);
                                                isMonthlyRecurring = Convert.ToBoolean(dt1.Rows[serialCounter]["IsMonthlyRecurring"]);
                                                creditsalesIdForFine = Convert.ToString(dt1.Rows[serialCounter]["FineClearRecordId"]);
                                                isInstallmentwise = Convert.ToBoolean(dt1.Rows[serialCounter]["IsInstallmentWise"]);
                                                creditSalesId = Convert.ToString(dt1.Rows[serialCounter]["CreditSalesId"]);

                                                //Update rows based on their ids that are saved to the CustomerLedgersDetails
                                                if (actualPaidAmount > 0)
                                                {
                                                    //Updating CustomersInfo OutstandingAmount to zero for Opening Outstanding operation only
                                                    if (particularsId == "3")
                                                    {
                                                        // Settling the opening outstanding item zeroes the
                                                        // customer's OutstandingAmount and flags every
                                                        // positive COAR outstanding entry as cleared. These
                                                        // match the rows GetOpeningOutstandingAmount staged
                                                        // from CustomersInfo and COARView. This happens as
                                                        // soon as any money remains for the row, even when
                                                        // it does not cover the row in full.
                                                        sql = @"UPDATE CustomersInfo SET OutstandingAmount=0 
                                                WHERE CustomerId=@CustomerId;
                                            UPDATE COAR SET IsClear=1 
                                                WHERE CustomerId=@CustomerId AND OutstandingAmount > 0;";
                                                        using (SqlCommand cmdPOutstanding = new SqlCommand(sql, connection, transaction))
                                                        {
                                                            cmdPOutstanding.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                            try
                                                            {
                                                                cmdPOutstanding.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException sqlExc)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                                transaction.Rollback();
                                                                return;
                                                            }    
                                                        }
                                                    }

                                                    //For installment items from credit sales, isInstallmentwise=true in TempBilling
                                                    if (isCreditSalesItem)
                                                    {
                                                        // A credit-sales item is marked settled (Status=1)
                                                        // only when the remaining money covers its full
                                                        // TotalAmount; a partly covered item stays open, and
                                                        // only its detail row below records the part paid.
                                                        // Installment-wise items are matched by
                                                        // CreditSalesId without a receipt number. Monthly
                                                        // recurring items are also matched by MonthSN. Other
                                                        // items are matched by CreditSalesId and also get
                                                        // the receipt number and fiscal year.
                                                        if (actualPaidAmount >= totalAmount)
                                                        {
                                                            if (isInstallmentwise)
                                                            {
                                                                sql = @"UPDATE CreditSales SET Status=1, EntryDate=@EntryDate, 
                                                            EntryByUserId=@EntryByUserId                                                                      
                                                        WHERE CustomerId=@CustomerId AND ParticularsId=@ParticularsId 
                                                            AND CreditSalesId=@CreditSalesId;";
                                                            }
                                                            else
                                                            {
                                                                if (isMonthlyRecurring)
                                                                {
                                                                    sql = @"UPDATE CreditSales SET Status=1, EntryDate=@EntryDate, EntryByUserId=@EntryByUserId, 
                                                            ReceiptNumber=@ReceiptNumber, ReceiptFYID=@ReceiptFYID  
                                                        WHERE CustomerId=@CustomerId AND ParticularsId=@ParticularsId 
                                                            AND MonthSN=@MonthSN AND CreditSalesId=@CreditSalesId;";
                                                                }
                                                                else
                                                                {
                                                                    sql = @"UPDATE CreditSales SET Status=1, EntryDate=@EntryDate, EntryByUserId=@EntryByUserId, 
                                                            ReceiptNumber=@ReceiptNumber, ReceiptFYID=@ReceiptFYID  
                                                        WHERE CustomerId=@CustomerId AND ParticularsId=@ParticularsId 
                                                            AND CreditSalesId=@CreditSalesId;";
                                                                }
                                                            }
                                                            
                                                            using (SqlCommand cmdM = new SqlCommand(sql, connection, transaction))
                                                            {
                                                                cmdM.Parameters.AddWithValue("@EntryDate", Convert.ToDateTime(proFormedDate));
                                                                cmdM.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                                cmdM.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                                cmdM.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                                cmdM.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                                                                cmdM.Parameters.AddWithValue("@ReceiptFYID", FiscalYearIdHiddenField.Value.ToString());
                                                                cmdM.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                                                                // @MonthSN is added only for the monthly recurring
                                                                // statement, the one of the three that references
                                                                // it.
                                                                if (isMonthlyRecurring)
                                                                {
                                                                    cmdM.Parameters.AddWithValue("@MonthSN", monthSN);
                                                                }
                                                                
                                                                try
                                                                {
                                                                    cmdM.ExecuteNonQuery();
                                                                }
                                                                catch (SqlException sqlExc)
                                                                {
                                                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                                    transaction.Rollback();
                                                                    return;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Water rows turn MonthSN back into a month id and
                                                    // update the matching MeterReadingEntries row. Full
                                                    // cover sets PaymentStatus=1 with the receipt.
                                                    // Partial cover leaves PaymentStatus=0 and stores
                                                    // the remaining money as PartialPaidAmount, dated by
                                                    // the server's GETDATE, together with the row's
                                                    // fine.
                                                    if (isMonthlyWaterPayment)
                                                    {
                                                        monthId = DataExtractionClass.GetNepaliMonthId(monthSN);
                                                        if (actualPaidAmount >= totalAmount)
                                                        {
                                                            sql = @"UPDATE MeterReadingEntries SET PaymentStatus=1, 
                                        ReceiptNumber=@ReceiptNumber, ReceiptFYID=@ReceiptFYID 
                                        WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND
                                    CustomerId=@CustomerId;";
                                                        }
                                                        else
                                                        {
                                                            sql = @"UPDATE MeterReadingEntries SET PaymentStatus=0, 
                                        ReceiptNumber=@ReceiptNumber, ReceiptFYID=@ReceiptFYID,
                                        PartialPaidAmount=@PartialPaidAmount, PartialPaidAmountDate=GETDATE(), 
                                        Fine=@Fine   
                                        WHERE FiscalYearId=@FiscalYearId AND MonthId=@MonthId AND
                                    CustomerId=@CustomerId;";
                                                        }

                                                        using (SqlCommand cmdM = new SqlCommand(sql, connection, transaction))
                                                        {
                                                            cmdM.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                                                            cmdM.Parameters.AddWithValue("@ReceiptFYID", FiscalYearIdHiddenField.Value.ToString());
                                                            cmdM.Parameters.AddWithValue("@PartialPaidAmount", actualPaidAmount);
                                                            cmdM.Parameters.AddWithValue("@Fine", fine);
                                                            cmdM.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                            cmdM.Parameters.AddWithValue("@MonthId", monthId);
                                                            cmdM.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                            try
                                                            {
                                                                cmdM.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException sqlExc)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                                transaction.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }

                                                    // One detail row is written per settled staged row.
                                                    // Its TotalAmount is the full staged amount when
                                                    // covered and otherwise the money left, and then
                                                    // actualPaidAmount drops by the full staged amount.
                                                    // For example, 600 paid against rows of 500 and 350:
                                                    // the first records 500 and leaves 100, the second
                                                    // records 100 and leaves -250, and any later row is
                                                    // skipped by the balance check.
                                                    sql = @"INSERT INTO CustomerLedgerDetails(CustomerLedgerId, MonthSN, ParticularsId, TotalUnits, TotalAmount, Discount, Fine, MeterReadingFiscalYearId) 
                                            SELECT @CustomerLedgerId, @MonthSN, @ParticularsId, @TotalUnits, @TotalAmount, @Discount, @Fine, @MeterReadingFiscalYearId;";
                                                    using (SqlCommand cmdCLD = new SqlCommand(sql, connection, transaction))
                                                    {
                                                        cmdCLD.Parameters.AddWithValue("@CustomerLedgerId", customerLedgerId);
                                                        cmdCLD.Parameters.AddWithValue("@MonthSN", monthSN);
                                                        cmdCLD.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                        cmdCLD.Parameters.AddWithValue("@TotalUnits", totalUnits);
                                                        if (actualPaidAmount >= totalAmount)
                                                        {
                                                            cmdCLD.Parameters.AddWithValue("@TotalAmount", totalAmount);
                                                        }
                                                        else
                                                        {
                                                            if (actualPaidAmount < 0)
                                                                cmdCLD.Parameters.AddWithValue("@TotalAmount", totalAmount - ((actualPaidAmount) * -1));
                                                            else
                                                                cmdCLD.Parameters.AddWithValue("@TotalAmount", actualPaidAmount);
                                                        }
                                                        cmdCLD.Parameters.AddWithValue("@Discount", discount);
                                                        cmdCLD.Parameters.AddWithValue("@Fine", fine);
                                                        cmdCLD.Parameters.AddWithValue("@MeterReadingFiscalYearId", fiscalYearId);
                                                        try
                                                        {
                                                            cmdCLD.ExecuteNonQuery();
                                                            actualPaidAmount -= totalAmount;
                                                        }
                                                        catch (SqlException sqlExc)
                                                        {
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                            transaction.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }

                                                //This is for adding amount in temp bills into advance
                                                if (particularsId == "2")
                                                {
                                                    // Items of particular "2" are added to
                                                    // actualFromAdvance whether or not money remained,
                                                    // so their amount reaches the COAR insert below.
                                                    actualFromAdvance += totalAmount;
                                                }

                                                //Clearing fine clear record of the row
                                                if (creditsalesIdForFine != "0")
                                                {
                                                    // FineClearRecordId is "0" for rows without a
                                                    // fine-clear record. Any other id is flagged cleared
                                                    // through UpdateFineClearRecord, which has already
                                                    // rolled back when it returns false.
                                                    if (!UpdateFineClearRecord(connection, transaction, creditsalesIdForFine))
                                                    {
                                                        MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }

                                                // For installment-wise rows, the unpaid rest of the
                                                // tariff becomes a new CreditSales row: Amount minus
                                                // TotalAmount, for example 5000 - 2000 = 3000, with
                                                // the part just paid stored as
                                                // InstallmentPaidAmount. Nothing is inserted when
                                                // the rest is zero or negative. That is the case for
                                                // rows staged by GetCreditSales, whose Amount equals
                                                // TotalAmount unless AddToTableButton_Click later
                                                // replaced TotalAmount.
                                                if (isInstallmentwise)
                                                {
                                                    instAmount = Convert.ToDouble(amountPerUnit) - totalAmount;
                                                    if (instAmount > 0)
                                                    {
                                                        sql = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, FiscalYearId, MonthSN, CustomerId, ParticularsId, 
                                                        Amount, PaidAmountFromAdvance, EntryByUserId, MeterReadingEntryId, MonthId, ReceiptNumber, ReceiptFYID, 
                                                        InstallmentPaidAmount, IsInstallmentwise)
                                                SELECT @CreditSalesDateAD, @CreditSalesDateBS, @FiscalYearId, @MonthSN, @CustomerId, @ParticularsId, 
                                                        @Amount, @PaidAmountFromAdvance, @EntryByUserId, @MeterReadingEntryId, @MonthId, @ReceiptNumber, @ReceiptFYID, 
                                                        @InstallmentPaidAmount, @IsInstallmentwise;";
                                                        using (SqlCommand cmdIW = new SqlCommand(sql, connection, transaction))
                                                        {
                                                            cmdIW.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(proFormedDate));
                                                            cmdIW.Parameters.AddWithValue("@CreditSalesDateBS", proFormedNepaliDate);
                                                            cmdIW.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                            cmdIW.Parameters.AddWithValue("@MonthSN", monthSN);
                                                            cmdIW.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                            cmdIW.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                            cmdIW.Parameters.AddWithValue("@Amount", instAmount);
                                                            cmdIW.Parameters.AddWithValue("@PaidAmountFromAdvance", 0);
                                                            cmdIW.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                            cmdIW.Parameters.AddWithValue("@MeterReadingEntryId", 0);
                                                            cmdIW.Parameters.AddWithValue("@MonthId", monthId);
                                                            cmdIW.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                                                            cmdIW.Parameters.AddWithValue("@ReceiptFYID", FiscalYearIdHiddenField.Value.ToString());
                                                            cmdIW.Parameters.AddWithValue("@InstallmentPaidAmount", totalAmount);
                                                            cmdIW.Parameters.AddWithValue("@IsInstallmentwise", isInstallmentwise);

                                                            try
                                                            {
                                                                cmdIW.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException sqlExc)
                                                            {
                                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                                transaction.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            //Updating advance amount in COAR and CustomersInfo 'IsEligibleForAdvanceDepositDiscount'
                                            if (actualFromAdvance > 0)
                                            {
                                                // When IsAdvanceFromOpeningHiddenField holds "1", as
                                                // set from GetAdvanceOutstandingAmount, the advance
                                                // shown for the customer is added in. The new COAR
                                                // row then holds the combined figure; for example,
                                                // 300 shown plus 200 new gives 500.
                                                if (Convert.ToString(IsAdvanceFromOpeningHiddenField.Value) == "1")
                                                {
                                                    actualFromAdvance += Convert.ToDouble(AdvanceAmountTextField.Text);
                                                }
                                                    
                                                // The advance is recorded as a COAR row with zero
                                                // outstanding, tagged with the receipt's fiscal year
                                                // and receipt number. AllowSpecialDiscountInAdvance
                                                // then decides from the advance whether
                                                // IsEligibleForAdvanceDepositDiscount is set to 1 or
                                                // reset to 0.
                                                sql = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, ReceiptNumber) 
                                    SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, @ReceiptNumber;";
                                                using (SqlCommand cmdCOAR = new SqlCommand(sql, connection, transaction))
                                                {
                                                    cmdCOAR.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                                                    cmdCOAR.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                    cmdCOAR.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                                    cmdCOAR.Parameters.AddWithValue("@OutstandingAmount", 0);
                                                    cmdCOAR.Parameters.AddWithValue("@AdvanceAmount", actualFromAdvance);
                                                    cmdCOAR.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                                                    try
                                                    {
                                                        cmdCOAR.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException sqlExc)
                                                    {
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }

                                                if (actualFromAdvance > 0)
                                                {
                                                    if (DataExtractionClass.AllowSpecialDiscountInAdvance(actualFromAdvance))
                                                    {
                                                        sql = @"UPDATE CustomersInfo SET IsEligibleForAdvanceDepositDiscount=1 
                                    WHERE CustomerId=@CustomerId;";
                                                    }
                                                    else
                                                    {
                                                        sql = @"UPDATE CustomersInfo SET IsEligibleForAdvanceDepositDiscount=0 
                                    WHERE CustomerId=@CustomerId;";
                                                    }

                                                    using (SqlCommand cmdAIDA = new SqlCommand(sql, connection, transaction))
                                                    {
                                                        cmdAIDA.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                        try
                                                        {
                                                            cmdAIDA.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException sqlExc)
                                                        {
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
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

                            // Commit is reached only after every row and the advance steps
                            // succeeded; each failure path above rolls back and returns before
                            // this point.
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();

                            // After commit the form is reset and both temp tables are cleared for
                            // this user, so the posted rows cannot be posted a second time. The
                            // panels switch back to the amount calculator.
                            ClearFields();
                            BillingPanel.Reset();

                            DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                            LoadBillingGrid();
                            DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());
                            LoadCustomerLedgerGrid();
                            CustomerPanel.Hide();
                            CustomerLedgerPanel.Hide();
                            TotalReceiveAmountCalculatorPanel.Show();
                            CustomerCodeTextField.Clear();
                            CustomerOldCodeTextField.Clear();
                            // The preview window loads the receipt print page with the fiscal year
                            // id, the new receipt number and FT set to CR, with caching turned
                            // off.
                            PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FYID: '" + FiscalYearIdHiddenField.Value.ToString() + "', RN: '" + receiptNumber + "', FT: 'CR'}, nocache: true}"));
                            PreviewWindow.SetTitle("नगदी रसिद प्रिन्ट");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();
                        }
                        catch (SqlException sqlExc)
                        {
                            // An error from the header insert or the staged-row read rolls back
                            // the whole receipt. The session lock stays "locked" and Print stays
                            // disabled.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                            transaction.Rollback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the received-amount calculator. It converts the calculator's BS date, rejecting
        /// one that cannot be converted, and asks CalculateReceivedAmount for a count and an amount
        /// for that date, this user id and the number entered. A first element of "NULL" leaves
        /// both totals blank.
        /// </summary>
        [DirectMethod]
        public void Count()
        {
            string proFormedDate;
            string[] stringArray = new string[2];
            TotalCountNumberField.Clear();
            TotalAmountNumberField.Clear();
            if (CustomerNumberField.Text.Trim() == "")
            {
                CustomerNumberField.Focus();
            }
            else
            {
                proFormedDate = FormProcessingClass.ConvertToEnglishDate(CalBSMonthNumberField.Text, CalBSDayNumberField.Text, CalBSYearNumberField.Text);
                if (proFormedDate == "")
                {
                    MessageBoxClass.ShowInvalidNepaliDateMessage("CalBSDayNumberField");
                    return;
                }

                string sendingDate = FormProcessingClass.FormatedDate(CalBSMonthNumberField.Text, CalBSDayNumberField.Text, CalBSYearNumberField.Text);

                stringArray = DataExtractionClass.CalculateReceivedAmount(Convert.ToDateTime(proFormedDate), LoggedUserIdHiddenField.Value.ToString(), CustomerNumberField.Text.Trim());

                if (stringArray[0] != "NULL")
                {
                    TotalCountNumberField.Text = stringArray[0];
                    TotalAmountNumberField.Text = stringArray[1];
                    ReceivedAmountNumberField.Focus();
                }
            }
        }

        /// <summary>
        /// Client-callable wrapper, so the add logic runs the same way from a direct method call as
        /// from the button.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTableButton_Click();
        }

        #region PrivateMethod
        /// <summary>
        /// For finding outstanding amount for the customer
        /// </summary>
        /// <param name="customerId"></param>
        private void GetOpeningOutstandingAmount(string customerId)
        {
            // Stages opening outstanding amounts as particular "3" rows with a fine added. First
            // the CustomersInfo balance is staged under the hidden current fiscal year; then each
            // uncleared positive COARView balance is staged under its own fiscal year. All inserts
            // share one transaction, so a failed insert leaves none of them.
            string sql;
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    //Getting Opening Outstanding Amount for the Customer
                    DateTime entryDate;
                    string nepMonthId;
                    string nepMonth;
                    sql = @"SELECT EntryDate, OutstandingAmount FROM CustomersInfo 
                                WHERE CustomerId=@CustomerId;";
                    using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    entryDate = Convert.ToDateTime(dt.Rows[0]["EntryDate"]);
                                    double outstandingAmount = Convert.ToDouble(dt.Rows[0]["OutstandingAmount"]);
                                    nepMonthId = FormProcessingClass.GetNepaliMonth(entryDate);
                                    nepMonth = FormProcessingClass.ChangeMonthSNToMonthName(nepMonthId);

                                    // DueTextField receives the opening balance even when it is
                                    // zero. ShowCustomerDetails later reads this value and adds
                                    // the COAR outstanding to it, so this method must run first.
                                    DueTextField.Text = Convert.ToString(outstandingAmount);

                                    if (outstandingAmount > 0)
                                    {
                                        //Adding Fine
                                        double finePercent, fineAmount, finalTotalFineAmount;
                                        finePercent = DataExtractionClass.GetFinePercentForOutstandingAmount(connection, transaction, entryDate);
                                        // The fine is a percentage from
                                        // GetFinePercentForOutstandingAmount for the entry date,
                                        // rounded half away from zero. At 10%, 1250 gives 125;
                                        // 1255 gives 125.5, which rounds to 126, so 1381 is staged
                                        // as the total.
                                        fineAmount = Math.Round((finePercent * outstandingAmount) / 100, MidpointRounding.AwayFromZero);
                                        finalTotalFineAmount = outstandingAmount + fineAmount;

                                        //Adding to TempBilling DataTable to show Opening Outstanding
                                        bool inserted = InsertIntoTempTable(connection, transaction, LoggedUserIdHiddenField.Value.ToString(),
                                                                    FiscalYearIdHiddenField.Value.ToString(), FiscalYearsComboBox.SelectedItem.Text, customerId,
                                                                    "3", "बक्यौता भुक्तानी", "0", nepMonthId, nepMonth, "0",
                                                                    outstandingAmount.ToString(), "0", fineAmount.ToString(), finalTotalFineAmount.ToString(), false, false,
                                                                    false, false, false, "0", false, "", "");
                                        // InsertIntoTempTable has already shown the SQL error and
                                        // rolled back when it returns false; this branch adds a
                                        // general message and returns before the COAR step.
                                        if (!inserted)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Getting Outstanding Amount of various fiscal years for the Customer
                    string fiscalYearId, fiscalYearName;
                    // COARView rows carry their own fiscal year id and name, so balances from
                    // several years become separate staged rows, each with a fine based on its own
                    // entry date.
                    sql = @"SELECT FiscalYearId, FiscalYearName, EntryDate, OutstandingAmount FROM COARView 
                            WHERE CustomerId=@CustomerId AND OutstandingAmount>0 AND IsClear=0;";
                    using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for(int i=0; i<dt.Rows.Count; i++)
                                    {
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        entryDate = Convert.ToDateTime(dt.Rows[i]["EntryDate"]);
                                        double outstandingAmount = Convert.ToDouble(dt.Rows[i]["OutstandingAmount"]);
                                        nepMonthId = FormProcessingClass.GetNepaliMonth(entryDate);
                                        nepMonth = FormProcessingClass.ChangeMonthSNToMonthName(nepMonthId);

                                        double finePercent, fineAmount, finalTotalFineAmount;
                                        finePercent = DataExtractionClass.GetFinePercentForOutstandingAmount(connection, transaction, entryDate);
                                        fineAmount = Math.Round((finePercent * outstandingAmount) / 100, MidpointRounding.AwayFromZero);
                                        finalTotalFineAmount = outstandingAmount + fineAmount;

                                        bool inserted = InsertIntoTempTable(connection, transaction, LoggedUserIdHiddenField.Value.ToString(), fiscalYearId, fiscalYearName, customerId,
                                                                    "3", "बक्यौता भुक्तानी", "0", nepMonthId, nepMonth, "0",
                                                                    outstandingAmount.ToString(), "0", fineAmount.ToString(), finalTotalFineAmount.ToString(), false, false,
                                                                    false, false, false, "0", false, "", "");
                                        if (!inserted)
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    transaction.Commit();
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// For finding credit sales amount for the customer
        /// </summary>
        /// <param name="customerId"></param>
        private void GetCreditSales(string customerId, string sql)
        {
            // Stages the customer's open credit-sales items using the query the caller passes.
            // That query must take a single @CustomerId parameter and return the columns read
            // below. An item's amount may be replaced by a fine-clear record amount. Every staged
            // amount is summed into CreditSalesDueTextField, which is shown red when above zero.
            // The sql parameter is reused for the insert statement after the select has filled the
            // table.
            double creditSalesAmount = 0;
            string[] paymentReturnValues = new string[2];
            bool isFineWaived, isInstallmentwise;
            string fiscalYearId, fiscalYearName, creditSalesId, monthSN, monthName, particularsId, particularsName, amount, fineCollateral;

            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    //Getting Credit Sales information
                    using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                        monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                        particularsId = Convert.ToString(dt.Rows[i]["ParticularsId"]);
                                        particularsName = Convert.ToString(dt.Rows[i]["TariffName"]);
                                        amount = Convert.ToString(dt.Rows[i]["Amount"]);
                                        isInstallmentwise = Convert.ToBoolean(dt.Rows[i]["IsInstallmentwise"]);
                                        creditSalesId = Convert.ToString(dt.Rows[i]["CreditSalesId"]);

                                        //For finding fine clear record ids for its corresponding MonthSN like Falgun, 2065 for payment of null fine amount
                                        paymentReturnValues = DataExtractionClass.GetFineClearRecordsForCreditItems(fiscalYearId, monthSN, particularsId, customerId);
                                        // GetFineClearRecordsForCreditItems returns two strings. A
                                        // non-empty first element replaces the item's amount, and
                                        // the second becomes FineClearRecordId, which Print later
                                        // flags cleared. An empty first element keeps the original
                                        // amount with FineClearRecordId "0".
                                        if (paymentReturnValues[0] != "")
                                        {
                                            amount = Convert.ToString(paymentReturnValues[0]);
                                            fineCollateral = paymentReturnValues[1];
                                            isFineWaived = true;
                                        }
                                        else
                                        {
                                            isFineWaived = false;
                                            fineCollateral = "0";
                                        }

                                        creditSalesAmount += Convert.ToDouble(amount);

                                        //Adding credit sales item into TempBilling
                                        sql = @"UPDATE TempBilling SET IsLastRecord=0 WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=0;
                                                INSERT INTO TempBilling(UserSessionId, FiscalYearId, FiscalYearName, CustomerId, 
                                                    MonthSN, MonthName, 
                                                    ParticularsId, Particulars, Amount, 
                                                    TotalAmount, IsCreditSalesItem, 
                                                    IsAdjustedFromFineClearRecord, FineClearRecordId, 
                                                    IsInstallmentwise, CreditSalesId)
                                                SELECT @UserSessionId, @FiscalYearId, @FiscalYearName, @CustomerId,
                                                    @MonthSN, @MonthName, 
                                                    @ParticularsId, @Particulars, @Amount, 
                                                    @TotalAmount, @IsCreditSalesItem, 
                                                    @IsAdjustedFromFineClearRecord, @FineClearRecordId, 
                                                    @IsInstallmentwise, @CreditSalesId;";
                                        using (SqlCommand cmdCS = new SqlCommand(sql, connection, transaction))
                                        {
                                            cmdCS.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                                            cmdCS.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmdCS.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                            cmdCS.Parameters.AddWithValue("@CustomerId", customerId);
                                            cmdCS.Parameters.AddWithValue("@MonthSN", monthSN);
                                            cmdCS.Parameters.AddWithValue("@MonthName", monthName);
                                            cmdCS.Parameters.AddWithValue("@ParticularsId", particularsId);
                                            cmdCS.Parameters.AddWithValue("@Particulars", particularsName);
                                            // Amount and TotalAmount get the same value, so Print
                                            // computes no remaining installment for these rows
                                            // unless TotalAmount is replaced later.
                                            cmdCS.Parameters.AddWithValue("@Amount", amount);
                                            cmdCS.Parameters.AddWithValue("@TotalAmount", amount);
                                            cmdCS.Parameters.AddWithValue("@IsCreditSalesItem", "1");
                                            cmdCS.Parameters.AddWithValue("@IsAdjustedFromFineClearRecord", isFineWaived);
                                            cmdCS.Parameters.AddWithValue("@FineClearRecordId", fineCollateral);
                                            cmdCS.Parameters.AddWithValue("@IsInstallmentwise", isInstallmentwise);
                                            cmdCS.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                                            try
                                            {
                                                cmdCS.ExecuteNonQuery();
                                            }
                                            catch (SqlException sqlExc)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                                                transaction.Rollback();
                                                return;
                                            }
                                        }
                                    }
                                }
                                // Commit sits inside the DataTable block and also runs when no
                                // rows were found, so the transaction is ended either way.
                                transaction.Commit();
                                connection.Close();
                                connection.Dispose();
                            }
                        }
                    }
                }
            }

            if (creditSalesAmount > 0)
            {
                CreditSalesDueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:red;";
            }
            else
            {
                CreditSalesDueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
            }
            CreditSalesDueTextField.Text = Convert.ToString(creditSalesAmount);
        }

        /// <summary>
        /// For finding dues for the customer
        /// </summary>
        /// <param name="customerId"></param>
        private void GetDues(string customerId)
        {
            // Stages unpaid meter readings, their monthly recurring credit-sales items and their
            // fines. Readings are read in FiscalYearRank then MonthId order. For each reading,
            // that month's recurring credit items are staged first, and only readings with
            // PaymentStatus 0 get a water row and possibly a fine row. The sum of the water rows'
            // totals goes into TapDueTextField, shown red above zero. All inserts share one
            // transaction.
            string sql;
            int totalUnit, paymentStatus;
            DateTime dateAD;
            float discountPercent;
            string[] fineDiscount = new string[7];
            string[] paymentReturnValues = new string[2];
            bool isFineEntered = false, isFineWaived = false, isInstallmentwise = false;
            double totalAmountToPay, totalTapDueAmount = 0;

            string fiscalYearId, fiscalYearName, monthId, monthName, monthSN, totalAmount, fine, currentUnit, creditSalesId, creditsalesIdForFine;
            string netFine, netDiscount, scheme, tariffName, creditSalesAmount, fineParticularsId, fineParticulars, particularsId, particularsName;

            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // IndividualDiscountHiddenField holds the customer's personal discount percent, set by
            // ShowCustomerDetails; an empty value means no discount.
            if (IndividualDiscountHiddenField.Value.ToString() == "")
            {
                discountPercent = 0;
            }
            else
            {
                discountPercent = float.Parse(IndividualDiscountHiddenField.Value.ToString());
            }

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    //Getting unpaid meter reading entries for the Customer
                    sql = @"SELECT MeterReadingDateAD, FiscalYearId, FiscalYearName, MonthId, MonthName, MonthSN, 
                                CurrentUnit - PreviousUnit AS TotalUnit, TotalAmountToPay, CurrentUnit, PaymentStatus       
                            FROM MeterReadingEntryView WHERE CustomerId=@CustomerId AND PaymentStatus IN (0, 2, 4) 
                            ORDER BY FiscalYearRank, MonthId;";

                    using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        dateAD = Convert.ToDateTime(dt.Rows[i]["MeterReadingDateAD"]);
                                        fiscalYearId = Convert.ToString(dt.Rows[i]["FiscalYearId"]);
                                        fiscalYearName = Convert.ToString(dt.Rows[i]["FiscalYearName"]);
                                        monthId = Convert.ToString(dt.Rows[i]["MonthId"]);
                                        monthName = Convert.ToString(dt.Rows[i]["MonthName"]);
                                        monthSN = Convert.ToString(dt.Rows[i]["MonthSN"]);
                                        totalUnit = Convert.ToInt32(dt.Rows[i]["TotalUnit"]);
                                        totalAmountToPay = Convert.ToDouble(dt.Rows[i]["TotalAmountToPay"]);
                                        currentUnit = Convert.ToString(dt.Rows[i]["CurrentUnit"]);
                                        paymentStatus = Convert.ToInt32(dt.Rows[i]["PaymentStatus"]);

                                        // The bill is rounded half away from zero before and after
                                        // the personal discount. For example, 432.5 becomes 433;
                                        // 10% off gives 433 - 43.3 = 389.7, which rounds to 390.
                                        totalAmountToPay = Math.Round(totalAmountToPay, MidpointRounding.AwayFromZero);
                                        if (discountPercent > 0)
                                        {
                                            totalAmountToPay = Math.Round(totalAmountToPay - ((totalAmountToPay * discountPercent) / 100), MidpointRounding.AwayFromZero);
                                        }
                                        //Credit Sales Items of that month
                                        sql = @"SELECT CreditSalesId, ParticularsId, TariffName, Amount, MonthId, MonthSN, MonthName, IsInstallmentwise
                                                    FROM CreditSalesView WHERE CustomerId=@CustomerId AND IsMonthlyRecurring=1 AND 
                                                Status=0 AND MonthSN=@MonthSN AND FiscalYearId=@FiscalYearId ORDER BY IsMonthlyRecurring;";
                                        // Recurring credit items are matched on this reading's
                                        // MonthSN and fiscal year and are staged as credit-sales,
                                        // monthly recurring rows, with the same fine-clear
                                        // replacement GetCreditSales uses.
                                        using (SqlCommand cmdCS = new SqlCommand(sql, connection, transaction))
                                        {
                                            cmdCS.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                            cmdCS.Parameters.AddWithValue("@MonthSN", monthSN);
                                            cmdCS.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            using (SqlDataAdapter daCS = new SqlDataAdapter(cmdCS))
                                            {
                                                using (DataTable dtCS = new DataTable())
                                                {
                                                    daCS.Fill(dtCS);
                                                    if (dtCS.Rows.Count > 0)
                                                    {
                                                        for (int j = 0; j < dtCS.Rows.Count; j++)
                                                        {
                                                            scheme = Convert.ToString(dtCS.Rows[j]["ParticularsId"]);
                                                            tariffName = Convert.ToString(dtCS.Rows[j]["TariffName"]);
                                                            creditSalesAmount = Convert.ToString(dtCS.Rows[j]["Amount"]);
                                                            monthId = Convert.ToString(dtCS.Rows[j]["MonthId"]);
                                                            monthSN = Convert.ToString(dtCS.Rows[j]["MonthSN"]);
                                                            monthName = Convert.ToString(dtCS.Rows[j]["MonthName"]);
                                                            isInstallmentwise = Convert.ToBoolean(dtCS.Rows[j]["IsInstallmentwise"]);
                                                            creditSalesId = Convert.ToString(dtCS.Rows[j]["CreditSalesId"]);

                                                            //For finding fine clear record ids for its corresponding MonthSN like Falgun, 2065 for payment of null fine amount
                                                            paymentReturnValues = DataExtractionClass.GetFineClearRecordsForCreditItems(fiscalYearId, monthSN, scheme, customerId);
                                                            if (paymentReturnValues[0] != "")
                                                            {
                                                                creditSalesAmount = Convert.ToString(paymentReturnValues[0]);
                                                                creditsalesIdForFine = paymentReturnValues[1];
                                                                isFineWaived = true;
                                                            }
                                                            else
                                                            {
                                                                isFineWaived = false;
                                                                creditsalesIdForFine = "0";
                                                            }

                                                            // Recurring credit rows keep the view's installment
                                                            // flag and their CreditSalesId, so Print can settle
                                                            // them by CreditSalesId and MonthSN.
                                                            if (!InsertIntoTempTable(connection, transaction, LoggedUserIdHiddenField.Value.ToString(),
                                                                                fiscalYearId, fiscalYearName, customerId,
                                                                                scheme, tariffName, monthId, monthSN, monthName, "0",
                                                                                creditSalesAmount, "0", "0", creditSalesAmount, false, false,
                                                                                true, true, isFineWaived, creditsalesIdForFine, isInstallmentwise, creditSalesId, ""))
                                                            {
                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                                transaction.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // With a personal discount, false is passed in place of
                                        // the AllowDiscountHiddenField flag; otherwise the tap's
                                        // own flag is passed. The seven returned strings are
                                        // unpacked by position into totalAmount, netDiscount,
                                        // netFine, fineParticulars, fine, fineParticularsId and
                                        // creditsalesIdForFine.
                                        if (paymentStatus == 0)
                                        {
                                            if (discountPercent > 0)
                                            {
                                                fineDiscount = DataExtractionClass.CalculateFineDiscount
                                    (connection, transaction, dateAD, totalAmountToPay, totalUnit, Convert.ToInt32(EndingUnitHiddenField.Value),
                                    Convert.ToDouble(MinimumAmountHiddenField.Value), false, 
                                    Convert.ToBoolean(AllowFineHiddenField.Value), fiscalYearId, monthSN, 
                                    customerId, true,Convert.ToDateTime(ServerDateHF.Value.ToString()), null);
                                            }
                                            else
                                            {
                                                fineDiscount = DataExtractionClass.CalculateFineDiscount
                                    (connection, transaction, dateAD, totalAmountToPay, totalUnit, Convert.ToInt32(EndingUnitHiddenField.Value),
                                    Convert.ToDouble(MinimumAmountHiddenField.Value), Convert.ToBoolean(AllowDiscountHiddenField.Value), 
                                    Convert.ToBoolean(AllowFineHiddenField.Value), fiscalYearId, monthSN, 
                                    customerId, true,Convert.ToDateTime(ServerDateHF.Value.ToString()), null);
                                            }

                                            totalAmount = fineDiscount[0];
                                            netDiscount = fineDiscount[1];
                                            netFine = fineDiscount[2];
                                            fineParticulars = fineDiscount[3];
                                            fine = fineDiscount[4];
                                            fineParticularsId = fineDiscount[5];
                                            creditsalesIdForFine = fineDiscount[6];

                                            // An empty, whitespace or "0" fine-clear id means no
                                            // fine-clear record applies to this reading.
                                            if ((creditsalesIdForFine == "0") || (string.IsNullOrWhiteSpace(creditsalesIdForFine)))
                                                isFineWaived = false;
                                            else
                                                isFineWaived = true;

                                            // A TapStatusIdHiddenField value of "8" blanks all
                                            // fine fields, so no fine row follows. For any other
                                            // status, a fine-clear record found for the fine
                                            // particular replaces the fine amount.
                                            if (TapStatusIdHiddenField.Value.ToString() == "8")
                                            {
                                                netFine = "0";
                                                fineParticulars = "";
                                                fine = "0";
                                                fineParticularsId = "";
                                            }
                                            else
                                            {
                                                //For finding fine clear record ids for its corresponding MonthSN like Falgun, 2065 for payment of null fine amount
                                                paymentReturnValues = DataExtractionClass.GetFineClearRecordsForCreditItems(fiscalYearId, monthSN, fineParticularsId, customerId);
                                                if (paymentReturnValues[0] != "")
                                                {
                                                    fine = Convert.ToString(paymentReturnValues[0]);
                                                    creditsalesIdForFine = paymentReturnValues[1];
                                                    isFineWaived = true;
                                                }
                                            }

                                            // Tap dues add the total returned by
                                            // CalculateFineDiscount, not the discounted bill
                                            // alone.
                                            totalTapDueAmount = totalTapDueAmount + Convert.ToDouble(totalAmount);

                                            // Readings of the hidden current fiscal year are
                                            // staged as particular "1" and those of any other year
                                            // as "4"; LoadCustomerLedgerInfo looks up receipts
                                            // under both ids.
                                            if (fiscalYearId == FiscalYearIdHiddenField.Value.ToString())
                                            {
                                                particularsId = "1";
                                                particularsName = "पानी महशुल";
                                            }
                                            else
                                            {
                                                particularsId = "4";
                                                particularsName = "पानी महशुल (गत वर्ष)";
                                            }

                                            // The water row stores the discounted bill as Amount
                                            // and CalculateFineDiscount's total as TotalAmount. It
                                            // is flagged as a monthly water payment and an
                                            // adjustable topic, and the monthly water flag is what
                                            // makes Print update MeterReadingEntries for it.
                                            if (!InsertIntoTempTable(connection, transaction, LoggedUserIdHiddenField.Value.ToString(),
                                                                fiscalYearId, fiscalYearName, customerId, particularsId, particularsName, monthId,
                                                                monthSN, monthName, totalUnit.ToString(), totalAmountToPay.ToString(), netDiscount,
                                                                netFine, totalAmount, true, true, false, false, isFineWaived, creditsalesIdForFine, false, "0", currentUnit))
                                            {
                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                transaction.Rollback();
                                                return;
                                            }

                                            //To show fine of last bill only
                                            if (fineParticulars.Trim() != "")
                                            {
                                                // isFineEntered lets only the first reading in an
                                                // unbroken run of fined readings add a separate fine
                                                // row. Later fined readings in that run add none,
                                                // and a reading without fine particulars resets the
                                                // flag. Readings with a non-zero PaymentStatus leave
                                                // the flag unchanged.
                                                if (!isFineEntered)
                                                {
                                                    // The fine row uses fine as both Amount and
                                                    // TotalAmount and carries the fine-clear id, so
                                                    // Print flags that record cleared when it posts.
                                                    if (!InsertIntoTempTable(connection, transaction, LoggedUserIdHiddenField.Value.ToString(),
                                                                                fiscalYearId, fiscalYearName, customerId, fineParticularsId, fineParticulars,
                                                                                monthId, monthSN, monthName, "0", fine, "0", "0",
                                                                                fine, false, false, false, false, isFineWaived, creditsalesIdForFine, false, "0", ""))
                                                    {
                                                        MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                                                        isFineEntered = false;
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                    isFineEntered = true;
                                                }    
                                            }
                                            else
                                            {
                                                isFineEntered = false;
                                            }

                                        }
                                    }
                                }
                            }
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();
                        }
                    }
                }
            }

            if (totalTapDueAmount > 0)
            {
                TapDueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:red;";
            }
            else
            {
                TapDueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
            }
            TapDueTextField.Text = Convert.ToString(totalTapDueAmount);
        }

        /// <summary>
        /// For inserting into TempBilling Table
        /// </summary>
        private bool InsertIntoTempTable(SqlConnection con, SqlTransaction tran, string userSessionId,
                            string fiscalYearId, string fiscalYearName, string customerId, string particularsId,
                            string particulars, string monthId, string monthSN, string monthName, string totalUnit,
                            string amount, string discount, string fine, string totalAmount, bool isMonthlyWaterPayment, 
                            bool isAdjustableTopic, bool isCreditSalesItem, bool isMonthlyRecurring, 
                            bool isAdjustedFromFineClearRecord, string fineClearRecordId, 
                            bool isInstallmentwise, string creditSalesId, string currentUnit)
        {
            // Each insert is a two-statement batch. IsLastRecord is first cleared on this user's
            // non-installment rows, then the new row is added with its IsLastRecord left to the
            // column default. It runs on the caller's connection and transaction. On a SQL error
            // it shows the message, rolls that transaction back and returns false, after which the
            // caller must not keep using the transaction.
            string sql = @"UPDATE TempBilling SET IsLastRecord=0 WHERE UserSessionId=@UserSessionId AND IsInstallmentwise=0;
                            INSERT INTO TempBilling(UserSessionId, FiscalYearId, FiscalYearName, CustomerId, 
                                ParticularsId, Particulars, MonthId, MonthSN, MonthName, TotalUnit, Amount, 
                                Discount, Fine, TotalAmount, IsMonthlyWaterPayment, IsAdjustableTopic, 
                                IsCreditSalesItem, IsMonthlyRecurring, IsAdjustedFromFineClearRecord, FineClearRecordId, 
                                IsInstallmentwise, CreditSalesId, CurrentUnit)
                            SELECT @UserSessionId, @FiscalYearId, @FiscalYearName, @CustomerId, 
                                @ParticularsId, @Particulars, @MonthId, @MonthSN, @MonthName, @TotalUnit, @Amount, 
                                @Discount, @Fine, @TotalAmount, @IsMonthlyWaterPayment, @IsAdjustableTopic, 
                                @IsCreditSalesItem, @IsMonthlyRecurring, @IsAdjustedFromFineClearRecord, @FineClearRecordId, 
                                @IsInstallmentwise, @CreditSalesId, @CurrentUnit;";
            using (SqlCommand cmd = new SqlCommand(sql, con, tran))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmd.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                cmd.Parameters.AddWithValue("@CustomerId", customerId);
                cmd.Parameters.AddWithValue("@ParticularsId", particularsId);
                cmd.Parameters.AddWithValue("@Particulars", particulars);
                cmd.Parameters.AddWithValue("@MonthId", monthId);
                cmd.Parameters.AddWithValue("@MonthSN", monthSN);
                cmd.Parameters.AddWithValue("@MonthName", monthName);
                cmd.Parameters.AddWithValue("@TotalUnit", totalUnit);
                cmd.Parameters.AddWithValue("@Amount", amount);
                cmd.Parameters.AddWithValue("@Discount", discount);
                cmd.Parameters.AddWithValue("@Fine", fine);
                cmd.Parameters.AddWithValue("@TotalAmount", totalAmount);
                cmd.Parameters.AddWithValue("@IsMonthlyWaterPayment", isMonthlyWaterPayment);
                cmd.Parameters.AddWithValue("@IsAdjustableTopic", isAdjustableTopic);
                cmd.Parameters.AddWithValue("@IsCreditSalesItem", isCreditSalesItem);
                cmd.Parameters.AddWithValue("@IsMonthlyRecurring", isMonthlyRecurring);
                cmd.Parameters.AddWithValue("@IsAdjustedFromFineClearRecord", isAdjustedFromFineClearRecord);
                cmd.Parameters.AddWithValue("@FineClearRecordId", fineClearRecordId);
                cmd.Parameters.AddWithValue("@IsInstallmentwise", isInstallmentwise);
                cmd.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                cmd.Parameters.AddWithValue("@CurrentUnit", currentUnit);
                try
                {
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch(SqlException sqlExc)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                    tran.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// For updating FineClearRecord
        /// </summary>
        private bool UpdateFineClearRecord(SqlConnection con, SqlTransaction tran, string recordId)
        {
            // Flags one FineClearRecords row as cleared within Print's transaction. It returns
            // true on success; on error it shows the message, rolls back and returns false.
            string SQL = @"UPDATE FineClearRecords SET IsClear=1 WHERE RecordId=@RecordId;";
            using (SqlCommand cmd = new SqlCommand(SQL, con, tran))
            {
                cmd.Parameters.AddWithValue("@RecordId", recordId);
                try
                {
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (SqlException sqlExc)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                    tran.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// For calculating SewaSulka, Deposit and Return Amount
        /// </summary>
        private void CalculateAmount()
        {
            // Derives the change from the on-screen fields: received minus grand total minus the
            // amount set aside for advance, reading empty fields as 0. For example, received 1000,
            // grand total 850 and advance 100 give 50, shown as 50.00; received 600 against 850
            // gives -250.00. The service fee is the grand total minus the three due fields: 1200
            // with dues of 400, 600 and 100 leaves 100. Fine and discount totals are summed from
            // TempBilling for this user id.
            double dueAmount, tapDueAmount, creditSalesDueAmount, sewaSulkaAmount, grandTotAmount, amount, actualPaidAmount, fromAdvance;

            if (GrandTotalAmount.Text.Trim() == "")
            {
                grandTotAmount = 0;
            }
            else
            {
                grandTotAmount = Convert.ToDouble(GrandTotalAmount.Text.Trim());
            }

            if (ReceivedAmountTextField.Text.Trim() == "")
            {
                actualPaidAmount = 0;
            }
            else
            {
                actualPaidAmount = Convert.ToDouble(ReceivedAmountTextField.Text.Trim());
            }

            if (AdvanceAddNumberField.Text.Trim() == "")
            {
                fromAdvance = 0;
            }
            else
            {
                fromAdvance = Convert.ToDouble(AdvanceAddNumberField.Text.Trim());
            }

            amount = actualPaidAmount - grandTotAmount - fromAdvance;

            //Add to Advance amount checkbox enabling, disabling
            if (amount >= 0)
            {
                // Zero or positive change enables the advance controls. A negative value switches
                // the field label and disables them, since nothing is left to set aside.
                ReturnAmount.FieldLabel = "फिर्तागर्नुपर्ने रकम";
                AddToAdvanceCheckBox.Disabled = false;
                AdvanceAddNumberField.ReadOnly = false;
            }
            else
            {
                ReturnAmount.FieldLabel = "बक्यौता रकम";
                AddToAdvanceCheckBox.Disabled = true;
                AdvanceAddNumberField.ReadOnly = true;
            }

            ReturnAmount.Text = amount.ToString("00.00");

            double fine = DatabaseOperationClass.GetSumInTempTable("Fine", "TempBilling", LoggedUserIdHiddenField.Value.ToString());
            double discount = DatabaseOperationClass.GetSumInTempTable("Discount", "TempBilling", LoggedUserIdHiddenField.Value.ToString());
            TotalFineTextField.Text = fine.ToString();
            TotalDiscountTextField.Text = discount.ToString();

            if (DueTextField.Text.Trim() == "")
            {
                dueAmount = 0;
            }
            else
            {
                dueAmount = Convert.ToDouble(DueTextField.Text.Trim());
            }

            if (TapDueTextField.Text.Trim() == "")
            {
                tapDueAmount = 0;
            }
            else
            {
                tapDueAmount = Convert.ToDouble(TapDueTextField.Text.Trim());
            }

            if (CreditSalesDueTextField.Text.Trim() == "")
            {
                creditSalesDueAmount = 0;
            }
            else
            {
                creditSalesDueAmount = Convert.ToDouble(CreditSalesDueTextField.Text.Trim());
            }

            sewaSulkaAmount = grandTotAmount - dueAmount - tapDueAmount - creditSalesDueAmount;
            SewaSulkaTextField.Text = sewaSulkaAmount.ToString();
        }

        /// <summary>
        /// For loading Billing GridPanel
        /// </summary>
        private void LoadBillingGrid()
        {
            // Rebinds the bill grid to this user's uncleared TempBilling rows and recomputes
            // GrandTotalAmount as the sum of their TotalAmount in "00.00" format. It also rebinds
            // the up-to fiscal year list to the years still staged. Every change to TempBilling is
            // followed by this call, so the grand total that CalculateAmount and Print read
            // matches the table.
            BillingsSqlDataSource.SelectParameters.Clear();
            BillingsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            BillingsSqlDataSource.SelectCommand = @"SELECT * FROM TempBilling
                                                                    WHERE UserSessionId=@UserSessionId AND IsClear=0;";
            BillingsStore.DataBind();

            //For Calculation of Total Receivable Amount
            double amount = DatabaseOperationClass.GetSumInTable("TotalAmount", "TempBilling", string.Format("UserSessionId={0} AND IsClear=0", LoggedUserIdHiddenField.Value.ToString()));
            GrandTotalAmount.Text = amount.ToString("00.00");

            UptoFiscalYearsSqlDataSource.SelectParameters.Clear();
            UptoFiscalYearsSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            UptoFiscalYearsSqlDataSource.SelectCommand = @"SELECT FiscalYearId, FiscalYearName FROM TempBilling
                                                                            WHERE UserSessionId=@UserSessionId AND IsClear=0 ORDER BY FiscalYearId;";
            UptoFiscalYearsStore.DataBind();
        }

        /// <summary>
        /// For loading customer ledger information
        /// </summary>
        private void LoadCustomerLedgerInfo(string customerId, string fiscalYearId)
        {
            // Builds a twelve-row ledger preview for one fiscal year, one row per month id from 1
            // to 12. Rows go into TempLedgerPreview with the month number as TempId, so
            // LoadCustomerLedgerGrid's ORDER BY TempId shows them in month order. Each row starts
            // from that month's meter reading. Readings with status "1" or "3" take their date,
            // receipt and amounts from the non-cancelled ledger entry for particulars 1 or 4.
            // Months without a reading get dash placeholders and Particulars "-1".
            string sql;
            int serialCounter = 1;
            string currentUnit, totalUnit, monthName, currentUnitAmount, barsikAmount, nepDate, paidAmountFromAdvance, discount, fine;
            string particulars, paymentGatewayId, receiptNumber, status;

            for (serialCounter = 1; serialCounter <= 12; serialCounter += 1)
            {
                sql = @"SELECT MonthName, CurrentUnit, CurrentUnit - PreviousUnit AS TotalUnit, TotalAmount, 
                                TotalAmountToPay, MeterReadingDateBS, PaidAmountFromAdvance, Discount, Fine, PaymentStatus
                            FROM MeterReadingEntryView 
                            WHERE FiscalYearId=@FiscalYearId AND 
                        CustomerId=@CustomerId AND MonthId=@MonthId";
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                    cmd.Parameters.AddWithValue("@CustomerId", customerId);
                    cmd.Parameters.AddWithValue("@MonthId", serialCounter);
                    using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            monthName = Convert.ToString(dt.Rows[0]["MonthName"]);
                            currentUnit = Convert.ToString(dt.Rows[0]["CurrentUnit"]);
                            totalUnit = Convert.ToString(dt.Rows[0]["TotalUnit"]);
                            barsikAmount = Convert.ToString(dt.Rows[0]["TotalAmount"]);
                            currentUnitAmount = Convert.ToString(dt.Rows[0]["TotalAmountToPay"]);
                            nepDate = Convert.ToString(dt.Rows[0]["MeterReadingDateBS"]);
                            paidAmountFromAdvance = Convert.ToString(dt.Rows[0]["PaidAmountFromAdvance"]);
                            discount = Convert.ToString(dt.Rows[0]["Discount"]);
                            fine = Convert.ToString(dt.Rows[0]["Fine"]);
                            status = Convert.ToString(dt.Rows[0]["PaymentStatus"]);

                            // Particulars holds the raw PaymentStatus unless a branch below
                            // replaces it with receipt text or a placeholder.
                            particulars = status;

                            if ((status == "1") || (status == "3"))
                            {
                                sql = @"SELECT DateBS, ReceiptNumber, TotalAmount, Discount, Fine, PaymentGatewayId FROM CustomerLedgerView 
                                        WHERE MeterReadingFiscalYearId=@MeterReadingFiscalYearId AND 
                                            CustomerId=@CustomerId AND 
                                            MonthId=@MonthId AND (ParticularsId=1 OR ParticularsId=4) AND IsCancelled=0;";
                                using (SqlCommand secondCmd = new SqlCommand(sql))
                                {
                                    secondCmd.Parameters.AddWithValue("@MeterReadingFiscalYearId", fiscalYearId);
                                    secondCmd.Parameters.AddWithValue("@CustomerId", customerId);
                                    secondCmd.Parameters.AddWithValue("@MonthId", serialCounter);
                                    using (DataTable secondDt = DatabaseOperationClass.GetDataTable(secondCmd))
                                    {
                                        if (secondDt.Rows.Count > 0)
                                        {
                                            nepDate = Convert.ToString(secondDt.Rows[0]["DateBS"]);
                                            receiptNumber = Convert.ToString(secondDt.Rows[0]["ReceiptNumber"]);
                                            paidAmountFromAdvance = Convert.ToString(secondDt.Rows[0]["TotalAmount"]);
                                            discount = Convert.ToString(secondDt.Rows[0]["Discount"]);
                                            fine = Convert.ToString(secondDt.Rows[0]["Fine"]);
                                            paymentGatewayId = Convert.ToString(secondDt.Rows[0]["PaymentGatewayId"]);
                                            // Status "3" adds the PaymentGatewayId after the
                                            // receipt number. Both paid statuses copy the ledger
                                            // TotalAmount into the paid and yearly amount columns.
                                            if (status == "3")
                                            {
                                                particulars = string.Format("र.नं. {0} {1} बाट चुक्ता ।", receiptNumber, paymentGatewayId);
                                            }
                                            else
                                            {
                                                particulars = string.Format("र.नं. {0} बाट चुक्ता ।", receiptNumber);
                                            }
                                            barsikAmount = paidAmountFromAdvance;
                                        }
                                        else
                                        {
                                            // A paid status with no matching ledger entry shows
                                            // dashes and an information message instead of
                                            // failing.
                                            nepDate = "-";
                                            paidAmountFromAdvance = "-";
                                            discount = "-";
                                            fine = "-";
                                            particulars = "जानकारी उपलब्ध छैन ।";
                                        }
                                    }
                                }
                            }
                            else if (status != "2")
                            {
                                // Any status other than 1, 2 or 3 shows 0 paid and uses the amount
                                // to pay as the row amount. Status "2" keeps the values read from
                                // the reading unchanged.
                                paidAmountFromAdvance = "0";
                                barsikAmount = currentUnitAmount;
                            }
                        }
                        else
                        {
                            // Months with no reading take their name from
                            // ChangeProperNepMonthNumberToText and show dashes in every other
                            // column.
                            monthName = FormProcessingClass.ChangeProperNepMonthNumberToText(serialCounter);
                            currentUnit = "-";
                            totalUnit = "-";
                            barsikAmount = "-";
                            nepDate = "-";
                            paidAmountFromAdvance = "-";
                            discount = "-";
                            fine = "-";
                            particulars = "-1";
                        }
                    }
                }

                //For inserting into TempLedgerPreview
                sql = @"INSERT INTO TempLedgerPreview(TempId, UserSessionId, MonthName, CurrentUnit, TotalUnit, TotalAmount, 
                                Particulars, DateBS, PaidAmount, Discount, Fine) 
                        SELECT @TempId, @UserSessionId, @MonthName, @CurrentUnit, @TotalUnit, @TotalAmount, 
                                @Particulars, @DateBS, @PaidAmount, @Discount, @Fine;";
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    // TempId is the month number from 1 to 12, so calling this twice without
                    // clearing TempLedgerPreview inserts the same TempIds again for this user.
                    // ShowCustomerDetails clears the table before calling it.
                    cmd.Parameters.AddWithValue("@TempId", serialCounter);
                    cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());
                    cmd.Parameters.AddWithValue("@MonthName", monthName);
                    cmd.Parameters.AddWithValue("@CurrentUnit", currentUnit);
                    cmd.Parameters.AddWithValue("@TotalUnit", totalUnit);
                    cmd.Parameters.AddWithValue("@TotalAmount", barsikAmount);
                    cmd.Parameters.AddWithValue("@Particulars", particulars);
                    cmd.Parameters.AddWithValue("@DateBS", nepDate);
                    cmd.Parameters.AddWithValue("@PaidAmount", paidAmountFromAdvance);
                    cmd.Parameters.AddWithValue("@Discount", discount);
                    cmd.Parameters.AddWithValue("@Fine", fine);
                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(cmd);
                    }
                    catch (SqlException)
                    {
                        // SQL errors are rethrown unchanged and end the month loop; rows inserted
                        // for earlier months remain.
                        throw;
                    }
                }
            }

            LoadCustomerLedgerGrid();
        }

        /// <summary>
        /// For loading Customer Ledger GridPanel
        /// </summary>
        private void LoadCustomerLedgerGrid()
        {
            // Rebinds the ledger grid to this user's TempLedgerPreview rows in TempId, and so
            // month, order.
            LedgerSqlDataSource.SelectParameters.Clear();
            LedgerSqlDataSource.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());
            LedgerSqlDataSource.SelectCommand = @"SELECT * FROM TempLedgerPreview
                                                                    WHERE UserSessionId=@UserSessionId ORDER BY TempId;";
            LedgerStore.DataBind();
        }

        /// <summary>
        /// For checking if the customer code entered is correct or not
        /// </summary>
        /// <param name="customerCode"></param>
        /// <returns></returns>
        private bool IsCustomerAvailable(string customerCode)
        {
            // Only the emptiness check uses customerCode; the name lookup reads
            // CustomerCodeTextField, which its one caller passes in trimmed form. Besides
            // returning whether a name was found, it leaves that name in CustomerNameTextField.
            if (customerCode != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());
                if (CustomerNameTextField.Text.Trim()== "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For showing customer details, panels and load of billing info
        /// </summary>
        private void ShowCustomerDetails()
        {
            // Loads one customer for billing. An empty code or an unknown customer resets the form
            // and clears both temp tables. Otherwise the staging data is rebuilt: fields and this
            // user's temp rows are cleared, another session's open bill for the customer blocks
            // loading, tap data is read, and the loaders run in a fixed order before the grids are
            // bound.
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    string customerBillingRemarks;
                    string[] tapMeterInformation = new string[7];
                    string[] advanceInformation = new string[3];

                    //Clearing fields
                    ClearFields();

                    //Clearing TempTable values if the code is newly entered
                    DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                    DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());

                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    double customerAdvanceAmount, customerOutstandingAmount, customerDue;

                    // This check runs after ClearTempTable was called for this user's TempBilling
                    // rows. Any TempBilling row still found for the customer blocks loading, and
                    // the warning names the user of the session id captured in _userSessionId. The
                    // panels stay disabled from ClearFields.
                    if (IsAnotherUserStartedBilling(CustomerIdHiddenField.Value.ToString()))
                    {
                        string userName = DataExtractionClass.GetUserName(_userSessionId);
                        MessageBoxClass.ShowWarningMessage(string.Format("यस ग्राहकको बिलिङ्ग {0} द्बारा अर्को काउन्टर बाट हुँदै छ ।", userName), false, "");
                    }
                    else
                    {
                        ReceivedAmountTextField.ReadOnly = false;
                        CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());
                        CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());

                        BillingPanel.Disabled = false;
                        CustomerPanel.Disabled = false;
                        CustomerLedgerPanel.Disabled = false;
                        CustomerPanel.Show();
                        CustomerLedgerPanel.Show();
                        TotalReceiveAmountCalculatorPanel.Hide();

                        string customerPhotoStorageId = DataExtractionClass.GetCustomerPhotoStorageId(CustomerIdHiddenField.Value.ToString());
                        IndividualDiscountHiddenField.Value = DataExtractionClass.GetDiscountPercent(CustomerIdHiddenField.Value.ToString());

                        tapMeterInformation = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                        // GetCustomerTapMeterInfo signals no tap with "NULL" in element 0, and
                        // loading then stops with no dues staged. Elements 1, 3, 6, 7, 9 and 10
                        // fill tap type, pipe size, status id, status text, and the discount and
                        // fine flags. Elements 0 and 2 are passed to GetEndingUnit and
                        // GetPerUnitRate.
                        if (tapMeterInformation[0] != "NULL")
                        {
                            TapTypeTextField.Text = tapMeterInformation[1];
                            PipeSizeTextField.Text = tapMeterInformation[3];
                            TapStatusTextField.Text = tapMeterInformation[7];
                            string tapStatus = tapMeterInformation[6];
                            AllowDiscountHiddenField.Value = tapMeterInformation[9];
                            AllowFineHiddenField.Value = tapMeterInformation[10];
                            TapStatusIdHiddenField.Value = tapStatus;

                            //If Tap status is Cancelled(7), this tap cannot be used for further billing
                            if(tapStatus == "7")
                            {
                                // A cancelled tap gets the same reset as an unknown customer, and
                                // no dues are staged.
                                MessageBoxClass.ShowTapCancelMessage();
                                ClearFields();
                                BillingPanel.Reset();
                                DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                                LoadBillingGrid();
                                DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());
                                LoadCustomerLedgerGrid();
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }

                        CustomerImage.ImageUrl = string.Format("~/ApplicationLogic/Utility/ImageLoad.aspx?PhotoStorageId={0}", customerPhotoStorageId);
                        EndingUnitHiddenField.Value = DataExtractionClass.GetEndingUnit(0, tapMeterInformation[0], tapMeterInformation[2]);
                        MinimumAmountHiddenField.Value = DataExtractionClass.GetPerUnitRate(0, tapMeterInformation[0], tapMeterInformation[2], false);
                        // The loaders must run in this order. GetOpeningOutstandingAmount writes
                        // the opening balance into DueTextField, which is read below and combined
                        // with the advance and outstanding figures. GetDues needs the discount,
                        // tap-status and limit hidden fields set above. LoadBillingGrid runs after
                        // all three loaders so the grand total includes every staged row.
                        GetOpeningOutstandingAmount(CustomerIdHiddenField.Value.ToString());

                        GetDues(CustomerIdHiddenField.Value.ToString()); //For tap dues
                        //For getting credit other sales items
                        customerBillingRemarks = @"SELECT CreditSalesView.CreditSalesId, CreditSalesView.FiscalYearId, CreditSalesView.FiscalYearName, 
                                    CreditSalesView.MonthSN, CreditSalesView.MonthName, CreditSalesView.ParticularsId, 
                                    CreditSalesView.TariffName, CreditSalesView.Amount, CreditSalesView.IsInstallmentwise
                            FROM CreditSalesView LEFT JOIN
                                    MeterReadingEntryView ON CreditSalesView.CustomerId = MeterReadingEntryView.CustomerId AND 
                                    CreditSalesView.FiscalYearId = MeterReadingEntryView.FiscalYearId AND 
                                    CreditSalesView.MonthSN = MeterReadingEntryView.MonthSN
                            WHERE Status=0 AND IsMonthlyRecurring=0 
                            AND CreditSalesView.CustomerId=@CustomerId
                            ORDER BY MonthSN;";

                        // The credit query takes only open non-recurring items; recurring ones
                        // were already staged by GetDues alongside their meter reading.
                        GetCreditSales(CustomerIdHiddenField.Value.ToString(), customerBillingRemarks);

                        // GetAdvanceOutstandingAmount returns advance, outstanding and the
                        // from-opening flag as strings. DueTextField becomes outstanding plus the
                        // opening balance, so 500 outstanding and a 300 opening balance show 800
                        // in red.
                        advanceInformation = DataExtractionClass.GetAdvanceOutstandingAmount(CustomerIdHiddenField.Value.ToString());
                        customerAdvanceAmount = Convert.ToDouble(advanceInformation[0]);
                        customerOutstandingAmount = Convert.ToDouble(advanceInformation[1]);
                        customerDue = Convert.ToDouble(DueTextField.Text.Trim());
                        IsAdvanceFromOpeningHiddenField.Value = advanceInformation[2];
                        customerOutstandingAmount += customerDue;

                        if (customerOutstandingAmount > 0)
                        {
                            DueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:red;";
                        }
                        else
                        {
                            DueTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
                        }
                        DueTextField.Text = Convert.ToString(customerOutstandingAmount);

                        if (customerAdvanceAmount > 0)
                        {
                            AdvanceAmountTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:green;";
                        }
                        else
                        {
                            AdvanceAmountTextField.StyleSpec = "font-size: 14px; font-weight:bold; color:black;";
                        }
                        AdvanceAmountTextField.Text = Convert.ToString(customerAdvanceAmount);

                        LoadBillingGrid();

                        // The ledger preview uses the fiscal year selected in FiscalYearsComboBox,
                        // which may differ from the hidden current fiscal year.
                        LoadCustomerLedgerInfo(CustomerIdHiddenField.Value.ToString(), FiscalYearsComboBox.SelectedItem.Value);

                        ReceivedAmountTextField.Focus();

                        string notes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());

                        if (notes != "")
                        {
                            MessageBoxClass.ShowInformationMessage(notes, false, "");
                        }

                        // Loading a customer releases Print's session lock for the new bill.
                        Session["DoubleClicked"] = "unlocked";
                    }
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    ClearFields();
                    BillingPanel.Reset();
                    DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());
                    LoadCustomerLedgerGrid();
                    DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                    LoadBillingGrid();
                }
            }
            else
            {
                ClearFields();
                BillingPanel.Reset();
                DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
                LoadBillingGrid();
                DatabaseOperationClass.ClearTempTable("TempLedgerPreview", LoggedUserIdHiddenField.Value.ToString());
                LoadCustomerLedgerGrid();
            }
        }

        /// <summary>
        /// For checking if any user has started billing or not
        /// </summary>
        /// <returns></returns>
        private bool IsAnotherUserStartedBilling(string customerId)
        {
            // Any TempBilling row for the customer, from any session, makes this return true, and
            // the UserSessionId of one such row is left in _userSessionId. A SQL error also
            // returns true, so loading is blocked whenever the check cannot run. An empty scalar
            // result from the first query means no rows, and the method returns false.
            string startingUserId;

            string SQL = @"SELECT TempId FROM TempBilling WHERE CustomerId=@CustomerId;";

            using (SqlCommand cmd = new SqlCommand(SQL))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);
                try
                {
                    startingUserId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (startingUserId == "")
                    {
                        return false;
                    }

                    SQL = @"SELECT UserSessionId FROM TempBilling WHERE CustomerId=@CustomerId;";
                    using (SqlCommand cmdOne = new SqlCommand(SQL))
                    {
                        cmdOne.Parameters.AddWithValue("@CustomerId", customerId);
                        try
                        {
                            _userSessionId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdOne));
                        }
                        catch (SqlException)
                        {
                            return true;
                        }
                    }

                    return true;
                }
                catch (SqlException)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Clear fields
        /// </summary>
        private void ClearFields()
        {
            // Resets all customer, amount and entry fields and disables the three panels and the
            // received amount until a customer loads. The discount and fine flags go back to
            // "True", so Convert.ToBoolean in GetDues still parses them if no tap data sets them,
            // and the calculator's customer number is set to 0.
            CustomerIdHiddenField.Clear();
            CustomerNameTextField.Clear();
            CustomerAddressTextField.Clear();
            TapTypeTextField.Clear();
            PipeSizeTextField.Clear();
            TapStatusTextField.Clear();
            AdvanceAmountTextField.Clear();
            DueTextField.Clear();
            TapDueTextField.Clear();
            CreditSalesDueTextField.Clear();
            CustomerImage.ImageUrl = "/Resources/Images/NoImageOther.jpg";
            ReceivedAmountTextField.Clear();
            TotalAmountTextField.Clear();
            ReturnAmount.Clear();
            GrandTotalAmount.Clear();
            AdvanceAddNumberField.Clear();
            AddToAdvanceCheckBox.Checked = false;
            RemarksTextArea.Clear();
            TotalUnitTextField.Clear();
            TotalAmountTextField.Clear();
            DiscountTextField.Clear();
            FineTextField.Clear();
            IndividualDiscountHiddenField.Clear();
            ParticularsComboBox.Text = "";
            
            BillingPanel.Disabled = true;
            CustomerPanel.Disabled = true;
            CustomerLedgerPanel.Disabled = true;
            ReceivedAmountTextField.ReadOnly = true;
            TotalCountNumberField.Clear();
            TotalAmountNumberField.Clear();
            CustomerNumberField.Text = "0";
            AllowDiscountHiddenField.Value = "True";
            AllowFineHiddenField.Value = "True";
            UptoFiscalYearComboBox.Text = "";
            UptoMonthComboBox.Text = "";
        }
        #endregion

        /// <summary>
        /// Clears this user's TempBilling rows, so IsAnotherUserStartedBilling no longer finds them
        /// for the customer. It then runs client script that calls parent.closeTab when a parent
        /// exists.
        /// </summary>
        [DirectMethod]
        public void ClearTemp()
        {
            DatabaseOperationClass.ClearTempTable("TempBilling", LoggedUserIdHiddenField.Value.ToString());
            ExtNet.AddScript("if (parent) parent.closeTab();");
        }
            
        /// <summary>
        /// Splits the BS date from ConvertToNepaliDate on '/' into at most three parts, read as
        /// year, month and day, and fills both the receipt date fields and the calculator date
        /// fields with them. A string with fewer than three parts makes the index access throw.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] stringArray = new string[3];
            string convertedNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            stringArray = convertedNepaliDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = stringArray[2];
            NepaliDateBSMonth.Text = stringArray[1];
            NepaliDateBSYear.Text = stringArray[0];
            CalBSDayNumberField.Text = stringArray[2];
            CalBSMonthNumberField.Text = stringArray[1];
            CalBSYearNumberField.Text = stringArray[0];
        }
    }
}
