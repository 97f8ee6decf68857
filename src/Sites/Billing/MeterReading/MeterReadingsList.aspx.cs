/*
 * Lists one customer's meter readings for a chosen fiscal year in a grid, and opens other pages in
 * windows to add, edit or delete a reading. Edit and delete read the selected row's id, customer
 * code and payment status from hidden fields and refuse when the payment status is "1" or "3".
 * They call IsNewReadingDone to see whether a later reading exists. Edit then picks between two
 * form types. Delete refuses when a later reading exists; otherwise it asks for confirmation, and
 * a yes answer calls DeleteButton_Click to open the confirmation page.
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
    public partial class MeterReadingsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                CustomerCodeTextField.Focus();
            }
        }
        
        /// <summary>
        /// Loads the add page into the window with formType AddForm; nocache makes each load fetch
        /// the page again.
        /// </summary>
        protected void AddNewButton_Click()
        {
            AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Billing/MeterReading/MeterReadingEntryAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("मिटर रिडिङ्ग दर्ता गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();

        }
        
        protected void EditButton_Click()
        {
            string selectedId;
            selectedId = SelectedDataIdHiddenField.Value.ToString();
            string customerCode;
            customerCode = CustomerCodeHiddenField.Value.ToString();
            string paymentStatus;
            paymentStatus = PaymentStatusHiddenField.Value.ToString();
            // Payment status "1" or "3" blocks editing; any other value falls through to the form
            // choice.
            if (paymentStatus == "1")
            {
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यो महिनाको रिडिङ्ग सम्पादन गर्न सकिदैन । </b> <br/>
                                                        यो महिनाको महशुल भुक्तानी भईसकेको छ ।", false);
                return;
            }
            else if (paymentStatus == "3")
            {
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यो महिनाको रिडिङ्ग सम्पादन गर्न सकिदैन । </b> <br/>
                                                        यो महिनाको महशुल अनलाईन मार्फत भुक्तानी भईसकेको छ ।", false);
                return;
            }
            // If a later reading exists the window gets formType EditTapStatusForm, otherwise
            // EditFullForm. The modify page receives the choice through its params.
            if (IsNewReadingDone(customerCode, selectedId) == true)
            {
                AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Billing/MeterReading/MeterReadingEntryModify.aspx', params: { formType: 'EditTapStatusForm', selectedId: '" + selectedId + "'}, nocache: true}"));
            }
            else
            {
                AddModifyWindow.Call("load", new JRawValue(@"{ url: '/Sites/Billing/MeterReading/MeterReadingEntryModify.aspx', params: { formType: 'EditFullForm', selectedId: '" + selectedId + "'}, nocache: true}"));
            }
            AddModifyWindow.SetTitle("मिटर रिडिङ्ग सम्पादन गर्नुहोस्");
            AddModifyWindow.Icon = Ext.Net.Icon.ApplicationFormEdit;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Called as a direct method from the yes branch of the confirm dialog. It passes the
        /// selected id and customer code to the shared confirmation page under formType
        /// MeterReadingDelete.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            string selectedId;
            selectedId = SelectedDataIdHiddenField.Value.ToString();
            string customerCode;
            customerCode = CustomerCodeHiddenField.Value.ToString();

            ConfirmationWindow.Call("load", new JRawValue(@"{ url: '/Sites/Core/ConfirmationWindow.aspx', params: { formType: 'MeterReadingDelete', selectedId: '" + selectedId + @"', customerCode: '" + customerCode + @"'}, nocache: true}"));
            ConfirmationWindow.SetTitle("उपयोगकर्ता प्रमाणित गर्नुहोस्");
            ConfirmationWindow.Reload();
            ConfirmationWindow.Show();

        }

        protected void ListAllButton_Click()
        {


            // A customer code is required; the fiscal year comes from the combo box's selected
            // item.
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
                return;
            }
            // The selection is cleared so edit and delete cannot act on a row from the previous
            // list.
            SelectedDataIdHiddenField.Clear();
            CustomerCodeHiddenField.Clear();

            // TotalUnit is computed in the query, so previous 120 and current 135 give 15. Rows
            // are ordered by entry id.
            MeterReadingSqlDataSource.SelectCommand = @"SELECT MeterReadingEntryId, FiscalYearName, 
                                                                        MonthName, MonthSN, MeterReadingDateBS, CustomerCode, CustomerName,
                                                                        PreviousUnit, CurrentUnit, 
                                                                        CurrentUnit - PreviousUnit AS TotalUnit, TotalAmount, 
                                                                        PaidAmountFromAdvance, Discount, TotalAmountToPay,
                                                                        TapStatusName, PaymentStatus, Remarks, NumberOfPrint
                                                            FROM MeterReadingEntryView  WHERE 
                                                        CustomerCode = @CustomerCode AND FiscalYearId=@FiscalYearId
                                                        ORDER BY MeterReadingEntryId;";
            // Parameters are cleared first so repeated searches don't add the same names twice.
            MeterReadingSqlDataSource.SelectParameters.Clear();
            MeterReadingSqlDataSource.SelectParameters.Add("CustomerCode", CustomerCodeTextField.Text.Trim());
            MeterReadingSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            // Rebinding the store runs the select again and refreshes the grid.
            MeterReadingStore.DataBind();


        }

        /// <summary>
        /// Direct method wrappers like this one let client script reach the button handlers.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [Ext.Net.DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            string deletedId;
            deletedId = SelectedDataIdHiddenField.Value.ToString();
            // With no row selected the method returns without any message.
            if (string.IsNullOrEmpty(deletedId) == true)
            {
                return;
            }
            string selectedId;
            selectedId = SelectedDataIdHiddenField.Value.ToString();
            string customerCode;
            customerCode = CustomerCodeHiddenField.Value.ToString();
            string paymentStatus;
            paymentStatus = PaymentStatusHiddenField.Value.ToString();
            if (paymentStatus == "1")
            {
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यो महिनाको रिडिङ्ग अंक हटाउन सकिदैन । </b> <br/>
                                                        यो महिनाको महशुल भुक्तानी भईसकेको छ ।", false);
                return;
            }
            else if (paymentStatus == "3")
            {
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यो महिनाको रिडिङ्ग अंक हटाउन सकिदैन । </b> <br/>
                                                        यो महिनाको महशुल अनलाईन मार्फत भुक्तानी भईसकेको छ ।", false);
                return;
            }
            else if (IsNewReadingDone(customerCode, selectedId) == true)
            {
                // Deletion is also refused once a later reading exists, a case that Edit still
                // allows through the tap status form.
                MessageBoxClass.ShowWarningMessage(@"<b>माफ गर्नुहोला, यो महिनाको रिडिङ्ग अंक हटाउन सकिदैन । </b> <br/>
                                                        यो भन्दा अगाडि महिनाको रिडिङ्ग अंक प्रविष्टि भईसकेको छ ।", false);
                return;                
            }
            // Deletion runs only through this client dialog, where the yes answer calls
            // DeleteButton_Click as a direct method.
            Ext.Net.X.Msg.Confirm("IXVOTIA", "के तपाई यो महिनाको रिडिङ्ग अंक हटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();


        }
        
        [Ext.Net.DirectMethod]
        public void ListAllRecords()
        {
            ListAllButton_Click();
        }

        /// <summary>
        /// Returns true when the customer has any reading whose entry id is greater than the
        /// selected one, for example an entry 41 when 40 is selected. It compares ids rather than
        /// dates and has no fiscal year filter.
        /// </summary>
        private bool IsNewReadingDone(string customerCode, string selectedId)
        {
            string strForSelectCommand = @"SELECT MeterReadingEntryId FROM MeterReadingEntryView 
                            WHERE CustomerCode=@CustomerCode AND MeterReadingEntryId > @MeterReadingEntryId;";
            using (SqlCommand myCommand = new SqlCommand(strForSelectCommand))
            {
                myCommand.Parameters.AddWithValue("@CustomerCode", customerCode);
                myCommand.Parameters.AddWithValue("@MeterReadingEntryId", selectedId);
                using (DataTable dt = DatabaseOperationClass.GetDataTable(myCommand))
                {
                    if (dt.Rows.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            } 
        }


    }
}
