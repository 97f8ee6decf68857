/*
 * Turns one user session's rows in TempUnitConsumption into monthly chart series that page script
 * fetches. getChartData routes a report code to a builder, and WaterProductionDistribution runs a
 * grouped query and renders the results as bracketed array text. The caller gets four strings in a
 * fixed order: labels and production totals, then labels and total units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Text;
using IxtaBex.ApplicationLogic;

namespace IxtaBex.Sites.Charts
{
    public partial class DualChart : BasePageClass
    {
        /// <summary>
        /// Page method exposed to client script; only the report code "WPD" produces data.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<String> getChartData(string reportType, string userSessionId)
        {
            if (reportType == "WPD") 
            {
                return WaterProductionDistribution(userSessionId);
            }
            else
            {
                // Any other code returns one empty string instead of four arrays, so callers
                // should check the count before indexing.
                return new List<String> { "" };
            }
        }

        /// <summary>
        /// Returns labels, production values, labels again and total units, all built from the same
        /// filled table.
        /// </summary>
        public static List<String> WaterProductionDistribution(string userSessionId)
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                // Grouping by MonthId and MonthName gives one summed row per month; ordering by
                // MonthId keeps labels and values aligned in month order.
                string s = "SELECT \r\n\t                            MonthId, MonthName, SUM(TotalUnit) AS TotalUnit, SUM(TotalProductionUnit) AS TotalProductionUnit\r\n                            FROM TempUnitConsumption                            \r\n                            WHERE UserSessionId=@UserSessionId\r\n                            GROUP BY MonthId, MonthName\r\n                            ORDER BY MonthId;";

                using (SqlCommand comm = new SqlCommand(s, conn))
                {
                    // The session id is passed as a parameter, so it becomes a value in the filter
                    // rather than part of the SQL text.
                    comm.Parameters.AddWithValue("@UserSessionId", userSessionId);

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            // Labels are quoted and values left bare, so rows Jan 10 and Feb 20
                            // give "['Jan','Feb']" and "[10,20]".
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels.Append(String.Format("'{0}',", row["MonthName"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["TotalProductionUnit"].ToString()));
                            }

                            // Drops the trailing comma; with no rows only "[" is present, so the
                            // result is "[]".
                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            // Second pass over the same rows, reading TotalUnit for the second
                            // series.
                            StringBuilder xLabels1 = new StringBuilder();
                            StringBuilder yDataValues1 = new StringBuilder();

                            xLabels1.Append("[");
                            yDataValues1.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels1.Append(String.Format("'{0}',", row["MonthName"].ToString()));
                                yDataValues1.Append(String.Format("{0},", row["TotalUnit"].ToString()));
                            }

                            if (yDataValues1.Length > 1) yDataValues1.Length--;
                            yDataValues1.Append("]");

                            if (xLabels1.Length > 1) xLabels1.Length--;
                            xLabels1.Append("]");

                            // The third and fourth entries must follow the first two so positions
                            // stay fixed.
                            templist.Add(xLabels1.ToString());
                            templist.Add(yDataValues1.ToString());

                            return templist;
                        }

                    }

                }

            }

        }

    }
}
