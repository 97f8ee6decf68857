/*
 * Builds an advance-deposit report in two requests. ShowReportButton_Click validates an amount
 * range and queries CustomerInfoView and COARView. InsertIntoTempTable then copies each result row
 * into TempAdvanceDeposit under the session's UserId, all in one transaction. The handler then
 * redirects back with ReportType=1, and Page_Load on that non-postback request points
 * SqlDataSource2 at that user's temp rows and shows the ReportViewer with the local .rdlc. The
 * temp table is the only state carried between the two requests, so the handler must finish
 * writing before the report is rendered.
 */
using System;
using System.Data;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Ext.Net;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace IxtaBex.Sites.Billing.Reports
{
	public partial class AdvanceDepositReport : BasePageClass
	{
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on a non-postback request, such as the redirect issued by
            // ShowReportButton_Click.
            if (!IsPostBack)
            {
                // The temp-table query below reads the user id back from this hidden field, so it
                // must be set first. This throws if the session has no UserId.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string reportType = this.Context.Request.QueryString["ReportType"];         //Report Type : 1

                // Without ReportType the page is a fresh visit, and only the input form is shown.
                if (reportType == null)
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    // Reads only the rows this user's last ShowReportButton_Click wrote, largest
                    // AdvanceAmount first.
                    string tempTableSql = string.Format(@"SELECT * FROM TempAdvanceDeposit 
                                            WHERE UserSessionId='{0}' ORDER BY AdvanceAmount DESC;",
                                            LoggedUserIdHiddenField.Value.ToString());

                    SqlDataSource2.SelectCommand = tempTableSql;
                    
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Billing/AdvanceDepositReport.rdlc";
                    ReportViewer1.Visible = true;
                }
            }
        }

        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // Clears this user's earlier temp rows before any validation, so a rejected request
            // leaves nothing from a previous run behind.
            DatabaseOperationClass.ClearTempTable("TempAdvanceDeposit", Session["UserId"].ToString());

            if (AmountFrom.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया अग्रिम रकम देखि हाल्नुहोस् ।", false, "AmountFrom");
                return;
            }

            if (AmountTo.Text.Trim() == "")
            {
                MessageBoxClass.ShowWarningMessage("कृपया अग्रिम रकम सम्म हाल्नुहोस् ।", false, "AmountTo");
                return;
            }

            if (AmountFrom.Text.Trim() == "0")
            {
                MessageBoxClass.ShowWarningMessage("कृपया अग्रिम रकम 0 भन्दा बढी हाल्नुहोस् ।", false, "AmountFrom");
                return;
            }

            if (Convert.ToDouble(AmountFrom.Text) > Convert.ToDouble(AmountTo.Text))
            {
                MessageBoxClass.ShowWarningMessage("कृपया अग्रिम सम्मको रकम अग्रिम रकम देखिको भन्दा बढी हाल्नुहोस् ।", 
                                                    false, "AmountTo");
                return;
            }

            // Formats with the invariant culture so the decimal separator written into the SQL is
            // always '.', e.g. 1500.5 becomes "1500.5" whatever the server's culture.
            string amountFrom = Convert.ToDouble(AmountFrom.Text).ToString(CultureInfo.InvariantCulture);
            string amountTo = Convert.ToDouble(AmountTo.Text).ToString(CultureInfo.InvariantCulture);

            string selectStatement;

            // With no fiscal year chosen, COARView rows from every fiscal year count. With one
            // chosen, only the COARView part is narrowed, while CustomerInfoView is filtered the
            // same way in both branches.
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                // UNION ALL keeps duplicates, so a customer with advances in both views yields two
                // rows. BETWEEN is inclusive at both ends and tests each row's AdvanceAmount
                // before SUM groups them. COARView rows with IsClear other than 0 are left out.
                selectStatement = string.Format(@"SELECT CustomerCode, CustomerName, Address, SUM(AdvanceAmount) AS AdvanceAmount 
                                                FROM CustomerInfoView WHERE AdvanceAmount BETWEEN {0} AND {1}
                                                GROUP BY CustomerCode, CustomerName, Address
                                            UNION ALL
                                                SELECT CustomerCode, CustomerName, Address, SUM(AdvanceAmount) AS AdvanceAmount 
                                                FROM COARView WHERE AdvanceAmount BETWEEN {0} AND {1} AND IsClear = 0
                                                GROUP BY CustomerCode, CustomerName, Address;", 
                                                amountFrom, amountTo);
            }
            else
            {
                // A null Value becomes an empty string, and single quotes are doubled so the id
                // stays inside the '{2}' literal.
                string fiscalYearId = (FiscalYearsComboBox.SelectedItem.Value ?? "").Replace("'", "''");

                selectStatement = string.Format(@"SELECT CustomerCode, CustomerName, Address, SUM(AdvanceAmount) AS AdvanceAmount 
                                                FROM CustomerInfoView WHERE AdvanceAmount BETWEEN {0} AND {1}
                                                GROUP BY CustomerCode, CustomerName, Address 
                                            UNION ALL
                                                SELECT CustomerCode, CustomerName, Address, SUM(AdvanceAmount) AS AdvanceAmount 
                                                FROM COARView WHERE AdvanceAmount BETWEEN {0} AND {1} AND IsClear = 0 AND 
                                                    FiscalYearId='{2}'
                                                GROUP BY CustomerCode, CustomerName, Address;",
                                                amountFrom, amountTo, fiscalYearId);
            }

            // On success the redirect carries ReportType=1, which Page_Load uses to render the
            // rows just written.
            if (InsertIntoTempTable(selectStatement))
            {
                Response.Redirect(string.Format("~/Sites/Billing/Reports/AdvanceDepositReport.aspx?ReportType={0}", 1));
            }
            else
            {
                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
            }
        }

        /// <summary>
        /// Runs the given query and inserts each result row into TempAdvanceDeposit for the session
        /// user, all on one connection and transaction. It rolls back and returns false if any
        /// insert raises a SqlException, and otherwise returns true. Exceptions from Fill are not
        /// caught here, and the transaction is left uncommitted when the connection is disposed.
        /// </summary>
        protected bool InsertIntoTempTable(string sql)
        {
            string db_ConnectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            SqlConnection con;
            using (con = new SqlConnection(db_ConnectionString))
            {
                con.Open();

                // The select and every insert share this transaction, so each SqlCommand must be
                // given it.
                SqlTransaction tran = con.BeginTransaction();

                SqlCommand myCommand = new SqlCommand(sql, con, tran);

                SqlDataAdapter sqlAdapter = new SqlDataAdapter(myCommand);

                DataTable dtResult = new DataTable();

                try
                {
                    sqlAdapter.Fill(dtResult);

                    if (dtResult.Rows.Count > 0)
                    {
                        string customerCode, customerName, address, balance;

                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            //Convert the result to string, as table rows are of object type

                            customerCode = Convert.ToString(dtResult.Rows[i]["CustomerCode"]);
                            customerName = Convert.ToString(dtResult.Rows[i]["CustomerName"]);
                            address = Convert.ToString(dtResult.Rows[i]["Address"]);
                            balance = Convert.ToString(dtResult.Rows[i]["AdvanceAmount"]);

                            sql = "INSERT INTO TempAdvanceDeposit(TempId, UserSessionId, CustomerCode, CustomerName, CustomerAddress, AdvanceAmount) " +
                                  "SELECT @TempId, @UserSessionId, @CustomerCode, @CustomerName, @CustomerAddress, @AdvanceAmount;";

                            // TempId is the 1-based row position, i + 1, in the order the union
                            // returned rows.
                            using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                            {
                                //Add parameters, insert into temporary table
                                cmd.Parameters.AddWithValue("@TempId", (i + 1));
                                cmd.Parameters.AddWithValue("@UserSessionId", Convert.ToString(Session["UserId"]));
                                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);
                                cmd.Parameters.AddWithValue("@CustomerName", customerName);
                                cmd.Parameters.AddWithValue("@CustomerAddress", address);
                                cmd.Parameters.AddWithValue("@AdvanceAmount", balance);

                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch (SqlException)
                                {
                                    // Rolls back the inserts already made for earlier rows; the
                                    // using block then disposes the connection.
                                    tran.Rollback();
                                    return false;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (dtResult != null)
                    {
                        dtResult.Dispose();
                    }
                }

                // Reached only when every insert succeeded or the query returned no rows. An empty
                // result commits nothing and still returns true, so the report opens empty.
                tran.Commit();

                //Close Connections
                con.Close();
                con.Dispose();
            }

            return true;
        }
	}
}
