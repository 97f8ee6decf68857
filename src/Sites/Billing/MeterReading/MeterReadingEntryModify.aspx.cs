/*
 * Edits one existing meter reading entry, picked by the selectedId query value, and re-posts the
 * charges that depend on it. On the first request LoadDetails copies the entry's row into visible
 * fields and hidden fields, and the formType query value decides whether the unit fields may be
 * edited; later Ext.Net direct events read those hidden fields rather than the database. Saving in
 * the full edit mode runs ReverseData, which undoes the entry's credit sales and balance effects
 * and then calls UpdateReading inside the same SQL transaction; any other mode rewrites only the
 * tap status. CalculateAmount is shared by the blur, check-box, tap-status and save paths, and it
 * also writes TotalUnitTextField and ServiceChargeHiddenField, which UpdateReading reads after
 * calling it.
 */
namespace IxtaBex.Sites.Billing.MeterReading
{
    #region Using Directives

    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Ext.Net;
    using IxtaBex.ApplicationLogic;

    #endregion

    public partial class MeterReadingEntryModify : BasePageClass
    {
        #region Protected Events

        #region Page And Button Events
        /// <summary>
        /// Sets up the form once per page visit; all later work runs through Ext.Net direct events
        /// that see the values stored here in hidden fields.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page requests; Ext.Net direct events skip it
            // because the page's resources are already on the client.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Ext.Net.Icon.Money);
            }

