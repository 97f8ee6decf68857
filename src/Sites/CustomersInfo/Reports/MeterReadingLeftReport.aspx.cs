/*
 * Reports customers whose meter reading is missing for a chosen fiscal year and month, through the
 * stored procedure GetMeterReadingLeftCustomers. ShowReportButton_Click requires both combo boxes
 * to be filled and then redirects with the two selected ids in the query string. Page_Load reads
 * them back on that request, binds the procedure call to SqlDataSource2, and shows the RDLC
 * report.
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
    public partial class MeterReadingLeftReport : BasePageClass
    {
        //When Page is loaded
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string SelectCommand;
                string FYID, MSN;

                string ReportType = Context.Request.QueryString["ReportType"];

                // These values are null on the first visit but are used only once ReportType is
                // present.
                FYID = Context.Request.QueryString["FYID"];
                MSN = Context.Request.QueryString["MSN"];

                if (ReportType == null) //First load condition
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    //Load Data from the view
                    SelectCommand = @"EXECUTE GetMeterReadingLeftCustomers @FiscalYearId, @MonthSN;";
                    // The procedure receives the parameters by name, in the order fiscal year then
                    // month serial.
                    SqlDataSource2.SelectCommand = SelectCommand;
                    SqlDataSource2.SelectParameters.Clear();
                    // The ids arrive as query string text and are added as untyped string
                    // parameters.
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", FYID);
                    SqlDataSource2.SelectParameters.Add("MonthSN", MSN);

                    //Mention the RDLC report path
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/MeterReadingLeftReport.rdlc";

                    //Show or Hide Report Viewwer
                    ReportViewer1.Visible = true;
                }
            }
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
            else if (MonthsComboBox.SelectedItem.Text == "")
            {
                // The month is checked only after a fiscal year has been chosen.
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            // The ids come from the combo boxes' Value fields, not their display text.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/MeterReadingLeftReport.aspx?ReportType={0}&FYID={1}&MSN={2}",
                        1, FiscalYearsComboBox.SelectedItem.Value, MonthsComboBox.SelectedItem.Value));
        }
    }
}
