/*
 * Builds a customer tap report through a redirect back to this page. ShowReportButton_Click
 * requires a tap type, treats a blank pipe size or tap usage as "no filter" (an empty string), and
 * redirects with ReportType 1 and the ids in TTID, PSID and TUID. On that non-postback request,
 * Page_Load builds a CustomerInfoView query that leaves out TapStatusId 7. It adds one equality
 * condition with a parameter for each non-empty id, then gives the query to SqlDataSource2 and
 * shows ReportViewer1.
 */
using IxtaBex.ApplicationLogic;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public class TapPipeTypeReport : BasePageClass
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource TapTypesSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource PipeSizesSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource TapUsagesSqlDataSource;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox TapTypesComboBox;
        protected Ext.Net.Store TapTypesStore;
        protected Ext.Net.ComboBox PipeSizesComboBox;
        protected Ext.Net.Store PipeSizesStore;
        protected Ext.Net.ComboBox TapUsagesComboBox;
        protected Ext.Net.Store TapUsagesStore;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource3;

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The Session indexer returns null for a missing key, so ToString throws here if
                // UserId is absent.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string reportType;
                string tapTypeId;
                string pipeSizeId;
                string tapUsageId;

                reportType = Context.Request.QueryString["ReportType"];
                tapTypeId = Context.Request.QueryString["TTID"];
                pipeSizeId = Context.Request.QueryString["PSID"];
                tapUsageId = Context.Request.QueryString["TUID"];


                string query;
                // With no ReportType only the filter form is shown.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // The text ends in "AND", and the TapTypeId condition completes it; the button
                    // handler always sends TTID, so that condition is present for requests it
                    // builds.
                    query = "SELECT * FROM CustomerInfoView WHERE TapStatusId<>7 AND ";

                    // Only an empty string skips a filter. A key missing from the URL gives null,
                    // which is not equal to "", so that condition is still added with a null
                    // value.
                    if (tapTypeId != "")
                    {
                        query += "TapTypeId = @TapTypeId";
                        SqlDataSource2.SelectParameters.Add("TapTypeId", tapTypeId);
                    }

                    if (pipeSizeId != "")
                    {
                        // Example: TTID=2, PSID="", TUID=5 gives "... WHERE TapStatusId<>7 AND
                        // TapTypeId = @TapTypeId AND TapUsageId = @TapUsageId ORDER BY
                        // CustomerCode;".
                        query += " AND PipeSizeId = @PipeSizeId";
                        SqlDataSource2.SelectParameters.Add("PipeSizeId", pipeSizeId);
                    }

                    if (tapUsageId != "")
                    {
                        query += " AND TapUsageId = @TapUsageId";
                        SqlDataSource2.SelectParameters.Add("TapUsageId", tapUsageId);
                    }

                    query += " ORDER BY CustomerCode;";

                    SqlDataSource2.SelectCommand = query;

                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/TapPipeTypeReport.rdlc";

                    ReportViewer1.Visible = true;
                }

            }
        }
        #endregion

        #region Compoents Events

        /// <summary>
        /// Tap type is required; the other two combos are optional.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            if (TapTypesComboBox.SelectedItem.Text == "")
            {
                IxtaBex.ApplicationLogic.Utility.MessageBoxClass.ShowTapTypeEmptyMessage();
                return;
            }

            string tapTypeId = TapTypesComboBox.SelectedItem.Value;

            string pipeSizeId;
            // A blank selection is sent as an empty PSID, which Page_Load reads as "no pipe size
            // filter".
            if (PipeSizesComboBox.SelectedItem.Text == "")
            {
                pipeSizeId = "";
            }
            else
            {
                pipeSizeId = PipeSizesComboBox.SelectedItem.Value;
            }

            string tapUsageId;
            if (TapUsagesComboBox.SelectedItem.Text == "")
            {
                tapUsageId = "";
            }
            else
            {
                tapUsageId = TapUsagesComboBox.SelectedItem.Value;
            }          

            // ReportType is always 1 here; Page_Load only checks that it is non-null.
            Response.Redirect(string.Format(
                @"~/Sites/CustomersInfo/Reports/TapPipeTypeReport.aspx?ReportType={0}&TTID={1}&PSID={2}&TUID={3}",
                1, tapTypeId, pipeSizeId, tapUsageId));
        }
        #endregion
    }
}
