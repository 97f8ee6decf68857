/*
 * Builds a report of tap repairs not yet completed, either all of them or those within one meter
 * reader's serial range. Choosing a reader in MeterReadersComboBox_Select looks up that reader's
 * SNFrom and SNTo in MeterReadingRangeList and stores them in two hidden fields.
 * ShowReportButton_Click then sends them back to this page as SNF and SNT with ReportType 2, or
 * sends ReportType 1 when ShowAllCheckBox is checked. ShowAllCheckBox_Check clears and disables
 * the reader combo while "show all" is on. On the non-postback load, Page_Load picks the
 * TapRepairView query for the ReportType and shows ReportViewer1.
 */
using IxtaBex.ApplicationLogic;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System.Data;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public class TapRepairLeftReport : BasePageClass
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource MeterReadersSqlDataSource;
        protected Ext.Net.Panel Panel1;
        /// <summary>
        /// Holds the start of the selected reader's serial range; it is set by
        /// MeterReadersComboBox_Select and read by the button handler.
        /// </summary>
        protected Ext.Net.Hidden SNFromHiddenField;
        protected Ext.Net.Hidden SNToHiddenField;
        protected Ext.Net.CompositeField MeterReaderCF;
        protected Ext.Net.ComboBox MeterReadersComboBox;
        protected Ext.Net.Store MeterReadersStore;
        protected Ext.Net.Checkbox ShowAllCheckBox;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        #endregion

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                #region Report

                string reportType;
                string sNFrom;
                string sNTo;

                reportType = Context.Request.QueryString["ReportType"];


                // No ReportType means the page was opened without filters, so the viewer stays
                // hidden.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string query;
                    if (reportType == "1")
                    {
                        // string.Format with no arguments returns this text unchanged; type 1
                        // lists every incomplete repair.
                        query = string.Format(@"SELECT * FROM TapRepairView WHERE IsCompleted=0;");
                    }
                    else
                    {
                        // Any ReportType other than "1" takes this branch and reads the range from
                        // SNF and SNT.
                        sNFrom = Context.Request.QueryString["SNF"];
                        sNTo = Context.Request.QueryString["SNT"];

                        query =
                                      @"SELECT * FROM TapRepairView WHERE IsCompleted=0 AND MeterReadingSN BETWEEN @SNFrom AND @SNTo;";
                        // BETWEEN includes both ends, so rows whose MeterReadingSN equals SNFrom
                        // or SNTo are included.
                        SqlDataSource2.SelectParameters.Add("SNFrom", sNFrom);
                        SqlDataSource2.SelectParameters.Add("SNTo", sNTo);
                    }
                    
                    SqlDataSource2.SelectCommand = query;

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapRepairLeftReport.rdlc";

                    ReportViewer1.Visible = true;
                }
                #endregion
            }
        }
        #endregion

        #region Compoents Events

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // A reader is required only when "show all" is off.
            if (ShowAllCheckBox.Checked == false)
            {
                if (MeterReadersComboBox.Text == "")
                {
                    IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowMeterReaderEmptyMessage("MeterReadersComboBox");
                    return;
                }
            }

            if (ShowAllCheckBox.Checked)
            {
                Response.Redirect(string.Format(
                   @"~/Sites/CustomersInfo/Reports/TapRepairLeftReport.aspx?ReportType={0}",
                   1));
            }
            else
            {
                // The hidden fields must already be filled by MeterReadersComboBox_Select; their
                // values at click time go into the URL as they are.
                Response.Redirect(string.Format(
                    @"~/Sites/CustomersInfo/Reports/TapRepairLeftReport.aspx?ReportType={0}&SNF={1}&SNT={2}",
                    2, (SNFromHiddenField.Value).ToString(), (SNToHiddenField.Value).ToString()));
            }

            
        }

        /// <summary>
        /// Runs when a reader is selected; a blank selection leaves the hidden fields as they were.
        /// </summary>
        protected void MeterReadersComboBox_Select(object sender, DirectEventArgs e)
        {
            if (MeterReadersComboBox.SelectedItem.Text == "")
            {
                return;
            }

            string query =
                "SELECT * FROM MeterReadingRangeList WHERE MeterReaderUserId=@MeterReaderUserId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@MeterReaderUserId",
                    MeterReadersComboBox.SelectedItem.Value);

                // GetDataTable runs the command; the using block disposes the DataTable once the
                // two range values have been copied out.
                using (DataTable tblData = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (tblData.Rows.Count > 0)
                    {
                        // Only the first matching row is used if a reader has more than one range
                        // row.
                        SNFromHiddenField.Value = Convert.ToString(tblData.Rows[0]["SNFrom"]);
                        SNToHiddenField.Value = Convert.ToString(tblData.Rows[0]["SNTo"]);
                    }
                    else
                    {
                        // A reader with no range row gets 0 to 0, so the report then matches only
                        // rows with MeterReadingSN 0.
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
                // Clearing the combo before disabling it means the button handler sees no reader
                // chosen while "show all" is on.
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
