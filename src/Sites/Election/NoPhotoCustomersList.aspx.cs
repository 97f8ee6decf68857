/*
 * Lists customers with no stored photo, or a zero-length photo, leaving out tap status ids 3 and
 * 7. The form picks ward or area and either one number or all of them. ShowReportButton_Click
 * redirects to this page with ReportType, WN and FW in the query string. Page_Load builds the SQL
 * and the ReportName parameter from those values. The other two handlers only switch which number
 * box is shown, enabled or cleared.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Ext.Net;
using Microsoft.Reporting.WebForms;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Election
{
    public class NoPhotoCustomersList : BasePageClass
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.SqlDataSource WardNumberSqlDataSource;
        protected System.Web.UI.WebControls.SqlDataSource AreaNumberSqlDataSource;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.ComboBox ReportTypeComboBox;
        protected Ext.Net.CompositeField WardCF;
        protected Ext.Net.ComboBox WardNumberComboBox;
        protected Ext.Net.Store WardNumberStore;
        protected Ext.Net.ComboBox AreaNumberComboBox;
        protected Ext.Net.Store AreaNumberStore;
        protected Ext.Net.Checkbox ShowAllWardCheckBox;
        protected Ext.Net.CompositeField CF2;
        protected Ext.Net.Button ShowReportButton;
        protected Ext.Net.ToolbarSeparator ToolbarSeparator;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        /// <summary>
        /// A missing ReportType shows only the form. Otherwise the query is built from FW first and
        /// then from ReportType, and any ReportType other than "1", including an empty one, is
        /// treated as area.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string sqlQuery, reportName="";
                string reportType = Context.Request.QueryString["ReportType"];
                string wardAreaNumber = Context.Request.QueryString["WN"];
                string allWardAreaNumber = Context.Request.QueryString["FW"];

                
                if (reportType == null)
                {
                    this.ReportViewer1.Visible = false;
                    return;
                }

                // This photo test is the base condition, and each later part of the query is
                // appended with AND.
                sqlQuery = "SELECT * FROM CustomerICardView WHERE (Photo IS NULL OR CONVERT(varbinary(max), Photo) = 0x ) ";

                // Example: ReportType=2, WN=7, FW=0 gives "... AND AreaNumber = @WardAreaNumber
                // AND TapStatusId NOT IN (3, 7) ORDER BY CustomerCode;" with WardAreaNumber "7"
                // and ReportName "AreaWise". Any FW other than "0", including a missing one, lists
                // every ward or area.
                if (allWardAreaNumber == "0")
                {
                    if (reportType == "1")
                    {
                        // With FW "0" but an empty WN, no number filter is added and reportName
                        // stays empty.
                        if (wardAreaNumber != "")
                        {
                            sqlQuery += " AND WardNumber = @WardAreaNumber";
                            this.SqlDataSource2.SelectParameters.Add("WardAreaNumber", wardAreaNumber);
                            reportName = "WardWise";
                        }
                    }
                    else
                    {
                        if (wardAreaNumber != "")
                        {
                            sqlQuery += " AND AreaNumber = @WardAreaNumber";
                            this.SqlDataSource2.SelectParameters.Add("WardAreaNumber", wardAreaNumber);
                            reportName = "AreaWise";
                        }
                    }
                }
                else
                {
                    if (reportType == "1")
                    {
                        reportName = "WardWise";
                    }
                    else
                    {
                        reportName = "AreaWise";
                    }
                }
                // This clause is added after every optional filter, so ORDER BY ends the string. A
                // new filter has to be added before this line.
                sqlQuery += " AND TapStatusId NOT IN (3, 7) ORDER BY CustomerCode;";
                this.SqlDataSource2.SelectCommand = sqlQuery;

                this.ReportViewer1.Visible = true;
                this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/CustomerWithNoPhotoReport.rdlc";

                string reportPreparedBy = DataExtractionClass.GetUserName(this.LoggedUserIdHiddenField.Value.ToString());
                // The report receives the user's name and either "WardWise", "AreaWise" or an
                // empty name, as chosen above.
                ReportParameter[] parameter = new ReportParameter[2];
                parameter[0] = new ReportParameter("ReportPreparedBy", reportPreparedBy);
                parameter[1] = new ReportParameter("ReportName", reportName);
                
                this.ReportViewer1.LocalReport.SetParameters(parameter);
                this.ReportViewer1.LocalReport.Refresh();
            }
        }

        /// <summary>
        /// Same behaviour as the type selector on the dues page: only the label, which box is
        /// hidden and the checkbox caption change.
        /// </summary>
        protected void ReportTypeComboBox_Select(object sender, Ext.Net.DirectEventArgs e)
        {
            if (this.ReportTypeComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया रिपोर्टको प्रकार छान्नुहोस् ।", false, "ReportTypeComboBox");
            }

            else if (ReportTypeComboBox.SelectedItem.Value == "1")
            {
                this.WardCF.FieldLabel = "वडा नं.";
                this.WardNumberComboBox.Hidden = false;
                this.AreaNumberComboBox.Hidden = true;
                this.ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण वडाको रिपोर्ट";
            }
            else if (ReportTypeComboBox.SelectedItem.Value == "2")
            {
                this.WardCF.FieldLabel = "ईकाइ नं.";
                this.WardNumberComboBox.Hidden = true;
                this.AreaNumberComboBox.Hidden = false;
                this.ShowAllWardCheckBox.BoxLabel = "सम्पूर्ण ईकाइको रिपोर्ट";
            }
            else
            {

            }

        }

        /// <summary>
        /// Unlike the dues page, this sends the selected Value of the number box as WN, not its
        /// Text. FW is "0" for a single number and "1" for all.
        /// </summary>
        protected void ShowReportButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            string wardAreaNumber, allWardAreaNumber;

            if (ShowAllWardCheckBox.Checked == false)
            {
                if (ReportTypeComboBox.SelectedItem.Value == "1")
                {
                    if (this.WardNumberComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया वडा नं छान्नुहोस् ।", false, "WardNumberComboBox");
                        return;
                    }
                    wardAreaNumber = this.WardNumberComboBox.SelectedItem.Value;
                }
                else
                {
                    if (this.AreaNumberComboBox.SelectedItem.Text == "")
                    {
                        MessageBoxClass.ShowWarningMessage("कृपया ईकाइ नं छान्नुहोस् ।", false, "AreaNumberComboBox");
                        return;
                    }
                    wardAreaNumber = this.AreaNumberComboBox.SelectedItem.Value;
                }
                allWardAreaNumber = "0";
            }
            else
            {
                // An empty WN paired with FW "1" makes Page_Load skip the number filter.
                wardAreaNumber = "";
                allWardAreaNumber = "1";
            }

            // ReportType is the type box's raw Value. If nothing is selected it arrives as an
            // empty string, not null, so Page_Load builds the area report.
            Response.Redirect(string.Format("~/Sites/Election/NoPhotoCustomersList.aspx?ReportType={0}&WN={1}&FW={2}", 
                this.ReportTypeComboBox.SelectedItem.Value, wardAreaNumber, allWardAreaNumber));
        }


        /// <summary>
        /// Checking the box disables and clears both number boxes; unchecking only re-enables them.
        /// </summary>
        protected void ShowAllWardCheckBox_Check(object sender, DirectEventArgs e)
        {
            if (ShowAllWardCheckBox.Checked)
            {
                this.WardNumberComboBox.Disabled = true;
                this.WardNumberComboBox.Clear();

                this.AreaNumberComboBox.Disabled = true;
                this.AreaNumberComboBox.Clear();
            }
            else
            {
                this.WardNumberComboBox.Disabled = false;
                this.AreaNumberComboBox.Disabled = false;
            }
        }
    }
}
