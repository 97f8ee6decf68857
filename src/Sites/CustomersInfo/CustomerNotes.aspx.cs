/*
 * Lets a user find a customer by code and edit that customer's free-text notes. When the code
 * field loses focus, the code is checked by looking up the customer's name; if a name is found,
 * the customer id goes into a hidden field, the address is filled in and the stored notes are
 * loaded. The Save direct method then writes the notes text back to CustomersInfo, keyed by that
 * hidden id. Saving therefore depends on the blur lookup having run for the code currently shown.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerNotes : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Only checks that the code text is not empty; the row updated is the one whose id the
        /// last blur lookup stored in CustomerIdHiddenField.
        /// </summary>
        protected void SaveButton_Click()
        {
            string sqlCmdText = string.Empty;
            string notes = string.Empty;

            if (this.CustomerCodeTextField.Text.Trim() == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else
            {
                sqlCmdText = @"UPDATE CustomersInfo SET Notes=@Notes WHERE CustomerId=@CustomerId;";
                using (SqlCommand cmd = new SqlCommand(sqlCmdText))
                {
                    cmd.Parameters.AddWithValue("@Notes", NotesTextField.Text.Trim());
                    cmd.Parameters.AddWithValue("@CustomerId", CustomerIdHiddenField.Value.ToString());

                    try
                    {
                        DatabaseOperationClass.ExecuteNonQuery(cmd);
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("नोट थप गरीएको छ ।", false, "");

                        // After a successful save, the code, name and id stay as they are and only
                        // the notes box is cleared, ready for the next entry.
                        this.CustomerCodeTextField.Focus();
                        NotesTextField.Clear();
                    }
                    catch (SqlException sqlEx)
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", sqlEx.Number.ToString(), sqlEx.Message), false, "");
                    }
                }    
            }
        }

        /// <summary>
        /// Fills or clears the customer fields whenever the code field loses focus, and keeps
        /// CustomerIdHiddenField in step with the code shown.
        /// </summary>
        protected void CustomerCodeTextField_Blur(object sender, Ext.Net.DirectEventArgs e)
        {
            if (CustomerCodeTextField.Text.Trim() != "")
            {
                if (IsCustomerAvailable(CustomerCodeTextField.Text.Trim()))
                {
                    // The id, address and notes are looked up in that order, and the notes are
                    // loaded by the id just stored.
                    this.CustomerIdHiddenField.Value = DataExtractionClass.GetCustomerId(CustomerCodeTextField.Text.Trim());
                    this.CustomerAddressTextField.Text = DataExtractionClass.GetCustomerAddress(CustomerCodeTextField.Text.Trim());
                    this.LoadNotes(this.CustomerIdHiddenField.Value.ToString());
                }

                else
                {
                    // An unknown code clears the id, code and address, so a later Save fails the
                    // empty-code check instead of writing to the previous customer.
                    IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowInvalidCustomerCodeMessage("CustomerCodeTextField");

                    this.CustomerIdHiddenField.Clear();
                    this.CustomerCodeTextField.Clear();
                    this.CustomerAddressTextField.Clear();

                    return;
                }
            }
                
            else
            {
                // An empty code clears the id, name and address but leaves whatever text is in the
                // notes box.
                this.CustomerIdHiddenField.Clear();
                this.CustomerNameTextField.Clear();
                this.CustomerAddressTextField.Clear();
            }
        }

        /// <summary>
        /// Treats a non-blank customer name as proof that the customer exists. As a side effect it
        /// fills CustomerNameTextField, and it reads the code again from the text field rather than
        /// from its argument.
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

                else return true;
            }

            else return false;
        }

        /// <summary>
        /// Exposed to client script through Ext.Net and runs the same logic as the save button.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void Save()
        {
            this.SaveButton_Click();
        }

        protected void LoadNotes(string customerId)
        {
            NotesTextField.Text = DataExtractionClass.GetNotes(customerId);
        }
    }
}
