/*
 * Renders a voucher or cheque print preview in a report viewer, choosing the mode from the query
 * string. Page_Load takes cheque mode when CP is present, loading rows for the session's user and
 * a bank-specific layout; otherwise it picks a voucher layout by VType and loads the voucher's
 * rows. CheckDisplayButton_Click redirects back here with CP=1 and the chosen bank as CID, so the
 * next load takes the cheque branch.
 */
using System;
using System.Web;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts.Vouchers
{
    public partial class VoucherPrintPreview : ApplicationLogic.BasePageClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string ChequePrnt = Context.Request.QueryString["CP"];
            string JVId = Context.Request.QueryString["JVId"];
            // A URL carrying "&amp;VType=" is parsed with the key "amp;VType", so that key is
            // tried first and plain VType is the fallback below.
            string VType = Context.Request.QueryString["amp;VType"];
            string UserSessionId = Convert.ToString(Session["UserId"]);
            string CompanyId = Context.Request.QueryString["CID"];

            if(String.IsNullOrEmpty(VType))
            {
                VType = Context.Request.QueryString["VType"];
            }

            // Cheque mode wins over voucher mode; any CP value, even empty, selects it.
            if (ChequePrnt != null)
            {
                ReportViewer1.Visible = true;
                SqlDataSource1.SelectParameters.Clear();
                // Rows are filtered by the session user id, not by the UID value the redirect puts
                // in the URL.
                SqlDataSource1.SelectParameters.Add("UserSessionId", UserSessionId);
                SqlDataSource1.SelectCommand = "SELECT * FROM TempChequePrint WHERE UserSessionId=@UserSessionId;";

                string ChequeLayoutPath;
                // CID holds the bank chosen in the combo box, so each bank can have its own cheque
                // layout.
                ChequeLayoutPath = DataExtractionClass.GetChequeReportPath(CompanyId);
                ReportViewer1.LocalReport.ReportPath = ChequeLayoutPath;
            }
            else
            {
                if (JVId == null)
                {
                    ReportViewer1.Visible = false;
                    // Returning here also skips the toolbar setting below.
                    return;
                }
                
                // Check the voucher type here and select the appropirate report file.
                if (VType == "General")
                {
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JournalVoucher.rdlc";
                }
                else if (VType == "Payment")
                {
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/PaymentVoucher.rdlc";
                }
                else
                {
                    // Any other VType, including a missing one, falls through to the receipt
                    // layout.
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/ReceiptVoucher.rdlc";
                }

                ReportViewer1.Visible = true;
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add("JournalVoucherId", JVId);
                SqlDataSource1.SelectCommand = "SELECT * FROM JournalVoucherView WHERE JournalVoucherId=@JournalVoucherId ORDER BY JournalVoucherDetailId;";
                SqlDataSource2.SelectCommand = String.Format("SELECT * FROM OrganizationInfo;");
            }

            if (IsBrowserIE())
            {
                ReportViewer1.ShowToolBar = true; // Show when IE
            }
            else
            {
                ReportViewer1.ShowToolBar = false; // Don't show when others.
            }
        }

        protected void CheckDisplayButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            if (BankNameComboBox.Text == "")
            {
                // Without a bank name the redirect would carry no usable CID, so it is stopped
                // here.
                MessageBoxClass.ShowWarningMessage("कृपया बैंकको नाम छान्नुहोस् ।", false, "");
                return;
            }

            string UserSessionId = Session["UserId"].ToString();
            Response.Redirect(String.Format("~/Sites/Accounts/Vouchers/VoucherPrintPreview.aspx?CP=1&UID={0}&CID={1}", UserSessionId, this.BankNameComboBox.SelectedItem.Value));
        }

        protected bool IsBrowserIE()
        {
            HttpBrowserCapabilities bc = Request.Browser;
            string BrowserName = bc.Browser;
            // This is an exact, case-sensitive match, so any other browser name returns false and
            // hides the toolbar.
            if (BrowserName.Equals("IE"))
                return true;
            else
                return false;
        }
    }
}
