/*
 * Shows one of four ledger reports in a ReportViewer, chosen by the RT query value, reading rows
 * from a temporary table filtered by the current user's id. On the first load Page_Load picks the
 * SQL and the report file, binds the user id, sets the prepared-by, date, fiscal-year and name
 * parameters and refreshes the viewer. ReturnBackButton_Click reads RT again and sends the user
 * back to the page that matches the same choice.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using Ext.Net;
using Microsoft.Reporting.WebForms;

namespace IxtaBex.Sites.Accounts
{
    public partial class LedgerAccountsPreview : BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // These stay empty unless RT is IL, so the other three reports receive empty
                // FiscalYear and ReportName parameters.
                string reportName="", fiscalYear="";
                // Requires the session to hold UserId; a missing entry makes ToString throw. The
                // value is the key that every temp-table query below filters on.
                string userId = Session["UserId"].ToString();
                string reportType = Context.Request.QueryString["RT"];                
                // SLA and FSLA read the same table and differ only in report layout. A missing or
                // unknown RT falls through to the general account ledger.
                if (reportType == "SLA")
                {
                    SqlDataSource1.SelectCommand = "SELECT * FROM TempSuppliersReport WHERE UserSessionId=@UserSessionId;";
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/SupplierLedgerAccounts.rdlc";
                }
                else if (reportType == "FSLA")
                {
                    SqlDataSource1.SelectCommand = "SELECT * FROM TempSuppliersReport WHERE UserSessionId=@UserSessionId;";
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/FullSupplierLedgerAccounts.rdlc";
                }
                else if (reportType == "IL")
                {
                    fiscalYear = Context.Request.QueryString["FY"];
                    reportName = Context.Request.QueryString["RN"];
                    
                    SqlDataSource1.SelectCommand = "SELECT * FROM TempStockLedgerWithCumulative WHERE UserSessionId=@UserSessionId;";
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/FAMS/InventoryLedger.rdlc";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT * FROM TempAccountLedgers WHERE UserSessionId=@UserSessionId;";
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/LedgerAccounts.rdlc";
                }
                // Added once after the branch because every SelectCommand above uses the same
                // @UserSessionId placeholder.
                SqlDataSource1.SelectParameters.Add("UserSessionId", userId);

                string serverDateTimeString = DataExtractionClass.GetServerDateTimeBS();
                string userName = DataExtractionClass.GetUserName(userId);

                ReportParameter[] rp = new ReportParameter[4];
                rp[0] = new ReportParameter("ReportPreparedBy", userName);
                rp[1] = new ReportParameter("ReportDate", serverDateTimeString);
                rp[2] = new ReportParameter("FiscalYear", fiscalYear);
                rp[3] = new ReportParameter("ReportName", reportName);
                ReportViewer1.LocalReport.SetParameters(rp);
                ReportViewer1.LocalReport.Refresh();
            }            
        }

        /// <summary>
        /// Mirrors the RT branches of Page_Load so the user returns to the page matching the report
        /// shown; any other RT, including none, goes to the account ledger page.
        /// </summary>
        protected void ReturnBackButton_Click(object sender, DirectEventArgs e)
        {
            string reportType = Context.Request.QueryString["RT"];
            if (reportType == "SLA" || reportType == "FSLA")
            {
                Response.Redirect("~/Sites/Accounts/SupplierLedgerAccounts.aspx");
            }
            else if (reportType == "IL")
            {
                Response.Redirect("~/Sites/FAMS/InventoryItems/InventoryLedger.aspx");
            }
            else
            {
                Response.Redirect("~/Sites/Accounts/LedgerAccounts.aspx");
            }
        }
    }
}
