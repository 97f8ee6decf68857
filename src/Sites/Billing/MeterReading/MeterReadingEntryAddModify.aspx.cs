/*
 * Records one customer's monthly meter reading. It computes the water charge and settles it
 * against the customer's advance balance, then writes the reading and the related ledger changes
 * in a single SQL transaction. Entering a customer code loads that customer's identity, tariff and
 * discount settings into hidden fields, which act as state shared between Ext.Net direct-event
 * requests. Blurring the current unit or changing the tap status runs CalculateAmount, which fills
 * the total unit, the amount and the service charge. Saving goes from Save to SaveButton_Click to
 * AddNew, which validates, settles charges, commits, and then loads the customer with the next
 * serial number.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Web.UI.WebControls;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingEntryAddModify : BasePageClass
    {
        #region UI Events

        /// <summary>
        /// Runs on every request. On the first load only, it stores the formType request value and
        /// the session user ID in hidden fields and fills the three date boxes with today's Nepali
        /// date. It expects Session["UserId"] to be set.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Add icon is registered only on full page requests, not during Ext.Net Ajax
            // (direct event) calls.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.Add);
            }


            if (!IsPostBack)
            {
                string formType = Request["formType"];
                FormTypeHiddenField.Value = formType;
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Only the date part of the value from DataExtractionClass.GetServerDate is
                // converted, so the time of day has no effect on the Nepali date shown.
                DateTime serverDate = DataExtractionClass.GetServerDate();

                LoadCurrentNepaliDate(serverDate.Date);

                NepaliDateBSDate.Focus();
            }
        }

        /// <summary>
        /// Called only from the Save direct method. A blank or whitespace customer code shows a
        /// message and writes nothing; any other code goes on to AddNew, which repeats its own
        /// checks.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else
            {
                AddNew();
            }
        }

        #endregion

        #region Control Event Handling

        /// <summary>
        /// Value "1" shows the users combo and hides the categorization combo; every other value
        /// does the reverse. The same combo value later decides which GetCustomerCode and
        /// GetCustomerMeterReadingSN overloads load the next customer, so the visible combo matches
        /// the way serial numbers are looked up.
        /// </summary>
        protected void EntryTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (EntryTypeComboBox.SelectedItem.Value == "1")
            {
                UsersComboBox.Hidden = false;
                CustomerCategorizationComboBox.Hidden = true;
            }
            else
            {
                UsersComboBox.Hidden = true;
                CustomerCategorizationComboBox.Hidden = false;
            }
        }

        /// <summary>
        /// Reloads every customer detail field for the code just typed.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            CustomerCodeBlurEvent();
        }

        /// <summary>
        /// Recomputes total unit and amount after the current reading changes.
        /// </summary>
        protected void CurrentUnitField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            CurrentUnitBlurEvent();
        }

        /// <summary>
        /// Each branch sets up the unit and amount fields for the chosen status. A status other
        /// than 4 recomputes the amount through CurrentUnitField_Blur, and that status's amount box
        /// stays locked.
        /// </summary>
        protected void TapStatusComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (TapStatusComboBox.SelectedItem.Value == "4") //rate changed
            {
                // With a customer loaded, the amount becomes the customer's average amount rounded
                // to whole units away from zero and shown as "00.00" (for example 1234.5 becomes
                // "1235.00" and 7 becomes "07.00"). Current equals previous, so no units are
                // billed. The amount box is left editable, and CalculateAmount later reads it back
                // for status 4. With no customer code, this branch changes nothing.
                if (CustomerCodeTextField.Text.Trim() != "")
                {
                    decimal totalAmount = DataExtractionClass.GetAverageAmount(CustomerIdHiddenField.Value.ToString());
                    totalAmount = Math.Round(totalAmount, MidpointRounding.AwayFromZero);
                    TotalAmountTextField.Text = totalAmount.ToString("00.00");
                    CurrentUnitField.Text = PreviousUnitTextField.Text;
                    CurrentUnitField.Disabled = false;
                    TotalUnitTextField.Text = "0";
                    TotalAmountTextField.Disabled = false;
                }
            }
            else if (TapStatusComboBox.SelectedItem.Value == "5") //tap under repair
            {
                // Copying the previous reading into the current one gives zero consumption before
                // the amount is recomputed.
                CurrentUnitField.Text = PreviousUnitTextField.Text;
                CurrentUnitField_Blur(sender, e);
                TotalAmountTextField.Disabled = true;
            }
            else if (TapStatusComboBox.SelectedItem.Value == "3") //tap cut
            {
                // Same handling as status 5: zero consumption, a recomputed amount and a locked
                // amount box.
                CurrentUnitField.Text = PreviousUnitTextField.Text;
                CurrentUnitField_Blur(sender, e);
                TotalAmountTextField.Disabled = true;
            }
            else
            {
                // Re-enables the current unit field, which the closed-tap handling in
                // CustomerCodeBlurEvent may have disabled.
                CurrentUnitField.Disabled = false;
                CurrentUnitField_Blur(sender, e);
                TotalAmountTextField.Disabled = true;
            }
        }

        /// <summary>
        /// When checked, the remarks combo is forced to index 1 and locked. OldMeterUnit is shown
        /// with the old meter's reading, and CalculateAmount adds the units consumed on the old
        /// meter to the bill. The previous unit is set to "0" first and then replaced by the new
        /// meter's start unit. Unchecking hides OldMeterUnit and resets it to "0", but leaves the
        /// previous unit as it was.
        /// </summary>
        protected void NewMeterCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (NewMeterCheckbox.Checked == true)
            {
                PreviousUnitTextField.Text = "0";
                CurrentUnitField.Clear();
                TotalUnitTextField.Clear();
                TotalAmountTextField.Clear();
                CurrentUnitField.Focus();
                RemarksComboBox.SelectedIndex = 1;
                RemarksComboBox.Disabled = true;

                OldMeterUnit.Hidden = false;
                OldMeterUnit.Text = DataExtractionClass.GetOldMeterUnit(CustomerIdHiddenField.Value.ToString());
                PreviousUnitTextField.Text = DataExtractionClass.GetNewMeterStartUnit(CustomerIdHiddenField.Value.ToString());
            }
            else
            {
                OldMeterUnit.Hidden = true;
                OldMeterUnit.Text = "0";
                RemarksComboBox.SelectedIndex = 0;
                RemarksComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// CheckForNewEntry replaces the previous unit first, so the recalculation that follows
        /// uses the new starting point; swapping the two calls would price the old difference.
        /// </summary>
        protected void NewEntryCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            CheckForNewEntry();
            CurrentUnitBlurEvent();
        }

        /// <summary>
        /// When checked, the remarks combo is set to the ID looked up by a fixed remarks text and
        /// locked. AddNew also reads this checkbox: for a tap-cut new entry it checks that no later
        /// month exists, instead of requiring the previous month.
        /// </summary>
        protected void TapCutNewEntryCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (TapCutNewEntryCheckbox.Checked == true)
            {
                string remarksId = DataExtractionClass.GetMeterReadingRemarksId("धारा काटेकोले गर्दा यस महिना देखी ईन्ट्री");
                RemarksComboBox.SelectedItem.Value = remarksId;
                RemarksComboBox.Disabled = true;
            }
            else
            {
                RemarksComboBox.SelectedIndex = 0;
                RemarksComboBox.Disabled = false;
            }
        }
        #endregion

        #region Helping Methods

        /// <summary>
        /// Validates the form, prices the reading, applies advance and discount, and deducts part
        /// of any loan. Inside one transaction it then inserts the reading, adds recurring service
        /// charges, uses leftover advance to pay older unpaid credit sales, and updates the
        /// customer's balances. Every validation failure returns before any connection is opened.
        /// </summary>
        private void AddNew()
        {
            // Stays 0 unless the advance covers the whole charge (2) or one of the zero-charge
            // exceptions below sets 4. The same variable is later reused per service-charge and
            // credit-sales row.
            int paymentStatus = 0;

            long id = 0;
            bool isEligibleForDiscount;

            string messageLabelColor = string.Empty;

            // Reused below to receive the discount percent (element 0) and the eligibility flag
            // (element 1).
            string[] messageLabel = new string[2];

            string cs = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            string entryByUserId = Session["UserId"].ToString();
            #region Conditions Checking

            // The checks run in a fixed order, and each shows a message and focuses a field before
            // returning; only the first failing check is reported.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
                return;
            }
            if (PreviousUnitTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया साविक यूनिट हाल्नुहोस्!", false, "PreviousUnitTextField");
                return;
            }
            int previousUnit = Convert.ToInt32(PreviousUnitTextField.Text.Trim());
            if (CurrentUnitField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया हालको यूनिट हाल्नुहोस्!", false, "CurrentUnitField");
                return;
            }
            int currentUnit = Convert.ToInt32(CurrentUnitField.Text.Trim());
            // Equal readings pass and give zero consumption; only a lower current reading is
            // rejected.
            if (currentUnit < previousUnit)
            {
                MessageBoxClass.ShowWarningMessage("कृपया हालको यूनिट साविक यूनिट भन्दा बढि हाल्नुहोस्!", false, "CurrentUnitField");
                return;
            }
            // A new-entry reading skips both month checks. A normal reading needs last month's
            // reading to exist. A tap-cut new entry instead needs the next month to be still
            // empty.
            if (NewEntryCheckBox.Checked == false)
            {
                if (TapCutNewEntryCheckbox.Checked == false)
                {
                    if (IsPreviousMonthEntryBlank(CustomerIdHiddenField.Value.ToString()) == true)
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया गत महिनाको मिटर रिडिङ्ग गर्नुहोस् ।", false, "NepaliDateBSMonth");
                        return;
                    }
                }
                else
                {
                    if (IsNextMonthEntryDone(CustomerIdHiddenField.Value.ToString()) == true)
                    {
                        MessageBoxClass.ShowWarningMessage("माफ गर्नुहोला यस भन्दा पछिको महिनाको मिटर रिडिङ्ग भईसकेको छ ।", false, "NepaliDateBSMonth");
                        return;
                    }
                }
            }
            #endregion

            // ConvertToEnglishDate returns an empty string for an invalid day, month and year.
            // Otherwise nepaliDateBs holds the converted date, which is later parsed with
            // Convert.ToDateTime both for the fiscal range check and for the AD date column.
            string nepaliDateBs = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (nepaliDateBs == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            // The Bikram Sambat date is kept as formatted text and stored beside the AD date.
            string nepaliDateString = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // The month ID is looked up from the month box's text and stored with the reading.
            string monthId = DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text);

            // The reading date must fall inside the fiscal year selected in the combo.
            if (DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(nepaliDateBs), FiscalYearsComboBox.SelectedItem.Value) == false)
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }
            double currentAmount;

            // For tap status "2", the amount shown in the box is used as is rather than recomputed
            // by CalculateAmount.
            if (TapStatusComboBox.SelectedItem.Value == "2")
            {
                currentAmount = Convert.ToDouble(TotalAmountTextField.Text);
            }
            else
            {
                currentAmount = CalculateAmount();
            }

            // Keeps the gross charge before discount and advance. This is the value stored as
            // TotalAmount and tested for zero below.
            double totalAmount = currentAmount;

            double currentPaid;
            double advanceAmount = 0;
            double outstandingAmount = 0;
            // When the first element is "NULL" there is no balance record, and both advance and
            // outstanding stay 0.
            string[] advanceOutstanding = DataExtractionClass.GetAdvanceOutstandingAmount(CustomerIdHiddenField.Value.ToString());
            if (advanceOutstanding[0] != "NULL")
            {
                advanceAmount = Convert.ToDouble(advanceOutstanding[0]);
                outstandingAmount = Convert.ToDouble(advanceOutstanding[1]);
            }
            double discount;

            // Discounts apply only when the customer has an advance. With discounts allowed, the
            // percent and eligibility come from the database for this advance amount. With
            // discounts not allowed, the percent is 0 and eligibility is true.
            if (advanceAmount > 0)
            {
                if (Convert.ToBoolean(AllowDiscountHiddenField.Value) == true)
                {
                    messageLabel = DataExtractionClass.GetDiscountPercentForAdvanceAmount(CustomerIdHiddenField.Value.ToString(), advanceAmount);
                    discount = Convert.ToDouble(messageLabel[0]);
                    isEligibleForDiscount = Convert.ToBoolean(messageLabel[1]);
                }
                else
                {
                    discount = 0;
                    isEligibleForDiscount = true;
                }

                // When the advance covers the whole charge, the discount percent is taken of the
                // charge. What remains after the discount is paid from the advance.
                if (advanceAmount >= currentAmount)
                {
                    if (isEligibleForDiscount == false)
                    {
                        // The percent is applied unconditionally when the flag is false. When the
                        // flag is true, it applies only above the ward's ending unit.
                        discount = Math.Round(discount * currentAmount / 100, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (Convert.ToInt32(TotalUnitTextField.Text.Trim()) > Convert.ToInt32(EndingUnitHiddenField.Value)) //special discounts are allowed at the unit higher than ending unit of ward
                        {
                            discount = Math.Round(discount * currentAmount / 100, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            discount = 0;
                        }
                    }

                    // Example: advance 1000, charge 400, 5 percent applied. The discount is 20 and
                    // 380 is paid, so 620 advance remains, the charge left is 0 and the status is
                    // 2.
                    currentAmount = currentAmount - discount;
                    advanceAmount = advanceAmount - currentAmount;

                    currentPaid = currentAmount;
                    currentAmount = 0;

                    paymentStatus = 2;
                }
                else
                {
                    // When the advance is smaller than the charge, the discount percent is taken
                    // of the advance, not of the charge.
                    if (isEligibleForDiscount == false)
                    {
                        // This call uses the default to-even rounding, so a half value such as
                        // 12.5 becomes 12, where the other branches give 13.
                        discount = Math.Round(discount * advanceAmount / 100);
                    }
                    else
                    {
                        if (Convert.ToInt32(TotalUnitTextField.Text.Trim()) > Convert.ToInt32(EndingUnitHiddenField.Value)) //special discounts are allowed at the unit higher than ending unit of ward
                        {
                            discount = Math.Round(discount * advanceAmount / 100, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            discount = 0;
                        }
                    }

                    // Example: advance 300, charge 400, 5 percent applied. The discount is 15, and
                    // 300 is not more than 385, so the else branch runs: 300 of advance is used,
                    // 85 is left unpaid, and the status stays 0.
                    if (advanceAmount > (currentAmount - discount))
                    {
                        currentAmount = currentAmount - discount;

                        advanceAmount = advanceAmount - currentAmount;

                        currentPaid = currentAmount;
                        currentAmount = 0;
                        paymentStatus = 2;
                    }
                    else
                    {
                        currentAmount = currentAmount - discount - advanceAmount;

                        currentPaid = advanceAmount;
                        advanceAmount = 0;
                    }
                }
            }
            else
            {
                // With no advance, there is no discount and nothing is paid now.
                discount = 0;
                advanceAmount = 0;
                currentPaid = 0;
            }

            //check exceptions for changing payment status
            if (Convert.ToInt32(DiscountUnitTextField.Text.Trim()) > 0)
            {
                // A customer with free discount units and zero billed units gets status 4,
                // overriding the 2 set above.
                if (Convert.ToInt32(TotalUnitTextField.Text.Trim()) == 0)
                {
                    paymentStatus = 4;
                }
            }

            // Any reading whose gross charge is zero also gets status 4, whatever the advance did.
            if (totalAmount == 0)
            {
                paymentStatus = 4;
            }

            // At most 50 of an outstanding loan is recovered per reading. For example, a loan of
            // 120 gives a deduction of 50, and a loan of 40 gives none. The deduction is added to
            // PaidAmountFromAdvance and subtracted from CustomersInfo.LoanedAmount in the same
            // transaction.
            double oldBalance = Convert.ToDouble(Convert.ToString(DataExtractionClass.GetLoanedAmount(CustomerIdHiddenField.Value.ToString())));
            double deductedLoanedAmount;

            if (oldBalance >= 50)
            {
                oldBalance -= 50;
                deductedLoanedAmount = 50;
            }
            else
            {
                oldBalance = 0;
                deductedLoanedAmount = 0;
            }

            #region Inserting New Data
            // Every write below shares this connection and transaction, so any SqlException rolls
            // back the reading together with all service-charge, credit-sales and customer
            // updates.
            using (System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(cs))
            {
                myConnection.Open();

                // Start a local transaction.
                using (System.Data.SqlClient.SqlTransaction transaction = myConnection.BeginTransaction())
                {
                    // SCOPE_IDENTITY returns the new reading's ID in the same batch. That ID links
                    // the service-charge rows and the settled credit-sales rows to this reading.
                    string queryString = @"INSERT INTO MeterReadingEntries(MeterReadingDateAD, MeterReadingDateBS, MeterReaderId, FiscalYearId, 
                            MonthId, CustomerId, TapStatusId, PreviousUnit, CurrentUnit, TotalAmount, PaidAmountFromAdvance, 
                            Discount, AddedOutstandingAmount, Fine, RemarksId, PaymentStatus, EntryByUserId) 
                        SELECT @MeterReadingDateAD, @MeterReadingDateBS, @MeterReaderId, @FiscalYearId, 
                            @MonthId, @CustomerId, @TapStatusId, @PreviousUnit, @CurrentUnit, @TotalAmount, @PaidAmountFromAdvance,
                            @Discount, @AddedOutstandingAmount, @Fine, @RemarksId, @PaymentStatus, @EntryByUserId;
                        SELECT SCOPE_IDENTITY();";

                    using (System.Data.SqlClient.SqlCommand insertCommand = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                    {
                        insertCommand.Parameters.AddWithValue("@MeterReadingDateAD", Convert.ToDateTime(nepaliDateBs));
                        insertCommand.Parameters.AddWithValue("@MeterReadingDateBS", nepaliDateString);
                        insertCommand.Parameters.AddWithValue("@MeterReaderId", UsersComboBox.SelectedItem.Value);
                        insertCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

                        insertCommand.Parameters.AddWithValue("@MonthId", monthId);
                        insertCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                        insertCommand.Parameters.AddWithValue("@TapStatusId", TapStatusComboBox.SelectedItem.Value);
                        insertCommand.Parameters.AddWithValue("@PreviousUnit", PreviousUnitTextField.Text.Trim());
                        insertCommand.Parameters.AddWithValue("@CurrentUnit", CurrentUnitField.Text.Trim());
                        insertCommand.Parameters.AddWithValue("@TotalAmount", totalAmount);
                        // Records the advance used for this charge plus the loan deduction as a
                        // single paid figure.
                        insertCommand.Parameters.AddWithValue("@PaidAmountFromAdvance", (currentPaid + deductedLoanedAmount));
                        insertCommand.Parameters.AddWithValue("@Discount", discount);
                        // Outstanding amount and fine are always written as 0 by this page.
                        insertCommand.Parameters.AddWithValue("@AddedOutstandingAmount", 0);
                        insertCommand.Parameters.AddWithValue("@Fine", 0);
                        // A blank remarks selection is stored as remarks ID 1.
                        if (RemarksComboBox.SelectedItem.Text == "")
                        {
                            insertCommand.Parameters.AddWithValue("@RemarksId", 1);
                        }
                        else
                        {
                            insertCommand.Parameters.AddWithValue("@RemarksId", RemarksComboBox.SelectedItem.Value);
                        }
                        insertCommand.Parameters.AddWithValue("@PaymentStatus", paymentStatus);
                        insertCommand.Parameters.AddWithValue("@EntryByUserId", entryByUserId);

                        try
                        {
                            // The identity value returned by ExecuteScalar is kept as a string for
                            // the later parameters.
                            string meterReadingEntryId = Convert.ToString(insertCommand.ExecuteScalar());

                            //for monthly fixed charge deduction as service charges
                            queryString = @"SELECT OtherTariffSettingId, Rate FROM OtherTariffSettings 
                                        WHERE IsMonthlyRecurring = 1 AND IsActive = 1
                                    ORDER BY Rate;";

                            // Each active monthly recurring tariff, cheapest first, adds one
                            // CreditSales row for this reading. Its charge is the tariff rate,
                            // unless ServiceChargeHiddenField (written by CalculateAmount) holds a
                            // non-zero value; that value then replaces the rate for every row. The
                            // remaining advance pays these rows in order.
                            using (System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                            {
                                using (System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(myCommand))
                                {
                                    using (System.Data.DataTable dt = new System.Data.DataTable())
                                    {
                                        sda.Fill(dt);
                                        if (dt.Rows.Count > 0)
                                        {
                                            string particulars;

                                            double tempAmount;
                                            for (int i = 0; i < dt.Rows.Count; i++)
                                            {
                                                particulars = Convert.ToString(dt.Rows[i]["OtherTariffSettingId"]);

                                                if (ServiceChargeHiddenField.Value.ToString() == "" || ServiceChargeHiddenField.Value.ToString() == "0")
                                                {
                                                    tempAmount = Convert.ToDouble(dt.Rows[i]["Rate"]);
                                                }
                                                else
                                                {
                                                    tempAmount = Convert.ToDouble(ServiceChargeHiddenField.Value);
                                                }

                                                // Example with advance 620 and charge 100: 100 is
                                                // paid, 520 advance is left, Amount 0 and status 1.
                                                // With advance 60: 60 is paid, Amount 40 and status
                                                // 0. With no advance: 0 is paid, Amount 100 and
                                                // status 0. Amount stores the unpaid remainder, not
                                                // the gross charge.
                                                if (advanceAmount > tempAmount)
                                                {
                                                    currentPaid = tempAmount;
                                                    advanceAmount = advanceAmount - tempAmount;
                                                    tempAmount = 0;
                                                    paymentStatus = 1; //paid
                                                }
                                                else if (advanceAmount < tempAmount)
                                                {
                                                    currentPaid = advanceAmount;
                                                    tempAmount = tempAmount - advanceAmount;
                                                    advanceAmount = 0;
                                                    paymentStatus = 0; //not paid
                                                }
                                                else
                                                {
                                                    currentPaid = tempAmount;
                                                    tempAmount = 0;
                                                    advanceAmount = 0;
                                                    paymentStatus = 1; //paid
                                                }
                                                //add service charge
                                                queryString = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, FiscalYearId, 
                                                            CustomerId, ParticularsId, Amount, EntryByUserId, Status, MonthSN, 
                                                            PaidAmountFromAdvance, MeterReadingEntryId)
                                                        SELECT @CreditSalesDateAD, @CreditSalesDateBS, @FiscalYearId, 
                                                            @CustomerId, @ParticularsId, @Amount, @EntryByUserId, @Status, @MonthSN, 
                                                            @PaidAmountFromAdvance, @MeterReadingEntryId;";

                                                using (System.Data.SqlClient.SqlCommand sql2Command = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                                                {
                                                    sql2Command.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(nepaliDateBs));
                                                    sql2Command.Parameters.AddWithValue("@CreditSalesDateBS", nepaliDateString);
                                                    sql2Command.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                                    sql2Command.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                                    sql2Command.Parameters.AddWithValue("@ParticularsId", particulars);
                                                    sql2Command.Parameters.AddWithValue("@Amount", tempAmount);
                                                    sql2Command.Parameters.AddWithValue("@EntryByUserId", entryByUserId);
                                                    sql2Command.Parameters.AddWithValue("@Status", paymentStatus);
                                                    sql2Command.Parameters.AddWithValue("@MonthSN", NepaliDateBSMonth.Text.Trim());
                                                    sql2Command.Parameters.AddWithValue("@PaidAmountFromAdvance", currentPaid);
                                                    sql2Command.Parameters.AddWithValue("@MeterReadingEntryId", meterReadingEntryId);

                                                    try
                                                    {
                                                        sql2Command.ExecuteNonQuery();
                                                    }
                                                    catch (System.Data.SqlClient.SqlException sqlEx2)
                                                    {
                                                        // A failed insert shows the SQL error number and
                                                        // message, undoes the whole transaction and leaves
                                                        // the form as it was; the outer catch is not
                                                        // reached.
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx2.Number.ToString(), sqlEx2.Message), false, "");
                                                        transaction.Rollback();

                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            //for clearing previous dues
                            if (advanceAmount > 0) //need to pay dues
                            {
                                // Leftover advance pays this customer's unpaid credit sales,
                                // smallest first. The query runs inside the transaction, so it
                                // also sees the service-charge rows just inserted with status 0.
                                queryString = @"SELECT CreditSalesId, Amount FROM CreditSales
                                        WHERE CustomerId=@CustomerId AND Status = 0
                                        ORDER BY Amount;";

                                using (System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                                {
                                    myCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());

                                    using (System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(myCommand))
                                    {
                                        using (System.Data.DataTable dt = new System.Data.DataTable())
                                        {
                                            sda.Fill(dt);

                                            string creditSalesId;
                                            double tempAmount;
                                            for (int i = 0; i < dt.Rows.Count; i++)
                                            {
                                                creditSalesId = Convert.ToString(dt.Rows[i]["CreditSalesId"]);
                                                tempAmount = Convert.ToDouble(dt.Rows[i]["Amount"]);

                                                // Uses the same three-way split as the service
                                                // charges. The UPDATE replaces PaidAmountFromAdvance
                                                // with this payment, stores the unpaid remainder as
                                                // Amount and links the row to this reading. The loop
                                                // does not stop when the advance reaches 0: each
                                                // later row is still rewritten with 0 paid, status 0
                                                // and this reading's ID.
                                                if (advanceAmount > tempAmount)
                                                {
                                                    currentPaid = tempAmount;
                                                    advanceAmount = advanceAmount - tempAmount;
                                                    tempAmount = 0;
                                                    paymentStatus = 1; //paid
                                                }
                                                else if (advanceAmount < tempAmount)
                                                {
                                                    currentPaid = advanceAmount;
                                                    tempAmount = tempAmount - advanceAmount;
                                                    advanceAmount = 0;
                                                    paymentStatus = 0; //not paid
                                                }
                                                else
                                                {
                                                    currentPaid = tempAmount;
                                                    tempAmount = 0;
                                                    advanceAmount = 0;
                                                    paymentStatus = 1; //paid
                                                }

                                                queryString = @"UPDATE CreditSales SET Amount=@Amount, PaidAmountFromAdvance=@PaidAmountFromAdvance, 
                                                                Status=@Status, MeterReadingEntryId=@MeterReadingEntryId   
                                                            WHERE CreditSalesId=@CreditSalesId;";

                                                using (System.Data.SqlClient.SqlCommand sql2Command = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                                                {
                                                    sql2Command.Parameters.AddWithValue("@Amount", tempAmount);
                                                    sql2Command.Parameters.AddWithValue("@PaidAmountFromAdvance", currentPaid);
                                                    sql2Command.Parameters.AddWithValue("@Status", paymentStatus);
                                                    sql2Command.Parameters.AddWithValue("@MeterReadingEntryId", meterReadingEntryId);
                                                    sql2Command.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                                                    try
                                                    {
                                                        sql2Command.ExecuteNonQuery();
                                                    }
                                                    catch (System.Data.SqlClient.SqlException sqlEx2)
                                                    {
                                                        // The same rollback-and-return handling as the
                                                        // service-charge insert.
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx2.Number.ToString(), sqlEx2.Message), false, "");
                                                        transaction.Rollback();

                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                            // With advance left or an earlier outstanding amount, both balances on
                            // CustomersInfo are zeroed and every COAR row for the customer is
                            // marked clear. A new COAR row then carries the remaining figures,
                            // dated with the customer's latest existing COAR EntryDate. Otherwise
                            // only the advance is zeroed and the COAR rows are cleared.
                            if (advanceAmount > 0 || outstandingAmount > 0) //need to pay dues
                            {
                                queryString = @"UPDATE CustomersInfo SET AdvanceAmount=0, OutstandingAmount=0 WHERE CustomerId=@CustomerId;
                                        UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;
                                        INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, EntryDate) 
                                            SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, 
                                                (SELECT MAX(EntryDate) FROM COAR WHERE CustomerId=@CustomerId);";
                            }
                            else
                            {
                                queryString = @"UPDATE CustomersInfo SET AdvanceAmount=0 WHERE CustomerId=@CustomerId;
                                        UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;";
                            }

                            // All five parameters are added for both query variants; the shorter
                            // variant only uses @CustomerId.
                            using (System.Data.SqlClient.SqlCommand sql2Command = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                            {
                                sql2Command.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                sql2Command.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                sql2Command.Parameters.AddWithValue("@EntryByUserId", entryByUserId);
                                sql2Command.Parameters.AddWithValue("@OutstandingAmount", outstandingAmount);
                                sql2Command.Parameters.AddWithValue("@AdvanceAmount", advanceAmount);

                                try
                                {
                                    sql2Command.ExecuteNonQuery();
                                }
                                catch (System.Data.SqlClient.SqlException sqlEx2)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx2.Number.ToString(), sqlEx2.Message), false, "");
                                    transaction.Rollback();

                                    return;
                                }
                            }

                            //Enable Special Discount if it is enabled in Advance
                            queryString = @"UPDATE CustomersInfo SET TapStatusId=@TapStatusId, 
                                            IsEligibleForAdvanceDepositDiscount=@IsEligibleForAdvanceDepositDiscount, 
                                            LoanedAmount=LoanedAmount-@DeductedLoanedAmount  
                                        WHERE CustomerId=@CustomerId;";

                            // The last update stores the chosen tap status and the advance-deposit
                            // discount flag, and reduces LoanedAmount by the deduction worked out
                            // above. The flag is 1 only when the customer qualifies for the
                            // special discount in advance and some advance is still left.
                            using (System.Data.SqlClient.SqlCommand sql3Command = new System.Data.SqlClient.SqlCommand(queryString, myConnection, transaction))
                            {
                                // The lookup result is parsed with Convert.ToBoolean, so it must
                                // be a boolean value or text such as "True" or "False".
                                if (Convert.ToBoolean(DataExtractionClass.IsEligibileForSpecialDiscountInAdvance(CustomerIdHiddenField.Value.ToString())) == true)
                                {
                                    if (advanceAmount > 0)
                                    {
                                        sql3Command.Parameters.AddWithValue("@IsEligibleForAdvanceDepositDiscount", 1);
                                    }
                                    else
                                    {
                                        sql3Command.Parameters.AddWithValue("@IsEligibleForAdvanceDepositDiscount", 0);
                                    }
                                }
                                else
                                {
                                    sql3Command.Parameters.AddWithValue("@IsEligibleForAdvanceDepositDiscount", 0);
                                }

                                sql3Command.Parameters.AddWithValue("@TapStatusId", TapStatusComboBox.SelectedItem.Value);
                                sql3Command.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                sql3Command.Parameters.AddWithValue("@DeductedLoanedAmount", deductedLoanedAmount);

                                try
                                {
                                    sql3Command.ExecuteNonQuery();
                                }
                                catch (System.Data.SqlClient.SqlException sqlEx2)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx2.Number.ToString(), sqlEx2.Message), false, "CurrentUnitField");
                                    transaction.Rollback();

                                    return;
                                }
                            }
                            // Reached only when every command succeeded; each earlier failure has
                            // already rolled back and returned.
                            transaction.Commit();

                            myConnection.Close();
                            myConnection.Dispose();

                            // After saving, the form moves to the customer whose serial number is
                            // one higher, found the same way the serial was loaded. The success
                            // text is set before CustomerCodeBlurEvent runs. If that next code is
                            // blank or unknown, ClearCustomerDetailFields hides the message again.
                            id = Convert.ToInt64(MeterReadingSNHiddenField.Value) + 1;

                            if (EntryTypeComboBox.SelectedItem.Value == "1")
                            {
                                CustomerCodeTextField.Text = DataExtractionClass.GetCustomerCode(id);
                            }
                            else
                            {
                                CustomerCodeTextField.Text = DataExtractionClass.GetCustomerCode(CustomerCategorizationComboBox.SelectedItem.Text, id);
                            }
                            MessageLabel.Hidden = false;
                            MessageLabel.Text = "मिटर रिडिङ्ग दर्ता गरीएको छ ।";
                            CustomerCodeBlurEvent();
                            CurrentUnitField.Disabled = false;
                            CurrentUnitField.Clear();
                            CurrentUnitField.Focus();
                            TapStatusComboBox.SelectedIndex = 0;
                            NewMeterCheckbox.Checked = false;
                            RemarksComboBox.SelectedIndex = 0;
                            RemarksComboBox.Disabled = false;
                        }
                        catch (System.Data.SqlClient.SqlException sqlEx)
                        {
                            // Handles SqlExceptions from the reading insert, the two SELECT
                            // queries and the commit. After rolling back, it still moves on to the
                            // next customer, but shows no success text and does not focus the
                            // current unit field.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "CurrentUnitField");
                            transaction.Rollback();

                            id = Convert.ToInt64(MeterReadingSNHiddenField.Value) + 1;

                            if (EntryTypeComboBox.SelectedItem.Value == "1")
                            {
                                CustomerCodeTextField.Text = DataExtractionClass.GetCustomerCode(id);
                            }
                            else
                            {
                                CustomerCodeTextField.Text = DataExtractionClass.GetCustomerCode(CustomerCategorizationComboBox.SelectedItem.Text, id);
                            }

                            CustomerCodeBlurEvent();
                            CurrentUnitField.Disabled = false;
                            CurrentUnitField.Clear();
                            TapStatusComboBox.SelectedIndex = 0;
                            NewMeterCheckbox.Checked = false;
                            RemarksComboBox.SelectedIndex = 0;
                            RemarksComboBox.Disabled = false;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Fills CustomerNameTextField as a side effect and returns true when the name found is not
        /// blank. The lookup reads CustomerCodeTextField again; the customerCode argument is only
        /// tested for emptiness.
        /// </summary>
        private bool IsCustomerAvailable(string customerCode)
        {
            if (customerCode != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());

                if (CustomerNameTextField.Text.Trim() == "")
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the previous unit according to the new-entry checkbox. A first-ever entry starts
        /// from the customer's starting unit and locks remarks at index 2. If an entry already
        /// exists, it shows a message and falls back to "0" with the box unchecked. A normal
        /// reading starts from the last recorded meter unit.
        /// </summary>
        private void CheckForNewEntry()
        {
            if (NewEntryCheckBox.Checked == true)
            {
                if (DataExtractionClass.IsNewEntryDone(CustomerIdHiddenField.Value.ToString()) == false)
                {
                    PreviousUnitTextField.Text = DataExtractionClass.GetStartingUnit(CustomerCodeTextField.Text.Trim());
                    RemarksComboBox.SelectedIndex = 2;
                    RemarksComboBox.Disabled = true;
                }
                else
                {
                    MessageBoxClass.ShowNewMeterReadingEntryNotAvailableMessage();
                    NewEntryCheckBox.Checked = false;
                    PreviousUnitTextField.Text = "0";
                    RemarksComboBox.SelectedIndex = 0;
                    RemarksComboBox.Disabled = false;
                }
            }
            else
            {
                PreviousUnitTextField.Text = DataExtractionClass.GetMeterUnit(CustomerIdHiddenField.Value.ToString());
                RemarksComboBox.SelectedIndex = 0;
                RemarksComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// ConvertToNepaliDate returns year/month/day separated by '/'. Splitting into at most
        /// three parts gives year at index 0, month at 1 and day at 2. The array created first is
        /// replaced by Split's result.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] messageLabel = new string[3];
            String nepDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            messageLabel = nepDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = messageLabel[2];
            NepaliDateBSMonth.Text = messageLabel[1];
            NepaliDateBSYear.Text = messageLabel[0];
        }

        /// <summary>
        /// Reloads everything for the entered code. It resets the reading fields, fills the hidden
        /// fields that CalculateAmount and AddNew depend on, picks the serial number, loads dues
        /// and tap details, and finally sets the previous unit, ending unit and balances. A blank
        /// code clears the form. An unknown code shows a message and clears it.
        /// </summary>
        private void CustomerCodeBlurEvent()
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CurrentUnitField.Clear();
                    TotalUnitTextField.Clear();
                    TotalAmountTextField.Clear();
                    CreditSalesDueAmountTextField.Clear();
                    NewMeterCheckbox.Disabled = false;

                    TapCutNewEntryCheckbox.Disabled = false;
                    TapCutNewEntryCheckbox.Checked = false;

                    string tapStatus;
                    string[] messageLabel = new string[9];
                    string[] messageLabel2 = new string[2];
                    TapStatusComboBox.SelectedIndex = 0;
                    TapStatusComboBox.Disabled = false;

                    CurrentUnitField.Disabled = false;

                    // The customer ID read here is the key for every later lookup, so the
                    // code-based lookups must stay before it.
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    DiscountUnitTextField.Text = DataExtractionClass.GetDiscountUnit(CustomerCodeTextField.Text.Trim());
                    IsDiscountFromMinUnitHiddenField.Value = DataExtractionClass.IsDiscountFromMinUnit(CustomerCodeTextField.Text.Trim());

                    IsEligibileForSpecialDiscountInAdvance.Value = DataExtractionClass.IsEligibileForSpecialDiscountInAdvance(CustomerIdHiddenField.Value.ToString());
                    LoanedAmountHiddenField.Value = DataExtractionClass.GetLoanedAmount(CustomerIdHiddenField.Value.ToString());

                    // Entry type "1" takes the serial within the reader's list. Otherwise the
                    // serial is taken within the selected category, or "0" when no category is
                    // chosen.
                    if (EntryTypeComboBox.SelectedItem.Value == "1")
                    {
                        MeterReadingSNHiddenField.Value = DataExtractionClass.GetCustomerMeterReadingSN(CustomerIdHiddenField.Value.ToString());
                    }
                    else
                    {
                        if (CustomerCategorizationComboBox.SelectedItem.Text != "")
                        {
                            MeterReadingSNHiddenField.Value = DataExtractionClass.GetCustomerMeterReadingSN(CustomerCategorizationComboBox.SelectedItem.Text, CustomerIdHiddenField.Value.ToString());

                        }
                        else
                        {
                            MeterReadingSNHiddenField.Value = "0";
                        }
                    }
                    MeterReadingSNTextField.Text = Convert.ToString(MeterReadingSNHiddenField.Value);

                    // The total of unpaid credit sales is rounded to whole units away from zero
                    // and shown as "00.00", for example 349.5 becomes "350.00".
                    decimal totalAmount = DataExtractionClass.GetTotalCreditSalesAmount(CustomerIdHiddenField.Value.ToString());
                    totalAmount = Math.Round(totalAmount, MidpointRounding.AwayFromZero);
                    CreditSalesDueAmountTextField.Text = totalAmount.ToString("00.00");

                    // A first element of "NULL" means no tap record. The method then returns after
                    // the partial reset above, leaving previous unit, ending unit and balances
                    // unchanged.
                    messageLabel = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                    if (messageLabel[0] != "NULL")
                    {
                        TapTypeIdHiddenField.Value = messageLabel[0];
                        PipeSizeIdHiddenField.Value = messageLabel[2];
                        tapStatus = messageLabel[6];
                        TariffCalculationMethodHiddenField.Value = messageLabel[8];
                        AllowDiscountHiddenField.Value = messageLabel[9];
                        AllowFineHiddenField.Value = messageLabel[10];
                        // For statuses 6 and 7 the form is cleared and no reading can be priced.
                        if (tapStatus == "6") //installing
                        {
                            MessageBoxClass.ShowTapInstallingMessage();
                            ClearCustomerDetailFields();
                            return;
                        }
                        else if (tapStatus == "7") //cutting date
                        {
                            MessageBoxClass.ShowTapCancelMessage();
                            ClearCustomerDetailFields();
                            return;
                        }
                        else if (tapStatus == "2" || tapStatus == "8") //closed and deleted
                        {
                            TapStatusComboBox.SelectedIndex = 1;
                            double chargedAmount = DataExtractionClass.GetChargeAmountAsPerTapStatus(tapStatus);
                            if (chargedAmount != 0)
                            {
                                TapStatusComboBox.Disabled = true;
                                CurrentUnitField.Text = DataExtractionClass.GetMeterUnit(CustomerIdHiddenField.Value.ToString());
                                CurrentUnitField.Disabled = true;
                                TotalUnitTextField.Text = "0";
                                TotalAmountTextField.Text = chargedAmount.ToString();
                                TotalAmountTextField.Disabled = true;
                            }
                        }
                        else if (tapStatus == "3") //cutting
                        {
                            TapStatusComboBox.SelectedIndex = 2;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // Runs only after the tap checks pass, so the previous unit is set just for
                    // customers who can be billed.
                    CheckForNewEntry();

                    // The ending unit, looked up by tap type and pipe size, is the threshold
                    // AddNew compares total units against before granting a discount.
                    EndingUnitHiddenField.Value = DataExtractionClass.GetEndingUnit(0, messageLabel[0], messageLabel[2]);

                    messageLabel2 = DataExtractionClass.GetAdvanceOutstandingAmount(CustomerIdHiddenField.Value.ToString());

                    // The advance and outstanding hidden fields are left unchanged when there is
                    // no balance record.
                    if (messageLabel2[0] != "NULL")
                    {
                        AdvanceHiddenField.Value = messageLabel2[0];
                        OutstandingHiddenField.Value = messageLabel2[1];
                    }
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    ClearCustomerDetailFields();
                }
            }
            else
            {
                ClearCustomerDetailFields();
            }
        }

        /// <summary>
        /// Hides any earlier success message. The recalculation is skipped when there is no current
        /// reading, or for status 4, where the amount is typed in and must not be overwritten.
        /// Amounts show at least two integer digits: 5 becomes "05.00".
        /// </summary>
        private void CurrentUnitBlurEvent()
        {
            MessageLabel.Hidden = true;
            if (CurrentUnitField.Text.Trim() == "")
            {
                return;
            }
            if (TapStatusComboBox.SelectedItem.Value == "4")
            {
                return;
            }

            double totalAmount = CalculateAmount();
            TotalAmountTextField.Text = totalAmount.ToString("00.00");
        }

        /// <summary>
        /// Finds the month before the entered one and reports true when no reading exists for it.
        /// Example: month 9 checks month 8 of the same fiscal year, and month 1 checks month 12 of
        /// the same year. Month 4 checks month 3 of the previous fiscal year, returning true when
        /// there is no previous year (ID 0) or on any SqlException.
        /// </summary>
        private bool IsPreviousMonthEntryBlank(string customerId)
        {
            string queryString;
            string userId;

            int nepaliMonthId;
            int monthSN;
            int fiscalYearId = Convert.ToInt32(FiscalYearsComboBox.SelectedItem.Value);
            #region Date Checking

            nepaliMonthId = Convert.ToInt32(NepaliDateBSMonth.Text.Trim());

            if (nepaliMonthId == 4)
            {
                fiscalYearId = Convert.ToInt32(DataExtractionClass.GetPreviousFiscalYearId(fiscalYearId.ToString()));
                monthSN = 3;
                if (fiscalYearId == 0)
                {
                    return true;
                }
            }
            else if (nepaliMonthId == 1)
            {
                monthSN = 12;
            }
            else
            {
                monthSN = nepaliMonthId - 1;
            }
            #endregion

            // When no row matches, the scalar converts to an empty string, which means the month
            // is blank.
            queryString = @"SELECT MeterReadingEntryId FROM MeterReadingEntryView 
                    WHERE CustomerId=@CustomerId AND FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN;";
            // No connection or transaction is attached here, and AddNew calls this before opening
            // its own, so the check is not part of the save transaction.
            using (System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(queryString))
            {
                myCommand.Parameters.AddWithValue("@CustomerId", customerId);
                myCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                myCommand.Parameters.AddWithValue("@MonthSN", monthSN);

                try
                {
                    userId = Convert.ToString(DatabaseOperationClass.GetScalarValue(myCommand));

                    if (userId == "")
                    {
                        return true;
                    }
                    return false;
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The mirror of IsPreviousMonthEntryBlank. Month 3 checks month 4 of the next fiscal year,
        /// month 12 checks month 1, and any other month checks month + 1. It returns false when
        /// there is no next fiscal year, no matching row, or an SqlException.
        /// </summary>
        private bool IsNextMonthEntryDone(string customerId)
        {
            string queryString;
            string userId;

            int nepaliMonthId;
            int monthSN;
            int fiscalYearId = Convert.ToInt32(FiscalYearsComboBox.SelectedItem.Value);
            #region Date Checking

            nepaliMonthId = Convert.ToInt32(NepaliDateBSMonth.Text.Trim());

            if (nepaliMonthId == 3)
            {
                fiscalYearId = Convert.ToInt32(DataExtractionClass.GetNextFiscalYearId(fiscalYearId.ToString()));
                monthSN = 4;
                if (fiscalYearId == 0)
                {
                    return false;
                }
            }
            else if (nepaliMonthId == 12)
            {
                monthSN = 1;
            }
            else
            {
                monthSN = nepaliMonthId + 1;
            }
            #endregion

            queryString = @"SELECT MeterReadingEntryId FROM MeterReadingEntryView 
                    WHERE CustomerId=@CustomerId AND FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN;";
            using (System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(queryString))
            {
                myCommand.Parameters.AddWithValue("@CustomerId", customerId);
                myCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                myCommand.Parameters.AddWithValue("@MonthSN", monthSN);

                try
                {
                    userId = Convert.ToString(DatabaseOperationClass.GetScalarValue(myCommand));

                    if (userId == "")
                    {
                        return false;
                    }
                    return true;
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Clears the visible customer fields and the advance and outstanding fields, hides the
        /// message and disables the new-meter checkbox. The tariff hidden fields (tap type, pipe
        /// size, tariff method, ending unit, serial number) keep their values. The allow-discount
        /// and allow-fine fields go back to "True" so that Convert.ToBoolean in AddNew can still
        /// parse them.
        /// </summary>
        private void ClearCustomerDetailFields()
        {
            CustomerIdHiddenField.Clear();
            CustomerNameTextField.Clear();
            CustomerAddressTextField.Clear();
            PreviousUnitTextField.Clear();
            DiscountUnitTextField.Clear();
            CurrentUnitField.Clear();
            TotalUnitTextField.Clear();
            TotalAmountTextField.Clear();
            CreditSalesDueAmountTextField.Clear();
            MeterReadingSNTextField.Clear();
            AdvanceHiddenField.Clear();
            OutstandingHiddenField.Clear();
            MessageLabel.Hidden = true;
            NewMeterCheckbox.Disabled = true;

            AllowDiscountHiddenField.Value = "True";
            AllowFineHiddenField.Value = "True";
        }

        /// <summary>
        /// Returns the charge rounded to whole units. As side effects, it writes the billed units
        /// to TotalUnitTextField and the service charge to ServiceChargeHiddenField, which AddNew's
        /// service-charge loop reads. Blank previous, discount or current boxes count as 0.
        /// </summary>
        private double CalculateAmount()
        {
            bool applyOldRate;
            #region Checking Conditions

            if (ApplyOldRateCheckBox.Checked == true)
            {
                applyOldRate = true;
            }
            else
            {
                applyOldRate = false;
            }
            #endregion

            double totalAmount;

            int iPreviousUnit;
            if (PreviousUnitTextField.Text.Trim() != "")
            {
                iPreviousUnit = Convert.ToInt32(PreviousUnitTextField.Text);
            }
            else
            {
                iPreviousUnit = 0;
            }
            int iDiscountFreeUnit;
            if (DiscountUnitTextField.Text.Trim() != "")
            {
                iDiscountFreeUnit = Convert.ToInt32(DiscountUnitTextField.Text);
            }
            else
            {
                iDiscountFreeUnit = 0;
            }
            int iCurrentUnit;
            if (CurrentUnitField.Text.Trim() != "")
            {
                iCurrentUnit = Convert.ToInt32(CurrentUnitField.Text);
            }
            else
            {
                iCurrentUnit = 0;
            }

            int oldMeterUnit;
            int oldMeterRollovers;
            // With a new meter, the units used on the old meter are its final reading
            // (OldMeterUnit) minus its last recorded reading, minus the free discount units.
            // Example with no discount units: last recorded 500 and final 530 give 30. A new meter
            // read from 0 to 15 then bills 45 units.
            if (NewMeterCheckbox.Checked == true)
            {
                if (NewEntryCheckBox.Checked == true)
                {
                    if (DataExtractionClass.IsNewEntryDone(CustomerIdHiddenField.Value.ToString()) == false)
                    {
                        oldMeterUnit = Convert.ToInt32(DataExtractionClass.GetStartingUnit(CustomerCodeTextField.Text.Trim()));
                    }
                    else
                    {
                        oldMeterUnit = Convert.ToInt32(DataExtractionClass.GetMeterUnit(CustomerIdHiddenField.Value.ToString()));
                    }
                }
                else
                {
                    oldMeterUnit = Convert.ToInt32(DataExtractionClass.GetMeterUnit(CustomerIdHiddenField.Value.ToString()));
                }
                if (OldMeterUnit.Text == "")
                {
                    oldMeterRollovers = 0;
                }
                else
                {
                    oldMeterRollovers = Convert.ToInt32(OldMeterUnit.Text);
                }

                oldMeterRollovers = oldMeterRollovers - oldMeterUnit - iDiscountFreeUnit;
            }
            else
            {
                oldMeterRollovers = 0;
            }

            // A lower current reading resets total unit to "0", clears amount and dues, and
            // returns 0 without calling any tariff.
            if (iCurrentUnit < iPreviousUnit)
            {
                MessageBoxClass.ShowWarningMessage("हालको रिडिङ्ग अंक साविक यूनिट भन्दा बढी हुनुपर्दछ ।", false, "CurrentUnitField");

                TotalUnitTextField.Clear();
                TotalAmountTextField.Clear();
                CreditSalesDueAmountTextField.Clear();
                TotalUnitTextField.Text = "0";
                return 0;
            }
            else
            {
                // Example: previous 100, current 130 and 10 free units give 20 billed units. A
                // current reading of 105 would give -5, which is raised to 0.
                int totalUnit = iCurrentUnit - iPreviousUnit - iDiscountFreeUnit + oldMeterRollovers;
                if (totalUnit < 0)
                {
                    totalUnit = 0;
                }
                TotalUnitTextField.Text = Convert.ToString(totalUnit);

                // Status 4 prices from the amount already in the box, set from the average amount
                // when that status was chosen.
                if (TapStatusComboBox.SelectedItem.Value == "4") //special rate
                {
                    totalAmount = Convert.ToDouble(TotalAmountTextField.Text.Trim());
                }
                else
                {
                    // With the discount counted from the minimum unit, the tariff gets units
                    // without the free units subtracted. Methods 1 and 2 receive the free units
                    // separately, while methods 3 and the fallback ignore them. TotalUnitTextField
                    // still shows the discounted count from above.
                    if (Convert.ToBoolean(IsDiscountFromMinUnitHiddenField.Value) == true)
                    {
                        totalUnit = iCurrentUnit - iPreviousUnit + oldMeterRollovers;
                        if (totalUnit < 0)
                        {
                            totalUnit = 0;
                        }

                        if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "1") //Add Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeAddMethodForMinUnitDiscount(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, iDiscountFreeUnit, applyOldRate);
                        }
                        else if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "2") //Muliplication Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethodForMinUnitDiscount(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, iDiscountFreeUnit, applyOldRate);
                        }
                        else if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "3") //Muliplication Method 2
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod2(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                        else //Zallevia  Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeZallevia2Method(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                    }
                    else
                    {
                        totalUnit = iCurrentUnit - iPreviousUnit - iDiscountFreeUnit + oldMeterRollovers;
                        if (totalUnit < 0)
                        {
                            totalUnit = 0;
                        }
                        if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "1") //Add Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeAddMethod(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                        else if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "2") //Multiplication Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                        else if (Convert.ToString(TariffCalculationMethodHiddenField.Value) == "3") //Multiplication Method 2
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod2(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                        else //Zallevia  Method
                        {
                            totalAmount = DataExtractionClass.CalculateWaterUsageChargeZallevia2Method(TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                        }
                    }
                }

                // A customer with free units and zero billed units is charged nothing, whatever
                // the tariff returned. In the minimum-unit branch, units are not reduced, so this
                // happens only when no units were consumed.
                if (iDiscountFreeUnit > 0)
                {
                    if (totalUnit == 0)
                    {
                        totalAmount = 0;
                    }
                }

                // Statuses 2 and 3 store a service charge of 0. AddNew then treats 0 as unset and
                // charges the tariff rate from OtherTariffSettings instead.
                int serviceCharge;

                if (TapStatusComboBox.SelectedItem.Value == "2" || TapStatusComboBox.SelectedItem.Value == "3")
                {
                    serviceCharge = 0;
                }
                else
                {
                    serviceCharge = DataExtractionClass.GetServiceCharge(totalUnit, TapTypeIdHiddenField.Value.ToString(), PipeSizeIdHiddenField.Value.ToString());

                }
                ServiceChargeHiddenField.Value = serviceCharge.ToString();
                // Half values round away from zero, so 152.5 becomes 153.
                return Math.Round(totalAmount, MidpointRounding.AwayFromZero);
            }

        }

        #region Ajax Methods


        /// <summary>
        /// Client-callable direct method and the only route to saving a reading.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        #endregion
        #endregion
    }
}
