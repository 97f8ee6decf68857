/*
 * Builds a per-user monthly water report for one fiscal year by filling a work table and then
 * showing it in a local RDLC report. Clicking the show-report button calls SaveToTable, which
 * writes billed consumption and pump production for the chosen year into TempUnitConsumption,
 * keyed by Session["UserId"]. It then redirects back with ReportType in the query string. On that
 * new request, Page_Load points SqlDataSource2 at the same user's rows and makes the viewer
 * visible. The report therefore only ever shows what the last successful SaveToTable wrote for
 * that user id.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ext.Net;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.Sites.DataAnalysis
{
    public partial class WaterProductionDistribution : BasePageClass
    {
        /// <summary>
        /// On first load without ReportType the viewer stays hidden. ShowReportButton redirects
        /// back with ReportType set, and the report then binds.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The redirect from ShowReportButton_Click arrives as a new request, not a postback,
            // so this branch runs again, this time with ReportType present.
            if (!IsPostBack)
            {
                // Requires a logged-in session. If "UserId" is missing, ToString throws here.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                string sqlText;
                // Only presence matters. A missing key gives null, while any value, even an empty
                // one after "ReportType=", counts as set and binds the report.
                string reportType = this.Context.Request.QueryString["ReportType"];

                if (reportType == null)
                {
                    // The viewer stays hidden until a year has been saved, so it never binds a
                    // stale or empty work table on first visit.
                    this.ReportViewer1.Visible = false;
                }
                else
                {
                    // The report reads the user's TempUnitConsumption rows, as last filled by
                    // SaveToTable.
                    sqlText = "SELECT * FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId ORDER BY MonthId;";
                    this.SqlDataSource2.SelectCommand = sqlText;
                    // The value is the same session user id that SaveToTable uses as
                    // UserSessionId. Because the key is the user id rather than a per-session
                    // value, two sessions of the same user read and overwrite the same rows.
                    this.SqlDataSource2.SelectParameters.Add("UserSessionId", Session["UserId"].ToString());

                    // The viewer reads from SqlDataSource2, whose select command and parameter are
                    // set just above. Both must be in place before the report renders.
                    this.ReportViewer1.LocalReport.ReportPath = "Sites/Reports/DataAnalysis/WaterProductionDistribution.rdlc";
                    this.ReportViewer1.Visible = true;
                }
            }

        }



        /// <summary>
        /// Ext.Net direct event. The combo box text is checked for emptiness, and its Value carries
        /// the fiscal year id used in SQL.
        /// </summary>
        protected void ShowReportButton_Click(object sender, DirectEventArgs e)
        {
            // With no fiscal year chosen, nothing is saved and no redirect happens.
            if (this.FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
            }
            else
            {
                // SelectedItem.Value is the fiscal year id passed to every query in SaveToTable.
                // Text is only the display name checked above.
                if (SaveToTable(this.FiscalYearsComboBox.SelectedItem.Value))
                {
                    // Redirects only after SaveToTable has committed. The ReportType value itself
                    // is only checked for presence.
                    Response.Redirect(string.Format("~/Sites/DataAnalysis/WaterProductionDistribution.aspx?ReportType={0}", 1));
                }
                else
                {
                    // Error In Saving... //
                }
            }
        }



        /// <summary>
        /// USID carries the session user id that keys TempUnitConsumption, and RT, RN, LN1 and LN2
        /// pass the report type and the labels for the two series.
        /// </summary>
        protected void ChartLineMenuItem_Click(object sender, DirectEventArgs e)
        {
            // The line and bar menu items open the same chart page with identical parameters
            // except CT.
            Response.Redirect("~/Sites/Charts/DualChart.aspx?CT=line&USID=" + Session["UserId"] + "&RT=WPD&RN=पानी उत्पादन/वितरण&LN1=उत्पादन&LN2=वितरण");
        }



        protected void ChartBarMenuItem_Click(object sender, DirectEventArgs e)
        {
            // Same query string as the line chart, with CT=bar.
            Response.Redirect("~/Sites/Charts/DualChart.aspx?CT=bar&USID=" + Session["UserId"] + "&RT=WPD&RN=पानी उत्पादन/वितरण&LN1=उत्पादन&LN2=वितरण");
        }



        #region Helper Methods ...
        /// <summary>
        /// Rebuilds TempUnitConsumption for one fiscal year inside one transaction: billed units
        /// per month first, then production per month from PumpLogs. Any SqlException rolls back,
        /// shows a message and returns false. Returns true only after commit.
        /// </summary>
        private bool SaveToTable(string fiscalYearId)
        {
            // The month number used in the DateBS pattern, reassigned on every pass of the loop
            // below.
            int monthId;
            string strQuery;
            string prevFiscalYearId, prevFiscalYearRank, tempResult;

            // The connection string is read from configuration by name on every call.
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                // Every command below is created with this connection and the transaction begun on
                // it, so all reads and writes share one unit of work.
                myConnection.Open();

                // If an exception other than SqlException escapes, disposing an uncommitted
                // SqlTransaction rolls it back, so the work table is not left half rebuilt.
                using (SqlTransaction myTransaction = myConnection.BeginTransaction())
                {
                    // The DELETE and INSERT run as one batch, so the user's rows only ever hold the
                    // chosen year. The inner query totals every year and the outer WHERE keeps
                    // one. TotalUnit sums CurrentUnit-PreviousUnit: readings 120 then 150 give 30
                    // units.
                    strQuery = "DELETE FROM TempUnitConsumption WHERE UserSessionId=@UserSessionId; " +
                                        "INSERT INTO TempUnitConsumption(UserSessionId, FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName, TotalUnit, TotalAmount, TotalCustomers) " +
	                                        "SELECT @UserSessionId, * FROM (" +
		                                        "SELECT FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName,  " +
		                                        "SUM(CurrentUnit-PreviousUnit) AS TotalUnit, " +
		                                        "SUM(TotalAmount) AS TotalAmount, COUNT(CustomerId) AS TotalCustomers " +
		                                        "FROM MeterReadingEntryView     " +
		                                        "GROUP BY FiscalYearId, FiscalYearName, MonthId, MonthSN, MonthName) TotalUnitConsumed " +
		                                  "WHERE FiscalYearId=@FiscalYearId;";

                    // One parameter set serves both statements of the batch: @UserSessionId scopes
                    // the DELETE and the inserted rows, and @FiscalYearId filters the grouped
                    // totals.
                    using (SqlCommand myCommand = new SqlCommand(strQuery, myConnection, myTransaction))
                    {
                        // AddWithValue sends the id as a string, and SQL Server converts it to the
                        // column's type when comparing.
                        myCommand.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                        myCommand.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                        try
                        {
                            myCommand.ExecuteNonQuery();

                            // The rank of the chosen year is read first so the year one rank below
                            // can be found next.
                            strQuery = "SELECT FiscalYearRank FROM FiscalYears " +
                                            "WHERE FiscalYearId=@FiscalYearId;";
                            using (SqlCommand myCommand1 = new SqlCommand(strQuery, myConnection, myTransaction))
                            {
                                myCommand1.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                try
                                {
                                    // Despite its name, this holds the chosen year's rank.
                                    // ExecuteScalar returns the first column of the first row, and
                                    // Convert.ToString turns a null result into "".
                                    prevFiscalYearRank = System.Convert.ToString(myCommand1.ExecuteScalar());

                                    strQuery = "SELECT FiscalYearId FROM FiscalYears " +
                                                    "WHERE FiscalYearRank=@FiscalYearRank - 1;";
                                    using (SqlCommand myCommand2 = new SqlCommand(strQuery, myConnection, myTransaction))
                                    {
                                        myCommand2.Parameters.AddWithValue("@FiscalYearRank", prevFiscalYearRank);
                                        try
                                        {
                                            // If several years share that rank, only the first
                                            // row's id is taken.
                                            prevFiscalYearId = System.Convert.ToString(myCommand2.ExecuteScalar());
                                            // When no lower rank exists, ExecuteScalar gives null,
                                            // which becomes "". "0" is substituted so the first
                                            // month's query still gets a value. ISNULL below turns
                                            // a sum over no rows into 0.
                                            if (prevFiscalYearId == "")
                                            {
                                                prevFiscalYearId = "0";
                                            }

                                            // Maps loop position i to a month number. i=1..10 give
                                            // 3..12, i=11 gives 1 and i=12 gives 2.
                                            for (int i = 1; i <= 12; i++)
                                            {
                                                // Every position from 1 to 12 gets a distinct
                                                // monthId, so each month's pump logs are summed
                                                // exactly once.
                                                if (i == 1)
                                                {
                                                    monthId = 3;
                                                }
                                                else if (i == 2)
                                                {
                                                    monthId = 4;
                                                }
                                                else if (i == 3)
                                                {
                                                    monthId = 5;
                                                }
                                                else if (i == 4)
                                                {
                                                    monthId = 6;
                                                }
                                                else if (i == 5)
                                                {
                                                    monthId = 7;
                                                }
                                                else if (i == 6)
                                                {
                                                    monthId = 8;
                                                }
                                                else if (i == 7)
                                                {
                                                    monthId = 9;
                                                }
                                                else if (i == 8)
                                                {
                                                    monthId = 10;
                                                }
                                                else if (i == 9)
                                                {
                                                    monthId = 11;
                                                }
                                                else if (i == 10)
                                                {
                                                    monthId = 12;
                                                }
                                                else if (i == 11)
                                                {
                                                    monthId = 1;
                                                }
                                                else
                                                {
                                                    monthId = 2;
                                                }

                                                // monthId is padded as in the stored BS dates, so
                                                // monthId 3 gives '%/03/%'.
                                                strQuery = string.Format("SELECT ISNULL(SUM(ProductionCurrentUnit) - SUM(ProductionPreviousUnit), 0) " +
                                                                                "AS TotalProductionUnit " +
                                                                                    "FROM PumpLogs " +
                                                                                "WHERE FiscalYearId=@FiscalYearId AND DateBS LIKE '%/{0:00}/%';", monthId);

                                                // Only the fiscal year is a parameter, while monthId
                                                // is formatted into the text on each pass. For
                                                // example, rows with current/previous 500/450 and
                                                // 700/600 give 1200 minus 1050, or 150 units, and a
                                                // month with no rows gives 0.
                                                using (SqlCommand myCommand3 = new SqlCommand(strQuery, myConnection, myTransaction))
                                                {
                                                    // The first position (monthId 3) is summed under the
                                                    // previous fiscal year. All other positions use the
                                                    // chosen year.
                                                    if (i == 1)
                                                    {
                                                        myCommand3.Parameters.AddWithValue("@FiscalYearId", prevFiscalYearId);
                                                    }
                                                    else
                                                    {
                                                        myCommand3.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                    }
                                                    
                                                    try
                                                    {
                                                        // The numeric sum is turned into a string and sent
                                                        // back as a string parameter, so SQL Server converts
                                                        // it when storing TotalProductionUnit.
                                                        tempResult = System.Convert.ToString(myCommand3.ExecuteScalar());

                                                        strQuery = "UPDATE TempUnitConsumption SET TotalProductionUnit=@TotalProductionUnit " +
                                                                        "WHERE MonthId=@MonthId AND UserSessionId=@UserSessionId;";

                                                        using (SqlCommand myCommand4 = new SqlCommand(strQuery, myConnection, myTransaction))
                                                        {
                                                            // Production is written into the rows the INSERT
                                                            // just created, so this UPDATE must run after the
                                                            // batch above in the same transaction.
                                                            myCommand4.Parameters.AddWithValue("@TotalProductionUnit", tempResult);
                                                            // The row is matched on MonthId equal to the loop
                                                            // position i. monthId only selects the pump logs.
                                                            myCommand4.Parameters.AddWithValue("@MonthId", i);
                                                            // Scoping by user id ensures only this user's rows
                                                            // are touched, even though MonthId values repeat
                                                            // across users.
                                                            myCommand4.Parameters.AddWithValue("@UserSessionId", Session["UserId"].ToString());
                                                            try
                                                            {
                                                                // If no billing row exists for MonthId i, the UPDATE
                                                                // affects zero rows without error, and that month's
                                                                // production value is simply not stored.
                                                                myCommand4.ExecuteNonQuery();
                                                            }
                                                            catch (SqlException myException1)
                                                            {
                                                                // The rollback undoes the DELETE and INSERT as well,
                                                                // so the user's earlier rows return. Returning false
                                                                // stops the caller from redirecting.
                                                                myTransaction.Rollback();
                                                                MessageBoxClass.ShowErrorMessage(myException1.Message, false, "NP");
                                                                return false;
                                                            }
                                                        }
                                                    }
                                                    catch (SqlException myException2)
                                                    {
                                                        // A failure of the production SUM query takes the
                                                        // same path: rollback, a message through
                                                        // MessageBoxClass, then false.
                                                        myTransaction.Rollback();
                                                        MessageBoxClass.ShowErrorMessage(myException2.Message, false, "NP");
                                                        return false;
                                                    }
                                                }
                                            }
                                            // Commits only after all twelve production values are
                                            // written. Any earlier failure has already rolled back
                                            // and returned.
                                            myTransaction.Commit();

                                            // The connection is closed and disposed explicitly
                                            // before returning. The enclosing using disposes it
                                            // again, which SqlConnection tolerates.
                                            myConnection.Close();
                                            myConnection.Dispose();
                                            return true;
                                        }
                                        catch (SqlException myException3)
                                        {
                                            // This covers a failure while looking up the previous
                                            // year's id, and any SqlException from the loop not
                                            // caught closer in.
                                            myTransaction.Rollback();
                                            MessageBoxClass.ShowErrorMessage(myException3.Message, false, "NP");
                                            return false;
                                        }
                                    }
                                }
                                catch (SqlException myException4)
                                {
                                    // This covers a failure reading the chosen year's rank. The
                                    // work table is rolled back to its earlier contents.
                                    myTransaction.Rollback();
                                    MessageBoxClass.ShowErrorMessage(myException4.Message, false, "NP");
                                    return false;
                                }
                            }
                        }
                        catch (SqlException myException5)
                        {
                            // If the DELETE/INSERT fails, the table keeps its earlier contents,
                            // and the caller does not redirect because false is returned.
                            myTransaction.Rollback();
                            MessageBoxClass.ShowErrorMessage(myException5.Message, false, "NP");
                            return false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
