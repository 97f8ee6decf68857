/*
 * Edits the organization profile stored in OrganizationInfo. On the first request the form is
 * filled from the table when the count helper returns a non-empty string. The save button inserts
 * or updates depending on whether the hidden id field holds a value. Both save paths trim the text
 * fields, pass names and addresses through FormProcessingClass.UpperCaseWords, and send an
 * uploaded logo as an image parameter. An insert demands a logo, while an update picks one of two
 * SQL texts so that saving with no upload leaves the stored logo as it is. An update also moves
 * the IsMyDistrict marker to the district chosen in the combo box. LoadDetails sets the hidden id
 * from the loaded row, and that is what sends a later save down the update path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.SecurityLayer;
using Ext.Net;

namespace IxtaBex.Sites.Core
{
    public class OrganizationInfo : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SqlDataSource DistrictsSqlDataSource;
        protected Ext.Net.ResourceManager ResourceManager1;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button SaveButton;
        protected Ext.Net.Button ResetButton;
        protected Ext.Net.Hidden ButtonClicked;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.Hidden SelectedId;
        protected Ext.Net.FormPanel AddModifyFormPanel;
        /// <summary>
        /// Holds the OrganizationInfoId of the row read by LoadDetails. While it is empty,
        /// SaveButton_Click inserts; once it has a value, that value is the key used in the
        /// UPDATE's WHERE clause.
        /// </summary>
        protected Ext.Net.Hidden OrganizationInfoIdHiddenField;
        protected Ext.Net.TextField TitleTextField;
        protected Ext.Net.TextField OrganizationNameTextField;
        protected Ext.Net.TextField OrganizationNameEnglishTextField;
        protected Ext.Net.TextField OrganizationShortNameTextField;
        protected Ext.Net.TextField OrganizationAddressTextField;
        protected Ext.Net.TextField OrganizationAddressEnglishTextField;
        protected Ext.Net.TextField ContactNumberTextField;
        protected Ext.Net.TextField ContactNumberEnglishTextField;
        protected Ext.Net.TextField EstablishedDateTextField;
        protected Ext.Net.TextField FaxNumberTextField;
        protected Ext.Net.TextField EmailAddressTextField;
        protected Ext.Net.TextField URLTextField;
        protected Ext.Net.TextField RegistrationNumberTextField;
        protected Ext.Net.NumberField PanNumberField;
        protected Ext.Net.FormPanel FileUploadForm;
        protected Ext.Net.CompositeField PhotoUploadCompositeField;
        /// <summary>
        /// Logo upload. Its posted file is read into a byte array on save. An insert refuses to run
        /// without it, and once a record exists Page_Load sets AllowBlank so the field may be left
        /// empty.
        /// </summary>
        protected Ext.Net.FileUploadField PhotoUpload;
        protected Ext.Net.ComboBox DistrictNameComboBox;
        protected Ext.Net.Store DistrictsStore;
        protected Ext.Net.ToolTip ToolTip9;
        protected Ext.Net.TextField BankNameTextField;
        protected Ext.Net.TextField BankAddressTextField;
        protected Ext.Net.TextField BankAccountNumberTextField;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on the first request only, so a postback does not reload the form from the
            // database and overwrite what the user typed.
            if (!IsPostBack)
            {
                string strCheckRowTotal = DatabaseOperationClass.CountTotalItemsInTable("OrganizationInfoId", "OrganizationInfo");
                // A non-empty result from the count helper is taken to mean a record already
                // exists. The upload field then gets a different hint, becomes optional, and the
                // stored values are loaded.
                if (strCheckRowTotal != "")
                {
                    PhotoUpload.EmptyText = "पुरानो लोगो परिवर्तन गर्न नयाँ लोगो छान्नुहोस्...";
                    PhotoUpload.AllowBlank = true;
                    LoadDetails();
                }
            }
        }

        // SAVE FORM RECORD
        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            // An empty hidden id means no row was loaded, so a new one is inserted. Any other text
            // is passed unchanged as the key of the row to update.
            if (OrganizationInfoIdHiddenField.Text == "")
            {
                AddInfo();
            }
            else
            {
                UpdateInfo();
            }
        }

        // INSERT ORGANIZATION INFORMATION
        protected void AddInfo()
        {
            string strAddInfo = string.Empty;

            // INSERT ... SELECT with no FROM clause produces exactly one row from the parameter
            // values. The column list has no district, unlike the statements in UpdateInfo.
            string strAddSQL = @"INSERT INTO OrganizationInfo(OrganizationName, OrganizationAddress, EstablishedDate, 
                                OrganizationNameEnglish, OrganizationAddressEnglish, ContactNumberEnglish, 
                                ContactNumber, FaxNumber, EmailAddress, URL, Logo, Title, 
                                BankName, BankAddress, BankAccountNumber, PANNumber, RegistrationNumber, OrganizationAppName) 
                            SELECT @OrganizationName, @OrganizationAddress, @EstablishedDate, 
                                @OrganizationNameEnglish, @OrganizationAddressEnglish, @ContactNumberEnglish,
                                @ContactNumber, @FaxNumber, @EmailAddress, @URL, @Logo, @Title, 
                                @BankName, @BankAddress, @BankAccountNumber, @PANNumber, @RegistrationNumber, @OrganizationAppName;";

            using (SqlCommand cmdAddInfo = new SqlCommand(strAddSQL))
            {
                // Name and address fields, in both languages, go through UpperCaseWords. Dates,
                // phone numbers, email, URL, title, bank fields, PAN and registration numbers are
                // only trimmed.
                cmdAddInfo.Parameters.AddWithValue("@OrganizationName", FormProcessingClass.UpperCaseWords(OrganizationNameTextField.Text.Trim()));
                cmdAddInfo.Parameters.AddWithValue("@OrganizationAddress", FormProcessingClass.UpperCaseWords(OrganizationAddressTextField.Text.Trim()));
                cmdAddInfo.Parameters.AddWithValue("@EstablishedDate", EstablishedDateTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@OrganizationNameEnglish", FormProcessingClass.UpperCaseWords(OrganizationNameEnglishTextField.Text.Trim()));
                cmdAddInfo.Parameters.AddWithValue("@OrganizationAddressEnglish", FormProcessingClass.UpperCaseWords(OrganizationAddressEnglishTextField.Text.Trim()));
                cmdAddInfo.Parameters.AddWithValue("@ContactNumberEnglish", ContactNumberEnglishTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@FaxNumber", FaxNumberTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@URL", URLTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@Title", TitleTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@BankName", BankNameTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@BankAddress", BankAddressTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@BankAccountNumber", BankAccountNumberTextField.Text.Trim());
                // PAN is taken from the number field's Text, so it is bound as a string like the
                // other fields, not as a number.
                cmdAddInfo.Parameters.AddWithValue("@PANNumber", PanNumberField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@RegistrationNumber", RegistrationNumberTextField.Text.Trim());
                cmdAddInfo.Parameters.AddWithValue("@OrganizationAppName", OrganizationShortNameTextField.Text.Trim());

                // Image Physical File
                if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                {
                    // The buffer is sized from ContentLength and filled from the request's input
                    // stream in one Read call.
                    byte[] myImgBytes = new byte[PhotoUpload.PostedFile.ContentLength];
                    HttpPostedFile FilePath = PhotoUpload.PostedFile;
                    FilePath.InputStream.Read(myImgBytes, 0, PhotoUpload.PostedFile.ContentLength);
                    // Image Parameter
                    SqlParameter imgParam = new SqlParameter("@Logo", SqlDbType.Image, myImgBytes.Length);
                    imgParam.Value = myImgBytes;
                    // @Logo is added only on this branch. The INSERT text always refers to @Logo,
                    // which is why the else branch must stop before the command runs.
                    cmdAddInfo.Parameters.Add(imgParam);
                }
                else
                {
                    // With no file chosen, a warning is shown and the method returns before any
                    // database call is made.
                    MessageBoxClass.ShowWarningMessage("कृपया संस्थाको लोगो छान्नुहोस् !", false, "");
                    return;
                }

                try
                {
                    strAddInfo = DatabaseOperationClass.ExecuteNonQuery(cmdAddInfo);
                    // The helper returns a string, and only the exact text "1" counts as success.
                    // Any other string is shown to the user as the error text, and nothing else
                    // happens.
                    if (strAddInfo == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("संस्थाको जानकारी सुरक्षीत दाखीला गरीएको छ !", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(strAddInfo, false, "");
                        return;
                    }
                }
                catch (SqlException sqlExc)
                {
                    // SQL errors are shown as the error number and message joined by " ~ ", in the
                    // form "number ~ message".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                    return;
                }
            }
        }

        // UPDATE ORGANIZATION INFORMATION
        protected void UpdateInfo()
        {
            string strUpdateInfo = string.Empty, strUpdateSQL = string.Empty;

            // Updating LOGO
            if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
            {
                // The two SQL texts differ only in whether Logo=@Logo appears, so saving without a
                // new upload keeps the stored logo. Both texts then set IsMyDistrict to 0 on every
                // district and to 1 on the row whose DistrictId matches the selection. The order
                // matters: clearing first leaves the chosen district as the only one marked by
                // this save.
                strUpdateSQL = @"UPDATE OrganizationInfo SET OrganizationName=@OrganizationName, OrganizationAddress=@OrganizationAddress, 
                            EstablishedDate=@EstablishedDate, ContactNumber=@ContactNumber, FaxNumber=@FaxNumber, 
                            EmailAddress=@EmailAddress, URL=@URL, Logo=@Logo, Title=@Title,
                            BankName=@BankName, BankAddress=@BankAddress, BankAccountNumber=@BankAccountNumber,
                            OrganizationNameEnglish=@OrganizationNameEnglish, OrganizationAddressEnglish=@OrganizationAddressEnglish,
                            ContactNumberEnglish=@ContactNumberEnglish, PANNumber=@PANNumber, 
                            RegistrationNumber=@RegistrationNumber, OrganizationAppName=@OrganizationAppName  
                        WHERE OrganizationInfoId=@OrganizationInfoId;
                        UPDATE Districts SET IsMyDistrict=0;
                        UPDATE Districts SET IsMyDistrict=1 WHERE DistrictId=@DistrictId;";
            }
            else
            {
                // No UPDATE for LOGO
                strUpdateSQL = @"UPDATE OrganizationInfo SET OrganizationName=@OrganizationName, OrganizationAddress=@OrganizationAddress, 
                            EstablishedDate=@EstablishedDate, ContactNumber=@ContactNumber, FaxNumber=@FaxNumber, 
                            EmailAddress=@EmailAddress, URL=@URL, Title=@Title,
                            BankName=@BankName, BankAddress=@BankAddress, BankAccountNumber=@BankAccountNumber,
                            OrganizationNameEnglish=@OrganizationNameEnglish, OrganizationAddressEnglish=@OrganizationAddressEnglish,
                            ContactNumberEnglish=@ContactNumberEnglish, PANNumber=@PANNumber, 
                            RegistrationNumber=@RegistrationNumber, OrganizationAppName=@OrganizationAppName   
                        WHERE OrganizationInfoId=@OrganizationInfoId;
                        UPDATE Districts SET IsMyDistrict=0;
                        UPDATE Districts SET IsMyDistrict=1 WHERE DistrictId=@DistrictId;";
            }

            using (SqlCommand cmdUpdateInfo = new SqlCommand(strUpdateSQL))
            {
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationName", FormProcessingClass.UpperCaseWords(OrganizationNameTextField.Text.Trim()));
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationAddress", FormProcessingClass.UpperCaseWords(OrganizationAddressTextField.Text.Trim()));
                cmdUpdateInfo.Parameters.AddWithValue("@EstablishedDate", EstablishedDateTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@FaxNumber", FaxNumberTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@URL", URLTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@Title", TitleTextField.Text.Trim());
                // The id is passed untrimmed, exactly as LoadDetails wrote it into the hidden
                // field.
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationInfoId", OrganizationInfoIdHiddenField.Text);
                cmdUpdateInfo.Parameters.AddWithValue("@BankName", BankNameTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@BankAddress", BankAddressTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@BankAccountNumber", BankAccountNumberTextField.Text.Trim());
                // SelectedItem.Value is sent as it comes from the page. LoadDetails does not fill
                // the combo box, so this is whatever district the client posted back.
                cmdUpdateInfo.Parameters.AddWithValue("@DistrictId", DistrictNameComboBox.SelectedItem.Value);
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationNameEnglish", FormProcessingClass.UpperCaseWords(OrganizationNameEnglishTextField.Text.Trim()));
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationAddressEnglish", FormProcessingClass.UpperCaseWords(OrganizationAddressEnglishTextField.Text.Trim()));
                cmdUpdateInfo.Parameters.AddWithValue("@ContactNumberEnglish", ContactNumberEnglishTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@PANNumber", PanNumberField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@RegistrationNumber", RegistrationNumberTextField.Text.Trim());
                cmdUpdateInfo.Parameters.AddWithValue("@OrganizationAppName", OrganizationShortNameTextField.Text.Trim());

                // Update Logo
                if (PhotoUpload.PostedFile != null && PhotoUpload.PostedFile.FileName != "")
                {
                    byte[] myImgBytes = new byte[PhotoUpload.PostedFile.ContentLength];
                    HttpPostedFile FilePath = PhotoUpload.PostedFile;
                    FilePath.InputStream.Read(myImgBytes, 0, PhotoUpload.PostedFile.ContentLength);
                    // Image Parameter
                    SqlParameter imgParam = new SqlParameter("@Logo", SqlDbType.Image, myImgBytes.Length);
                    imgParam.Value = myImgBytes;
                    cmdUpdateInfo.Parameters.Add(imgParam);
                }

                try
                {
                    strUpdateInfo = DatabaseOperationClass.ExecuteNonQuery(cmdUpdateInfo);
                    // Same contract as in AddInfo: only the string "1" is treated as success, and
                    // anything else is displayed as the error.
                    if (strUpdateInfo == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("संस्थाको जानकारी सम्पादन गरिएको छ !", true, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(strUpdateInfo, false, "");
                        return;
                    }
                }
                catch (SqlException sqlExc)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                    return;
                }
            }
        }

        // LOAD ORGANIZATION INFORMATION
        protected void LoadDetails()
        {
            // Every row is read, but only Rows[0] fills the form.
            string strGetInfo = "SELECT * FROM OrganizationInfo;";

            using (SqlCommand cmdGetInfo = new SqlCommand(strGetInfo))
            {
                try
                {
                    using (DataTable dtblGetInfo = DatabaseOperationClass.GetDataTable(cmdGetInfo))
                    {
                        // With no rows, the form stays blank and the hidden id stays empty, so the
                        // next save goes to AddInfo.
                        if (dtblGetInfo.Rows.Count > 0)
                        {
                            OrganizationNameTextField.Text = dtblGetInfo.Rows[0]["OrganizationName"].ToString();
                            OrganizationAddressTextField.Text = dtblGetInfo.Rows[0]["OrganizationAddress"].ToString();
                            // The stored date is shown in the default string form of whatever type
                            // the column holds.
                            EstablishedDateTextField.Text = dtblGetInfo.Rows[0]["EstablishedDate"].ToString();
                            ContactNumberTextField.Text = dtblGetInfo.Rows[0]["ContactNumber"].ToString();
                            FaxNumberTextField.Text = dtblGetInfo.Rows[0]["FaxNumber"].ToString();
                            EmailAddressTextField.Text = dtblGetInfo.Rows[0]["EmailAddress"].ToString();
                            URLTextField.Text = dtblGetInfo.Rows[0]["URL"].ToString();
                            TitleTextField.Text = dtblGetInfo.Rows[0]["Title"].ToString();
                            // Filling the hidden id here is what makes the next SaveButton_Click
                            // update this row instead of inserting another.
                            OrganizationInfoIdHiddenField.Text = dtblGetInfo.Rows[0]["OrganizationInfoId"].ToString();
                            BankNameTextField.Text = dtblGetInfo.Rows[0]["BankName"].ToString();
                            BankAddressTextField.Text = dtblGetInfo.Rows[0]["BankAddress"].ToString();
                            BankAccountNumberTextField.Text = dtblGetInfo.Rows[0]["BankAccountNumber"].ToString();
                            OrganizationNameEnglishTextField.Text = dtblGetInfo.Rows[0]["OrganizationNameEnglish"].ToString();
                            OrganizationAddressEnglishTextField.Text = dtblGetInfo.Rows[0]["OrganizationAddressEnglish"].ToString();
                            ContactNumberEnglishTextField.Text = dtblGetInfo.Rows[0]["ContactNumberEnglish"].ToString();
                            PanNumberField.Text = dtblGetInfo.Rows[0]["PANNumber"].ToString();
                            RegistrationNumberTextField.Text = dtblGetInfo.Rows[0]["RegistrationNumber"].ToString();
                            OrganizationShortNameTextField.Text = dtblGetInfo.Rows[0]["OrganizationAppName"].ToString();
                        }
                    }
                }
                catch (SqlException sqlExc)
                {
                    // Load failures are reported in the same "number ~ message" format as the save
                    // paths, and the form is left partly or wholly unfilled.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlExc.Number.ToString(), sqlExc.Message), false, "");
                    return;
                }
            }
        }
    }
}
