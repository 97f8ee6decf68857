/*
 * Lists customer categorization memberships in an Ext.Net grid and drives adding, editing and
 * deleting them. Searches set CustomerSqlDataSource's query and rebind CustomerStore. Add and edit
 * load CustomerCategorizationAddModify.aspx into AddModifyWindow, passing formType and, for edits,
 * the selected id. Deletes read the selection from SelectedDataIdHiddenField,
 * CategorizationNameHiddenField and CustomerIdHiddenField, and after success clear those fields
 * and reload the store through client script. The ConfirmBox methods prompt first and call the
 * matching delete direct method from the browser only when the answer is yes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Configuration;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace IxtaBex.Sites.CustomersInfo.CustomerCategorizations
{
    public partial class CustomerCategorizationsList : BasePageClass
    {
        /// <summary>
        /// On the first request only, focus goes to the customer code search box.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                CustomerCodeTextField.Focus();
            }
        }

        /// <summary>
        /// Loads the add page with nocache set and formType 'AddForm'; that page treats any value
        /// other than 'EditForm' as an add.
        /// </summary>
        protected void AddNewButton_Click()
        {
            this.AddModifyWindow.Call("load", new object[] {new Ext.Net.JRawValue(@"{ url: '/Sites/CustomersInfo/CustomerCategorizations/CustomerCategorizationAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}")});
            AddModifyWindow.SetTitle("ग्राहक वर्गीकरण गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// The selected id sits inside a single-quoted string in raw JavaScript, so it is passed
        /// through HttpUtility.JavaScriptStringEncode. The add/modify page then converts it with
        /// Convert.ToInt32.
        /// </summary>
        protected void EditButton_Click()
        {
            string selectedId = SelectedDataIdHiddenField.Value.ToString();
            this.AddModifyWindow.Call("load", new object[] {new Ext.Net.JRawValue(@"{ url: '/Sites/CustomersInfo/CustomerCategorizations/CustomerCategorizationAddModify.aspx', params: { formType: 'EditForm', selectedId: '"+ HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}")});
            AddModifyWindow.SetTitle("ग्राहक वर्गीकरण सम्पादन गर्नुहोस");
            AddModifyWindow.Icon = Icon.Pencil;
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Removes one customer from a categorization. The group's serial from GetMaxMeterReadingSN
        /// is read before the connection opens and passed to the reorder procedure, and then the
        /// row is deleted. Both commands share one connection and transaction, so they commit
        /// together, and a SqlException in either rolls both back. The outer finally disposes the
        /// transaction on every path.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string commandText;
            string result = string.Empty;
            //Read the parameter from Hidden Field
            string customerCategorizatonId = SelectedDataIdHiddenField.Value.ToString();
            string categorizationName = CategorizationNameHiddenField.Value.ToString();
            string customerId = CustomerIdHiddenField.Value.ToString();
            long maxMeterReadingSN = DataExtractionClass.GetMaxMeterReadingSN(categorizationName);

            string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            if (customerCategorizatonId == null) { return; }

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlTransaction sqlTran = conn.BeginTransaction();

                try
                {
                    commandText = @"EXECUTE ReorderMeterReadingListByGroup @CategorizationName, @CustomerId, @MeterReadingSN;";

                    using (SqlCommand cmd = new SqlCommand(commandText, conn, sqlTran))
                    {
                        cmd.Parameters.AddWithValue("@CategorizationName", categorizationName);
                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                        cmd.Parameters.AddWithValue("@MeterReadingSN", maxMeterReadingSN);

                        try
                        {
                            // These raw commands do not check their affected-row counts; only a
                            // SqlException is treated as failure.
                            cmd.ExecuteNonQuery();

                            commandText = "DELETE FROM CustomerCategorizations WHERE CustomerCategorizationId=@CustomerCategorizationId;";

                            using (SqlCommand cmd2 = new SqlCommand(commandText, conn, sqlTran))
                            {
                                cmd2.Parameters.AddWithValue("@CustomerCategorizationId", customerCategorizatonId);

                                try
                                {
                                    cmd2.ExecuteNonQuery();
                                }
                                catch (SqlException ex)
                                {
                                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                                    // Rolling back before the return keeps the reorder from being
                                    // committed without the delete. The return also skips the
                                    // outer catch and the success steps.
                                    sqlTran.Rollback();
                                    return;
                                }
                            }

                            // Commit is reached only after both commands ran. The using block
                            // would close the connection anyway; the explicit Close and Dispose
                            // release it before the client updates are queued.
                            sqlTran.Commit();
                            conn.Close();
                            conn.Dispose();
                            MessageBoxClass.ShowInformationMessage("ग्राहकलाई वर्गीकरण बाट पूर्ण रुपमा हटाईएको छ ।", false, "");
                            // The store reload and button disabling run in the browser after this
                            // direct method returns. The hidden fields are cleared so the next
                            // edit or delete needs a fresh selection.
                            Ext.Net.ExtNet.AddScript(@"CustomerStore.reload(); EditButton.disable(); DeleteButton.disable();");
                            SelectedDataIdHiddenField.SetValue(null);
                            CategorizationNameHiddenField.SetValue(null);
                            CustomerIdHiddenField.SetValue(null);
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                            sqlTran.Rollback();
                            return;
                        }
                    }
                }
                finally
                {
                    sqlTran.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes every row with the categorization name held in CategorizationNameHiddenField,
        /// which removes the whole group rather than one member. No reorder is run and no
        /// transaction is opened. Success is judged by the "1" string from
        /// DatabaseOperationClass.ExecuteNonQuery, and any other string is shown as an error.
        /// </summary>
        [DirectMethod]
        public void DeleteCategorizationButton_Click()
        {
            string commandText;
            string result = string.Empty;
            //Read the parameter from Hidden Field
            string categorizationName = CategorizationNameHiddenField.Value.ToString();

            if (categorizationName == null) { return; }

            commandText = "DELETE FROM CustomerCategorizations WHERE CategorizationName=@CategorizationName;";

            using (SqlCommand cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@CategorizationName", categorizationName);

                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(cmd);

                    if (result == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("वर्गीकरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ।", false, "");
                        Ext.Net.ExtNet.AddScript(@"CustomerStore.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                        CategorizationNameHiddenField.SetValue(null);
                        CustomerIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        /// <summary>
        /// Requires at least one search box. The categorization name wins when both are filled, and
        /// the customer code is then ignored. The count shown comes from a separate
        /// CountTotalItemsInTableWithSearchQuery call that uses the same %term% pattern the SELECT
        /// builds with LIKE, so "ab" matches any value containing ab.
        /// </summary>
        protected void SearchButton_Click()
        {
            if (CustomerCodeTextField.Text.Trim() == "" && CategorizationNameTextField.Text.Trim()=="")
            {
                MessageBoxClass.ShowWarningMessage("कृपया ग्राहक कोड वा ग्राहक वर्गीकरणको नाम हाल्नुहोस् ।", false, "");
            }
            else
            {
                string totalRecords;

                if (CategorizationNameTextField.Text.Trim() != "")
                {
                    totalRecords = DatabaseOperationClass.CountTotalItemsInTableWithSearchQuery("CustomerCategorizationId",
                        "CustomerCategorizationView", "CategorizationName", string.Format("%{0}%", CategorizationNameTextField.Text.Trim()));

                    CustomerSqlDataSource.SelectParameters.Clear();
                    CustomerSqlDataSource.SelectParameters.Add("CategorizationName", CategorizationNameTextField.Text.Trim());
                    // Name searches sort by serial number alone, while code searches below sort by
                    // categorization name first.
                    CustomerSqlDataSource.SelectCommand = @"SELECT * FROM CustomerCategorizationView WHERE CategorizationName LIKE N'%' + @CategorizationName + N'%' ORDER BY MeterReadingSN;";
                    //NOTE: If at first load, there is no data, the column names are not shown in the result grid; do the next line to ensire it.
                    CustomerStore.DataBind();

                    // totalRecords is a string, so an empty result is detected by comparing with
                    // "0".
                    if (totalRecords == "0")
                    {
                        MessageBoxClass.ShowInformationMessage("कुनै विवरण भेटिएन ।", false, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowInformationMessage(string.Format("{0} विवरण भेटियो ।", totalRecords), false, "");
                        //select the first row
                        RowSelectionModel sm = GridPanel1.SelectionModel.Primary as RowSelectionModel;
                        sm.SelectFirstRow();
                    }
                }
                else
                {
                    //Get Total Record
                    totalRecords = DatabaseOperationClass.CountTotalItemsInTableWithSearchQuery("CustomerCategorizationId",
                        "CustomerCategorizationView", "CustomerCode", string.Format("%{0}%", CustomerCodeTextField.Text.Trim().ToUpper()));

                    CustomerSqlDataSource.SelectParameters.Clear();
                    CustomerSqlDataSource.SelectParameters.Add("CustomerCode", CustomerCodeTextField.Text.Trim().ToUpper());
                    CustomerSqlDataSource.SelectCommand = @"SELECT * FROM CustomerCategorizationView WHERE CustomerCode LIKE N'%' + @CustomerCode + N'%' ORDER BY CategorizationName, MeterReadingSN;";
                    //NOTE: If at first load, there is no data, the column names are not shown in the result grid; do the next line to ensire it.
                    CustomerStore.DataBind();

                    if (totalRecords == "0")
                    {
                        MessageBoxClass.ShowInformationMessage("कुनै विवरण भेटिएन ।", false, "");
                    }
                    else
                    {
                        MessageBoxClass.ShowInformationMessage(string.Format("{0} विवरण भेटियो ।", totalRecords), false, "");
                        //select the first row
                        RowSelectionModel sm = GridPanel1.SelectionModel.Primary as RowSelectionModel;
                        sm.SelectFirstRow();
                    }
                }
                
                
            }
        }

        #region DirectEvents
        /// <summary>
        /// Client-side entry point for the add button.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            this.AddNewButton_Click();
        }

        /// <summary>
        /// Does nothing when no row id is held, so the edit window never opens with an empty
        /// selectedId.
        /// </summary>
        [DirectMethod]
        public void Edit()
        {
            string id = SelectedDataIdHiddenField.Value.ToString();

            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            else
                this.EditButton_Click(); ;
        }

        /// <summary>
        /// Shows a yes/no prompt for removing the selected customer from its group. Only a yes
        /// calls DeleteButton_Click from the browser, and nothing is shown when no row id is held.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            string id = SelectedDataIdHiddenField.Value.ToString();

            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            else
                X.Msg.Confirm("IXVOTIA", "के तपाई यो ग्राहकलाई वर्गीकरण बाट मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        /// <summary>
        /// Same prompt pattern as ConfirmBox, but keyed on the categorization name. It leads to
        /// DeleteCategorizationButton_Click, which deletes the whole group.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox2()
        {
            string id = CategorizationNameHiddenField.Value.ToString();

            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            else
                X.Msg.Confirm("IXVOTIA", "के तपाई यो वर्गीकरणलाई सिस्टम बाट मेटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteCategorizationButton_Click() } 
                                { #{CategorizationNameHiddenField}.clear(); }").Show();
        }

        #endregion

        /// <summary>
        /// Client-side entry point that runs the same search as the button.
        /// </summary>
        [DirectMethod]
        public void SearchRecord()
        {
            SearchButton_Click();
        }



    }
}
