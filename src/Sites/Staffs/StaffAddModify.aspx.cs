/*
 * Adds or edits one row of the StaffsInfo table through a web form. Page_Load picks the mode from
 * the formType request value. "EditForm" stores selectedId in the SelectedId hidden field and
 * fills the controls through LoadUsersInfo, and any other value shows the add form.
 * AddNewButton_Click inserts a row, reads back the new StaffId, saves an optional photo named
 * after that id and then writes the photo path with a second UPDATE. SaveButton_Click rewrites
 * every column of the row keyed by SelectedId. The date of birth comes from the three NepaliDateBS
 * fields, and both save handlers require it to convert to an English date before they write.
 */
using System;
using System.Web;
using Ext.Net;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data.SqlClient;

namespace IxtaBex.Sites.Staffs
{
    public partial class StaffAddModify : IxtaBex.ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// On the first request this sets the page up for edit or add mode. Later DirectEvent
        /// postbacks skip that setup, so values the user has typed are not overwritten by a reload
        /// from the database.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page loads, not on the ajax requests that
            // DirectEvent handlers use.
            if (!X.IsAjaxRequest) this.ResourceManager1.RegisterIcon(Icon.ApplicationSideListMenu);
            if (!IsPostBack)
            {
                // The session must hold a UserId entry, because calling ToString on a missing
                // entry throws before any control is set up.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string formType = Request["formType"];
                if (formType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    // Convert.ToInt32 turns a missing selectedId into 0, so LoadUsersInfo then
                    // finds no row and the form stays blank. A non-numeric value throws a
                    // FormatException.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    // In edit mode the retire age may stay empty, because LoadUsersInfo loads the
                    // stored DateOfRetire directly instead of deriving it from the age.
                    RetireAgeField.AllowBlank = true;
                    LoadUsersInfo();
                }
                else
                {
                    // In add mode only AddNewButton can submit, so SaveButton, which needs an
                    // existing StaffId, is hidden.
                    SaveButton.Hidden = true;
                    JobRoleComboBox.Focus();
                }
            }
        }

        /// <summary>
        /// Validates the form, inserts a new staff row, stores the uploaded photo under the new id
        /// and then resets the form. Each failure shows a message and returns early.
        /// </summary>
        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // Status value "1" is the only one that does not need a resign date.
            // StaffStatusComboBox_Select uses the same value to hide the resign date and remarks
            // fields.
            if (StaffStatusComboBox.SelectedItem.Value != "1")
            {
                if (DateOfResignTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया राजीनामा/सेवा छोडेको मिति हाल्नुहोस् ।", false, "DateOfResignTextField");
                    return;
                }
            }

            DateTime transactionDate;

            // An empty result means the year, month and day do not form a valid date, so nothing
            // is written to the database.
            string nepaliDateConverted = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (nepaliDateConverted == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");

                return;
            }
            else
            {
                transactionDate = Convert.ToDateTime(nepaliDateConverted);
            }

            // This formatted text is the value stored as DateOfBirth. LoadUsersInfo later splits
            // it on '/' into year, month and day, so this format and that split must stay in step.
            string formatedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // The trailing SELECT SCOPE_IDENTITY() runs in the same batch and returns the identity
            // value this insert created. That value becomes the StaffId used for the photo file
            // name and the ImagePath update. ImagePath is not part of this insert because the file
            // name depends on that id.
            string sqlCommand = @"INSERT INTO StaffsInfo(JobRoleId, RoleId, RankOrder, StaffName, Address, ContactNumber, GenderId, DateOfBirth,
                                                    FatherName, NomineeName, RelationId, DateOfJoin, DateOfRetire, DateOfResign, 
                                                    CitizenshipNumber, CitizenshipIssueDistrictId, CitizenshipIssueDate, BankName, 
                                                    AccountNumber, Grade, StaffTypeId, StatusId, StaffNameEnglish, ProvidentFundNumber,
                                                    Remarks, NagarikLaganiFundNumber, BankName2, AccountNumber2, PANNumber,
                                                    AllowKarmachariSanchyeKosh, AllowSaSuKosh, AllowBima, AllowNagarikLaganiKosh, AllowKalyanKosh, AllowSasuKar) 
                            SELECT @JobRoleId, @RoleId, @RankOrder, @StaffName, @Address, @ContactNumber, @GenderId, @DateOfBirth,
                                                    @FatherName, @NomineeName, @RelationId, @DateOfJoin, @DateOfRetire, @DateOfResign, 
                                                    @CitizenshipNumber, @CitizenshipIssueDistrictId, @CitizenshipIssueDate, @BankName, 
                                                    @AccountNumber, @Grade, @StaffTypeId, @StatusId, @StaffNameEnglish, @ProvidentFundNumber,
                                                    @Remarks, @NagarikLaganiFundNumber, @BankName2, @AccountNumber2, @PANNumber,
                                                    @AllowKarmachariSanchyeKosh, @AllowSaSuKosh, @AllowBima, @AllowNagarikLaganiKosh, @AllowKalyanKosh, @AllowSasuKar;
                            SELECT SCOPE_IDENTITY();";

            // The command is disposed in the finally block below, so it is released on every path,
            // including the early returns inside the catch blocks.
            SqlCommand sqlComm = new SqlCommand(sqlCommand);
            try
            {
                sqlComm.Parameters.AddWithValue("@JobRoleId", JobRoleComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@RoleId", RoleComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@RankOrder", RankOrderField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@StaffName", StaffNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@Address", AddressTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@DateOfBirth", formatedDate);
                sqlComm.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                // A relation combo with no selected text stores NULL instead of the combo value,
                // so the nominee relation can be left unset.
                if (RelationComboBox.SelectedItem.Text == "")
                {
                    sqlComm.Parameters.AddWithValue("@RelationId", DBNull.Value);
                }
                else
                {
                    sqlComm.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                }
                sqlComm.Parameters.AddWithValue("@DateOfJoin", DateOfJoinTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@DateOfRetire", DateOfRetireTextField.Text);
                sqlComm.Parameters.AddWithValue("@DateOfResign", DateOfResignTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@CitizenshipIssueDistrictId", CitizenshipIssueDistrictComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@BankName", BankNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@AccountNumber", BankAccountNumberField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@Grade", GradeField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@StaffTypeId", StaffTypeComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@StatusId", StaffStatusComboBox.SelectedItem.Value);
                // UpperCaseWords is applied to the English name before storing it, while the other
                // text fields are only trimmed.
                sqlComm.Parameters.AddWithValue("@StaffNameEnglish", FormProcessingClass.UpperCaseWords(StaffNameEnglishTextField.Text));
                sqlComm.Parameters.AddWithValue("@ProvidentFundNumber", ProvidentFundNumber.Text.Trim());
                sqlComm.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@NagarikLaganiFundNumber", NagariklaganiKoshNumberField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@BankName2", BankName2TextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@AccountNumber2", BankAccountNumber2Field.Text.Trim());
                sqlComm.Parameters.AddWithValue("@PANNumber", PanNumberField.Text.Trim());
                // The six Allow flags are written straight from the checkbox values, and
                // LoadUsersInfo reads them back with Convert.ToBoolean.
                sqlComm.Parameters.AddWithValue("@AllowKarmachariSanchyeKosh", AllowKarmachariSanchyeKoshCheckBox.Value);
                sqlComm.Parameters.AddWithValue("@AllowSaSuKosh", AllowSaSuKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowBima", AllowBimaCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowNagarikLaganiKosh", AllowNagarikLaganiKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowKalyanKosh", AllowKalyanKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowSasuKar", AllowSasuKarCheckbox.Value);

                try
                {
                    // GetScalarValue runs the insert and returns the first column of the SELECT
                    // SCOPE_IDENTITY() result. For example, a new identity of 42 becomes the
                    // string "42" used below.
                    var staffId = Convert.ToString(DatabaseOperationClass.GetScalarValue(sqlComm));

                    string url;

                    // The photo is saved only after the insert, because its name needs the new id.
                    // For id 42 the virtual path is /Resources/AppsUpload/STF-42.jpg, and
                    // Server.MapPath turns it into a physical file path. The .jpg name is used
                    // whatever type of file was uploaded.
                    if (PhotoUpload.HasFile)
                    {
                        url = string.Format("/Resources/AppsUpload/STF-{0}.jpg", staffId);
                        PhotoUpload.PostedFile.SaveAs(Server.MapPath(string.Format("{0}", url)));
                    }
                    else
                    {
                        url = "";
                    }

                    // This update runs with or without a photo, so a new row without an upload
                    // gets an empty ImagePath.
                    sqlCommand = @"UPDATE StaffsInfo SET ImagePath=@ImagePath WHERE StaffId=@StaffId;";

                    using (var sqlComm1 = new SqlCommand(sqlCommand))
                    {
                        sqlComm1.Parameters.AddWithValue("@ImagePath", url);
                        sqlComm1.Parameters.AddWithValue("@StaffId", staffId);
                        try
                        {
                            // A failure here leaves the inserted staff row in place. The handler
                            // returns before the success message and before the form is reset.
                            DatabaseOperationClass.ExecuteNonQuery(sqlComm1);
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                            return;
                        }
                    }

                    MessageBoxClass.ShowInformationMessage("कर्मचारीको विवरण थपीएको छ ।", false, "");

                    // The form is cleared only after both statements have succeeded. The English
                    // name field is then set to a single space and the Nepali name field is
                    // cleared.
                    AddModifyFormPanel.Reset();
                    StaffNameEnglishTextField.Text = " ";
                    StaffNameTextField.Clear();
                }
                catch (SqlException ex)
                {
                    // This catch handles a SqlException from the insert itself. It shows the
                    // message, and the form keeps its values so the user can correct them and
                    // resubmit.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
            finally { if (sqlComm != null) sqlComm.Dispose(); }
        }

        /// <summary>
        /// Updates the existing row identified by SelectedId. It applies the same status and date
        /// checks as AddNewButton_Click, and also works out which image path to keep.
        /// </summary>
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // The same rule as in the add handler applies: any status other than "1" needs a
            // resign date before saving.
            if (StaffStatusComboBox.SelectedItem.Value != "1")
            {
                if (DateOfResignTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया राजीनामा/सेवा छोडेको मिति हाल्नुहोस् ।", false, "DateOfResignTextField");
                    return;
                }
            }

            DateTime transactionDate;

            string nepaliDateConverted = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (nepaliDateConverted == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");

                return;
            }
            else
            {
                transactionDate = Convert.ToDateTime(nepaliDateConverted);
            }

            string formatedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            string url;

            // A new upload overwrites STF-{id}.jpg for the existing StaffId, so a staff member
            // keeps a single photo file.
            if (PhotoUpload.HasFile)
            {
                int selectedStaffId;
                // If SelectedId is missing or not an integer, the handler returns silently: it
                // shows no message, saves no file and runs no update.
                if (SelectedId.Value == null || !int.TryParse(SelectedId.Value.ToString(), out selectedStaffId))
                {
                    return;
                }
                url = string.Format("/Resources/AppsUpload/STF-{0}.jpg", selectedStaffId);
                PhotoUpload.PostedFile.SaveAs(Server.MapPath(string.Format("{0}", url)));
            }
            else
            {
                // With no new upload, the path that LoadUsersInfo put into the hidden field is
                // reused. Without it, the UPDATE below would set ImagePath to an empty string.
                if (ImagePathHiddenField.Value.ToString() != "")
                {
                    url = ImagePathHiddenField.Value.ToString();
                }
                else
                {
                    url = "";
                }
            }

            // Every column is written, including ImagePath, so each field must carry its current
            // value. A control left empty replaces the stored value with an empty string or NULL.
            string sqlCommand = @"UPDATE StaffsInfo SET JobRoleId=@JobRoleId, RoleId=@RoleId, RankOrder=@RankOrder, StaffName=@StaffName, 
                                Address=@Address, ContactNumber=@ContactNumber, GenderId=@GenderId, DateOfBirth=@DateOfBirth,
                                FatherName=@FatherName, NomineeName=@NomineeName, RelationId=@RelationId, DateOfJoin=@DateOfJoin, 
                                DateOfRetire=@DateOfRetire, DateOfResign=@DateOfResign, CitizenshipNumber=@CitizenshipNumber, 
                                CitizenshipIssueDistrictId=@CitizenshipIssueDistrictId, CitizenshipIssueDate=@CitizenshipIssueDate, 
                                BankName=@BankName, AccountNumber=@AccountNumber, Grade=@Grade, StaffTypeId=@StaffTypeId, StatusId=@StatusId,
                                StaffNameEnglish=@StaffNameEnglish, ProvidentFundNumber=@ProvidentFundNumber, ImagePath=@ImagePath,
                                Remarks=@Remarks, NagarikLaganiFundNumber=@NagarikLaganiFundNumber, BankName2=@BankName2, 
                                AccountNumber2=@AccountNumber2, PANNumber=@PANNumber, AllowKarmachariSanchyeKosh=@AllowKarmachariSanchyeKosh,
                                AllowSaSuKosh=@AllowSaSuKosh, AllowBima=@AllowBima, AllowNagarikLaganiKosh=@AllowNagarikLaganiKosh, 
                                AllowKalyanKosh=@AllowKalyanKosh, AllowSasuKar=@AllowSasuKar      
                            WHERE StaffId=@StaffId;";

            using (SqlCommand sqlComm = new SqlCommand(sqlCommand))
            {
                sqlComm.Parameters.AddWithValue("@JobRoleId", JobRoleComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@RoleId", RoleComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@RankOrder", RankOrderField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@StaffName", StaffNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@Address", AddressTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@DateOfBirth", formatedDate);
                sqlComm.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                if (RelationComboBox.SelectedItem.Text == "")
                {
                    sqlComm.Parameters.AddWithValue("@RelationId", DBNull.Value);
                }
                else
                {
                    sqlComm.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                }
                sqlComm.Parameters.AddWithValue("@DateOfJoin", DateOfJoinTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@DateOfRetire", DateOfRetireTextField.Text);
                sqlComm.Parameters.AddWithValue("@DateOfResign", DateOfResignTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@CitizenshipIssueDistrictId", CitizenshipIssueDistrictComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@BankName", BankNameTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@AccountNumber", BankAccountNumberField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@Grade", GradeField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@StaffTypeId", StaffTypeComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@StatusId", StaffStatusComboBox.SelectedItem.Value);
                sqlComm.Parameters.AddWithValue("@StaffNameEnglish", FormProcessingClass.UpperCaseWords(StaffNameEnglishTextField.Text));
                sqlComm.Parameters.AddWithValue("@ProvidentFundNumber", ProvidentFundNumber.Text.Trim());
                sqlComm.Parameters.AddWithValue("@ImagePath", url);
                sqlComm.Parameters.AddWithValue("@Remarks", RemarksTextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@NagarikLaganiFundNumber", NagariklaganiKoshNumberField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@BankName2", BankName2TextField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@AccountNumber2", BankAccountNumber2Field.Text.Trim());
                sqlComm.Parameters.AddWithValue("@PANNumber", PanNumberField.Text.Trim());
                sqlComm.Parameters.AddWithValue("@AllowKarmachariSanchyeKosh", AllowKarmachariSanchyeKoshCheckBox.Value);
                sqlComm.Parameters.AddWithValue("@AllowSaSuKosh", AllowSaSuKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowBima", AllowBimaCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowNagarikLaganiKosh", AllowNagarikLaganiKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowKalyanKosh", AllowKalyanKoshCheckbox.Value);
                sqlComm.Parameters.AddWithValue("@AllowSasuKar", AllowSasuKarCheckbox.Value);
                // StaffId is passed as the string from the hidden field. It is the same value that
                // was checked above only when a photo was uploaded.
                sqlComm.Parameters.AddWithValue("@StaffId", SelectedId.Value.ToString());


                try
                {
                    // ExecuteNonQuery reports no row count here, so an id that matches no row
                    // still reaches the success message.
                    DatabaseOperationClass.ExecuteNonQuery(sqlComm);
                    MessageBoxClass.ShowInformationMessage("कर्मचारीको विवरण सम्पादन गरीएको छ ।", true, "");
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Message, false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Works out the retire date from the date of birth and the age typed into RetireAgeField,
        /// then writes it into DateOfRetireTextField as a Nepali date string.
        /// </summary>
        protected void RetireAgeField_Change(object sender, DirectEventArgs e)
        {
            int yeras;

            DateTime transactionDate;
            DateTime retireDate;

            // The entered date of birth is converted to an English DateTime so that .NET date
            // arithmetic can be applied to it.
            string nepaliDateConverted = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            if (nepaliDateConverted == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");

                return;
            }
            else
            {
                transactionDate = Convert.ToDateTime(nepaliDateConverted);
            }

            string formatedDate = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // The retire age must be a whole number: Convert.ToInt32 throws on blank or
            // non-numeric text. Each change event recomputes the date from scratch.
            yeras = Convert.ToInt32(RetireAgeField.Text.Trim());
            // AddYears keeps the month and day. For example, 1990-04-14 plus 58 gives 2048-04-14,
            // and 29 February moves to 28 February in a year that is not a leap year.
            retireDate = transactionDate.AddYears(yeras);

            // The English result is converted back so that the retire field holds the same kind of
            // date as the birth date fields.
            var finalretireDate = FormProcessingClass.ConvertToNepaliDate(retireDate);

            DateOfRetireTextField.Text = finalretireDate;
        }

        /// <summary>
        /// Shows or hides the resign date and remarks fields to match the selected status, using
        /// the same "1" rule as the save handlers.
        /// </summary>
        protected void StaffStatusComboBox_Select(object sender, DirectEventArgs e)
        {
            string active;

            active = StaffStatusComboBox.SelectedItem.Value;

            // Status "1" hides both fields. Any other status shows them, because the save handlers
            // then require a resign date.
            if (active == "1")
            {
                DateOfResignTextField.Hidden = true;
                RemarksTextField.Hidden = true;
            }
            else
            {
                DateOfResignTextField.Hidden = false;
                RemarksTextField.Hidden = false;
            }
        }

        /// <summary>
        /// Fills the form from the row whose StaffId equals SelectedId. It is called only from
        /// Page_Load in edit mode, before the user can edit anything.
        /// </summary>
        protected void LoadUsersInfo()
        {
            // Without a selected id there is no row to load, so the controls keep their defaults.
            if (SelectedId.Value == null) return;

            string sqlCmd = string.Empty;

            sqlCmd = @"SELECT * FROM StaffsInfo WHERE StaffId=@StaffId;";

            using (SqlCommand sqlComm = new SqlCommand(sqlCmd))
            {
                sqlComm.Parameters.AddWithValue("@StaffId", SelectedId.Value);
                try
                {
                    // Only the first row is read. StaffId is assumed to identify a single row, and
                    // zero rows leave the form unchanged.
                    using (var dr = DatabaseOperationClass.GetDataTable(sqlComm))
                    {
                        if (dr.Rows.Count > 0)
                        {
                            JobRoleComboBox.SelectedItem.Value = dr.Rows[0]["JobRoleId"].ToString();
                            RoleComboBox.SelectedItem.Value = dr.Rows[0]["RoleId"].ToString();
                            RankOrderField.Text = dr.Rows[0]["RankOrder"].ToString();
                            StaffNameTextField.Text = dr.Rows[0]["StaffName"].ToString();
                            AddressTextField.Text = dr.Rows[0]["Address"].ToString();
                            ContactNumberTextField.Text = dr.Rows[0]["ContactNumber"].ToString();
                            GenderComboBox.SelectedItem.Value = dr.Rows[0]["GenderId"].ToString();
                            var DateOfBirth = dr.Rows[0]["DateOfBirth"].ToString();
                            FatherNameTextField.Text = dr.Rows[0]["FatherName"].ToString();
                            NomineeNameTextField.Text = dr.Rows[0]["NomineeName"].ToString();
                            // A NULL RelationId becomes an empty string here, which leaves the
                            // relation combo with no value.
                            RelationComboBox.SelectedItem.Value = dr.Rows[0]["RelationId"].ToString();
                            DateOfJoinTextField.Text = dr.Rows[0]["DateOfJoin"].ToString();
                            DateOfRetireTextField.Text = dr.Rows[0]["DateOfRetire"].ToString();
                            DateOfResignTextField.Text = dr.Rows[0]["DateOfResign"].ToString();
                            CitizenshipNumberTextField.Text = dr.Rows[0]["CitizenshipNumber"].ToString();
                            CitizenshipIssueDistrictComboBox.SelectedItem.Value = dr.Rows[0]["CitizenshipIssueDistrictId"].ToString();
                            CitizenshipIssueDateTextField.Text = dr.Rows[0]["CitizenshipIssueDate"].ToString();
                            BankNameTextField.Text = dr.Rows[0]["BankName"].ToString();
                            BankAccountNumberField.Text = dr.Rows[0]["AccountNumber"].ToString();
                            GradeField.Text = dr.Rows[0]["Grade"].ToString();
                            StaffTypeComboBox.SelectedItem.Value = dr.Rows[0]["StaffTypeId"].ToString();
                            StaffStatusComboBox.SelectedItem.Value = dr.Rows[0]["StatusId"].ToString();
                            StaffNameEnglishTextField.Text = dr.Rows[0]["StaffNameEnglish"].ToString();
                            ProvidentFundNumber.Text = dr.Rows[0]["ProvidentFundNumber"].ToString();
                            // The stored image path is kept in a hidden field so that
                            // SaveButton_Click can write it back unchanged when no new photo is
                            // uploaded.
                            ImagePathHiddenField.Value = dr.Rows[0]["ImagePath"].ToString();
                            NagariklaganiKoshNumberField.Text = dr.Rows[0]["NagarikLaganiFundNumber"].ToString();
                            BankName2TextField.Text = dr.Rows[0]["BankName2"].ToString();
                            BankAccountNumber2Field.Text = dr.Rows[0]["AccountNumber2"].ToString();
                            PanNumberField.Text = dr.Rows[0]["PANNumber"].ToString();
                            // Convert.ToBoolean cannot convert DBNull, so each Allow column must
                            // hold a value for the load to succeed. That exception is not caught
                            // by the SqlException handler below.
                            AllowKarmachariSanchyeKoshCheckBox.Value = Convert.ToBoolean(dr.Rows[0]["AllowKarmachariSanchyeKosh"]);
                            AllowSaSuKoshCheckbox.Value = Convert.ToBoolean(dr.Rows[0]["AllowSaSuKosh"]);
                            AllowBimaCheckbox.Value = Convert.ToBoolean(dr.Rows[0]["AllowBima"]);
                            AllowNagarikLaganiKoshCheckbox.Value = Convert.ToBoolean(dr.Rows[0]["AllowNagarikLaganiKosh"]);
                            AllowKalyanKoshCheckbox.Value = Convert.ToBoolean(dr.Rows[0]["AllowKalyanKosh"]);
                            AllowSasuKarCheckbox.Value = Convert.ToBoolean(dr.Rows[0]["AllowSasuKar"]);
                            string[] words = new string[3];
                            // The stored DateOfBirth must contain at least two '/' separators. For
                            // example, "2047/01/15" fills year 2047, month 01 and day 15. With a
                            // maximum of three parts, any further '/' stays inside the day part.
                            words = DateOfBirth.Split(new char[] { '/' }, 3);
                            NepaliDateBSYear.Text = words[0];
                            NepaliDateBSMonth.Text = words[1];
                            NepaliDateBSDate.Text = words[2];
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Only SqlException is caught. The SQL error number is put in front of the
                    // message so the database error can be identified.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(ex.Number.ToString() + " ~ " + ex.Message, false, "");
                }
            }
        }
    
    }
}
