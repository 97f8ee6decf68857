/*
 * Adds or edits one row of the OutgoingLetterRecords table through an Ext.Net form. Page_Load
 * fills the Nepali (BS) date boxes with today's server date. When formType is EditForm, it also
 * stores selectedId in a hidden field and lets LoadDetails overwrite the form with that row.
 * AddNewButton_Click and SaveButton_Click run the same checks in the same order: a fiscal year is
 * chosen, all three date parts are filled, and the date converts to an AD date inside that fiscal
 * year. They then run a parameterized INSERT or UPDATE, and only after that succeeds is an
 * optional attached image stored as OL-{RecordId}.jpg in a folder named after the current
 * database.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ext.Net;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Utils = IxtaBex.ApplicationLogic.Utility.FormProcessingClass;

namespace IxtaBex.Sites.OfficeAdministration.OutgoingLetters
{
    public partial class LetterAddModify : BasePageClass
    {
        /// <summary>
        /// Runs its setup only on the first request; postbacks and DirectEvents keep whatever the
        /// user has entered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration is skipped on Ext.Net AJAX requests, because those only build a
            // partial response.
            if (!X.IsAjaxRequest) ResourceManager1.RegisterIcon(Icon.PageWhite);
            
            if (!IsPostBack)
            {
                //----- Get The Logged User's UserId and Store It In Hidden Field ------
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                //----- Find Current NepaliDate and Load it as default NepaliDate -----
                DateTime currentServerDate = DataExtractionClass.GetServerDate();
                // The default date is loaded before LoadDetails, so in edit mode the stored date
                // then replaces it.
                LoadCurrentNepaliDate(currentServerDate.Date);
                
                //--- Hide Add and Reset Button if EditForm ---
                if (Request["formType"] == "EditForm")
                {
                    //--- Common Settings ---
                    this.AddNewButton.Hidden = true;
                    // In edit mode only SaveButton is left visible, so changes are saved through
                    // SaveButton_Click.
                    this.ResetButton.Hidden = true;
                    //--- Assign The Selected Record Id Value to its respective hidden field ---
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    //--- Load the details from the getting selected record id ---
                    LoadDetails();
                }
                else
                {
                    // In add mode SaveButton is hidden, so new letters go through
                    // AddNewButton_Click.
                    this.SaveButton.Hidden = true;
                    //--- Set The Initial Focus On RecordNumberTextField ---
                    this.RecordNumberTextField.Focus();
                }
            }
        }
        /// <summary>
        /// Validates the form, inserts a new row and reads back its identity; the identity names
        /// the image file, so the attachment can only be stored after the insert.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // Each check shows a message and returns, so every later step can assume the earlier
            // checks passed.
            if (this.FiscalYearComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowFiscalYearEmptyMessage(); return;
            }
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate"); return;
            }

            // formattedDate is the string stored in DateBS; LoadDetails later splits it on '/' and
            // reads the parts as year, month and day.
            string formattedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            // An empty result from ConvertToEnglishDate marks a date with no valid conversion,
            // which the next check catches.
            string validEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            //--- Check For Nepali Date ---
            if (validEnglishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate"); return;
            }
            //--- Check If The Entered 'Date' Is In Valid Fiscal Year Range ---
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(validEnglishDate), this.FiscalYearComboBox.SelectedItem.Value)) 
            { 
                // Reached when the converted AD date falls outside the selected fiscal year, so no
                // row is written.
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth"); return;
            }

            //--- Get The Details Entered In The Form ---
            #region Details

            string commandText = @"INSERT INTO OutgoingLetterRecords(RecordNumber, FiscalYearId, DateAD, DateBS, NumberOfLetters, 
                                ReceiverName, ReceiverAddress, Particulars, Remarks, EntryByUserId)
                    SELECT @RecordNumber, @FiscalYearId, @DateAD, @DateBS, @NumberOfLetters, 
                                @ReceiverName, @ReceiverAddress, @Particulars, @Remarks, @EntryByUserId;
                    SELECT SCOPE_IDENTITY();";

            // Written as INSERT ... SELECT followed by SELECT SCOPE_IDENTITY(), so one scalar call
            // both adds the row and returns the identity of the new row.
            using (SqlCommand insertCommand = new SqlCommand(commandText))
            {
            // Every value is trimmed text passed as a string parameter, so SQL Server converts
            // values such as NumberOfLetters and the dates to the column types; a failed
            // conversion raises a SqlException handled below.
            insertCommand.Parameters.AddWithValue("@RecordNumber", RecordNumberTextField.Text.Trim());
            insertCommand.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearComboBox.SelectedItem.Value);
            insertCommand.Parameters.AddWithValue("@DateAD", validEnglishDate);
            insertCommand.Parameters.AddWithValue("@DateBS", formattedDate);
            insertCommand.Parameters.AddWithValue("@NumberOfLetters", NumberOfLettersField.Text.Trim());
            insertCommand.Parameters.AddWithValue("@ReceiverName", ReceiverNameTextField.Text.Trim());
            insertCommand.Parameters.AddWithValue("@ReceiverAddress", ReceiverAddressTextField.Text.Trim());
            insertCommand.Parameters.AddWithValue("@Particulars", ParticularsTextField.Text.Trim());
            insertCommand.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
            // The entering user comes from the session, not from LoggedUserIdHiddenField.
            insertCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
            #endregion

            //--- Try To Execute The InsertCommand ---
            try
            {
                // Convert.ToString turns a null or DBNull scalar into an empty string, which the
                // next check treats as a rejected insert.
                string insertedIden = Convert.ToString(DatabaseOperationClass.GetScalarValue(insertCommand));
                // On an empty identity a warning is shown and the form keeps its values, so the
                // record number can be changed and sent again.
                if (insertedIden == "")
                {
                    MessageBoxClass.ShowWarningMessage("<b> यो चलानी नं. प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को चलानी नं. राख्नुहोस् ।", false, ""); return;
                }
                //-- Only if Attached File Is there ---
                if (AttachedFileField.PostedFile.FileName != "")
                {
                    //--- Image File Upload ---
					#region Image Upload
                    string subFolderName;
                    // The folder is named after the current database, which keeps attachments for
                    // different databases apart.
                    string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                    string folderPath = string.Format(@"D:\Database Backup\Customer Docs\{0}", databaseName);

                    try
                    {
                        // CreateDirectory does nothing if the folder already exists. An
                        // IOException, such as a missing drive, ends the handler after the row has
                        // already been inserted.
                        System.IO.Directory.CreateDirectory(folderPath);
                    }
                    catch (System.IO.IOException) { MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP"); return; }

                    try
                    {
                        // Naming the file OL-{identity}.jpg ties the image to the new row; the
                        // .jpg name is used whatever type the upload has.
                        subFolderName = string.Format("OL-{0}.jpg", insertedIden);
                        //--- Save The File In Temp Folder, Resize and Upload It ---
                        AttachedFileField.PostedFile.SaveAs(Server.MapPath(string.Format("/Resources/TempFiles/{0}", subFolderName)));
                        // The upload is first saved under /Resources/TempFiles with the same name,
                        // and ResizeAndSaveImage is given that name, the final path, and the size
                        // arguments 500 and 0.
                        FormProcessingClass.ResizeAndSaveImage(subFolderName, string.Format(@"{0}\{1}", folderPath, subFolderName), 500, 0);
                    }
                    catch (HttpException ex) { MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP"); return; }
                    #endregion
                }
                //----- If All The Data Entry And Image Files Are Uploaded, Show Data Entry Success Message -----
                MessageBoxClass.ShowInformationMessage("पत्र चलानी गरिएको छ ।", false, "");
                // The form is reset only after a successful insert; every failure path returns
                // earlier and keeps the entered values.
                AddModifyFormPanel.Reset();
            }
            catch (SqlException ex)
            {
                // SQL errors from the insert, including failed type conversions, are shown through
                // the user-friendly message box.
                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, ""); return;
            }
            }
        }
        /// <summary>
        /// Runs the same checks as AddNewButton_Click, then updates the row whose RecordId is in
        /// SelectedId; an attached image is named from SelectedId instead of a returned identity.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (this.FiscalYearComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowFiscalYearEmptyMessage(); return;
            }
            if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate"); return;
            }

            string formattedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string validEnglishDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            //--- Check For Nepali Date ---
            if (validEnglishDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate"); return;
            }
            //--- Check If The Entered 'Date' Is In Valid Fiscal Year Range ---
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(validEnglishDate), this.FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth"); return;
            }

            //--- Generate The Database Update Command ---
            string commandText = @"UPDATE OutgoingLetterRecords SET RecordNumber=@RecordNumber, FiscalYearId=@FiscalYearId, 
                            DateAD=@DateAD, DateBS=@DateBS, NumberOfLetters=@NumberOfLetters,
                            ReceiverName=@ReceiverName, ReceiverAddress=@ReceiverAddress, Particulars=@Particulars, 
                            Remarks=@Remarks, EntryByUserId=@EntryByUserId
                    WHERE RecordId=@RecordId;";

            #region Details

            // Every editable column is overwritten, and EntryByUserId becomes the current session
            // user.
            using (SqlCommand updateCommand = new SqlCommand(commandText))
            {
            updateCommand.Parameters.AddWithValue("@RecordNumber", RecordNumberTextField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@FiscalYearId", this.FiscalYearComboBox.SelectedItem.Value);
            updateCommand.Parameters.AddWithValue("@DateAD", validEnglishDate);
            updateCommand.Parameters.AddWithValue("@DateBS", formattedDate);
            updateCommand.Parameters.AddWithValue("@NumberOfLetters", NumberOfLettersField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@ReceiverName", ReceiverNameTextField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@ReceiverAddress", ReceiverAddressTextField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@Particulars", ParticularsTextField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
            updateCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
            // RecordId comes from the hidden field set in Page_Load, so this update depends on the
            // page having been opened as EditForm.
            updateCommand.Parameters.AddWithValue("@RecordId", SelectedId.Value.ToString());
            #endregion

            //--- Try To Execute The UpdateCommand ---
            try
            {
                // The affected-row count is converted to text; "1" means exactly one row with that
                // RecordId was updated.
                string affectedRows = Convert.ToString(DatabaseOperationClass.ExecuteNonQuery(updateCommand));

                if (affectedRows == "1")
                {
                    //-- Only if Attached File Is there ---
                    if (AttachedFileField.PostedFile.FileName != "")
                    {
                        //--- Image File Upload ---
						#region Image Upload
                        string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                        string folderPath = string.Format(@"D:\Database Backup\Customer Docs\{0}", databaseName);

                        try
                        {
                            System.IO.Directory.CreateDirectory(folderPath);
                        }
                        catch (System.IO.IOException) { MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP"); return; }

                        try
                        {
                            // Uses the same OL-{id}.jpg naming as the insert path, so the stored
                            // image stays tied to this RecordId.
                            string subFolderName = string.Format("OL-{0}.jpg", SelectedId.Value.ToString());
                            //--- Save The File In Temp Folder, Resize and Upload It ---
                            AttachedFileField.PostedFile.SaveAs(Server.MapPath(string.Format("/Resources/TempFiles/{0}", subFolderName)));
                            // Utils is an alias for FormProcessingClass, so this is the same
                            // resize call as in AddNewButton_Click.
                            Utils.ResizeAndSaveImage(subFolderName, string.Format(@"{0}\{1}", folderPath, subFolderName), 500, 0);
                        }
                        catch (HttpException ex) { MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP"); return; }
                        #endregion
                    }

                    //----- If All The Data Entry And Image Files Are Uploaded, Show Data Entry Success Message -----
                    MessageBoxClass.ShowInformationMessage("पत्र चलानी सम्पादन गरिएको छ ।", true, "");
                }
                else
                {
                    // Any other count, for example "0" when no row has that RecordId, is shown as
                    // the message text itself.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(affectedRows, false, ""); return;
                }
            }
            catch (SqlException ex)
            {
                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, ""); return;
            }
            }
        }
        /// <summary>
        /// Reads the row for SelectedId and copies its columns into the form; in this page it is
        /// called only from Page_Load in edit mode.
        /// </summary>
        protected void LoadDetails()
        {
            if (this.SelectedId.Value == null) return;
            
            string commandText = @"SELECT * FROM OutgoingLetterRecords WHERE RecordId=@RecordId;";

            using (SqlCommand selectCommand = new SqlCommand(commandText))
            {
            selectCommand.Parameters.AddWithValue("@RecordId", this.SelectedId.Value);
            //--- Load The Form With The Selected Record's Details ---
            try
            {
                using (DataTable detailsDataTable = DatabaseOperationClass.GetDataTable(selectCommand))
                {
                // If no row matches, the form keeps its defaults, including today's date.
                if (detailsDataTable.Rows.Count > 0)
                {
                    RecordNumberTextField.Text = detailsDataTable.Rows[0]["RecordNumber"].ToString();//--- 'RecordNumber' column of 'OutgoingLetterRecords' table ---
                    // Setting SelectedItem.Value selects the fiscal year by its Id, not by its
                    // displayed text.
                    this.FiscalYearComboBox.SelectedItem.Value = detailsDataTable.Rows[0]["FiscalYearId"].ToString();//--- 'FiscalYearId' column of 'OutgoingLetterRecords' table ---
                    string dateBS = detailsDataTable.Rows[0]["DateBS"].ToString();//--- 'DateBS' column of 'OutgoingLetterRecords' table ---
                    NumberOfLettersField.Text = detailsDataTable.Rows[0]["NumberOfLetters"].ToString();//--- 'NumberOfLetters' column of 'OutgoingLetterRecords' table ---
                    ReceiverNameTextField.Text = detailsDataTable.Rows[0]["ReceiverName"].ToString();//--- 'ReceiverName' column of 'OutgoingLetterRecords' table ---
                    ReceiverAddressTextField.Text = detailsDataTable.Rows[0]["ReceiverAddress"].ToString();//--- 'ReceiverAddress' column of 'OutgoingLetterRecords' table ---
                    ParticularsTextField.Text = detailsDataTable.Rows[0]["Particulars"].ToString();//--- 'Particulars' column of 'OutgoingLetterRecords' table ---
                    RemarksTextField.Text = detailsDataTable.Rows[0]["Remarks"].ToString();//--- 'Remarks' column of 'OutgoingLetterRecords' table ---
                    
                    //--- Extract each part of date seperately
                    string[] formattedDate = new string[3];

                    //--- Fill in all the date Txtboxes from existing database ---
                    formattedDate = dateBS.Split(new char[] { '/' }, 3);
                    // Split(…, 3) gives at most three parts, read as year, month and day. For
                    // example, a stored "2070/05/12" fills year 2070, month 05 and day 12. A value
                    // with fewer than two slashes throws IndexOutOfRangeException here.
                    this.NepaliDateBSYear.Text = formattedDate[0];
                    this.NepaliDateBSMonth.Text = formattedDate[1];
                    this.NepaliDateBSDate.Text = formattedDate[2];
                }
                }
            }
            catch (SqlException ex) { MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, ""); }
            }
        }
        /// <summary>
        /// Converts an AD date to a BS string and splits it on '/' into year, month and day,
        /// filling the three date boxes; Page_Load passes the server date with its time part
        /// removed.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] formattedDate = new string[3];//--- Extract each part of date seperately

            string nepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);
            formattedDate = nepaliDate.Split(new char[] { '/' }, 3);

            this.NepaliDateBSDate.Text = formattedDate[2];
            this.NepaliDateBSMonth.Text = formattedDate[1];
            this.NepaliDateBSYear.Text = formattedDate[0];
        }
    }
}
