/*
 * Records fine and tariff discounts against a customer, one database row per selected billing
 * month, and lists that customer's uncleared entries in a grid. Leaving the customer code field
 * looks the customer up, fills the name and address, and stores the customer id in
 * CustomerIdHiddenField. That hidden id is the shared state that saving, removing and grid refresh
 * all read, so the lookup must run before a save or a removal. Save validates the form, converts
 * the Nepali date and inserts the rows, then refreshes the grid. The checkbox and combo handlers
 * keep the discount options consistent with one another.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Billing
{
    public partial class FineClear : BasePageClass
    {
        /// <summary>
        /// Runs only on the first request, not on postbacks or direct events. It fills the three
        /// Nepali date fields from the server's date and copies the session user id into a hidden
        /// field; a missing Session["UserId"] makes ToString throw here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime currentDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(currentDate.Date);
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Validates the form in order: customer code, months, then either the discount amount or
        /// the particular and amount, then remarks and date. Any failure shows one message and
        /// stops before anything is written. When all checks pass it inserts one row per selected
        /// month, reports success once, and reloads the grid.
        /// </summary>
        protected void SaveButton_Click()
        {
            string strQuery, strFormatedDate, strEnglishDate;
            string strSaveStatus = string.Empty;
            // This string only detects an empty month selection: months 3 and 4 give "3, 4, ", and
            // no selection leaves it "".
            string multiValue = ""; // string is to fetch all selected values out ofmultiple value combo

            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else
            {
                foreach (Ext.Net.SelectedListItem selItem in MonthsComboBox.SelectedItems)
                    multiValue = multiValue + selItem.Value + ", ";

                if (multiValue == "")
                {
                    MessageBoxClass.ShowMonthNameEmptyMessage();
                }
                else
                {
                    // The items-only checkbox decides which inputs are required. When it is
                    // unchecked only the discount amount is checked. When it is checked, a
                    // particular and an amount are required, and the amount may not exceed the
                    // MaxValue set when the particular was chosen.
                    if (!AllowDiscountInItemsOnlyCheckbox.Checked)
                    {
                        if (DiscountAmountField.Text.Trim() == "")
                        {
                            MessageBoxClass.ShowWarningMessage("कृपया मिनाहा रकम हाल्नुहोस्!", false, "DiscountAmountField");
                            return;
                        }
                    }
                    else if (ParticularsComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowParticularsEmptyMessage();
                        return;
                    }
                    else if (AmountField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस्!", false, "AmountField");
                        return;
                    }
                    else if (Convert.ToDouble(AmountField.Text) > AmountField.MaxValue)
                    {
                        // MaxValue is the rounded tariff of the chosen particular. With a tariff
                        // rounded to 149, an entry of 160 is rejected here and 149 is accepted.
                        MessageBoxClass.ShowWarningMessage("<b>कृपया रकम कम हाल्नुहोस् । </b> <br/>" +
                                                        " मिनाहा गर्ने रकम बास्तविक रकम भन्दा बढी हुनुहुँदैन ।", false, "AmountField");
                        return;
                    }

                    // Remarks are required in both modes.
                    if (RemarksTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया विवरण हाल्नुहोस्!", false, "RemarksTextField");
                        return;
                    }

                    // The helper takes its arguments as month, day, year. The code treats an empty
                    // result as an invalid Nepali date.
                    strEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                    if (strEnglishDate == "")
                    {
                        MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                        return;
                    }

                    // Get Formated Date
                    strFormatedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

                    // code below is important to handle the entries of multiple months selections
                    // below is a Foreach Loop that is used to iterate over each selected item in multi combo box, and each one of them
                    // will be inserted in our database table

                    foreach (Ext.Net.SelectedListItem selItem in MonthsComboBox.SelectedItems)
                    {
                        // Both branches run the same INSERT and set the same parameters. They
                        // differ only in ParticularsId, which is NULL here and the chosen
                        // particular in the items-only branch. Each month is its own command, so
                        // if a later month fails, the rows already written for earlier months stay
                        // in the table.
                        if (!AllowDiscountInItemsOnlyCheckbox.Checked)
                        {
                            strQuery = @"INSERT INTO FineClearRecords(DateAD, DateBS, FiscalYearId, CustomerId, ParticularsId, MonthSN,
                                                DiscountAmount, TariffRate, Remarks, EntryByUserId, IsDiscountInFineOnly, 
                                                IsDiscountInItemsOnly, FineClearType, IsTariffClearWithFullFine) 
                                        SELECT @DateAD, @DateBS, @FiscalYearId, @CustomerId, @ParticularsId, @MonthSN,
                                                @DiscountAmount, @TariffRate, @Remarks, @EntryByUserId, @IsDiscountInFineOnly, 
                                                @IsDiscountInItemsOnly, @FineClearType, @IsTariffClearWithFullFine;";

                            using (SqlCommand cmd = new SqlCommand(strQuery))
                            {
                                // The converted English date is parsed with the current culture's
                                // date rules.
                                cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(strEnglishDate));
                                cmd.Parameters.AddWithValue("@DateBS", strFormatedDate);
                                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                // MonthSN is the only value that changes from one iteration to the
                                // next.
                                cmd.Parameters.AddWithValue("@MonthSN", selItem.Value);
                                cmd.Parameters.AddWithValue("@ParticularsId", DBNull.Value);
                                // Discount and tariff are sent as trimmed text. In this branch the
                                // amount field is not validated, so TariffRate may be an empty
                                // string.
                                cmd.Parameters.AddWithValue("@DiscountAmount", DiscountAmountField.Text.Trim());
                                cmd.Parameters.AddWithValue("@TariffRate", AmountField.Text.Trim());
                                cmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                                // The entry user is read from the session, not from
                                // LoggedUserIdHiddenField.
                                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                // The three checkbox states are stored as flags on every row.
                                cmd.Parameters.AddWithValue("@IsDiscountInFineOnly", OnlyFineClearCheckBox.Value);
                                cmd.Parameters.AddWithValue("@IsDiscountInItemsOnly", AllowDiscountInItemsOnlyCheckbox.Value);
                                cmd.Parameters.AddWithValue("@FineClearType", FineClearTypeComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@IsTariffClearWithFullFine", FullFineClearWithCertainTariffCheckbox.Value);

                                try
                                {
                                    strSaveStatus = DatabaseOperationClass.ExecuteNonQuery(cmd);
                                    // The helper's status string must be exactly "1" to count as
                                    // success. Any other text is shown to the user, and the
                                    // remaining months are skipped.
                                    if (strSaveStatus != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(strSaveStatus, false, "");
                                        return;
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    // The SQL error number and message are joined with " ~ " for
                                    // display.
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Number.ToString() + " ~ " + ex.Message, false, "");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            strQuery = @"INSERT INTO FineClearRecords(DateAD, DateBS, FiscalYearId, CustomerId, ParticularsId, MonthSN,
                                            DiscountAmount, TariffRate, Remarks, EntryByUserId, IsDiscountInFineOnly, 
                                            IsDiscountInItemsOnly, FineClearType, IsTariffClearWithFullFine)
                                        SELECT @DateAD, @DateBS, @FiscalYearId, @CustomerId, @ParticularsId, @MonthSN,
                                                @DiscountAmount, @TariffRate, @Remarks, @EntryByUserId, @IsDiscountInFineOnly, 
                                                @IsDiscountInItemsOnly, @FineClearType, @IsTariffClearWithFullFine;";

                            using (SqlCommand cmd = new SqlCommand(strQuery))
                            {
                                cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(strEnglishDate));
                                cmd.Parameters.AddWithValue("@DateBS", strFormatedDate);
                                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                                cmd.Parameters.AddWithValue("@MonthSN", selItem.Value);
                                // Items-only mode ties each row to the selected particular.
                                cmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@DiscountAmount", DiscountAmountField.Text.Trim());
                                cmd.Parameters.AddWithValue("@TariffRate", AmountField.Text.Trim());
                                cmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                                cmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                cmd.Parameters.AddWithValue("@IsDiscountInFineOnly", OnlyFineClearCheckBox.Value);
                                cmd.Parameters.AddWithValue("@IsDiscountInItemsOnly", AllowDiscountInItemsOnlyCheckbox.Value);
                                cmd.Parameters.AddWithValue("@FineClearType", FineClearTypeComboBox.SelectedItem.Value);
                                cmd.Parameters.AddWithValue("@IsTariffClearWithFullFine", FullFineClearWithCertainTariffCheckbox.Value);

                                try
                                {
                                    strSaveStatus = DatabaseOperationClass.ExecuteNonQuery(cmd);
                                    if (strSaveStatus != "1")
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(strSaveStatus, false, "");
                                        return;
                                    }
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Number.ToString() + " ~ " + ex.Message, false, "");
                                    return;
                                }
                            }
                        }

                    }

                    // This success message is reached only after every selected month has been
                    // inserted.
                    MessageBoxClass.ShowInformationMessage("जरीवाना/महशुल मिनाहा थपीएको छ ।", false, "");
                    CustomerCodeTextField.Focus();
                    // The grid reloads for the same customer, so the new rows appear at once.
                    RefreshGrid(CustomerIdHiddenField.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Called from client script with the grid row's RecordId. It deletes that single row and
        /// then reloads the grid for the customer held in the hidden field.
        /// </summary>
        [DirectMethod]
        public void RemoveRecord(string selectedId)
        {
            string strQuery = "DELETE FROM FineClearRecords WHERE RecordId=@RecordId;";
            
            using (SqlCommand cmd = new SqlCommand(strQuery))
            {
                cmd.Parameters.AddWithValue("@RecordId", selectedId);
                
                try
                {
                    // The status string returned here is not checked, so the information message
                    // follows any call that does not throw.
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    MessageBoxClass.ShowInformationMessage("जरीवाना/महशुल मिनाहाबाट हटाईएको छ ।", false, "");
                }
                catch (SqlException ex)
                {
                    // On a SQL error the method returns before refreshing the grid.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
                
                RefreshGrid(CustomerIdHiddenField.Value.ToString());
            }
        }

        /// <summary>
        /// Runs when the customer code field loses focus. A known code fills the hidden id, the
        /// address and any stored note. An unknown code clears the fields. An empty code clears the
        /// id, name and address. The grid is refreshed in every case, including with an empty id.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                // This check also writes the customer name field as a side effect.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());

                    // A stored note is shown only when it is non-empty.
                    string strNote = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());
                    if (strNote != "")
                    {
                        MessageBoxClass.ShowInformationMessage(strNote, false, "");
                    }
                }
                else
                {
                    // The name field needs no clearing here, because the failed lookup already set
                    // it to empty.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                }
            }
            else
            {
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
            }

            // refresh the grid
            RefreshGrid(CustomerIdHiddenField.Value.ToString());
        }

        /// <summary>
        /// Takes the particular's tariff, rounds it to a whole number and uses that both as the
        /// default amount and as the upper limit that SaveButton_Click enforces.
        /// </summary>
        protected void ParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            double OtherTariffAmount = DataExtractionClass.GetOtherTariffAmount(ParticularsComboBox.SelectedItem.Value.ToString());
            // AwayFromZero sends halves upward: 148.5 becomes 149, where the default banker's
            // rounding would give 148.
            OtherTariffAmount = Math.Round(OtherTariffAmount, MidpointRounding.AwayFromZero); // to have a nearest integer value
            // The "00.00" format pads to two integer digits: 149 shows as "149.00" and 5 as
            // "05.00".
            AmountField.Text = OtherTariffAmount.ToString("00.00");
            AmountField.MaxValue = OtherTariffAmount;
        }

       

        /// <summary>
        /// Checking items-only clears the discount amount and both fine-only options. Unchecking it
        /// clears the particular and amount instead. Either way, only the inputs the current mode
        /// validates keep their values.
        /// </summary>
        protected void AllowDiscountInItemsOnlyCheckbox_Check(object sender, DirectEventArgs e)
        {
             if (AllowDiscountInItemsOnlyCheckbox.Checked)
             {
                DiscountAmountField.Clear();
                OnlyFineClearCheckBox.Checked = false;
                FullFineClearWithCertainTariffCheckbox.Checked = false;
             }
             else
             {
                ParticularsComboBox.Clear();
                AmountField.Clear();
             }
        }

        /// <summary>
        /// The discount field's note switches between two labels, depending on whether the chosen
        /// clear type's value is "1".
        /// </summary>
        protected void FineClearTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (FineClearTypeComboBox.SelectedItem.Value == "1")
            {
                DiscountAmountField.Note = "मिनाहा प्रतिशत";
            }
            else
            {
                DiscountAmountField.Note = "मिनाहा रकम";
            }
        }
        
        /// <summary>
        /// This handler and the next keep the fine-only and full-fine-with-tariff checkboxes
        /// mutually exclusive. Checking one unchecks the other, and unchecking changes nothing.
        /// </summary>
        protected void OnlyFineClearCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (OnlyFineClearCheckBox.Checked)
            {
                FullFineClearWithCertainTariffCheckbox.Checked = false;
            }
        }

        protected void FullFineClearWithCertainTariffCheckbox_Check(object sender, DirectEventArgs e)
        {
            if (FullFineClearWithCertainTariffCheckbox.Checked)
            {
                OnlyFineClearCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Returns true when the name lookup yields non-empty text. The parameter is only tested
        /// for emptiness; the lookup itself reads the text field directly and stores the result in
        /// CustomerNameTextField.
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
        /// Exposes the save logic to client-side script as a direct method.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        /// <summary>
        /// The converted date is split on '/' into year, month and day, in that order. With a limit
        /// of 3, any further slashes stay in the day part. Fewer than three parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDateArr = new string[3];

            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            nepaliDateArr = nepaliDate.Split(new char[] { '/' }, 3);
            
            NepaliDateBSDate.Text = nepaliDateArr[2];
            NepaliDateBSMonth.Text = nepaliDateArr[1];
            NepaliDateBSYear.Text = nepaliDateArr[0];
            
        }

        /// <summary>
        /// Rebinds the grid store to FineClearRecordsView rows for one customer where IsClear is 0.
        /// </summary>
        protected void RefreshGrid(string customerId)
        {
                // The parameter list is cleared first because this runs on every lookup, save and
                // removal; repeated Add calls would otherwise accumulate duplicate CustomerId
                // parameters.
                FineClearSqlDataSource.SelectParameters.Clear();
                FineClearSqlDataSource.SelectParameters.Add("CustomerId", customerId);
                // An empty id is sent as an empty string rather than being turned into NULL.
                FineClearSqlDataSource.SelectParameters["CustomerId"].ConvertEmptyStringToNull = false;
                FineClearSqlDataSource.SelectCommand = @"SELECT * FROM FineClearRecordsView 
                                                                    WHERE CustomerId=@CustomerId AND IsClear=0;";
                FineClearStore.DataBind();
        }
    }
}
