/*
 * Lists incoming-letter records and opens the add, edit and preview pages in Ext.NET windows. Each
 * search button rebuilds the SqlDataSource's parameters and SELECT, then rebinds RecordStore. The
 * filter is either a record number within the chosen fiscal year or the fiscal year alone. Add and
 * edit load LetterAddModify.aspx with a formType parameter, and edit also passes the id held in
 * SelectedDataIdHiddenField. The DirectMethods let client script trigger add, edit and list
 * through the same handlers.
 */
using System;
using System.Web.UI;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.OfficeAdministration.IncomingLetters
{
    public partial class LettersList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RecordNumberTextField.Focus();
            }
        }

        protected void AddNewButton_Click()
        {
            // LetterAddModify opens in add mode for any formType other than "EditForm"; nocache
            // keeps a cached copy of the page from being reused.
            AddModifyWindow.Call("load", new
            {
                url = "/Sites/OfficeAdministration/IncomingLetters/LetterAddModify.aspx",
                @params = new { formType = "AddForm"},
                nocache = true
            });
            AddModifyWindow.SetTitle("चिठ्ठी पत्र दर्ता गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click()
        {
            // LetterAddModify converts this value with Convert.ToInt32, so a row must be selected
            // and its id must be numeric.
            string editId = SelectedDataIdHiddenField.Value.ToString();

            AddModifyWindow.Call("load", new
            {
                url = "/Sites/OfficeAdministration/IncomingLetters/LetterAddModify.aspx",
                @params = new { formType = "EditForm", selectedId = editId },
                nocache = true
            });
            AddModifyWindow.SetTitle("चिठ्ठी पत्र दर्ता सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void ListButton_Click()
        {
            if (RecordNumberTextField.Text.Trim()=="")
            {
                MessageBoxClass.ShowWarningMessage("कृपया दर्ता नं. हाल्नुहोस् ।", false, "RecordNumberTextField");
                return;
            }

            // Clearing first keeps repeated searches from adding a second RecordNumber or
            // FiscalYearId parameter to the data source.
            LettersSqlDataSource.SelectParameters.Clear();
            LettersSqlDataSource.SelectParameters.Add("RecordNumber", RecordNumberTextField.Text.Trim());
            LettersSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            LettersSqlDataSource.SelectCommand = @"SELECT * FROM IncomingLettersRecordsView 
                                                                        WHERE RecordNumber = @RecordNumber AND FiscalYearId=@FiscalYearId;";
            RecordStore.DataBind();
        }

        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            LettersSqlDataSource.SelectParameters.Clear();
            LettersSqlDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
            // Ties on DateAD are broken by RecordId, so letters from the same day always list in
            // the same order.
            LettersSqlDataSource.SelectCommand = @"SELECT * FROM IncomingLettersRecordsView 
                                                                        WHERE FiscalYearId=@FiscalYearId ORDER BY DateAD, RecordId;";
            RecordStore.DataBind();
        }

        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            string RecId = SelectedDataIdHiddenField.Value.ToString();

            // FT "IL" matches the IL- prefix that LetterAddModify gives attachment file names.
            this.PreviewWindow.Call("load", new
            {
                url = "/Sites/Core/DocsPreview.aspx",
                @params = new { ID = RecId, FT = "IL" },
                nocache = true
            });
            this.PreviewWindow.SetTitle("चिठ्ठी पत्र हेर्नुहोस्");
            this.PreviewWindow.Reload();
            this.PreviewWindow.Show();
        }

        /// <summary>
        /// These DirectMethods expose the handlers to client script; each simply calls the matching
        /// button handler.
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
