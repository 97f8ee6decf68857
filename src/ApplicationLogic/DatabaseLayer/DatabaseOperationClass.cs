/*
 * Wraps ADO.NET access to a SQL Server database whose connection string is read from
 * configuration, under the name IxtaBexConnectionString, on each call. The routine methods take a
 * SqlCommand built by the caller, attach a new connection, run it, and turn SQL errors into null,
 * a "number ~ message" string, or a message shown through MessageBoxClass. The
 * application-specific methods build DELETE, COUNT, SUM and BACKUP statements and send them
 * through ExecuteNonQuery and GetScalarValue, turning empty results into zero. The organization
 * settings read one value from OrganizationInfo and fall back to a default when it cannot be read.
 * The class has no fields and every method is static, so no state carries over between calls.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    /// <summary>
    /// Callers pass in their own SqlCommand, and every method that takes one overwrites its
    /// Connection property before running it.
    /// </summary>
    public class DatabaseOperationClass
    {

        #region ROUTINE TASKS
        /// <summary>
        /// Returns the Data Table. Returns null if command is null.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(SqlCommand command)
        {
            // A null command goes straight to the final return null, without reading
            // configuration.
            if (command != null)
            {
                string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                using (SqlConnection con = new SqlConnection(connStr))
                {
                    command.Connection = con;
                    
                    // The adapter uses the command as its SelectCommand. Fill opens a closed
                    // connection and closes it again afterwards, so there is no explicit Open
                    // here.
                    using (SqlDataAdapter adpt = new SqlDataAdapter(command))
                    {
                        using (DataTable myDatatable = new DataTable())
                        {
                            try
                            {
                                // The locale is set to the invariant culture before filling, so
                                // sorting and filtering on the table do not depend on the
                                // machine's culture.
                                myDatatable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                adpt.Fill(myDatatable);
                                return myDatatable;
                            }
                            catch (SqlException )
                            {
                            }
                        }
                    }
                }
            }
            // Reached both for a null command and after a SqlException, so a caller cannot tell
            // the two apart from the result.
            return null;
        }
        /// <summary>
        /// This overload uses the caller's connection and neither opens nor disposes it. Fill
        /// leaves an already open connection open and opens and closes one that is closed.
        /// </summary>
        public static DataTable GetDataTable(SqlConnection con, SqlCommand command)
        {
            if (command != null)
            {
                command.Connection = con;
                using (SqlDataAdapter adpt = new SqlDataAdapter(command))
                {
                    using (DataTable myDatatable = new DataTable())
                    {
                        try
                        {
                            myDatatable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                            adpt.Fill(myDatatable);
                            return myDatatable;
                        }
                        catch (SqlException ) { }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For INSERT, UPDATE and DELETE, 
        /// Returns "1" on success, the error number and message on SQL errors.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string ExecuteNonQuery(SqlCommand cmd)
        {
            string result = string.Empty;
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // The connection is created outside a using block. The finally block below closes and
            // disposes it on both the success path and the error path.
            SqlConnection con = new SqlConnection(connStr);
            cmd.Connection = con;
            // CommandTimeout is in seconds, so statements get five minutes instead of the default
            // 30 seconds. This applies to every caller, including BackupDatabase.
            cmd.CommandTimeout = 300;
            try
            {
                con.Open();
                // The affected row count is ignored, so "1" only means that no SqlException
                // occurred, even when zero rows changed.
                cmd.ExecuteNonQuery();
                return "1";
            }
            catch (SqlException ex)
            {
                // For example, error number N with message M yields the string "N ~ M". Callers
                // compare the result against "1" to tell success from failure.
                result = string.Format("{0} ~ {1}", ex.Number.ToString(),
                                       ex.Message);
                return result;
            }
            finally
            {
                con.Close();
                con.Dispose();
                // The command is disposed here, so it cannot be reused after this call. Callers
                // whose using blocks dispose it again do no further work.
                cmd.Dispose();
            }
        }


        /// <summary>
        /// For SELECT COUNT(*) SQL Commands. Shows an error message when there are any SQL errors.
        /// </summary>
        /// <returns></returns>
        public static SqlCommand ExecuteScalar(SqlCommand command)
        {
            // A null command or a SqlException both end with null.
            if (command != null)
            {
                string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                using (SqlConnection con=new SqlConnection(connStr))
                {
                    command.Connection = con;
                    try
                    {
                        con.Open();
                        // The scalar value is discarded and the command object itself is returned.
                        // GetScalarValue is the method that returns the value.
                        command.ExecuteScalar();
                        return command;
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage
                                    (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    }
                }
            }
            return null;
        }

        public static object GetScalarValue(SqlCommand command)
        {
            if (command != null)
            {
                string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
                using (SqlConnection con = new SqlConnection(connStr))
                {
                    command.Connection = con;
                    try
                    {
                        con.Open();
                        // Returns the first column of the first row. This is null when there are
                        // no rows and DBNull.Value when that column holds SQL NULL.
                        return command.ExecuteScalar();
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage
                                    (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                        // After a SQL error, the error is shown to the user and null is returned.
                        // Callers that call ToString on the result will then throw.
                        return null;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the SQlDataReader object from the GetDataReader method.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static SqlDataReader GetDataReader(SqlCommand command)
        {
            if (command != null)
            {
                string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

                SqlDataReader reader = null;
                // The connection is not in a using block because it has to outlive this method
                // while the caller reads.
                SqlConnection con = new SqlConnection(connStr);
                try
                {
                    command.Connection = con;
                    command.Connection.Open();
                    // With CloseConnection, closing or disposing the returned reader also closes
                    // the connection. The caller is responsible for doing so.
                    reader = command.ExecuteReader(CommandBehavior.CloseConnection);

                    return reader;
                }
                catch (SqlException ex)
                {
                    // No reader owns the connection when opening or executing fails, so it is
                    // disposed here before the error is shown.
                    con.Dispose();
                    MessageBoxClass.ShowUserFriendlyErrorMessage
                                (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the DataView.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static DataView GetDataView(SqlCommand command)
        {
            // The view wraps the table returned by GetDataTable, with the view's default sort and
            // filter settings.
            if (command != null)
            {
                try
                {
                    // ReSharper disable UseObjectOrCollectionInitializer
                    DataView tempView=new DataView(GetDataTable(command));
                    // ReSharper restore UseObjectOrCollectionInitializer
                    {
                        return tempView;
                    }
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage
                                (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the data adapter
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static SqlDataAdapter GetDataAdapter(SqlCommand command)
        {
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            if (command != null)
            {
                // The connection is not disposed here. It stays attached to the command that the
                // returned adapter uses.
                SqlConnection con = new SqlConnection(connStr);
                {
                    try
                    {
                        command.Connection = con;

                        // Fill on the returned adapter opens and closes the attached connection
                        // itself, so the caller never needs to open it.
                        SqlDataAdapter adpt = new SqlDataAdapter(command);
                        {
                            return adpt;
                        }
                    }
                    catch (SqlException ex)
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage
                                    (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the dataset
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static DataSet GetDataSet(SqlCommand command)
        {
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;

            if (command != null)
            {
                using (SqlConnection con = new SqlConnection(connStr))
                {
                    // GetDataAdapter attaches a connection of its own to the command. The next
                    // line replaces it, and because the adapter's SelectCommand is this same
                    // command object, Fill runs on the connection owned by this using block.
                    using (SqlDataAdapter adpt = GetDataAdapter(command))
                    {
                        command.Connection = con;
                        using (DataSet myDataSet = new DataSet())
                        {
                            try
                            {
                                //Fill the dataset.
                                adpt.Fill(myDataSet);
                                // The locale is set after filling and uses the current UI culture,
                                // unlike GetDataTable, which uses the invariant culture.
                                myDataSet.Locale = System.Globalization.CultureInfo.CurrentUICulture;
                                return myDataSet;
                            }
                            catch (SqlException ex)
                            {
                                MessageBoxClass.ShowUserFriendlyErrorMessage
                                   (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion


        #region APPLICATION SPECIFIC TASKS

        /// <summary>
        ///  Emptys table and returns 1, or 0 on SQL errors.
        /// </summary>
        /// <param name="tableName">Destinaltion table's name</param>
        /// <returns>1-success</returns>
        public static int ClearTempTable(string tableName)
        {
            // The table name is inserted as text because SQL Server identifiers cannot be passed
            // as parameters. Every row in the table is deleted.
            string query = string.Format("DELETE FROM {0};", tableName);

            using (SqlCommand cmd = new SqlCommand(query))
            {

                try
                {
                    // Returns 1 even when the table was already empty. SQL errors come back from
                    // ExecuteNonQuery as a "number ~ message" string and are mapped to 0.
                    return ExecuteNonQuery(cmd) == "1" ? 1 : 0;
                }
                catch (Exception ex)
                {
                    // Exceptions other than SQL errors are shown with the "NP" tag and then
                    // rethrown to the caller.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
        /// <summary>
        /// Deletes only the rows whose UserSessionId equals loggedUserId. Rows belonging to other
        /// sessions in the same table stay untouched.
        /// </summary>
        public static int ClearTempTable(string tableName, string loggedUserId)
        {
            // Delete from the destination table. The destination table will have rows deleted ONLY the user session matches.
            string query = string.Format("DELETE FROM {0} WHERE UserSessionId=@UserSessionId;", tableName);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                // A null id is sent as an empty string, so it matches only rows whose
                // UserSessionId is empty.
                cmd.Parameters.AddWithValue("@UserSessionId", loggedUserId ?? string.Empty);

                try
                {
                    return ExecuteNonQuery(cmd) == "1" ? 1 : 0;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// /// Counts the total number of items in the table
        /// </summary>
        /// <param name="columnName">Column name to performing COUNT</param>
        /// <param name="tableName">Table name of which items are to be counted.</param>
        /// <returns>Total items</returns>
        public static string CountTotalItemsInTable(string columnName, String tableName)
        {
            string items;
            // COUNT(column) counts non-null values in that column, while passing "*" as the column
            // counts all rows.
            string query = string.Format("SELECT COUNT({0}) FROM {1};", columnName, tableName);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                try
                {
                    // COUNT yields a number such as 42, returned as "42". If GetScalarValue
                    // returns null after a SQL error, ToString throws, and the catch shows the
                    // exception and rethrows it.
                    items = GetScalarValue(cmd).ToString();
                    return items;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// Counts the total number of items in the table
        /// </summary>
        /// <param name="columnName">Column name to performing COUNT</param>
        /// <param name="tableName">Table name of which items are to be counted.</param>
        /// <param name="userSessionId">User's session id.</param>
        /// <returns>Total items, 0 on empty.</returns>
        public static string CountTotalItemsInTempTable(string columnName, String tableName, string userSessionId)
        {
            string items;
            // Counts only the rows of the given session, the same filter that ClearTempTable uses
            // with its session overload.
            string query =
                string.Format("SELECT COUNT({0}) FROM {1} WHERE UserSessionId=@UserSessionId;", columnName, tableName);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId ?? string.Empty);
                try
                {
                    items = GetScalarValue(cmd).ToString();
                    // DBNull.Value.ToString() is empty, so an empty result is reported as "0".
                    if (items == "")
                    {
                        return "0";
                    }
                    return items;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// getting sum of column with particular user id.
        /// </summary>
        /// <param name="columnName">Column name to do sum</param>
        /// <param name="tableName">Temp table to be checked.</param>
        /// <param name="userSessionId">User's session id.</param>
        /// <returns>Total sum, 0 on empty.</returns>
        public static double GetSumInTempTable(string columnName, String tableName, string userSessionId)
        {
            string items;
            // The column and table are inserted as text, and the session id goes in as a
            // parameter.
            string query =
                string.Format("SELECT SUM({0}) FROM {1} WHERE UserSessionId=@UserSessionId;", columnName, tableName);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId ?? string.Empty);
                try
                {
                    // Convert.ToString turns both null and DBNull into "". SUM over no matching
                    // rows is NULL, so a session with no rows gives 0, while rows holding 2.5 and
                    // 4 give 6.5.
                    items = Convert.ToString(GetScalarValue(cmd));
                    if (items == "")
                    {
                        return 0;
                    }
                    return Convert.ToDouble(items);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// Getting sum of column with a search condition.
        /// </summary>
        /// <param name="columnName">Column name to do sum</param>
        /// <param name="tableName">Table to be checked.</param>
        /// <param name="logic">Search condition.</param>
        /// <returns>Total sum, 0 on empty.</returns>
        public static double GetSumInTable(string columnName, String tableName, string logic)
        {
            string items;
            // The logic argument is pasted verbatim after WHERE, so it must be a complete
            // condition such as "Amount > 0".
            string query =
                string.Format("SELECT SUM({0}) FROM {1} WHERE {2};", columnName, tableName,
                              logic);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                try
                {
                    items = Convert.ToString(GetScalarValue(cmd));
                    // An empty string means SUM returned NULL because no row matched, or
                    // GetScalarValue returned null. Both cases give 0.
                    if (items == "")
                    {
                        return 0;
                    }
                    return Convert.ToDouble(items);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// /// Counts the total number of items in the table
        /// </summary>
        /// <param name="columnName">Column name to performing COUNT</param>
        /// <param name="tableName">Table name of which items are to be counted.</param>
        /// <param name="searchColumnName">Column name to be searched</param>
        /// <param name="searchValue">Column value to be matched.</param>
        /// <returns>Total items</returns>
        public static string CountTotalItemsInTableWithValue(string columnName, string tableName,
                                                                        string searchColumnName, string searchValue)
        {
            string items = string.Empty;
            // The search column is inserted as text, and the value is compared by equality through
            // a parameter.
            string query = string.Format("SELECT COUNT({0}) FROM {1} WHERE {2} = @SearchValue;",
                                         columnName, tableName, searchColumnName);

            // Not in a using block. The finally block disposes the command instead, whether the
            // count succeeds or throws.
            SqlCommand cmd = new SqlCommand(query);
            // A null search value becomes an empty string, so it counts only rows whose column
            // equals the empty string.
            cmd.Parameters.AddWithValue("@SearchValue", searchValue ?? string.Empty);
            try
            {
                items = GetScalarValue(cmd).ToString();
                return items;
            }
            catch (Exception ex)
            {
                MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                throw;
            }
            finally
            {
                 if(cmd!=null)cmd.Dispose();
            }
        }


        /// <summary>
        /// /// Counts the total number of items in the table
        /// </summary>
        /// <param name="columnName">Column name to performing COUNT</param>
        /// <param name="tableName">Table name of which items are to be counted.</param>
        /// <param name="searchLogic">Search logic</param>
        /// <returns>Total items, zero on empty.</returns>
        public static string CountTotalItemsInTableWithValue(string columnName, string tableName, string searchLogic)
        {
            string items = string.Empty;
            // searchLogic is pasted after WHERE as a complete condition, the same way as in
            // GetSumInTable.
            string query = string.Format("SELECT COUNT({0}) FROM {1} WHERE {2};",
                                         columnName, tableName, searchLogic);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                try
                {
                    items = GetScalarValue(cmd).ToString();
                    // Maps an empty result to "0", matching the documented return of zero on
                    // empty.
                    if (string.IsNullOrEmpty(items))
                    {
                        return "0";
                    }
                    return items;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }


        /// <summary>
        /// Counts the total number of items in the table with some search query.
        /// </summary>
        /// <param name="columnName">Column name to performing COUNT</param>
        /// <param name="tableName">Table name of which items are to be counted.</param>
        /// <param name="searchColumnName">Column name to be searched</param>
        /// <param name="searchQuery">Column value to be matched.</param>
        /// <returns>Total items</returns>
        public static string CountTotalItemsInTableWithSearchQuery(string columnName, string tableName,
                                                                            string searchColumnName, string searchQuery)
        {
            string items = string.Empty;
            // LIKE uses the wildcards the caller puts in the value. For example, "%abc%" counts
            // values containing abc, while "abc" with no wildcard matches only exactly abc.
            string query = string.Format("SELECT COUNT({0}) FROM {1} WHERE {2} LIKE @SearchQuery;",
                                         columnName, tableName, searchColumnName);

            SqlCommand cmd = new SqlCommand(query);
            // The parameter is typed explicitly as NVarChar rather than inferred from the value.
            cmd.Parameters.Add("@SearchQuery", SqlDbType.NVarChar).Value = searchQuery ?? string.Empty;
            try
            {
                items = GetScalarValue(cmd).ToString();
                return items;
            }
            catch (Exception ex)
            {
                MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                throw;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
        }


        /// <summary>
        /// Backs up the database.
        /// </summary>
        /// <param name="location">Backup file location.</param>
        /// <returns></returns>
        public static int BackupDatabase(string location)
        {
            // The current database name is fetched through DataExtractionClass.ExecuteQuery with
            // DB_NAME(), so the backup targets the database named by the configured connection.
            string databaseName = DataExtractionClass.ExecuteQuery("SELECT DB_NAME();");

            // The name is wrapped in brackets as an identifier. NOINIT appends to an existing
            // backup file instead of overwriting it, and STATS = 10 reports progress every 10
            // percent.
            string query = string.Format("BACKUP DATABASE [{0}] TO DISK = @Location WITH NOFORMAT, NOINIT, SKIP, NOREWIND, NOUNLOAD, STATS =10;",
                                         databaseName);

            using (SqlCommand cmd = new SqlCommand(query))
            {
                // The location is a file path as seen by the database server, because BACKUP
                // writes to disk on the server side.
                cmd.Parameters.Add("@Location", SqlDbType.NVarChar).Value = location ?? string.Empty;
                try
                {
                    // The backup runs under the 300-second timeout set in ExecuteNonQuery and
                    // returns 1 only when no SqlException occurred there.
                    return ExecuteNonQuery(cmd) == "1" ? 1 : 0;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage
                        (string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message), false, "");
                    return 0;
                }
            }
        }


        /// <summary>
        /// Tries to connect database server.
        /// </summary>
        /// <returns>True on success, false on error.</returns>
        public static bool DatabaseConnectionStatus()
        {
            // Success depends only on the query running. An empty RegInfo table still counts as
            // connected because ExecuteScalar then returns null, but a missing RegInfo table
            // reports false.
            string command = "SELECT RegId FROM RegInfo;";

            // ReSharper disable AssignNullToNotNullAttribute
            string connStr = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            // ReSharper restore AssignNullToNotNullAttribute
            using (SqlConnection con = new SqlConnection(connStr))
            using (SqlCommand cmd = new SqlCommand(command, con))
            {
                try
                {
                    con.Open();
                    cmd.ExecuteScalar();
                    return true;
                }
                catch (SqlException)
                {
                    // Only SqlException is caught. The message is HTML with connection
                    // troubleshooting steps and is shown with the "NP" tag.
                    MessageBoxClass.ShowErrorMessage("<b>Could not connect to database server!</b> <br/>1. Check web.config for proper connection string. <br/>2. Try re-installing database server.", true, "NP");
                    return false;
                }
            }
        }
        #endregion
        
        
        #region ORGANIZATION SETTINGS

        /// <summary>
        /// If item is locked, it can't be edited/deleted/modifed.
        /// </summary>
        /// <returns>True on item lock, False on non lock.</returns>
        public static bool IsLockedForUpdate()
        {
            const string sql = "SELECT IsLockedForUpdate FROM OrganizationInfo;";
            SqlCommand cmd = new SqlCommand(sql);
            try
            {
                // Only the first row of OrganizationInfo is read. A null result, from no rows or a
                // SQL error, converts to false, and a NULL column value makes Convert.ToBoolean
                // throw, which the catch below also turns into false.
                return Convert.ToBoolean(GetScalarValue(cmd));
            }
            catch (Exception)
            {
                // Any failure reports the item as not locked, so edits are allowed when the
                // setting cannot be read.
                return false;
            }
            finally
            {
                 if(cmd!=null)cmd.Dispose();
            }
        }


        /// <summary>
        /// Gets language package
        /// </summary>
        /// <returns></returns>
        public static string GetLangPack()
        {
            const string sql = "SELECT LanguagePackage FROM OrganizationInfo;";
            SqlCommand cmd = new SqlCommand(sql);
            try
            {
                string value = Convert.ToString(GetScalarValue(cmd));
                // A null, DBNull, empty or whitespace-only value falls back to "NP", as does any
                // exception below.
                return !string.IsNullOrWhiteSpace(value) ? value : "NP";
            }
            catch (Exception)
            {
                return "NP";
            }
            finally
            {
                // Disposing in finally covers both the normal return and the fallback path.
                if (cmd != null)cmd.Dispose();
            }
        }
        #endregion
    }
}
