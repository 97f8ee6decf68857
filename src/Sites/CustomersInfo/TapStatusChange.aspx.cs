/*
 * Records a change of a customer's tap status. When the user enters a customer code, the blur
 * handler fills the customer's id, name, address and current status and reloads the grid of past
 * changes. Saving checks the code, status, remarks and a Nepali (BS) date, converts that date to
 * AD, and in one batch demotes earlier records, inserts the new one and copies the status onto
 * CustomersInfo. RemoveRecord reverses this for one row by promoting the newest remaining record.
 * CustomerIdHiddenField is the shared state: the blur handler fills or clears it, and save, remove
 * and the grid loader all read it.
 */
namespace IxtaBex.Sites.CustomersInfo
{
    #region Refferenced Namespaces

    using System;
    using System.Data.SqlClient;

    using Ext.Net;
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;   
       
    #endregion Refferenced Namespaces

    public partial class TapStatusChange : BasePageClass
    {
        #region Postback Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The current fiscal year, the server date and the logged-in user are captured
                // once, on first load. The server date fills the three BS date fields as a
                // default.
                this.FiscalYearIdHiddenField.Value = DataExtractionClass.GetCurrentFiscalYearId();

                DateTime currentSystemDate = DataExtractionClass.GetServerDate();
                this.LoadCurrentNepaliDate(currentSystemDate.Date);

                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                this.CustomerCodeTextField.Focus();
            }
        }

        #endregion Postback Events

        #region Save Events

        protected void SaveButton_Click()
        {
            string strSQLQuery;
            string strNepaliDate, strEnglishDate;

            if (this.CustomerCodeTextField.Text.Trim() == "")
            { 
                MessageBoxClass.ShowCustomerCodeEmptyMessage();               
                return; 
            }

            if (this.TapStatusComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowTapStatusEmptyMessage();                                
                return;
            }

            // Status value 7 is refused on this form, and the warning returns focus to the status
            // combo box.
            if (this.TapStatusComboBox.SelectedItem.Value == "7")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहकको लगत खारेज गर्न ग्राहकको विवरण सम्पादनमा गएर गर्नुहोस् ।", false, "TapStatusComboBox");
                return;
            }

            if (this.RemaksTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया कैफियत हाल्नुहोस् ।", false, "RemaksTextField");
                return;
            }

            // An empty conversion result means the day, month and year do not form a valid BS
            // date, so saving stops before any SQL runs.
            strEnglishDate = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);
            if (strEnglishDate == "") 
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");               
                return; 
            }
            // The BS date is kept as formatted text next to the AD DateTime, so both calendars are
            // stored with the record.
            strNepaliDate = FormProcessingClass.FormatedDate(this.NepaliDateBSMonth.Text, this.NepaliDateBSDate.Text, this.NepaliDateBSYear.Text);

            // The three statements run as one command. Every earlier record for the customer has
            // IsLastRecord cleared before the new row is inserted, and the customer's own
            // TapStatusId is then set to the status just saved.
            strSQLQuery = @"UPDATE TapStatusChangeRecords SET IsLastRecord=0 WHERE CustomerId=@CustomerId;
                    INSERT INTO TapStatusChangeRecords(StatusChangeDateAD, StatusChangeDateBS, FiscalYearId, CustomerId, 
                        TapStatusId, Remarks, EntryByUserId) 
                    SELECT @StatusChangeDateAD, @StatusChangeDateBS, @FiscalYearId, @CustomerId, 
                        @TapStatusId, @Remarks, @EntryByUserId;
                    UPDATE CustomersInfo SET TapStatusId=@TapStatusId WHERE CustomerId=@CustomerId;";

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@StatusChangeDateAD", Convert.ToDateTime(strEnglishDate));
                myCommand.Parameters.AddWithValue("@StatusChangeDateBS", strNepaliDate);
                myCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearIdHiddenField.Value);

                myCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());
                myCommand.Parameters.AddWithValue("@TapStatusId", this.TapStatusComboBox.SelectedItem.Value);
                myCommand.Parameters.AddWithValue("@Remarks", this.RemaksTextField.Text.Trim());
                myCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(myCommand);
                    MessageBoxClass.ShowInformationMessage("धाराको अवस्था परिवर्तन गरीएको छ ।");
                    this.RemaksTextField.Clear();
                    this.CustomerCodeTextField.Focus();

                    // The grid is reloaded to show the new row; the remarks are cleared, but the
                    // customer code and date stay in place.
                    this.LoadTapStatusChangeDetails(this.CustomerIdHiddenField.Value.ToString());
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", oSqlException.Number.ToString(), oSqlException.Message));
                    return;
                }
            }
        }

        #endregion Save Events      
            
        #region TextChanged Events
        
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (this.CustomerCodeTextField.Text.Trim() != "")
            {
                // IsCustomerAvailable also fills CustomerNameTextField as a side effect, so the
                // name is already shown when the other lookups run.
                if (IsCustomerAvailable(this.CustomerCodeTextField.Text.Trim()))
                {
                    this.CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(this.CustomerCodeTextField.Text.Trim());
                    this.CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(this.CustomerCodeTextField.Text.Trim());
                    this.TapStatusComboBox.SelectedItem.Value = DataExtractionClass.GetCustomerTapStatus(this.CustomerCodeTextField.Text.Trim());

                    // Any notes stored for the customer are shown as an information message right
                    // after the lookups.
                    string notesExist = DataExtractionClass.GetNotes(this.CustomerIdHiddenField.Value.ToString());
                    if (notesExist != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notesExist);
                    }
                }
                else
                { 
                    // An unknown code clears the id, code and address fields. The name field is
                    // already blank because the failed lookup wrote an empty name into it.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    this.CustomerIdHiddenField.Clear();
                    this.CustomerCodeTextField.Clear();
                    this.CustomerAddressTextField.Clear();
                }
            }
            else
            {
                this.CustomerIdHiddenField.Clear();
                this.CustomerNameTextField.Clear();
                this.CustomerAddressTextField.Clear();       
            }
            // This runs on every branch, so a cleared id reloads the grid with an empty
            // CustomerId.
            LoadTapStatusChangeDetails(this.CustomerIdHiddenField.Value.ToString());
        }

        #endregion TextChanged Events

        #region DirectMethod

        [DirectMethod]
        public void RemoveRecord(string selectedId)
        {
            // Deletes one record, marks the customer's highest-id remaining record as the last
            // one, and copies that record's TapStatusId onto CustomersInfo. Example: records 10,
            // 12 and 15 exist and 15 is removed, so 12 becomes the last record and supplies the
            // status. If no records remain, MAX returns NULL, no row is marked, and ISNULL sets
            // the status to 1.
            string strSQLQuery = @"DELETE FROM TapStatusChangeRecords WHERE TapStatusChangeRecordId=@TapStatusChangeRecordId;
                            UPDATE TapStatusChangeRecords SET IsLastRecord=1 
                            WHERE TapStatusChangeRecordId = (SELECT MAX(TapStatusChangeRecordId) 
                                                                FROM TapStatusChangeRecords WHERE CustomerId=@CustomerId);
                            UPDATE CustomersInfo SET TapStatusId=ISNULL((SELECT TapStatusId FROM TapStatusChangeRecords 
                                WHERE TapStatusChangeRecordId = (SELECT MAX(TapStatusChangeRecordId) 
                                                                FROM TapStatusChangeRecords WHERE CustomerId=@CustomerId)), 1) 
                            WHERE CustomerId=@CustomerId;";

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@TapStatusChangeRecordId", selectedId);
                // The customer comes from the hidden field, not from the deleted row, so the field
                // must still hold the customer whose history is shown in the grid.
                myCommand.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());

                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(myCommand);
                    LoadTapStatusChangeDetails(this.CustomerIdHiddenField.Value.ToString());
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowErrorMessage(oSqlException.Message, true, "NP");
                    return;
                }
            }        
        }

        #endregion DirectMethod


        #region General Methods
     
        private bool IsCustomerAvailable(string customerCode)
        {
            // Returns true only when the name lookup gives a non-blank name. The lookup reads the
            // code field itself, and the caller has already checked that field is non-empty.
            if (customerCode != "")
            {
                this.CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(this.CustomerCodeTextField.Text.Trim());

                if (this.CustomerNameTextField.Text.Trim() == "")
                { return false; }
                else { return true; }
            }
            else
                return false;
        }

        #endregion General Methods

        #region Direct Methods

        /// <summary>
        /// Lets client script trigger the same validation and save path as the button.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            this.SaveButton_Click();
        }

        #endregion

        #region Nepali Date Converter
        
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] splitedString = new string[3];

            string tmpNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);                   //Get Current Nepali Date

            // The converter's result is split on '/' into at most three parts, which are read as
            // year, month and day in that order.
            splitedString = tmpNepaliDate.Split(new char[] { '/' }, 3);                                       //Splite the date
            this.NepaliDateBSDate.Text = splitedString[2];
            this.NepaliDateBSMonth.Text = splitedString[1];
            this.NepaliDateBSYear.Text = splitedString[0];
        }

        #endregion Nepali Date Converter       
       
       #region Data Loaders

        protected void LoadTapStatusChangeDetails(string customerId)
        {
            // The parameters are cleared first so that repeated loads do not add duplicate
            // CustomerId parameters.
            this.TapStatusChangeSqlDataSource.SelectParameters.Clear();
            this.TapStatusChangeSqlDataSource.SelectParameters.Add("CustomerId", customerId);
            this.TapStatusChangeSqlDataSource.SelectCommand = @"SELECT * FROM TapStatusChangeRecordsView WHERE CustomerId=@CustomerId;";
            this.TapStatusChangeStore.DataBind();
        }

        #endregion Data Loaders
    }
}
