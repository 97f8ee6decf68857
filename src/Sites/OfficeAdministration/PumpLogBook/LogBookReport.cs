/*
 * Lets a user choose a fiscal year, a from–to range in Nepali (BS) dates, pumping stations and a
 * power source, then shows a pump log report from PumpLogsView for those choices.
 * ShowReportButton_Click checks the inputs, converts the BS dates to AD and redirects back to this
 * same page with the choices in the query string. On that non-postback load, Page_Load reads the
 * query string, picks one of four WHERE clauses and an .rdlc path, and hands them to
 * SqlDataSource2 and ReportViewer1. The value "0" in STID or PSID means all stations or all
 * sources. The two checkbox handlers keep each combo box empty and disabled while its "all" box is
 * checked.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.OfficeAdministration.PumpLogBook
{
    public class LogBookReport : BasePageClass
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected SqlDataSource FiscalYearSqlDataSource;
        protected SqlDataSource PumpingStationsSqlDataSource;
        protected Ext.Net.Panel Panel1;
        /// <summary>
        /// Filled from Session["UserId"] on the first load of the page.
        /// </summary>
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox FiscalYearsComboBox;
        protected Ext.Net.Store FiscalYearsStore;
        protected Ext.Net.CompositeField DateCompositeField;
        protected Ext.Net.NumberField NepaliDateBSYearFrom;
        protected Ext.Net.Label NepaliDateSepLabel1;
        protected Ext.Net.NumberField NepaliDateBSMonthFrom;
        protected Ext.Net.Label NepaliDateSepLabel2;
        protected Ext.Net.NumberField NepaliDateBSDateFrom;
        protected Ext.Net.Label DateToLabel;
        protected Ext.Net.NumberField NepaliDateBSYearTo;
        protected Ext.Net.Label NepaliDateSepLabel3;
        protected Ext.Net.NumberField NepaliDateBSMonthTo;
        protected Ext.Net.Label NepaliDateSepLabel4;
        protected Ext.Net.NumberField NepaliDateBSDateTo;
        protected Ext.Net.CompositeField StationCF;
        protected Ext.Net.MultiCombo StationNameComboBox;
        protected Ext.Net.Store Store2;
        protected Ext.Net.Checkbox AllStationCheckBox;
        protected Ext.Net.CompositeField PowerSourceCF;
        protected Ext.Net.ComboBox PowerSourceComboBox;
        protected Ext.Net.Checkbox AllPowerSourceCheckbox;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator1;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected SqlDataSource SqlDataSource1;
        protected SqlDataSource SqlDataSource2;

        /// <summary>
        /// Does all its work only when IsPostBack is false, so the date defaults and the report
        /// setup both happen on the load that follows the redirect from ShowReportButton_Click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DateTime serverDate = DataExtractionClass.GetServerDate();
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Both the from and the to date fields start at today's BS date, taken from the
                // server clock.
                LoadCurrentNepaliDate(serverDate.Date);

                String ReportType = this.Context.Request.QueryString["ReportType"];
                String DateFrom = this.Context.Request.QueryString["DF"];
                String DateTo = this.Context.Request.QueryString["DT"];
                String FiscalYearId = this.Context.Request.QueryString["FYID"];
                String SelectedStationIds = this.Context.Request.QueryString["STID"];
                String PowerSourceId = this.Context.Request.QueryString["PSID"];

                // No ReportType means a plain visit with no report requested, so only the filter
                // form is shown.
                if (ReportType == null)
                {
                    this.ReportViewer1.Visible = false;
                    return;
                }

                else
                {
                    String Query,ReportPath;
                    // Worked out before the branch, but only the selected-station branches put it
                    // into the query.
                    String StationIdList = ToIdList(SelectedStationIds);

                    // The button handler sends exactly "0" when all stations are chosen. A real
                    // selection arrives as, say, "3, 8, 0", which is not equal to "0" and takes
                    // the else branch.
                    if (SelectedStationIds == "0")
                    {
                        if (PowerSourceId == "0")
                        {
                            // All stations and all sources, so the rows are filtered only by
                            // fiscal year and AD date range.
                            Query = @"SELECT * FROM PumpLogsView
                                                    WHERE FiscalYearId=@FiscalYearId AND 
                                                        DateAD BETWEEN @DateFrom AND @DateTo;";

                            ReportPath = "Sites/Reports/OfficeAdministration/PumpLogsAllStationAllSourceReport.rdlc";
                        }

                        else
                        {
                            Query = @"SELECT * FROM PumpLogsView
                                                    WHERE FiscalYearId=@FiscalYearId AND PowerSource=@PowerSource AND 
                                                        DateAD BETWEEN @DateFrom AND @DateTo;";

                            ReportPath = "Sites/Reports/OfficeAdministration/PumpLogsAllStationSelectedSourceReport.rdlc";
                        }
                    }

                    else
                    {
                        if (PowerSourceId == "0")
                        {
                            // The cleaned id list goes straight into the IN clause text, so "3, 8,
                            // 0" becomes IN (3, 8, 0). ToIdList never returns an empty string, so
                            // the IN list is never empty.
                            Query = string.Format(@"SELECT * FROM PumpLogsView
                                                    WHERE FiscalYearId=@FiscalYearId AND PumpingStationId IN ({0}) AND 
                                                        DateAD BETWEEN @DateFrom AND @DateTo;", StationIdList);

                            // Both selected-station cases use the same report layout. Only the
                            // all-station cases have their own layouts.
                            ReportPath = "Sites/Reports/OfficeAdministration/PumpLogsReport.rdlc";
                        }

                        else
                        {
                            Query = string.Format(@"SELECT * FROM PumpLogsView
                                                    WHERE FiscalYearId=@FiscalYearId AND PowerSource=@PowerSource AND PumpingStationId IN ({0}) AND 
                                                        DateAD BETWEEN @DateFrom AND @DateTo;", StationIdList);

                            ReportPath = "Sites/Reports/OfficeAdministration/PumpLogsReport.rdlc";
                        }
                    }

                    // All four parameters are added in every case. PowerSource is also added when
                    // the chosen query does not mention @PowerSource. The dates are the AD strings
                    // that the button handler put into the URL.
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", FiscalYearId);
                    SqlDataSource2.SelectParameters.Add("PowerSource", PowerSourceId);
                    SqlDataSource2.SelectParameters.Add("DateFrom", DateFrom);
                    SqlDataSource2.SelectParameters.Add("DateTo", DateTo);

                    SqlDataSource2.SelectCommand = Query;
                    ReportViewer1.LocalReport.ReportPath = ReportPath;
                    ReportViewer1.Visible = true;
                }
            }
        }

        /// <summary>
        /// Splits the comma list, trims each piece and keeps only the pieces int.TryParse accepts.
        /// Each kept piece is written back from its parsed integer, so " 3, x, 08" gives "3, 8". A
        /// null input, or one with nothing parsable, gives "0".
        /// </summary>
        private static String ToIdList(String ids)
        {
            List<String> idList = new List<String>();

            if (ids != null)
            {
                foreach (String id in ids.Split(','))
                {
                    int value;
                    if (int.TryParse(id.Trim(), out value))
                    {
                        idList.Add(value.ToString());
                    }
                }
            }

            return idList.Count == 0 ? "0" : String.Join(", ", idList);
        }

        /// <summary>
        /// Checks run in a fixed order: fiscal year, from date, to date, stations, then power
        /// source. The first failure shows a message that points at the offending field and stops
        /// the handler, so no redirect happens.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (this.FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            // Arguments go in month, day, year order. An empty result means the BS date could not
            // be converted.
            String FromDate = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthFrom.Text, this.NepaliDateBSDateFrom.Text, this.NepaliDateBSYearFrom.Text);

            if (FromDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            // The AD string is parsed back into a DateTime and must fall inside the selected
            // fiscal year. The to date gets the same check below.
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(FromDate), this.FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            String ToDate = FormProcessingClass.ConvertToEnglishDate(this.NepaliDateBSMonthTo.Text, this.NepaliDateBSDateTo.Text, this.NepaliDateBSYearTo.Text);

            if (ToDate == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(ToDate), this.FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            string StationIds;
            if (!this.AllStationCheckBox.Checked)
            {
                StationIds = "";
                // Builds a list such as "3, 8, " from the selected items. A string that is still
                // empty means nothing was picked.
                foreach (SelectedListItem Item in this.StationNameComboBox.SelectedItems)
                {
                    StationIds += Item.Value + ", ";
                }

                if (StationIds == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया स्टेशनको नाम छान्नुहोस् ।", false, "StationNameComboBox");
                    return;
                }

                // The trailing "0" closes the dangling ", " and makes a real selection differ from
                // the all-stations value "0". Page_Load tells the two apart by exactly that.
                StationIds += "0";
            }

            else
            {
                // Same sentinel value that Page_Load checks to choose the all-station queries.
                StationIds = "0";
            }

            string PowerSourceId;

            if (!this.AllPowerSourceCheckbox.Checked)
            {
                if (this.PowerSourceComboBox.Text == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया उर्जाको श्रोत छान्नुहोस् ।", false, "PowerSourceComboBox");
                    return;
                }

                PowerSourceId = this.PowerSourceComboBox.SelectedItem.Value;
            }

            else
            {
                // "0" here makes Page_Load choose a query without the PowerSource filter.
                PowerSourceId = "0";
            }

            // Sends everything back to this page as query-string values. ReportType=1 only needs
            // to be present, because Page_Load checks it just for null.
            Response.Redirect(string.Format("~/Sites/OfficeAdministration/PumpLogBook/LogBookReport.aspx?ReportType=1&FYID={0}&DF={1}&DT={2}&STID={3}&PSID={4}", this.FiscalYearsComboBox.SelectedItem.Value, FromDate, ToDate, StationIds, PowerSourceId));
        }

        /// <summary>
        /// Checking the box clears and disables the station picker. Unchecking it only re-enables
        /// the picker, so the earlier selection does not come back.
        /// </summary>
        protected void AllStationCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (this.AllStationCheckBox.Checked)
            {
                this.StationNameComboBox.Text = "";
                this.StationNameComboBox.Disabled = true;
            }

            else
            {
                this.StationNameComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Works the same way for the power source combo box.
        /// </summary>
        protected void AllPowerSourceCheckbox_Check(object sender, DirectEventArgs e)
        {
            if (this.AllPowerSourceCheckbox.Checked)
            {
                this.PowerSourceComboBox.Text = "";
                this.PowerSourceComboBox.Disabled = true;
            }

            else
            {
                this.PowerSourceComboBox.Disabled = false;
            }
        }

        /// <summary>
        /// Splits the converted date on '/' into at most three parts, read as year, month and day
        /// in that order.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] nepaliDate = new string[3];

            string today = FormProcessingClass.ConvertToNepaliDate(englishDate);           
            nepaliDate = today.Split(new char[] { '/' }, 3);

            this.NepaliDateBSYearFrom.Text = nepaliDate[0];
            this.NepaliDateBSMonthFrom.Text = nepaliDate[1];
            this.NepaliDateBSDateFrom.Text = nepaliDate[2];

            // The to fields get the same values, so the default range is a single day.
            this.NepaliDateBSYearTo.Text = nepaliDate[0];
            this.NepaliDateBSMonthTo.Text = nepaliDate[1];
            this.NepaliDateBSDateTo.Text = nepaliDate[2];
        }
    }
}
