/*
 * Shows a fiscal year's budget transfer records in a local report viewer. ShowReportButton_Click
 * does not build the report itself: it redirects back to this page and puts the chosen fiscal
 * year's value and text in the query string as FYID and FYN. That new request is not a postback,
 * so Page_Load filters the data source by FYID and sets three report parameters: who prepared the
 * report, the server date, and the fiscal year name. When FYID is absent, the viewer is hidden.
 */
using System;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts
{
    public partial class BudgetTransferReport : IxtaBex.ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The session indexer returns null for a missing key, so a request without UserId
                // in session fails here on ToString.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Check if the query string is empty
                if (Context.Request.QueryString["FYID"] == null)
                {
                    ReportViewer1.Visible = false;
                } // End of if
                else
                {
                    string strFiscalYearId = Context.Request.QueryString["FYID"];
                    string strFiscalYearName = Context.Request.QueryString["FYN"];
                    ReportViewer1.Visible = true;

                    // Get data from database and display it in report
                    SqlDataSource1.SelectParameters.Clear();
                    // FYID is passed as a string parameter, and the data source converts it to the
                    // column type when the select runs.
                    SqlDataSource1.SelectParameters.Add("FiscalYearId", strFiscalYearId);
                    SqlDataSource1.SelectCommand =
                        @"SELECT * FROM BudgetTransferRecordsView WHERE 
                                                                    FiscalYearId=@FiscalYearId;";

                    string entryByUser, dateToday;
                    dateToday = DataExtractionClass.GetServerDateTimeBS();
                    // The preparer's name is looked up from the user id that was stored in the
                    // hidden field just above.
                    entryByUser = DataExtractionClass.GetUserName(
                        LoggedUserIdHiddenField.Value.ToString());

                    // These three names have to match the parameters declared in the report
                    // definition, or SetParameters rejects them.
                    ReportParameter[] parameter = new ReportParameter[3];
                    parameter[0] = new ReportParameter("ReportPreparedBy", entryByUser);
                    parameter[1] = new ReportParameter("ReportDate", dateToday);
                    parameter[2] = new ReportParameter("FiscalYearName", strFiscalYearName);

                    ReportViewer1.LocalReport.SetParameters(parameter);
                    // Refresh the report
                    ReportViewer1.LocalReport.Refresh();
                } // End of else
            } // End of if
        } // End of Page_Load()

        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // An empty selected text means no fiscal year was picked, so a warning is shown and no
            // redirect happens.
            if (FiscalYearComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage(
                    "कृपया आर्थिक वर्ष छान्नुहोस् !");
                return;
            } // End of if

            Response.Redirect(string.Format(@"~/Sites/Accounts/BudgetTransferReport.aspx?FYID={0}&FYN={1}",
                FiscalYearComboBox.SelectedItem.Value, FiscalYearComboBox.SelectedItem.Text));
        } // End of ShowReportButton_Click
    } // End of BudgetTransferReport Class
} // End of Namespace
