/*
 * Shows a customer report filtered by caste category, in two passes through the same page. The
 * button handler checks the choice and redirects to this page with ReportType, SA (show all) and
 * CID (category id) in the query string. Page_Load then reads those values, sets the data source
 * query and the RDLC path, and shows the ReportViewer. Without ReportType, only the selection form
 * is shown.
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
    public partial class CustomerReportByCasteCategory : ApplicationLogic.BasePageClass
    {
        #region DIRECT AND PUBLIC METHODS

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string reportType = Request.QueryString["ReportType"];
                string showAll = Request.QueryString["SA"];
                string categoryId = Request.QueryString["CID"];

                //---Hide the ReportViewer control if the report is not requested---
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    string sqlQuery;

                    // The parameters are cleared first so the show-all query, which takes no
                    // parameter, is not sent a leftover CategoryId.
                    SqlDataSource2.SelectParameters.Clear();

                    // Only the exact value "1" selects every category. Any other SA value,
                    // including a missing one, filters by CID.
                    if (showAll == "1")
                    {
                        sqlQuery = "SELECT * FROM CustomerCasteCategoryView ORDER BY CustomerCode;";
                    }
                    else
                    {
                        sqlQuery = "SELECT * FROM CustomerCasteCategoryView WHERE CategoryId=@CategoryId ORDER BY CustomerCode;";
                        SqlDataSource2.SelectParameters.Add("CategoryId", categoryId);
                    }
                                        
                    SqlDataSource2.SelectCommand = sqlQuery;
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/CasteCategoryReport.rdlc";
                    ReportViewer1.Visible = true;
                }
            }
        }

        /// <summary>
        /// Checking show-all disables and clears the category box so a single category cannot be
        /// chosen at the same time. Unchecking only enables it again.
        /// </summary>
        protected void ShowAllCategoryCheckbox_Check(object sender, Ext.Net.DirectEventArgs e)
        {
            if (ShowAllCategoryCheckbox.Checked)
            {
                CategoryComboBox.Disabled = true;
                CategoryComboBox.Clear();
            }
            else
            {
                CategoryComboBox.Disabled = false;
            }
        }

        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string showAllValue;

            if (ShowAllCategoryCheckbox.Checked)
            {
                showAllValue = "1";
            }
            else
            {
                // A category is required only when show-all is unchecked, and the check is on the
                // selected item's display text.
                if (CategoryComboBox.SelectedItem.Text == "")
                {
                    ApplicationLogic.Utility.MessageBoxClass.ShowCasteCategoryEmptyMessage();
                    return;
                }
                else
                {
                    showAllValue = "0";
                }
            }

            // ReportType is always 1 here. CID is sent even in show-all mode, where Page_Load
            // ignores it.
            Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/CustomerReportByCasteCategory.aspx?ReportType={0}&SA={1}&CID={2}", 1, showAllValue, CategoryComboBox.SelectedItem.Value));
        }

        #endregion
    }
}
