/*
 * Lists maintenance entries for one fiscal year, one row per demand form with its summed amount,
 * and opens child windows to add, edit or print an entry or to soft-delete one. The handlers read
 * the current selection from hidden fields that hold the row id, form number and fiscal year. Both
 * list handlers reuse one SqlDataSource by swapping its SelectCommand and parameters, then rebind
 * the store. Deletion takes two steps: ConfirmBox checks that the store year is open and that the
 * entry is the last one, then shows a prompt whose yes branch calls DeleteButton_Click, which
 * marks the form's records deleted.
 */
using System;
using System.Data.SqlClient;

namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    public class MaintenanceEntryList : ApplicationLogic.BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Ext.Net.ResourceManager ResourceManger1;
        protected System.Web.UI.WebControls.SqlDataSource FiscalYearsSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource DemandFormsSqlDataSource;
        protected Ext.Net.Viewport Viewport1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Toolbar Toolbar1;
        protected Ext.Net.Button AddNewButton;
        protected Ext.Net.ToolTip ToolTip1;
        protected Ext.Net.Button EditButton;
        protected Ext.Net.ToolTip ToolTip2;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator2;
        protected Ext.Net.Button DeleteButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator3;
        protected Ext.Net.Button ShowButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.ToolbarFill ToolbarFill1;
        protected Ext.Net.Hidden SelectedDataIdHiddenField;
        protected Ext.Net.Hidden SelectedFormNumberHiddenField;
        protected Ext.Net.Hidden CurrentFiscalYearIdHF;
        protected Ext.Net.Hidden FiscalYearIdHF;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.Hidden IsSystemDefaultHiddenField;
        protected Ext.Net.Hidden StatusHiddenField;
        protected Ext.Net.Hidden FormatTypeHiddenField;
        protected Ext.Net.Button HelpButton;
        protected Ext.Net.GridPanel GridPanel1;
        protected Ext.Net.Toolbar Toolbar2;
        protected Ext.Net.ComboBox FiscalYearsComboBox;
        protected Ext.Net.Store FiscalYearsStore;
        protected Ext.Net.TextField FormNumberTextField;
        protected Ext.Net.Button ListButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator4;
        protected Ext.Net.Button ListAllButton;
        protected Ext.Net.Store DemandFormStore;
        protected Ext.Net.RowSelectionModel RowSelectionModel1;
        protected Ext.Net.PagingToolbar PagingBar;
        protected Ext.Net.KeyMap KeyMapId;
        protected Ext.Net.Window AddModifyWindow;
        protected Ext.Net.Window PreviewWindow;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; later direct events rely on the hidden values
            // already sent to the client.
            if (!IsPostBack)
            {
                FormNumberTextField.Focus();
                // Session["UserId"] must be set by this point, because ToString on a missing
                // session entry throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Stored in a hidden field; none of the server handlers here read it back.
                CurrentFiscalYearIdHF.Value = ApplicationLogic.DatabaseLayer.DataExtractionClass.GetCurrentFiscalYearId();
            }
        }

        protected void AddNewButton_Click()
        {
            // The child page reads formType to choose add mode, and nocache asks for a fresh copy
            // rather than an earlier loaded form.
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceEntryAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("मर्मत दाखिला गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            // The closed-year check uses FiscalYearIdHF, not the value picked in the combo box.
            string selID = SelectedDataIdHiddenField.Value.ToString();
            string selectedFYId = FiscalYearIdHF.Value.ToString();

            // With no row selected, nothing happens and no message is shown.
            if (string.IsNullOrEmpty(selID))
                return;

            //IS FiscalYear closed..
            if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsStoreFiscalYearClosed(selectedFYId))
            {
                // Editing is refused once the store accounts for that fiscal year are closed, and
                // the window is never opened.
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो " + "मर्मत  दाखिलालाई" + " सम्पादन गर्न मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।", false, "");
                return;
            }

            // JavaScriptStringEncode escapes quotes and backslashes in the id so that it stays
            // inside the single-quoted literal of this raw JavaScript config.
            AddModifyWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceEntryAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selID) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("मर्मत दाखिला सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ListButton_Click()
        {
            // A blank or whitespace-only form number stops here with a warning, and
            // FormNumberTextField is passed to the message box.
            if (FormNumberTextField.Text.Trim() == "")
            {
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("कृपया मर्मत माग फारम नं. हाल्नुहोस् ।", false, "FormNumberTextField");
                return;
            }

            // Live rows of MaintenanceRecordView are grouped per demand form. For example, a form
            // whose two records have amounts 500 and 300 shows as one row with Amount 800.
            // IsDeleted=0 drops soft-deleted records.
            DemandFormsSqlDataSource.SelectCommand = @"SELECT MaintenanceDemandFormId, FormNumber, FiscalYearId, FiscalYearName, DateBS, 
                                                                            StaffName, MaintenanceTopicName,  SUM(Amount) AS Amount 
                                                                        FROM MaintenanceRecordView   
                                                                        WHERE FormNumber = @FormNumber AND FiscalYearId=@FiscalYearId AND IsDeleted=0 
                                                                        GROUP BY MaintenanceDemandFormId, FormNumber, FiscalYearId, FiscalYearName, DateBS, 
                                                                            StaffName, MaintenanceTopicName
                                                                        ORDER BY FormNumber;";
            // The parameters must be cleared first because the data source may still hold the
            // other query's parameters, and adding FiscalYearId again would duplicate it.
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("FormNumber", FormNumberTextField.Text.Trim());
            // The year filter comes from the combo box's selected item.
            DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

            // Rebinding runs the new SelectCommand and pushes the rows to the grid.
            DemandFormStore.DataBind();
        }

        protected void ListAllButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // Uses the same grouping as the form-number search, but lists every live demand form
            // of the chosen year, ordered by form number.
            DemandFormsSqlDataSource.SelectCommand = @"SELECT MaintenanceDemandFormId, FormNumber, FiscalYearId, FiscalYearName, DateBS, 
                                                                            StaffName, MaintenanceTopicName,  SUM(Amount) AS Amount 
                                                                        FROM MaintenanceRecordView   
                                                                        WHERE FiscalYearId=@FiscalYearId AND IsDeleted=0 
                                                                        GROUP BY MaintenanceDemandFormId, FormNumber, FiscalYearId, FiscalYearName, DateBS, 
                                                                            StaffName, MaintenanceTopicName
                                                                        ORDER BY FormNumber;";
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);

            DemandFormStore.DataBind();
        }

        protected void ShowButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string formNumber = SelectedFormNumberHiddenField.Value.ToString();

            // The print page gets the selected form number, the combo box year and FT fixed to
            // 'MDF', each escaped for the single-quoted literals.
            PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + System.Web.HttpUtility.JavaScriptStringEncode(formNumber) + "', FYID: '" + System.Web.HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + "', FT: 'MDF'}, nocache: true}"));
            PreviewWindow.SetTitle("मर्मत माग फारम");
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        /// <summary>
        /// This is called from the confirmation script after ConfirmBox has passed its
        /// closed-year and latest-entry checks, and repeats them.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void DeleteButton_Click()
        {
            string query;
            string returnMessage = String.Empty;
            string selID = SelectedDataIdHiddenField.Value.ToString();
            string selectedFYId = FiscalYearIdHF.Value.ToString();

            // These guards match ConfirmBox but return silently, so a selection cleared or a year
            // closed after the prompt still blocks the update.
            if (string.IsNullOrEmpty(selID))
                return;

            // IsLastItem is given the year, the form number and the MaintenanceDemandForms table
            // name.
            if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsStoreFiscalYearClosed(selectedFYId)
                || !ApplicationLogic.DatabaseLayer.DataExtractionClass.IsLastItem(selectedFYId, SelectedFormNumberHiddenField.Value.ToString(), "MaintenanceDemandForms"))
                return;

            // A soft delete: every record of the demand form gets IsDeleted=1 with the time and
            // the user. The list queries filter these records out.
            query = @"UPDATE MaintenanceRecords SET IsDeleted=1, DeletedDate=GETDATE(), DeletedByUserId=@DeletedByUserId
                        WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

            using (SqlCommand sqlCommand = new SqlCommand(query))
            {
                // The deleting user comes from the session, not from LoggedUserIdHiddenField.
                sqlCommand.Parameters.AddWithValue("@DeletedByUserId", Session["UserId"].ToString());
                sqlCommand.Parameters.AddWithValue("@MaintenanceDemandFormId", selID);

                try
                {
                    returnMessage = ApplicationLogic.DatabaseLayer.DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                    // The database helper reports success as the string "1"; any other string is
                    // shown to the user as error text.
                    if (returnMessage == "1")
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowInformationMessage("मर्मत दाखिला हटाईएको छ ।", false, "");
                        // Rebinding refreshes the grid after the delete.
                        DemandFormStore.DataBind();
                    }
                    else
                    {
                        ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(returnMessage, false, "");
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // A SQL failure is shown as its error number and message joined by a tilde.
                    ApplicationLogic.Utility.MessageBoxClass.ShowUserFriendlyErrorMessage(String.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return;
                }
            }
        }

        [Ext.Net.DirectMethod]
        public void ConfirmBox()
        {
            string selID = SelectedDataIdHiddenField.Value.ToString();
            string selectedFYId = FiscalYearIdHF.Value.ToString();

            if (string.IsNullOrEmpty(selID))
                return;

            //IS FiscalYear closed..
            if (ApplicationLogic.DatabaseLayer.DataExtractionClass.IsStoreFiscalYearClosed(selectedFYId))
            {
                // First check: a closed store year blocks deletion with a warning.
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो " + "मर्मत दाखिलालाई" + " हटाउन मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।", false, "");
                return;
            }

            //IS this the last item.. 
            if (!ApplicationLogic.DatabaseLayer.DataExtractionClass.IsLastItem(selectedFYId, SelectedFormNumberHiddenField.Value.ToString(), "MaintenanceDemandForms"))
            {
                // Second check: only the last entry may be removed, so any other entry gets a
                // warning and no prompt.
                ApplicationLogic.Utility.MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो " + "मर्मत दाखिलालाई" + " हटाउन मिल्दैन । </b> <br/> अन्तिमको मर्मत दाखिलालाई मात्र हटाउन सकिनेछ ।", false, "");
                return;
            }

            // Choosing yes calls DeleteButton_Click as a direct method, and the block that follows
            // clears the selected id on the client.
            Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो " + "मर्मत दाखिलालाई हटाउन चाहनुहुन्छ?", @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        /// <summary>
        /// These direct-method wrappers let client script run the same handlers as the toolbar
        /// buttons.
        /// </summary>
        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [Ext.Net.DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }

        [Ext.Net.DirectMethod]
        public void ListRecords()
        {
            ListButton_Click();
        }
    }
}
