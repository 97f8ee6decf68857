/*
 * Shows meter replacement records whose AD change date falls in a range entered as Nepali dates.
 * Both the from and to fields start at today's Nepali date. The button converts both dates to AD,
 * stops on an invalid one, and redirects to this page with RT, DF and DT in the query string. On
 * that request Page_Load binds the data source to the range and shows the ReportViewer. Without
 * RT, only the form is shown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

using Microsoft.Reporting.WebForms;

using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class CustomerReportByMeterChanged : ApplicationLogic.BasePageClass
    {
        #region DIRECT AND PUBLIC METHODS

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //---Load server date nepcal---
                DateTime serverDate = DataExtractionClass.GetServerDate();

                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                LoadCurrentNepaliDate(serverDate.Date);

                //----Brecause the bottom code will be executing after clicking the Show Report Button---
                string reportType = Request.QueryString["RT"];
                string dateFrom = Request.QueryString["DF"];
                string dateTo = Request.QueryString["DT"];
                //---- Hide the ReportViewer control if the report is not requested---
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // BETWEEN includes both ends, so records dated exactly DateFrom or DateTo are
                    // included. A from date later than the to date returns no rows.
                    SqlDataSource2.SelectCommand = @"SELECT * FROM MeterChangeRecordsView  
                                                                    WHERE MeterChangeDateAD BETWEEN @DateFrom AND @DateTo;";
                    SqlDataSource2.SelectParameters.Clear();
                    SqlDataSource2.SelectParameters.Add("DateFrom", dateFrom);
                    SqlDataSource2.SelectParameters.Add("DateTo", dateTo);
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterChangedReport.rdlc";
                    ReportViewer1.Visible = true;
                }
            }
        }
                
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            // The from date is checked before the to date, so only the first invalid date is
            // reported and gets the focus.
            string dateFrom = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthFrom.Text, NepaliDateBSDateFrom.Text, NepaliDateBSYearFrom.Text);

            if (dateFrom == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateFrom");
                return;
            }

            string dateTo = FormProcessingClass.ConvertToEnglishDate(NepaliDateBSMonthTo.Text, NepaliDateBSDateTo.Text, NepaliDateBSYearTo.Text);

            if (dateTo == "")
            {
                MessageBoxClass.ShowInvalidNepaliDateMessage("NepaliDateBSDateTo");
                return;
            }
            
            // The converted AD date strings go into the query string unchanged and are later bound
            // directly as the DateFrom and DateTo parameters.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/CustomerReportByMeterChanged.aspx?RT=1&DF={0}&DT={1}", dateFrom, dateTo));
        }

        #endregion

        #region USER DEFINE METHODS

        /// <summary>
        /// The converted date is split into year, month and day at indexes 0, 1 and 2. The same
        /// values go into both the from and the to fields, so the default range covers only today.
        /// </summary>
        protected void LoadCurrentNepaliDate(DateTime englishDate)
        {
            String[] nepaliServerDate = new String[3];
            String serverDate = FormProcessingClass.ConvertToNepaliDate(englishDate);

            nepaliServerDate = serverDate.Split(new char[] { '/' }, 3);

            NepaliDateBSYearFrom.Text = nepaliServerDate[0];
            NepaliDateBSMonthFrom.Text = nepaliServerDate[1];
            NepaliDateBSDateFrom.Text = nepaliServerDate[2];

            NepaliDateBSYearTo.Text = nepaliServerDate[0];
            NepaliDateBSMonthTo.Text = nepaliServerDate[1];
            NepaliDateBSDateTo.Text = nepaliServerDate[2];
        }

        #endregion
    }
}
