/*
 * Lets a user move a customer to a new place in the meter reading order by naming a neighbouring
 * customer. When either code box loses focus, a blur handler checks the code, fills the id, name
 * and address fields, and clears them when the code is unknown or the tap status id is 7. On save,
 * both customers' current serial numbers are read and the new number is derived from the
 * neighbour's. For role "4" that number is checked against the range stored for the user before
 * ReorderMeterReadingList runs. The range is read into two hidden fields on the first load and
 * again on every save.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;

namespace IxtaBex.Sites.Billing.MeterReading
{
    public partial class MeterReadingSNEntry : BasePageClass
    {
        /// <summary>
        /// Setup runs only on the first request, not on the direct-event postbacks that follow.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string userType;
                // Both session values are read with ToString, so RoleId and UserId must already be
                // in the session when the page loads.
                userType = Session["RoleId"].ToString();
                // The user id is kept in a hidden field, but the save path reads the user id from
                // the session again rather than from this field.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Only role "4" gets a serial number range loaded, and the save path applies the
                // range check to that role only.
                if (userType == "4")
                {
                    GetMeterReadingSNRange(LoggedUserIdHiddenField.Value.ToString());
                }
               
                CustomerCodeTextField.Focus();
            }
        }

        protected void SaveButton_Click()
        {


            // Both codes must be filled before any lookup, because the ids used below come from
            // the hidden fields that the blur handlers set.
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else if (NeighbourCustomerCodeTextField.Text.Trim()=="")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको कोड हाल्नुहोस्!", false, "NeighbourCustomerCodeTextField");
            }
            else
            {
                long customerMeterReadingSN;
                // Each customer's current position in the reading order is fetched by id, one call
                // per customer.
                customerMeterReadingSN = DataExtractionClass.GetCustomerMeterReadingSN(CustomerIdHiddenField.Value.ToString());
                string neighobourCustomerId;
                neighobourCustomerId = Convert.ToString(NeighbourCustomerIdHiddenField.Value);
                long neighbourCustomerMeterReadingSN;
                neighbourCustomerMeterReadingSN = DataExtractionClass.GetCustomerMeterReadingSN(neighobourCustomerId);
                long meterReadingSN;
                // The new position comes from the neighbour. If the neighbour comes before the
                // customer, the customer is placed just after it; otherwise the customer takes the
                // neighbour's number. Example: customer 50 and neighbour 20 give 21, while
                // customer 10 and neighbour 20 give 20.
                if (neighbourCustomerMeterReadingSN < customerMeterReadingSN)
                {
                    meterReadingSN = neighbourCustomerMeterReadingSN+1;
                }
                else
                {
                    meterReadingSN = neighbourCustomerMeterReadingSN;
                }
                string userType;
                userType = Session["RoleId"].ToString();
                if (userType == "4")
                {
                    // The range is fetched again here so the check uses the database row as it is
                    // at save time. With no row both bounds are 0, so any number above 0 fails the
                    // upper check.
                    GetMeterReadingSNRange(Session["UserId"].ToString());
                    // Both bounds are inclusive. With a range of 100 to 200, the values 100 and
                    // 200 pass, while 99 or 201 show the warning and stop the save.
                    if (meterReadingSN < Convert.ToInt32(MeterReadingSNFromHiddenField.Text))
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>यस ग्राहकको क्र.सं तपाईले चढाउन मिल्दैन । </b><br/> 
                                                            तपाईलाई दिएको क्र.सं. भित्र यस ग्राहकको क्र.सं परेन । 
                                                            कृपया आफ्नो व्यवस्थापकलाई सम्पर्क गर्नुहोस् ।", false);
                        return;
                    }
                    else if (meterReadingSN > Convert.ToInt32(MeterReadingSNToHiddenField.Text))
                    {
                        MessageBoxClass.ShowWarningMessage(@"<b>यस ग्राहकको क्र.सं तपाईले चढाउन मिल्दैन । </b><br/> 
                                                            तपाईलाई दिएको क्र.सं. भित्र यस ग्राहकको क्र.सं परेन ।
                                                            कृपया आफ्नो व्यवस्थापकलाई सम्पर्क गर्नुहोस् ।", false);
                        return;
                    }
                }

                // The stored procedure receives only the customer id and the derived number; this
                // page does not move any other customer itself.
                string strForSelectCommand = @"EXECUTE ReorderMeterReadingList @CustomerId, @MeterReadingSN;";

                using (SqlCommand myCommand = new SqlCommand(strForSelectCommand))
                {
                    myCommand.Parameters.AddWithValue("@CustomerId", Convert.ToString(CustomerIdHiddenField.Value));
                    myCommand.Parameters.AddWithValue("@MeterReadingSN", meterReadingSN);
                    string result = string.Empty;
                    try
                    {
                        // ExecuteNonQuery here returns a string. Only "1" counts as success, and
                        // any other text is passed straight to the error message box.
                        result = DatabaseOperationClass.ExecuteNonQuery(myCommand);
                        if (result == "1")
                        {
                            MessageLabel.Hidden = false;
                            MessageLabel.Text = "मिटर रिडिङ्ग क्र.सं. सम्पादन गरीएको छ ।";
                            // On success both customer field sets are cleared and focus goes back
                            // to the first code box, ready for the next move.
                            CustomerIdHiddenField.Clear();
                            CustomerCodeTextField.Clear();
                            CustomerNameTextField.Clear();
                            CustomerAddressTextField.Clear();
                            NeighbourCustomerIdHiddenField.Clear();
                            NeighbourCustomerCodeTextField.Clear();
                            NeighbourCustomerNameTextField.Clear();
                            NeighbourCustomerAddressTextField.Clear();
                            CustomerCodeTextField.Focus();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                            return;
                        }
                    }
                    catch (SqlException sqlExceptionObj)
                    {

                        // SQL errors are shown as the error number and the message joined by a
                        // tilde.
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}"
                                                            , sqlExceptionObj.Number.ToString(), sqlExceptionObj.Message));
                        return;
                    }
                }
            }
        }

        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {

            // The previous success message is hidden as soon as a new code is being checked.
            MessageLabel.Hidden = true;
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                // The availability check also writes the name box as a side effect, so the name is
                // filled before the id and address are looked up.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    string[] TapMeterInfoArr = new string[1];
                    TapMeterInfoArr = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                    // The text NULL at index 0 makes the handler return, leaving the id, name and
                    // address filled. Index 6 holds the tap status id.
                    if (TapMeterInfoArr[0] != "NULL")
                    {
                        string tapStatusId;
                        tapStatusId = TapMeterInfoArr[6];
                        // Status id 7 clears the code, name and address boxes, but the hidden id
                        // keeps its value.
                        if (tapStatusId == "7")
                        {
                            MessageBoxClass.ShowTapCancelMessage();
                            CustomerCodeTextField.Clear();
                            CustomerNameTextField.Clear();                           
                            CustomerAddressTextField.Clear();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // For an unknown code the name box already holds the blank lookup result, so
                    // only the id, code and address are cleared here.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();                   
                }
            }
            else
            {
                // Emptying the code box clears every field that depends on it.
                CustomerIdHiddenField.Clear();               
                CustomerNameTextField.Clear();                
                CustomerAddressTextField.Clear();
                
            }
        }

        /// <summary>
        /// Works like the customer blur handler but on the neighbour fields, with its own warning
        /// text for status id 7.
        /// </summary>
        protected void NeighbourCustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {

            MessageLabel.Hidden = true;
            if (NeighbourCustomerCodeTextField.Text.Trim() != "")
            {
                if (IsNeighbourCustomerAvailable(NeighbourCustomerCodeTextField.Text.Trim()))
                {
                    NeighbourCustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(NeighbourCustomerCodeTextField.Text.Trim());
                    NeighbourCustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(NeighbourCustomerCodeTextField.Text.Trim());
                    string[] TapMeterInfoArr = new string[1];
                    TapMeterInfoArr = DataExtractionClass.GetCustomerTapMeterInfo(NeighbourCustomerCodeTextField.Text.Trim());
                    if (TapMeterInfoArr[0] != "NULL")
                    {
                        string tapStatusId;
                        tapStatusId = TapMeterInfoArr[6];
                        if (tapStatusId == "7")
                        {
                            MessageBoxClass.ShowWarningMessage("यस ग्राहकको धाराको लगत खारेज गरीएको छ ।", false, "NeighbourCustomerCodeTextField");
                            NeighbourCustomerCodeTextField.Clear();
                            NeighbourCustomerNameTextField.Clear();
                            NeighbourCustomerAddressTextField.Clear();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("NeighbourCustomerCodeTextField");
                    NeighbourCustomerIdHiddenField.Clear();
                    NeighbourCustomerCodeTextField.Clear();
                    NeighbourCustomerAddressTextField.Clear();
                }
            }
            else
            {
                NeighbourCustomerIdHiddenField.Clear();
                NeighbourCustomerNameTextField.Clear();
                NeighbourCustomerAddressTextField.Clear();

            }
        }

        /// <summary>
        /// Looks up the name using the trimmed text of the code box, writes it into the name box,
        /// and treats a blank name as not found. The argument itself is only checked for being
        /// empty.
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
        /// Same steps as IsCustomerAvailable, applied to the neighbour code and name boxes.
        /// </summary>
        private bool IsNeighbourCustomerAvailable(string customerCode)
        {
            if (customerCode != "")
            {
                NeighbourCustomerNameTextField.Text = DataExtractionClass.GetCustomerName(NeighbourCustomerCodeTextField.Text.Trim());
                if (NeighbourCustomerNameTextField.Text.Trim() == "")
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
        /// Exposed as a direct method so client script can start the save; it only forwards to
        /// SaveButton_Click.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {

            SaveButton_Click();
        }

        /// <summary>
        /// Loads one user's serial number range into the two hidden fields. Only the first returned
        /// row is used, and no row sets both bounds to "0".
        /// </summary>
        protected void GetMeterReadingSNRange(string userId)
        {
            string strForSelectCommand = @"SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";

            using (SqlCommand myCommand = new SqlCommand(strForSelectCommand))
            {
                myCommand.Parameters.AddWithValue("@MeterReaderUserId", userId);                
                using (DataTable dt = DatabaseOperationClass.GetDataTable(myCommand))
                {
                    if (dt.Rows.Count > 0)
                    {
                        MeterReadingSNFromHiddenField.Text = Convert.ToString(dt.Rows[0]["SNFrom"]);
                        MeterReadingSNToHiddenField.Text = Convert.ToString(dt.Rows[0]["SNTo"]);
                        
                    }
                    else
                    {
                        MeterReadingSNFromHiddenField.Text = "0";
                        MeterReadingSNToHiddenField.Text = "0";                        
                    }
                }

            }
        }


               
    }
        
}