            // Runs only on the first request so that direct events and postbacks do not reload the
            // entry and overwrite what the user has typed.
            if (!IsPostBack)
            {
                // The session must hold a "UserId" entry; if the key is absent the indexer returns
                // null and ToString throws a NullReferenceException before anything loads.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                //  Page Operation procedure
                string formType = Request["formType"];
                // The mode is kept in a hidden field because SaveButton_Click and
                // TapStatusComboBox_Select read it from there on later requests.
                this.FormTypeHiddenField.Value = formType;
                // Both branches load the same entry; only "EditFullForm" unlocks the current unit
                // and the two check boxes, and any other value, including a missing one, leaves
                // them disabled so the user can change little more than the tap status.
                if (formType == "EditFullForm")
                {
                    LoadDetails();

                    this.CurrentUnitField.Disabled = false;
                    this.NewEntryCheckBox.Disabled = false;
                    this.NewMeterCheckbox.Disabled = false;
                }
                else
                {
                    LoadDetails();

                    this.CurrentUnitField.Disabled = true;
                    this.NewEntryCheckBox.Disabled = true;
                    this.NewMeterCheckbox.Disabled = true;
                }
            }
        }

        /// <summary>
        /// Rejects a blank current reading and then sends the save to one of two paths: the full
        /// reverse-and-repost path or the tap-status-only update.
        /// </summary>
        protected void SaveButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (this.CurrentUnitField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया हालको रिडिङ्ग अंक हाल्नुहोस् ।",
                    false, "CurrentUnitField");
                return;
            }

            // The hidden field holds whatever formType arrived on the first request, so the save
            // path always matches the mode the page was opened in.
            if (Convert.ToString(this.FormTypeHiddenField.Value) == "EditFullForm")
            {
                ReverseData();
            }
            else
            {
                UpdateTapStatus();
            }
        }

        /// <summary>
        /// Recomputes the total amount whenever the current reading field loses focus;
        /// TapStatusComboBox_Select also calls it directly to refresh totals after it changes the
        /// reading.
        /// </summary>
        protected void CurrentUnitField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            CurrentUnitBlurEvent();
        }

        protected void ApplyOldRateCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            
        }

        /// <summary>
        /// Adjusts the reading and amount fields to fit the chosen tap status; in the
        /// tap-status-only form nothing is recalculated because only the status is saved there.
        /// </summary>
        protected void TapStatusComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (Convert.ToString(this.FormTypeHiddenField.Value) == "EditTapStatusForm")
            {
            }
            else if (this.TapStatusComboBox.SelectedItem.Value == "4")       // Running status
            {                
                // Status "4" fills the amount from the customer's average rather than from a
                // tariff, and it needs a loaded customer; with no customer code the fields are
                // left as they were.
                if (this.CustomerCodeTextField.Text.Trim() != "")
                {
                    // The average is rounded half away from zero and formatted with "00.00":
                    // 1234.5 becomes 1235 and shows as "1235.00", while 7.5 becomes 8 and shows as
                    // "08.00".
                    decimal outstandingAmount = DataExtractionClass.GetAverageAmount(this.CustomerIdHiddenField.Value.ToString());
                    outstandingAmount = Math.Round(outstandingAmount, MidpointRounding.AwayFromZero);
                    this.TotalAmountTextField.Text = outstandingAmount.ToString("00.00");
                    // Copying the previous reading into the current one and setting total units to
                    // "0" records no consumption; the amount field is enabled so the user can
                    // change the average, which CalculateAmount reads as-is for this status.
                    this.CurrentUnitField.Text = this.PreviousUnitTextField.Text;
                    this.CurrentUnitField.Disabled = false;
                    this.TotalUnitTextField.Text = "0";
                    this.TotalAmountTextField.Disabled = false;
                }
            }
            else if (this.TapStatusComboBox.SelectedItem.Value == "5")        // Closed status
            {
                // Statuses "5" and "3" force zero consumption by copying the previous reading,
                // then recompute through the blur handler; for "3" CalculateAmount also sets the
                // service charge to zero.
                this.CurrentUnitField.Text = this.PreviousUnitTextField.Text;                
                CurrentUnitField_Blur(sender, e);

                this.TotalAmountTextField.Disabled = true;
            }
            else if (this.TapStatusComboBox.SelectedItem.Value == "3")        // Permanent Downs status
            {
                this.CurrentUnitField.Text = this.PreviousUnitTextField.Text;                
                CurrentUnitField_Blur(sender, e);

                this.TotalAmountTextField.Disabled = true;
            }
            else
            {
                // For any other status the reading the user typed is kept and the amount is
                // recalculated from it; the amount field is locked because it now comes from the
                // tariff.
                this.CurrentUnitField.Disabled = false;

                CurrentUnitField_Blur(sender, e);

                this.TotalAmountTextField.Disabled = true;
            }
        }

        /// <summary>
        /// Switches the form between a normal reading and a reading taken on a replaced meter;
        /// CalculateAmount reads OldMeterUnit only while this box is checked.
        /// </summary>
        protected void NewMeterCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            // When checked, the totals are cleared, the remark is fixed at index 1, the old
            // meter's last unit is shown, and the previous unit ends up as the new meter's
            // starting unit; the "0" written first is replaced at the end of this branch.
            if (this.NewMeterCheckbox.Checked)
            {
                this.PreviousUnitTextField.Text = "0";
                this.CurrentUnitField.Clear();
                this.TotalUnitTextField.Clear();
                this.TotalAmountTextField.Clear();
                this.CurrentUnitField.Focus();

                this.RemarksComboBox.SelectedIndex = 1;
                this.RemarksComboBox.Disabled = true;

                this.OldMeterUnit.Hidden = false;
                this.OldMeterUnit.Text = DataExtractionClass.GetOldMeterUnit(this.CustomerIdHiddenField.Value.ToString());

                this.PreviousUnitTextField.Text = DataExtractionClass.GetNewMeterStartUnit(this.CustomerIdHiddenField.Value.ToString());
            }
            else
            {
                // When unchecked, the old meter value is hidden and reset to "0" and the remark
                // goes back to index 0 and can be edited again.
                this.OldMeterUnit.Hidden = true;
                this.OldMeterUnit.Text = "0";

                this.RemarksComboBox.SelectedIndex = 0;
                this.RemarksComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// CheckForNewEntry may change the previous unit, so the total is recalculated afterwards
        /// to stay in step with it.
        /// </summary>
        protected void NewEntryCheckBox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            CheckForNewEntry();
            CurrentUnitBlurEvent();
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Changes only the tap status, entry date and entering user of the selected entry in a
        /// single statement, with no transaction and no change to amounts or credit sales.
        /// </summary>
        private void UpdateTapStatus()
        {
            string addStatus = string.Empty;            

            #region query
            string query = "UPDATE MeterReadingEntries SET TapStatusId=@TapStatusId, \r\n                                EntryDate=@EntryDate, EntryByUserId=@EntryByUserId \r\n                            WHERE MeterReadingEntryId=@MeterReadingEntryId;";
            #endregion

            #region SqlCommand
            using (SqlCommand cmdToExecute = new SqlCommand(query))
            {
                cmdToExecute.Parameters.AddWithValue("@TapStatusId", this.TapStatusComboBox.SelectedItem.Value);
                cmdToExecute.Parameters.AddWithValue("@EntryDate", System.DateTime.Now);
                cmdToExecute.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                // SelectedId was set by LoadDetails on the first request and names the entry row
                // being edited.
                cmdToExecute.Parameters.AddWithValue("@MeterReadingEntryId", this.SelectedId.Value.ToString());

                try
                {
                    // DatabaseOperationClass.ExecuteNonQuery returns a string here; "1" counts as
                    // success, and any other string is shown to the user as the error text.
                    addStatus = DatabaseOperationClass.ExecuteNonQuery(cmdToExecute);

                    if (addStatus == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("मिटर रिडिङ्ग विवरण सम्पादन गरीएको छ ।",
                            true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(addStatus,
                            false, "");
                        return;
                    }
                }
                catch (SqlException sqlExp)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                        sqlExp.Number.ToString(), sqlExp.Message), false, "");
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Undoes what the entry posted before and posts it again with the new reading, all in one
        /// transaction: credit sales tied to the entry are removed or restored, the advance they
        /// used is returned to the customer's balance, and UpdateReading then rebills the entry.
        /// </summary>
        private void ReverseData()
        {
            bool allowDiscount;
            DateTime outstandingDueDate;
            string sqlQuery, creditSalesId, remarksId;
            string[] discountDetails = new string[3];
            double advanceAmount, outstandingAmount, amountToPay, totalEntryAdvanceAmount, totalEntryOutstandingAmount;
            double openingOutstandingAmount, totalAdvanceAmount, totalOutstandingAmount, paidAmountFromAdvance;
            // The connection string key must exist in configuration; if it does not, the indexer
            // returns null and reading ConnectionString throws.
            string connString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
                return;
            }

            if (PreviousUnitTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया साविक यूनिट हाल्नुहोस्!",
                    false, "PreviousUnitTextField");
                return;
            }

            if (CurrentUnitField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया हालको यूनिट हाल्नुहोस्!",
                    false, "CurrentUnitField");
                return;
            }

            // An empty result from the conversion is treated as an invalid Nepali date and stops
            // the save before any database work.
            string englishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text,
                NepaliDateBSYear.Text);

            if (englishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            string nepaliDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text,
                NepaliDateBSYear.Text);

            // The month id is looked up from the month text and passed on to UpdateReading for the
            // credit sales rows.
            string monthId = DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text);

            // Both fields must hold integer text, since Convert.ToInt32 throws FormatException
            // otherwise; equal readings are allowed and mean zero consumption, and only a smaller
            // current reading is rejected.
            if (Convert.ToInt32(CurrentUnitField.Text.Trim()) < Convert.ToInt32(PreviousUnitTextField.Text.Trim()))
            {
                MessageBoxClass.ShowWarningMessage("हालको रिडिङ्ग अंक साविक यूनिट भन्दा बढी हुनुपर्दछ ।",
                    false, "CurrentUnitField");
                TotalUnitTextField.Clear();
                TotalAmountTextField.Clear();
                return;
            }
            
            // A remark with blank text is saved as remarks id "1"; otherwise the selected item's
            // value is used.
            if (RemarksComboBox.SelectedItem.Text == "")
            {
                remarksId = "1";
            }
            else
            {
                remarksId = RemarksComboBox.SelectedItem.Value;
            }

            // The helper's array holds the advance first and the outstanding amount second, both
            // as text parsed into doubles.
            discountDetails = DataExtractionClass.GetAdvanceOutstandingAmount(this.CustomerIdHiddenField.Value.ToString());
            advanceAmount = Convert.ToDouble(discountDetails[0]);           //------------   totalAdvanceAmount

            outstandingAmount = Convert.ToDouble(discountDetails[1]);       //------------   totalOutstandingAmount

            // A due date is looked up only when something is outstanding; otherwise the current
            // time is used so UpdateReading always receives a value.
            if (outstandingAmount > 0)
            {
                outstandingDueDate = DataExtractionClass.GetOutstandingReceiptDate(this.CustomerIdHiddenField.Value.ToString());
            }
            else
            {
                outstandingDueDate = System.DateTime.Now;
            }

            openingOutstandingAmount = DataExtractionClass.GetOpeningOutstandingAmount(this.CustomerIdHiddenField.Value.ToString());
            totalAdvanceAmount = advanceAmount;
            // The opening outstanding amount is added to the current one: outstanding 500 with
            // opening outstanding 200 gives a total of 700.
            totalOutstandingAmount = outstandingAmount + openingOutstandingAmount;

            #region data save section
            // One connection and one transaction cover both this method and UpdateReading, so the
            // reversal and the new posting are committed together or rolled back together.
            SqlConnection conn = new SqlConnection(connString);
            conn.Open();

            //  --  Begin the transaction
            SqlTransaction tran = conn.BeginTransaction();

            try
            {
                #region Opening Section

                #region update credit sales section

                #region query
                // Selects every credit sales row that the entry created earlier, so their effects
                // can be reversed before the entry is billed again.
                sqlQuery = @"SELECT CreditSalesId, Amount, PaidAmountFromAdvance, IsMonthlyRecurring FROM CreditSalesView  
                                WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                #endregion

                #region SqlCommand
                SqlCommand cmdToRevertData = new SqlCommand(sqlQuery, conn, tran);

                cmdToRevertData.Parameters.AddWithValue("@MeterReadingEntryId", this.SelectedId.Value.ToString());
                #endregion

                #region SqlDataAdapter
                using (SqlDataAdapter daReversCreditSales = new SqlDataAdapter(cmdToRevertData))
                {
                    #region DataTable filling
                    using (DataTable dtReversCreditSales = new DataTable())
                    {
                        daReversCreditSales.Fill(dtReversCreditSales);

                        if (dtReversCreditSales.Rows.Count > 0)
                        {
                            for (int count = 0; count < dtReversCreditSales.Rows.Count; count++)
                            {
                                #region Getting data from DataTable
                                creditSalesId = Convert.ToString(dtReversCreditSales.Rows[count]["CreditSalesId"]);
                                amountToPay = Convert.ToDouble(dtReversCreditSales.Rows[count]["Amount"]);
                                paidAmountFromAdvance = Convert.ToDouble(dtReversCreditSales.Rows[count]["PaidAmountFromAdvance"]);
                                allowDiscount = Convert.ToBoolean(dtReversCreditSales.Rows[count]["IsMonthlyRecurring"]);

                                // Each row's advance payment is returned to the pool: an advance
                                // of 100 and rows that used 40 and 60 bring totalAdvanceAmount to
                                // 200 for UpdateReading to spend again.
                                totalAdvanceAmount = totalAdvanceAmount + paidAmountFromAdvance;
                                #endregion

                                // Monthly recurring rows are deleted because UpdateReading inserts
                                // them again; any other row is reopened with status 0 and its full
                                // amount restored, so an amount of 30 with 70 paid from advance
                                // becomes 100.
                                if (allowDiscount)
                                {
                                    sqlQuery = "DELETE FROM CreditSales WHERE CreditSalesId=@CreditSalesId;";
                                }
                                else
                                {
                                    sqlQuery = @"UPDATE CreditSales SET Amount=@Amount, PaidAmountFromAdvance=0, Status=0,
                                                        UpdateByUserId=@UpdateByUserId, UpdatedDate=GETDATE()  
                                                    WHERE CreditSalesId=@CreditSalesId;";
                                }

                                #region SqlCommand cmdCreditSalesReverse
                                SqlCommand cmdCreditSalesReverse = new SqlCommand(sqlQuery, conn, tran);
                                // Both statements share this parameter set; the DELETE uses only
                                // @CreditSalesId and ignores the rest.
                                cmdCreditSalesReverse.Parameters.AddWithValue("@Amount", amountToPay + paidAmountFromAdvance);
                                cmdCreditSalesReverse.Parameters.AddWithValue("@UpdateByUserId", Session["UserId"].ToString());
                                cmdCreditSalesReverse.Parameters.AddWithValue("@CreditSalesId", creditSalesId);

                                try
                                {
                                    #region ExecuteNonQuery();
                                    cmdCreditSalesReverse.ExecuteNonQuery();
                                    #endregion
                                }
                                #region catch (SqlException sqlExp)
                                catch (SqlException sqlExp)
                                {
                                    // A failure on any row rolls back the whole transaction,
                                    // including rows already reversed, and the finally block
                                    // disposes the connection.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                                        sqlExp.Number.ToString(), sqlExp.Message), false, "");
                                    tran.Rollback();
                                    return;
                                }
                                #endregion
                                #endregion
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                #endregion

                #region query
                // Reads how much advance the entry itself used and how much outstanding it added,
                // before UpdateReading overwrites those columns.
                sqlQuery = @"SELECT PaidAmountFromAdvance, AddedOutstandingAmount FROM MeterReadingEntries
                                WHERE MeterReadingEntryId=@MeterReadingEntryId;";
                #endregion

                #region SqlCommand
                SqlCommand cmdReverseCOAR = new SqlCommand(sqlQuery, conn, tran);

                cmdReverseCOAR.Parameters.AddWithValue("@MeterReadingEntryId", this.SelectedId.Value.ToString());
                #endregion

                #region SqlDataAdapter
                using (SqlDataAdapter daReverseCOAR = new SqlDataAdapter(cmdReverseCOAR))
                {
                    #region DataTable filling
                    using (DataTable dtReverseCOAR = new DataTable())
                    {
                        daReverseCOAR.Fill(dtReverseCOAR);

                        // When the entry row is not found the totals stay as they were and no COAR
                        // row is written.
                        if (dtReverseCOAR.Rows.Count > 0)
                        {
                            totalEntryAdvanceAmount = Convert.ToDouble(dtReverseCOAR.Rows[0]["PaidAmountFromAdvance"]);                                          //>>>>>  total advance amount
                            totalEntryOutstandingAmount = Convert.ToDouble(dtReverseCOAR.Rows[0]["AddedOutstandingAmount"]);                            //>>>>>  total outstanding amount
                                                                                                
                            // Worked example: an advance total of 200 plus 50 the entry used gives
                            // 250, and an outstanding total of 700 plus 100 the entry added gives
                            // 800.
                            totalAdvanceAmount = totalAdvanceAmount + totalEntryAdvanceAmount;
                            totalOutstandingAmount = totalOutstandingAmount + totalEntryOutstandingAmount;

                            // A COAR row recording the rebuilt outstanding and advance totals is
                            // inserted only when there is some advance; UpdateReading later marks
                            // the customer's COAR rows as cleared and may add a newer one.
                            if (totalAdvanceAmount > 0)
                            {
                                #region query
                                sqlQuery = @"INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount)
                                                SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount;";
                                #endregion

                                #region SqlCommand cmdCOARReverse
                                SqlCommand cmdCOARReverse = new SqlCommand(sqlQuery, conn, tran);

                                cmdCOARReverse.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearIdHiddenField.Value.ToString());
                                cmdCOARReverse.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                                cmdCOARReverse.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                cmdCOARReverse.Parameters.AddWithValue("@OutstandingAmount", totalOutstandingAmount);
                                cmdCOARReverse.Parameters.AddWithValue("@AdvanceAmount", totalAdvanceAmount);

                                try
                                {
                                    #region ExecuteNonQuery();
                                    cmdCOARReverse.ExecuteNonQuery();
                                    #endregion
                                }
                                #region catch (SqlException sqlExp)
                                catch (SqlException sqlExp)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                                        sqlExp.Number.ToString(), sqlExp.Message), false, "");
                                    tran.Rollback();
                                    return;
                                }
                                #endregion
                                #endregion
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #endregion

                #region update reading section
                // The rebuilt totals are passed as UpdateReading's advance and outstanding
                // amounts; it spends the advance on the new bill and on open credit sales.
                if (UpdateReading(conn, tran, remarksId, englishDate, nepaliDate, monthId, totalAdvanceAmount,
                    totalOutstandingAmount, outstandingDueDate) == true)
                {
                    // Committing here makes the reversal and the new posting permanent together;
                    // the connection is closed before the success message is shown.
                    tran.Commit();
                    conn.Close();
                    conn.Dispose();

                    MessageBoxClass.ShowInformationMessage("मिटर रिडिङ्ग अंक सम्पादन गरीएको छ ।",
                        true, "");
                }
                else
                {
                    // A false result means UpdateReading hit a SQL error and has already shown its
                    // own message and rolled back.
                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन",
                        true, "NP");
                    tran.Rollback();
                    return;
                }

                #endregion
            }
            finally
            {
                // Runs on every exit, including the early returns; disposing a transaction that
                // was never committed rolls it back, so an unexpected exception also leaves none
                // of this method's writes in place.
                if (tran != null)
                    tran.Dispose();
                conn.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Bills the entry again from the current form values, pays what it can from the advance
        /// with any discount, writes the entry row, adds the monthly recurring charges, spends
        /// leftover advance on open credit sales and resets the customer's balance record; returns
        /// false after a rollback on a SQL error.
        /// </summary>
        private bool UpdateReading(SqlConnection con, SqlTransaction tran, string remarksId,
            string englishDate, string nepaliDate, string monthId, double advanceAmount, double outstandingAmount,
            DateTime dueDate)
        {            
            int paymentStatus = 0;
            bool applyFlatRate = default(bool);
            string[] discountDetails = new string[2];
            string sqlQuery = string.Empty;
            int transStatus;
            string creditSalesId, particularId;
            double discountPercent, discount, paidAmountFromAdvance, amountToPay;
            
            // CalculateAmount must run first: besides the amount it writes TotalUnitTextField,
            // read by the discount and status checks below, and ServiceChargeHiddenField, read by
            // the recurring charge loop.
            double amount = CalculateAmount();

            // paidAmount keeps the gross amount before any discount; it is saved as the entry's
            // TotalAmount and tested for zero further down.
            double paidAmount = amount;
            
            if (advanceAmount > 0)                //  advance amount is available
            {
                #region Discount Calculations
                // The hidden field must hold text that Convert.ToBoolean accepts; the helper
                // returns the discount percent first and the flat-rate flag second.
                if (Convert.ToBoolean(this.AllowDiscountHiddenField.Value))        //  discount is allowed for this customer
                {
                    discountDetails = DataExtractionClass.GetDiscountPercentForAdvanceAmount(this.CustomerIdHiddenField.Value.ToString(), advanceAmount);
                    discountPercent = Convert.ToDouble(discountDetails[0]);
                    applyFlatRate = Convert.ToBoolean(discountDetails[1]);
                }
                else                                            //  discount is not allowed for this customer
                {
                    // With discount not allowed the percent is 0, so the discount works out to 0
                    // on every path below.
                    discountPercent = 0;
                    applyFlatRate = true;
                }

                // The advance covers the whole bill: the discount comes off the amount, the
                // discounted amount is taken from the advance, and status 2 is set because nothing
                // is left to pay.
                if (advanceAmount >= amount)        //  advance amount exceeds the amount to pay
                {
                    // Without the flat-rate flag the percent always applies; with it, the percent
                    // applies only when total units exceed EndingUnitHiddenField, otherwise the
                    // discount is 0.
                    if (applyFlatRate == false)
                    {                        
                        // The discount is rounded half away from zero: 5 percent of 333 is 16.65,
                        // which becomes 17.
                        discount = Math.Round((discountPercent * amount) / 100, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (Convert.ToInt32(this.TotalUnitTextField.Text.Trim()) > Convert.ToInt32(this.EndingUnitHiddenField.Value))
                        {
                            discount = Math.Round((discountPercent * amount) / 100, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            discount = 0;
                        }
                    }

                    // Worked example: amount 500, advance 1000 and 5 percent give a discount of
                    // 25, so 475 is paid from advance, 525 remains, and the amount left to pay is
                    // 0.
                    amount = amount - discount;
                    advanceAmount = advanceAmount - amount;
                    paidAmountFromAdvance = amount;
                    amount = 0;
                    paymentStatus = 2;
                }
                else                                //  advance amount is lower than the amount to pay
                {
                    // Here the advance is smaller than the amount, so the discount percent is
                    // applied to the advance rather than to the bill.
                    if (applyFlatRate == false)
                    {
                        discount = Math.Round((discountPercent * advanceAmount) / 100, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (Convert.ToInt32(this.TotalUnitTextField.Text.Trim()) > Convert.ToInt32(this.EndingUnitHiddenField.Value))
                        {
                            discount = Math.Round((discountPercent * advanceAmount) / 100, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            discount = 0;
                        }
                    }

                    // The discount can still make the advance enough: amount 500, advance 490 and
                    // 5 percent give 24.5, rounded to 25, and 490 exceeds 475, so 475 is paid from
                    // advance and 15 remains.
                    if (advanceAmount > (amount - discount))
                    {
                        amount = amount - discount;
                        advanceAmount = advanceAmount - amount;
                        paidAmountFromAdvance = amount;
                        amount = 0;
                        paymentStatus = 2;
                    }
                    else
                    {
                        // Otherwise the whole advance is used up: amount 500, advance 300 and 5
                        // percent give a discount of 15, leaving 185 to pay with 300 from advance,
                        // and the status stays 0.
                        amount = amount - discount - advanceAmount;
                        paidAmountFromAdvance = advanceAmount;
                        advanceAmount = 0;
                    }
                }
                #endregion
            }
            else
            {
                // With no positive advance nothing is paid from it and no discount applies; the
                // negative or zero advance is treated as 0 from here on.
                discount = 0;
                advanceAmount = 0;
                paidAmountFromAdvance = 0;
            }            

            // Discount units with zero total units mean nothing is billed, so status 4 is set;
            // this and the check below run last and override status 2.
            if (Convert.ToInt32(this.DiscountUnitTextField.Text.Trim()) > 0)                //  discount is applicable due to under maintainence of water tap
            {
                if (Convert.ToInt32(this.TotalUnitTextField.Text.Trim()) == 0)
                {
                    paymentStatus = 4;                                                    //  payment is complete due to 0 unit amount
                }
            }

            if (paidAmount == 0)
            {
                paymentStatus = 4;                                                        //  payment is complete due to 0 unit amount
            }            

            #region save changes
            #region update
            // Rewrites the entry with the new reading and amounts; AddedOutstandingAmount and Fine
            // are written as 0 and TotalAmount gets the gross amount before discount.
            sqlQuery = @"UPDATE MeterReadingEntries SET TapStatusId=@TapStatusId, CurrentUnit=@CurrentUnit, TotalAmount=@TotalAmount, 
                        PaidAmountFromAdvance=@PaidAmountFromAdvance, Discount=@Discount, AddedOutstandingAmount=@AddedOutstandingAmount, 
                        Fine=@Fine, RemarksId=@RemarksId, PaymentStatus=@PaymentStatus, 
                        EntryDate=@EntryDate, EntryByUserId=@EntryByUserId 
                    WHERE MeterReadingEntryId=@MeterReadingEntryId;";
            #endregion

            // Created outside the try block so the finally block can dispose it on every exit.
            SqlCommand cmd = new SqlCommand(sqlQuery, con, tran);
            try
            {
                #region SqlCommand cmd
                cmd.Parameters.AddWithValue("@TapStatusId", this.TapStatusComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@CurrentUnit", this.CurrentUnitField.Text.Trim());
                cmd.Parameters.AddWithValue("@TotalAmount", paidAmount);
                cmd.Parameters.AddWithValue("@PaidAmountFromAdvance", paidAmountFromAdvance);
                cmd.Parameters.AddWithValue("@Discount", discount);
                cmd.Parameters.AddWithValue("@AddedOutstandingAmount", 0);
                cmd.Parameters.AddWithValue("@Fine", 0);
                cmd.Parameters.AddWithValue("@RemarksId", remarksId);
                cmd.Parameters.AddWithValue("@PaymentStatus", paymentStatus);
                cmd.Parameters.AddWithValue("@EntryDate", System.DateTime.Now);
                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                cmd.Parameters.AddWithValue("@MeterReadingEntryId", this.SelectedId.Value.ToString());
                #endregion

                cmd.ExecuteNonQuery();


                #region update
                // Every active monthly recurring tariff produces one new credit sales row for this
                // entry, cheapest first.
                sqlQuery = @"SELECT OtherTariffSettingId, Rate FROM OtherTariffSettings 
                                        WHERE IsMonthlyRecurring = 1 AND IsActive = 1
                                    ORDER BY Rate;";
                #endregion

                #region SqlCommand cmdAddCreditSales
                using (SqlCommand cmdAddCreditSales = new SqlCommand(sqlQuery, con, tran))
                {
                    #region Creating DataTable
                    using (SqlDataAdapter daOtherTariffs = new SqlDataAdapter(cmdAddCreditSales))
                    {
                        using (DataTable dtOtherTariffs = new DataTable())
                        {
                            daOtherTariffs.Fill(dtOtherTariffs);

                            if (dtOtherTariffs.Rows.Count > 0)
                            {
                                for (int count = 0; count < dtOtherTariffs.Rows.Count; count++)
                                {
                                    particularId = Convert.ToString(dtOtherTariffs.Rows[count]["OtherTariffSettingId"]);

                                    // A service charge computed by CalculateAmount, if non-empty
                                    // and not "0", replaces each tariff's rate, so every recurring
                                    // row gets that same amount; otherwise each row uses its own
                                    // rate.
                                    if (this.ServiceChargeHiddenField.Value.ToString() == "" ||
                                        this.ServiceChargeHiddenField.Value.ToString() == "0")
                                    {
                                        amountToPay = Convert.ToDouble(dtOtherTariffs.Rows[count]["Rate"]);
                                    }
                                    else
                                    {
                                        amountToPay = Convert.ToDouble(this.ServiceChargeHiddenField.Value);
                                    }

                                    // Splits each charge between the advance and what is still
                                    // owed: advance 30 against 50 pays 30 and leaves 20 at status
                                    // 0; advance 50 against 50 pays it all at status 1; with no
                                    // advance left, nothing is paid and status is 0.
                                    if (advanceAmount > amountToPay)        //  advance amount exceeds the amount to pay
                                    {
                                        paidAmountFromAdvance = amountToPay;
                                        advanceAmount = advanceAmount - amountToPay;
                                        amountToPay = 0;
                                        transStatus = 1;
                                    }
                                    else if (advanceAmount < amountToPay)
                                    {
                                        paidAmountFromAdvance = advanceAmount;
                                        amountToPay = amountToPay - advanceAmount;
                                        advanceAmount = 0;
                                        transStatus = 0;
                                    }
                                    else
                                    {
                                        paidAmountFromAdvance = amountToPay;
                                        amountToPay = 0;
                                        advanceAmount = 0;
                                        transStatus = 1;
                                    }
                                                                        
                                    #region insert credit sales section
                                    #region query
                                    sqlQuery = @"INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, FiscalYearId, 
                                                    CustomerId, ParticularsId, Amount, EntryByUserId, Status, MonthSN, 
                                                    PaidAmountFromAdvance, MeterReadingEntryId, MonthId)
                                                SELECT @CreditSalesDateAD, @CreditSalesDateBS, @FiscalYearId, 
                                                    @CustomerId, @ParticularsId, @Amount, @EntryByUserId, @Status, @MonthSN, 
                                                    @PaidAmountFromAdvance, @MeterReadingEntryId, @MonthId;";
                                    #endregion

                                    #region SqlCommand cmdAdd
                                    using (SqlCommand cmdAdd = new SqlCommand(sqlQuery, con, tran))
                                    {
                                        #region Assigning parameter
                                        // englishDate is parsed with Convert.ToDateTime under the
                                        // current culture, so its text must suit that culture.
                                        cmdAdd.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(englishDate));
                                        cmdAdd.Parameters.AddWithValue("@CreditSalesDateBS", nepaliDate);
                                        cmdAdd.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearIdHiddenField.Value.ToString());
                                        cmdAdd.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                                        cmdAdd.Parameters.AddWithValue("@ParticularsId", particularId);
                                        cmdAdd.Parameters.AddWithValue("@Amount", amountToPay);
                                        cmdAdd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                        cmdAdd.Parameters.AddWithValue("@Status", transStatus);
                                        cmdAdd.Parameters.AddWithValue("@MonthSN", this.NepaliDateBSMonth.Text.Trim());
                                        cmdAdd.Parameters.AddWithValue("@PaidAmountFromAdvance", paidAmountFromAdvance);
                                        cmdAdd.Parameters.AddWithValue("@MeterReadingEntryId", this.SelectedId.Value.ToString());
                                        cmdAdd.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text));
                                        #endregion

                                        #region ExecuteNonQuery();
                                        try
                                        {
                                            cmdAdd.ExecuteNonQuery();
                                        }
                                        #region catch (SqlException sqlExp)
                                        catch (SqlException sqlExp)
                                        {
                                            // A failure inserting any recurring row rolls back
                                            // everything in the transaction, including
                                            // ReverseData's work, and returns false to it.
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                                                sqlExp.Number.ToString(), sqlExp.Message), false, "");
                                            tran.Rollback();
                                            return false;
                                        }
                                        #endregion
                                        #endregion
                                    }
                                    #endregion
                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion

                    // Leftover advance goes to the customer's open credit sales, smallest first;
                    // since the same transaction is used, this includes the rows just inserted and
                    // rows ReverseData reopened.
                    if (advanceAmount > 0)
                    {
                        #region update credit sales section

                        #region query
                        sqlQuery = @"SELECT CreditSalesId, Amount FROM CreditSales
                                        WHERE CustomerId=@CustomerId AND Status = 0
                                        ORDER BY Amount;";
                        #endregion

                        #region SqlCommand cmdReadMonthlyDue
                        using (SqlCommand cmdReadMonthlyDue = new SqlCommand(sqlQuery, con, tran))
                        {
                            cmdReadMonthlyDue.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());

                            #region Creating DataTable
                            using (SqlDataAdapter daCreditSales = new SqlDataAdapter(cmdReadMonthlyDue))
                            {
                                using (DataTable dtCreditSales = new DataTable())
                                {
                                    daCreditSales.Fill(dtCreditSales);

                                    // The loop visits every open row in amount order and uses the
                                    // same three-way split as the recurring charges, reducing the
                                    // advance as it goes.
                                    for (int count = 0; count < dtCreditSales.Rows.Count; count++)
                                    {
                                        creditSalesId = Convert.ToString(dtCreditSales.Rows[count]["CreditSalesId"]);
                                        amountToPay = Convert.ToDouble(dtCreditSales.Rows[count]["Amount"]);

                                        if (advanceAmount > amountToPay)        //  advance amount exceeds the amount to pay
                                        {
                                            paidAmountFromAdvance = amountToPay;
                                            advanceAmount = advanceAmount - amountToPay;
                                            amountToPay = 0;
                                            transStatus = 1;
                                        }
                                        else if (advanceAmount < amountToPay)
                                        {
                                            paidAmountFromAdvance = advanceAmount;
                                            amountToPay = amountToPay - advanceAmount;
                                            advanceAmount = 0;
                                            transStatus = 0;
                                        }
                                        else
                                        {
                                            paidAmountFromAdvance = amountToPay;
                                            amountToPay = 0;
                                            advanceAmount = 0;
                                            transStatus = 1;
                                        }

                                        #region query
                                        sqlQuery = @"UPDATE CreditSales SET Amount=@Amount, 
                                                    PaidAmountFromAdvance=@PaidAmountFromAdvance, Status=@Status,
                                                    EntryDate=@EntryDate, EntryByUserId=@EntryByUserId       
                                                            WHERE CreditSalesId=@CreditSalesId;";
                                        #endregion

                                        #region SqlCommand cmdUpdateCreditSales
                                        using (SqlCommand cmdUpdateCreditSales = new SqlCommand(sqlQuery, con, tran))
                                        {
                                            #region Assigning parameter
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@Amount", amountToPay);
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@PaidAmountFromAdvance", paidAmountFromAdvance);
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@Status", transStatus);
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@EntryDate", System.DateTime.Now);
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                            cmdUpdateCreditSales.Parameters.AddWithValue("@CreditSalesId", creditSalesId);
                                            #endregion

                                            #region ExecuteNonQuery();
                                            try
                                            {
                                                cmdUpdateCreditSales.ExecuteNonQuery();
                                            }
                                            #region catch (SqlException sqlExp)
                                            catch (SqlException sqlExp)
                                            {
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                                                    sqlExp.Number.ToString(), sqlExp.Message), false, "");
                                                tran.Rollback();
                                                return false;
                                            }
                                            #endregion
                                            #endregion
                                        }
                                        #endregion
                                    }
                                }
                            }
                            #endregion
                        }
                        #endregion

                        #endregion
                    }

                    #region update customer ledger
                    // The outstanding amount here is the total passed in by ReverseData and is not
                    // changed in this method; when it or the remaining advance is positive, the
                    // customer's balances are zeroed, the COAR rows are marked cleared, and a new
                    // COAR row carries both values, dated like the customer's latest COAR row.
                    if (advanceAmount > 0 || outstandingAmount > 0)
                    {
                        sqlQuery = @"UPDATE CustomersInfo SET AdvanceAmount=0, OutstandingAmount=0 WHERE CustomerId=@CustomerId;
                                        UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;
                                        INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, EntryDate) 
                                            SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, 
                                                (SELECT MAX(EntryDate) FROM COAR WHERE CustomerId=@CustomerId);";
                    }
                    else
                    {
                        // With no remaining advance and nothing outstanding only the advance is
                        // zeroed and the COAR rows are marked cleared; no new COAR row is added.
                        sqlQuery = @"UPDATE CustomersInfo SET AdvanceAmount=0 WHERE CustomerId=@CustomerId;
                                        UPDATE COAR SET IsClear=1 WHERE CustomerId=@CustomerId;";
                    }
                    #endregion

                    #region SqlCommand cmdUpdateCoar
                    using (SqlCommand cmdUpdateCoar = new SqlCommand(sqlQuery, con, tran))
                    {
                        // The same parameters are added for both batches; the shorter batch uses
                        // only @CustomerId.
                        cmdUpdateCoar.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearIdHiddenField.Value.ToString());
                        cmdUpdateCoar.Parameters.AddWithValue("@CustomerId", this.CustomerIdHiddenField.Value.ToString());
                        cmdUpdateCoar.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        cmdUpdateCoar.Parameters.AddWithValue("@OutstandingAmount", outstandingAmount);
                        cmdUpdateCoar.Parameters.AddWithValue("@AdvanceAmount", advanceAmount);

                        try
                        {
                            cmdUpdateCoar.ExecuteNonQuery();
                        }
                        #region catch (SqlException sqlExp)
                        catch (SqlException sqlExp)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                                sqlExp.Number.ToString(), sqlExp.Message), false, "");
                            tran.Rollback();
                            return false;
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion

                // Success only means every statement ran; ReverseData commits the transaction.
                return true;
            }
            #region catch (SqlException sqlExp)
            catch (SqlException sqlExp)
            {
                // Catches SQL errors from the entry update and from the table reads; it rolls back
                // and resets the reading, tap status and new-meter box so the user must enter them
                // again.
                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}",
                    sqlExp.Number.ToString(), sqlExp.Message), false, "CurrentUnitField");

                tran.Rollback();

                this.CurrentUnitField.Disabled = false;
                this.CurrentUnitField.Clear();
                this.TapStatusComboBox.SelectedIndex = 0;
                this.NewMeterCheckbox.Checked = false;

                return false;
            }
            #endregion
            finally
            {
                // Disposes the entry update command on every path, including the early returns
                // inside the try block.
                if (cmd != null)
                    cmd.Dispose();
            }
            #endregion
        }

        #region Data Loading Methods

        /// <summary>
        /// Copies one entry row into the form; the hidden fields it fills are what CalculateAmount,
        /// UpdateReading and ReverseData read on later requests.
        /// </summary>
        protected void LoadDetails()
        {
            // Convert.ToInt32 turns a missing selectedId into 0 and throws FormatException for
            // non-numeric text.
            this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);

            if (this.SelectedId.Value == null)
            {
                return;
            }

            string date;
            string[] splittedDate = new string[3];

            #region query
            string query = "SELECT * FROM MeterReadingEntryView WHERE MeterReadingEntryId=@MeterReadingEntryId;";
            #endregion

            #region SqlCommand
            SqlCommand cmdToExecute = new SqlCommand(query);

            cmdToExecute.Parameters.AddWithValue("@MeterReadingEntryId",
                Convert.ToString(this.SelectedId.Value));
            #endregion

            #region DataTable dt
            // Only the first row is used; when no row matches, every field keeps its default.
            using (DataTable dt = DatabaseOperationClass.GetDataTable(cmdToExecute))
            {
                if (dt.Rows.Count > 0)
                {
                    date = Convert.ToString(dt.Rows[0]["MeterReadingDateBS"]);     //  NepaliDate
                    // Assigning the selected item's value sets the combo boxes to the stored
                    // remark and tap status ids.
                    this.RemarksComboBox.SelectedItem.Value = Convert.ToString(dt.Rows[0]["RemarksId"]);
                    this.TapStatusComboBox.SelectedItem.Value = Convert.ToString(dt.Rows[0]["TapStatusId"]);

                    this.CustomerIdHiddenField.Value = Convert.ToString(dt.Rows[0]["CustomerId"]);
                    this.CustomerCodeTextField.Text = Convert.ToString(dt.Rows[0]["CustomerCode"]);
                    this.CustomerNameTextField.Text = Convert.ToString(dt.Rows[0]["CustomerName"]);
                    this.CustomerAddressTextField.Text = Convert.ToString(dt.Rows[0]["Address"]);

                    this.TapTypeIdHiddenField.Value = Convert.ToString(dt.Rows[0]["TapTypeId"]);
                    this.PipeSizeIdHiddenField.Value = Convert.ToString(dt.Rows[0]["PipeSizeId"]);

                    this.DiscountUnitTextField.Text = Convert.ToString(dt.Rows[0]["DiscountUnit"]);
                    this.PreviousUnitTextField.Text = Convert.ToString(dt.Rows[0]["PreviousUnit"]);
                    this.CurrentUnitField.Text = Convert.ToString(dt.Rows[0]["CurrentUnit"]);

                    this.DiscountHiddenField.Value = Convert.ToString(dt.Rows[0]["Discount"]);
                    this.FineHiddenField.Value = Convert.ToString(dt.Rows[0]["Fine"]);
                    this.TotalAmountTextField.Value = Convert.ToString(dt.Rows[0]["TotalAmount"]);

                    // These flags are stored as text and later parsed by Convert.ToBoolean, so
                    // they must hold text it accepts.
                    this.IsDiscountFromMinUnitHiddenField.Value = Convert.ToString(dt.Rows[0]["IsDiscountFromMinUnit"]);                    
                    this.TariffCalculationMethodHiddenField.Value = Convert.ToString(dt.Rows[0]["TariffCalculationMethodId"]);

                    this.AllowDiscountHiddenField.Value = Convert.ToString(dt.Rows[0]["AllowDiscount"]);
                    this.AllowFineHiddenField.Value = Convert.ToString(dt.Rows[0]["AllowFine"]);

                    this.FiscalYearIdHiddenField.Value = Convert.ToString(dt.Rows[0]["FiscalYearId"]);                    
                    // The ending unit depends on tap type and pipe size, so it is read only after
                    // those hidden fields are set; UpdateReading compares total units with it to
                    // decide whether a flat-rate discount applies.
                    this.EndingUnitHiddenField.Value = DataExtractionClass.GetEndingUnit(0, Convert.ToString(this.TapTypeIdHiddenField.Value), 
                        Convert.ToString(this.PipeSizeIdHiddenField.Value));

                    // The stored Nepali date is split on '/' into at most three parts, year first,
                    // then month, then day; text with fewer than two slashes makes the indexing
                    // below throw.
                    splittedDate = date.Split(new char[] { '/' }, 3);
                    this.NepaliDateBSYear.Text = splittedDate[0];
                    this.NepaliDateBSMonth.Text = splittedDate[1];
                    this.NepaliDateBSDate.Text = splittedDate[2];
                }
            }
            #endregion
        }

        #endregion

        #region UI Methods
        /// <summary>
        /// Sets the previous unit and remark to suit a first reading for the customer, or puts them
        /// back when the box is cleared.
        /// </summary>
        private void CheckForNewEntry()
        {
            if (this.NewEntryCheckBox.Checked)
            {
                // A first reading is allowed only once per customer; if none has been made, the
                // previous unit becomes the customer's starting unit and the remark is fixed at
                // index 2.
                if (!DataExtractionClass.IsNewEntryDone(this.CustomerIdHiddenField.Value.ToString()))
                {
                    this.PreviousUnitTextField.Text = DataExtractionClass.GetStartingUnit(this.CustomerCodeTextField.Text.Trim());

                    this.RemarksComboBox.SelectedIndex = 2;
                    this.RemarksComboBox.Disabled = true;
                }
                else
                {
                    // If a first reading already exists, the box is unchecked again, the previous
                    // unit is set to "0" and the remark is unlocked at index 0.
                    MessageBoxClass.ShowNewMeterReadingEntryNotAvailableMessage();
                    this.NewEntryCheckBox.Checked = false;

                    this.PreviousUnitTextField.Text = "0";

                    this.RemarksComboBox.SelectedIndex = 0;
                    this.RemarksComboBox.Disabled = false;
                }
            }
            else
            {
                // Unchecking restores the previous unit from the customer's meter unit and unlocks
                // the remark at index 0.
                this.PreviousUnitTextField.Text = DataExtractionClass.GetMeterUnit(this.CustomerIdHiddenField.Value.ToString());

                this.RemarksComboBox.SelectedIndex = 0;
                this.RemarksComboBox.Disabled = false;
            }
        }
        
        /// <summary>
        /// Writes the calculated amount into the amount field; it does nothing when the reading is
        /// blank or the status is "4", where the amount is typed by the user.
        /// </summary>
        private void CurrentUnitBlurEvent()
        {
            if (this.CurrentUnitField.Text.Trim() == "")
            {
                return;
            }

            if (this.TapStatusComboBox.SelectedItem.Value == "4")       //  when tap status is "Running"
            {
                return;
            }

            double outstandingAmount = CalculateAmount();

            // The rounded amount is shown with the "00.00" format, so 246 shows as "246.00".
            this.TotalAmountTextField.Text = outstandingAmount.ToString("00.00");
        }
        
        /// <summary>
        /// Works out the amount for the entry from the form fields, writing the billed units to
        /// TotalUnitTextField and the service charge to ServiceChargeHiddenField as side effects;
        /// blank unit fields count as 0.
        /// </summary>
        private double CalculateAmount()
        {                        
            bool applyOldRate;
            double amount;
            int startingUnit, currentUnit, minUnit, discountUnit, totalUnit, activeUnit, endingMinUnit, oldMeterUnit;

            if (this.ApplyOldRateCheckBox.Checked)
            {
                applyOldRate = true;
            }
            else
            {
                applyOldRate = false;
            }

            if (this.PreviousUnitTextField.Text.Trim() != "")
            {
                startingUnit = Convert.ToInt32(this.PreviousUnitTextField.Text);
            }
            else
            {
                startingUnit = 0;
            }

            if (this.DiscountUnitTextField.Text.Trim() != "")
            {
                discountUnit = Convert.ToInt32(this.DiscountUnitTextField.Text);
            }
            else
            {
                discountUnit = 0;
            }

            if (this.CurrentUnitField.Text.Trim() != "")
            {
                currentUnit = Convert.ToInt32(this.CurrentUnitField.Text);
            }
            else
            {
                currentUnit = 0;
            }

            // Only for a replaced meter, the old meter's unused units are carried into the bill:
            // old meter unit 150, minimum unit 100 and discount 10 give endingMinUnit 40;
            // otherwise it is 0.
            if (NewMeterCheckbox.Checked)
            {                
                // The minimum unit is the starting unit only when a first reading is being made
                // and none exists yet; in every other case it is the customer's meter unit.
                if (NewEntryCheckBox.Checked)
                {
                    if (!DataExtractionClass.IsNewEntryDone(this.CustomerIdHiddenField.Value.ToString()))
                    {
                        minUnit = Convert.ToInt32(DataExtractionClass.GetStartingUnit(this.CustomerCodeTextField.Text.Trim()));
                    }
                    else
                    {
                        minUnit = Convert.ToInt32(DataExtractionClass.GetMeterUnit(this.CustomerIdHiddenField.Value.ToString()));
                    }
                }
                else
                {
                    minUnit = Convert.ToInt32(DataExtractionClass.GetMeterUnit(this.CustomerIdHiddenField.Value.ToString()));
                }

                if (OldMeterUnit.Text == "")
                {
                    oldMeterUnit = 0;
                }
                else
                {
                    oldMeterUnit = Convert.ToInt32(OldMeterUnit.Text);
                }

                endingMinUnit = oldMeterUnit - minUnit - discountUnit;
            }
            else
            {
                endingMinUnit = 0;
            }

            // A reading below the previous one shows a warning, sets total units to "0" and
            // returns 0, so no service charge is stored on this path.
            if (currentUnit < startingUnit)
            {
                MessageBoxClass.ShowWarningMessage("हालको रिडिङ्ग अंक साविक यूनिट भन्दा बढी हुनुपर्दछ ।",
                    false, "CurrentUnitField");
                TotalUnitTextField.Clear();
                TotalAmountTextField.Clear();

                TotalUnitTextField.Text = "0";
                return 0;

            }
            else
            {
                // The shown total subtracts discount units and is floored at 0: current 120,
                // previous 100 and discount 5 show 15; UpdateReading reads this shown value.
                totalUnit = currentUnit - startingUnit - discountUnit;
                if (totalUnit < 0)
                {
                    totalUnit = 0;
                }

                TotalUnitTextField.Text = Convert.ToString(totalUnit);
            }

            // For status "4" the amount is taken from the amount field, which must hold numeric
            // text, and the shown total units are used for the service charge.
            if (this.TapStatusComboBox.SelectedItem.Value == "4")                           //  it means current tap entry details
            {
                amount = Convert.ToDouble(this.TotalAmountTextField.Text.Trim());
            }
            else
            {
                // In minimum-unit mode the discount units are not subtracted from the billed units
                // but passed to methods "1" and "2": readings 120 and 100 with discount 5 bill 20
                // units plus endingMinUnit.
                if (Convert.ToBoolean(this.IsDiscountFromMinUnitHiddenField.Value))         //  discount from minimum unit
                {
                    totalUnit = currentUnit - startingUnit + endingMinUnit;
                    if (totalUnit < 0)
                    {
                        totalUnit = 0;
                    }

                    // The tariff method id selects the charge formula; any value other than "1",
                    // "2" or "3" falls through to the last method.
                    if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "1")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeAddMethodForMinUnitDiscount(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, discountUnit, applyOldRate);
                    }
                    else if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "2")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethodForMinUnitDiscount(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, discountUnit, applyOldRate);
                    }
                    else if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "3")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod2(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                    else
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeZallevia2Method(this.TapTypeIdHiddenField.Value.ToString(), 
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                }
                else                    //  normal Discount process
                {
                    // The normal mode subtracts discount units before the tariff and adds
                    // endingMinUnit, floored at 0: readings 120 and 100 with discount 5 bill 15
                    // units.
                    totalUnit = currentUnit - startingUnit - discountUnit + endingMinUnit;
                    if (totalUnit < 0)
                    {
                        totalUnit = 0;
                    }

                    if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "1")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeAddMethod(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                    else if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "2")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod(this.TapTypeIdHiddenField.Value.ToString(),
                        this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                    else if (Convert.ToString(this.TariffCalculationMethodHiddenField.Value) == "3")
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeMultiplicationMethod2(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                    else
                    {
                        amount = DataExtractionClass.CalculateWaterUsageChargeZallevia2Method(this.TapTypeIdHiddenField.Value.ToString(),
                            this.PipeSizeIdHiddenField.Value.ToString(), totalUnit, applyOldRate);
                    }
                }
            }

            // Discount units with no billed units make the amount 0, whatever the tariff returned.
            if (discountUnit > 0)
            {
                if (totalUnit == 0)
                {
                    amount = 0;
                }
            }

            #region service charge calculation
            // Statuses "2", "3" and "8" get a service charge of 0; every other status looks it up
            // from the billed units, tap type and pipe size.
            if (this.TapStatusComboBox.SelectedItem.Value == "2")    // Temporary Downs
            {
                activeUnit = 0;
            }
            else if (this.TapStatusComboBox.SelectedItem.Value == "3")    // Permanent Downs
            {
                activeUnit = 0;
            }
            else if (this.TapStatusComboBox.SelectedItem.Value == "8")    // Untouched
            {
                activeUnit = 0;
            }
            else
            {
                activeUnit = DataExtractionClass.GetServiceCharge(totalUnit, this.TapTypeIdHiddenField.Value.ToString(), this.PipeSizeIdHiddenField.Value.ToString());
            }

            // The hidden field carries the service charge to UpdateReading, where "0" means each
            // recurring tariff uses its own rate; the charge is not added to the amount returned
            // here.
            this.ServiceChargeHiddenField.Value = activeUnit.ToString();
            #endregion

            // Rounded half away from zero to a whole amount: 245.5 becomes 246 and 245.49 becomes
            // 245.
            return Math.Round(amount, MidpointRounding.AwayFromZero);
        }
        #endregion
        #endregion
    }
}
