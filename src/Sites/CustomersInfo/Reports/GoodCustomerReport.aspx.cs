/*
 * Builds a report of customers whose summed ledger amount in a chosen fiscal year reaches a
 * minimum while their summed fine is zero, using a staging table and a redirect back to this page.
 * ShowReportButton_Click empties the user's rows in TempGoodCustomers, validates the inputs, fills
 * the table through InsertIntoTempTable, and redirects with ReportType=1. On that request
 * Page_Load points SqlDataSource2 at the staged rows and shows the RDLC report. The session
 * UserId, copied into LoggedUserIdHiddenField, is the key that keeps one user's staged rows apart
 * from another's.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using Ext.Net;

namespace IxtaBex.Sites.CustomersInfo.Reports
{
    public partial class GoodCustomerReport : BasePageClass
    {
        //When Page is loaded
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every non-postback request, which covers both the first visit and the
            // redirect back from ShowReportButton_Click.
            if (!IsPostBack)
            {
                // Assumes Session["UserId"] is set, because a missing entry makes ToString throw.
                LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string SelectCommand;

                // The value is never compared: any ReportType, not only 1, shows the report.
                string ReportType = Context.Request.QueryString["ReportType"];

                if (ReportType == null) //First load condition
                {
                    ReportViewer1.Visible = false;
                }
                else
                {
                    //Load Data from the view
                    SelectCommand = @"SELECT * FROM TempGoodCustomers 
                                            WHERE UserSessionId=@UserSessionId ORDER BY Amount DESC;";
                    // The query reads only the rows staged by InsertIntoTempTable for this user,
                    // largest amount first.
                    SqlDataSource2.SelectCommand = SelectCommand;
                    SqlDataSource2.SelectParameters.Clear();
                    // The user id is the same value InsertIntoTempTable wrote as UserSessionId, so
                    // the two queries match.
                    SqlDataSource2.SelectParameters.Add("UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                    //Mention the RDLC report path
                    ReportViewer1.LocalReport.ReportPath = "Sites/Reports/Customers/GoodCustomersReport.rdlc";

                    //Show or Hide Report Viewwer
                    ReportViewer1.Visible = true;
                }
            }
        }

        //When Show Report Button is Clicked
        protected void ShowReportButton_Click(Object sender, DirectEventArgs e)
        {
            //Clear the Temp table for the customers
            DatabaseOperationClass.ClearTempTable("TempGoodCustomers", LoggedUserIdHiddenField.Value.ToString());

            //Show Message & Return if FiscalYear is empty
            if (FiscalYearsComboBox.SelectedItem.Text == "")
            {
                // The temp table was already cleared above, so a rejected click also leaves this
                // user with no staged rows.
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }
            else if (AmountField.Text.Trim() == "")
            {
                // An empty amount stops the request before any insert.
                MessageBoxClass.ShowWarningMessage("कृपया रकम हाल्नुहोस् ।", false, "AmountField");
                return;
            }
            else if (AmountField.Text.Trim() == "0")
            {
                // This compares the trimmed text with "0", so the check is on text, not on the
                // number.
                MessageBoxClass.ShowWarningMessage("कृपया रकम 0 भन्दा बढी हाल्नुहोस् ।", false, "AmountField");
                return;
            }

            //Insert into temporary table
            if (InsertIntoTempTable())
                Response.Redirect(string.Format("~/Sites/CustomersInfo/Reports/GoodCustomerReport.aspx?ReportType={0}", 1));
            else
            {
                // Reached when InsertIntoTempTable caught a SqlException; nothing was staged, so
                // no redirect happens.
                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, सिस्टमको आन्तरीक समस्याले गर्दा तपाईको काम पुरा गर्न सकिएन", true, "NP");
                return;
            }
        }

        //To insert into temporary table
        protected bool InsertIntoTempTable()
        {
            // Sums TotalAmount and fine per customer over ledger rows with ParticularsId 1 or 4,
            // then keeps only groups with zero total fine and an amount at or above @Amount.
            // Example: rows of 600 and 900 with no fine and @Amount 1000 give one staged row with
            // Amount 1500, but a fine of 5 on either row drops the customer.
            string SqlText = @"INSERT INTO TempGoodCustomers(UserSessionId, FiscalYearName, CustomerCode, CustomerName, Amount)
                                SELECT @UserSessionId, @FiscalYearName, t.CustomerCode, t.CustomerName, t.Amount FROM 
                                    (SELECT CustomerCode, CustomerName, SUM(TotalAmount) AS Amount, SUM(fine) AS TotalFine 
                                            FROM CustomerLedgerView 
                                        WHERE FiscalYearId=@FiscalYearId AND ParticularsId IN (1, 4) 
                                        GROUP BY CustomerCode, CustomerName 
                                    ) t
                                WHERE t.TotalFine =0 and t.Amount>=@Amount;";

            using (SqlCommand cmd = new SqlCommand(SqlText))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", LoggedUserIdHiddenField.Value.ToString());

                // Value is the fiscal year id used for filtering, and Text is the name copied into
                // each staged row.
                cmd.Parameters.AddWithValue("@FiscalYearId", FiscalYearsComboBox.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@FiscalYearName", FiscalYearsComboBox.SelectedItem.Text);
                // The amount is sent as text, so SQL Server converts it when comparing with
                // t.Amount.
                cmd.Parameters.AddWithValue("@Amount", AmountField.Text.Trim());

                // Only a SqlException turns into false; any other exception leaves this method.
                try
                {
                    DatabaseOperationClass.ExecuteNonQuery(cmd);
                    return true;
                }
                catch (SqlException)
                {
                    return false;
                }
            }
        }
    }
}
