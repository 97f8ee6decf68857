/*
 * Adds or edits one incoming-letter record in an Ext.NET form. On first load Page_Load fills the
 * entry date with today's Nepali date and then picks a mode. In edit mode it hides the add and
 * reset buttons, stores the record id and loads the row through LoadDetails; in add mode it hides
 * the save button. AddNewButton_Click and SaveButton_Click run the same validation chain and write
 * the row with a parameterised INSERT or UPDATE. If a file was attached, they then store it as
 * IL-{record id}.jpg in a folder named after the current database. Dates are stored as
 * slash-joined Nepali date strings, which LoadDetails and LoadCurrentNepaliDate split back into
 * year, month and day.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.OfficeAdministration.IncomingLetters
{
    public partial class LetterAddModify : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // DirectEvent button clicks arrive as Ajax requests, so the icon is registered only on
            // full page requests.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon((Icon)455);
            }

            if (!IsPostBack)
            {
                // Captured once on first load; inserts and updates take EntryByUserId from the
                // session. A session without UserId makes this line throw.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Today's date comes from DataExtractionClass.GetServerDate rather than
                // DateTime.Now, and its time part is dropped before conversion.
                DateTime todayDate = DataExtractionClass.GetServerDate();
                LoadCurrentNepaliDate(todayDate.Date);

                // Any formType other than exactly "EditForm", including a missing one, opens the
                // form in add mode.
                string FormType = Request["formType"];
                if (FormType == "EditForm")
                {
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0 and throws on non-numeric
                    // text; SaveButton_Click later sends this value as @RecordId.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    RecordNumberTextField.Focus();
                }
            }
        }

        /// <summary>
        /// Validation stops at the first failure and focuses the field named in the message call.
        /// The order is: fiscal year, the three entry-date parts, that they form a real date, that
        /// the date falls in the chosen fiscal year, then the three letter-date parts and whether
        /// they form a real date.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate");
                return;
            }

            // FormatedDate builds the stored Nepali date string, and ConvertToEnglishDate returns
            // "" for a date that doesn't exist, which the next check relies on.
            string nepDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string engDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (engDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            // Convert.ToDateTime parses engDate with the server's current culture; only the entry
            // date is checked against the fiscal year, never the letter date.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDate), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            if (LetterMonthField.Text == "" || LetterDateField.Text == "" || LetterYearField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "LetterDateField");
                return;
            }

            string nepLetterDate = FormProcessingClass.FormatedDate(LetterMonthField.Text, LetterDateField.Text, LetterYearField.Text);
            // engLetterDate serves only as a validity test; just the Nepali form of the letter
            // date is stored.
            string engLetterDate = FormProcessingClass.ConvertToEnglishDate(LetterMonthField.Text, LetterDateField.Text, LetterYearField.Text);
            if (engLetterDate=="")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("LetterDateField");
                return;
            }

            // SCOPE_IDENTITY() after the INSERT returns the new RecordId in the same round trip,
            // and that id names the attachment file below.
            string sqlText = @"INSERT INTO IncomingLetterRecords(RecordNumber, FiscalYearId, DateAD, DateBS, NumberOfLetters, LetterDateBS, 
                                SenderName, SenderAddress, Particulars, ReceivedByStaffId, Remarks, EntryByUserId)
                    SELECT @RecordNumber, @FiscalYearId, @DateAD, @DateBS, @NumberOfLetters, @LetterDateBS, 
                                @SenderName, @SenderAddress, @Particulars, @ReceivedByStaffId, @Remarks, @EntryByUserId;
                    SELECT SCOPE_IDENTITY();";

            System.Data.SqlClient.SqlCommand dCmd = new System.Data.SqlClient.SqlCommand(sqlText);
            dCmd.Parameters.AddWithValue("@RecordNumber", RecordNumberTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
            dCmd.Parameters.AddWithValue("@DateAD", engDate); 
            dCmd.Parameters.AddWithValue("@DateBS", nepDate);
            dCmd.Parameters.AddWithValue("@NumberOfLetters", NumberOfLettersField.Text.Trim());
            dCmd.Parameters.AddWithValue("@LetterDateBS", nepLetterDate);
            dCmd.Parameters.AddWithValue("@SenderName", SenderNameTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@SenderAddress", SenderAddressTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@Particulars", ParticularsTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@ReceivedByStaffId", StaffNameComboBox.SelectedItem.Value);            
            dCmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

            try
            {
                // Convert.ToString maps a null or DBNull scalar to "", which is treated as a
                // rejected insert and answered with a warning that focuses no field.
                string dataId = Convert.ToString(DatabaseOperationClass.GetScalarValue(dCmd));
                if (dataId== "")
                {
                    MessageBoxClass.ShowWarningMessage("<b> यो दर्ता नं. प्रयोग भईसकेको छ ।</b> <br/>कृपया अर्को दर्ता नं. राख्नुहोस् ।", false, "");
                    return;
                }

                // The row is already inserted by now, so if storing the attachment fails the
                // method returns with the record kept but without the success message or form
                // reset.
                if (AttachedFileField.PostedFile.FileName!="")
                {
                    // DB_NAME() makes the folder name follow the current database, giving each
                    // database its own document folder under the fixed D: path.
                    string strPhysicalRootLocation = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                    string customerDocsPhysicalPathLocation = string.Format(@"D:\Database Backup\Customer Docs\{0}", strPhysicalRootLocation);

                    try
                    {
                        // CreateDirectory does nothing when the folder already exists; an
                        // IOException is reported with an error message and ends the method.
                        System.IO.Directory.CreateDirectory(customerDocsPhysicalPathLocation);
                    }
                    catch (System.IO.IOException)
                    {
                        MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP");
                        return;
                    }

                    try
                    {
                        // The name is IL-{RecordId}.jpg whatever type the uploaded file has;
                        // SaveButton_Click builds the same name for the same record.
                        string attachedFileName = string.Format("IL-{0}.jpg", dataId);
                        // The upload is first written under /Resources/TempFiles in the site, and
                        // ResizeAndSaveImage then takes that file name and writes its output into
                        // the database-named folder; only HttpException is caught around these two
                        // steps.
                        this.AttachedFileField.PostedFile.SaveAs(Server.MapPath(string.Format(@"/Resources/TempFiles/{0}", attachedFileName)));

                        FormProcessingClass.ResizeAndSaveImage(attachedFileName, string.Format(@"{0}\{1}", customerDocsPhysicalPathLocation, attachedFileName), 500, 0);
                    }
                    catch (HttpException ex)
                    {
                        MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                        return;
                    }
                }

                MessageBoxClass.ShowInformationMessage("पत्र दर्ता गरिएको छ ।", false, "");
                // Reset clears the panel so the next letter can be entered in the same window.
                AddModifyFormPanel.Reset();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                return;
            }
            finally
            {
                // dCmd is disposed here on every path, including the early returns inside the try.
                dCmd.Dispose();
            }
        }

        /// <summary>
        /// Runs the same validation chain as AddNewButton_Click, so a change to one chain should be
        /// matched in the other.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (NepaliDateBSMonth.Text == "" || NepaliDateBSDate.Text == "" || NepaliDateBSYear.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "NepaliDateBSDate");
                return;
            }


            string nepDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            string engDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (engDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(engDate), FiscalYearComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonth");
                return;
            }

            if (LetterMonthField.Text == "" || LetterDateField.Text == "" || LetterYearField.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया सही मिति हाल्नुहोस् ।", false, "LetterDateField");
                return;
            }

            string nepLetterDate = FormProcessingClass.FormatedDate(LetterMonthField.Text, LetterDateField.Text, LetterYearField.Text);
            string engLetterDate = FormProcessingClass.ConvertToEnglishDate(LetterMonthField.Text, LetterDateField.Text, LetterYearField.Text);
            if (engLetterDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("LetterDateField");
                return;
            }

            // EntryByUserId is overwritten with the current session user on every edit, not kept
            // from the original insert.
            string sqlText = @"UPDATE IncomingLetterRecords SET RecordNumber=@RecordNumber, FiscalYearId=@FiscalYearId, 
                            DateAD=@DateAD, DateBS=@DateBS, NumberOfLetters=@NumberOfLetters, LetterDateBS=@LetterDateBS, 
                            SenderName=@SenderName, SenderAddress=@SenderAddress, Particulars=@Particulars, 
                            ReceivedByStaffId=@ReceivedByStaffId, Remarks=@Remarks, EntryByUserId=@EntryByUserId
                    WHERE RecordId=@RecordId;";

            System.Data.SqlClient.SqlCommand dCmd = new System.Data.SqlClient.SqlCommand(sqlText);
            dCmd.Parameters.AddWithValue("@RecordNumber", RecordNumberTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
            dCmd.Parameters.AddWithValue("@DateAD", engDate);
            dCmd.Parameters.AddWithValue("@DateBS", nepDate);

            dCmd.Parameters.AddWithValue("@NumberOfLetters", NumberOfLettersField.Text.Trim());
            dCmd.Parameters.AddWithValue("@LetterDateBS", nepLetterDate);
            dCmd.Parameters.AddWithValue("@SenderName", SenderNameTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@SenderAddress", SenderAddressTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@Particulars", ParticularsTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@ReceivedByStaffId", StaffNameComboBox.SelectedItem.Value);
            dCmd.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
            dCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
            dCmd.Parameters.AddWithValue("@RecordId", SelectedId.Value.ToString());

            try
            {
                // The affected-row count is compared as a string: "1" means the matching row was
                // updated, and any other count, such as "0" when no row has that RecordId, is
                // shown as the error text.
                string actionStatus = Convert.ToString(DatabaseOperationClass.ExecuteNonQuery(dCmd));

                if (actionStatus == "1")
                {
                    if (AttachedFileField.PostedFile.FileName != "")
                    {
                        string strPhysicalRootLocation = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                        string customerDocsPhysicalPathLocation = string.Format(@"D:\Database Backup\Customer Docs\{0}", strPhysicalRootLocation);

                        try
                        {
                            System.IO.Directory.CreateDirectory(customerDocsPhysicalPathLocation);
                        }
                        catch (System.IO.IOException)
                        {
                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true, "NP");
                            return;
                        }

                        try
                        {
                            // This targets the same IL-{RecordId}.jpg name the insert used, so the
                            // record keeps a single attachment name across edits.
                            string attachedFileName = string.Format("IL-{0}.jpg", SelectedId.Value.ToString());
                            this.AttachedFileField.PostedFile.SaveAs(Server.MapPath(string.Format(@"/Resources/TempFiles/{0}", attachedFileName)));
                            FormProcessingClass.ResizeAndSaveImage(attachedFileName, string.Format(@"{0}\{1}", customerDocsPhysicalPathLocation, attachedFileName), 500, 0);
                        }
                        catch (HttpException ex)
                        {
                            MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                            return;
                        }
                    }

                    MessageBoxClass.ShowInformationMessage("पत्र दर्ता सम्पादन गरिएको छ ।", true, "");
                }
                else
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(actionStatus, false, "");
                    return;
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                return;
            }
            finally
            {
                dCmd.Dispose();
            }
        }

        /// <summary>
        /// Fills the form from the row whose RecordId equals SelectedId; if no row matches, the
        /// fields keep their current values.
        /// </summary>
        protected void LoadDetails()
        {
            if (SelectedId.Value == null)
            {
                return;
            }

            string sqlText = "SELECT * FROM IncomingLetterRecords WHERE RecordId=@RecordId;";
            System.Data.SqlClient.SqlCommand dCmd = new System.Data.SqlClient.SqlCommand(sqlText);
            dCmd.Parameters.AddWithValue("@RecordId", SelectedId.Value);

            try
            {
                DataTable rTable = DatabaseOperationClass.GetDataTable(dCmd);

                if (rTable.Rows.Count > 0)
                {
                    RecordNumberTextField.Text = rTable.Rows[0]["RecordNumber"].ToString();
                    FiscalYearComboBox.SelectedItem.Value = rTable.Rows[0]["FiscalYearId"].ToString();

                    string recDate = rTable.Rows[0]["DateBS"].ToString();
                    NumberOfLettersField.Text = rTable.Rows[0]["NumberOfLetters"].ToString();
                    string recLDate = rTable.Rows[0]["LetterDateBS"].ToString();
                    SenderNameTextField.Text = rTable.Rows[0]["SenderName"].ToString();
                    SenderAddressTextField.Text = rTable.Rows[0]["SenderAddress"].ToString();

                    ParticularsTextField.Text = rTable.Rows[0]["Particulars"].ToString();

                    StaffNameComboBox.SelectedItem.Value = rTable.Rows[0]["ReceivedByStaffId"].ToString();
                    RemarksTextField.Text = rTable.Rows[0]["Remarks"].ToString();

                    string[] nepDate = new string[3];
                    string[] nepLDate = new string[3];

                    // Stored dates are split on '/' into at most three parts in year, month, day
                    // order, so "2080/05/12" gives year 2080, month 05, day 12. A value with fewer
                    // than three parts makes the indexing below throw, and only SqlException is
                    // caught here.
                    nepDate = recDate.Split(new char[] { '/' }, 3);
                    nepLDate = recLDate.Split(new char[] { '/' }, 3);

                    NepaliDateBSYear.Text = nepDate[0];
                    NepaliDateBSMonth.Text = nepDate[1];
                    NepaliDateBSDate.Text = nepDate[2];

                    LetterYearField.Text = nepLDate[0];
                    LetterMonthField.Text = nepLDate[1];
                    LetterDateField.Text = nepLDate[2];
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // The SQL error number and message are joined as "{number} ~ {message}".
                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                return;
            }
            finally
            {
                dCmd.Dispose();
            }
        }

        /// <summary>
        /// Expects ConvertToNepaliDate to return year/month/day joined by '/', the same layout
        /// LoadDetails reads, and fills only the entry-date fields, leaving the letter-date fields
        /// as they are.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliCurrentDateInMyPicker = new string[3];
            string nepaliCurrentDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            nepaliCurrentDateInMyPicker = nepaliCurrentDate.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = nepaliCurrentDateInMyPicker[2];
            NepaliDateBSMonth.Text = nepaliCurrentDateInMyPicker[1];
            NepaliDateBSYear.Text = nepaliCurrentDateInMyPicker[0];
        }
    }
}
