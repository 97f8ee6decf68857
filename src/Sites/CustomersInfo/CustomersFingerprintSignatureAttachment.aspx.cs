/*
 * Lets a user pick a customer by code and then open a pop-up window to capture a fingerprint or
 * signature, or to print an application form for that customer. When the code box loses focus, the
 * customer is looked up and the customer id is stored in CustomerIdHiddenField. The three toolbar
 * handlers load another page into PreviewWindow and pass the stored id to it as a parameter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomersFingerprintSignatureAttachment : BasePageClass
    {
        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // First request only. Both session entries must exist, since calling ToString on a
            // missing one throws.
            if (!IsPostBack)
            {
                string loggedUserRoleId = Session["RoleId"].ToString();
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// For a non-blank code, fills the id, name and address. It then stops if there is no meter
        /// record, or shows the tap-cancel message and clears the boxes when element 6 is "7".
        /// Otherwise any stored notes are shown.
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
                    meterInfoArray = DataExtractionClass.GetCustomerTapMeterInfo(CustomerCodeTextField.Text.Trim());
                    if (meterInfoArray[0] != "NULL")
                    {
                       string customerTypeRecordStatus = meterInfoArray[6];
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

                    string notes = DataExtractionClass.GetNotes(CustomerIdHiddenField.Value.ToString());
                    if (notes != "")
                    {
                        MessageBoxClass.ShowInformationMessage(notes);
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
                CustomerNameTextField.Clear(); CustomerAddressTextField.Clear();
            }
        }

        protected void SignatureButton_Click(object sender, DirectEventArgs e)
        {
            // The hidden id is set only by a successful lookup, so an empty value means no
            // customer has been chosen yet.
            string custId = (CustomerIdHiddenField.Value).ToString();
            if (custId == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहक कोड हाल्नुहोस् ।", false, "CustomerCodeTextField");
            }
            else
            {
                // Loads the signature page into the window with the id as selectedId and formType
                // "EditForm". nocache asks for a fresh copy each time, and Reload then Show
                // display it.
                PreviewWindow.Call("load", new { url= "/Sites/CustomersInfo/SignaturePanel.aspx", @params = new { formType = "EditForm", selectedId = custId }, nocache = true});
                PreviewWindow.SetTitle("दस्तखत लिनुहोस्");
                PreviewWindow.Icon = Icon.TextSignature;
                PreviewWindow.Reload();
                PreviewWindow.Show();
            }
        }

        protected void FingerPrintButton_Click(object sender, DirectEventArgs e)
        {
            string custId = (CustomerIdHiddenField.Value).ToString();
            if (custId == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहक कोड हाल्नुहोस् ।", false, "CustomerCodeTextField");
            }
            else
            {
                // Same steps as the signature button, but loads the fingerprint page with its own
                // title and icon.
                PreviewWindow.Call("load", new { url = "/Sites/CustomersInfo/FingerprintPanel.aspx", @params = new { formType = "EditForm", selectedId = custId }, nocache = true });
                PreviewWindow.SetTitle("औँठाछाप लिनुहोस्");
                PreviewWindow.Icon = Icon.ThumbUp;
                PreviewWindow.Reload();
                PreviewWindow.Show();
            }
        }

        protected void ShowFormButton_Click(object sender, DirectEventArgs e)
        {
            // This button checks the typed code rather than the hidden id, but it is still the
            // hidden id that the report receives as CID.
            string custCode = (CustomerCodeTextField.Text).Trim();
            if (custCode == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहक कोड हाल्नुहोस् ।", false, "CustomerCodeTextField");
            }
            else
            {
                // Opens the print page with the id as CID and the fixed FT value "CTIF".
                PreviewWindow.Call("load", new { url = "/Sites/Reports/PrintWindow.aspx", @params = new { CID = (CustomerIdHiddenField.Value).ToString(), FT = "CTIF" }, nocache = true });
                PreviewWindow.SetTitle("धारा आवेदन फारम");
                PreviewWindow.Icon = Icon.Printer;
                PreviewWindow.Reload();
                PreviewWindow.Show();
            }
        }

        /// <summary>
        /// Returns true when the name lookup for the code in the text box gives non-blank text. The
        /// name is also written into CustomerNameTextField. The argument only decides whether the
        /// lookup runs.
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
        
        #endregion

    }
}
