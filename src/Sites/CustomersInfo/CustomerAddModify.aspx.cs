/*
 * Drives a customer form with three modes, chosen by the formType request value: registering a new
 * customer, editing an existing one, and transferring a tap to a new owner. Page_Load sets up the
 * controls for the mode and stores the mode, user id and selected customer id in hidden fields.
 * The Save direct method goes through SaveButton_Click to AddNew, Edit or TapTransfer, depending
 * on the stored mode. Each save validates the Nepali date, discount units and neighbour codes and
 * works out a meter-reading serial. It then writes photo and customer rows in one SQL transaction,
 * calling ReorderMeterReadingList when a meter-reading neighbour is set, and rolls back with a
 * message when a command throws a SqlException. LoadDetails fills the controls from CustomersInfo,
 * and separate direct methods confirm and then remove the signature rows or blank the stored
 * photo.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using System.Collections.Generic;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerAddModify : IxtaBex.ApplicationLogic.BasePageClass
    {
        /// <summary>
        /// Runs on every request, including Ext.Net direct events and direct methods. The setup
        /// below happens only on the first request, and every later handler depends on the hidden
        /// fields it writes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Icon registration is skipped on Ajax requests, where Page_Load also runs but no full
            // page is rendered, so the UserEdit icon is registered together with the full page
            // output.
            if (!Ext.Net.X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Ext.Net.Icon.UserEdit);
            }

            // Mode, user and customer are captured once here into hidden fields. Direct events and
            // the Save direct method run as postbacks and read those fields instead of the
            // request, so a save follows the mode the form was opened in.
            if (!IsPostBack)
            {
                string formType;
                // A missing formType yields null, which matches neither name below and falls to
                // the add-new branch; any unknown value does the same.
                formType = Request["formType"];
                FormTypeHiddenField.Value = formType;
                // Both session entries must exist. Calling ToString on a missing entry throws
                // NullReferenceException before any control is set up.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string roleId = Session["RoleId"].ToString();

                if (formType == "EditForm")
                {
                    // Edit mode changes the button caption, hides Reset and shows the controls
                    // that act on a stored record: other details, photo deletion, signature
                    // removal and the customer code.
                    SaveButton.Text = "सदर गर्नुहोस्";

                    //Set form control properites
                    ResetButton.Hidden = true;
                    OtherDetailsCF.Hidden = false;
                    DeletePhotoButton.Hidden = false;
                    RemoveSignatureButton.Hidden = false;
                    CustomerCodeTextField.Hidden = false;

                    // The selectedId value must be Int32 text. Convert.ToInt32 turns a missing
                    // value into 0, which LoadDetails then reports as a customer that was not
                    // found; non-numeric text throws FormatException.
                    SelectedId.Value = System.Convert.ToInt32(Request["selectedId"]);
                    // LoadDetails reads SelectedId, so it has to run after the assignment above.
                    // In this mode it fills the BS date fields from the stored installation date
                    // instead of today's date.
                    LoadDetails("EditForm");
                }
                else if (formType == "TapTransfer")
                {
                    // Tap-transfer mode relabels the date fields as the transfer date and defaults
                    // them to today's server date in BS, because TapTransfer stores them as
                    // TapTransferDateAD/BS.
                    SaveButton.Text = "धारा नामसारी गर्नुहोस्";

                    //Set form control properites
                    NepaliDateCompositeField.FieldLabel = "धारा नामसारी मिति";
                    DateTime dateOfReading = DataExtractionClass.GetServerDate();
                    LoadCurrentNepaliDate(dateOfReading.Date);

                    ResetButton.Hidden = true;
                    OtherDetailsCF.Hidden = false;
                    DeletePhotoButton.Hidden = true;
                    RemoveSignatureButton.Hidden = true;
                    CustomerCodeTextField.Hidden = false;

                    // The neighbour, meter-reading neighbour, payment and unit groups are
                    // disabled. TapTransfer does not write MeterReadingNeighbourCode, and it keeps
                    // the stored payment and unit values when their fields come back blank.
                    NeighbourInfoCompositeField.Disabled = true;
                    MeterReadingNeighbourCompositeField.Disabled = true;
                    PaymentCompositeField.Disabled = true;
                    UnitInfoCompositeField.Disabled = true;

                    // The transfer type combo appears only in this mode, and TapTransfer refuses
                    // to save while its text is empty.
                    TapTransferTypeComboBox.Hidden = false;

                    SelectedId.Value = System.Convert.ToInt32(Request["selectedId"]);
                    CustomerNameNepaliTextField.Focus();
                    // In transfer mode LoadDetails fills only the tap, address, land, neighbour
                    // and meter fields, leaving the owner's name and personal details blank for
                    // the new owner.
                    LoadDetails("TapTransfer");
                }
                else
                {
                    // Add-new mode sets no SelectedId, and photo deletion and signature removal
                    // stay hidden because there is no stored record to act on yet.
                    SaveButton.Text = "सदर गरी नयाँ भर्नुहोस्";
                    //Load default dates
                    DateTime dateOfReading = DataExtractionClass.GetServerDate();
                    LoadCurrentNepaliDate(dateOfReading.Date);
                    DeletePhotoButton.Hidden = true;
                    RemoveSignatureButton.Hidden = true;
                    CustomerNameNepaliTextField.Focus();
                }

                // Visibility of the payment and unit groups depends only on RoleId "1"; other
                // roles get them hidden. In transfer mode this runs after the disable calls, so a
                // role "1" user sees those groups but still cannot edit them.
                if (roleId == "1")
                {
                    PaymentCompositeField.Hidden = false;
                    UnitInfoCompositeField.Hidden = false;
                }
                else
                {
                    PaymentCompositeField.Hidden = true;
                    UnitInfoCompositeField.Hidden = true;
                }
            }
        }

        /// <summary>
        /// Fuction to process all the required task to add new record
        /// </summary>
        protected void SaveButton_Click()
        {
            //Execute the query according to weather its new form or edit form 
            if (FormTypeHiddenField.Value.ToString() == "EditForm")
            {
                // FormTypeHiddenField carries the mode written by Page_Load. "EditForm" and
                // "TapTransfer" pick their own methods, and any other value runs AddNew.
                Edit();
            }
            else if (FormTypeHiddenField.Value.ToString() == "TapTransfer")
            {
                TapTransfer();
            }
            else
            {
                AddNew();
            }
        }

        protected void ENNeighbourCodeTextField_Change(object sender, Ext.Net.DirectEventArgs e)
        {
            // The three change handlers call the check methods only for their side effects:
            // filling the neighbour name, or warning about and clearing an unknown code. The
            // boolean result is ignored here and is evaluated again on save.
            CheckENNeighbourCodeTextField_Change();
        }

        protected void WSNeighbourCodeTextField_Change(object sender, Ext.Net.DirectEventArgs e)
        {
            CheckWSNeighbourCodeTextField_Change();
        }

        protected void MeterReadingNeighbourCodeTextField_Change(object sender, Ext.Net.DirectEventArgs e)
        {
            CheckMeterReadingNeighbourCodeTextField_Change();
        }
        
        protected void GenderComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            //Disable the category when its organization
            if (GenderComboBox.SelectedItem.Value == "4")
            {
                // For gender value "4" the grandfather and father names are filled with "--" and
                // the category combo is locked.
                GrandFatherNameTextField.Text = "--";
                FatherNameTextField.Text = "--";
                CategoryComboBox.Disabled = true;
                // Index 8 is a position in the list, not the saved id. For gender "4" every save
                // method passes CategoryId 9 directly and ignores this combo.
                CategoryComboBox.SelectedIndex = 8;
            }
            else
            {
                // Choosing another gender only re-enables the category. The "--" names and the
                // selected category stay until the user changes them.
                CategoryComboBox.Disabled = false;
            }
        }
        
        protected void CapturePhotoButton_Click(Object sender, Ext.Net.DirectEventArgs e)
        {
            // The capture page loads into CapturePhotoWindow. The save methods later read a
            // captured image path from Session["CapturedImage"] and use it when no file was
            // uploaded.
            CapturePhotoWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Core/CapturePhoto.aspx', params: { formType: 'CapturePhoto'}, nocache: true}"));
            CapturePhotoWindow.SetTitle("फोटो खिच्नुहोस्");
            CapturePhotoWindow.Reload();
            CapturePhotoWindow.Show();
        }

        protected void TapStatusComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
        }

        protected void SignatureButton_Click(Object sender, Ext.Net.DirectEventArgs e)
        {
            // The current SelectedId is embedded as the selectedId parameter of the signature
            // panel. In add mode Page_Load never set SelectedId.
            PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/CustomersInfo/SignaturePanel.aspx', params: { formType: 'CaptureSignature', selectedId: '" + SelectedId.Value.ToString() + "'}, nocache: true}"));
            PreviewWindow.SetTitle("दस्तखत लिनुहोस्");
            // PreviewWindow is shared by the signature, fingerprint and print views, so the title
            // and icon are set on every open to replace whatever the previous use left.
            PreviewWindow.Icon = Ext.Net.Icon.ChartCurve;
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        protected void FingerPrintButton_Click(Object sender, Ext.Net.DirectEventArgs e)
        {
            // Same shared window, pointed at the fingerprint panel with the same selectedId
            // parameter.
            PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/CustomersInfo/FingerprintPanel.aspx', params: { formType: 'CaptureFingerPrint', selectedId: '" + SelectedId.Value.ToString() + "'}, nocache: true}"));
            PreviewWindow.SetTitle("औँठाछाप लिनुहोस्");
            PreviewWindow.Icon = Ext.Net.Icon.FingerPointing;
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        /// <summary>
        /// Fuction for save operation to add new data to the database
        /// </summary>
        private void AddNew()
        {
            // generatedMeterReadingSN is the serial written into the new row. meterReadingSN is
            // the target position handed to ReorderMeterReadingList when a meter-reading neighbour
            // is given.
            Int64 meterReadingSN, generatedMeterReadingSN;
            string sqlString, insertDate, newInstanceId = string.Empty;
            string photoStorageId = string.Empty, meterReaderNeighbourId = string.Empty, customerCode;
            // The connection string comes from the IxtaBexConnectionString entry. A missing entry
            // makes the indexer return null, so reading ConnectionString throws.
            string ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // ConvertToEnglishDate takes month, day and year in that order. An empty result marks
            // a BS date it could not convert, and that stops the save before any database call.
            insertDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (insertDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            // This BS text is stored as TapInstallationDateBS. LoadDetails later splits it on '/'
            // into year, month and day, so both sides must agree on that layout.
            string dateOfReadingNepali = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            
            //Check discount input data
            if (DiscountFromUnitCheckBox.Checked == true)
            {
                // With the minimum-unit discount ticked, the discount unit must be something other
                // than empty or exactly "0". The test compares raw text, so for example "00"
                // passes.
                if (DiscountUnitNumberField.Text == "" || DiscountUnitNumberField.Text == "0")
                {
                    MessageBoxClass.ShowWarningMessage("न्यूनतम बाट यूनिट छुट दिन, छुट यूनिट अंक हाल्नुहोस् ।", false, "DiscountUnitNumberField");
                    return;
                }
            }
            // The neighbour checks run again here rather than trusting the earlier change events.
            // Each one has already cleared a bad code before returning false, and the first
            // failure stops the save with its own warning.
            if (CheckENNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("पूर्व/उत्तर छिमेकीको विवरण मिलेन ।", false, "ENNeighbourCodeTextField");
                return;
            }

            if (CheckWSNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("पश्चिम/दक्षिण छिमेकीको विवरण मिलेन ।", false, "WSNeighbourCodeTextField");
                return;
            }

            // The meter-reading check also returns false when GetCustomerTapMeterInfo gives "NULL"
            // or the neighbour's tap status is "7". So an existing but rejected neighbour blocks
            // the save too.
            if (CheckMeterReadingNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("नजिकको छिमेकीको विवरण मिलेन ।", false, "MeterReadingNeighbourCodeTextField");
                return;
            }

            //Check ward number
            if (WardNumberField.Text.Trim() == "0")
            {
                // Only a trimmed value of exactly "0" is rejected; an empty ward number passes
                // this check.
                MessageBoxClass.ShowWarningMessage("कृपया वडा नं १ वा १ भन्दा माथी हाल्नुहोस ।", false, "WardNumberField");
                return;
            }

            //Check citizienship issue district
            string citizenshipIssueDistrict;
            // An empty citizenship issue district falls back to the customer's own district id,
            // and that id is saved in its place.
            if (CitizenshipIssueDistrictComboBox.Text == "")
            {
                citizenshipIssueDistrict = DistrictNameComboBox.SelectedItem.Value;
            }
            else
            {
                citizenshipIssueDistrict = CitizenshipIssueDistrictComboBox.SelectedItem.Value;
            }

            //Call to function to generate new customer code
            customerCode = DataExtractionClass.GenerateCustomerCode();

            //Calculate MeterReading S.N. for
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "")
            {
                // An empty code is written back as "0". The saved MeterReadingNeighbourCode and
                // the reorder test after the insert then both see "0".
                MeterReadingNeighbourCodeTextField.Text = "0";
            }
            // Code "0" means there is no meter-reading neighbour. The new customer takes the value
            // from GetMaxMeterReadingSN, and no reordering runs after the insert.
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "0")
            {
                generatedMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN();
                meterReadingSN = generatedMeterReadingSN;
            }
            else
            {
                // With a neighbour, the stored MeterReadingSN is still the GetMaxMeterReadingSN
                // value, while meterReadingSN becomes the neighbour's serial plus one. For
                // example, with a neighbour at 40 and a maximum of 120, the row is inserted with
                // 120 and then reordered with 41.
                generatedMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN();
                // The neighbour code is first turned into its CustomerId, which is what
                // GetCustomerMeterReadingSN is given.
                meterReaderNeighbourId = System.Convert.ToString(DataExtractionClass.GetCustomerId(MeterReadingNeighbourCodeTextField.Text.Trim()));
                Int64 customerMeterReadingSerial = DataExtractionClass.GetCustomerMeterReadingSN(meterReaderNeighbourId);
                meterReadingSN = customerMeterReadingSerial + 1;
            }

            //Exexute the query to database using stored procedure
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // One transaction covers the photo row, the customer row and the reorder, so a
                // failure in any of them rolls back all three and no photo row is left without its
                // customer.
                SqlTransaction transaction = connection.BeginTransaction();
                // The finally block disposes the transaction on every exit, including the early
                // returns in the catch blocks.
                try
                {
                    //Insert photo to PhotoStorages
                    sqlString = "INSERT INTO PhotoStorages(Photo) SELECT @Photo; SELECT SCOPE_IDENTITY();";
                    // Every command on this connection is given the transaction, because ADO.NET
                    // rejects a command on a connection with a pending local transaction unless it
                    // is enlisted. The photo source is chosen in order: uploaded file, then the
                    // captured image path in the session, then a null photo.
                    using (SqlCommand photoCommand = new SqlCommand(sqlString, connection, transaction))
                    {
                        //'Insert new record to the database
                        //Photo column
                        if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                        {
                            //Read the uplaoded image to the memory
                            System.Drawing.Image uploadedImage = System.Drawing.Image.FromStream(PhotoUpload.PostedFile.InputStream);
                            //Call to the funtion to resize the image and return byte array of the resized image 
                            byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                            //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                            SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image, resizedImageByteArray.Length);
                            // The Image parameter is sized to the resized byte array that
                            // ResizeImage produced from the decoded upload.
                            imageParameter.Value = resizedImageByteArray;
                            photoCommand.Parameters.Add(imageParameter);
                        }
                        else
                        {
                            //Retrieve saved Image location from memory
                            string capturedImage = System.Convert.ToString(Session["CapturedImage"]);
                            // Convert.ToString turns a missing session entry into an empty string,
                            // so having no captured image leads to the null-photo branch instead
                            // of an exception.
                            if(capturedImage != "")
                            {
                                //Read the uplaoded image to the memory
                                System.Drawing.Image uploadedImage = System.Drawing.Image.FromFile(Server.MapPath(capturedImage), true);
                                //Call to the funtion to resize the image and return byte array of the resized image 
                                byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                                //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                                SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image, resizedImageByteArray.Length);
                                // The session holds a virtual path, which is mapped to disk with
                                // Server.MapPath before loading. The image then goes through the
                                // same resize as an upload.
                                imageParameter.Value = resizedImageByteArray;
                                photoCommand.Parameters.Add(imageParameter);
                            }
                            else
                            {
                                //Assign DBNull if no image uplaoded
                                SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image);
                                // A PhotoStorages row is inserted even without a photo, so the
                                // customer row gets a PhotoStorageId that Edit can update later.
                                // Add returns the parameter, which lets its value be set in the
                                // same statement.
                                photoCommand.Parameters.Add(imageParameter).Value = System.DBNull.Value;
                            }
                        }

                        // SqlExceptions from the photo insert, and from the customer insert that
                        // is built and run inside this block, reach the catch below. It rolls back
                        // and returns without resetting the form, so the user can retry.
                        try
                        {
                            //Execute the query
                            photoStorageId = photoCommand.ExecuteScalar().ToString();

                            //Insert new record to the database
                            sqlString = "INSERT INTO CustomersInfo(PhotoStorageId, CustomerCode, TapInstallationDateAD, TapInstallationDateBS, \r\n"
                                      + "                                        TapTypeId, TapUsageId, PipeSizeId, CustomerName, CustomerEnglishName, GenderId, MobileNumber, \r\n"
                                      + "                                        EmailAddress, OtherNumber, HouseNumber, AreaNumber, WardNumber, ToleName, StreetName, VDC_MunicipalityName, \r\n"
                                      + "                                        DistrictId, FamilyNumber, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, CitizenshipIssueDistrictId, \r\n"
                                      + "                                        CitizenshipIssueDate, NomineeName, RelationId, MapNumber, KittaNumber, KittaArea, ENNeighbourCode, \r\n"
                                      + "                                        WSNeighbourCode, MeterReadingNeighbourCode, MeterReadingSN, AdvanceAmount, OutstandingAmount, \r\n"
                                      + "                                        StartingUnit, DiscountUnit, TapStatusId, EntryByUserId, IsDiscountFromMinUnit, CategoryId,\r\n"
                                      + "                                        MeterDistanceInFeet, MeterDistanceInMeter, MeterSN, SedalSize, DiscountPercent, DateOfBirth)\r\n"
                                      + "                                    SELECT @PhotoStorageId, @CustomerCode, @TapInstallationDateAD, @TapInstallationDateBS, \r\n"
                                      + "                                        @TapTypeId, @TapUsageId, @PipeSizeId, @CustomerName, @CustomerEnglishName, @GenderId, @MobileNumber, \r\n"
                                      + "                                        @EmailAddress, @OtherNumber, @HouseNumber, @AreaNumber, @WardNumber, @ToleName, @StreetName, @VDC_MunicipalityName, \r\n"
                                      + "                                        @DistrictId, @FamilyNumber, @GrandFatherName, @FatherName, @SpouseName, @CitizenshipNumber, @CitizenshipIssueDistrictId, \r\n"
                                      + "                                        @CitizenshipIssueDate, @NomineeName, @RelationId, @MapNumber, @KittaNumber, @KittaArea, @ENNeighbourCode, \r\n"
                                      + "                                        @WSNeighbourCode, @MeterReadingNeighbourCode, @MeterReadingSN, @AdvanceAmount, @OutstandingAmount, \r\n"
                                      + "                                        @StartingUnit, @DiscountUnit, @TapStatusId, @EntryByUserId, @IsDiscountFromMinUnit, @CategoryId,\r\n"
                                      + "                                        @MeterDistanceInFeet, @MeterDistanceInMeter, @MeterSN, @SedalSize, @DiscountPercent, @DateOfBirth;\r\n"
                                      + "                                    SELECT SCOPE_IDENTITY();";

                            // SCOPE_IDENTITY at the end of the batch returns the identity created
                            // by this INSERT, and ExecuteScalar reads it as the new CustomerId.
                            using (SqlCommand command = new SqlCommand(sqlString, connection, transaction))
                            {
                                // The photo id is passed as the text read back from
                                // SCOPE_IDENTITY. The customer code comes from
                                // GenerateCustomerCode, which was called before the transaction
                                // opened.
                                command.Parameters.AddWithValue("@PhotoStorageId", photoStorageId);
                                command.Parameters.AddWithValue("@CustomerCode", customerCode);
                                // insertDate is the converted AD date text, parsed by
                                // Convert.ToDateTime under the current culture; the BS text is
                                // stored next to it.
                                command.Parameters.AddWithValue("@TapInstallationDateAD", System.Convert.ToDateTime(insertDate));
                                command.Parameters.AddWithValue("@TapInstallationDateBS", dateOfReadingNepali);
                                command.Parameters.AddWithValue("@TapTypeId", TapTypeComboBox.SelectedItem.Value);
                                command.Parameters.AddWithValue("@TapUsageId", TapUsageComboBox.SelectedItem.Value);
                                command.Parameters.AddWithValue("@PipeSizeId", PipeSizeComboBox.SelectedItem.Value);
                                // Text fields are trimmed before saving, while the English name
                                // goes through UpperCaseWords untrimmed.
                                command.Parameters.AddWithValue("@CustomerName", CustomerNameNepaliTextField.Text.Trim());
                                //Call to the funtion to convert character(s) of first char of each word to upper case in textfield text
                                command.Parameters.AddWithValue("@CustomerEnglishName", FormProcessingClass.UpperCaseWords(CustomerNameEnglishTextField.Text));
                                command.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                                command.Parameters.AddWithValue("@MobileNumber", MobileNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                                command.Parameters.AddWithValue("@OtherNumber", OtherNumberTextField.Text.Trim());
                                command.Parameters.AddWithValue("@HouseNumber", HouseNumberTextField.Text.Trim());
                                command.Parameters.AddWithValue("@AreaNumber", AreaNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@WardNumber", WardNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@ToleName", ToleNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@StreetName", StreetNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@VDC_MunicipalityName", VDCMunicipalityNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                                command.Parameters.AddWithValue("@FamilyNumber", FamilyNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@GrandFatherName", GrandFatherNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@SpouseName", SpouseNameTextField.Text.Trim());
                                command.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                                // This is the district chosen above: either the issue district or
                                // the customer's own district.
                                command.Parameters.AddWithValue("@CitizenshipIssueDistrictId", citizenshipIssueDistrict);
                                command.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                                command.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                                //Convert the empty text to DBNull.value
                                if (RelationComboBox.Text == "")
                                {
                                    // An empty relation combo stores NULL. LoadDetails turns a
                                    // NULL back into an empty string through DBNull.ToString, so
                                    // the value round-trips through edits.
                                    command.Parameters.AddWithValue("@RelationId", System.DBNull.Value);
                                }
                                else
                                {
                                    command.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                                }
                                command.Parameters.AddWithValue("@MapNumber", MapNumberTextField.Text.Trim());
                                command.Parameters.AddWithValue("@KittaNumber", KittaNumberTextField.Text.Trim());
                                command.Parameters.AddWithValue("@KittaArea", KittaAreaTextField.Text.Trim());
                                command.Parameters.AddWithValue("@ENNeighbourCode", ENNeighbourCodeTextField.Text.Trim());
                                command.Parameters.AddWithValue("@WSNeighbourCode", WSNeighbourCodeTextField.Text.Trim());
                                command.Parameters.AddWithValue("@MeterReadingNeighbourCode", MeterReadingNeighbourCodeTextField.Text.Trim());
                                // The row starts at the maximum serial even when a neighbour was
                                // given; ReorderMeterReadingList below is what moves it next to
                                // that neighbour.
                                command.Parameters.AddWithValue("@MeterReadingSN", generatedMeterReadingSN);
                                command.Parameters.AddWithValue("@AdvanceAmount", AdvanceAmountField.Text.Trim());
                                command.Parameters.AddWithValue("@OutstandingAmount", OutstandingAmountField.Text.Trim());
                                command.Parameters.AddWithValue("@StartingUnit", StartingUnitNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@DiscountUnit", DiscountUnitNumberField.Text.Trim());
                                command.Parameters.AddWithValue("@TapStatusId", 6); //Set default to Tap Applied
                                // The logged-in user from the session is recorded as the entry
                                // user.
                                command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                command.Parameters.AddWithValue("@IsDiscountFromMinUnit", DiscountFromUnitCheckBox.Value);
                                //Assign Category to Non Resident (9) if Gender is Organization (4)
                                if (GenderComboBox.SelectedItem.Value == "4")
                                {
                                    // Edit and TapTransfer apply the same override, so all three
                                    // paths save the same category for gender "4", even if the
                                    // combo was re-enabled.
                                    command.Parameters.AddWithValue("@CategoryId", 9);
                                }
                                else
                                {
                                    command.Parameters.AddWithValue("@CategoryId", CategoryComboBox.SelectedItem.Value);
                                }
                                // Distance, meter, size, discount and date-of-birth values are
                                // passed as trimmed strings, and SQL Server converts them. A
                                // conversion error surfaces as a SqlException and rolls the whole
                                // save back.
                                command.Parameters.AddWithValue("@MeterDistanceInFeet", FeetField.Text.Trim());
                                command.Parameters.AddWithValue("@MeterDistanceInMeter", MeterField.Text.Trim());
                                command.Parameters.AddWithValue("@MeterSN", MeterSNField.Text.Trim());
                                command.Parameters.AddWithValue("@SedalSize", SedalSizeTextField.Text.Trim());
                                command.Parameters.AddWithValue("@DiscountPercent", DiscountPercentField.Text.Trim());
                                command.Parameters.AddWithValue("@DateOfBirth", DOBTextField.Text.Trim());

                                // This try covers the customer insert and, through its nested try,
                                // the reorder. Each catch rolls back and returns on its own, so a
                                // failure is reported once.
                                try
                                {
                                    //Execute Sql command and retrive customerId from the database
                                    newInstanceId = command.ExecuteScalar().ToString();

                                    //Re ordering meter reading database round and tap no on the repect of new order if other then base end customer is entered
                                    if (MeterReadingNeighbourCodeTextField.Text.Trim() != "0")
                                    {
                                        //Call to the stored procedure to Reodering Meter Reading List
                                        sqlString = "EXECUTE ReorderMeterReadingList @CustomerId, @MeterReadingSN;";
                                        // The reorder runs in the same transaction with the new
                                        // CustomerId and the target serial. It is skipped when the
                                        // code is "0", and an empty code was already turned into
                                        // "0".
                                        using (SqlCommand repositionCommand = new SqlCommand(sqlString, connection, transaction))
                                        {
                                            repositionCommand.Parameters.AddWithValue("@CustomerId", newInstanceId);
                                            // meterReadingSN is the neighbour's serial plus one,
                                            // worked out before the transaction opened.
                                            repositionCommand.Parameters.AddWithValue("@MeterReadingSN", meterReadingSN);

                                            try
                                            {
                                                repositionCommand.ExecuteNonQuery();
                                            }
                                            catch (SqlException err)
                                            {
                                                int errorCode = err.Number;
                                                string errorMessage = err.Message;
                                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                                // Rolling back here also removes the new customer
                                                // row and photo row already written in this
                                                // transaction.
                                                transaction.Rollback();
                                                return;
                                            }
                                        }
                                    }
                                }
                                catch (SqlException err)
                                {
                                    // The customer insert itself failed; the rollback also undoes
                                    // the photo row inserted before it.
                                    int errorCode = err.Number;
                                    string errorMessage = err.Message;
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                    transaction.Rollback();
                                    return;
                                }
                            }

                            // Commit happens only after the photo insert, the customer insert and
                            // any reorder have all succeeded. The using block repeats the explicit
                            // close and dispose that follow, and Dispose may be called more than
                            // once.
                            transaction.Commit();
                            connection.Close();
                            connection.Dispose();

                            // The confirmation shows the generated customer code, while the print
                            // window below is given the numeric CustomerId.
                            MessageBoxClass.ShowInformationMessage(string.Format("<b>नयाँ ग्राहक दर्ता गरीएको छ ! </b> <br/>\r\n"
                                                                         + "                                                                         ग्राहक नं.: {0}", customerCode)
                                                                         , false, "");
                            //rest the form
                            AddModifyFormPanel.Reset();
                            CustomerNameEnglishTextField.Text = "";
                            CustomerNameNepaliTextField.Clear();
                            // Removing the captured image path stops the next registration in this
                            // session from picking up the same photo.
                            Session.Remove("CapturedImage");

                            //Open print report window
                            PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { CID: '" + newInstanceId + "', FT: 'CTIF'}, nocache: true}"));
                            // The print view, loaded just above, gets CID set to the new
                            // CustomerId and FT set to 'CTIF', and opens in the shared
                            // PreviewWindow.
                            PreviewWindow.SetTitle("धारा आवेदन फारम");
                            PreviewWindow.Reload();
                            PreviewWindow.Show();
                        }
                        catch (SqlException err)
                        {
                            // The photo insert failed; nothing in the transaction is kept.
                            int errorCode = err.Number;
                            string errorMessage = err.Message;
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                            transaction.Rollback();
                            return;
                        }
                    }
                }
                finally
                {
                    // Disposing covers every exit. After Commit or Rollback it only releases the
                    // transaction; if a non-SQL exception escapes, such as a failed image decode,
                    // disposing the uncommitted SqlTransaction rolls it back.
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Fuction for save operation to edit exiting data to the database
        /// </summary>
        private void Edit()
        {
            // previousMeterReaderSerial is the customer's current position, taken from the hidden
            // field that LoadDetails filled. customerMeterReadingSerial becomes the target passed
            // to the reorder.
            Int64 previousMeterReaderSerial, customerMeterReadingSerial;
            string sqlString, insertDate;
            string customerId;
            string ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // Validation matches AddNew: the BS date, discount units, the three neighbour codes,
            // the ward number and the citizenship district fallback, each stopping the save with a
            // warning.
            insertDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (insertDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            string dateOfReadingNepali = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            //Check discount input data
            if (DiscountFromUnitCheckBox.Checked == true)
            {
                if (DiscountUnitNumberField.Text == "" || DiscountUnitNumberField.Text == "0")
                {
                    MessageBoxClass.ShowWarningMessage("न्यूनतम बाट यूनिट छुट दिन, छुट यूनिट अंक हाल्नुहोस् ।", false, "DiscountUnitNumberField");
                    return;
                }
            }
            if (CheckENNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("पूर्व/उत्तर छिमेकीको विवरण मिलेन ।", false, "ENNeighbourCodeTextField");
                return;
            }

            if (CheckWSNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("पश्चिम/दक्षिण छिमेकीको विवरण मिलेन ।", false, "WSNeighbourCodeTextField");
                return;
            }

            if (CheckMeterReadingNeighbourCodeTextField_Change() == false)
            {
                MessageBoxClass.ShowWarningMessage("नजिकको छिमेकीको विवरण मिलेन ।", false, "MeterReadingNeighbourCodeTextField");
                return;
            }

            //Check ward number
            if (WardNumberField.Text.Trim() == "0")
            {
                MessageBoxClass.ShowWarningMessage("कृपया वडा नं १ वा १ भन्दा माथी हाल्नुहोस ।", false, "WardNumberField");
                return;
            }

            //Check citizienship issue district
            string citizenshipIssueDistrict;
            if (CitizenshipIssueDistrictComboBox.Text == "")
            {
                citizenshipIssueDistrict = DistrictNameComboBox.SelectedItem.Value;
            }
            else
            {
                citizenshipIssueDistrict = CitizenshipIssueDistrictComboBox.SelectedItem.Value;
            }

            //Calculate MeterReading S.N. for
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "")
            {
                // An empty code is written back as "0", so the saved MeterReadingNeighbourCode and
                // the reorder test both see "0".
                MeterReadingNeighbourCodeTextField.Text = "0";
            }
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "0")
            {
                // With no neighbour the target stays 0, but the reorder is skipped for code "0",
                // and this update does not set MeterReadingSN, so the current serial is kept.
                customerMeterReadingSerial = 0;
            }
            else
            {
                //previous meter reading s.no.
                previousMeterReaderSerial = System.Convert.ToInt64(MeterReadingSNHiddenField.Value);
                //find the main customer reancode
                customerId = System.Convert.ToString(DataExtractionClass.GetCustomerId(MeterReadingNeighbourCodeTextField.Text.Trim()));
                // The current serial read just above must be numeric text in the hidden field. The
                // neighbour's serial becomes the target, plus one when it is below the current
                // serial. For example, current 50 and neighbour 30 give 31, while current 20 and
                // neighbour 30 give 30.
                customerMeterReadingSerial = DataExtractionClass.GetCustomerMeterReadingSN(customerId);
                //Different between previous and current s.no.
                if (customerMeterReadingSerial < previousMeterReaderSerial)
                {
                    // When the neighbour's serial is equal to or above the current serial, it is
                    // used unchanged.
                    customerMeterReadingSerial = customerMeterReadingSerial + 1;
                }
            }

            // The existing photo row id is looked up through DataExtractionClass before the
            // transaction opens. The photo is updated in place, so CustomersInfo.PhotoStorageId
            // never changes during an edit.
            string customerPhotoStorageId = DataExtractionClass.GetCustomerPhotoStorageId(SelectedId.Value.ToString());
            //Exexute the query to database using stored procedure
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // The photo update, the customer update and the reorder share this transaction and
                // commit or roll back together.
                SqlTransaction transaction = connection.BeginTransaction();
                try
                {
                    //Update Photo using Image command type
                    sqlString = "";
                    // The command starts with empty text, and only the two branches that have a
                    // new image give it an UPDATE and run it. With neither an upload nor a
                    // captured image, the stored photo is left untouched.
                    using (SqlCommand photoCommand = new SqlCommand(sqlString, connection, transaction))
                    {
                        //'Update new record to the database
                        //Photo column
                        if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                        {
                            //Read the uplaoded image to the memory
                            System.Drawing.Image uploadedImage = System.Drawing.Image.FromStream(PhotoUpload.PostedFile.InputStream);
                            //Call to the funtion to resize the image and return byte array of the resized image 
                            byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                            //Update text information
                            photoCommand.CommandText = "UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                            photoCommand.CommandType = CommandType.Text;
                            photoCommand.Connection = connection;
                            // The update targets the customer's existing PhotoStorages row rather
                            // than inserting a new one.
                            SqlParameter idParameter = new SqlParameter("@PhotoStorageId", customerPhotoStorageId);
                            photoCommand.Parameters.Add(idParameter);
                            //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                            SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image, resizedImageByteArray.Length);
                            imageParameter.Value = resizedImageByteArray;
                            photoCommand.Parameters.Add(imageParameter);

                            try
                            {
                                //Execute the query
                                photoCommand.ExecuteNonQuery();
                            }
                            catch (SqlException err)
                            {
                                int errorCode = err.Number;
                                string errorMessage = err.Message;
                                MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                // A failed photo update rolls back before the customer row is
                                // touched.
                                transaction.Rollback();
                                return;
                            }
                        }
                        else
                        {
                            //Retrieve saved Image location from memory
                            string capturedImage = System.Convert.ToString(Session["CapturedImage"]);
                            // Without an upload, a captured image from the session replaces the
                            // stored photo in the same row.
                            if (capturedImage != "")
                            {
                                //Read the uplaoded image to the memory
                                System.Drawing.Image uploadedImage = System.Drawing.Image.FromFile(Server.MapPath(capturedImage), true);
                                //Call to the funtion to resize the image and return byte array of the resized image 
                                byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                                //Update text information
                                photoCommand.CommandText = "UPDATE PhotoStorages SET Photo=@Photo WHERE PhotoStorageId=@PhotoStorageId;";
                                photoCommand.CommandType = CommandType.Text;
                                photoCommand.Connection = connection;
                                SqlParameter idParameter = new SqlParameter("@PhotoStorageId", customerPhotoStorageId);
                                photoCommand.Parameters.Add(idParameter);
                                //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                                SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image);
                                imageParameter.Value = resizedImageByteArray;
                                photoCommand.Parameters.Add(imageParameter);

                                try
                                {
                                    //Execute the query
                                    photoCommand.ExecuteNonQuery();
                                }
                                catch (SqlException err)
                                {
                                    int errorCode = err.Number;
                                    string errorMessage = err.Message;
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                    transaction.Rollback();
                                    return;
                                }
                            }
                        }
                    }
                    //Update info to the dataabase
                    sqlString = "UPDATE CustomersInfo SET TapInstallationDateAD=@TapInstallationDateAD, TapInstallationDateBS=@TapInstallationDateBS, \r\n"
                              + "                                        TapTypeId=@TapTypeId, TapUsageId=@TapUsageId, PipeSizeId=@PipeSizeId, CustomerName=@CustomerName, \r\n"
                              + "                                        CustomerEnglishName=@CustomerEnglishName, GenderId=@GenderId, MobileNumber=@MobileNumber, \r\n"
                              + "                                        EmailAddress=@EmailAddress, OtherNumber=@OtherNumber, HouseNumber=@HouseNumber, AreaNumber=@AreaNumber, \r\n"
                              + "                                        WardNumber=@WardNumber, ToleName=@ToleName, StreetName=@StreetName, VDC_MunicipalityName=@VDC_MunicipalityName, \r\n"
                              + "                                        DistrictId=@DistrictId, FamilyNumber=@FamilyNumber, GrandFatherName=@GrandFatherName, FatherName=@FatherName, \r\n"
                              + "                                        SpouseName=@SpouseName, CitizenshipNumber=@CitizenshipNumber, CitizenshipIssueDistrictId=@CitizenshipIssueDistrictId, \r\n"
                              + "                                        CitizenshipIssueDate=@CitizenshipIssueDate, NomineeName=@NomineeName, RelationId=@RelationId, \r\n"
                              + "                                        MapNumber=@MapNumber, KittaNumber=@KittaNumber, KittaArea=@KittaArea, ENNeighbourCode=@ENNeighbourCode, \r\n"
                              + "                                        WSNeighbourCode=@WSNeighbourCode, MeterReadingNeighbourCode=@MeterReadingNeighbourCode, \r\n"
                              + "                                        StartingUnit=@StartingUnit, DiscountUnit=@DiscountUnit, EntryByUserId=@EntryByUserId, EntryDate=GETDATE(), \r\n"
                              + "                                        IsDiscountFromMinUnit=@IsDiscountFromMinUnit, CategoryId=@CategoryId, \r\n"
                              + "                                        MeterDistanceInFeet=@MeterDistanceInFeet, MeterDistanceInMeter=@MeterDistanceInMeter, \r\n"
                              + "                                        MeterSN=@MeterSN, SedalSize=@SedalSize, DiscountPercent=@DiscountPercent, DateOfBirth=@DateOfBirth  \r\n"
                              + "                                    WHERE CustomerId=@CustomerId;";

                    // This update does not touch CustomerCode, MeterReadingSN, AdvanceAmount,
                    // OutstandingAmount, TapStatusId or PhotoStorageId. The serial changes only
                    // through the reorder below.
                    using (SqlCommand command = new SqlCommand(sqlString, connection, transaction))
                    {
                        // The AD date overwrites TapInstallationDateAD, so an edit records
                        // whatever BS date is in the form as the installation date.
                        command.Parameters.AddWithValue("@TapInstallationDateAD", System.Convert.ToDateTime(insertDate));
                        command.Parameters.AddWithValue("@TapInstallationDateBS", dateOfReadingNepali);
                        command.Parameters.AddWithValue("@TapTypeId", TapTypeComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@TapUsageId", TapUsageComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@PipeSizeId", PipeSizeComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@CustomerName", CustomerNameNepaliTextField.Text.Trim());
                        //Call to the funtion to convert character(s) of first char of each word to upper case in textfield text
                        command.Parameters.AddWithValue("@CustomerEnglishName", FormProcessingClass.UpperCaseWords(CustomerNameEnglishTextField.Text));
                        command.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@MobileNumber", MobileNumberField.Text.Trim());
                        command.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                        command.Parameters.AddWithValue("@OtherNumber", OtherNumberTextField.Text.Trim());
                        command.Parameters.AddWithValue("@HouseNumber", HouseNumberTextField.Text.Trim());
                        command.Parameters.AddWithValue("@AreaNumber", AreaNumberField.Text.Trim());
                        command.Parameters.AddWithValue("@WardNumber", WardNumberField.Text.Trim());
                        command.Parameters.AddWithValue("@ToleName", ToleNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@StreetName", StreetNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@VDC_MunicipalityName", VDCMunicipalityNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                        command.Parameters.AddWithValue("@FamilyNumber", FamilyNumberField.Text.Trim());
                        command.Parameters.AddWithValue("@GrandFatherName", GrandFatherNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@SpouseName", SpouseNameTextField.Text.Trim());
                        command.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                        command.Parameters.AddWithValue("@CitizenshipIssueDistrictId", citizenshipIssueDistrict);
                        command.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                        command.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                        //Convert the empty text to DBNull.value
                        if (RelationComboBox.Text == "")
                        {
                            command.Parameters.AddWithValue("@RelationId", System.DBNull.Value);
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                        }
                        command.Parameters.AddWithValue("@MapNumber", MapNumberTextField.Text.Trim());
                        command.Parameters.AddWithValue("@KittaNumber", KittaNumberTextField.Text.Trim());
                        command.Parameters.AddWithValue("@KittaArea", KittaAreaTextField.Text.Trim());
                        command.Parameters.AddWithValue("@ENNeighbourCode", ENNeighbourCodeTextField.Text.Trim());
                        command.Parameters.AddWithValue("@WSNeighbourCode", WSNeighbourCodeTextField.Text.Trim());
                        command.Parameters.AddWithValue("@MeterReadingNeighbourCode", MeterReadingNeighbourCodeTextField.Text.Trim());
                        command.Parameters.AddWithValue("@StartingUnit", StartingUnitNumberField.Text.Trim());
                        command.Parameters.AddWithValue("@DiscountUnit", DiscountUnitNumberField.Text.Trim());
                        // EntryByUserId, together with EntryDate set by GETDATE in the SQL, is
                        // overwritten on each edit, so both reflect the last editor.
                        command.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                        command.Parameters.AddWithValue("@IsDiscountFromMinUnit", DiscountFromUnitCheckBox.Value);
                        if (GenderComboBox.SelectedItem.Value == "4")
                        {
                            // Gender "4" forces category 9 here, as in AddNew.
                            command.Parameters.AddWithValue("@CategoryId", 9);
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@CategoryId", CategoryComboBox.SelectedItem.Value);
                        }
                        command.Parameters.AddWithValue("@MeterDistanceInFeet", FeetField.Text.Trim());
                        command.Parameters.AddWithValue("@MeterDistanceInMeter", MeterField.Text.Trim());
                        command.Parameters.AddWithValue("@MeterSN", MeterSNField.Text.Trim());
                        command.Parameters.AddWithValue("@SedalSize", SedalSizeTextField.Text.Trim());
                        command.Parameters.AddWithValue("@DiscountPercent", DiscountPercentField.Text.Trim());
                        command.Parameters.AddWithValue("@DateOfBirth", DOBTextField.Text.Trim());
                        // The row updated is the one chosen by SelectedId when the page was first
                        // loaded.
                        command.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());

                        try
                        {
                            // The affected-row count is not read; only a SqlException leads to a
                            // rollback.
                            command.ExecuteNonQuery();

                            //Re ordering meter reading database round and tap no on the repect of new order if other then base end customer is entered
                            if (MeterReadingNeighbourCodeTextField.Text.Trim() != "0")
                            {
                                //Call to the stored procedure to Reodering Meter Reading List
                                sqlString = "EXECUTE ReorderMeterReadingList @CustomerId, @MeterReadingSN;";
                                // The reorder uses this customer's id and the target worked out
                                // above, in the same transaction as the update.
                                using (SqlCommand repositionCommand = new SqlCommand(sqlString, connection, transaction))
                                {
                                    repositionCommand.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());
                                    repositionCommand.Parameters.AddWithValue("@MeterReadingSN", customerMeterReadingSerial);

                                    try
                                    {
                                        repositionCommand.ExecuteNonQuery();
                                    }
                                    catch (SqlException err)
                                    {
                                        int errorCode = err.Number;
                                        string errorMessage = err.Message;
                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                        transaction.Rollback();
                                        return;
                                    }
                                }
                            }
                        }
                        catch (SqlException err)
                        {
                            int errorCode = err.Number;
                            string errorMessage = err.Message;
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                            // A failed customer update also undoes a photo update made earlier in
                            // this transaction.
                            transaction.Rollback();
                            return;
                        }
                    }

                    // Commit comes after the photo update, the customer update and the optional
                    // reorder. The session image path is then cleared so a later save does not
                    // reuse it.
                    transaction.Commit();
                    connection.Close();
                    connection.Dispose();
                    //Clear the session
                    Session.Remove("CapturedImage");
                    //Show edit success message
                    MessageBoxClass.ShowInformationMessage("ग्राहकको विवरण सम्पादन गरीएको छ ।", true, "");
                    //Open print report window
                    PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { CID: '" + SelectedId.Value.ToString() + "', FT: 'CTIF'}, nocache: true}"));
                    // The form is not reset here, unlike in AddNew; the print view opens for the
                    // same CustomerId.
                    PreviewWindow.SetTitle("धारा आवेदन फारम");
                    PreviewWindow.Reload();
                    PreviewWindow.Show();
                }
                finally
                {
                    // Disposing on every exit rolls back uncommitted work if a non-SQL exception
                    // escapes.
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Fuction for save operation to transfer the tap to a new owner
        /// </summary>
        private void TapTransfer()
        {
            // Uses the same serial logic as Edit, but writes a new photo row and a history copy
            // before updating the customer.
            Int64 previousMeterReaderSerial, customerMeterReadingSerial;
            string sqlString, insertDate;
            string customerId;
            string ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            // The BS date here is the transfer date. It is stored in TapTransferDateAD/BS, and the
            // installation date is left as it was.
            insertDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);
            if (insertDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDate");
                return;
            }
            string dateOfReadingNepali = FormProcessingClass.FormatedDate(NepaliDateBSMonth.Text, NepaliDateBSDate.Text, NepaliDateBSYear.Text);

            // A transfer type is required because it is written into the history row.
            if (TapTransferTypeComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया धारा नामसारीको प्रकार छान्नुहोस् ।", false, "TapTransferTypeComboBox");
                return;
            }

            //Check discount input data
            if (DiscountFromUnitCheckBox.Checked == true)
            {
                if (DiscountUnitNumberField.Text == "" || DiscountUnitNumberField.Text == "0")
                {
                    MessageBoxClass.ShowWarningMessage("न्यूनतम बाट यूनिट छुट दिन, छुट यूनिट अंक हाल्नुहोस् ।", false, "DiscountUnitNumberField");
                    return;
                }
            }
            // A failed neighbour check returns here without the extra warning that AddNew and Edit
            // show. The checks show their own message in every false case except a meter-reading
            // neighbour whose tap info is "NULL", where the save stops without a message.
            if (CheckENNeighbourCodeTextField_Change() == false)
            {
                return;
            }

            if (CheckWSNeighbourCodeTextField_Change() == false)
            {
                return;
            }

            if (CheckMeterReadingNeighbourCodeTextField_Change() == false)
            {
                return;
            }

            //Check citizienship issue district
            string citizenshipIssueDistrict;
            if (CitizenshipIssueDistrictComboBox.Text == "")
            {
                citizenshipIssueDistrict = DistrictNameComboBox.SelectedItem.Value;
            }
            else
            {
                citizenshipIssueDistrict = CitizenshipIssueDistrictComboBox.SelectedItem.Value;
            }

            //Calculate MeterReading S.N. for
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "")
            {
                // LoadDetails does not fill the meter-reading neighbour code for a transfer. When
                // the field arrives empty it becomes "0", the target stays 0, and no reorder runs.
                MeterReadingNeighbourCodeTextField.Text = "0";
            }
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "0")
            {
                customerMeterReadingSerial = 0;
            }
            else
            {
                //previous meter reading s.no.
                previousMeterReaderSerial = System.Convert.ToInt64(MeterReadingSNHiddenField.Value);
                //find the main customer reancode
                customerId = System.Convert.ToString(DataExtractionClass.GetCustomerId(MeterReadingNeighbourCodeTextField.Text.Trim()));
                // Same target rule as Edit: the neighbour's serial plus one when it is below the
                // customer's current serial, otherwise the neighbour's serial itself.
                customerMeterReadingSerial = DataExtractionClass.GetCustomerMeterReadingSN(customerId);
                //Different between previous and current s.no.
                if (customerMeterReadingSerial < previousMeterReaderSerial)
                {
                    customerMeterReadingSerial = customerMeterReadingSerial + 1;
                }
            }

            // This value is replaced by the identity of the new photo row inserted below, so after
            // the transfer the customer points at a fresh PhotoStorages row.
            string customerPhotoStorageId = DataExtractionClass.GetCustomerPhotoStorageId(SelectedId.Value.ToString());

            //Exexute the query to database using stored procedure
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // One transaction spans the new photo row, the history copy, the customer update
                // and the reorder.
                SqlTransaction transaction = connection.BeginTransaction();
                try
                {
                    //Insert new photo to PhotoStorages
                    sqlString = "INSERT INTO PhotoStorages(Photo) SELECT @Photo; SELECT SCOPE_IDENTITY();";
                    // A new PhotoStorages row is inserted on every transfer, even with no photo,
                    // so the previous owner's photo row stays with the history copy.
                    using (SqlCommand photoCommand = new SqlCommand(sqlString, connection, transaction))
                    {
                        //'Insert new record to the database
                        //Photo column
                        if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                        {
                            //Read the uplaoded image to the memory
                            System.Drawing.Image uploadedImage = System.Drawing.Image.FromStream(PhotoUpload.PostedFile.InputStream);
                            //Call to the funtion to resize the image and return byte array of the resized image 
                            byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                            //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                            SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image, resizedImageByteArray.Length);
                            imageParameter.Value = resizedImageByteArray;
                            photoCommand.Parameters.Add(imageParameter);
                        }
                        else
                        {
                            //Retrieve saved Image location from memory
                            string capturedImage = System.Convert.ToString(Session["CapturedImage"]);
                            if (capturedImage != "")
                            {
                                //Read the uplaoded image to the memory
                                System.Drawing.Image uploadedImage = System.Drawing.Image.FromFile(Server.MapPath(capturedImage), true);
                                //Call to the funtion to resize the image and return byte array of the resized image 
                                byte[] resizedImageByteArray = FormProcessingClass.ResizeImage(uploadedImage);
                                //Assign the byte array image to Photo paramenter to save the resized image to database Image type column
                                SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image, resizedImageByteArray.Length);
                                imageParameter.Value = resizedImageByteArray;
                                photoCommand.Parameters.Add(imageParameter);
                            }
                            else
                            {
                                //Assign DBNull if no image uplaoded
                                SqlParameter imageParameter = new SqlParameter("@Photo", SqlDbType.Image);
                                photoCommand.Parameters.Add(imageParameter).Value = System.DBNull.Value;
                            }
                        }
                        
                        // Each nested level catches its own SqlException, rolls back and returns;
                        // the outermost catch handles a failure of the photo insert.
                        try
                        {
                            //Execute the query
                            customerPhotoStorageId = photoCommand.ExecuteScalar().ToString();

                            //Insert old and new to the new tap transfer tables
                            //This section include the new Photo ID
                            sqlString = "INSERT INTO TapTransferRecords(PhotoStorageId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, \r\n" 
                                      + "                                            CustomerName, CustomerEnglishName, GenderId, MobileNumber, EmailAddress, OtherNumber, \r\n"
                                      + "                                            HouseNumber, AreaNumber, WardNumber, ToleName, StreetName, VDC_MunicipalityName,\r\n"
                                      + "                                            DistrictId, FamilyNumber, GrandFatherName, FatherName, SpouseName, CitizenshipNumber, \r\n"
                                      + "                                            CitizenshipIssueDistrictId, CitizenshipIssueDate, NomineeName, RelationId, MapNumber, \r\n"
                                      + "                                            KittaNumber, KittaArea, ENNeighbourCode, WSNeighbourCode, MeterReadingNeighbourCode, \r\n"
                                      + "                                            MeterReadingSN, AdvanceAmount, OutstandingAmount, StartingUnit, DiscountUnit, \r\n"
                                      + "                                            IsDiscountFromMinUnit, TapStatusId, IsEligibleForAdvanceDepositDiscount, EntryByUserId, CategoryId,\r\n"
                                      + "                                            MeterDistanceInFeet, MeterDistanceInMeter, MeterSN, SedalSize, TapTransferTypeId, \r\n"
                                      + "                                            DiscountPercent, DateOfBirth) \r\n"
                                      + "                                    SELECT PhotoStorageId, CustomerCode, TapTypeId, TapUsageId, PipeSizeId, CustomerName, \r\n"
                                      + "                                            CustomerEnglishName, GenderId, MobileNumber, EmailAddress, OtherNumber, HouseNumber, \r\n" 
                                      + "                                            AreaNumber, WardNumber, ToleName, StreetName, VDC_MunicipalityName, DistrictId, FamilyNumber, \r\n" 
                                      + "                                            GrandFatherName, FatherName, SpouseName, CitizenshipNumber, CitizenshipIssueDistrictId, \r\n" 
                                      + "                                            CitizenshipIssueDate, NomineeName, RelationId, MapNumber, KittaNumber, KittaArea, ENNeighbourCode, \r\n" 
                                      + "                                            WSNeighbourCode, MeterReadingNeighbourCode, MeterReadingSN, AdvanceAmount, OutstandingAmount, \r\n" 
                                      + "                                            StartingUnit, DiscountUnit, IsDiscountFromMinUnit, TapStatusId, \r\n"
                                      + "                                            IsEligibleForAdvanceDepositDiscount, EntryByUserId, CategoryId,\r\n"
                                      + "                                            MeterDistanceInFeet, MeterDistanceInMeter, MeterSN, SedalSize, @TapTransferTypeId, \r\n" 
                                      + "                                            DiscountPercent, DateOfBirth \r\n"
                                      + "                                    FROM CustomersInfo \r\n"
                                      + "                                    WHERE CustomerId=@CustomerId;";
                            // INSERT ... SELECT copies the customer's current CustomersInfo row,
                            // old PhotoStorageId included, into TapTransferRecords. It has to run
                            // before the update below, or it would copy the new owner's data.
                            using (SqlCommand command = new SqlCommand(sqlString, connection, transaction))
                            {
                                // The chosen transfer type is the only value not copied from the
                                // old row.
                                command.Parameters.AddWithValue("@TapTransferTypeId", TapTransferTypeComboBox.SelectedItem.Value);
                                command.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());

                                try
                                {
                                    // Once the copy has succeeded, the update below overwrites the
                                    // owner's details.
                                    command.ExecuteNonQuery();

                                    //Update info to the dataabase
                                    sqlString = "UPDATE CustomersInfo SET PhotoStorageId=@PhotoStorageId, TapTransferDateAD=@TapTransferDateAD, TapTransferDateBS=@TapTransferDateBS, \r\n"
                                              + "                                                TapTypeId=@TapTypeId, TapUsageId=@TapUsageId, PipeSizeId=@PipeSizeId, CustomerName=@CustomerName, \r\n"
                                              + "                                                CustomerEnglishName=@CustomerEnglishName, GenderId=@GenderId, MobileNumber=@MobileNumber, \r\n"
                                              + "                                                EmailAddress=@EmailAddress, OtherNumber=@OtherNumber, HouseNumber=@HouseNumber, AreaNumber=@AreaNumber, \r\n"
                                              + "                                                WardNumber=@WardNumber, ToleName=@ToleName, StreetName=@StreetName, VDC_MunicipalityName=@VDC_MunicipalityName, \r\n"
                                              + "                                                DistrictId=@DistrictId, FamilyNumber=@FamilyNumber, GrandFatherName=@GrandFatherName, FatherName=@FatherName, \r\n"
                                              + "                                                SpouseName=@SpouseName, CitizenshipNumber=@CitizenshipNumber, CitizenshipIssueDistrictId=@CitizenshipIssueDistrictId, \r\n"
                                              + "                                                CitizenshipIssueDate=@CitizenshipIssueDate, NomineeName=@NomineeName, RelationId=@RelationId, \r\n"
                                              + "                                                MapNumber=@MapNumber, KittaNumber=@KittaNumber, KittaArea=@KittaArea, ENNeighbourCode=@ENNeighbourCode, \r\n"
                                              + "                                                WSNeighbourCode=@WSNeighbourCode,  \r\n"
                                              + "                                                StartingUnit=COALESCE(NULLIF(@StartingUnit, ''), StartingUnit), DiscountUnit=COALESCE(NULLIF(@DiscountUnit, ''), DiscountUnit), \r\n"
                                              + "                                                AdvanceAmount=COALESCE(NULLIF(@AdvanceAmount, ''), AdvanceAmount), OutstandingAmount=COALESCE(NULLIF(@OutstandingAmount, ''), OutstandingAmount), \r\n"
                                              + "                                                EntryDate=GETDATE(), EntryByUserId=@EntryByUserId, CategoryId=@CategoryId,\r\n"
                                              + "                                                MeterDistanceInFeet=@MeterDistanceInFeet, MeterDistanceInMeter=@MeterDistanceInMeter, \r\n"
                                              + "                                                MeterSN=@MeterSN, SedalSize=@SedalSize, DiscountPercent=@DiscountPercent, DateOfBirth=@DateOfBirth   \r\n"
                                              + "                                            WHERE CustomerId=@CustomerId;";
                                    // The update writes the new photo id and the transfer dates
                                    // and keeps CustomerCode. COALESCE(NULLIF(@x, ''), column)
                                    // keeps the stored value for a blank field: StartingUnit ""
                                    // becomes NULL and the stored value stays, while "15" is
                                    // written. MeterReadingNeighbourCode, MeterReadingSN,
                                    // IsDiscountFromMinUnit and TapStatusId are not written.
                                    using (SqlCommand transferCommand = new SqlCommand(sqlString, connection, transaction))
                                    {
                                        // customerPhotoStorageId now holds the id of the new photo
                                        // row.
                                        transferCommand.Parameters.AddWithValue("@PhotoStorageId", customerPhotoStorageId);
                                        // The transfer date columns are set;
                                        // TapInstallationDateAD/BS are not part of this statement.
                                        transferCommand.Parameters.AddWithValue("@TapTransferDateAD", System.Convert.ToDateTime(insertDate));
                                        transferCommand.Parameters.AddWithValue("@TapTransferDateBS", dateOfReadingNepali);
                                        transferCommand.Parameters.AddWithValue("@TapTypeId", TapTypeComboBox.SelectedItem.Value);
                                        transferCommand.Parameters.AddWithValue("@TapUsageId", TapUsageComboBox.SelectedItem.Value);
                                        transferCommand.Parameters.AddWithValue("@PipeSizeId", PipeSizeComboBox.SelectedItem.Value);
                                        transferCommand.Parameters.AddWithValue("@CustomerName", CustomerNameNepaliTextField.Text.Trim());
                                        //Call to the funtion to convert character(s) of first char of each word to upper case in textfield text
                                        transferCommand.Parameters.AddWithValue("@CustomerEnglishName", FormProcessingClass.UpperCaseWords(CustomerNameEnglishTextField.Text));
                                        transferCommand.Parameters.AddWithValue("@GenderId", GenderComboBox.SelectedItem.Value);
                                        transferCommand.Parameters.AddWithValue("@MobileNumber", MobileNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@OtherNumber", OtherNumberTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@HouseNumber", HouseNumberTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@AreaNumber", AreaNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@WardNumber", WardNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@ToleName", ToleNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@StreetName", StreetNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@VDC_MunicipalityName", VDCMunicipalityNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                                        transferCommand.Parameters.AddWithValue("@FamilyNumber", FamilyNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@GrandFatherName", GrandFatherNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@FatherName", FatherNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@SpouseName", SpouseNameTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@CitizenshipNumber", CitizenshipNumberTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@CitizenshipIssueDistrictId", citizenshipIssueDistrict);
                                        transferCommand.Parameters.AddWithValue("@CitizenshipIssueDate", CitizenshipIssueDateTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@NomineeName", NomineeNameTextField.Text.Trim());
                                        //Convert the empty text to DBNull.value
                                        if (RelationComboBox.Text == "")
                                        {
                                            transferCommand.Parameters.AddWithValue("@RelationId", System.DBNull.Value);
                                        }
                                        else
                                        {
                                            transferCommand.Parameters.AddWithValue("@RelationId", RelationComboBox.SelectedItem.Value);
                                        }
                                        transferCommand.Parameters.AddWithValue("@MapNumber", MapNumberTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@KittaNumber", KittaNumberTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@KittaArea", KittaAreaTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@ENNeighbourCode", ENNeighbourCodeTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@WSNeighbourCode", WSNeighbourCodeTextField.Text.Trim());
                                        // Blank unit and payment fields are sent as empty strings,
                                        // and the SQL keeps the stored values for them. These
                                        // fields are disabled in transfer mode and hidden for
                                        // roles other than "1".
                                        transferCommand.Parameters.AddWithValue("@StartingUnit", StartingUnitNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@DiscountUnit", DiscountUnitNumberField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@AdvanceAmount", AdvanceAmountField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@OutstandingAmount", OutstandingAmountField.Text.Trim());
                                        // The transferring user and GETDATE replace the entry user
                                        // and entry date.
                                        transferCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
                                        if (GenderComboBox.SelectedItem.Value == "4")
                                        {
                                            transferCommand.Parameters.AddWithValue("@CategoryId", 9);
                                        }
                                        else
                                        {
                                            transferCommand.Parameters.AddWithValue("@CategoryId", CategoryComboBox.SelectedItem.Value);
                                        }
                                        transferCommand.Parameters.AddWithValue("@MeterDistanceInFeet", FeetField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@MeterDistanceInMeter", MeterField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@MeterSN", MeterSNField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@SedalSize", SedalSizeTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@DiscountPercent", DiscountPercentField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@DateOfBirth", DOBTextField.Text.Trim());
                                        transferCommand.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());

                                        try
                                        {
                                            transferCommand.ExecuteNonQuery();

                                            //Re ordering meter reading database round and tap no on the repect of new order if other then base end customer is entered
                                            if (MeterReadingNeighbourCodeTextField.Text.Trim() != "0")
                                            {
                                                //Call to the stored procedure to Reodering Meter Reading List
                                                sqlString = "EXECUTE ReorderMeterReadingList @CustomerId, @MeterReadingSN;";
                                                // The reorder runs only when a meter-reading
                                                // neighbour code other than "0" is present, using
                                                // this customer's id and the target worked out
                                                // above.
                                                using (SqlCommand repositionCommand = new SqlCommand(sqlString, connection, transaction))
                                                {
                                                    repositionCommand.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());
                                                    repositionCommand.Parameters.AddWithValue("@MeterReadingSN", customerMeterReadingSerial);

                                                    try
                                                    {
                                                        repositionCommand.ExecuteNonQuery();
                                                    }
                                                    catch (SqlException err)
                                                    {
                                                        int errorCode = err.Number;
                                                        string errorMessage = err.Message;
                                                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                                        transaction.Rollback();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                        catch (SqlException err)
                                        {
                                            int errorCode = err.Number;
                                            string errorMessage = err.Message;
                                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                            transaction.Rollback();
                                            return;
                                        }
                                    }

                                    // Commit comes after the photo insert, the history copy, the
                                    // update and the optional reorder. No print window is opened
                                    // afterwards, unlike in AddNew and Edit.
                                    transaction.Commit();
                                    connection.Close();
                                    connection.Dispose();
                                    //Clear the session
                                    Session.Remove("CapturedImage");
                                    MessageBoxClass.ShowInformationMessage("धारा नामसारी गरीएको छ ।", true, "");
                                }
                                catch (SqlException err)
                                {
                                    int errorCode = err.Number;
                                    string errorMessage = err.Message;
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                                    // A failed history copy also undoes the new photo row.
                                    transaction.Rollback();
                                    return;
                                }
                            }
                        }
                        catch (SqlException err)
                        {
                            // The new photo insert failed; nothing has been written.
                            int errorCode = err.Number;
                            string errorMessage = err.Message;
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", errorCode.ToString(), errorMessage), false, "");
                            transaction.Rollback();
                            return;
                        }
                    }
                }
                finally
                {
                    // Disposing on every exit rolls back uncommitted work if a non-SQL exception
                    // escapes.
                    transaction.Dispose();
                }
            }
        }
        
        /// <summary>
        /// This function is called from multiple places.
        /// This performs one single task, ie. does a build in javascript click().
        /// This is required since the normal server side click() fails because it gets triggered by system code.
        /// This function mimics the user clicks and gives expected results.
        /// This function is intended to be called from server side code (c# or vb).
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            // Runs the same dispatch as the button, so a client call to Ext.net.DirectMethods.Save
            // ends in AddNew, Edit or TapTransfer, depending on the hidden mode.
            SaveButton_Click();
        }

        /// <summary>
        /// Fuction to Load details for Edit form
        /// </summary>
        private void LoadDetails(string formType)
        {
            // Reads the customer row picked by SelectedId, fills the form for the given mode, and
            // then shows any notes stored for that customer.
            string sqlString, dateOfReading;
            string[] nepaliDate = new string[3];

            sqlString = "SELECT * FROM CustomersInfo WHERE CustomerId=@CustomerId;";
            // The command has no connection here; DatabaseOperationClass.GetDataTable is given the
            // command and returns the result table.
            using (SqlCommand command = new SqlCommand(sqlString))
            {
                // SelectedId must hold an Int32, which Page_Load set from the selectedId request
                // value.
                command.Parameters.AddWithValue("@CustomerId", System.Convert.ToInt32(SelectedId.Value));

                using (DataTable customerData = DatabaseOperationClass.GetDataTable(command))
                {
                    //Check weather query return valid data
                    if (customerData.Rows.Count > 0)
                    {
                        // The customer code cannot be changed in either mode, and none of the save
                        // methods writes CustomerCode for an existing row.
                        CustomerCodeTextField.Disabled = true;
                        //Load DataTable data to according textfield
                        if (formType == "EditForm")
                        {
                            //Assing Photo storage Id into a hidden field to delete the customer's image later
                            PhotoStorageIdHiddenField.Value = customerData.Rows[0]["PhotoStorageId"].ToString();
                            // The stored BS installation date is set aside and split into the
                            // three date fields once the other controls are filled.
                            dateOfReading = customerData.Rows[0]["TapInstallationDateBS"].ToString();
                            // Setting SelectedItem.Value picks a combo item by its stored id. A
                            // DBNull column becomes an empty string through ToString.
                            TapTypeComboBox.SelectedItem.Value = customerData.Rows[0]["TapTypeId"].ToString();
                            TapUsageComboBox.SelectedItem.Value = customerData.Rows[0]["TapUsageId"].ToString();
                            PipeSizeComboBox.SelectedItem.Value = customerData.Rows[0]["PipeSizeId"].ToString();
                            CustomerCodeTextField.Text = customerData.Rows[0]["CustomerCode"].ToString();
                            CustomerNameNepaliTextField.Text = customerData.Rows[0]["CustomerName"].ToString();
                            CustomerNameEnglishTextField.Text = customerData.Rows[0]["CustomerEnglishName"].ToString();
                            GenderComboBox.SelectedItem.Value = customerData.Rows[0]["GenderId"].ToString();
                            MobileNumberField.Text = customerData.Rows[0]["MobileNumber"].ToString();
                            EmailAddressTextField.Text = customerData.Rows[0]["EmailAddress"].ToString();
                            OtherNumberTextField.Text = customerData.Rows[0]["OtherNumber"].ToString();
                            HouseNumberTextField.Text = customerData.Rows[0]["HouseNumber"].ToString();
                            AreaNumberField.Text = customerData.Rows[0]["AreaNumber"].ToString();
                            WardNumberField.Text = customerData.Rows[0]["WardNumber"].ToString();
                            ToleNameTextField.Text = customerData.Rows[0]["ToleName"].ToString();
                            StreetNameTextField.Text = customerData.Rows[0]["StreetName"].ToString();
                            VDCMunicipalityNameTextField.Text = customerData.Rows[0]["VDC_MunicipalityName"].ToString();
                            DistrictNameComboBox.SelectedItem.Value = customerData.Rows[0]["DistrictId"].ToString();
                            FamilyNumberField.Text = customerData.Rows[0]["FamilyNumber"].ToString();
                            GrandFatherNameTextField.Text = customerData.Rows[0]["GrandFatherName"].ToString();
                            FatherNameTextField.Text = customerData.Rows[0]["FatherName"].ToString();
                            SpouseNameTextField.Text = customerData.Rows[0]["SpouseName"].ToString();
                            CitizenshipNumberTextField.Text = customerData.Rows[0]["CitizenshipNumber"].ToString();
                            CitizenshipIssueDistrictComboBox.SelectedItem.Value = customerData.Rows[0]["CitizenshipIssueDistrictId"].ToString();
                            CitizenshipIssueDateTextField.Text = customerData.Rows[0]["CitizenshipIssueDate"].ToString();
                            NomineeNameTextField.Text = customerData.Rows[0]["NomineeName"].ToString();
                            // A NULL RelationId loads as an empty value, and the save methods
                            // write that back as NULL.
                            RelationComboBox.SelectedItem.Value = customerData.Rows[0]["RelationId"].ToString();
                            MapNumberTextField.Text = customerData.Rows[0]["MapNumber"].ToString();
                            KittaNumberTextField.Text = customerData.Rows[0]["KittaNumber"].ToString();
                            KittaAreaTextField.Text = customerData.Rows[0]["KittaArea"].ToString();
                            ENNeighbourCodeTextField.Text = customerData.Rows[0]["ENNeighbourCode"].ToString();
                            WSNeighbourCodeTextField.Text = customerData.Rows[0]["WSNeighbourCode"].ToString();
                            MeterReadingNeighbourCodeTextField.Text = customerData.Rows[0]["MeterReadingNeighbourCode"].ToString();
                            // MeterReadingSNHiddenField holds the customer's current serial. Edit
                            // and TapTransfer compare the neighbour's serial with it to choose the
                            // reorder target.
                            MeterReadingSNHiddenField.Value = customerData.Rows[0]["MeterReadingSN"].ToString();
                            StartingUnitNumberField.Text = customerData.Rows[0]["StartingUnit"].ToString();
                            DiscountUnitNumberField.Text = customerData.Rows[0]["DiscountUnit"].ToString();
                            AdvanceAmountField.Text = customerData.Rows[0]["AdvanceAmount"].ToString();
                            OutstandingAmountField.Text = customerData.Rows[0]["OutstandingAmount"].ToString();
                            // IsDiscountFromMinUnit must be non-null, because Convert.ToBoolean
                            // throws InvalidCastException on DBNull.
                            DiscountFromUnitCheckBox.Value = System.Convert.ToBoolean(customerData.Rows[0]["IsDiscountFromMinUnit"]);
                            CategoryComboBox.SelectedItem.Value = customerData.Rows[0]["CategoryId"].ToString();
                            FeetField.Text = customerData.Rows[0]["MeterDistanceInFeet"].ToString();
                            MeterField.Text = customerData.Rows[0]["MeterDistanceInMeter"].ToString();
                            MeterSNField.Text = customerData.Rows[0]["MeterSN"].ToString();
                            SedalSizeTextField.Text = customerData.Rows[0]["SedalSize"].ToString();
                            DiscountPercentField.Text = customerData.Rows[0]["DiscountPercent"].ToString();
                            DOBTextField.Text = customerData.Rows[0]["DateOfBirth"].ToString();

                            //Split the Nepali date into year, month and date
                            nepaliDate = dateOfReading.Split(new char[] { '/' }, 3);
                            // Split with a limit of 3 on '/', the stored value yields year, month
                            // and day in that order. A value with fewer than two slashes leaves
                            // too few parts, and indexing them throws.
                            NepaliDateBSYear.Text = nepaliDate[0];
                            NepaliDateBSMonth.Text = nepaliDate[1];
                            NepaliDateBSDate.Text = nepaliDate[2];

                            //Call to function to validate the household codes and display name
                            CheckENNeighbourCodeTextField_Change();
                            // Running the three checks on load fills the neighbour names and the
                            // meter-reading address. A stored code that no longer resolves is
                            // warned about and cleared.
                            CheckWSNeighbourCodeTextField_Change();
                            CheckMeterReadingNeighbourCodeTextField_Change();

                        }
                        else if (formType == "TapTransfer")
                        {
                            // Transfer mode loads only the tap, address, land, neighbour and meter
                            // fields; the personal fields stay empty for the new owner.
                            TapTypeComboBox.SelectedItem.Value = customerData.Rows[0]["TapTypeId"].ToString();
                            TapUsageComboBox.SelectedItem.Value = customerData.Rows[0]["TapUsageId"].ToString();
                            PipeSizeComboBox.SelectedItem.Value = customerData.Rows[0]["PipeSizeId"].ToString();
                            CustomerCodeTextField.Text = customerData.Rows[0]["CustomerCode"].ToString();
                            HouseNumberTextField.Text = customerData.Rows[0]["HouseNumber"].ToString();
                            AreaNumberField.Text = customerData.Rows[0]["AreaNumber"].ToString();
                            WardNumberField.Text = customerData.Rows[0]["WardNumber"].ToString();
                            ToleNameTextField.Text = customerData.Rows[0]["ToleName"].ToString();
                            StreetNameTextField.Text = customerData.Rows[0]["StreetName"].ToString();
                            VDCMunicipalityNameTextField.Text = customerData.Rows[0]["VDC_MunicipalityName"].ToString();
                            DistrictNameComboBox.SelectedItem.Value = customerData.Rows[0]["DistrictId"].ToString();
                            MapNumberTextField.Text = customerData.Rows[0]["MapNumber"].ToString();
                            KittaNumberTextField.Text = customerData.Rows[0]["KittaNumber"].ToString();
                            KittaAreaTextField.Text = customerData.Rows[0]["KittaArea"].ToString();
                            ENNeighbourCodeTextField.Text = customerData.Rows[0]["ENNeighbourCode"].ToString();
                            WSNeighbourCodeTextField.Text = customerData.Rows[0]["WSNeighbourCode"].ToString();
                            // The current serial is loaded even though the meter-reading neighbour
                            // code is not, so TapTransfer can still work out a target if a code is
                            // entered.
                            MeterReadingSNHiddenField.Value = customerData.Rows[0]["MeterReadingSN"].ToString();
                            CategoryComboBox.SelectedItem.Value = customerData.Rows[0]["CategoryId"].ToString();
                            FeetField.Text = customerData.Rows[0]["MeterDistanceInFeet"].ToString();
                            MeterField.Text = customerData.Rows[0]["MeterDistanceInMeter"].ToString();
                            MeterSNField.Text = customerData.Rows[0]["MeterSN"].ToString();
                            SedalSizeTextField.Text = customerData.Rows[0]["SedalSize"].ToString();
                            DiscountPercentField.Text = customerData.Rows[0]["DiscountPercent"].ToString();
                        }
                        else
                        {
                            // Any other formType shows only the code; Page_Load passes only the
                            // two names above.
                            CustomerCodeTextField.Text = customerData.Rows[0]["CustomerCode"].ToString();
                        }
                        //Get notes
                        string notes = DataExtractionClass.GetNotes(SelectedId.Value.ToString());
                        // Notes stored for the customer are shown as an information message
                        // whenever they are non-empty, in both modes.
                        if (notes != "")
                        {
                            MessageBoxClass.ShowInformationMessage(notes, false, "");
                        }
                    }
                    else
                    {
                        // No row was found, for example when selectedId was missing and became 0.
                        MessageBoxClass.ShowErrorMessage("यस ग्राहकको विवरण भेटिएन !", false, "NP");
                    }
                }
            }
        }

        protected void LoadCurrentNepaliDate(System.DateTime englishDate)
        {
            //Get current Nepali Date
            string[] nepaliDate = new string[3];
            // ConvertToNepaliDate returns BS text with '/' separators, and the parts go to year,
            // month and day by position.
            string dateOfReading = FormProcessingClass.ConvertToNepaliDate(englishDate);
            nepaliDate = dateOfReading.Split(new char[] { '/' }, 3);
            NepaliDateBSDate.Text = nepaliDate[2];
            NepaliDateBSMonth.Text = nepaliDate[1];
            NepaliDateBSYear.Text = nepaliDate[0];
        }

        /// <summary>
        /// "0" is accepted without a lookup, and a blank code clears the name and is accepted. Any
        /// other code is looked up; if it is unknown, a warning is shown, the code is cleared and
        /// false is returned.
        /// </summary>
        private bool CheckENNeighbourCodeTextField_Change()
        {
            if (ENNeighbourCodeTextField.Text.Trim() == "0")
            {
                return true;
            }
            else if (ENNeighbourCodeTextField.Text.Trim() != "")
            {
                // GetCustomerName serves as the existence test: an empty name means the code is
                // not a known customer.
                ENNeighbourNameTextField.Text = DataExtractionClass.GetCustomerName(ENNeighbourCodeTextField.Text.Trim());
                if (ENNeighbourNameTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("ENNeighbourCodeTextField");
                    ENNeighbourCodeTextField.Clear();
                    return false;
                }
            }
            else
            {
                // A blank code clears the displayed name and counts as valid, so this neighbour is
                // optional.
                ENNeighbourNameTextField.Clear();
            }

            return true;
        }

        /// <summary>
        /// Same rules as CheckENNeighbourCodeTextField_Change, applied to the WS code and name
        /// fields.
        /// </summary>
        private bool CheckWSNeighbourCodeTextField_Change()
        {
            if (WSNeighbourCodeTextField.Text.Trim() == "0")
            {
                return true;
            }
            else if (WSNeighbourCodeTextField.Text.Trim() != "")
            {
                WSNeighbourNameTextField.Text = DataExtractionClass.GetCustomerName(WSNeighbourCodeTextField.Text.Trim());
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

            return true;
        }

        /// <summary>
        /// Same rules as the other checks, plus an address lookup and a tap check. A known
        /// neighbour can still be refused, depending on what GetCustomerTapMeterInfo returns for
        /// it.
        /// </summary>
        private bool CheckMeterReadingNeighbourCodeTextField_Change()
        {
            if (MeterReadingNeighbourCodeTextField.Text.Trim() == "0")
            {
                return true;
            }
            else if (MeterReadingNeighbourCodeTextField.Text.Trim() != "")
            {
                string tapStatus;
                string[] tapInfo = new string[1];
                MeterReadingNeighbourNameTextField.Text = DataExtractionClass.GetCustomerName(MeterReadingNeighbourCodeTextField.Text.Trim());
                // The address is filled even when the name lookup comes back empty and the code is
                // rejected.
                MeterReadingNeighbourAddressTextField.Text = DataExtractionClass.GetCustomerAddress(MeterReadingNeighbourCodeTextField.Text.Trim());

                if (MeterReadingNeighbourNameTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("MeterReadingNeighbourCodeTextField");
                    MeterReadingNeighbourCodeTextField.Clear();
                    return false;
                }
                else
                {
                    // GetCustomerTapMeterInfo returns an array whose first element is "NULL" when
                    // there is no tap data; otherwise element 6 is read as the tap status.
                    tapInfo = DataExtractionClass.GetCustomerTapMeterInfo(MeterReadingNeighbourCodeTextField.Text.Trim());
                    if (tapInfo[0] != "NULL")
                    {
                        tapStatus = tapInfo[6];
                        // A tap status of "7" rejects the neighbour, shows ShowTapCancelMessage
                        // and clears both the code and the name.
                        if (tapStatus == "7")
                        {
                            MessageBoxClass.ShowTapCancelMessage();
                            MeterReadingNeighbourCodeTextField.Clear();
                            MeterReadingNeighbourNameTextField.Clear();
                            return false;

                        }
                    }
                    else
                    {
                        // A "NULL" result returns false without a message and leaves the code and
                        // name in place.
                        return false;
                    }
                }
            }
            else
            {
                // A blank code clears the name and counts as valid, so no meter-reading neighbour
                // is required.
                MeterReadingNeighbourNameTextField.Clear();
            }

            return true;
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBoxSignature()
        {
            // Nothing is asked when SelectedId is empty, as in add mode. Otherwise the confirm
            // script calls RemoveSignatureButton_Click from the client only when the user answers
            // yes.
            string tempCId = SelectedId.Value.ToString();
            if (string.IsNullOrEmpty(tempCId))
            {
                return;
            }
            Ext.Net.X.Msg.Confirm(
                                "IXVOTIA",
                                "के तपाई यस ग्राहकको दस्तखत हटाउन चाहनुहुन्छ ?",
                                "if (buttonId == 'yes') { Ext.net.DirectMethods.RemoveSignatureButton_Click() }"
                                ).Show();
        }

        [Ext.Net.DirectMethod]
        public void RemoveSignatureButton_Click()
        {
            string sqlString;
            // Deletes this customer's CustomersFingerPrints rows with Type 0. It runs at once,
            // outside any save transaction, and does not depend on Save.
            sqlString = "DELETE FROM CustomersFingerPrints WHERE CustomerId=@CustomerId AND Type=0;";
            using (SqlCommand command = new SqlCommand(sqlString))
            {
                command.Parameters.AddWithValue("@CustomerId", SelectedId.Value.ToString());

                try
                {
                    // The helper's text result is compared with "1". Any other text is passed to
                    // ShowUserFriendlyErrorMessage.
                    string result = DatabaseOperationClass.ExecuteNonQuery(command);
                    if (result == "1")
                        MessageBoxClass.ShowInformationMessage("ग्राहकको दस्तखत हटाईएको छ ।", false, "");
                    else
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                }
                catch (SqlException err)
                {
                    // Database errors are shown with ShowErrorMessage here, while
                    // DeletePhotoButton_Click uses ShowUserFriendlyErrorMessage in the same case.
                    MessageBoxClass.ShowErrorMessage(err.Message, false, "NP");
                    return;
                }
            }
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBoxPhoto()
        {
            // Same guard as ConfirmBoxSignature; a yes answer calls DeletePhotoButton_Click from
            // the client.
            string tempCId = SelectedId.Value.ToString();
            if (string.IsNullOrEmpty(tempCId))
            {
                return;
            }
            Ext.Net.X.Msg.Confirm(
                                "IXVOTIA",
                                "के तपाई यस ग्राहकको फोटो हटाउन चाहनुहुन्छ ?",
                                "if (buttonId == 'yes') { Ext.net.DirectMethods.DeletePhotoButton_Click() }"
                                ).Show();
        }

        [Ext.Net.DirectMethod]
        public void DeletePhotoButton_Click()
        {
            string sqlString;
            // The photo is blanked in place rather than deleting the PhotoStorages row, so the
            // customer's PhotoStorageId still refers to a row that a later Edit can update.
            sqlString = "UPDATE PhotoStorages SET Photo='', PhotoLocation='' \r\n"
                      + "                            WHERE PhotoStorageId=@PhotoStorageId;";
            using (SqlCommand command = new SqlCommand(sqlString))
            {
                // PhotoStorageIdHiddenField is filled only by LoadDetails in edit mode, which is
                // also the only mode that shows the delete button.
                command.Parameters.AddWithValue("@PhotoStorageId", System.Convert.ToString(PhotoStorageIdHiddenField.Value));

                try
                {
                    // Success is reported only when the helper returns "1"; any other text is
                    // shown as an error.
                    string result = DatabaseOperationClass.ExecuteNonQuery(command);
                    if (result == "1")
                        MessageBoxClass.ShowInformationMessage("यस ग्राहकको फोटो हटाईएको छ ।", false, "");
                    else
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result);
                }
                catch (SqlException err)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(err.Message, false, "");
                    return;
                }
            }
        }
    }
}
