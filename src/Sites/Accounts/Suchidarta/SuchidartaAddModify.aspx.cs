/*
 * Serves one form that either inserts a new SuchidartaInfo row or edits an existing one, the mode
 * being chosen from the formType request value on the first load. In edit mode Page_Load stores
 * the requested id in SelectedId and LoadSuchidartaInfoDetails fills the controls from that row;
 * in add mode a fresh code is built from the current fiscal year. SaveButton_Click updates the row
 * keyed by SelectedId and AddNewButton_Click inserts a new one. Both treat the exact string "1"
 * from DatabaseOperationClass.ExecuteNonQuery as success and show any other result, or a
 * SqlException, as an error. Choosing a fiscal year rebuilds the code for that year.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web.Security;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Security.Cryptography;

namespace IxtaBex.Sites.Accounts.Suchidarta
{
    public partial class SuchidartaAddModify : BasePageClass
    {
        #region Form Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipped on Ext.Net Ajax requests (direct events), so the icon is registered only
            // when the page is rendered in full.
            if (!X.IsAjaxRequest)
            {
                ResourceManager1.RegisterIcon(Icon.ArrowSwitch);
            }
            // Setup runs only on the first request. The button and combo box events arrive as
            // postbacks, so they do not reload the record or regenerate the code over what the
            // user has typed.
            if (!IsPostBack)
            {
                // Session["UserId"] must be set, or ToString throws. It is copied to a hidden
                // field; later direct events write EntryByUserId from the session.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string formType = Request["formType"];
                // Any value other than exactly "EditForm", including a missing parameter, takes
                // the add branch.
                if (formType == "EditForm")
                {
                    // Each mode hides the other mode's buttons: edit shows only Save, and add
                    // shows only Add New and Reset. This way only the matching handler can be
                    // triggered.
                    AddNewButton.Hidden = true;
                    ResetButton.Hidden = true;
                    // Convert.ToInt32 gives 0 for a missing selectedId and throws FormatException
                    // for non-numeric text.
                    SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadSuchidartaInfoDetails();
                }
                else
                {
                    SaveButton.Hidden = true;
                    // The code is built from the current fiscal year; FiscalYearComboBox_Select
                    // rebuilds it if another year is picked.
                    int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                    CodeTextField.Text = "दर्ता-" + DataExtractionClass.CreateSuchidartaCode(fiscalYearId.ToString()).ToString(); 
                }                
            }
        }

        #endregion

        #region Button Event

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string resultMessage = string.Empty;

            // Every editable column is overwritten from the controls. EntryDate is reset to the
            // server time by GETDATE() and EntryByUserId to the session user, so after an edit the
            // row records the last editor, not the creator.
            string commandText = @"UPDATE SuchidartaInfo SET FiscalYearId=@FiscalYearId, SuchiDartaDate=@SuchiDartaDate, SuchidartaCode=@SuchidartaCode, OrganizationName=@OrganizationName, 
                                ContactName=@ContactName, Address1=@Address1, Address2=@Address2, City=@City, State=@State, Country=@Country, 
                                ContactNumber=@ContactNumber, EmailAddress=@EmailAddress, URL=@URL, Description=@Description, 
                                IsActive=@IsActive, PanVATNumber=@PanVATNumber, EntryDate=GETDATE(), EntryByUserId=@EntryByUserId   
                            WHERE SuchidartaId=@SuchidartaId;";
            using (SqlCommand objCommand = new SqlCommand(commandText))
            {
                // The same normalisation is used on insert: text is trimmed, the code is
                // upper-cased, and the email and URL are lower-cased, so stored values do not
                // depend on the case the user typed. PAN/VAT is passed untrimmed.
                objCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                objCommand.Parameters.AddWithValue("@SuchiDartaDate", DartaDateTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@SuchidartaCode", CodeTextField.Text.Trim().ToUpper());
                objCommand.Parameters.AddWithValue("@OrganizationName", OrganizationNameTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@ContactName", ContactNameTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Address1", Address1TextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Address2", Address2TextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@City", CityTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@State", StateTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Country", CountryTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim().ToLower());
                objCommand.Parameters.AddWithValue("@URL", URLTextField.Text.Trim().ToLower());
                objCommand.Parameters.AddWithValue("@Description", DescriptionTextArea.Text.Trim());
                objCommand.Parameters.AddWithValue("@PanVATNumber", PANVatNumber.Text);
                // IsActive is written only here; the insert leaves it to the table definition.
                objCommand.Parameters.AddWithValue("@IsActive", IsActiveCheckbox.Value);
                objCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());               
                // SelectedId was set in the edit branch of Page_Load; the WHERE clause limits the
                // update to that id.
                objCommand.Parameters.AddWithValue("@SuchidartaId", Convert.ToInt32(SelectedId.Value));             
                
                try
                {
                    // Any returned text other than "1" is shown to the user as the error message.
                    resultMessage = DatabaseOperationClass.ExecuteNonQuery(objCommand);

                    if (resultMessage == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सुचीदर्ताको विवरण सम्पादन गरीएको छ!", true);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultMessage); 
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // The SQL error number and message are joined as "<number> ~ <message>".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                }
            }
        }

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string resultMessage = string.Empty;

            // INSERT ... SELECT with only parameters adds one row. SuchidartaId, IsActive and
            // EntryDate are not listed, so their values come from the table definition.
            string commandText = @"INSERT INTO SuchidartaInfo(FiscalYearId, SuchiDartaDate, SuchidartaCode, OrganizationName, ContactName, 
                            Address1, Address2, City, State, Country, ContactNumber, EmailAddress, URL, 
                            Description, PanVATNumber, EntryByUserId) 
                        SELECT @FiscalYearId, @SuchiDartaDate, @SuchidartaCode, @OrganizationName, @ContactName, 
                            @Address1, @Address2, @City, @State, @Country, @ContactNumber, @EmailAddress, @URL, 
                            @Description, @PanVATNumber, @EntryByUserId;";

            using (SqlCommand objCommand = new SqlCommand(commandText))
            {                
                objCommand.Parameters.AddWithValue("@FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
                objCommand.Parameters.AddWithValue("@SuchiDartaDate", DartaDateTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@SuchidartaCode", CodeTextField.Text.Trim().ToUpper());
                objCommand.Parameters.AddWithValue("@OrganizationName", OrganizationNameTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@ContactName", ContactNameTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Address1", Address1TextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Address2", Address2TextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@City", CityTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@State", StateTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@Country", CountryTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@ContactNumber", ContactNumberTextField.Text.Trim());
                objCommand.Parameters.AddWithValue("@EmailAddress", EmailAddressTextField.Text.Trim().ToLower());
                objCommand.Parameters.AddWithValue("@URL", URLTextField.Text.Trim().ToLower());
                objCommand.Parameters.AddWithValue("@Description", DescriptionTextArea.Text.Trim());
                objCommand.Parameters.AddWithValue("@PanVATNumber", PANVatNumber.Text);                
                objCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());
               
                try
                {
                    resultMessage = DatabaseOperationClass.ExecuteNonQuery(objCommand); 

                    if (resultMessage == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ सुचीदर्ता गरीएको छ!");
                        // Reset clears every field, including the code, so the code must be
                        // rebuilt after it for the next entry.
                        AddModifyFormPanel.Reset();
                        // The current fiscal year is used here, not any year picked in the combo
                        // box before the reset.
                        int fiscalYearId = DataExtractionClass.GetCurrentFiscalYearId();
                        CodeTextField.Text = "दर्ता-" + DataExtractionClass.CreateSuchidartaCode(fiscalYearId.ToString()).ToString(); 
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultMessage); 
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message));
                    return;
                }
            }
        }
        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // SelectedItem.Value is passed as a string, like fiscalYearId.ToString() in Page_Load.
            // In edit mode this replaces the stored code, and Save then writes the new code back.
            CodeTextField.Text = "दर्ता-" + DataExtractionClass.CreateSuchidartaCode(FiscalYearComboBox.SelectedItem.Value).ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the row whose SuchidartaId equals SelectedId into the controls. If no row
        /// matches, the fields keep their initial contents.
        /// </summary>
        private void LoadSuchidartaInfoDetails()
        {
            if (SelectedId.Value != null)
            {
                // The checkbox is shown only in edit mode, because only the update writes
                // IsActive.
                IsActiveCheckbox.Hidden = false;
                string commandText = @"SELECT * FROM SuchidartaInfo WHERE SuchidartaId=@SuchidartaId;";

                using (SqlCommand objCommand = new SqlCommand(commandText))
                {
                    objCommand.Parameters.AddWithValue("@SuchidartaId", Convert.ToInt32(SelectedId.Value));

                    using (DataTable objTable = DatabaseOperationClass.GetDataTable(objCommand))
                    {
                        if (objTable.Rows.Count > 0)
                        {
                            // DBNull.ToString() returns an empty string, so NULL columns appear as
                            // blank fields.
                            DartaDateTextField.Text = objTable.Rows[0]["SuchiDartaDate"].ToString();
                            CodeTextField.Text = objTable.Rows[0]["SuchidartaCode"].ToString();
                            OrganizationNameTextField.Text = objTable.Rows[0]["OrganizationName"].ToString();
                            ContactNameTextField.Text = objTable.Rows[0]["ContactName"].ToString();
                            Address1TextField.Text = objTable.Rows[0]["Address1"].ToString();
                            Address2TextField.Text = objTable.Rows[0]["Address2"].ToString();
                            CityTextField.Text = objTable.Rows[0]["City"].ToString();
                            StateTextField.Text = objTable.Rows[0]["State"].ToString();
                            CountryTextField.Text = objTable.Rows[0]["Country"].ToString();
                            ContactNumberTextField.Text = objTable.Rows[0]["ContactNumber"].ToString();
                            EmailAddressTextField.Text = objTable.Rows[0]["EmailAddress"].ToString();
                            URLTextField.Text = objTable.Rows[0]["URL"].ToString();
                            DescriptionTextArea.Text = objTable.Rows[0]["Description"].ToString();
                            PANVatNumber.Text = objTable.Rows[0]["PanVATNumber"].ToString();
                            FiscalYearComboBox.SelectedItem.Value = objTable.Rows[0]["FiscalYearId"].ToString();
                            // The text is parsed by Convert.ToBoolean, so "True" or "False" is
                            // accepted, while a NULL value ("") throws FormatException.
                            IsActiveCheckbox.Value = Convert.ToBoolean(objTable.Rows[0]["IsActive"].ToString());
                        }
                    }
                }
            }
        }

        #endregion
    }
}
