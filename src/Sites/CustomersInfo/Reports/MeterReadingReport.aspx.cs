/*
 * Lists meter reading entries between two Nepali (BS) dates in three ways: every reader, one
 * reader in full, or a random percentage sample of one reader's entries. ReportTypeComboBox_Select
 * and ShowAllCheckBox_Check enable, disable and hide controls to fit the chosen mode.
 * ShowReportButton_Click validates the dates and the sample percent, then redirects with
 * ReportType, MID, DF, DT and SP. On that request Page_Load uses these values to choose the query
 * and the RDLC file.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class MeterReadingReport : BasePageClass
    {
        //When Page is loaded
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Assumes Session["UserId"] exists, because ToString on a missing entry throws.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string SelectCommand;
                string MID, DF, DT, SP;

                string ReportType = Context.Request.QueryString["ReportType"];

                MID = Context.Request.QueryString["MID"];
                DF = Context.Request.QueryString["DF"];
                DT = Context.Request.QueryString["DT"];
                SP = Context.Request.QueryString["SP"];

                //Get the server date time
                DateTime ServerDate = DataExtractionClass.GetServerDate();
                // Runs on every non-postback request, so after the redirect the date fields show
                // today's date rather than the range used for the report.
                LoadCurrentNepaliDate(ServerDate.Date);

                // First visit: no report is bound and the viewer stays hidden.
                if (ReportType == null) //First load condition
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    //Load Data from the view
                    if (MID == "0")
                    {
                        // MID "0" comes only from the Show All path and ignores both ReportType
                        // and SP.
                        SelectCommand = @"SELECT * FROM MeterReadingEntryView 
                                                WHERE MeterReadingDateAD BETWEEN @DateFrom AND @DateTo
                                                ORDER BY MeterReadingDateAD;";
                        SqlDataSource2.SelectCommand = SelectCommand;
                        SqlDataSource2.SelectParameters.Clear();
                        SqlDataSource2.SelectParameters.Add("DateFrom", DF);
                        SqlDataSource2.SelectParameters.Add("DateTo", DT);

                        //Mention the RDLC report path
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingReport.rdlc";
                    }
                    else
                    {
                        // ReportType "1" lists all of one reader's entries, and any other value
                        // takes the sampling branch.
                        if (ReportType == "1")
                        {
                            SelectCommand = @"SELECT * FROM MeterReadingEntryView 
                                                WHERE MeterReaderId=@MeterReaderId AND MeterReadingDateAD BETWEEN @DateFrom AND @DateTo
                                            ORDER BY MeterReadingDateAD;";
                            SqlDataSource2.SelectCommand = SelectCommand;
                            SqlDataSource2.SelectParameters.Clear();
                            SqlDataSource2.SelectParameters.Add("MeterReaderId", MID);
                            SqlDataSource2.SelectParameters.Add("DateFrom", DF);
                            SqlDataSource2.SelectParameters.Add("DateTo", DT);

                            //Mention the RDLC report path
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingReport.rdlc";
                        }
                        else
                        {
                            // ORDER BY NEWID() shuffles rows before TOP (n) PERCENT, so each load
                            // returns a different random subset. SQL Server rounds the row count
                            // up, so 10 percent of 25 rows gives 3 rows.
                            SelectCommand = @"SELECT TOP (@SamplePercent) PERCENT * FROM MeterReadingEntryView 
                                                WHERE MeterReaderId=@MeterReaderId AND MeterReadingDateAD BETWEEN @DateFrom AND @DateTo
                                            ORDER BY NEWID();";
                            SqlDataSource2.SelectCommand = SelectCommand;
                            SqlDataSource2.SelectParameters.Clear();
                            // Typed as Double so that TOP PERCENT receives a number rather than
                            // text.
                            SqlDataSource2.SelectParameters.Add("SamplePercent", TypeCode.Double, SP);
                            SqlDataSource2.SelectParameters.Add("MeterReaderId", MID);
                            SqlDataSource2.SelectParameters.Add("DateFrom", DF);
                            SqlDataSource2.SelectParameters.Add("DateTo", DT);

                            //Mention the RDLC report path
                            ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingReport - SamplePercent.rdlc";
                        }
                    }

                    //Show or Hide Report Viewwer
                    ReportViewer1.Visible = true;
                }
            }
        }

        //When ComboBox is Selected
        protected void ReportTypeComboBox_Select(Object sender, DirectEventArgs e)
        {
            // Both branches enable the reader combo and uncheck Show All. Only the full-list mode
            // lets Show All be ticked, and only the sampling mode shows the percent field.
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                MeterReadersComboBox.Disabled = false;
                ShowAllCheckBox.Checked = false;
                ShowAllCheckBox.Disabled = false;
                SamplePercentField.Hidden = true;
            }
            else
            {
                MeterReadersComboBox.Disabled = false;
                ShowAllCheckBox.Checked = false;
                ShowAllCheckBox.Disabled = true;
                SamplePercentField.Hidden = false;
            }
        }

        //When Show Report Button is Clicked
        protected void ShowReportButton_Click(Object sender, DirectEventArgs e)
        {
            //Check for the correction of English date from NepaliDate
            string DF = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            //Validate the Nepali date which user has inputted
            if (DF == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            //Check for the correction of English date from NepaliDate
            string DT = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            //Validate the Nepali date which user has inputted
            if (DT == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            //Show Message & Return if SamplePercent is empty or too large
            if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                // The percent is validated only for report type "2", which is the value the
                // sampling mode sends.
                if (SamplePercentField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowWarningMessage("कृपया नमुना प्रतिशत हाल्नुहोस् ।", false, "SamplePercentField");
                    return;
                }
                else if (Convert.ToDouble(SamplePercentField.Text) > 100)
                {
                    MessageBoxClass.ShowWarningMessage("कृपया नमुना प्रतिशत १०० भन्दा कम हाल्नुहोस् ।", false, "SamplePercentField");
                    return;
                }
            }

            // Show All sends MID=0 and SP=0, so the reader selection and the percent are not used.
            if (ShowAllCheckBox.Checked == true)
            {
                Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/MeterReadingReport.aspx?ReportType={0}&MID={1}&DF={2}&DT={3}&SP=0",
                        ReportTypeComboBox.SelectedItem.Value, 0, DF, DT));
            }
            else
            {
                //Show Message & Return if MeterReader is empty
                if (MeterReadersComboBox.SelectedItem.Text == "")
                {
                    // Reached only when Show All is off, because a reader is then required.
                    MessageBoxClass.ShowMeterReaderEmptyMessage("MeterReadersComboBox");
                    return;
                }

                // SP carries the percent text even for report type "1", where Page_Load ignores
                // it.
                Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/MeterReadingReport.aspx?ReportType={0}&MID={1}&DF={2}&DT={3}&SP={4}",
                        ReportTypeComboBox.SelectedItem.Value, MeterReadersComboBox.SelectedItem.Value, DF, DT, SamplePercentField.Text.Trim()));
            }
        }

        /// <summary>
        /// Checking the box clears and locks the reader combo, and unchecking it unlocks the combo
        /// again.
        /// </summary>
        protected void ShowAllCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllCheckBox.Checked == true)
            {
                MeterReadersComboBox.Clear();
                MeterReadersComboBox.Disabled = true;
            }
            else
            {
                MeterReadersComboBox.Disabled = false;
            }
        }

        //To load the Current Nepali Date
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            string[] DateBS = new string[3];

            //Get Nepali Date
            string NepaliDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            //Split into year, month & Date
            DateBS = NepaliDate.Split(new char[] { '/' }, 3);

            // Assumes ConvertToNepaliDate returns year/month/day separated by '/' in that order.
            NepaliDateBSYearFrom.Text = DateBS[0];
            NepaliDateBSMonthFrom.Text = DateBS[1];
            NepaliDateBSDateFrom.Text = DateBS[2];

            // Both ends get the same day, so the default range covers only today.
            NepaliDateBSYearTo.Text = DateBS[0];
            NepaliDateBSMonthTo.Text = DateBS[1];
            NepaliDateBSDateTo.Text = DateBS[2];
        }
    }
}
