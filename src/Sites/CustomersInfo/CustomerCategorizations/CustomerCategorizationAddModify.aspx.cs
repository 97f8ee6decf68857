/*
 * Drives an Ext.Net form that either adds a customer to a meter-reading categorization or changes
 * an existing member's meter-reading serial number. The choice comes from the formType request
 * value, which Page_Load copies into FormTypeHiddenField. SaveButton_Click, also reached through
 * the Save direct method, reads that hidden field to route to AddNew or Edit. Blur and select
 * events keep MeterReadingNumberField and the customer name and address fields in step with
 * DataExtractionClass lookups. Writes go through DatabaseOperationClass.ExecuteNonQuery: only the
 * string "1" counts as success, and any other string, or a SqlException formatted as "number ~
 * message", is shown to the user.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.CustomerCategorizations
{
    public partial class CustomerCategorizationAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page requests; Ext.Net direct events and direct
            // methods arrive as AJAX requests and skip this.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.UserTick);
            }

            // Setup runs only on the first load of the window. Later direct events rely on the
            // hidden fields filled here rather than on the request values.
            if (!IsPostBack)
            {
                string formType = Request["formType"];
                FormTypeHiddenField.Value = formType;
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // In edit mode the name, type and customer code are locked, so Edit works on the
                // values LoadDetails puts in them. Only the serial number stays editable, and it
                // becomes required. Any other formType, including a missing one, gives the add
                // form.
                if (formType == "EditForm")
                {
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    CategorizationNameTextField.Disabled = true;
                    // LoadDetails never fills the type combo, so it is allowed to stay blank in
                    // edit mode.
                    CategorizationTypeComboBox.Disabled = true; CategorizationTypeComboBox.AllowBlank = true;
                    CustomerCodeTextField.Disabled = true;
                    MeterReadingNumberField.AllowBlank = false;
                    MeterReadingNumberField.Focus();
                    LoadDetails();
                }
                else
                {
                    CategorizationNameTextField.Focus();
                }
            }
        }

        #region Button Events
        /// <summary>
        /// Routes on the hidden field set at first load, so the form type chosen in Page_Load still
        /// applies on later AJAX calls.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                Edit();
            }
            else
            {
                AddNew();
            }
        }
        #endregion

        #region Textfield Events
        /// <summary>
        /// A non-blank name overwrites MeterReadingNumberField with GetMaxMeterReadingSN for the
        /// trimmed name, discarding any number the user typed. A blank name leaves the field alone.
        /// </summary>
        protected void CategorizationNameTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CategorizationNameTextField.Text.Trim() != "")
            {
                long maxMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN(CategorizationNameTextField.Text.Trim());
                MeterReadingNumberField.Text = maxMeterReadingSN.ToString();
            }
        }
        #endregion
        #region ComboBox Events
        /// <summary>
        /// The "CustomerCodeAutoSN" type disables manual entry of the serial number, and any other
        /// type enables it. The number is then refreshed from the name, so picking a type after
        /// typing a name also resets it.
        /// </summary>
        protected void CategorizationTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            if (CategorizationTypeComboBox.SelectedItem.Value == "CustomerCodeAutoSN")
            {
                MeterReadingNumberField.Disabled = true;
            }
            else
            {
                MeterReadingNumberField.Disabled = false;
            }

            if (CategorizationNameTextField.Text.Trim() != "")
            {
                long maxMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN(CategorizationNameTextField.Text.Trim());
                MeterReadingNumberField.Text = maxMeterReadingSN.ToString();
            }
        }
        #endregion

        #region TextField Events
        /// <summary>
        /// The result is ignored here; the message and field clearing for an invalid code happen
        /// inside CustomerCodeTextField_Change.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            CustomerCodeTextField_Change();
        }
        #endregion

        #region CRUD Methods
        /// <summary>
        /// Checks name, type and customer code in that order and stops with a warning at the first
        /// blank one. The inserted MeterReadingSN is always a fresh GetMaxMeterReadingSN value, not
        /// the field's text; the field's text goes only to the reorder call for the "CustomerCode"
        /// type. On success the serial shown is advanced by one: a looked-up value of 12 leaves 13
        /// in the field.
        /// </summary>
        private void AddNew()
        {
            string commandText, customerId;
            string result = string.Empty;        

            if (CategorizationNameTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCategorizationNameEmptyMessage("CategorizationNameTextField");
            }
            else if (CategorizationTypeComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया वर्गीकरणको प्रकार छान्नुहोस्!", false, "CategorizationTypeComboBox");
            }
            else if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else
            {
                // Repeats the lookup at save time, so a code that was never blurred, or was
                // changed since, is still checked. Returns without saving when no customer name is
                // found.
                if (!CustomerCodeTextField_Change()) { return; };
                customerId = Convert.ToString(DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim()));
                long maxMeterReadingNumber = DataExtractionClass.GetMaxMeterReadingSN(CategorizationNameTextField.Text.Trim());

                commandText = @"INSERT INTO CustomerCategorizations(CategorizationName, CustomerId, MeterReadingSN) 
                                SELECT @CategorizationName, @CustomerId, @MeterReadingSN;";

                using (SqlCommand cmd = new SqlCommand(commandText))
                {
                    cmd.Parameters.AddWithValue("@CategorizationName", CategorizationNameTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@CustomerId", customerId);
                    cmd.Parameters.AddWithValue("@MeterReadingSN", maxMeterReadingNumber);

                    try
                    {
                        result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                        // The reorder runs only after the insert reports "1". If the reorder then
                        // fails, this method shows the error and returns without undoing the
                        // insert.
                        if (result == "1")
                        {
                            if (CategorizationTypeComboBox.SelectedItem.Value == "CustomerCode")
                            {
                                commandText = @"EXECUTE ReorderMeterReadingListByGroup @CategorizationName, @CustomerId, @MeterReadingSN;";

                                using (SqlCommand cmd2 = new SqlCommand(commandText))
                                {
                                    cmd2.Parameters.AddWithValue("@CategorizationName", CategorizationNameTextField.Text.Trim());
                                    cmd2.Parameters.AddWithValue("@CustomerId", customerId);
                                    cmd2.Parameters.AddWithValue("@MeterReadingSN", MeterReadingNumberField.Text);

                                    try
                                    {
                                        result = DatabaseOperationClass.ExecuteNonQuery(cmd2);

                                        if (result != "1")
                                        {
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                                            return;
                                        }
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                        return;
                                    }
                                }
                            }

                            // The categorization name and type are kept, so the next customer can
                            // be added to the same group straight away.
                            CustomerNameTextField.Clear();
                            CustomerAddressTextField.Clear();
                            CustomerCodeTextField.Clear();
                            CustomerCodeTextField.Focus();
                            MeterReadingNumberField.Text = (maxMeterReadingNumber + 1).ToString();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only checks that a serial number was entered. It then passes the locked name, the
        /// customer id looked up from the locked code, and the field's serial number to
        /// ReorderMeterReadingListByGroup. No table row is updated directly here.
        /// </summary>
        private void Edit()
        {
            string commandText, customerId;
            string result = string.Empty;
            
            if (MeterReadingNumberField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया मिटर रिडिङ्ग क्र.सं. हाल्नुहोस् ।",
                    false, "MeterReadingNumberField");
            }
            else
            {
                customerId = Convert.ToString(DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim()));

                commandText = @"EXECUTE ReorderMeterReadingListByGroup @CategorizationName, @CustomerId, @MeterReadingSN;";

                using (SqlCommand cmd = new SqlCommand(commandText))
                {
                    cmd.Parameters.AddWithValue("@CategorizationName", CategorizationNameTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@CustomerId", customerId);
                    cmd.Parameters.AddWithValue("@MeterReadingSN", MeterReadingNumberField.Text);

                    try
                    {
                        result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                        if (result == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("ग्राहकको वर्गीकरणको विवरण सम्पादन गरीएको छ ।", true, "");
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        return;
                    }
                }
            }
        }
        #endregion

        #region Direct Events (Data Load)
        [DirectMethod]
        public void Save()
        {
            this.SaveButton_Click();
        }

        /// <summary>
        /// Copies the first matching row of CustomerCategorizationView, looked up by the id in
        /// SelectedId, into the form. When no row matches, an error is shown and SaveButton is
        /// disabled, so Edit cannot run on empty fields.
        /// </summary>
        private void LoadDetails()
        {
            string commandText = @"SELECT * FROM CustomerCategorizationView
                            WHERE CustomerCategorizationId=@CustomerCategorizationId;";

            using (SqlCommand cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@CustomerCategorizationId", Convert.ToInt32(SelectedId.Value));

                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        CategorizationNameTextField.Text = dataTable.Rows[0]["CategorizationName"].ToString();
                        CustomerCodeTextField.Text = dataTable.Rows[0]["CustomerCode"].ToString();
                        CustomerNameTextField.Text = dataTable.Rows[0]["CustomerName"].ToString();
                        CustomerAddressTextField.Text = dataTable.Rows[0]["Address"].ToString();
                        MeterReadingNumberField.Text = dataTable.Rows[0]["MeterReadingSN"].ToString();
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस ग्राहकको विवरण भेटिएन !", false, "NP");
                        SaveButton.Disabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the code is non-blank and its name lookup comes back blank; the
        /// code and address are then cleared and a message is shown. A blank code just clears the
        /// name and address and returns true, so callers must check for blank codes themselves, as
        /// AddNew does first.
        /// </summary>
        private bool CustomerCodeTextField_Change()
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(CustomerCodeTextField.Text.Trim());
                CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                if (CustomerNameTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();

                    return false;
                }
            }
            else
            {
                CustomerNameTextField.Clear();
                CustomerAddressTextField.Clear();
            }

            return true;
        }
        #endregion

    }
}
