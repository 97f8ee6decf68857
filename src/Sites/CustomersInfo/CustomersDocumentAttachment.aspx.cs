/*
 * Lets a user pick a customer by code and upload up to eleven scanned documents for that customer
 * as JPEG images. When the code box loses focus, CustomerCodeTextField_Blur looks the customer up,
 * fills in the name and address, and stores the customer id in CustomerIdHiddenField. That hidden
 * id is the shared state that saving later uses to name every file. Save is called from client
 * script and runs SaveButton_Click, which writes each chosen upload to a temporary folder under
 * the site, then passes it to FormProcessingClass.ResizeAndSaveImage with a target folder named
 * after the current database. Uploads are handled in a fixed order, and the first failure stops
 * the rest.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomersDocumentAttachment : BasePageClass
    {
        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks and direct events neither move focus
            // nor overwrite the hidden user id. Both session keys must be set, because calling
            // ToString on a missing entry throws.
            if (!IsPostBack)
            {
                string loggedUserRoleId = Session["RoleId"].ToString();
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Only moves focus when the code box is blank. Otherwise it checks the stored customer id,
        /// prepares the target folder, then processes each upload field that has a file, in the
        /// order below. The success message and form reset come only after all of them pass.
        /// </summary>
        protected void SaveButton_Click()
        {
            
            if (CustomerCodeTextField.Text.Trim() == "")
            {   
                 CustomerCodeTextField.Focus();   
            }
            else
            {
                // The id is embedded in every file name, so it must contain no character listed by
                // Path.GetInvalidFileNameChars. An empty id also passes this check, which gives
                // names such as "Cit-F-.jpg".
                if (!IsFileNamePart(CustomerIdHiddenField.Value.ToString()))
                {
                    CustomerCodeTextField.Focus();
                    return;
                }
                // The target folder is per database, so the current database name is appended to
                // the base path; a database named ABC gives D:\Database Backup\Customer Docs\ABC.
                string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");
                var path = string.Format(@"D:\Database Backup\Customer Docs\{0}", databaseName);
                try
                {
                    // CreateDirectory also creates missing parent folders and does nothing if the
                    // folder already exists, so repeated saves reuse it.
                    System.IO.Directory.CreateDirectory(path);
                }
                catch (System.IO.IOException)
                {
                    // An IOException, which includes DirectoryNotFoundException when the drive is
                    // absent, shows an error and returns before any upload is touched.
                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला तपाईको सर्भर कम्प्युटरमा D: ड्राईभ भेटिएन ।", true);
                    return;
                }
                string imageName;
                //CitizenshipFrontFUF
                if (CitizenshipFrontFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        // An empty FileName means no file was chosen for this field, so the block
                        // is skipped. The name is a fixed prefix plus the customer id with a .jpg
                        // extension, whatever the uploaded format, so the same customer and
                        // document type always give the same name.
                        imageName = "Cit-F-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        // The upload is first saved under /Resources/TempFiles by its final name.
                        // Only that bare name and the full destination path, together with 500 and
                        // 0, are passed on to ResizeAndSaveImage.
                        CitizenshipFrontFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        // Only HttpException is caught here. Its message is shown and the method
                        // returns, so later fields are not processed, files already written stay
                        // where they are, and the success message does not appear.
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }
                //CitizenshipBackFUF
                if (CitizenshipBackFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        // Same steps as the citizenship front block, with the prefix "Cit-B-".
                        imageName = "Cit-B-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        CitizenshipBackFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }
                //LalpurjaFrontFUF
                if (LalpurjaFrontFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        // Same steps again; the front side uses "LP-" while the back side below
                        // uses "LP-B-".
                        imageName = "LP-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        LalpurjaFrontFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }
                //LalpurjaBackFUF
                if (LalpurjaBackFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "LP-B-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        LalpurjaBackFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }
                //SifarisFUF
                if (SifarisFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "SF-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        SifarisFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //PassportFUF
                if (PassportFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "PP-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        PassportFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //DrivingLicenseFUF
                if (DrivingLicenseFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "DL-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        DrivingLicenseFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //NationalIdCardFUF
                if (NationalIdCardFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "NID-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        NationalIdCardFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //FormFrontFUF
                if (FormFrontFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "Form-F-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        FormFrontFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //FormBackFUF
                if (FormBackFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        imageName = "Form-B-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        FormBackFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }

                //SajhedaiSamitikoSifarisFUF
                if (SajhedaiSamitikoSifarisFUF.PostedFile.FileName != "")
                {
                    try
                    {
                        // Last upload block, with the prefix "SSS-"; a failure here still leaves
                        // all the earlier files saved.
                        imageName = "SSS-" + CustomerIdHiddenField.Value.ToString() + ".jpg";
                        SajhedaiSamitikoSifarisFUF.PostedFile.SaveAs(Server.MapPath("/Resources/TempFiles/" + imageName));
                        FormProcessingClass.ResizeAndSaveImage(imageName, path + @"\" + imageName, 500, 0);
                    }
                    catch (HttpException exc)
                    {
                        MessageBoxClass.ShowErrorMessage(exc.Message, true);
                        return;
                    }
                }
                // Reached only when every chosen upload went through without an HttpException, or
                // when no file was chosen at all.
                MessageBoxClass.ShowInformationMessage("ग्राहकको कागजातहरु सफ्टवेयरमा समावेश गरीएको छ ।", false, "CustomerCodeTextField");
                // Resets the form's fields to their initial values, ready for the next customer.
                AddModifyFormPanel.Reset();
            }
        }

        /// <summary>
        /// Fires when the code box loses focus. For a non-blank code that matches a customer, it
        /// fills the id, the address and (via IsCustomerAvailable) the name, then checks the meter
        /// record before showing any notes.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    string[] meterInfoArray = new string[1];
                    // The one-element array is replaced by the lookup result. If element 0 equals
                    // "NULL", there is no meter record, and the method returns without showing
                    // notes.
                    meterInfoArray = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                    if (meterInfoArray[0] != "NULL")
                    {
                       string customerTypeRecordStatus = meterInfoArray[6];
                       // A value of "7" in element 6 triggers ShowTapCancelMessage, then clears
                       // the code, name and address boxes and returns.
                       if (customerTypeRecordStatus == "7")
                       {
                          MessageBoxClass.ShowTapCancelMessage();
                          CustomerCodeTextField.Clear();
                          CustomerNameTextField.Clear();
                          CustomerAddressTextField.Clear();
                          return;
                       }
                    }
                    else { return; }

                    // Notes are looked up by the id stored just above and are shown only when
                    // non-empty.
                    string notes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());
                    if (notes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notes);
                    }
                }
                else
                {
                    // An unknown code shows the invalid-code message and clears the id, code and
                    // address. The name box already holds the empty lookup result written by
                    // IsCustomerAvailable.
                    MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");
                    CustomerIdHiddenField.Clear();
                    CustomerCodeTextField.Clear();
                    CustomerAddressTextField.Clear();
                }
            }
            else
            {
                // A blank code clears the stored id and the name and address boxes.
                CustomerIdHiddenField.Clear();
                CustomerNameTextField.Clear(); CustomerAddressTextField.Clear();
            }
        }

        /// <summary>
        /// Returns true when the name lookup yields non-blank text. As a side effect it writes that
        /// name into CustomerNameTextField. It reads the code from the text box itself, so the
        /// argument only decides whether the lookup runs.
        /// </summary>
        private bool IsCustomerAvailable(string customerCode)
        {
            if (customerCode != "")
            {
                this.CustomerNameTextField.Text = DataExtractionClass.GetCustomerName(this.CustomerCodeTextField.Text.Trim());
                if (CustomerNameTextField.Text.Trim() == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsFileNamePart(string value)
        {
            // IndexOfAny returns -1 when none of the invalid file-name characters occurs, so any
            // string without them, including an empty one, gives true.
            return value.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }
        
        #endregion

        #region Ext.NET DirectMethod Handlers

        /// <summary>
        /// Exposes saving to client script through Ext.NET; a client call arrives here and runs the
        /// same logic as the save button.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            SaveButton_Click();
        }

        #endregion
        
    }
}
