/*
 * Runs a web page for entering credit sales against a customer and removing them. Leaving the
 * customer code field looks up the customer and loads that customer's open credit items into a
 * grid with a running total. Choosing a particular fills in its tariff amount and whether the
 * amount may be edited. Saving inserts one CreditSales row per unit of quantity. Removing an item
 * deletes its row in a transaction and returns any amount that was paid from advance to the COAR
 * table as a new advance entry. The hidden fields carry the customer, fiscal year, user and
 * installment flag between these calls.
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
using Ext.Net;

using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.Billing
{
    /// <summary>
    /// Each handler reads and writes the controls declared below, so the order of client events
    /// matters: the customer must be resolved before saving or listing.
    /// </summary>
    public class CreditSalesEntry : IxtaBex.ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// These fields mirror the server controls declared in the page markup and are bound to
        /// them by name.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource CreditSalesSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource OtherTariffSettingsSqlDataSource;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        /// <summary>
        /// Hidden fields keep values on the client between direct events; CustomerIdHiddenField is
        /// set only by the customer-code blur handler, and IsInstallmentwiseHiddenField only by the
        /// particulars selection.
        /// </summary>
        protected Ext.Net.Hidden CustomerIdHiddenField;
        protected Ext.Net.Hidden FiscalYearIdHiddenField;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.Hidden IsInstallmentwiseHiddenField;
        protected Ext.Net.CompositeField NepaliDateCompositeField;
        protected Ext.Net.NumberField NepaliDateBSYear;
        protected Ext.Net.ToolTip ToolTip3;
        protected Ext.Net.Label Label21;
        protected Ext.Net.NumberField NepaliDateBSMonth;
        protected Ext.Net.ToolTip ToolTip4;
        protected Ext.Net.Label Label3;
        protected Ext.Net.NumberField NepaliDateBSDate;
        protected Ext.Net.ToolTip ToolTip7;
        protected Ext.Net.CompositeField CustomerInfoCF;
        protected Ext.Net.TextField CustomerCodeTextField;
        protected Ext.Net.ToolTip ToolTip5;
        protected Ext.Net.TextField CustomerNameTextField;
        protected Ext.Net.ToolTip ToolTip2;
        protected Ext.Net.TextField CustomerAddressTextField;
        protected Ext.Net.ToolTip ToolTip6;
        protected Ext.Net.CompositeField CF1;
        protected Ext.Net.ComboBox ParticularsComboBox;
        protected Ext.Net.Store OtherTariffSettingsStore;
        protected Ext.Net.NumberField QuantityField;
        protected Ext.Net.NumberField AmountTextField;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.ToolTip ToolTip1;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Store CreditSalesStore;
        protected Ext.Net.TextField TotalAmount;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.KeyMap KeyMapId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are filled only on the first request, so later direct events keep whatever
            // date and ids the user has since changed.
            if (!IsPostBack)
            {
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                DateTime serverDate = DataExtractionClass.GetServerDate();
                // The Nepali date fields start at today's server date, converted from the
                // Gregorian date with its time part dropped.
                LoadCurrentNepaliDate(serverDate.Date);

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Has no event arguments because it is called through the Save direct method; the checks
        /// run in order and only the first failing one shows a warning.
        /// </summary>
        protected void SaveButton_Click()
        {
            int count;
            string insertQuery;
            string formattedDate, englishBillDate;

            if (CustomerCodeTextField.Text.Trim() == "")
            {
                // show warning message
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else if (ParticularsComboBox.SelectedItem.Text == "")
            {
                // show warning message
                MessageBoxClass.ShowParticularsEmptyMessage();
            }
            else if (AmountTextField.Text.Trim() == "")
            {
                // show warning message
                MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस्!", false, "RatePerUnitField");
            }
            else
            {
                // An empty result is how the converter reports a Nepali date that does not exist,
                // so the save stops before any row is written.
                englishBillDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                if(englishBillDate == "")
                {
                    // show warning message
                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                    return;
                }                

                // The BS date is stored as this formatted text alongside the converted AD date.
                formattedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
                
                // A blank or "0" quantity both mean one item; any other text is parsed, and text
                // that is not a whole number makes Convert.ToInt32 throw.
                if (QuantityField.Text.Trim() == "")
                {
                    count = 1;
                }
                else if (QuantityField.Text.Trim() == "0")
                {
                    count = 1;
                }
                else
                {
                    count = Convert.ToInt32(QuantityField.Text.Trim());
                }

                // Quantities up to 100 pass; 101 or more is refused with a warning that focuses
                // the quantity field.
                if (count > 100)
                {
                    // show warning message
                    MessageBoxClass.ShowWarningMessage("कृपया सामाग्रीको परिमाण १०० भन्दा कम हाल्नुहोस् ।", false, "QuantityField");
                    return;
                }

                // Each unit becomes its own row with the same amount, so a quantity of 3 at 50.00
                // writes three rows of 50.00 rather than one of 150.00.
                for (int i = 0; i < count; i++)
                {
                    insertQuery = "INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, MonthId, MonthSN, FiscalYearId, CustomerId, " +
                                        "ParticularsId, Amount, EntryByUserId, IsInstallmentwise) " +
                                    "SELECT @CreditSalesDateAD, @CreditSalesDateBS, @MonthId, @MonthSN, @FiscalYearId, @CustomerId, " +
                                        "@ParticularsId, @Amount, @EntryByUserId, @IsInstallmentwise;";
                    // The command is built without a connection and handed to
                    // DatabaseOperationClass for execution.
                    using (SqlCommand insertCommand = new SqlCommand(insertQuery))
                    {
                        // The AD date text returned by the converter is parsed here with the
                        // server's culture settings.
                        insertCommand.Parameters.AddWithValue("@CreditSalesDateAD", Convert.ToDateTime(englishBillDate));
                        insertCommand.Parameters.AddWithValue("@CreditSalesDateBS", formattedDate);
                        insertCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);

                        // MonthId is looked up from the BS month number, while MonthSN stores that
                        // number as typed.
                        insertCommand.Parameters.AddWithValue("@MonthId", DataExtractionClass.GetNepaliMonthId(NepaliDateBSMonth.Text.Trim()));
                        insertCommand.Parameters.AddWithValue("@MonthSN", NepaliDateBSMonth.Text.Trim());

                        insertCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                        insertCommand.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);

                        insertCommand.Parameters.AddWithValue("@Amount", AmountTextField.Text.Trim());
                        insertCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        // The installment flag comes from the last particulars selection, not from
                        // the combo box at save time.
                        insertCommand.Parameters.AddWithValue("@IsInstallmentwise", IsInstallmentwiseHiddenField.Value.ToString());

                        try
                        {
                            DatabaseOperationClass.ExecuteNonQuery(insertCommand);
                        }
                        catch (SqlException ex)
                        {
                            // The first failing insert shows the SQL error number and message and
                            // ends the loop, so rows already inserted in earlier iterations
                            // remain.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                            return;
                        }
                    }
                }

                MessageBoxClass.ShowInformationMessage("उधारो सामाग्री थपीएको छ ।", false, "");

                // After a successful save the customer and particulars stay selected, and only
                // amount and quantity are cleared for the next entry.
                ParticularsComboBox.Focus();
                AmountTextField.Clear();
                QuantityField.Clear();

                // Reloading refreshes the grid and the total so the new rows appear.
                LoadCreditSalesItems(CustomerIdHiddenField.Value.ToString());
            }
        }

        /// <summary>
        /// Called from client script with the id of the selected grid row.
        /// </summary>
        [DirectMethod]
        public void RemoveCreditSales(string selectedId)
        {
            string query, customerId;
            double advanceAmount;

            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            int currentFiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                //open connection and transaction
                con.Open();
                // The delete and the optional advance insert share this transaction, so both take
                // effect together or neither does.
                SqlTransaction transaction = con.BeginTransaction();

                try
                {
                    #region get all records

                    // The row is read before deleting because its customer and
                    // PaidAmountFromAdvance are needed after it is gone.
                    query = "SELECT * FROM CreditSales WHERE CreditSalesId=@CreditSalesId;";

                    using (SqlCommand cmd = new SqlCommand(query, con, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CreditSalesId", selectedId);

                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dt = new DataTable())
                            {
                                da.Fill(dt);

                                if (dt.Rows.Count > 0)
                                {
                                    customerId = Convert.ToString(dt.Rows[0]["CustomerId"]);
                                    advanceAmount = Convert.ToDouble(dt.Rows[0]["PaidAmountFromAdvance"]);
                                }
                                else
                                {
                                    // error message
                                    MessageBoxClass.ShowWarningMessage("उधारो सामाग्रीको विवरण भेटिएन ।", false, "");
                                    // Nothing has been changed yet, so returning here without a
                                    // commit leaves the database as it was.
                                    return;
                                }
                            }
                        }
                    }

                    #endregion

                    #region delete records

                    query = "DELETE FROM CreditSales WHERE CreditSalesId=@CreditSalesId;";

                    using (SqlCommand cmd = new SqlCommand(query, con, transaction))
                    {
                        cmd.Parameters.AddWithValue("@CreditSalesId", selectedId);

                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                            // Rolling back here undoes nothing but ends the transaction cleanly
                            // before returning.
                            transaction.Rollback();
                            return;
                        }
                    }

                    #endregion

                    // Only items that consumed advance money get it back; for example a row with
                    // PaidAmountFromAdvance 150 produces a COAR row with AdvanceAmount 150 and
                    // OutstandingAmount 0, while 0 skips the insert.
                    if (advanceAmount > 0)
                    {
                        #region save advance

                        query = "INSERT INTO COAR(FiscalYearId, CustomerId, EntryByUserId, OutstandingAmount, AdvanceAmount, IsClear, ReceiptNumber, IsOpening) " +
                                    "SELECT @FiscalYearId, @CustomerId, @EntryByUserId, @OutstandingAmount, @AdvanceAmount, @IsClear, @ReceiptNumber, @IsOpening;";

                        using (SqlCommand cmd = new SqlCommand(query, con, transaction))
                        {
                            // The returned advance is filed under the current fiscal year, which
                            // was read before the transaction began.
                            cmd.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                            cmd.Parameters.AddWithValue("@CustomerId", customerId);
                            // EntryByUserId is written as the constant 1 here rather than the
                            // session user.
                            cmd.Parameters.AddWithValue("@EntryByUserId", 1);
                            cmd.Parameters.AddWithValue("@OutstandingAmount", 0);
                            cmd.Parameters.AddWithValue("@AdvanceAmount", advanceAmount);
                            cmd.Parameters.AddWithValue("@IsClear", 0);
                            cmd.Parameters.AddWithValue("@ReceiptNumber", 0);
                            cmd.Parameters.AddWithValue("@IsOpening", 0);

                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch (SqlException ex)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                                // Rolling back here also undoes the delete above, so the item
                                // stays in place.
                                transaction.Rollback();
                                return;
                            }
                        }

                        #endregion
                    }

                    // The commit happens only after the delete and, when needed, the advance
                    // insert have both succeeded.
                    transaction.Commit();

                    con.Close();
                    con.Dispose();

                    // db operation success message
                    MessageBoxClass.ShowInformationMessage("सामाग्रीको विवरण उधारोबाट हटाईएको छ ।", false, "");

                    // Reloading uses the customer currently on the form, which is the one whose
                    // grid row was removed.
                    LoadCreditSalesItems(CustomerIdHiddenField.Value.ToString());
                }
                finally
                {
                    // Runs on every path, including the early returns and any exception that is
                    // not caught above.
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Resolves the typed customer code and then always reloads the grid, so the list matches
        /// whatever customer the form now holds.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                // IsCustomerAvailable also writes the customer name into the form as a side
                // effect.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());

                    // check if any notes for this customer
                    string notes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());
                    // Stored notes for the customer, if any, are shown as an information message
                    // as soon as the customer is chosen.
                    if (notes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notes, false, "");
                    }
                }
                else
                {
                    // An unknown code clears the code, id and address fields, so a later save
                    // fails the empty code check.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                }
            }
            else
            {
                // An empty code clears the id, name and address so no stale customer stays
                // selected.
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
            }
            
            LoadCreditSalesItems(CustomerIdHiddenField.Value.ToString());
        }

        protected void ParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            bool isEditable;

            // Picking a particular loads its tariff amount, editability and installment flag in
            // separate lookups keyed by the selected value.
            double amount = DataExtractionClass.GetOtherTariffAmount(ParticularsComboBox.SelectedItem.Value.ToString());
            // Amounts are rounded to whole units with halves going up, so 152.5 becomes 153 and
            // 7.4 becomes 7.
            amount = Math.Round(amount, MidpointRounding.AwayFromZero);

            isEditable = DataExtractionClass.IsEditableOtherTariffRate(ParticularsComboBox.SelectedItem.Value.ToString());

            IsInstallmentwiseHiddenField.Value = DataExtractionClass.IsInstallmentwiseOtherTariffRate(ParticularsComboBox.SelectedItem.Value.ToString());
            // The "00.00" format pads to at least two integer digits, so 7 shows as "07.00" and
            // 153 as "153.00".
            AmountTextField.Text = amount.ToString("00.00");

            // Fixed tariffs lock the amount field so the stored amount is the tariff amount.
            if (isEditable)
            {
                AmountTextField.Disabled = false;
            }
            else
            {
                AmountTextField.Disabled = true;
            }
        }

        /// <summary>
        /// Returns true when the name lookup finds a customer; the lookup uses the trimmed text box
        /// value rather than the argument, which is checked only for being empty.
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
                else
                {
                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Exposes the save logic to client script, such as the key map, as a direct method.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDate = new string[3];
            string currentNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            // The converted date text is split on "/" into at most three parts, read as year,
            // month and day; with the limit of 3, any further slashes stay in the day part.
            nepaliDate = currentNepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = nepaliDate[2];
            NepaliDateBSMonth.Text = nepaliDate[1];
            NepaliDateBSYear.Text = nepaliDate[0];
        }

        /// <summary>
        /// Binds the grid to the customer's credit items and recomputes their total with the same
        /// filter, so the two always describe the same rows.
        /// </summary>
        protected void LoadCreditSalesItems(string customerId)
        {
            // Only items that are not monthly recurring and have Status 0 are listed, ordered by
            // tariff name.
            CreditSalesSqlDataSource.SelectCommand = "SELECT * FROM CreditSalesView " +
                                                        "WHERE CustomerId=@CustomerId AND IsMonthlyRecurring=0 AND Status=0 " +
                                                    "ORDER BY TariffName;";
            // Old parameters are cleared first because this method runs on many direct events, and
            // adding the parameter again would duplicate it.
            CreditSalesSqlDataSource.SelectParameters.Clear();
            System.Web.UI.WebControls.Parameter customerIdParameter = new System.Web.UI.WebControls.Parameter("CustomerId", TypeCode.String, customerId ?? "");
            // With ConvertEmptyStringToNull off, a missing customer id is sent as an empty string
            // rather than NULL.
            customerIdParameter.ConvertEmptyStringToNull = false;
            CreditSalesSqlDataSource.SelectParameters.Add(customerIdParameter);
            CreditSalesStore.DataBind();

            //get total amount
            double totalAmount = DatabaseOperationClass.GetSumInTable("Amount", "CreditSalesView", string.Format("CustomerId='{0}' AND IsMonthlyRecurring=0 AND Status=0", (customerId ?? "").Replace("'", "''")));
            // The total uses the same "00.00" format as the amount field, so 5 shows as "05.00".
            TotalAmount.Text = totalAmount.ToString("00.00");
        }
    }
}
