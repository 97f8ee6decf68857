/*
 * Shows fine-clear records for one fiscal year and month in a local RDLC report. The button
 * handler checks both picks and redirects to this page with FYID and MSN in the query string. On
 * that GET, Page_Load binds SqlDataSource2 to FineClearRecordsView with those two values and shows
 * the viewer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.Billing.Reports
{
    public partial class FineClearReport : ApplicationLogic.BasePageClass
    {
        #region =======PAEG LOAD EVENT HANDLER=======
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a first GET with ReportType set builds the report; without it only the filter
            // form is visible.
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                String LocalSQLQuery, FiscalYearId, MonthSN;
                String ReportType = Context.Request.QueryString["ReportType"];
                FiscalYearId = Context.Request.QueryString["FYID"];
                MonthSN = Context.Request.QueryString["MSN"];

                if (ReportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    LocalSQLQuery = @"SELECT * FROM FineClearRecordsView 
                                            WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN;";
                    SqlDataSource2.SelectCommand = LocalSQLQuery;
                    // Cleared before adding so only FiscalYearId and MonthSN are bound to the
                    // query.
                    SqlDataSource2.SelectParameters.Clear();
                    SqlDataSource2.SelectParameters.Add("FiscalYearId", FiscalYearId);
                    SqlDataSource2.SelectParameters.Add("MonthSN", MonthSN);

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/FineClearReport.rdlc";
                    ReportViewer1.Visible = true;
                }
            }
        }
        #endregion

        #region =======BUTTON CLICK EVENTS=======
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // The fiscal year is checked before the month, and the first empty pick shows its
            // message and stops.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (MonthsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowMonthNameEmptyMessage();
                return;
            }

            String ReportType = "1";
            
            // The month combo's value goes unchanged as MSN and is matched against MonthSN.
            Response.Redirect(String.Format("~/Sites/Billing/Reports/FineClearReport.aspx?ReportType={0}&FYID={1}&MSN={2}",
                ReportType, FiscalYearsComboBox.SelectedItem.Value, MonthsComboBox.SelectedItem.Value));
        }
        #endregion
    }
}
