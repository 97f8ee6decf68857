/*
 * Lists maintenance demand forms for a fiscal year in an Ext.Net grid, opens child windows to add,
 * edit or print a form, and soft-deletes the selected form. Listing swaps the SQL and parameters
 * of DemandFormsSqlDataSource and then rebinds DemandFormStore. Edit, delete and print read the
 * chosen row from hidden fields such as SelectedDataIdHiddenField, SelectedFormNumberHiddenField
 * and FiscalYearIdHF. Deletion takes two calls: ConfirmBox checks the closed-year and last-form
 * rules, then a client confirm calls DeleteButton_Click, which checks both again before updating.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ext.Net;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.FAMS.ItemMaintenance
{
    public partial class MaintenanceDemandFormsList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, copying the logged-in user id and the current fiscal
            // year id into hidden fields on the page.
            if (!IsPostBack)
            {
                this.FormNumberTextField.Focus();
                // Session["UserId"] must be set before this page loads, since calling ToString on
                // a missing entry throws.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                this.CurrentFiscalYearIdHF.Value = DataExtractionClass.GetCurrentFiscalYearId();
            }
        }
       
        protected void AddNewButton_Click()
        {
            // Loads the add/modify page into the window with formType AddForm; nocache makes each
            // load fetch the page again.
            AddModifyWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceDemandFormAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}") });
            AddModifyWindow.SetTitle("मर्मत माग फारम भर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }
        protected void EditButton_Click()
        {
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();
            string selectedFyId = FiscalYearIdHF.Value.ToString();
            // An empty id means no row is selected, and the handler does nothing.
            if (String.IsNullOrEmpty(selectedDataId))
            { }
            else if (DataExtractionClass.IsStoreFiscalYearClosed(selectedFyId))
            {
                // When IsStoreFiscalYearClosed is true for the row's fiscal year, this warning is
                // shown and the editor is not opened.
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो मर्मत माग फारमलाई सम्पादन गर्न मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।", false, "");
            }
            else
            {
                // The selected id reaches the editor page as the selectedId load parameter, with
                // formType EditForm.
                AddModifyWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/FAMS/ItemMaintenance/MaintenanceDemandFormAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + selectedDataId + "'}, nocache: true}") });
                AddModifyWindow.SetTitle("मर्मत माग फारम सम्पादन गर्नुहोस");
                AddModifyWindow.Reload();
                AddModifyWindow.Show();
            }
        }
        protected void ListButton_Click()
        {
            // A blank or whitespace-only form number gets a warning, and the text field's ID is
            // passed to the message helper.
            if (FormNumberTextField.Text.Trim() == "")
                MessageBoxClass.ShowWarningMessage("कृपया मर्मत माग फारम नं. हाल्नुहोस् ।", false, FormNumberTextField.ID);
            else
            {
                // Matches one form number within the fiscal year chosen in the combo box and skips
                // soft-deleted rows.
                DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM MaintenanceDemandFormShortView  
                                                                        WHERE FormNumber = @FormNumber AND FiscalYearId=@FiscalYearId AND IsDeleted=0;";
                // Parameters are cleared first because ListAllButton_Click uses the same data
                // source with a different parameter set, and stale parameters would otherwise stay
                // on it.
                DemandFormsSqlDataSource.SelectParameters.Clear();
                DemandFormsSqlDataSource.SelectParameters.Add("FormNumber", FormNumberTextField.Text.Trim());
                DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                // Rebinding the store runs the data source again with the new command.
                DemandFormStore.DataBind();
            }
        }
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            // Uses the same view and filter without a form number, ordered by FormNumber.
            DemandFormsSqlDataSource.SelectCommand = @"SELECT * FROM MaintenanceDemandFormShortView  
                                                                        WHERE FiscalYearId=@FiscalYearId AND IsDeleted=0 ORDER BY FormNumber;";
            DemandFormsSqlDataSource.SelectParameters.Clear();
            DemandFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            DemandFormStore.DataBind();
        }
        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            string selectedFN = SelectedFormNumberHiddenField.Value.ToString();
            // The print page gets the form number, the fiscal year from the combo box rather than
            // from FiscalYearIdHF, and the format type MDF.
            PreviewWindow.Call("load", new object[] { new JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + selectedFN + "', FYID: '" + 
                FiscalYearsComboBox.SelectedItem.Value+"', FT: 'MDF'}, nocache: true}") }); //FYID: Fiscal Year Id, FT=Format Type
            PreviewWindow.SetTitle("मर्मत माग फारम");
            PreviewWindow.Reload();
            PreviewWindow.Show();
        }

        [DirectMethod]
        public void DeleteButton_Click()
        {
            string strSql;
            string result = string.Empty;
            string selectedId = SelectedDataIdHiddenField.Value.ToString();
            string selectedFyId = FiscalYearIdHF.Value.ToString();
            string formNumber = SelectedFormNumberHiddenField.Value.ToString();

            // Checks ConfirmBox's rules again because this direct method can be called by itself;
            // when any rule fails it returns without showing a message.
            if (String.IsNullOrEmpty(selectedId))
            { }
            else if (DataExtractionClass.IsStoreFiscalYearClosed(selectedFyId) || !DataExtractionClass.IsLastItem(selectedFyId, formNumber, "MaintenanceDemandForms"))
            { }
            else
            {
                // Soft delete: marks the form's MaintenanceRecords and then the form itself as
                // deleted, stamping the server time and the user, so no rows are removed.
                strSql = @"UPDATE MaintenanceRecords SET IsDeleted=1, DeletedDate=GETDATE(), DeletedByUserId=@DeletedByUserId
                        WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;
                    UPDATE MaintenanceDemandForms SET IsDeleted=1, DeletedDate=GETDATE(), DeletedByUserId=@DeletedByUserId
                        WHERE MaintenanceDemandFormId=@MaintenanceDemandFormId;";

                using (SqlCommand readerCmd = new SqlCommand(strSql))
                {
                    readerCmd.Parameters.AddWithValue("@DeletedByUserId", Session["UserId"].ToString());
                    readerCmd.Parameters.AddWithValue("@MaintenanceDemandFormId", selectedId);
                    try
                    {
                        // This ExecuteNonQuery returns a string; "1" counts as success, and any
                        // other string is shown as the error text.
                        result = DatabaseOperationClass.ExecuteNonQuery(readerCmd);
                        if (result == "1")
                        {
                            MessageBoxClass.ShowInformationMessage("मर्मत माग फारम हटाईएको छ ।", false, "");
                            // Rebinding reloads the grid after the delete.
                            DemandFormStore.DataBind();
                        }
                        else
                        {
                            MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                            return;
                        }
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        // SQL errors reach the error helper formatted as "number ~ message".
                        MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message),false, "");
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Shows a warning if the row's year is closed or the row is not the last form. Otherwise
        /// it opens a confirm box whose script calls DeleteButton_Click on yes, and whose second
        /// block clears SelectedDataIdHiddenField whatever button is pressed.
        /// </summary>
        [DirectMethod]
        public void ConfirmBox()
        {
            string formId = SelectedDataIdHiddenField.Value.ToString();
            string formNumber = SelectedFormNumberHiddenField.Value.ToString();
            string selectedFyId = FiscalYearIdHF.Value.ToString();
            // No selection: nothing happens.
            if (String.IsNullOrEmpty(formId))
            { }
            else if (DataExtractionClass.IsStoreFiscalYearClosed(selectedFyId))
            {
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो मर्मत माग फारमलाई हटाउन मिल्दैन । </b> <br/> यस आ.व. को स्टोरको आर्थिक हिसाब बन्द भईसकेको छ ।", false, "");
            }
            else if(!DataExtractionClass.IsLastItem(selectedFyId, formNumber, "MaintenanceDemandForms"))
            {
                // Only the form that IsLastItem reports as last in MaintenanceDemandForms for this
                // fiscal year may be deleted; any other form gets this warning.
                MessageBoxClass.ShowWarningMessage("<b>माफ गर्नुहोला यो मर्मत माग फारमलाई हटाउन मिल्दैन । </b> <br/> अन्तिमको मर्मत माग फारमलाई मात्र हटाउन सकिनेछ ।", false, "");
            }
            else
                Ext.Net.ExtNet.Msg.Confirm("IXVOTIA", "के तपाई यो मर्मत माग फारमलाई हटाउन चाहनुहुन्छ?", 
                    @"if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() } 
                                { #{SelectedDataIdHiddenField}.clear(); }").Show();
        }

        /// <summary>
        /// AddNew, Edit and ListRecords expose the parameterless click handlers as direct methods
        /// so client script can call them.
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }

        [DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }

        [DirectMethod]
        public void ListRecords()
        {
            ListButton_Click();
        }
    }
}
