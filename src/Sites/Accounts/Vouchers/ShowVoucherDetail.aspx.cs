using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IxtaBex.ApplicationLogic;
using System.IO;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Accounts.Vouchers {
    public partial class ShowVoucherDetail : BasePageClass {
        /// <summary>
        /// The layout is chosen by the voucher type text. Any other or missing value gets the
        /// journal voucher layout. The data is every line of that voucher number in the fiscal
        /// year, in detail order.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e) {
            //S002: Adds condition of page IsPostBack...
            if (!IsPostBack) {
                //S003: Receives JVID value as querystring...
                string str_VoucherNumber = Request["voucherNumber"];
                string str_VoucherType = Request["voucherType"];
                string str_FiscalYearId = Request["fiscalYearId"];
                string str_JVID = Request["JVID"];

                //S004: Assigns report path depending upon VocuherType ...
                if (str_VoucherType == "आम्दानी") {
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/ReceiptVoucher.rdlc";
                } else if (str_VoucherType == "खर्च") {
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/PaymentVoucher.rdlc";
                } else {
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Accounts/JournalVoucher.rdlc";
                }


                //S005: Harvests data for reportviewer...
                SqlDataSource1.SelectCommand = @"SELECT * FROM JournalVoucherView WHERE FiscalYearId=@FiscalYearId AND 
                                                    VoucherNumber=@VoucherNumber ORDER BY JournalVoucherDetailId;";
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add("FiscalYearId", str_FiscalYearId);
                SqlDataSource1.SelectParameters.Add("VoucherNumber", str_VoucherNumber);

                //S006: Refreshes report...
                ReportViewer1.LocalReport.Refresh();

                //S007: Displays or hides toolbar depending upon browser...
                //If In IE toolbar will be shown else not...
                if (IsBrowserIE()) {
                    ReportViewer1.ShowToolBar = true;
                } else {
                    ReportViewer1.ShowToolBar = false;
                }                   
            }
        }

        /// <summary>
        /// Every file in the temp folder is removed, not only this voucher's, so the copy below
        /// does not meet an existing file.
        /// </summary>
        protected void ShowDocsButton_Click(object sender, Ext.Net.DirectEventArgs e) {
            //S001: Calls DeleteOldFiles method...
            this.DeleteOldFiles();

            //S002: Gets the passed querystring values...
            string str_JVID = Request["JVID"];

            // A JVID containing any character that is invalid in a file name, such as a path
            // separator, is refused with the not-found message. A missing JVID passes this check.
            if (str_JVID != null && str_JVID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }

            // Documents are kept in a folder named after the current database.
            string dbName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");

            //S006: Extracts image from a folder...
            string path = string.Format(@"D:\Database Backup\Voucher Docs\{0}", dbName);

            //S007: Try extracting the file...
            try {
                CopyToTempFiles(path + String.Format(@"\JVID-{0}.jpg", str_JVID), String.Format(@"JVID-{0}.jpg", str_JVID));
            }
            catch (FileNotFoundException) {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }
            catch (DirectoryNotFoundException) {
                MessageBoxClass.ShowWarningMessage("तपाईले छान्नुभएको कागजात फेला परेन ।", false, "");
                return;
            }

            //S008: Hides the reportviewer...
            DocsImage.Hidden = false;
            ReportViewer1.Visible = false;

            //S009: Changes the imageurl on each load so that it registers the changes...
            DocsImage.ImageUrl = String.Format(@"~/Resources/TempFiles/JVID-{0}.jpg?T=0002", str_JVID);
        }

        protected bool IsBrowserIE() {
            //Gets browser details...
            System.Web.HttpBrowserCapabilities browser = Request.Browser;

            //Get browser name...
            string str_BrowserName = browser.Browser;

            if (str_BrowserName.Equals("IE")) {
                return true;
            } else {
                return false;
            }
        }
    }
}
