/*
 * Runs one page that both registers a new water-tap member and edits an existing one, choosing the
 * mode from the "formType" query value on the first load. It keeps that mode in a hidden field so
 * later save requests reach AddNew or Edit. Both save paths check the same inputs first: the
 * Nepali membership date, both neighbour codes, the ward number and the citizenship district. Each
 * then writes a PhotoStorages row and a Members row inside one SQL transaction. For editing,
 * LoadDetails fills the form from the Members row and stores the photo row id that
 * DeletePhotoButton_Click later clears. The photo comes from an uploaded file or from a
 * server-relative path kept in Session["CapturedImage"].
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class MemberAddModify : BasePageClass
    {
        /// <summary>
        /// Sets up the form once, on the first GET; postbacks and DirectEvent requests keep the
        /// control state from that setup.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Ext.NET DirectEvent (Ajax) requests skip registering the icon with the
            // ResourceManager; only full page requests register it.
            if (!ExtNet.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon((Icon)455);
            }
            if (!IsPostBack)
            {
                // Copied into FormTypeHiddenField so that SaveButton_Click can route later
                // requests to Edit for "EditForm" and to AddNew for any other value, including a
                // missing one.
                string formType = Request["formType"];
                FormTypeHiddenField.Value = formType;
                // Requires the session to hold "UserId"; if it is missing, ToString throws a
                // NullReferenceException before the form is set up.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                if (formType == "EditForm")
                {
                    SaveButton.Text = "सदर गर्नुहोस्";
                    ResetButton.Hidden = true;
                    DeletePhotoButton.Hidden = false;
                    CustomerCodeTextField.Hidden = false;
                    // Convert.ToInt32 turns a missing "selectedId" into 0 and throws
                    // FormatException on non-numeric text; LoadDetails reads this value, so it
                    // must be set before that call.
                    SelectedId.Value = System.Convert.ToInt32(Request["selectedId"]);
                    this.LoadDetails(formType);
                }
                else
                {
                    SaveButton.Text = "सदर गरी नयाँ भर्नुहोस्";

                    // A new entry defaults the membership date to the database server's date, not
                    // the web server clock, converted to Bikram Sambat and split into the three
                    // date fields.
                    DateTime currentDate = DataExtractionClass.GetServerDate();
                    this.LoadCurrentNepaliDate(currentDate.Date);

                    DeletePhotoButton.Hidden = true;

                    CustomerNameNepaliTextField.Focus();
                }
            }
        }

        #region "Form Events"
        /// <summary>
        /// Shared by the button and the Save direct method; the hidden field set in Page_Load
        /// decides between updating SelectedId's member and inserting a new one.
        /// </summary>
        protected void SaveButton_Click()
        {
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                this.Edit();
            }
            else
            {
                this.AddNew();
            }
        }

        /// <summary>
        /// Runs the lookup only to fill or clear the neighbour name field; the true/false result is
        /// ignored here and is checked again on save.
        /// </summary>
        protected void ENNeighbourCodeTextField_Change(object sender, DirectEventArgs e)
        {
            this.CheckENNeighbourCodeTextField_Change();
        }

        protected void WSNeighbourCodeTextField_Change(object sender, DirectEventArgs e)
        {
            this.CheckWSNeighbourCodeTextField_Change();
        }

        /// <summary>
        /// Gender value "4" fills the grandfather and father names with "--" and locks the category
        /// at list index 8; any other value unlocks the category but leaves those two names as they
        /// are.
        /// </summary>
        protected void GenderComboBox_Select(object sender, DirectEventArgs e)
        {
            if (GenderComboBox.SelectedItem.Value == "4")
            {
                GrandFatherNameTextField.Text = "--";
                FatherNameTextField.Text = "--";
                CategoryComboBox.Disabled = true;
                CategoryComboBox.SelectedIndex = 8;
            }
            else
            {
                CategoryComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Blanks the photo data and location on the PhotoStorages row that LoadDetails stored in
        /// PhotoStorageIdHiddenField, so it only has an effect after an edit form has loaded. The
        /// row itself is kept, so the member's PhotoStorageId stays valid.
        /// </summary>
        protected void DeletePhotoButton_Click(object sender, DirectEventArgs e)
        {
            string commandText = @"UPDATE PhotoStorages SET Photo='', PhotoLocation='' 
                            WHERE PhotoStorageId=@PhotoStorageId;";

            using (SqlCommand cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@PhotoStorageId", Convert.ToString(PhotoStorageIdHiddenField.Value));

                // Runs outside any transaction through the shared database helper; only
                // SqlException is caught and shown, and any other exception passes up.
                try
                {
                    IxtaBex.ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(cmd);

                    MessageBoxClass.ShowInformationMessage("यस ग्राहकको फोटो हटाईएको छ ।");
                }
                catch (SqlException excp)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(excp.Message);
                }
            }
        }

        protected void CapturePhotoButton_Click(object sender, DirectEventArgs e)
        {
            // Loads the capture page into the window with nocache so each capture fetches it
            // fresh, then titles and shows the window. AddNew and Edit later read the image path
            // from Session["CapturedImage"].
            CapturePhotoWindow.Call("load", new JRawValue("{ url: '/Sites/Core/CapturePhoto.aspx', params: { formType: 'CapturePhoto'}, nocache: true}"));
            CapturePhotoWindow.SetTitle("फोटो खिच्नुहोस्");
            CapturePhotoWindow.Reload();
            CapturePhotoWindow.Show();
        }
        #endregion

        #region "Functions"
        /// <summary>
        /// Inserts a new member in steps: validate the inputs, generate a member code, then run two
        /// inserts in one transaction. The first insert adds a PhotoStorages row and returns its
        /// identity; the second inserts the Members row that points to it. Each failed check shows
        /// a message and returns before any database write.
        /// </summary>
        private void AddNew()
        {
            string commandText;
            string photoStorageId;

            string membershipDateAD, membershipDateBS, districtId;
            string storedPhotoLocation = string.Empty;
            string newMemberCode = string.Empty;
            string newMemberId = string.Empty;

            //<Opening the Connection using web.config>
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            //</Opening the Connection using web.config>

            membershipDateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            // ConvertToEnglishDate returns an empty string when the three BS fields do not make a
            // valid date, and that empty string is the only failure signal checked here.
            if (membershipDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            membershipDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            bool chkENNeighbourResult;
            // The neighbour checks run again at save time because their change handlers ignore the
            // result; a failing check has already cleared the code field and shown its own message
            // before this warning.
            chkENNeighbourResult = this.CheckENNeighbourCodeTextField_Change();
            if (!chkENNeighbourResult)
            {
                MessageBoxClass.ShowWarningMessage("पूर्व/उत्तर छिमेकीको विवरण मिलेन ।", false, "ENNeighbourCodeTextField");
                return;
            }

            bool chkWSNeighbourResult;
            chkWSNeighbourResult = this.CheckWSNeighbourCodeTextField_Change();
            if (!chkWSNeighbourResult)
            {
                MessageBoxClass.ShowWarningMessage("पश्चिम/दक्षिण छिमेकीको विवरण मिलेन ।", false, "WSNeighbourCodeTextField");
                return;
            }

            // Only the exact trimmed text "0" is rejected here; an empty ward or text such as "00"
            // passes this check.
            if (WardNumberField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowWarningMessage("कृपया वडा नं १ वा १ भन्दा माथी हाल्नुहोस ।", false, "WardNumberField");
                return;
            }
            
            // When no citizenship issue district is chosen, the member's residential district is
            // stored as the citizenship issue district.
            if (CitizenshipIssueDistrictComboBox.Text == "")
            {
                districtId = DistrictNameComboBox.SelectedItem.Value;
            }
            else
            {
                districtId = CitizenshipIssueDistrictComboBox.SelectedItem.Value;
            }

            // For new entry, CustomerCode will be automatically generated.
            newMemberCode = DataExtractionClass.GenerateMemberCode();

            // The member code was generated before this connection opened, so generating it is not
            // part of the transaction below; a rollback does not undo it.
            using (SqlConnection openCon = new SqlConnection(connectionString))
            {
                openCon.Open();
                // Both inserts share this transaction so that a failed member insert also removes
                // the photo row inserted just before it.
                using (SqlTransaction sqlTran = openCon.BeginTransaction())
                {
                    // Entering the Photo in the PhotoStorage Table
                    commandText = @"INSERT INTO PhotoStorages(Photo) SELECT @Photo; SELECT SCOPE_IDENTITY();";

                    // A photo row is always inserted, even with no image. The image comes first
                    // from the uploaded file, otherwise from the session capture path, otherwise
                    // the row gets a NULL Photo.
                    using (SqlCommand cmdInsertPhoto = new SqlCommand(commandText, openCon, sqlTran))
                    {
                        // When the Photo will be  Uploaded.
                        if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                        {
                            System.Drawing.Image imageToUpload;

                            // The uploaded stream is decoded as an image and passed through
                            // ResizeImage; the resized bytes, not the original file, are stored.
                            imageToUpload = System.Drawing.Image.FromStream(PhotoUpload.PostedFile.InputStream);
                            byte[] bytes = FormProcessingClass.ResizeImage(imageToUpload);
                            SqlParameter varBinary = new SqlParameter("@Photo", SqlDbType.Image, bytes.Length);
                            varBinary.Value = bytes;
                            
                            cmdInsertPhoto.Parameters.Add(varBinary);
                        }
                        else
                        {
                            // Convert.ToString turns a missing session entry into an empty string,
                            // so both "no capture" and "empty path" fall through to the NULL
                            // branch.
                            storedPhotoLocation = Convert.ToString(Session["CapturedImage"]);
                            if (storedPhotoLocation != "")
                            {
                                System.Drawing.Image imageToUpload;
                                // The session value is a server-relative path, which
                                // Server.MapPath turns into a physical file path before loading
                                // it.
                                imageToUpload = System.Drawing.Image.FromFile(Server.MapPath(storedPhotoLocation), true);
                                byte[] bytes = FormProcessingClass.ResizeImage(imageToUpload);
                                
                                SqlParameter varBinary = new SqlParameter("@Photo", SqlDbType.Image, bytes.Length);
                                varBinary.Value = bytes;
                            
                                cmdInsertPhoto.Parameters.Add(varBinary);
                            }
                            else
                            {
                                // No image available, so the row is inserted with a database NULL
                                // Photo; the member still gets a valid PhotoStorageId.
                                SqlParameter varBinary = new SqlParameter("@Photo", SqlDbType.Image);
                                cmdInsertPhoto.Parameters.Add(varBinary).Value = DBNull.Value;
                            }
                        }

                        try
                        {
                            // The batch ends with SELECT SCOPE_IDENTITY(), so ExecuteScalar
                            // returns the new PhotoStorageId generated in this scope, and ToString
                            // gives its text, for example "57".
                            photoStorageId = cmdInsertPhoto.ExecuteScalar().ToString();

                            // Entering Member Data
                            commandText = @"INSERT INTO Members(PhotoStorageId, MemberCode, MembershipDateAD, MembershipDateBS, 
                                        TapTypeId, TapUsageId, PipeSizeId, CustomerName, CustomerEnglishName, GenderId, MobileNumber, 
                                        EmailAddress, OtherNumber, HouseNumber, AreaNumber, WardNumber, ToleName, StreetName, VDC_MunicipalityName, 
                                        DistrictId, FamilyNumber, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, CitizenshipIssueDistrictId, 
                                        CitizenshipIssueDate, NomineeName, RelationId, MapNumber, KittaNumber, KittaArea, ENNeighbourCode, 
                                        WSNeighbourCode, EntryByUserId, CategoryId)
                                    SELECT @PhotoStorageId, @MemberCode, @MembershipDateAD, @MembershipDateBS, 
                                        @TapTypeId, @TapUsageId, @PipeSizeId, @CustomerName, @CustomerEnglishName, @GenderId, @MobileNumber, 
                                        @EmailAddress, @OtherNumber, @HouseNumber, @AreaNumber, @WardNumber, @ToleName, @StreetName, @VDC_MunicipalityName, 
                                        @DistrictId, @FamilyNumber, @GrandFatherName, @FatherName, @SpouseName, @CitizenshipNumber, @CitizenshipIssueDistrictId, 
                                        @CitizenshipIssueDate, @NomineeName, @RelationId, @MapNumber, @KittaNumber, @KittaArea, @ENNeighbourCode, 
                                        @WSNeighbourCode, @EntryByUserId, @CategoryId;
                                    SELECT SCOPE_IDENTITY();";


                            using (SqlCommand sqlCmd = new SqlCommand(commandText, openCon, sqlTran))
                            {
                                sqlCmd.Parameters.AddWithValue("@PhotoStorageId", photoStorageId);
                                sqlCmd.Parameters.AddWithValue("@MemberCode", newMemberCode);
                                // Convert.ToDateTime parses the AD date string with the server's
                                // current culture; the BS form is stored separately as formatted
                                // text.
                                sqlCmd.Parameters.AddWithValue("@MembershipDateAD", Convert.ToDateTime(membershipDateAD));
                                sqlCmd.Parameters.AddWithValue("@MembershipDateBS", membershipDateBS);
                                sqlCmd.Parameters.AddWithValue("@TapTypeId", TapTypeComboBox.SelectedItem.Value);
                                sqlCmd.Parameters.AddWithValue("@TapUsageId", TapUsageComboBox.SelectedItem.Value);
                                sqlCmd.Parameters.AddWithValue("@PipeSizeId", PipeSizeComboBox.SelectedItem.Value);
                                sqlCmd.Parameters.AddWithValue("@CustomerName", CustomerNameNepaliTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@CustomerEnglishName", FormProcessingClass.UpperCaseWords(CustomerNameEnglishTextField.Text));
                                sqlCmd.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                                sqlCmd.Parameters.AddWithValue("@MobileNumber", MobileNumberField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@OtherNumber", OtherNumberTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@HouseNumber", HouseNumberTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@AreaNumber", AreaNumberField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@WardNumber", WardNumberField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@ToleName", ToleNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@StreetName", StreetNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@VDC_MunicipalityName", VDCMunicipalityNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                                sqlCmd.Parameters.AddWithValue("@FamilyNumber", FamilyNumberField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@GrandFatherName", GrandFatherNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@SpouseName", SpouseNameTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@CitizenshipIssueDistrictId", districtId);
                                sqlCmd.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                                // An empty relation combo stores NULL instead of reading
                                // SelectedItem, so a nominee without a relation is allowed.
                                if (RelationComboBox.Text == "")
                                {
                                    sqlCmd.Parameters.AddWithValue("@RelationId", DBNull.Value);
                                }
                                else
                                {
                                    sqlCmd.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                                }
                                sqlCmd.Parameters.AddWithValue("@MapNumber", MapNumberTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@KittaNumber", KittaNumberTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@KittaArea", KittaAreaTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@ENNeighbourCode", ENNeighbourCodeTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@WSNeighbourCode", WSNeighbourCodeTextField.Text.Trim());
                                sqlCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                                // This matches GenderComboBox_Select: with gender "4" the category
                                // combo is disabled, so the saved category is the fixed value 9,
                                // whatever the combo shows.
                                if (GenderComboBox.SelectedItem.Value == "4")
                                {
                                    sqlCmd.Parameters.AddWithValue("@CategoryId", 9);
                                }
                                else
                                {
                                    sqlCmd.Parameters.AddWithValue("@CategoryId", CategoryComboBox.SelectedItem.Value);
                                }

                                // A failed member insert rolls back the photo row as well, and the
                                // error number is shown next to the message.
                                try
                                {
                                    // The new MemberId is read from SCOPE_IDENTITY but is not used
                                    // after this point; only the member code is shown to the user.
                                    newMemberId = sqlCmd.ExecuteScalar().ToString();
                                }
                                catch (SqlException excp)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", excp.Number.ToString(), excp.Message));
                                    sqlTran.Rollback();
                                    return;
                                }
                            }

                            // Commit only after both inserts succeed; closing the connection here
                            // comes before the using block would dispose it anyway.
                            sqlTran.Commit();
                            openCon.Close();
                            openCon.Dispose();

                            MessageBoxClass.ShowInformationMessage(string.Format(@"<b>नयाँ सदस्य दर्ता गरीएको छ ! </b> <br/>
                                                                         सदस्यता नं.: {0}", newMemberCode));

                            // Clears the form for the next entry; the English and Nepali name
                            // fields are also cleared on their own after the panel reset.
                            AddModifyFormPanel.Reset();
                            CustomerNameEnglishTextField.Text = "";
                            CustomerNameNepaliTextField.Clear();
                            // Removes the captured image path so that the next new member does not
                            // reuse this photo.
                            Session.Remove("CapturedImage");
                        }
                        catch (SqlException excp)
                        {
                            // Catches SqlException from the photo insert and from the commit; the
                            // member insert has its own inner handler above.
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", excp.Number.ToString(), excp.Message));

                            sqlTran.Rollback();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the member identified by SelectedId using the same checks as AddNew. It replaces
        /// the stored photo only when a new one is supplied, then updates every Members column in
        /// the same transaction. The member code and PhotoStorageId columns are not changed.
        /// </summary>
        private void Edit()
        {
            string commandText;
            string membershipDateAD, membershipDateBS;
            string districtId;
            string storedPhotoLocation = string.Empty;

            //<Opening the Connection using web.config>
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            //</Opening the Connection using web.config>

            membershipDateAD = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (membershipDateAD == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }

            membershipDateBS = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            bool chkENNeighbourResult;
            chkENNeighbourResult = this.CheckENNeighbourCodeTextField_Change();
            if (!chkENNeighbourResult)
            {
                MessageBoxClass.ShowWarningMessage("पूर्व/उत्तर छिमेकीको विवरण मिलेन ।", false, "ENNeighbourCodeTextField");
                return;
            }

            bool chkWSNeighbourResult;
            chkWSNeighbourResult = this.CheckWSNeighbourCodeTextField_Change();
            if (!chkWSNeighbourResult)
            {
                MessageBoxClass.ShowWarningMessage("पश्चिम/दक्षिण छिमेकीको विवरण मिलेन ।", false, "WSNeighbourCodeTextField");
                return;
            }

            if (WardNumberField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowWarningMessage("कृपया वडा नं १ वा १ भन्दा माथी हाल्नुहोस ।", false, "WardNumberField");
                return;
            }

            if (CitizenshipIssueDistrictComboBox.Text == "")
            {
                districtId = DistrictNameComboBox.SelectedItem.Value;
            }
            else
            {
                districtId = CitizenshipIssueDistrictComboBox.SelectedItem.Value;
            }

            // Retrieving PhotoStorageId of the Member
            string photoStorageId = DataExtractionClass.GetMemberPhotoStorageId(SelectedId.Value.ToString());

            using (SqlConnection openCon = new SqlConnection(connectionString))
            {
                openCon.Open();
                using (SqlTransaction sqlTran = openCon.BeginTransaction())
                {
                    // Updating the Photo to be Inserted
                    commandText = @"";

                    // The command is created with empty text and only gets SQL and parameters in a
                    // branch that has an image. With no upload and no captured image it is never
                    // run, and the stored photo stays unchanged.
                    using (SqlCommand cmdEditPhoto = new SqlCommand(commandText, openCon, sqlTran))
                    {
                        // When the Photo will be Edited.
                        if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                        {
                            System.Drawing.Image imageToUpload;

                            // The resized upload replaces Photo in place; PhotoLocation is not
                            // touched by this update.
                            imageToUpload = System.Drawing.Image.FromStream(PhotoUpload.PostedFile.InputStream);
                            byte[] bytes = FormProcessingClass.ResizeImage(imageToUpload);

                            cmdEditPhoto.CommandText = "UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                            cmdEditPhoto.CommandType = CommandType.Text;
                            cmdEditPhoto.Connection = openCon;
                            SqlParameter PhotoDataId = new SqlParameter("@PhotoStorageId", photoStorageId);
                            cmdEditPhoto.Parameters.Add(PhotoDataId);
                            
                            SqlParameter varBinary = new SqlParameter("@Photo", SqlDbType.Image, bytes.Length);
                            varBinary.Value = bytes;
                            cmdEditPhoto.Parameters.Add(varBinary);
                            try
                            {
                                cmdEditPhoto.ExecuteNonQuery();
                            }
                            catch (SqlException excp)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", excp.Number.ToString(), excp.Message));
                                sqlTran.Rollback();
                                return;
                            }
                        }
                        else
                        {
                            // A missing or empty session path means there is no captured image,
                            // and the photo update is skipped.
                            storedPhotoLocation = Convert.ToString(Session["CapturedImage"]);
                            if (storedPhotoLocation != "")
                            {
                                System.Drawing.Image imageToUpload;
                                imageToUpload = System.Drawing.Image.FromFile(Server.MapPath(storedPhotoLocation), true);
                                byte[] bytes = FormProcessingClass.ResizeImage(imageToUpload);

                                cmdEditPhoto.CommandText = "UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                                cmdEditPhoto.CommandType = CommandType.Text;
                                cmdEditPhoto.Connection = openCon;
                                SqlParameter PhotoDataId = new SqlParameter("@PhotoStorageId", photoStorageId);
                                cmdEditPhoto.Parameters.Add(PhotoDataId);

                                SqlParameter varBinary = new SqlParameter("@Photo", SqlDbType.Image);
                                varBinary.Value = bytes;
                                cmdEditPhoto.Parameters.Add(varBinary);
                                try
                                {
                                    cmdEditPhoto.ExecuteNonQuery();
                                }
                                catch (SqlException excp)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", excp.Number.ToString(), excp.Message));
                                    sqlTran.Rollback();
                                    return;
                                }
                            }
                        }
                    }

                    // Entering Member Data
                    commandText = @"UPDATE Members SET MembershipDateAD=@MembershipDateAD, MembershipDateBS=@MembershipDateBS, 
                                        TapTypeId=@TapTypeId, TapUsageId=@TapUsageId, PipeSizeId=@PipeSizeId, CustomerName=@CustomerName, 
                                        CustomerEnglishName=@CustomerEnglishName, GenderId=@GenderId, MobileNumber=@MobileNumber, 
                                        EmailAddress=@EmailAddress, OtherNumber=@OtherNumber, HouseNumber=@HouseNumber, AreaNumber=@AreaNumber, 
                                        WardNumber=@WardNumber, ToleName=@ToleName, StreetName=@StreetName, VDC_MunicipalityName=@VDC_MunicipalityName, 
                                        DistrictId=@DistrictId, FamilyNumber=@FamilyNumber, GrandFatherName=@GrandFatherName, FatherName=@FatherName, 
                                        SpouseName=@SpouseName, CitizenshipNumber=@CitizenshipNumber, CitizenshipIssueDistrictId=@CitizenshipIssueDistrictId, 
                                        CitizenshipIssueDate=@CitizenshipIssueDate, NomineeName=@NomineeName, RelationId=@RelationId, 
                                        MapNumber=@MapNumber, KittaNumber=@KittaNumber, KittaArea=@KittaArea, ENNeighbourCode=@ENNeighbourCode, 
                                        WSNeighbourCode=@WSNeighbourCode, EntryByUserId=@EntryByUserId, CategoryId=@CategoryId 
                                    WHERE MemberId=@MemberId;";

                    // Every editable column is overwritten from the form, including EntryByUserId,
                    // which becomes the user making this edit.
                    using (SqlCommand sqlCmd = new SqlCommand(commandText, openCon, sqlTran))
                    {
                        sqlCmd.Parameters.AddWithValue("@MembershipDateAD", Convert.ToDateTime(membershipDateAD));
                        sqlCmd.Parameters.AddWithValue("@MembershipDateBS", membershipDateBS);
                        sqlCmd.Parameters.AddWithValue("@TapTypeId", TapTypeComboBox.SelectedItem.Value);
                        sqlCmd.Parameters.AddWithValue("@TapUsageId", TapUsageComboBox.SelectedItem.Value);
                        sqlCmd.Parameters.AddWithValue("@PipeSizeId", PipeSizeComboBox.SelectedItem.Value);
                        sqlCmd.Parameters.AddWithValue("@CustomerName", CustomerNameNepaliTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@CustomerEnglishName", FormProcessingClass.UpperCaseWords(CustomerNameEnglishTextField.Text));
                        sqlCmd.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                        sqlCmd.Parameters.AddWithValue("@MobileNumber", MobileNumberField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@OtherNumber", OtherNumberTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@HouseNumber", HouseNumberTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@AreaNumber", AreaNumberField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@WardNumber", WardNumberField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@ToleName", ToleNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@StreetName", StreetNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@VDC_MunicipalityName", VDCMunicipalityNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                        sqlCmd.Parameters.AddWithValue("@FamilyNumber", FamilyNumberField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@GrandFatherName", GrandFatherNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@SpouseName", SpouseNameTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@CitizenshipIssueDistrictId", districtId);
                        sqlCmd.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                        if (RelationComboBox.Text == "")
                        {
                            sqlCmd.Parameters.AddWithValue("@RelationId", DBNull.Value);
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                        }
                        sqlCmd.Parameters.AddWithValue("@MapNumber", MapNumberTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@KittaNumber", KittaNumberTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@KittaArea", KittaAreaTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@ENNeighbourCode", ENNeighbourCodeTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@WSNeighbourCode", WSNeighbourCodeTextField.Text.Trim());
                        sqlCmd.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                        if (GenderComboBox.SelectedItem.Value == "4")
                        {
                            sqlCmd.Parameters.AddWithValue("@CategoryId", 9);
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@CategoryId", CategoryComboBox.SelectedItem.Value);
                        }

                        // SelectedId, set in Page_Load from the query string, limits the update to
                        // one member row.
                        sqlCmd.Parameters.AddWithValue("@MemberId", SelectedId.Value.ToString());

                        try
                        {
                            // A failed member update rolls back any photo update already made in
                            // this transaction.
                            sqlCmd.ExecuteNonQuery();
                        }
                        catch (SqlException excp)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", excp.Number.ToString(), excp.Message));

                            sqlTran.Rollback();
                            return;
                        }
                    }

                    // Reached only when every command that ran succeeded; the photo and member
                    // changes become visible together.
                    sqlTran.Commit();
                    openCon.Close();
                    openCon.Dispose();

                    // Cleared after a successful edit so that a later save does not reuse the
                    // captured image.
                    Session.Remove("CapturedImage");
                    
                    MessageBoxClass.ShowInformationMessage("सदस्यको विवरण सम्पादन गरीएको छ ।", true);
                }
            }
        }
        
        /// <summary>
        /// Lets client-side Ext.NET code call the save by name, taking the same route as a button
        /// click.
        /// </summary>
        [DirectMethod]
        public void Save()
        {
            this.SaveButton_Click();
        }
        #endregion

        #region "Loading Functions"
        /// <summary>
        /// Fills the form from one Members row found by SelectedId. A missing row shows an error
        /// and leaves the fields empty.
        /// </summary>
        private void LoadDetails(string formType)
        {
            string commandText;
            string membershipDateBS;
            string[] tba = new string[3];

            // Reads every column; the code below picks columns by name, so renaming a column
            // breaks the form load at run time.
            commandText = "SELECT * FROM Members WHERE MemberId=@MemberId;";
            using (SqlCommand sqlCmd = new SqlCommand(commandText))
            {
                sqlCmd.Parameters.AddWithValue("@MemberId", Convert.ToInt32(SelectedId.Value));

                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(sqlCmd))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        // The member code field is disabled for an existing member because save
                        // never writes MemberCode back.
                        CustomerCodeTextField.Disabled = true;

                        if (formType == "EditForm")
                        {
                            // Kept in a hidden field so that DeletePhotoButton_Click can blank
                            // this row's photo without another lookup.
                            PhotoStorageIdHiddenField.Value = dataTable.Rows[0]["PhotoStorageId"].ToString();

                            membershipDateBS = dataTable.Rows[0]["MembershipDateBS"].ToString();
                            // Combo boxes are preselected through SelectedItem.Value using the
                            // stored ids as text; a NULL column becomes an empty string.
                            TapTypeComboBox.SelectedItem.Value = dataTable.Rows[0]["TapTypeId"].ToString();
                            TapUsageComboBox.SelectedItem.Value = dataTable.Rows[0]["TapUsageId"].ToString();
                            PipeSizeComboBox.SelectedItem.Value = dataTable.Rows[0]["PipeSizeId"].ToString();
                            CustomerCodeTextField.Text = dataTable.Rows[0]["MemberCode"].ToString();
                            CustomerNameNepaliTextField.Text = dataTable.Rows[0]["CustomerName"].ToString();
                            CustomerNameEnglishTextField.Text = dataTable.Rows[0]["CustomerEnglishName"].ToString();
                            GenderComboBox.SelectedItem.Value = dataTable.Rows[0]["GenderId"].ToString();
                            MobileNumberField.Text = dataTable.Rows[0]["MobileNumber"].ToString();
                            EmailAddressTextField.Text = dataTable.Rows[0]["EmailAddress"].ToString();
                            OtherNumberTextField.Text = dataTable.Rows[0]["OtherNumber"].ToString();
                            HouseNumberTextField.Text = dataTable.Rows[0]["HouseNumber"].ToString();
                            AreaNumberField.Text = dataTable.Rows[0]["AreaNumber"].ToString();
                            WardNumberField.Text = dataTable.Rows[0]["WardNumber"].ToString();
                            ToleNameTextField.Text = dataTable.Rows[0]["ToleName"].ToString();
                            StreetNameTextField.Text = dataTable.Rows[0]["StreetName"].ToString();
                            VDCMunicipalityNameTextField.Text = dataTable.Rows[0]["VDC_MunicipalityName"].ToString();
                            DistrictNameComboBox.SelectedItem.Value = dataTable.Rows[0]["DistrictId"].ToString();
                            FamilyNumberField.Text = dataTable.Rows[0]["FamilyNumber"].ToString();
                            GrandFatherNameTextField.Text = dataTable.Rows[0]["GrandFatherName"].ToString();
                            FatherNameTextField.Text = dataTable.Rows[0]["FatherName"].ToString();
                            SpouseNameTextField.Text = dataTable.Rows[0]["SpouseName"].ToString();
                            CitizenshipNumberTextField.Text = dataTable.Rows[0]["CitizenshipNumber"].ToString();
                            CitizenshipIssueDistrictComboBox.SelectedItem.Value = dataTable.Rows[0]["CitizenshipIssueDistrictId"].ToString();
                            CitizenshipIssueDateTextField.Text = dataTable.Rows[0]["CitizenshipIssueDate"].ToString();
                            NomineeNameTextField.Text = dataTable.Rows[0]["NomineeName"].ToString();
                            RelationComboBox.SelectedItem.Value = dataTable.Rows[0]["RelationId"].ToString();
                            MapNumberTextField.Text = dataTable.Rows[0]["MapNumber"].ToString();
                            KittaNumberTextField.Text = dataTable.Rows[0]["KittaNumber"].ToString();
                            KittaAreaTextField.Text = dataTable.Rows[0]["KittaArea"].ToString();
                            ENNeighbourCodeTextField.Text = dataTable.Rows[0]["ENNeighbourCode"].ToString();
                            WSNeighbourCodeTextField.Text = dataTable.Rows[0]["WSNeighbourCode"].ToString();
                            CategoryComboBox.SelectedItem.Value = dataTable.Rows[0]["CategoryId"].ToString();

                            // The stored BS date is split into at most three parts in
                            // year/month/day order: "2075/04/12" gives year "2075", month "04" and
                            // day "12". A value with fewer than two slashes makes tba[2] throw.
                            tba = membershipDateBS.Split(new char[] { '/' }, 3);

                            NepaliDateBSYear.Text = tba[0];
                            NepaliDateBSMonth.Text = tba[1];
                            NepaliDateBSDate.Text = tba[2];

                            // Fills the neighbour name fields from the loaded codes; an unknown
                            // stored code also shows the invalid-code message and clears that
                            // code.
                            this.CheckENNeighbourCodeTextField_Change();
                            this.CheckWSNeighbourCodeTextField_Change();
                        }
                        else
                        {
                            CustomerCodeTextField.Text = dataTable.Rows[0]["MemberCode"].ToString();
                        }
                    }
                    else
                    {
                        MessageBoxClass.ShowErrorMessage("यस सदस्यको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }

        /// <summary>
        /// Converts an AD date to BS text and spreads it over the three date fields.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] tmp = new string[3];
            string currentNepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            // ConvertToNepaliDate output is split in year/month/day order, the same order that
            // LoadDetails uses for stored BS dates.
            tmp = currentNepaliDate.Split(new char[] { '/' }, 3);

            NepaliDateBSDate.Text = tmp[2];
            NepaliDateBSMonth.Text = tmp[1];
            NepaliDateBSYear.Text = tmp[0];
        }
        #endregion

        #region "Construct Code"
        /// <summary>
        /// Checks the east/north neighbour code and fills its name. Returns false only when a code
        /// other than "0" finds no customer. In that case it also shows a message and clears the
        /// code.
        /// </summary>
        private bool CheckENNeighbourCodeTextField_Change()
        {
            // "0" is accepted as "no neighbour" and leaves the name field unchanged; an empty code
            // clears the name and also passes.
            if (ENNeighbourCodeTextField.Text.Trim() != "0")
            {
                if (ENNeighbourCodeTextField.Text.Trim() != "")
                {
                    ENNeighbourNameTextField.Text = DataExtractionClass.GetCustomerName(ENNeighbourCodeTextField.Text.Trim());

                    // An empty name from GetCustomerName is treated as "no customer with this
                    // code".
                    if (ENNeighbourNameTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowInvalidCustomerCodeMessage("ENNeighbourCodeTextField");
                        ENNeighbourCodeTextField.Clear();
                        return false;
                    }
                }
                else
                {
                    ENNeighbourNameTextField.Clear();
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule as the east/north check, applied to the west/south neighbour code and name
        /// fields.
        /// </summary>
        private bool CheckWSNeighbourCodeTextField_Change()
        {
            if (WSNeighbourCodeTextField.Text.Trim() != "0")
            {
                if (WSNeighbourCodeTextField.Text.Trim() != "")
                {

                    WSNeighbourNameTextField.Text = DataExtractionClass.GetCustomerName(WSNeighbourCodeTextField.Text.Trim());

                    // The code is cleared on failure, so a second save with the field left as it
                    // is passes this check as an empty code.
                    if (WSNeighbourNameTextField.Text.Trim() == "")
                    {
                        MessageBoxClass.ShowInvalidCustomerCodeMessage("WSNeighbourCodeTextField");
                        WSNeighbourCodeTextField.Clear();
                        return false;
                    }
                }
                else
                {
                    WSNeighbourNameTextField.Clear();
                }
            }
            return true;
        }
        #endregion
    }
}
