/*
 * Lists estimate forms for a chosen fiscal year and opens child windows for adding, editing or
 * printing one. Toolbar buttons and client-side direct method calls reach the handlers below. List
 * handlers rewrite the shared SqlDataSource's parameters and select command, then rebind the grid
 * store. Window handlers load another page into an Ext.Net Window, passing its parameters as a raw
 * JavaScript object. Edit and print take the chosen record's id or form number from hidden fields,
 * not from the grid.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using Ext.Net;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.FAMS.EstimateForms
{
    public partial class EstimateFormsList : ApplicationLogic.BasePageClass
    {
        #region -- PAGE LOAD

        /// <summary>
        /// Focus moves to the form-number box on the first request only, so postbacks leave the
        /// user's focus where it was.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                FormNumberTextField.Focus();
            }
        }

        protected void AddNewButton_Click()
        {
            // JRawValue emits this text as a JavaScript object literal rather than a quoted
            // string; formType 'AddForm' with no selectedId opens the add/modify page empty.
            string str = "{ url: '/Sites/FAMS/EstimateForms/EstimateFormAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}";
            AddModifyWindow.Call("load", new Ext.Net.JRawValue(str));
            AddModifyWindow.SetTitle("इष्टिमेट फारम भर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            // JavaScriptStringEncode escapes quotes and backslashes, so the id stays inside the
            // single-quoted selectedId literal.
            string selectedDataId = SelectedDataIdHiddenField.Value.ToString();

            string str = "{ url: '/Sites/FAMS/EstimateForms/EstimateFormAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedDataId) + "'}, nocache: true}";
            AddModifyWindow.Call("load", new Ext.Net.JRawValue(str));
            AddModifyWindow.SetTitle("इष्टिमेट फारम सम्पादन गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ListButton_Click()
        {
            // Empty or whitespace-only input stops here with a warning that focuses the text box,
            // and no query runs.
            if (FormNumberTextField.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया इष्टिमेट फारम नं. हाल्नुहोस् ।", false, "FormNumberTextField");
            }
            else
            {
                // The data source is shared with ListAllButton_Click, so its parameters are
                // cleared first; adding FormNumber again without clearing would leave duplicate
                // names.
                EstimateFormsSqlDataSource.SelectParameters.Clear();
                EstimateFormsSqlDataSource.SelectParameters.Add("FormNumber", FormNumberTextField.Text.Trim());
                EstimateFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                EstimateFormsSqlDataSource.SelectCommand = @"SELECT * FROM EstimateFormView 
                                                                        WHERE FormNumber = @FormNumber AND FiscalYearId=@FiscalYearId;";
                // DataBind runs the select command just set and replaces the grid's rows.
                EstimateFormStore.DataBind();
            }
        }

        /// <summary>
        /// Same query without the form-number filter: every form of the selected fiscal year,
        /// ordered by FormNumber.
        /// </summary>
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            EstimateFormsSqlDataSource.SelectParameters.Clear();
            EstimateFormsSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            EstimateFormsSqlDataSource.SelectCommand = @"SELECT * FROM EstimateFormView 
                                                                        WHERE FiscalYearId=@FiscalYearId ORDER BY FormNumber;";
            EstimateFormStore.DataBind();
        }

        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {      
            string selectedId = SelectedFormNumberHiddenField.Value.ToString();

            // The form number and the selected fiscal year id are encoded in the same way as in
            // EditButton_Click before going into the print page's parameters.
            string str = "{ url: '/Sites/Reports/PrintWindow.aspx', params: { FN: '" + System.Web.HttpUtility.JavaScriptStringEncode(selectedId) + "', FYID: '" + System.Web.HttpUtility.JavaScriptStringEncode(FiscalYearsComboBox.SelectedItem.Value) + "', FT: 'EF'}, nocache: true}";
            PreviewWindow.Call("load", new Ext.Net.JRawValue(str));
            PreviewWindow.SetTitle("इष्टिमेट फारम");
            PreviewWindow.Reload();
            PreviewWindow.Show();

        }

        #endregion

        #region -- EXTDIRECT METHODS
        
        // ADD NEW RECORDS
        [Ext.Net.DirectMethod]
        public void AddNew()
        {
            // These direct methods let client script call the same handlers the buttons use.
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

        #endregion
    }
}
