/*
 * Lists pump logs for one station and fiscal year, and opens LogBookAddModify.aspx in a window for
 * adding or editing a log. The DirectMethods let client script call the same handlers.
 */
#region NameSpaces
using System;
using System.Web;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
#endregion

namespace IxtaBex.Sites.OfficeAdministration.PumpLogBook.LogBook
{
    public partial class LogBookList : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                StationNameComboBox.Focus();
            }
        }
        protected void AddNewButton_Click()
        {
            // formType 'AddForm' makes the loaded page hide its Save button; nocache requests a
            // fresh copy of the page each time.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("लग दर्ता गर्नुहोस्");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }
        protected void EditButton_Click()
        {
            // Holds the id of the selected grid row, which the edit page reads as selectedId.
            string selectedId = SelectedDataIdHiddenField.Value.ToString();
            // JavaScriptStringEncode escapes the id so it cannot break out of the quoted script
            // literal.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(selectedId) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("लग दर्ता सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }
        protected void ListButton_Click()
        {
            // Only the station is required here; the fiscal year value is passed on as selected.
            if (StationNameComboBox.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया स्टेशनको नाम छान्नुहोस् ।", false, "StationNameComboBox");
            }
            else
            {
                PumpingLogsDataSource.SelectCommand = @"SELECT * FROM PumpLogsView 
                                                                        WHERE FiscalYearId=@FiscalYearId AND PumpingStationId=@PumpingStationId 
                                                                    ORDER BY DateAD, StartFrom;";
                // Clearing first keeps repeated listings from adding the same parameter names
                // twice.
                PumpingLogsDataSource.SelectParameters.Clear();
                PumpingLogsDataSource.SelectParameters.Add("FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                PumpingLogsDataSource.SelectParameters.Add("PumpingStationId", StationNameComboBox.SelectedItem.Value);
                // DataBind runs the new query, and the rows come back ordered by date and then by
                // start time.
                PumpingLogsStore.DataBind();
            }
        }
        /// <summary>
        /// Direct method called from javascript to launch add log window
        /// </summary>
        [DirectMethod]
        public void AddNew()
        {
            AddNewButton_Click();
        }
        /// <summary>
        /// Direct method called from javascript to launch modify log window
        /// </summary>
        [DirectMethod]
        public void Edit()
        {
            EditButton_Click();
        }
        /// <summary>
        /// Direct method called from javascript for listing the records
        /// </summary>
        [DirectMethod]
        public void ListRecords()
        {
            ListButton_Click();
        }

    }
}
