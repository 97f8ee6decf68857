/*
 * Wraps single-value reads and a few free-form statements against the application's SQL Server
 * database in static helpers. Almost every method builds a SqlCommand, hands it to
 * DatabaseOperationClass for execution, and converts the scalar that comes back. Empty results and
 * failures map to method-specific fallbacks such as "0", "", "Not Available", "Not Found" or
 * false. Failures are usually reported through MessageBoxClass before the fallback is returned,
 * while some methods show the message and rethrow instead. The server-date helpers build on one
 * another: GetServerDate and GetServerTime feed FormProcessingClass conversion. No state is shared
 * between calls, and each method creates and disposes its own command.
 */
using System;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Asks the database server for GETDATE(), so the value follows the server's clock and time
        /// zone rather than the local machine's. There is no catch, so any execution or conversion
        /// error propagates to the caller.
        /// </summary>
        public static DateTime GetServerDate()
        {
            const string commandText = "SELECT GETDATE();";
            using (var cmd = new SqlCommand(commandText))
            {
                return Convert.ToDateTime(DatabaseOperationClass.GetScalarValue(cmd));
            }
        }

        /// <summary>
        /// Fetches the server date and returns whatever string
        /// FormProcessingClass.ConvertToNepaliDate makes of it. The full DateTime, time of day
        /// included, is passed to the converter, and database errors propagate because there is no
        /// catch.
        /// </summary>
        public static string GetServerDateBS()
        {
            var serverAdDateString = GetServerDate();

            var serverBsDateString = FormProcessingClass.ConvertToNepaliDate(serverAdDateString); 
            return serverBsDateString;
        }

        /// <summary>
        /// Returns the server's time of day as hours and minutes only. CONVERT to time gives text
        /// such as 14:05:33.1230000 when treated as a string, LEFT keeps the first five characters
        /// (14:05), and LTRIM drops any leading spaces.
        /// </summary>
        public static string GetServerTime()
        {
            const string commandText = "SELECT LTRIM(LEFT(Convert(Time, GETDATE()),5)) AS SystemTime;";
            using (var cmd = new SqlCommand(commandText))
            {
                return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
            }
        }

        /// <summary>
        /// Joins the converted server date and the HH:mm server time with one space, for example a
        /// converted date followed by 14:05. It makes two separate round trips, one through each
        /// helper.
        /// </summary>
        public static string GetServerDateTimeBS()
        {
            var serverAdDateString = GetServerDate(); 
            var serverTimeString = GetServerTime();

            var serverBsDateString = FormProcessingClass.ConvertToNepaliDate(serverAdDateString);
            return $"{serverBsDateString} {serverTimeString}";
        }

        /// <summary>
        /// Runs caller-supplied SQL text verbatim and returns its scalar as a string, so the caller
        /// is responsible for the whole statement.
        /// </summary>
        public static string ExecuteQuery(string sqlQuery)
        {
            var result = string.Empty;
            var commandText = sqlQuery;
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // Convert.ToString gives an empty string for a null or DBNull scalar, and that
                    // case is reported as "0", so an empty result and a stored zero look the same.
                    return result == "" ? "0" : result;
                }
                catch (Exception)
                {
                    // Every exception type is swallowed here without a message, so callers that
                    // parse the result as a number must first check for this text.
                    return "Not Available";
                }
            }
        }

        /// <summary>
        /// Reads the flag from OrganizationInfo with no WHERE clause, so it takes a single value
        /// from whatever row the read returns. Any exception is shown and turned into false, which
        /// looks the same as a stored false.
        /// </summary>
        public static bool IsLockDownReading()
        {
            const string commandText = "SELECT IsReadingPostByLockdownMethod FROM OrganizationInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                     return false;
                }
            }
        }

        /// <summary>
        /// Reads the per-user ShowWhatsNew flag, with the user id bound as a parameter.
        /// Convert.ToBoolean turns a null scalar into false, while DBNull throws
        /// InvalidCastException, which the catch also turns into false after showing the message.
        /// </summary>
        public static bool ShowWhatsNew(string userId)
        {
            const string commandText = "SELECT ShowWhatsNew FROM Users WHERE UserId=@UserId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads Status from RegInfo as a boolean. Any failure is shown and yields false, the same
        /// value as a stored false.
        /// </summary>
        public static bool GetLicenseStatus()
        {
            const string commandText = "SELECT Status FROM RegInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ShowWhatsNew but reads the ShowNews column for the given
        /// user id.
        /// </summary>
        public static bool ShowNews(string userId)
        {
            const string commandText = "SELECT ShowNews FROM Users WHERE UserId=@UserId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds SUM(column) FROM table WHERE logic by plain string formatting, so all three
        /// arguments go into the statement as raw SQL. For example, ("Amount", "Ledger",
        /// "FiscalYearId=3") gives SELECT SUM(Amount) FROM Ledger WHERE FiscalYearId=3;.
        /// searchQueryLogic must be a complete predicate, because an empty string leaves WHERE with
        /// nothing after it and the statement fails.
        /// </summary>
        public static string GetTotalSumFromTable(string columnName, string tableName, string searchQueryLogic)
        {
            string commandText =
                string.Format("SELECT SUM({0}) FROM {1} WHERE {2};", columnName, tableName, searchQueryLogic);
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // SUM over zero matching rows returns NULL, which converts to an empty string
                    // and is reported as "0".
                    return result == "" ? "0" : result;
                }
                catch(Exception exception)
                {
                    // The error is shown and then rethrown, so the caller still receives the
                    // original exception rather than a fallback value.
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes caller-supplied SQL text without reading rows and reduces the outcome to the
        /// string "1" or "0".
        /// </summary>
        public static string ExecuteNoResultQuery(string sqlQuery)
        {
            var result = string.Empty;
            var commandText = sqlQuery;
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    result = DatabaseOperationClass.ExecuteNonQuery(cmd);
                    // DatabaseOperationClass.ExecuteNonQuery reports its outcome as a string, and
                    // only the exact text "1" counts as success.
                    if (result == "1")
                    {
                        return "1";
                    }
                    // Any other returned string is treated as an error text, shown to the user,
                    // and reduced to "0".
                    MessageBoxClass.ShowUserFriendlyErrorMessage(result, false, "");
                    return "0";
                }
                catch (SqlException exc)
                {
                    MessageBoxClass.ShowErrorMessage(exc.Message, true, "NP");
                    return "0";
                }
            }
        }

        /// <summary>
        /// Works like ExecuteQuery, except that an empty result and a SqlException both come back
        /// as "0" with no message. A failed query therefore cannot be told apart from a zero or
        /// empty value, and non-SQL exceptions propagate.
        /// </summary>
        public static string ExecuteResultQuery(string sqlQuery)
        {
            var result = string.Empty;
            var commandText = sqlQuery;
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result == "" ? "0" : result;
                }
                catch (SqlException)
                {
                    return "0";
                }
            }
        }

        /// <summary>
        /// Returns BackupDate as text with no parsing, so the format is whatever Convert.ToString
        /// produces for the stored type under the current culture. Failures show a message and
        /// return an empty string.
        /// </summary>
        public static string GetLastBackupDate()
        {
            const string commandText = "SELECT BackupDate FROM DBBackupDate;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Descending Id order puts the highest-Id row first, and that is the row a single-value
        /// read takes. An empty value and any failure both map to "Not Available".
        /// </summary>
        public static string GetDBUpdateVersion()
        {
            const string commandText = "SELECT VersionNumber FROM DBUpdateHistory ORDER BY Id DESC;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    const string result = "Not Available";
                    var srt = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return srt != "" ? srt : result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Available";
                }
            }
        }

        /// <summary>
        /// Produces the same SUM query as GetTotalSumFromTable but takes the table name first and
        /// the column second. Passing arguments in the other method's order yields SUM(tableName)
        /// FROM columnName. Empty sums become "0", and failures are shown and rethrown.
        /// </summary>
        public static string GetTotalCalculatedAmount(string tableName, string columnName, string logicQuery)
        {
            string commandText = string.Format("SELECT SUM({0}) FROM {1} WHERE {2};", columnName, tableName, logicQuery);
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result == "" ? "0" : result;
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Maps a month serial value to its MonthId through NepaliMonths, binding monthSN as a
        /// parameter. A missing row and a failure both give an empty string, and only the failure
        /// shows a message.
        /// </summary>
        public static string GetNepaliMonthId(string monthSN)
        {
            string result = string.Empty;
            const string commandText = "SELECT MonthId FROM NepaliMonths WHERE MonthSN=@MonthSN;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@MonthSN", monthSN);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }

            }
        }

        /// <summary>
        /// Performs the same lookup as the overload above, but on the caller's open connection
        /// inside the caller's transaction. It calls ExecuteScalar directly instead of going
        /// through DatabaseOperationClass, so it can see rows that transaction has written but not
        /// yet committed. The caller owns the connection and the transaction, and the using block
        /// disposes only the command.
        /// </summary>
        public static string GetNepaliMonthId(SqlConnection con, SqlTransaction tran, string monthSN)
        {
            string result = string.Empty;
            const string commandText = "SELECT MonthId FROM NepaliMonths WHERE MonthSN=@MonthSN;";
            using (var cmd = new SqlCommand(commandText, con, tran))
            {
                cmd.Parameters.AddWithValue("@MonthSN", monthSN);
                try
                {
                    result = Convert.ToString(cmd.ExecuteScalar());
                    return result;
                }
                catch (Exception exception)
                {
                     // The exception is swallowed here and an empty string is returned, so
                     // committing or rolling back the transaction is left entirely to the caller.
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }

            }
        }

        /// <summary>
        /// Finds the nearest FiscalYearId below the given one. With ids 3, 5 and 7, passing 5
        /// yields 3, while passing 3 matches nothing and that empty result is returned as "0". A
        /// failure instead returns an empty string after showing the message, so callers see two
        /// different fallbacks.
        /// </summary>
        public static string GetPreviousFiscalYearId(string currentFiscalYearId)
        {
            string result = string.Empty;
            const string commandText = @"SELECT TOP(1) FiscalYearId FROM FiscalYears
                            WHERE FiscalYearId < @FiscalYearId ORDER BY FiscalYearId DESC;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result == "" ? "0" : result;
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Mirrors GetPreviousFiscalYearId, taking the nearest id above the given one in ascending
        /// order. With ids 3, 5 and 7, passing 5 yields 7 and passing 7 yields "0". Failures return
        /// an empty string.
        /// </summary>
        public static string GetNextFiscalYearId(string currentFiscalYearId)
        {
            string result = string.Empty;
            const string commandText = @"SELECT TOP(1) FiscalYearId FROM FiscalYears
                            WHERE FiscalYearId > @FiscalYearId ORDER BY FiscalYearId ASC;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", currentFiscalYearId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result == "" ? "0" : result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads OrganizationName with no filter, so a single value comes from the table. An empty
        /// table and a failure both end as an empty string, and only the failure shows a message.
        /// </summary>
        public static string GetOrganizationName()
        {
            const string commandText = "SELECT OrganizationName FROM OrganizationInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }

            }
        }

        /// <summary>
        /// Follows the same unfiltered single-value read as GetOrganizationName for the
        /// OrganizationAddress column, with the same empty-string fallbacks.
        /// </summary>
        public static string GetOrganizationAddress()
        {
            const string commandText = "SELECT OrganizationAddress FROM OrganizationInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    string result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }

            }
        }

        /// <summary>
        /// Reads the OrganizationAppName column. A missing value and a failure both give an empty
        /// string.
        /// </summary>
        public static string GetOrganizationShortName()
        {
            const string commandText = "SELECT OrganizationAppName FROM OrganizationInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads three RegInfo columns in one query into a fixed three-slot array: index 0 is CVI,
        /// index 1 is Type and index 2 is CRMLabCustomerId. Only the first row is used, and with no
        /// rows every slot holds an empty string. No catch is present, so database errors
        /// propagate, unlike the single-column getters that follow.
        /// </summary>
        public static string[] GetProductDetails()
        {
            var productInfo = new string[3];
            const string commandText = "SELECT CVI, Type, CRMLabCustomerId FROM RegInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                // The DataTable is disposed when this block ends, but the array already holds the
                // converted string values.
                using (var dtTable = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        productInfo[0] = Convert.ToString(dtTable.Rows[0]["CVI"]); 
                        productInfo[1] = Convert.ToString(dtTable.Rows[0]["Type"]);
                        productInfo[2] = Convert.ToString(dtTable.Rows[0]["CRMLabCustomerId"]);
                    }
                    else
                    {
                        productInfo[0] = "";
                        productInfo[1] = "";
                        productInfo[2] = "";
                    }
                    return productInfo;
                }
            }
        }

        /// <summary>
        /// Single-column counterpart of slot 0 in GetProductDetails. An empty value and a failure
        /// both give "Not Available".
        /// </summary>
        public static string GetCVI()
        {
            const string commandText = "SELECT CVI FROM RegInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != "" ? result : "Not Available";
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Available";
                }
            }
        }

        /// <summary>
        /// An empty value maps to "0", but a failure maps to "Not Available". Callers that parse
        /// this as a number need to handle the text fallback.
        /// </summary>
        public static string GetCRMLabId()
        {
            const string commandText = "SELECT CRMLabCustomerId FROM RegInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != "" ? result : "0";
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Available";
                }
            }
        }

        /// <summary>
        /// Single-column counterpart of slot 1 in GetProductDetails. An empty value and a failure
        /// both map to "Not Available".
        /// </summary>
        public static string GetProductType()
        {
            const string commandText = "SELECT Type FROM RegInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != "" ? result : "Not Available";
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Available";
                }
            }
        }

        /// <summary>
        /// Looks up the stored path for a report name. A missing row and a failure both return "Not
        /// Found", so callers compare against that text rather than testing for empty.
        /// </summary>
        public static string GetReportPath(string reportName)
        {
            const string commandText = "SELECT ReportPath FROM Reports WHERE ReportName=@ReportName;;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@ReportName", reportName);
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != "" ? result : "Not Found";
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Found";
                }
            }
        }

        /// <summary>
        /// Cheque counterpart of GetReportPath, keyed by ChequeId and using the same "Not Found"
        /// fallback for a missing row or a failure.
        /// </summary>
        public static string GetChequeReportPath(string chequeId)
        {
            const string commandText = "SELECT ChequePath FROM Cheques WHERE ChequeId=@ChequeId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@ChequeId", chequeId);
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != "" ? result : "Not Found";
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Found";
                }
            }
        }

        /// <summary>
        /// Accepts an entry date only if it is not earlier than the latest DateAD already in
        /// CustomerLedgers. MAX always returns one row, so TOP 1 does not change the result.
        /// </summary>
        public static bool IsValidDateForBilling(DateTime entryDate)
        {
            const string commandText = "SELECT TOP 1 MAX(DateAD) FROM CustomerLedgers;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var serverLastDate = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // With no ledger rows MAX is NULL, the text is empty, and any date is
                    // accepted.
                    if (string.IsNullOrWhiteSpace(serverLastDate))
                    {
                        return true;
                    }
                    // The value passes through a string and back, so Convert.ToDateTime parses it
                    // with the current culture. The comparison uses >= and includes the time of
                    // day, so an entry exactly equal to the latest stored value is accepted.
                    var lastDate = Convert.ToDateTime(serverLastDate);
                    return entryDate >= lastDate;
                }
                catch (SqlException exception)
                {
                     MessageBoxClass.ShowUserFriendlyErrorMessage(exception.Message, false, "");
                    return false;
                }
            }
        }

        /// <summary>
        /// Applies the same check as IsValidDateForBilling to the AdditionalCashReceipt table. An
        /// empty table accepts any date; otherwise entryDate must be on or after the latest DateAD.
        /// </summary>
        public static bool IsValidDateForAdditionalBilling(DateTime entryDate)
        {
            const string commandText = "SELECT TOP 1 MAX(DateAD) FROM AdditionalCashReceipt;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var serverLastDate = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (string.IsNullOrWhiteSpace(serverLastDate))
                    {
                        return true;
                    }
                    var lastDate = Convert.ToDateTime(serverLastDate);
                    return entryDate >= lastDate;
                }
                catch (SqlException exception)
                {
                     MessageBoxClass.ShowUserFriendlyErrorMessage(exception.Message, false, "");
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the stored topic text lower-cased with the current culture, and an empty value
        /// stays empty. A failure returns "Not Found" with its original casing.
        /// </summary>
        public static string GetFirebaseNoticeTopics()
        {
            const string commandText = "SELECT FirebaseNoticeTopics FROM OrganizationInfo;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd)).ToLower();
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "Not Found";
                }
            }
        }

        /// <summary>
        /// Returns the full name for a user id. A missing user and a failure both give an empty
        /// string.
        /// </summary>
        public static string GetUserName(string userId)
        {
            string result = string.Empty;
            const string commandText = "SELECT FullName FROM Users WHERE UserId=@UserId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads a per-user boolean flag. Failures, including an InvalidCastException from a DBNull
        /// value, become false after a message.
        /// </summary>
        public static bool ShowHeaderInReport(string userId)
        {
            const string commandText = "SELECT ShowHeaderInReport FROM Users WHERE UserId=@UserId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the user's PhotoStorageId as text, empty when no row matches. Errors are shown
        /// and then rethrown rather than replaced by a fallback.
        /// </summary>
        public static string GetPhotoStorageId(string userId)
        {
            string result = string.Empty;
            const string commandText = "SELECT PhotoStorageId FROM Users WHERE UserId=@UserId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserId", userId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Finds an account head by an exact N'' Unicode name literal, so the Devanagari text is
        /// compared as nvarchar. Convert.ToInt32 turns a null scalar into 0, which is returned as
        /// "0". A DBNull or non-numeric value throws, and that error is shown and rethrown.
        /// </summary>
        public static string GetCapitalFundAccountId()
        {
            const string commandText = "SELECT AccountHeadId FROM AccountHeads WHERE AccountHeadName=N'पुँजी कोष';";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    if (result == 0)
                    {
                        return "0";
                    }
                    return result.ToString();
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Performs the same lookup for a different account-head name literal. Here a zero result,
        /// including a null scalar converted by Convert.ToInt32, falls back to "2" instead of "0".
        /// </summary>
        public static string GetCapitalAccountId()
        {
            const string commandText = "SELECT AccountHeadId FROM AccountHeads WHERE AccountHeadName=N'पूँजी';";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    if (result == 0)
                    {
                        return "2";
                    }
                    return result.ToString();
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// isParentAccount chooses both the WHERE column and the parameter name, and the two if
        /// blocks must stay paired, since a query naming one parameter while only the other is
        /// bound fails at execution. In parent mode the id is matched against ParentAccountHeadId,
        /// so several child rows can match and only one value comes back. An empty result becomes
        /// "0", and failures are shown and rethrown.
        /// </summary>
        public static string GetAccountType(string accountHeadId, bool isParentAccount)
        {
            string commandText;
            if (isParentAccount)
            {
                commandText = "SELECT AccountType FROM AccountHeads WHERE ParentAccountHeadId=@ParentAccountHeadId;";
            }
            else
            {
                commandText = "SELECT AccountType FROM AccountHeads WHERE AccountHeadId=@AccountHeadId;";
            }
            using (var cmd = new SqlCommand(commandText))
            {
                if (isParentAccount)
                {
                    cmd.Parameters.AddWithValue("@ParentAccountHeadId", accountHeadId);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                }

                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result == "" ? "0" : result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Finds the account head mapped to a payroll particulars id. A null scalar converts to 0
        /// and is returned as "0", while errors are shown and rethrown.
        /// </summary>
        public static string GetAccountHeadIdForPayrollMapping(string payrollParticularsId)
        {
            const string commandText = "SELECT AccountHeadId FROM AccountHeads WHERE PayrollParticularsId=@PayrollParticularsId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@PayrollParticularsId", payrollParticularsId);
                try
                {
                    var result = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    if (result == 0)
                    {
                        return "0";
                    }
                    return result.ToString();
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Returns the name of the account head mapped to a payroll particulars id. A missing
        /// mapping gives an empty string, and errors are shown and rethrown.
        /// </summary>
        public static string GetAccountHeadNameForPayrollMapping(string payrollParticularsId)
        {
            const string commandText = "SELECT AccountHeadName FROM AccountHeads WHERE PayrollParticularsId=@PayrollParticularsId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@PayrollParticularsId", payrollParticularsId);
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                    MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Uses the same name lookup as GetCapitalFundAccountId. A non-zero id counts as present,
        /// and a null scalar, converted to 0, counts as absent.
        /// </summary>
        public static bool IsCapitalFundAccountExists()
        {
            const string commandText = "SELECT AccountHeadId FROM AccountHeads WHERE AccountHeadName=N'पुँजी कोष';";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    return result != 0;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, false, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Returns the highest FiscalYearRank as text. With an empty FiscalYears table MAX is NULL
        /// and "0" is returned, while errors are shown and rethrown.
        /// </summary>
        public static string GetMaxFiscalYearRank()
        {
            const string commandText = "SELECT MAX(FiscalYearRank) FROM FiscalYears;";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result=="" ? "0" : result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }

            }
        }

        /// <summary>
        /// Reads the FiscalYearId flagged IsActive='1' as an int, and a null scalar converts to 0.
        /// If several rows are flagged, one value comes back without any check.
        /// </summary>
        public static int GetCurrentFiscalYearId()
        {
            const string commandText = "SELECT FiscalYearId FROM FiscalYears WHERE IsActive='1';";
            using (var cmd = new SqlCommand(commandText))
            {
                try
                {
                    var result = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

        public static double GetSurplusDeficitAmount(string userSessionId)
        {
            const string commandText = "SELECT TotalAmount FROM TempBalanceSheet WHERE TempId='2' AND UserSessionId=@UserSessionId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId);
                try
                {
                     var result = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (SqlException )
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads IsClosed for one fiscal year. Failures show a message and return false, which
        /// looks the same as an open year.
        /// </summary>
        public static bool IsFiscalYearClosed(string fiscalYearId)
        {
            const string commandText = "SELECT IsClosed FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                try
                {
                    var result = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the same pattern for the separate IsStoreClosed column, so this flag is read
        /// independently of IsClosed for the same year.
        /// </summary>
        public static bool IsStoreFiscalYearClosed(string fiscalYearId)
        {
            const string commandText = "SELECT IsStoreClosed FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                try
                {
                    var result = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the name for a fiscal year id. An unknown id gives an empty string, and errors
        /// are shown and rethrown.
        /// </summary>
        public static string GetFiscalYearName(string fiscalYearId)
        {
            string result = string.Empty;
            const string commandText = "SELECT FiscalYearName FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns one year's rank as text. Unlike GetMaxFiscalYearRank, an unknown id gives an
        /// empty string rather than "0". Errors are shown and rethrown.
        /// </summary>
        public static string GetFiscalYearRank(string fiscalYearId)
        {
            string result = string.Empty;
            const string commandText = "SELECT FiscalYearRank FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            using (var cmd = new SqlCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    result = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return result;
                }
                catch (Exception exception)
                {
                     MessageBoxClass.ShowErrorMessage(exception.Message, true, "NP");
                    throw;
                }
            }
        }

    }
}
