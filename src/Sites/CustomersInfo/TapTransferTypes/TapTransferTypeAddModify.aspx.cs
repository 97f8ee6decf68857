/*
 * Adds or edits one tap transfer type. On first load the formType request value picks the mode. An
 * edit form hides the add and reset buttons, shows the active checkbox, stores selectedId in the
 * SelectedId hidden field and fills the form from the database; an add form hides Save.
 * AddNewButton_Click inserts a new name under the logged-in user, and SaveButton_Click updates the
 * row keyed by SelectedId, so Save depends on the edit-mode setup having run first.
 */
namespace IxtaBex.Sites.CustomersInfo.TapTransferTypes
{
    #region Referenced Namespaces   

    using System;

    using Ext.Net;
    using System.Data;
    using System.Data.SqlClient;

    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.DatabaseLayer;
    using IxtaBex.ApplicationLogic.Utility;   
    #endregion Referenced Namespaces=        

    public partial class TapTransferTypeAddModify : BasePageClass
    {
        #region Postback Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // The icon is registered only on full page requests, and Ajax direct events skip this
            // step.
            if (!X.IsAjaxRequest)
            {
                this.ResourceManager1.RegisterIcon(Icon.User);
            }

            if (!IsPostBack)
            {
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                string formType = Request["formType"];
                if (formType == "EditForm")
                {
                    this.AddNewButton.Hidden = true;
                    this.ResetButton.Hidden = true;
                    this.IsActiveCheckBox.Hidden = false;
                    // Convert.ToInt32 turns a missing selectedId into 0. In that case LoadDetails
                    // finds no row and leaves the fields empty.
                    this.SelectedId.Value = Convert.ToInt32(Request["selectedId"]);
                    LoadDetails();
                }
                else
                {
                    this.SaveButton.Hidden = true;                    
                    this.TapTransferTypeNameTextField.Focus();
                }
            }
        }        

        #endregion Postback Event

        #region AddNewButton_Click

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            string strSQLQuery;
            string strGetResult= string.Empty;

            // Only the name and the entering user are supplied on insert.
            strSQLQuery = @"INSERT INTO TapTransferTypes(TapTransferTypeName, EntryByUserId) SELECT @TapTransferTypeName, @EntryByUserId;";
                 

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@TapTransferTypeName", this.TapTransferTypeNameTextField.Text.Trim()); 
                myCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());

                try
                {
                    strGetResult = DatabaseOperationClass.ExecuteNonQuery(myCommand);

                    // The string result "1" counts as success, and any other returned value is
                    // shown as the error text.
                    if (strGetResult == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("नयाँ धारा नामसारीको प्रकार थपीएको छ ।");
                        // The form is reset and refocused so that another type can be entered
                        // straight away.
                        this.AddModifyFormPanel.Reset();
                        this.TapTransferTypeNameTextField.Focus();
                    }
                    else { MessageBoxClass.ShowUserFriendlyErrorMessage(strGetResult); return; }
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(oSqlException.Message);
                    return;
                }
            }
        }

        #endregion AddNewButton_Click        

        #region SaveButton_Click

        protected void SaveButton_Click(object sender, DirectEventArgs e)
        {
            string strSQLQuery;
            string strGetResult = string.Empty;

            // Editing also overwrites EntryDate with the server's GETDATE() and EntryByUserId with
            // the current user, so those columns record the last edit rather than the creation.
            strSQLQuery = @"UPDATE TapTransferTypes SET TapTransferTypeName=@TapTransferTypeName, IsActive=@IsActive, 
                        EntryDate=GETDATE(), EntryByUserId=@EntryByUserId 
                    WHERE TapTransferTypeId=@TapTransferTypeId;";

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@TapTransferTypeName", this.TapTransferTypeNameTextField.Text.Trim());
                myCommand.Parameters.AddWithValue("@IsActive", this.IsActiveCheckBox.Value);
                myCommand.Parameters.AddWithValue("@EntryByUserId", Session["UserId"].ToString());               
                // The row to update comes only from SelectedId, which edit-mode page load sets.
                myCommand.Parameters.AddWithValue("@TapTransferTypeId", this.SelectedId.Value.ToString());

                try
                {
                    strGetResult = DatabaseOperationClass.ExecuteNonQuery(myCommand);

                    if (strGetResult == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("धारा नामसारीको प्रकार विवरण सम्पादन गरीएको छ ।", true);
                    }
                    else { MessageBoxClass.ShowUserFriendlyErrorMessage(strGetResult); return; }
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(oSqlException.Message);
                    return;
                }
            }
        }

        #endregion Save Button Events       

        #region LoadDetails
        
        protected void LoadDetails()
        {
            // Nothing is queried when no id has been selected.
            if (SelectedId.Value == null)
                return;

            string strSQLQuery = @"SELECT * FROM TapTransferTypes WHERE TapTransferTypeId=@TapTransferTypeId;";

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@TapTransferTypeId", this.SelectedId.Value);
                
                try
                {
                    using (DataTable aTable = DatabaseOperationClass.GetDataTable(myCommand))
                    {
                        // An id with no matching row leaves the name and checkbox unchanged.
                        if (aTable.Rows.Count > 0)
                        {
                            this.TapTransferTypeNameTextField.Text = aTable.Rows[0]["TapTransferTypeName"].ToString();
                            // IsActive is read back as text and parsed into a Boolean for the
                            // checkbox.
                            this.IsActiveCheckBox.Value = Convert.ToBoolean(aTable.Rows[0]["IsActive"].ToString());                                                   
                        }
                    }
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", oSqlException.Number.ToString(), oSqlException.Message));
                }
            }            
        }
        #endregion Load Details
    }
}
