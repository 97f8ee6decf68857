/*
 * Lists customers who share a citizenship record with another customer. On first load, Page_Load
 * calls ClearTempTable on TempMultipleTapRegistered with the session user id. PrepareReport then
 * copies into that table every customer whose citizenship number, issue district and issue date
 * occur together more than once, tagging each row with the user id. SqlDataSource2 reads back only
 * the rows with that id, and the report gets the user's name as ReportPreparedBy.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.Election
{
    public class MultipleTapRegistration : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Ext.Net.Panel Panel1;
        protected Ext.Net.Hidden LoggedUserIdHiddenField;
        protected Ext.Net.Button CloseButton;
        protected Ext.Net.KeyMap KeyMapId;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();
                // Runs before PrepareReport, whose INSERT only appends rows under this user id.
                DatabaseOperationClass.ClearTempTable("TempMultipleTapRegistered",this.LoggedUserIdHiddenField.Value.ToString());

                PrepareReport();

                // Rows are tagged with UserSessionId when inserted, so this select returns only
                // the rows written under the current user's id.
                string query = "SELECT * FROM TempMultipleTapRegistered WHERE UserSessionId=@UserSessionId";
                this.SqlDataSource2.SelectCommand = query;
                this.SqlDataSource2.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                this.ReportViewer1.Visible = true;
                this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/CustomerListForMultipleTapRegistration.rdlc";

                string reportPreparedBy = DataExtractionClass.GetUserName(this.LoggedUserIdHiddenField.Value.ToString());
                ReportParameter[] parameter = new ReportParameter[1];
                parameter[0] = new ReportParameter("ReportPreparedBy", reportPreparedBy);
                this.ReportViewer1.LocalReport.SetParameters(parameter);
                this.ReportViewer1.LocalReport.Refresh();                
            }
        }

        /// <summary>
        /// The inner query groups customers by number, district and issue date and keeps groups
        /// with more than one row; the join brings back every customer in those groups. Example:
        /// three customers with number 123, district 5 and the same date form a group of 3, and all
        /// three are inserted. A fourth with number 123 but district 6 forms its own group of 1 and
        /// is left out. Rows with an empty or NULL number or date are filtered out, and a NULL
        /// district never matches the join.
        /// </summary>
        protected void PrepareReport()
        {
            string sqlQuery = @"INSERT INTO TempMultipleTapRegistered(UserSessionId, CustomerId, CustomerCode, CustomerName, Address, 
                                CitizenshipNumber, CitizenshipIssueDistrictId, CitizenshipIssueDistrictName, CitizenshipIssueDate)
                            SELECT
                                @UserSessionId, y.CustomerId, y.CustomerCode, y.CustomerName, y.Address, y.CitizenshipNumber, y.CitizenshipIssueDistrictId, y.CitizenshipIssueDistrictName, y.CitizenshipIssueDate
                                FROM CustomerInfoView y
                                    INNER JOIN (SELECT
                                                    CitizenshipNumber, CitizenshipIssueDistrictId, CitizenshipIssueDate, COUNT(*) AS CountOf
                                                    FROM CustomerInfoView
							                        where CitizenshipNumber <> '' and CitizenshipIssueDate <> ''
                                                    GROUP BY CitizenshipNumber,CitizenshipIssueDistrictId, CitizenshipIssueDate
                                                    HAVING COUNT(*)>1
                                                ) dt ON y.CitizenshipNumber=dt.CitizenshipNumber and y.CitizenshipIssueDistrictId=dt.CitizenshipIssueDistrictId and 
							                        y.CitizenshipIssueDate = dt.CitizenshipIssueDate
							                        order by CitizenshipNumber, CitizenshipIssueDistrictId, CitizenshipIssueDate;";


            using (SqlCommand sqlCommand = new SqlCommand(sqlQuery))
            {
                sqlCommand.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                // The SqlException is shown in a message box and then rethrown, so page loading
                // still stops at this point.
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(sqlCommand);
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    throw;
                }
            }
        }
    }

}
