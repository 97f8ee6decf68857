/*
 * Shows a customer report filtered by tap status, either for all customers or for a meter-reading
 * serial range. The page takes its filter from the query string. Page_Load runs on the first
 * request and either hides the report viewer or sets the SQL and RDLC path for it. The Ext.Net
 * events check the selected tap statuses, fill the serial-range hidden fields from the chosen
 * meter reader, and redirect back to this page. The redirect carries ReportType, TSID and, for the
 * range report, SNF and SNT.
 */
#region Directives                                             
using IxtaBex.ApplicationLogic;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;
using System.Collections.Generic;
#endregion


namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class TapStatusReport : BasePageClass
    {
        #region PageLoadsAtFirst
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Expects the session to hold UserId; the value is kept in a hidden field for the
                // page's controls.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string query;
                string reportType = Context.Request.QueryString["ReportType"];
                string tapStatusId = Context.Request.QueryString["TSID"];

                // Only entries that parse as integers are kept, so "3, x, 5, 0" becomes "3, 5, 0";
                // if none parse, "0" is used so the IN list is never empty.
                List<string> tapStatusIds = new List<string>();
                foreach (string id in (tapStatusId ?? "").Split(','))
                {
                    int parsedId;
                    if (int.TryParse(id.Trim(), out parsedId))
                        tapStatusIds.Add(parsedId.ToString());
                }
                tapStatusId = tapStatusIds.Count > 0 ? string.Join(", ", tapStatusIds) : "0";


                // A missing ReportType means the page was opened directly rather than through the
                // redirect, so there is nothing to show yet.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else if (reportType == "1")
                {
                    query = string.Format("SELECT * FROM CustomerInfoView WHERE TapStatusId IN ({0}) ORDER BY CustomerCode;", tapStatusId);
                    SqlDataSource2.SelectCommand = query;
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapStatusReport.rdlc";

                    ReportViewer1.Visible = true;
                }
                else
                {
                    // SNF and SNT are passed as SQL parameters; if no range was found for the
                    // meter reader, both are "0" and the BETWEEN matches only serial 0.
                    string fromSerialNo = Context.Request.QueryString["SNF"];
                    string toSerialNo = Context.Request.QueryString["SNT"];
                    query = string.Format("SELECT * FROM CustomerInfoView WHERE TapStatusId IN ({0}) AND MeterReadingSN BETWEEN @SNFrom AND @SNTo;", tapStatusId);
                    SqlDataSource2.SelectCommand = query;
                    SqlDataSource2.SelectParameters.Add("SNFrom", fromSerialNo);
                    SqlDataSource2.SelectParameters.Add("SNTo", toSerialNo);
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapStatusReport.rdlc";

                    ReportViewer1.Visible = true;

                }

            }
           
        } 
        #endregion

        #region Ext.Net Events
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Builds a list such as "3, 5, " from the selected items, which Page_Load later splits
            // on commas.
            string selectedTapStatus = "";
            foreach (SelectedListItem item in TapStatusComboBox.SelectedItems)
            {
                selectedTapStatus += item.Value + ", ";
            }

            if (selectedTapStatus == "")
            {
                MessageBoxClass.ShowTapStatusEmptyMessage();
                return;
            }

            // Appending "0" closes the trailing comma, giving "3, 5, 0".
            selectedTapStatus += "0";//For Last Comma

            // ReportType 1 ignores serial numbers; any other value uses the hidden-field range
            // filled by MeterReadersComboBox_Select.
            if (ShowAllCheckBox.Checked)
            {
                Response.Redirect(String.Format("~/Sites/CustomersInfo/Reports/TapStatusReport.aspx?ReportType={0}&TSID={1}", 1, selectedTapStatus));
            }
            else
            {
                Response.Redirect(String.Format("~/Sites/CustomersInfo/Reports/TapStatusReport.aspx?ReportType={0}&SNF={1}&SNT={2}&TSID={3}", 2, SNFromHiddenField.Value.ToString(), SNToHiddenField.Value.ToString(),selectedTapStatus));
            }
        }

        protected void MeterReadersComboBox_Select(object sender, DirectEventArgs e)
        {
            // A cleared selection leaves the hidden fields as they were.
            if (MeterReadersComboBox.SelectedItem.Text == "")
                return;

            string query = "SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";
            using (SqlCommand myCommand = new SqlCommand(query))
            {

                myCommand.Parameters.AddWithValue("@MeterReaderUserId",MeterReadersComboBox.SelectedItem.Value);

                using (DataTable dataTable = DatabaseOperationClass.GetDataTable(myCommand))
                {   
                    // Only the first matching range row is used if a reader has several.
                    if (dataTable.Rows.Count > 0)
                    {
                        SNFromHiddenField.Value = Convert.ToString(dataTable.Rows[0]["SNFrom"]);
                        SNToHiddenField.Value = Convert.ToString(dataTable.Rows[0]["SNTo"]);
                    }
                    else
                    {
                        // "0" for both bounds is what ShowReportButton_Click then sends as SNF and
                        // SNT.
                        SNFromHiddenField.Value = "0";
                        SNToHiddenField.Value = "0";
                    }
                }
              
            }
        }

        protected void ShowAllCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllCheckBox.Checked)
            {
                // Clearing the combo box keeps a reader selection from staying visible while the
                // show-all report is chosen.
                MeterReadersComboBox.Clear();
                MeterReadersComboBox.Disabled = true;
            }
            else
            {
                MeterReadersComboBox.Disabled = false;
            }
        } 
        #endregion

     
    }
}
