/*
 * Lists customers whose DiscountUnit falls in a typed range, in two steps. The click handler
 * validates the bounds and redirects to this page with ReportType, UF and UT in the query string.
 * The first load of that URL binds SqlDataSource2 to a parameterised CustomerInfoView query and
 * sets the discount report layout.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class UnitDiscountReport : BasePageClass
    {
        #region "Page Events"

        /// <summary>
        /// Without ReportType the page is the bare form and the viewer is hidden; any value enables
        /// the report, since only its presence is checked.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                String qSQL, qUnitFrom, qUnitTo;
                qSQL = "";

                String ReportType = Context.Request.QueryString["ReportType"];
                qUnitFrom = Context.Request.QueryString["UF"];
                qUnitTo = Context.Request.QueryString["UT"];

                if (ReportType == null)
                {
                    ReportViewer1.Visible = false;
                    return;
                }
                else
                {
                    // BETWEEN is inclusive: UF=5 and UT=20 keep customers with DiscountUnit 5, 20
                    // and everything in between.
                    qSQL = @"SELECT * FROM CustomerInfoView
                                            WHERE DiscountUnit BETWEEN @UnitFrom AND @UnitTo;";

                    SqlDataSource2.SelectCommand = qSQL;
                    SqlDataSource2.SelectParameters.Add("UnitFrom", qUnitFrom);
                    SqlDataSource2.SelectParameters.Add("UnitTo", qUnitTo);
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/UnitDiscountReport.rdlc";

                    ReportViewer1.Visible = true;
                }
            }
        }

        #endregion

        #region "Helper Functions And Events"

        /// <summary>
        /// The lower bound must be non-empty and not "0", the upper bound non-empty, and From not
        /// above To; the first failing check names its field. ReportType is always sent as 1.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (UnitFrom.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट देखि हाल्नुहोस् ।", false, "UnitFrom");
            }
            else if (UnitFrom.Text.Trim() == "0")
            {
                MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिटको अंक 0 भन्दा बढी हाल्नुहोस् ।", false, "UnitFrom");
            }
            else if (UnitTo.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट सम्म हाल्नुहोस् ।", false, "UnitTo");
            }
            else if (Convert.ToInt32(UnitFrom.Text) > Convert.ToInt32(UnitTo.Text))
            {
                MessageBoxClass.ShowWarningMessage("कृपया खपत यूनिट सम्मको अंक खपत यूनिट देखिको अंक भन्दा बढी हाल्नुहोस् ।", false, "UnitTo");
            }
            else
                Response.Redirect(String.Format(
                                    "~/Sites/CustomersInfo/Reports/UnitDiscountReport.aspx?ReportType={0}&UF={1}&UT={2}",
                                    1, UnitFrom.Text, UnitTo.Text));
        }

        #endregion
    }
}
