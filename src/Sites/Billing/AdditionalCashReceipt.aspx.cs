/*
 * Runs a cashier page for additional cash receipts: charge lines are staged per logged-in user in
 * the TempAdditionalBilling table, shown in a grid with a running total, and then saved as one
 * receipt with its detail rows. Page_Load clears the user's staged rows and fills the BS date
 * fields. AddToTableButton_Click and RemoveItems change staged rows and call LoadGrid to rebind
 * the grid and recompute TotalAmount. CustomerCodeTextField_Blur fills customer details from a
 * code or leaves the fields open for manual entry, and ParticularsComboBox_Select prefills the
 * amount. Print validates the form, writes the header and details in one transaction, clears the
 * staging rows and opens the print preview.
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
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Billing
{
    /// <summary>
    /// Code-behind whose Ext.NET event handlers and [DirectMethod] methods each run in a separate
    /// round trip. State carried between calls lives in the hidden fields, the control values and
    /// the TempAdditionalBilling rows, not in page fields.
    /// </summary>
    public class AdditionalCashReceipt : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected System.Web.UI.WebControls.SqlDataSource AdditionalCashReceiptSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource OtherTariffSettingsSqlDataSource;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button PrintButton;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        /// <summary>
        /// Empty when no registered customer has been resolved from a code; Print then stores a
        /// null CustomerId.
        /// </summary>
        protected Ext.Net.Hidden CustomerIdHiddenField;
        /// <summary>
        /// Set once on first load and reused for the receipt number and for the print window's FYID
        /// parameter.
        /// </summary>
        protected Ext.Net.Hidden FiscalYearIdHiddenField;
        /// <summary>
        /// Set from the session on first load and used for the initial clearing of staged rows;
        /// other methods read the session again through GetLoggedUserId.
        /// </summary>
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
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
        protected Ext.Net.NumberField AmountTextField;
        protected Ext.Net.Checkbox IsNewTapInstallationCheckbox;
        protected Ext.Net.Button AddToTableButton;
        protected Ext.Net.ToolTip ToolTip1;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Store AdditionalCashReceiptStore;
        /// <summary>
        /// Holds the staged lines' sum as text written by LoadGrid; CalculateAmount and Print read
        /// it back and convert it.
        /// </summary>
        protected Ext.Net.TextField TotalAmount;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.TextArea RemarksTextArea;
        protected Ext.Net.ToolTip ToolTip8;
        protected Ext.Net.NumberField ReceivedAmountField;
        /// <summary>
        /// Filled by CalculateAmount with the received amount minus the total; Print refuses to
        /// save while this value is negative.
        /// </summary>
        protected Ext.Net.NumberField ReturnAmountField;
        protected Ext.Net.KeyMap KeyMapId;
        protected Ext.Net.Window PreviewWindow;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so later direct events keep the staged rows and the
            // user's edits.
            if (!IsPostBack)
            {
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();
                DateTime currDate = DataExtractionClass.GetServerDate();
                // Prefills the year, month and day fields with the server's date converted to BS,
                // so the default receipt date follows the server clock.
                LoadCurrentNepaliDate(currDate.Date);

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Removes rows left from an earlier visit by this user, so the grid starts empty.
                DatabaseOperationClass.ClearTempTable("TempAdditionalBilling", LoggedUserIdHiddenField.Value.ToString());
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Stages lines in one of two ways: a single chosen particular with its typed amount, or,
        /// when the new tap installation box is checked, every active tariff item flagged for new
        /// tap installation at its configured rate. Validation failures and database errors return
        /// before the grid reloads and before the checkbox is reset.
        /// </summary>
        protected void AddToTableButton_Click()
        {
            if (!IsNewTapInstallationCheckbox.Checked)
            {
                if (ParticularsComboBox.SelectedItem.Text == "")
                {
                    MessageBoxClass.ShowParticularsEmptyMessage();
                    return;
                }

                // The amount is checked only for being non-blank; it is sent to the database as
                // the trimmed text.
                if (AmountTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस्!", false, "RatePerUnitField");
                    return;
                }

                string sqlStatement = @"INSERT INTO TempAdditionalBilling(UserSessionId, ParticularsId, Particulars, TotalAmount) 
                            SELECT @UserSessionId, @ParticularsId, @Particulars, @TotalAmount;";

                using (SqlCommand cmd = new SqlCommand(sqlStatement))
                {
                    cmd.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                    cmd.Parameters.AddWithValue("@ParticularsId", ParticularsComboBox.SelectedItem.Value);
                    cmd.Parameters.AddWithValue("@Particulars", ParticularsComboBox.SelectedItem.Text);
                    cmd.Parameters.AddWithValue("@TotalAmount", AmountTextField.Text.Trim());

                    try
                    {
                        string successCode = DatabaseOperationClass.ExecuteNonQuery(cmd);
                        // The helper returns "1" on success here; any other returned string is
                        // shown to the user as the error text.
                        if (successCode == "1")
                        {
                            ParticularsComboBox.Focus();
                            AmountTextField.Clear();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(successCode, false, "");
                            return;
                        }
                    }
                    catch (SqlException sqlException)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(sqlException.Number.ToString() + " ~ " + sqlException.Message, false, "");
                        return;
                    }
                }
            }
            else
            {
                // The checked path ignores the combo box and amount fields entirely.
                string sqlStatement = @"SELECT * FROM OtherTariffSettings
                            WHERE IsActive = 1 AND IsNewTapInstallationItem=1;";
                using (SqlCommand cmd = new SqlCommand(sqlStatement))
                {
                    DataTable dt = DatabaseOperationClass.GetDataTable(cmd);
                    // When no items are flagged, nothing is staged and a warning points the user
                    // back to the particulars list; the grid still reloads afterwards.
                    if(dt.Rows.Count > 0)
                    {
                        for(int i = 0; i < dt.Rows.Count; i++)
                        {
                            string otherTariffSettingsId = Convert.ToString(dt.Rows[i]["OtherTariffSettingId"]);
                            string tariffName = Convert.ToString(dt.Rows[i]["TariffName"]);
                            // The tariff row's Rate becomes the staged line's TotalAmount
                            // unchanged, and its id and name fill ParticularsId and Particulars.
                            string rate = Convert.ToString(dt.Rows[i]["Rate"]);
                            sqlStatement = @"INSERT INTO TempAdditionalBilling(UserSessionId, ParticularsId, Particulars, TotalAmount) 
                                        SELECT @UserSessionId, @ParticularsId, @Particulars, @TotalAmount;";

                            using (SqlCommand cmd2 = new SqlCommand(sqlStatement))
                            {
                                cmd2.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                                cmd2.Parameters.AddWithValue("@ParticularsId", otherTariffSettingsId);
                                cmd2.Parameters.AddWithValue("@Particulars", tariffName);
                                cmd2.Parameters.AddWithValue("@TotalAmount", rate);

                                try
                                {
                                    DatabaseOperationClass.ExecuteNonQuery(cmd2);
                                }
                                catch (SqlException sqlException)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(sqlException.Message, false, "");
                                    // A failed insert ends the loop and returns without reloading
                                    // the grid or resetting the checkbox.
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowWarningMessage(@"माफ गर्नुहोला नयाँ धारा जडान गर्दा लाग्ने शुल्क सेट गरीएको छैन । <br/>
                                                                    कृपया अन्य महशुल सेटिङ्गमा गएर सेट गर्नुहोस् वा विवरणबाट छान्नुहोस् ।", false, 
                                                                    "ParticularsComboBox");
                    }
                }
            }

            // Reached after a successful single insert or after the checked path finishes; also
            // recomputes TotalAmount for this user's rows.
            LoadGrid();
            IsNewTapInstallationCheckbox.Checked = false;
        }

        /// <summary>
        /// Saves the staged lines as one receipt. Checks run in this order: customer name, address,
        /// BS date convertible to AD, date accepted by IsValidDateForAdditionalBilling, at least
        /// one staged row, received amount present, and change not negative. Then the header and
        /// detail rows are written in one transaction, the form and staging rows are cleared, and
        /// the preview window loads the receipt.
        /// </summary>
        [DirectMethod]
        public void Print()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            if (CustomerNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको नाम/कोड हाल्नुहोस्!", false, "CustomerCodeTextField");
                return;
            }
            if (CustomerAddressTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको ठेगाना हाल्नुहोस्!", false, "CustomerAddressTextField");
                return;
            }

            // ConvertToEnglishDate takes month, day and year in that order; an empty result is the
            // only invalid-date signal checked here.
            string adDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (adDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            string bsDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string monthSN = FormProcessingClass.GetNepaliMonth(Convert.ToDateTime(adDate));

            // When the date check fails, only a warning is shown and nothing after it runs.
            if (DataExtractionClass.IsValidDateForAdditionalBilling(Convert.ToDateTime(adDate)) == false)
            {
                MessageBoxClass.ShowWarningMessage("<b> माफ गर्नुहोला, तपाईले सेट गरेको मिति मिलेन । </b> <br/> कृपया सर्भर कम्प्यूटरमा आजको सहि मिति सेट गर्नुहोस् ।", false, "");
            }
            else
            {
                // Counts only the rows staged under the current user id.
                int totalItemsInTempTable = Convert.ToInt32(DatabaseOperationClass.CountTotalItemsInTempTable("TempId", "TempAdditionalBilling",
                            GetLoggedUserId()));
                if (totalItemsInTempTable == 0)
                {
                    MessageBoxClass.ShowGridEmptyMessage();
                    return;
                }

                // Recomputes ReturnAmountField here so that the value checked and saved below
                // matches the current total and received amount.
                CalculateAmount();

                if (ReceivedAmountField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया बुझाएको रकम हाल्नुहोस् ।", false, "ReceivedAmountField");
                    return;
                }

                // Example: a total of 450 and a received amount of 400 give -50.00, which blocks
                // saving; a received amount of 500 gives 50.00 and passes.
                if (Convert.ToDouble(ReturnAmountField.Text.Trim()) < 0)
                {
                    MessageBoxClass.ShowWarningMessage("कृपया बुझाएको रकम जम्मा रकम भन्दा बढी हाल्नुहोस् ।", false, "ReceivedAmountField");
                    return;
                }

                // The words are produced from the displayed total text, so they describe the same
                // figure stored as GrandTotalAmount.
                string amountInWord = NumberToWordsClass.SpellNumberToText(Convert.ToString(TotalAmount.Text.Trim()));
                // Generated for the current fiscal year and used both in the header row and as the
                // print window's RN parameter.
                string receiptNumber = DataExtractionClass.GenerateReceiptNumber(FiscalYearIdHiddenField.Value.ToString());

                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // The header and all detail rows share this transaction, so a SQL error in any
                    // insert rolls back the whole receipt.
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        // The trailing SELECT SCOPE_IDENTITY() returns the identity generated by
                        // the header insert in this scope; ExecuteScalar reads it as the parent id
                        // for the detail rows.
                        string sqlStatement = @"INSERT INTO AdditionalCashReceipt(FiscalYearId, CustomerId, CustomerName, CustomerAddress, DateAD, DateBS, MonthSN, ReceiptNumber, Remarks, 
                                    GrandTotalAmount, PaidAmount, ReturnAmount, TotalAmountInWords, EntryByUserId) 
                            SELECT @FiscalYearId, @CustomerId, @CustomerName, @CustomerAddress, @DateAD, @DateBS, @MonthSN, @ReceiptNumber, @Remarks, 
                                    @GrandTotalAmount, @PaidAmount, @ReturnAmount, @TotalAmountInWords, @EntryByUserId;
                            SELECT SCOPE_IDENTITY();";

                        using (SqlCommand cmd = new SqlCommand(sqlStatement, conn, trans))
                        {
                            cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value.ToString());
                            // An empty hidden id means a walk-in customer typed by name and
                            // address, stored with a null CustomerId.
                            if(Convert.ToString(CustomerIdHiddenField.Value) == "")
                            {
                                cmd.Parameters.AddWithValue("@CustomerId", DBNull.Value);
                            }
                            else
                            {
                                cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                            }

                            cmd.Parameters.AddWithValue("@CustomerName", CustomerNameTextField.Text.Trim());
                            cmd.Parameters.AddWithValue("@CustomerAddress", CustomerAddressTextField.Text.Trim());
                            cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(adDate));
                            cmd.Parameters.AddWithValue("@DateBS", bsDate);
                            cmd.Parameters.AddWithValue("@MonthSN", monthSN);
                            cmd.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                            cmd.Parameters.AddWithValue("@Remarks", RemarksTextArea.Text.Trim());
                            // Amounts are sent as the displayed text, for example "450.00", and
                            // SQL Server converts them to the column types on insert.
                            cmd.Parameters.AddWithValue("@GrandTotalAmount", TotalAmount.Text.Trim());
                            cmd.Parameters.AddWithValue("@PaidAmount", ReceivedAmountField.Text.Trim());
                            cmd.Parameters.AddWithValue("@ReturnAmount", ReturnAmountField.Text.Trim());
                            cmd.Parameters.AddWithValue("@TotalAmountInWords", amountInWord);
                            cmd.Parameters.AddWithValue("@EntryByUserId", GetLoggedUserId());

                            try
                            {
                                string maxId = Convert.ToString(cmd.ExecuteScalar());
                                //=============================== Saving Into Details Table ======================
                                sqlStatement = "SELECT * FROM TempAdditionalBilling WHERE UserSessionId=@UserSessionId;";
                                // Reads the staged rows on the same connection and transaction,
                                // because a command on an open transaction's connection must be
                                // enlisted in it.
                                using (SqlCommand cmdTempTable = new SqlCommand(sqlStatement, conn, trans))
                                {
                                    cmdTempTable.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());
                                    using (SqlDataAdapter sda = new SqlDataAdapter(cmdTempTable))
                                    {
                                        using (DataTable dt = new DataTable())
                                        {
                                            sda.Fill(dt);
                                            if (dt.Rows.Count > 0)
                                            {
                                                for (int i = 0; i < dt.Rows.Count; i++)
                                                {
                                                    string particularsId = Convert.ToString(dt.Rows[i]["ParticularsId"]);
                                                    string totalAmount = Convert.ToString(dt.Rows[i]["TotalAmount"]);

                                                    sqlStatement = @"INSERT INTO AdditionalCashReceiptDetails(AdditionalCashReceiptId, ParticularsId, TotalAmount) 
                                                            SELECT @AdditionalCashReceiptId, @ParticularsId, @TotalAmount;";

                                                    using (SqlCommand cmd2 = new SqlCommand(sqlStatement, conn, trans))
                                                    {
                                                        // Every detail row points at the header id returned
                                                        // by the first insert.
                                                        cmd2.Parameters.AddWithValue("@AdditionalCashReceiptId", maxId);
                                                        cmd2.Parameters.AddWithValue("@ParticularsId", particularsId);
                                                        cmd2.Parameters.AddWithValue("@TotalAmount", totalAmount);

                                                        try
                                                        {
                                                            cmd2.ExecuteNonQuery();
                                                        }
                                                        catch (SqlException sqlError)
                                                        {
                                                            MessageBoxClass.ShowUserFriendlyErrorMessage(sqlError.Number.ToString() + " ~ " + sqlError.Message, false, "");
                                                            // The rollback leaves the form and the staging rows
                                                            // untouched, so the user can retry the same receipt.
                                                            trans.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                //=============================== End of Saving Into details Table ===============

                                trans.Commit();
                                conn.Close();
                                conn.Dispose();
                                // These steps run only after the commit succeeds.
                                CustomerCodeTextField.Clear();
                                CustomerNameTextField.Clear();
                                CustomerAddressTextField.Clear();
                                RemarksTextArea.Clear();
                                TotalAmount.Clear();
                                ReceivedAmountField.Clear();
                                ReturnAmountField.Clear();
                                // Staging rows are deleted outside the transaction, after the
                                // receipt has been committed.
                                DatabaseOperationClass.ClearTempTable("TempAdditionalBilling", GetLoggedUserId());
                                // Rebinding now shows an empty grid because this user's staged
                                // rows are gone.
                                AdditionalCashReceiptStore.DataBind();

                                // Loads the shared print page in the preview window with the
                                // fiscal year, the receipt number and FT set to ACR as parameters.
                                this.PreviewWindow.Call("load",
                                    new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FYID: '" + FiscalYearIdHiddenField.Value.ToString() +
                                                            "', RN: '" + receiptNumber + "', FT: 'ACR'}, nocache: true}"));
                                PreviewWindow.SetTitle("अतिरिक्त नगदी रसिद प्रिन्ट");
                                PreviewWindow.Reload();
                                PreviewWindow.Show();
                            }
                            catch (SqlException sqlException)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(sqlException.Number.ToString() + " ~ " + sqlException.Message, false, "");
                                // A header insert failure or a failure in reading the staged rows
                                // also rolls everything back and leaves the form as it was.
                                trans.Rollback();
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from client script with a staged row's TempId. The UserSessionId condition limits
        /// the delete to the current user's rows, and an id that matches nothing deletes nothing
        /// but still reloads the grid.
        /// </summary>
        [DirectMethod]
        public void RemoveItems(string selectedId)
        {
            string sqlStatement = "DELETE FROM TempAdditionalBilling WHERE TempId=@TempId AND UserSessionId=@UserSessionId;";

            using (SqlCommand cmd = new SqlCommand(sqlStatement))
            {
                cmd.Parameters.AddWithValue("@TempId", selectedId);
                cmd.Parameters.AddWithValue("@UserSessionId", GetLoggedUserId());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    LoadGrid();
                }
                catch (SqlException sqlException)
                {
                    MessageBoxClass.ShowErrorMessage(sqlException.Message, true, "NP");
                    return;
                }
            }
        }

        /// <summary>
        /// Resolves a typed customer code. A non-empty code locks the name and address fields and
        /// fills them from the database. An empty code clears the customer id and unlocks both
        /// fields for a walk-in customer, whose receipt Print then saves with a null CustomerId.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                CustomerNameTextField.Disabled = true;
                CustomerAddressTextField.Disabled = true;
                // IsCustomerAvailable also writes the looked-up name into CustomerNameTextField,
                // so the name is already filled when this branch runs.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()) == true)
                {
                    String isTapClosed;
                    String[] custDetails = new String[1];

                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    
                    //For detecting whether TAP has been closed or not
                    custDetails = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());

                    // When the first element is the string "NULL", the handler returns here
                    // without checking the tap state or showing notes.
                    if (custDetails[0] != "NULL")
                    {
                        isTapClosed = custDetails[6];
                        // When element 6 equals "7", the customer fields are cleared, so Print's
                        // empty-name check blocks a receipt for this code.
                        if (isTapClosed == "7")
                        {
                            MessageBoxClass.ShowTapCancelMessage();
                            CustomerCodeTextField.Clear();
                            CustomerNameTextField.Clear();
                            CustomerAddressTextField.Clear();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }


                    // Any non-empty notes stored for the resolved customer id are shown as an
                    // information message.
                    String notes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());
                    if (notes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notes, false, "");
                    }
                }
                else
                {
                    //After showing dialog box it will automatically set focus to CustomerCodeTextField.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    // The name needs no clearing here because the failed lookup already left it
                    // blank.
                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                }
            }
            else
            {
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Disabled = false;
                CustomerAddressTextField.Disabled = false;
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
            }
        }

        /// <summary>
        /// Prefills the amount from the tariff and locks the field unless the tariff rate is marked
        /// editable. Example: 12.5 rounds away from zero to 13 and shows as "13.00"; 7 shows as
        /// "07.00" because the format pads the integer part to two digits.
        /// </summary>
        protected void ParticularsComboBox_Select(object sender, DirectEventArgs e)
        {
            bool isEditable;
            double amount = DataExtractionClass.GetOtherTariffAmount(ParticularsComboBox.SelectedItem.Value.ToString());
            isEditable = DataExtractionClass.IsEditableOtherTariffRate(ParticularsComboBox.SelectedItem.Value.ToString());

            amount = Math.Round(amount, MidpointRounding.AwayFromZero);
            AmountTextField.Text = amount.ToString("00.00");

            if (isEditable) { AmountTextField.Disabled = false; }
            else { AmountTextField.Disabled = true; }
        }

        /// <summary>
        /// Keeps the change field in step with the received amount whenever the user leaves that
        /// field.
        /// </summary>
        protected void ReceivedAmountField_Blur(object sender, DirectEventArgs e)
        {
            CalculateAmount();
        }

        #region "METHODS==================================="

        /// <summary>
        /// Reads the session on every call; the value keys all staged rows and is stored as
        /// EntryByUserId on the receipt.
        /// </summary>
        private string GetLoggedUserId()
        {
            return Session["UserId"].ToString();
        }

        /// <summary>
        /// Returns true when the lookup gives a non-blank name. The argument is only tested for
        /// emptiness; the lookup itself uses the trimmed text of CustomerCodeTextField.
        /// </summary>
        private bool IsCustomerAvailable(String customerCode)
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
            return false;
        }

        /// <summary>
        /// Exposes the button handler as an Ext.NET direct method, so client script can run the
        /// same staging logic.
        /// </summary>
        [DirectMethod]
        public void AddToTable()
        {
            AddToTableButton_Click();
        }

        /// <summary>
        /// Splits the converted date on '/' into at most three parts and expects them in year,
        /// month, day order.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDate = new string[3];
            
            //============Current Nepali Date Place
            String currentNepDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            nepaliDate = currentNepDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = nepaliDate[2];
            NepaliDateBSMonth.Text = nepaliDate[1];
            NepaliDateBSYear.Text = nepaliDate[0];
        }

        /// <summary>
        /// Rebinds the grid to this user's staged rows and sets TotalAmount to their sum. Single
        /// quotes in the user id are doubled because the sum helper takes its filter as literal SQL
        /// text. Example: staged lines of 300 and 150 give "450.00", and a sum of 0 shows as
        /// "00.00".
        /// </summary>
        protected void LoadGrid()
        {
            AdditionalCashReceiptSqlDataSource.SelectParameters.Clear();
            AdditionalCashReceiptSqlDataSource.SelectParameters.Add("UserSessionId", GetLoggedUserId());
            AdditionalCashReceiptSqlDataSource.SelectCommand = @"SELECT * FROM TempAdditionalBilling 
                                                                        WHERE UserSessionId=@UserSessionId;";
            this.AdditionalCashReceiptStore.DataBind();

            double sumColumn = DatabaseOperationClass.GetSumInTable("TotalAmount", "TempAdditionalBilling", 
                                string.Format("UserSessionId='{0}'", GetLoggedUserId().Replace("'", "''")));
            
            TotalAmount.Text = sumColumn.ToString("00.00");

        }
        /// <summary>
        /// Sets ReturnAmountField to the received amount minus the total; the local receivedAmount
        /// holds the total and paidAmount holds the received value. An empty total skips the
        /// calculation, and an empty received field counts as 0, so a total of 450 gives "-450.00".
        /// </summary>
        private void CalculateAmount()
        {
            if (TotalAmount.Text == "")
            { return; }

            double receivedAmount = Convert.ToDouble(TotalAmount.Text);
            double paidAmount;

            if (ReceivedAmountField.Text == "")
            {
                paidAmount = 0.00;
            }
            else
            {
                paidAmount = Convert.ToDouble(ReceivedAmountField.Text);
            }

            double returnAmount = paidAmount - receivedAmount;
            ReturnAmountField.Text = returnAmount.ToString("00.00");
        }

        #endregion

    }
}
