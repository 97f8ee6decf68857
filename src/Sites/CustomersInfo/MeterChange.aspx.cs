/*
 * Records a customer's meter replacement and lets the user soft-delete earlier replacement
 * records, all on one Ext.Net page. On first load the page stores the fiscal year, the user id and
 * today's Nepali date in fields. Leaving the customer code field looks up the customer, fills the
 * name, address and last meter reading, and reloads the grid of replacement records. Saving checks
 * the inputs and then runs one batch that updates the customer's meter serial, resets the flags on
 * older records and inserts the new record. Removing a record uses the customer id that the last
 * lookup left in CustomerIdHiddenField.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class MeterChange : ApplicationLogic.BasePageClass
    {
        #region DIRECT AND PUBLIC METHODS

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The fiscal year and user id are kept in hidden fields so later save requests can
                // read them without looking them up again.
                FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                DateTime serverDate = DataExtractionClass.GetServerDate();
                // Only the date part of the server time is passed, so the form shows today's
                // Nepali date as the default change date.
                LoadCurrentNepaliDate(serverDate.Date);

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Takes no event arguments and is reached through the Save direct method. Each check shows
        /// a warning that points at the field at fault and stops before any database work.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
                return;
            }

            if (MeterUnitField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया मिटर यूनिट हाल्नुहोस् ।", false, "MeterUnitField");
                return;
            }

            // MeterUnitHiddenField holds the reading loaded when the customer was looked up. The
            // typed reading may equal it but not be lower. For example, with a loaded reading of
            // 1520, entering 1500 is rejected and 1520 or more is accepted. Both values must parse
            // as integers.
            int oldMeterUnit = Convert.ToInt32(MeterUnitHiddenField.Value);
            int newMeterUnit = Convert.ToInt32(MeterUnitField.Text);
            if (newMeterUnit < oldMeterUnit)
            {
                MessageBoxClass.ShowWarningMessage("कृपया पुरानो मिटरको अंक, अन्तिम रिडिङ्ग गर्दा उठेको भन्दा बढी हाल्नुहोस् ।", false, "MeterUnitField");
                return;
            }

            if (RemaksTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया कैफियत हाल्नुहोस् ।", false, "RemaksTextField");
                return;
            }
            
            // An empty string from the conversion means the Nepali day, month and year do not form
            // a valid date, so nothing is saved.
            string meterChangeDateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (meterChangeDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            // The BS date is stored as formatted text next to the AD date. The AD string is
            // converted to DateTime only when the parameter is bound.
            string meterChangeDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // The statements run in this order: the customer's current meter serial is replaced,
            // then IsRecentChange and IsLastRecord are cleared on all of this customer's existing
            // records, and only then is the new record inserted. The new row is therefore never
            // touched by the reset.
            string sqlQuery = @"UPDATE CustomersInfo SET MeterSN=@MeterSN WHERE CustomerId=@CustomerId;
                    UPDATE MeterChangeRecords SET IsRecentChange=0, IsLastRecord=0 WHERE CustomerId=@CustomerId;
                    INSERT INTO MeterChangeRecords(MeterChangeDateAD, MeterChangeDateBS, FiscalYearId, CustomerId, 
                        MeterSN, MeterUnit, Remarks, EntryByUserId, NewMeterStartUnit) 
                    SELECT @MeterChangeDateAD, @MeterChangeDateBS, @FiscalYearId, @CustomerId, 
                        @MeterSN, @MeterUnit, @Remarks, @EntryByUserId, @NewMeterStartUnit;";
            using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
            {
                sqlCommand.Parameters.AddWithValue("@MeterChangeDateAD", Convert.ToDateTime(meterChangeDateAD)); 
                sqlCommand.Parameters.AddWithValue("@MeterChangeDateBS", meterChangeDateBS); 
                sqlCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value); 
                sqlCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                sqlCommand.Parameters.AddWithValue("@MeterSN", MeterSNTextField.Text.Trim());
                sqlCommand.Parameters.AddWithValue("@MeterUnit", MeterUnitField.Text); 
                sqlCommand.Parameters.AddWithValue("@Remarks", RemaksTextField.Text.Trim()); 
                sqlCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                sqlCommand.Parameters.AddWithValue("@NewMeterStartUnit", NewMeterStartUnitNumberField.Text); 

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand);

                    MessageBoxClass.ShowInformationMessage("मिटर परिवर्तनको विवरण थपिएको छ ।", false);

                    // After a save the entry fields are cleared but the customer stays selected,
                    // and the grid is reloaded for that customer.
                    MeterSNTextField.Clear();
                    MeterUnitField.Clear();
                    RemaksTextField.Clear();

                    CustomerCodeTextField.Focus();

                    LoadMeterChangeDetails(CustomerIdHiddenField.Value.ToString());
                }
                catch (SqlException ex)
                {
                    // The SQL error number is shown in front of the message, separated by a tilde.
                    // The form values are left in place so the user can try again.
                    string errorMessage = string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message);
                    MessageBoxClass.ShowUserFriendlyErrorMessage(errorMessage, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on every blur, including when the field is empty. The grid is reloaded in every
        /// branch, so after an empty or unknown code it is bound to a blank customer id.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                // IsCustomerAvailable also fills CustomerNameTextField as a side effect, which is
                // why the failure branch does not clear the name field.
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    MeterUnitField.Text = DataExtractionClass.GetMeterUnit(CustomerIdHiddenField.Value.ToString());
                    // The loaded reading is copied to the hidden field so the save check can
                    // compare against it even after the user edits the visible field.
                    MeterUnitHiddenField.Value = MeterUnitField.Text;

                    string customerNotes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());

                    // Any stored notes for the customer are shown as an information message as
                    // soon as the customer is found.
                    if (customerNotes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(customerNotes, false);
                    }
                }
                else
                {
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
            LoadMeterChangeDetails(CustomerIdHiddenField.Value.ToString());
        }

        [Ext.Net.DirectMethod]
        public void RemoveRecord(string selectedId)
        {
            // The customer comes from CustomerIdHiddenField, not from the selected record, so the
            // grid must still belong to the customer in that field. The selected record is
            // soft-deleted first. Then the customer's remaining record with the highest
            // MeterChangeRecordId is marked as the last record.
            string sqlQuery = @"UPDATE CustomersInfo SET MeterSN='' WHERE CustomerId=@CustomerId
                                AND NOT EXISTS (SELECT 1 FROM MeterChangeRecords WHERE CustomerId=@CustomerId 
                                    AND IsDeleted=0 AND MeterChangeRecordId > @MeterChangeRecordId);
                            UPDATE MeterChangeRecords SET IsDeleted=1, DeleteByUserId=@DeleteByUserId, DeleteDate=GETDATE() 
                                WHERE MeterChangeRecordId=@MeterChangeRecordId;
                            UPDATE MeterChangeRecords SET IsLastRecord=1 
                            WHERE MeterChangeRecordId = (SELECT MAX(MeterChangeRecordId) 
                                                                FROM MeterChangeRecords WHERE CustomerId=@CustomerId AND IsDeleted=0);";
            using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
            {
                sqlCommand.Parameters.AddWithValue("@MeterChangeRecordId", selectedId);
                sqlCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                sqlCommand.Parameters.AddWithValue("@DeleteByUserId", Session["UserId"].ToString());
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand);

                    LoadMeterChangeDetails(CustomerIdHiddenField.Value.ToString());
                }
                catch (SqlException ex)
                {
                    // Unlike a failed save, a failed removal shows the raw SQL message without its
                    // error number.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return;
                }
            }
        }

        #endregion

        #region USER DEFINE METHODS

        /// <summary>
        /// Treats a code as existing when the name lookup returns non-blank text. It reads the code
        /// from CustomerCodeTextField again instead of using the customerCode argument for the
        /// lookup.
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
        /// Exposes the save logic to client-side script as a direct method, because
        /// SaveButton_Click has no event-handler signature.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            String[] nepaliServerDate = new String[3];
            String serverDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // The converted date is expected as year/month/day separated by slashes. The split
            // stops at three parts, and index 0 is the year, 1 the month and 2 the day.
            nepaliServerDate = serverDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = nepaliServerDate[2];
            NepaliDateBSMonth.Text = nepaliServerDate[1];
            NepaliDateBSYear.Text = nepaliServerDate[0];
        }

        /// <summary>
        /// Rebinds the grid store to the customer's records that are not soft-deleted, which is how
        /// RemoveRecord's deletions disappear from view.
        /// </summary>
        protected void LoadMeterChangeDetails(string customerId)
        {
            MeterChangeSqlDataSource.SelectCommand = "SELECT * FROM MeterChangeRecordsView WHERE CustomerId=@CustomerId AND IsDeleted=0;";
            // The parameters are cleared before adding CustomerId, so repeated calls in one
            // request do not stack duplicate parameters.
            MeterChangeSqlDataSource.SelectParameters.Clear();
            MeterChangeSqlDataSource.SelectParameters.Add("CustomerId", customerId);
            MeterChangeStore.DataBind();
        }

        #endregion
    }
}
