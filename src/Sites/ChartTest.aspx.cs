/*
 * Serves chart data to client script. getChartData is a page method that picks one of seven report
 * builders by a short code. Each builder runs a fixed aggregate SQL query over the
 * IxtaBexConnectionString connection and turns the rows into JavaScript-style array literals.
 * Every builder takes the same path: open a connection, fill a DataSet, append one quoted label
 * and one raw value per row into two StringBuilders, close both arrays, and return them as
 * consecutive list entries. The builders share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Text;

namespace IxtaBex.Sites
{
    public partial class ChartTest : System.Web.UI.Page
    {

        /// <summary>
        /// Marked as a page method, so client script can post reportType and userSessionId and get
        /// the returned list back serialized as a JSON array of strings. Codes are compared
        /// case-sensitively with ==, so "mcc" or a null code falls through to the final else.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<String> getChartData(string reportType, string userSessionId) 
        {
            if (reportType == "MCC")
            {
                return MonthlyCashCollectionReport();
            }
            else if (reportType == "DCC")
            {
                return DailyCashCollectionReport();
            }
            else if (reportType == "YCC")
            {
                return YearlyCashCollectionReport();
            }
            else if (reportType == "LCC")
            {
                return LiveCashCollectionReport();

            }
            else if (reportType == "TLCC")
            {
                return TestLiveCashCollectionReport();
            }
            else if (reportType == "GR")
            {
                return GenderWiseReport();
            }
            else if (reportType == "WPD")
            {
                return WaterProductionDistribution();
            }
            else
            {
                // An unknown code gets a one-element list rather than null or an empty list, so
                // the caller still receives an array.
                return new List<String> { "" };
            }
        }
        /// <summary>
        /// Totals TotalAmount per TariffName from CustomerLedgerView. The query has no date
        /// condition, so each tariff's sum covers every ledger row that passes the
        /// OnlinePaymentTranId filter. Returns the label array at index 0 and the value array at
        /// index 1; for example, two tariffs A and B give the label string "['A','B']".
        /// </summary>
        public static List<String> DailyCashCollectionReport()
        {
            List <String> templist = new List<String>();

            // The connection string is read on every call. If the entry is missing, the indexer
            // returns null and the .ConnectionString access throws NullReferenceException.
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                // The connection is opened explicitly and stays open until its using block ends.
                // Fill leaves an already open connection open rather than opening and closing it
                // itself.
                conn.Open();

                // Rows whose OnlinePaymentTranId is NULL are excluded as well, because NULL = ''
                // is not true in SQL.
                string s = "SELECT \r\n\t                            TariffName, SUM(TotalAmount) AS TotalAmount\r\n                            FROM CustomerLedgerView \r\n                            WHERE OnlinePaymentTranId = '' \r\n                            GROUP BY TariffName;";

                using (SqlCommand comm = new SqlCommand(s, conn))
                { 
                
                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet()) 
                        {
                            // Fill still creates the first table when the query returns no rows,
                            // so ds.Tables[0] exists and the loop below simply does not run.
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            // Both builders start with "[" so that an empty result still ends as
                            // the literal "[]" after the trim and close steps below.
                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // Each label is wrapped in single quotes and each entry, label or
                                // value, is followed by a comma. Values are written unquoted as
                                // the column's ToString text.
                                xLabels.Append(String.Format("'{0}',", row["TariffName"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["TotalAmount"].ToString()));
                            }

                            // Removes the trailing comma only when at least one row was appended.
                            // With no rows the length is 1, just "[", which must not be cut.
                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            // Trace for rows A and B: "['A','B'," loses its last comma to become
                            // "['A','B'" and then gets its closing bracket.
                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            // Index 0 holds the labels and index 1 the values. The two arrays
                            // match position by position because both were filled in the same
                            // loop.
                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            // Returning from inside the nested using blocks still disposes the
                            // DataSet, adapter, command and connection on the way out.
                            return templist;
                        }


                    }

                }

            }

        }

        /// <summary>
        /// Sums collections per DateBs/DateAd pair from TempCashCollectionReport by adding
        /// SUM(TotalAmount) and SUM(AdvanceAmount). For example, a date with TotalAmount rows 100
        /// and 200 and one AdvanceAmount of 50 yields 350. In SQL, if either SUM is NULL for a
        /// group, the added total is NULL.
        /// </summary>
        public static List<String> MonthlyCashCollectionReport()
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                // Groups by both date columns but orders by DateAD, so points come out in DateAD
                // order while the label shown is DateBs.
                string s = "SELECT \r\n\t                            DateBs, DateAd, SUM(TotalAmount) + SUM(AdvanceAmount) AS TotalAmount\r\n                            FROM TempCashCollectionReport\r\n                            WHERE OnlinePaymentTranId = '' \r\n                            GROUP BY DateBS, DateAD\r\n                            ORDER BY DateAD";

                using (SqlCommand comm = new SqlCommand(s, conn))
                {
                        
                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {                      
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // Only DateBs becomes the label; DateAd is used solely for
                                // grouping and ordering.
                                xLabels.Append(String.Format("'{0}',", row["DateBs"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["TotalAmount"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            return templist;
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Uses the same TotalAmount plus AdvanceAmount sum and OnlinePaymentTranId filter as the
        /// monthly builder, but produces one point per MonthId/MonthName pair from
        /// TempCashCollectionReport.
        /// </summary>
        public static List<String> YearlyCashCollectionReport()
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                string s = "SELECT \r\n\t                            MonthId, MonthName, SUM(TotalAmount) + SUM(AdvanceAmount) AS TotalAmount\r\n                            FROM TempCashCollectionReport\r\n                            WHERE OnlinePaymentTranId = '' \r\n                            GROUP BY MonthId, MonthName\r\n                            ORDER BY MonthId;";

                using (SqlCommand comm = new SqlCommand(s, conn))
                {

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // MonthName is the label while MonthId sets the order, so months
                                // appear by id rather than alphabetically.
                                xLabels.Append(String.Format("'{0}',", row["MonthName"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["TotalAmount"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            return templist;
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Counts rows per GenderName from CustomerInfoView. COUNT(CustomerId) skips rows whose
        /// CustomerId is NULL, and rows with a NULL GenderName form their own group. With 120 rows
        /// of one gender and 95 of another, the values string is "[120,95]" in whatever order the
        /// server returns, since the query has no ORDER BY.
        /// </summary>
        public static List<String> GenderWiseReport()
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                string s = "SELECT \r\n\t                            GenderName, COUNT(CustomerId) AS Numbers\r\n                            FROM CustomerInfoView\r\n                            GROUP BY GenderName;";
                

                using (SqlCommand comm = new SqlCommand(s, conn))
                {

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels.Append(String.Format("'{0}',", row["GenderName"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["Numbers"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            return templist;
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Lists individual receipts rather than totals: one point per CustomerLedgerView row dated
        /// today that passes the OnlinePaymentTranId filter. Nothing is grouped, so a receipt
        /// number that appears on several rows becomes several points with the same label.
        /// </summary>
        public static List<String> LiveCashCollectionReport()
        {
            List<String> templist = new List<String>();
            
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                // DateAD is compared with the database server's current date, with its time part
                // removed by CAST(GETDATE() AS DATE). The date comes from the server's clock, not
                // the web server's.
                string s = "SELECT \r\n                                ReceiptNumber, PaidAmount\r\n                                FROM CustomerLedgerView \r\n                                WHERE OnlinePaymentTranId = '' AND DateAD = CAST(GETDATE() AS DATE)                         \r\n                                ;";


                using (SqlCommand comm = new SqlCommand(s, conn))
                {

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels.Append(String.Format("'{0}',", row["ReceiptNumber"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["PaidAmount"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());                        

                            return templist;
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Has the same output shape as the live builder, but reads every row of TestTable with no
        /// filter, grouping or ordering.
        /// </summary>
        public static List<String> TestLiveCashCollectionReport()
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                string s = "SELECT \r\n                                ReceiptNumber, PaidAmount\r\n                                FROM TestTable;";


                using (SqlCommand comm = new SqlCommand(s, conn))
                {

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels.Append(String.Format("'{0}',", row["ReceiptNumber"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["PaidAmount"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            return templist;
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Builds two series over the same TempUnitConsumption rows, summed per MonthId/MonthName
        /// and ordered by MonthId. Returns four strings: labels, TotalUnit values, labels again,
        /// and TotalProductionUnit values.
        /// </summary>
        public static List<String> WaterProductionDistribution()
        {
            List<String> templist = new List<String>();

            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            using (SqlConnection conn = new SqlConnection(connStr))
            {

                conn.Open();

                // This query has no OnlinePaymentTranId condition, so every row of
                // TempUnitConsumption contributes to both sums.
                string s = "SELECT \r\n\t                            MonthId, MonthName, SUM(TotalUnit) AS TotalUnit, SUM(TotalProductionUnit) AS TotalProductionUnit\r\n                            FROM TempUnitConsumption                            \r\n                            GROUP BY MonthId, MonthName\r\n                            ORDER BY MonthId;";

                using (SqlCommand comm = new SqlCommand(s, conn))
                {

                    using (SqlDataAdapter da = new SqlDataAdapter(comm))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);

                            StringBuilder xLabels = new StringBuilder();
                            StringBuilder yDataValues = new StringBuilder();

                            xLabels.Append("[");
                            yDataValues.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels.Append(String.Format("'{0}',", row["MonthName"].ToString()));
                                yDataValues.Append(String.Format("{0},", row["TotalUnit"].ToString()));
                            }

                            if (yDataValues.Length > 1) yDataValues.Length--;
                            yDataValues.Append("]");

                            if (xLabels.Length > 1) xLabels.Length--;
                            xLabels.Append("]");

                            templist.Add(xLabels.ToString());
                            templist.Add(yDataValues.ToString());

                            // A second pass over the same filled table. Because it reads the same
                            // rows in the same order, xLabels1 ends up identical to xLabels, and
                            // each series is paired with its own copy of the labels.
                            StringBuilder xLabels1 = new StringBuilder();
                            StringBuilder yDataValues1 = new StringBuilder();

                            xLabels1.Append("[");
                            yDataValues1.Append("[");

                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                xLabels1.Append(String.Format("'{0}',", row["MonthName"].ToString()));
                                yDataValues1.Append(String.Format("{0},", row["TotalProductionUnit"].ToString()));
                            }

                            if (yDataValues1.Length > 1) yDataValues1.Length--;
                            yDataValues1.Append("]");

                            if (xLabels1.Length > 1) xLabels1.Length--;
                            xLabels1.Append("]");

                            // These two entries land at indexes 2 and 3, after the TotalUnit pair
                            // at indexes 0 and 1.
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
