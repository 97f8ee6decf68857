/*
 * Lists tap repair records in a grid whose store is bound through a SqlDataSource to
 * TapRepairView. The grid is either filtered by customer code or shows only records with
 * IsCompleted=0. Adding and editing both open AddModifyWindow on TapRepairAddModify.aspx, passing
 * formType and, for edits, the selected id. SelectedDataIdHiddenField carries the chosen row's id
 * into edit, confirm and delete, and a successful delete or a new search clears it. Deletion takes
 * two steps: ConfirmBox asks on the client, and a yes answer calls DeleteButton_Click as a direct
 * method.
 */
namespace IxtaBex.Sites.CustomersInfo.TapRepairs
{
    #region Referenced Namespaces   
    using System;
    using Ext.Net;
    using System.Data.SqlClient;
    using IxtaBex.ApplicationLogic;
    using IxtaBex.ApplicationLogic.Utility;
    using IxtaBex.ApplicationLogic.DatabaseLayer;

    #endregion Referenced Namespaces
    
    public partial class TapRepairsList : BasePageClass
    {
        #region PostBack Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.CustomerCodeTextField.Focus();
            }
        }

        #endregion PostBack Events           

        #region Button Events

        protected void AddNewButton_Click()
        {
            // The window loads the form page with nocache before Reload and Show, so each opening
            // fetches the add form fresh instead of reusing a cached copy.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapRepairs/TapRepairAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("धारा मर्मत दर्ता गर्नुहोस्");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();            
        }

        protected void EditButton_Click()
        {
            // Edit reuses the same window and page as Add and differs only in formType, the
            // selected id in the load parameters, the title and the icon.
            string _selectedId = SelectedDataIdHiddenField.Value.ToString();

            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/CustomersInfo/TapRepairs/TapRepairAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + _selectedId + "'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("धारा मर्मत विवरण सम्पादन गर्नुहोस्");
            this.AddModifyWindow.Icon = Icon.ApplicationFormEdit;
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();            
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string strSQLQuery;
            string strGetResult = string.Empty;
            string _selectedId = SelectedDataIdHiddenField.Value.ToString();
            
            if (_selectedId == null)
            { 
                return; 
            }

            // One row is deleted by its key, and the id is bound as a parameter instead of being
            // placed in the SQL text.
            strSQLQuery = "DELETE FROM TapRepairs WHERE TapRepairId=@TapRepairId;";

            using (SqlCommand myCommand = new SqlCommand(strSQLQuery))
            {
                myCommand.Parameters.AddWithValue("@TapRepairId", _selectedId);

                try
                {
                    strGetResult = DatabaseOperationClass.ExecuteNonQuery(myCommand);

                    // ExecuteNonQuery returns a string here: "1" is taken as success, and any
                    // other value is shown to the user as the error text.
                    if (strGetResult == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("धारा मर्मतको विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।");
                        // The grid is reloaded and Edit and Delete are disabled on the client
                        // because the row they pointed at is gone. Clearing the hidden field
                        // afterwards drops the stale id.
                        X.AddScript("TapRepairStore.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else 
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(strGetResult);
                        return; 
                    }
                }
                catch (SqlException oSqlException)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", oSqlException.Number.ToString(), oSqlException.Message));
                }
            }
        }

        protected void ShowButton_Click()
        {
            if (this.CustomerCodeTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowCustomerCodeEmptyMessage();
            }
            else
            {
                this.SelectedDataIdHiddenField.Clear();
                // The parameters are cleared first so that repeated Show clicks do not add a
                // second CustomerCode parameter to the data source.
                this.TapRepairSqlDataSource.SelectParameters.Clear();
                this.TapRepairSqlDataSource.SelectParameters.Add("CustomerCode", CustomerCodeTextField.Text.Trim());
                this.TapRepairSqlDataSource.SelectCommand = @"SELECT * FROM TapRepairView   
                                                                    WHERE CustomerCode = @CustomerCode
                                                        ORDER BY TapRepairId;";
                // DataBind runs the new select command and pushes the resulting rows into the
                // client store.
                this.TapRepairStore.DataBind();
            }
        }

        protected void ListAllRecord_Click()
        {            
                this.SelectedDataIdHiddenField.Clear();
                // This lists records from every customer whose IsCompleted is 0, and the command
                // takes no parameter.
                this.TapRepairSqlDataSource.SelectCommand = @"SELECT * FROM TapRepairView   
                                                        WHERE IsCompleted=0 
                                                    ORDER BY TapRepairId;";
                this.TapRepairStore.DataBind();
        }

        #endregion Buttons Events

        #region General Methods

        /// <summary>
        /// These direct methods expose the button handlers to client-side script, which calls them
        /// by name.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        { 
            this.AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        { 
            this.EditButton_Click();
        }

        [DirectMethod]
        public void ConfirmBox()
        {
            // An empty hidden field means no row is selected, so no confirmation is shown.
            string _selectedId = this.SelectedDataIdHiddenField.Value.ToString();

            if (string.IsNullOrEmpty(_selectedId)) 
            { 
                return;
            }

            X.Msg.Confirm("IXVOTIA", "के तपाई यो धारा मर्मत विवरण हटाउन चाहनुहुन्छ?", 
            @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        [DirectMethod]
        public void ShowRecord()
        {
            this.ShowButton_Click();
        }

        [DirectMethod]
        public void ListAllRecord()
        {
            this.ListAllRecord_Click();
        }

        #endregion General Methods
    }
}
