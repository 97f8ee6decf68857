/*
 * Lists outgoing letter records and opens windows to add, edit or preview one. The list actions
 * reset the select command and parameters of LettersSqlDataSource, then bind RecordStore, always
 * filtering by the fiscal year chosen in FiscalYearsComboBox. The add, edit and preview actions
 * tell a client-side window to load another page, passing request parameters in a raw JavaScript
 * config. Edit and preview both read the selected record id from SelectedDataIdHiddenField.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ext.Net;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.Utility;
using IxtaBex.ApplicationLogic.DatabaseLayer;

namespace IxtaBex.Sites.OfficeAdministration.OutgoingLetters
{
    public partial class LettersList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Focus is set only on the first request, so postbacks don't move the cursor back to
            // this field.
            if (!IsPostBack)
            {
                //--- Set The Initial Focus On RecordNumberTextField ---
                this.RecordNumberTextField.Focus();
            }
        }
        protected void AddNewButton_Click()
        {
            // nocache makes the window fetch the page fresh each time, and formType AddForm is
            // sent as a request parameter.
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/OfficeAdministration/OutgoingLetters/LetterAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("चिठ्ठी पत्र चलानी गर्नुहोस्");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
        protected void EditButton_Click()
        {
            // The id is JavaScript-string-encoded before it is spliced into the raw config, so a
            // quote or backslash in it can't end the string literal early.
            string selectedRecordId = this.SelectedDataIdHiddenField.Value.ToString();
            //--- Open Details In Edit Form ---
            this.AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/OfficeAdministration/OutgoingLetters/LetterAddModify.aspx', params: { formType: 'EditForm', selectedId: '"+ HttpUtility.JavaScriptStringEncode(selectedRecordId) +"'}, nocache: true}"));
            this.AddModifyWindow.SetTitle("चिठ्ठी पत्र चलानी सम्पादन गर्नुहोस");
            this.AddModifyWindow.Reload();
            this.AddModifyWindow.Show();
        }
        protected void ListButton_Click()
        {
            //--- Check If Record Number Is Entered ---
            if (this.RecordNumberTextField.Text.Trim() == "")
            {
                // A number that is empty after trimming, such as one made only of spaces, is
                // rejected and no query runs.
                MessageBoxClass.ShowWarningMessage("कृपया चलानी नं. हाल्नुहोस् ।", false, "RecordNumberTextField");
            }
            else
            {
                //--- Set The Value Of The LettersSqlDataSource.SelectCommand Property ---
                this.LettersSqlDataSource.SelectCommand = @"SELECT * FROM OutgoingLetterRecordsView 
                                                                        WHERE RecordNumber = @RecordNumber AND FiscalYearId=@FiscalYearId;";
                // Clearing first keeps parameters left from an earlier list action off this data
                // source, so the same names aren't added twice.
                this.LettersSqlDataSource.SelectParameters.Clear();
                this.LettersSqlDataSource.SelectParameters.Add("RecordNumber", this.RecordNumberTextField.Text.Trim());
                this.LettersSqlDataSource.SelectParameters.Add("FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value);
                // Binding the store is what runs the select with the parameters set above.
                this.RecordStore.DataBind();
            }
        }
        protected void ListAllButton_Click(object sender, DirectEventArgs e)
        {
            //--- Set The Value Of The LettersSqlDataSource.SelectCommand Property ---
            this.LettersSqlDataSource.SelectCommand = @"SELECT * FROM OutgoingLetterRecordsView 
                                                                        WHERE FiscalYearId=@FiscalYearId ORDER BY DateAD, RecordId;";
            // Unlike ListButton_Click, this returns every letter of the fiscal year, sorted by
            // DateAD and then by RecordId.
            this.LettersSqlDataSource.SelectParameters.Clear();
            this.LettersSqlDataSource.SelectParameters.Add("FiscalYearId", this.FiscalYearsComboBox.SelectedItem.Value);
            this.RecordStore.DataBind();
        }
        protected void ShowButton_Click(object sender, DirectEventArgs e)
        {
            // The preview gets the same encoded id as the edit form, together with the FT
            // parameter.
            string selectedRecordId = this.SelectedDataIdHiddenField.Value.ToString();
            //--- Open Details In Preview Window ---
            this.PreviewWindow.Call("load", new JRawValue("{ url: '/Sites/Core/DocsPreview.aspx', params: { ID: '"+ HttpUtility.JavaScriptStringEncode(selectedRecordId) +"', FT: 'OL'}, nocache: true}"));
            this.PreviewWindow.SetTitle("चिठ्ठी पत्र हेर्नुहोस्");
            this.PreviewWindow.Reload();
            this.PreviewWindow.Show();
        }
        /// <summary>
        /// These DirectMethods let client script call the add, edit and list handlers directly.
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
        public void ListRecords()
        {
            this.ListButton_Click();
        }
    }
}
