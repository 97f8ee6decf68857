/*
 * Serves one form for both adding and editing a supplier record in the SuppliersInfo table. On the
 * first load the formType request parameter picks the mode: edit mode stores the supplier id in
 * the SelectedId hidden field, fills the fields from the database and leaves only the save button,
 * while add mode generates a new supplier code and leaves only the add button. The save click runs
 * an UPDATE keyed by that stored id, and the add click runs an INSERT, then clears the form and
 * generates the next code. Both handlers normalise the text fields the same way and treat a
 * database result of "1" as success.
 */
using System;
using Ext.Net;

using System.Data;
using System.Web.SessionState;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;


namespace IxtaBex.Sites.FAMS.SuppliersInfo
{
    public partial class AddModify : BasePageClass
    {
        /// <summary>
        /// Registers the icon only on full page requests, not on Ext.Net ajax requests, and sets up
        /// the form mode only on the first load, so a postback does not reload the record or
        /// generate a new code over what the user has typed.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.StoreGo);
            }

            if (!IsPostBack)
            {
                // The list page sends "EditForm" or "AddForm" here. Any other value, including a
                // missing parameter, falls through to add mode.
                string formType = Request.Params["formType"];

                if (formType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;

                    // The id is kept in the hidden field because SaveButton_Click reads it later.
                    // A missing parameter converts to 0, and non-numeric text throws
                    // FormatException.
                    SelectedId.Value = Convert.ToInt32(Request.Params["selectedId"]);
                    LoadSuppliersInfoDetails();
                }
                else
                {
                    SaveButton.Hidden = true;

                    // The code is the fixed prefix followed by the number returned by
                    // CreateSupplierCode. It is only shown in the text field, and what gets saved
                    // is whatever that field holds at save time, uppercased.
                    SupplierCodeTextField.Text = "आ-" + DataExtractionClass.CreateSupplierCode().ToString();
                    SupplierNameTextField.Focus();
                }
            } // Not Postback Close..
        }//Page Load Close..

        /// <summary>
        /// Writes the edited form back over the row whose SupplierId is in SelectedId. This
        /// includes IsActive, which is only shown in edit mode.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string Message = string.Empty;
            string QueryString =
            @"UPDATE SuppliersInfo SET SupplierCode=@SupplierCode, SupplierName=@SupplierName, ContactName=@ContactName, 
                            SupplierAddress1=@SupplierAddress1, SupplierAddress2=@SupplierAddress2, City=@City, State=@State, Country=@Country, 
                            ContactNumber=@ContactNumber, EmailAddress=@EmailAddress, URL=@URL, Description=@Description, 
                            IsActive=@IsActive, PanVATNumber=@PanVATNumber, IsVATTransactions=@IsVATTransactions,
                            IsDepositHalfVATAmount=@IsDepositHalfVATAmount  
                            WHERE SupplierId=@SupplierId;";

            using (SqlCommand cmd = new SqlCommand(QueryString))
            {
                // The normalisation is the same as in the add handler, so edited and new rows are
                // stored alike. The code is uppercased; names, addresses, city, state and country
                // go through UpperCaseWords; email and URL are lowercased; the description goes
                // through UpperCaseFirstWord; the contact number is only trimmed; the PAN/VAT
                // number is stored exactly as typed.
                cmd.Parameters.AddWithValue("@SupplierCode", SupplierCodeTextField.Text.Trim().ToUpper());
                cmd.Parameters.AddWithValue("@SupplierName", FormProcessingClass.UpperCaseWords(SupplierNameTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@ContactName", FormProcessingClass.UpperCaseWords(ContactNameTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@SupplierAddress1", FormProcessingClass.UpperCaseWords(Address1TextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@SupplierAddress2", FormProcessingClass.UpperCaseWords(Address2TextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@City", FormProcessingClass.UpperCaseWords(CityTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@State", FormProcessingClass.UpperCaseWords(StateTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@Country", FormProcessingClass.UpperCaseWords(CountryTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim().ToLower());
                cmd.Parameters.AddWithValue("@URL", URLTextField.Text.Trim().ToLower());
                cmd.Parameters.AddWithValue("@Description", FormProcessingClass.UpperCaseFirstWord(DescriptionTextArea.Text.Trim()));
                cmd.Parameters.AddWithValue("@PanVATNumber", PANVatNumber.Text);
                cmd.Parameters.AddWithValue("@IsVATTransactions", IsVatTransactionCheckbox.Value);
                cmd.Parameters.AddWithValue("@IsDepositHalfVATAmount", IsDepositHalfVATAmountCheckbox.Value);

                cmd.Parameters.AddWithValue("@IsActive", IsActiveCheckbox.Value);
                // SelectedId was set in Page_Load in edit mode, so it holds the id of the record
                // being edited.
                cmd.Parameters.AddWithValue("@SupplierId", Convert.ToInt32(SelectedId.Value));

                try
                {
                    // ExecuteNonQuery returns its result as text. Only "1" counts as success, and
                    // any other text is shown to the user as the error.
                    Message = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (Message == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("आपूर्तिकर्ताको विवरण सम्पादन गरीएको छ!", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Message, false);
                        return;
                    }

                }//End of Try..
                catch (SqlException se)
                {
                    // Shows the SQL Server error number and message joined by " ~ ", for example
                    // "2627 ~ Violation of…".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false);
                    return;
                } // End of Catch
            } //End of Using Statement
        }// Save Button Close..

        /// <summary>
        /// Inserts a single row through INSERT … SELECT with the same normalised values as the
        /// update. No IsActive value is bound here.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string Message = string.Empty;
            string QueryString =
            @"INSERT INTO SuppliersInfo(SupplierCode, SupplierName, ContactName, 
                            SupplierAddress1, SupplierAddress2, City, State, Country, ContactNumber, EmailAddress, URL, 
                            Description, PanVATNumber, IsVATTransactions, IsDepositHalfVATAmount) 
                        SELECT @SupplierCode, @SupplierName, @ContactName, 
                            @SupplierAddress1, @SupplierAddress2, @City, @State, @Country, @ContactNumber, @EmailAddress, @URL, 
                            @Description, @PanVATNumber, @IsVATTransactions, @IsDepositHalfVATAmount;";

            using (SqlCommand cmd = new SqlCommand(QueryString))
            {
                cmd.Parameters.AddWithValue("@SupplierCode", SupplierCodeTextField.Text.Trim().ToUpper());
                cmd.Parameters.AddWithValue("@SupplierName", FormProcessingClass.UpperCaseWords(SupplierNameTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@ContactName", FormProcessingClass.UpperCaseWords(ContactNameTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@SupplierAddress1", FormProcessingClass.UpperCaseWords(Address1TextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@SupplierAddress2", FormProcessingClass.UpperCaseWords(Address2TextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@City", FormProcessingClass.UpperCaseWords(CityTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@State", FormProcessingClass.UpperCaseWords(StateTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@Country", FormProcessingClass.UpperCaseWords(CountryTextField.Text.Trim()));
                cmd.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                cmd.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim().ToLower());
                cmd.Parameters.AddWithValue("@URL", URLTextField.Text.Trim().ToLower());
                cmd.Parameters.AddWithValue("@Description", FormProcessingClass.UpperCaseFirstWord(DescriptionTextArea.Text.Trim()));
                cmd.Parameters.AddWithValue("@PanVATNumber", PANVatNumber.Text);
                cmd.Parameters.AddWithValue("@IsVATTransactions", IsVatTransactionCheckbox.Value);
                cmd.Parameters.AddWithValue("@IsDepositHalfVATAmount", IsDepositHalfVATAmountCheckbox.Value);

                try
                {
                    Message = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (Message == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ आपूर्तिकर्ता थपिएको छ!", false);

                        // Reset clears every field, including the supplier code, so the next line
                        // must generate a fresh code before the user adds another supplier.
                        AddModifyFormPanel.Reset();

                        SupplierCodeTextField.Text = "आ-" + DataExtractionClass.CreateSupplierCode().ToString();
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(Message, false);
                        return;
                    }

                }//End of Try..
                catch (SqlException se)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", se.Number.ToString(), se.Message), false);
                    return;
                } // End of Catch
            } //End of Using Statement
        }//AddNew Button Close..

        /// <summary>
        /// Keeps the half-VAT deposit checkbox tied to the VAT checkbox. Ticking VAT enables it and
        /// ticks it by default, and unticking VAT clears it and disables it, so no supplier is
        /// saved with half-VAT deposit but no VAT.
        /// </summary>
        protected void IsVatTransactionCheckbox_Check(object sender, DirectEventArgs e)
        {
            if (IsVatTransactionCheckbox.Checked)
            {
                IsDepositHalfVATAmountCheckbox.Disabled = false;
                IsDepositHalfVATAmountCheckbox.Checked = true;
            }
            else
            {
                IsDepositHalfVATAmountCheckbox.Disabled = true;
                IsDepositHalfVATAmountCheckbox.Checked = false;
            }
        } // IsVatTransactionCheckbox_Check Close..

        /// <summary>
        /// Fills the form from the SuppliersInfo row whose id is in SelectedId and reveals the
        /// IsActive checkbox, which only the update writes.
        /// </summary>
        void LoadSuppliersInfoDetails()
        {
            if (SelectedId.Value != null)
            {
                IsActiveCheckbox.Hidden = false;
                bool depositVAT;
                string QueryString = @"SELECT * FROM SuppliersInfo WHERE SupplierId=@SupplierId;";

                using (SqlCommand cmd = new SqlCommand(QueryString))
                {
                    cmd.Parameters.AddWithValue("@SupplierId", Convert.ToInt32(SelectedId.Value));

                    // Only the first returned row is used. If no row matches, the fields keep
                    // their initial empty values.
                    using (DataTable datatable = DatabaseOperationClass.GetDataTable(cmd))
                    {
                        if (datatable.Rows.Count > 0)
                        {
                            SupplierCodeTextField.Text = datatable.Rows[0]["SupplierCode"].ToString();
                            SupplierNameTextField.Text = datatable.Rows[0]["SupplierName"].ToString();
                            ContactNameTextField.Text = datatable.Rows[0]["ContactName"].ToString();
                            Address1TextField.Text = datatable.Rows[0]["SupplierAddress1"].ToString();
                            Address2TextField.Text = datatable.Rows[0]["SupplierAddress2"].ToString();
                            CityTextField.Text = datatable.Rows[0]["City"].ToString();
                            StateTextField.Text = datatable.Rows[0]["State"].ToString();
                            CountryTextField.Text = datatable.Rows[0]["Country"].ToString();
                            ContactNumberTextField.Text = datatable.Rows[0]["ContactNumber"].ToString();
                            EmailAddressTextField.Text = datatable.Rows[0]["EmailAddress"].ToString();
                            URLTextField.Text = datatable.Rows[0]["URL"].ToString();
                            DescriptionTextArea.Text = datatable.Rows[0]["Description"].ToString();
                            PANVatNumber.Text = datatable.Rows[0]["PanVATNumber"].ToString();
                            // The stored values are turned into text and parsed, so "True" and
                            // "False" work. A NULL column becomes an empty string, and
                            // Convert.ToBoolean throws FormatException on that.
                            IsVatTransactionCheckbox.Value = Convert.ToBoolean(datatable.Rows[0]["IsVATTransactions"].ToString());
                            depositVAT = Convert.ToBoolean(datatable.Rows[0]["IsDepositHalfVATAmount"].ToString());
                            IsActiveCheckbox.Value = Convert.ToBoolean(datatable.Rows[0]["IsActive"].ToString());

                            // The deposit checkbox takes its enabled state from its own stored
                            // value, not from the VAT checkbox. For example, VAT true with deposit
                            // false leaves the checkbox disabled until VAT is toggled.
                            if (depositVAT)
                            {
                                IsDepositHalfVATAmountCheckbox.Checked = true;
                                IsDepositHalfVATAmountCheckbox.Disabled = false;
                            }
                            else
                            {
                                IsDepositHalfVATAmountCheckbox.Checked = false;
                                IsDepositHalfVATAmountCheckbox.Disabled = true;
                            }
                        } // Record Count >0 Close..
                    }//using Close..
                }//using Command Close..
            }//Selected Id != null close..
        } //LoadSuppliersDetails Close..
    } //Class Close..
}
