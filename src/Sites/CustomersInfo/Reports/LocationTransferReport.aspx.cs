/*
 * Shows location transfers whose English date falls inside a range the user enters as Nepali (BS)
 * dates. Page_Load prefills the from and to date fields with a fiscal year range on each first
 * load. Selecting a fiscal year refills them with that year's range. ShowReportButton_Click
 * converts both dates to English with FormProcessingClass, checks each against the selected fiscal
 * year, and redirects with DF and DT in the query string. On that request Page_Load binds those
 * strings to SqlDataSource2 and shows the RDLC report, so the query string is the only state
 * carried between the two steps.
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
    public partial class LocationTransferReport : BasePageClass
    {
        //When Page is loaded
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Passes an empty fiscal year id, so the fields start with whatever range
                // DataExtractionClass returns when no year is chosen.
                LoadFiscalYearDateRange("");

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string SelectCommand;
                string DF, DT;

                string ReportType = Context.Request.QueryString["ReportType"];

                if (ReportType == null) //First load condition
                {
                    // With no ReportType in the query string, only the input form is shown.
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // DF and DT are the English dates built in ShowReportButton_Click and are
                    // passed through as strings.
                    DF = Context.Request.QueryString["DF"];
                    DT = Context.Request.QueryString["DT"];

                    //Load Data from the view
                    SelectCommand = @"SELECT * FROM TapLocationTransferView  
                                                WHERE LocationTransferDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource2.SelectCommand = SelectCommand;
                    SqlDataSource2.SelectParameters.Clear();
                    SqlDataSource2.SelectParameters.Add("DateFrom", DF);
                    SqlDataSource2.SelectParameters.Add("DateTo", DT);

                    //Mention the RDLC report path
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/LocationTransferFullReport.rdlc";

                    //Show or Hide Report Viewwer
                    ReportViewer1.Visible = true;
                }
            }
        }

        //When Fiscal Year is Changed
        protected void FiscalYearComboBox_Select(Object sender, DirectEventArgs e)
        {
            // Overwrites all six date fields whenever the selected fiscal year changes.
            LoadFiscalYearDateRange(FiscalYearsComboBox.SelectedItem.Value);
        }

        //When Show Report Button is Clicked
        protected void ShowReportButton_Click(Object sender, DirectEventArgs e)
        {
            //Show Message & Return if FiscalYear is empty
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            // The arguments go in month, day, year order, although the fields appear as
            // year/month/day. An empty result means the Nepali date could not be converted.
            string DF = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            //Validate the Nepali date which user has inputted
            if (DF == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            //Check if the Nepali Date is valid in the selected Fiscal Year
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DF), FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                return;
            }

            // The to date goes through the same conversion and fiscal year check as the from date.
            string DT = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
            //Validate the Nepali date which user has inputted
            if (DT == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }

            //Check if the Nepali Date is valid in the selected Fiscal Year
            if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(DT), FiscalYearsComboBox.SelectedItem.Value))
            {
                MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                return;
            }

            // The order of the two dates is not checked, and a from date later than the to date
            // makes the BETWEEN query return no rows.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/LocationTransferReport.aspx?ReportType={0}&DF={1}&DT={2}",
                    1, DF, DT));
        }

        //To load the fiscal year date range
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] DateBS = new string[3];
            string[] DateSplit = new string[3];

            string[] FsDateBS = new string[2];
            // Expects a two-element array holding the start and end BS dates as year/month/day
            // text.
            FsDateBS = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);

            // An empty start date leaves the from fields as they were.
            if (FsDateBS[0] != "")
            {
                // With a count of 3, "yyyy/mm/dd" splits into three parts, and any further '/'
                // stays in the day part. Text with fewer than three parts would make the index
                // access throw.
                DateSplit = FsDateBS[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = DateSplit[0];
                NepaliDateBSMonthFrom.Text = DateSplit[1];
                NepaliDateBSDateFrom.Text = DateSplit[2];
            }

            // The end date is handled the same way and fills the to fields.
            if (FsDateBS[1] != "")
            {
                DateSplit = FsDateBS[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = DateSplit[0];
                NepaliDateBSMonthTo.Text = DateSplit[1];
                NepaliDateBSDateTo.Text = DateSplit[2];
            }
        }
    }
}
