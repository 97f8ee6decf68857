/*
 * Shows tap transfer reports, either for all transfers in a date range or for one customer code.
 * The page follows a redirect-to-self pattern. ShowReportButton_Click checks the form and
 * redirects with ReportType plus either DF/DT dates or CC. On the first request, Page_Load reads
 * those values and binds SqlDataSource2 and the matching RDLC to the report viewer. The Nepali
 * date fields are filled from a fiscal year's BS range through LoadFiscalYearDateRange, both at
 * first load and when a fiscal year is selected. The validation then converts these fields to
 * English dates before they are put in the URL.
 */
#region Directives

using IxtaBex.ApplicationLogic;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

#endregion


namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class TapTransferReport : BasePageClass
    { 
        #region PageLoadsAtFirst
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                // Fills the date fields with the range returned for an empty fiscal-year id before
                // any selection is made.
                LoadFiscalYearDateRange("");
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string query;
                string reportType = Context.Request.QueryString["ReportType"];

                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string dateFrom = Context.Request.QueryString["DF"];
                    string dateTo = Context.Request.QueryString["DT"];

                    // DF and DT are the English dates built by ShowReportButton_Click, passed to
                    // the query as parameters.
                    if (reportType == "1")
                    {
                        query = @"SELECT * FROM TapTransferLinkView 
                                                WHERE TapTransferDateAD BETWEEN @DateFrom AND @DateTo;";
                        SqlDataSource2.SelectCommand = query;
                        SqlDataSource2.SelectParameters.Add("DateFrom", dateFrom);
                        SqlDataSource2.SelectParameters.Add("DateTo", dateTo);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapTransferFullReport.rdlc";
                    }
                    else
                    {
                        // Any ReportType other than "1" is treated as the single-customer report.
                        string customerCode = Context.Request.QueryString["CC"];

                        query = @"SELECT * FROM TapTransferRecordView   
                                            WHERE CustomerCode=@CustomerCode;";

                        SqlDataSource2.SelectCommand = query;
                        SqlDataSource2.SelectParameters.Add("CustomerCode", customerCode);
                        ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapTransferReport.rdlc";
                    }

                    ReportViewer1.Visible = true;
                }
            }//End of IsPostBack
        } 

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // Selecting a fiscal year resets both date fields to that year's start and end.
            LoadFiscalYearDateRange(FiscalYearsComboBox.SelectedItem.Value);
        }

        protected void ReportTypeComboBox_Select(object sender, DirectEventArgs e)
        {
            // Only the inputs used by the chosen report type stay visible; the same "1" test
            // decides the branch in ShowReportButton_Click.
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                FiscalYearsComboBox.Hidden = false;
                DateCompositeField.Hidden = false;
                CustomerCodeTextField.Hidden = true;
            }
            else
            {

                FiscalYearsComboBox.Hidden = true;
                DateCompositeField.Hidden = true;
                CustomerCodeTextField.Hidden = false;
            }
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                // Checks run in this order: fiscal year chosen, from-date valid, from-date in that
                // year, to-date valid, to-date in that year. The first failure shows its message
                // and stops.
                if (FiscalYearsComboBox.SelectedItem.Text == "")
                {

                    MessageBoxClass.ShowFiscalYearEmptyMessage();
                    return;
                }

                // ConvertToEnglishDate takes month, day and year in that order and returns "" for
                // a date it cannot convert.
                string fromDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);
                if (fromDate == "")
                {

                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                    return;
                }

                // Convert.ToDateTime parses the converted string, so this check runs only after
                // the empty-string test above.
                if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(fromDate), FiscalYearsComboBox.SelectedItem.Value))
                {

                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthFrom");
                    return;
                }


                string toDate = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);
                if (toDate == "")
                {

                    MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                    return;

                }

                if (!DataExtractionClass.IsinValidDateRange(Convert.ToDateTime(toDate), FiscalYearsComboBox.SelectedItem.Value))
                {

                    MessageBoxClass.ShowInvalidFiscalDateMessage("NepaliDateBSMonthTo");
                    return;
                }

                // The converted English dates, not the Nepali field values, are what Page_Load
                // receives as DF and DT.
                Response.Redirect(String.Format("~/Sites/CustomersInfo/Reports/TapTransferReport.aspx?ReportType={0}&DF={1}&DT={2}", ReportTypeComboBox.SelectedItem.Value, fromDate, toDate));
            }
            else
            {
                // The customer code is trimmed both for the empty check and for the CC value in
                // the redirect.
                if (CustomerCodeTextField.Text.Trim() == "")
                {
                    MessageBoxClass.ShowCustomerCodeEmptyMessage();
                    return;
                }

                Response.Redirect(String.Format("~/Sites/CustomersInfo/Reports/TapTransferReport.aspx?ReportType={0}&CC={1}", ReportTypeComboBox.SelectedItem.Value, CustomerCodeTextField.Text.Trim()));
                
            }
           

            
        } 
        #endregion

        #region User Defined Functions
        /// <summary>
        /// Expects a two-element array of "year/month/day" BS strings, from and to. An empty
        /// element leaves that side's fields unchanged.
        /// </summary>
        protected void LoadFiscalYearDateRange(string fiscalYearId)
        {
            string[] nepaliDateFrom = new string[3] { "", "", "" };
            string[] nepaliDateTo = new string[3] { "", "", "" };
            string[] dateRange = new string[2];

            dateRange = DataExtractionClass.GetFiscalYearDateBSRange(fiscalYearId);
            if (dateRange[0] != "")
            {
                // Splitting with a limit of 3 puts the year in part 0, the month in part 1, and
                // the rest in part 2 as the day. A string with fewer than two slashes yields fewer
                // parts.
                nepaliDateFrom = dateRange[0].Split(new char[] { '/' }, 3);
                NepaliDateBSYearFrom.Text = nepaliDateFrom[0];
                NepaliDateBSMonthFrom.Text = nepaliDateFrom[1];
                NepaliDateBSDateFrom.Text = nepaliDateFrom[2];
            }

            if (dateRange[1] != "")
            {
                nepaliDateTo = dateRange[1].Split(new char[] { '/' }, 3);
                NepaliDateBSYearTo.Text = nepaliDateTo[0];
                NepaliDateBSMonthTo.Text = nepaliDateTo[1];
                NepaliDateBSDateTo.Text = nepaliDateTo[2];
            }
        } 
        #endregion
    }
}
