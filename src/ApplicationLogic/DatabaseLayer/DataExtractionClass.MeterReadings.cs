/*
 * Read-only lookups for a meter-reading and billing screen: each method builds one parameterised
 * SQL command, has DatabaseOperationClass (or the caller's connection) run it for a table or
 * scalar, and turns the result into a list, number or string. Several methods map a NULL or
 * missing scalar, which Convert.ToString yields as an empty string, to a fixed fallback such as 1,
 * 0, 6 or the empty string. Where a method catches errors, it shows them through MessageBoxClass
 * and then either rethrows or returns a fallback, so callers cannot always tell a failure from an
 * empty result. GetAverageAmount calls GetAverageCalculationMonths first, and one
 * GetAdvanceOutstandingAmount overload runs inside the caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Returns up to five customer codes that contain the input anywhere, for an autocomplete
        /// box. Null or empty input yields null rather than an empty list, while a search with no
        /// matches yields an empty list, so callers must handle both.
        /// </summary>
        public static List<string> GetAutoCompleteCustomerCode(string customerCode)
        {
            if (!string.IsNullOrEmpty(customerCode))
            {
                List<string> _lstCredentials = new List<string>();
                // The parameter is concatenated with % inside SQL, so a % or _ typed by the user
                // acts as a LIKE wildcard. Without ORDER BY, which five rows TOP picks is not
                // fixed, and without DISTINCT a repeated code would be listed more than once.
                string _CBQuery = @"SELECT TOP 5 CustomerCode FROM CustomersInfo 
                                            WHERE CustomerCode LIKE N'%' + @CustomerCode + N'%';";
                using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
                {
                    _CBCmd.Parameters.AddWithValue("@CustomerCode", customerCode);
                    using (DataTable _CBResults = DatabaseOperationClass.GetDataTable(_CBCmd))
                    {
                        if (_CBResults.Rows.Count > 0)
                        {
                            // Only the first column is read; ToString turns a NULL code into an
                            // empty string.
                            _lstCredentials.AddRange((from DataRow dataRow in _CBResults.Rows
                                                      select dataRow[0].ToString()));
                        }
                    }
                }
                return _lstCredentials;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetAutoCompleteCustomerCode but over customer names; DISTINCT collapses
        /// customers sharing a name, so the up to five suggestions are distinct strings.
        /// </summary>
        public static List<string> GetAutoCompleteCustomerName(string customerName)
        {
            if (!string.IsNullOrEmpty(customerName))
            {
                List<string> _lstCredentials = new List<string>();
                string _CBQuery = @"SELECT DISTINCT TOP 5 CustomerName FROM CustomersInfo    
                                            WHERE CustomerName LIKE N'%' + @CustomerName + N'%';";
                using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
                {
                    _CBCmd.Parameters.AddWithValue("@CustomerName", customerName);
                    using (DataTable _CBResults = DatabaseOperationClass.GetDataTable(_CBCmd))
                    {
                        if (_CBResults.Rows.Count > 0)
                        {
                            _lstCredentials.AddRange((from DataRow dataRow in _CBResults.Rows
                                                      select dataRow[0].ToString()));
                        }
                    }
                }
                return _lstCredentials;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow again over CustomerCategorizations names: null for empty input, an empty list
        /// for no match, and at most five distinct names otherwise.
        /// </summary>
        public static List<string> GetAutoCompleteCategorizationName(string categorizationName)
        {
            if (!string.IsNullOrEmpty(categorizationName))
            {
                List<string> _lstCredentials = new List<string>();
                string _CBQuery = @"SELECT DISTINCT TOP 5 CategorizationName FROM CustomerCategorizations     
                                            WHERE CategorizationName LIKE N'%' + @CategorizationName + N'%';";
                using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
                {
                    _CBCmd.Parameters.AddWithValue("@CategorizationName", categorizationName);
                    using (DataTable _CBResults = DatabaseOperationClass.GetDataTable(_CBCmd))
                    {
                        if (_CBResults.Rows.Count > 0)
                        {
                            _lstCredentials.AddRange((from DataRow dataRow in _CBResults.Rows
                                                      select dataRow[0].ToString()));
                        }
                    }
                }
                return _lstCredentials;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Proposes the next meter-reading serial number across all customers as the current
        /// maximum plus one. For example, a maximum of 41 returns 42; with no rows, or only NULL
        /// serials, MAX gives NULL, which reaches the empty-string branch and returns 1.
        /// </summary>
        public static long GetMaxMeterReadingSN()
        {
            string MRSerialNumber = string.Empty;
            long _MRSerialNumber;
            string _CBQuery = "SELECT MAX(MeterReadingSN) FROM CustomersInfo;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                try
                {
                    // Convert.ToString turns both null and DBNull into an empty string, which is
                    // the only signal here for no serial yet.
                    MRSerialNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (MRSerialNumber == "")
                    {
                        return 1;
                    }
                    else
                    {
                        // Convert.ToInt64 throws if the stored value is not a whole number, and
                        // the catch below then shows the message.
                        _MRSerialNumber = (Convert.ToInt64(MRSerialNumber) + 1);
                        return _MRSerialNumber;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the lookups further down, the error is rethrown after being shown, so
                    // a caller never receives a fallback serial on failure.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Overload scoped to one categorization: the result is the highest MeterReadingSN stored
        /// for that CategorizationName plus one, and 1 when the name has no row or only NULL
        /// serials.
        /// </summary>
        public static long GetMaxMeterReadingSN(string categorizationName)
        {
            string MRSerialNumber = string.Empty;
            long _MRSerialNumber;
            string _CBQuery = @"SELECT MAX(MeterReadingSN) FROM CustomerCategorizations 
                            WHERE CategorizationName=@CategorizationName;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CategorizationName", categorizationName);
                try
                {
                    MRSerialNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (MRSerialNumber == "")
                    {
                        return 1;
                    }
                    else
                    {
                        _MRSerialNumber = (Convert.ToInt64(MRSerialNumber) + 1);
                        return _MRSerialNumber;
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    // Rethrowing keeps a failed lookup from being mistaken for the first serial,
                    // 1.
                    throw;
                }
            }
        }

        #region INFO METHODS FROM DATABASE
        //Check if readind has already been entered
        public static bool IsNewEntryDone(string customerId)
        {
            // Reports whether the customer already has a MeterReadingEntries row with RemarksId 3;
            // only whether the scalar is empty matters, and the id read into this local is
            // otherwise ignored.
            string MRSerialNumber = string.Empty;
            string _CBQuery = @"SELECT MeterReadingEntryId FROM MeterReadingEntries 
                            WHERE CustomerId=@CustomerId AND RemarksId=3;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                try
                {
                    // A NULL id or no matching row becomes an empty string and means no such
                    // entry.
                    MRSerialNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (MRSerialNumber == "")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    // On any failure the method answers true, the same as when an entry exists, so
                    // callers cannot tell the two apart.
                    return true;
                }
            }
        }

        //Get total amount for credit sales
        public static decimal GetTotalCreditSalesAmount(string customerId)
        {
            // Sums Amount over the customer's rows with Status 0 and IsMonthlyRecurring 0; SUM
            // over no rows is NULL, which becomes 0 below.
            string _CBQuery = @"SELECT SUM(Amount) FROM CreditSalesView  
                        WHERE CustomerId=@CustomerId AND Status=0 AND IsMonthlyRecurring=0;";
            string _amount;
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                try
                {
                    _amount = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (_amount == "")
                    {
                        return 0;
                    }
                    else
                    {
                        // Both the ToString above and this parse use the current culture, so the
                        // round trip keeps the value.
                        return Convert.ToDecimal(_amount);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");

                    // Failures are shown and then reported as 0, the same value as having no
                    // credit sales.
                    return 0;
                }
            }
        }
        #endregion

        #region ORGANIZATION INFO
        //Get API URL
        public static string GetApiURL()
        {
            // Reads ApiURL from OrganizationInfo with no WHERE clause, so the query does not
            // choose among several rows; NULL, no row and errors all return an empty string.
            string ipAddress = string.Empty;
            string _CBQuery = @"SELECT ApiURL FROM OrganizationInfo;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                try
                {
                    ipAddress = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (ipAddress == "")
                    {
                        return "";
                    }
                    else
                    {
                        return ipAddress;
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }

        //Get average calculation months
        public static int GetAverageCalculationMonths()
        {
            // Returns how many recent entries GetAverageAmount averages over: the stored
            // AvgCalculationMonths, or 6 when it is NULL, missing or unreadable.
            string _avgCalculationMonths = string.Empty;
            string _CBQuery = @"SELECT AvgCalculationMonths FROM OrganizationInfo;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                try
                {
                    _avgCalculationMonths = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (_avgCalculationMonths == "")
                    {
                        return 6;
                    }
                    else
                    {
                        // A non-numeric value throws here and falls to the catch, which also
                        // returns 6.
                        return Convert.ToInt32(_avgCalculationMonths);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 6;
                }
            }
        }

        //Get average amount of the tap
        public static decimal GetAverageAmount(string customerId)
        {
            // Averages the customer's most recent TotalAmount values with TapStatusId 1, newest
            // first by MeterReadingEntryId, taking as many entries as GetAverageCalculationMonths
            // returns.
            string _CBQuery;
            decimal _avgAmount = 0;
            int _CBMonths = GetAverageCalculationMonths();

            // The count is an int, so formatting it into TOP inserts only a number while the
            // customer id stays a parameter. A count of 0 makes TOP return no rows, and the method
            // then returns 0.
            _CBQuery = string.Format(@"SELECT TOP {0} TotalAmount FROM MeterReadingEntries
                                    WHERE CustomerId=@CustomerId AND TapStatusId = 1 
                                ORDER BY MeterReadingEntryId DESC;", _CBMonths);
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                using (DataTable _CBResults = DatabaseOperationClass.GetDataTable(_CBCmd))
                {
                    if (_CBResults.Rows.Count > 0)
                    {
                        for (int i = 0; i < _CBResults.Rows.Count; i++)
                        {
                            // Convert.ToDecimal throws on a NULL TotalAmount, and with no catch in
                            // this method such an error reaches the caller.
                            _avgAmount = _avgAmount + Convert.ToDecimal(_CBResults.Rows[i]["TotalAmount"]);
                        }
                        // Divides by the rows actually found, not by the configured count, and
                        // rounds to a whole amount with halves away from zero. Example: 100, 150
                        // and 205 sum to 455, and 455/3 = 151.67 is returned as 152; two rows of
                        // 100 and 201 give 150.5, returned as 151.
                        return Math.Round((_avgAmount / _CBResults.Rows.Count), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
        #endregion

        #region OTHERS
        //Get ADVANCE AMOUNT AS WELL AS OUTSTANDING AMOUNT
        public static string[] GetAdvanceOutstandingAmount(string customerId)
        {
            // Returns a three-slot string array: [0] advance amount, [1] outstanding amount, [2]
            // "0" when the advance came from uncleared COAR rows and "1" when it came from
            // CustomersInfo. On a SqlException in the fallback, [0] is "NULL", [1] keeps the COAR
            // outstanding value and [2] stays null.
            string _CBQuery, _AdvanceAmount, _OutstandingAmount;
            string[] _advance_outstanding_amount = new string[3];
            // SUM without GROUP BY always yields one row, with NULL sums when the customer has no
            // uncleared COAR rows, so the Rows.Count check below passes whenever the query runs.
            _CBQuery = @"SELECT SUM(AdvanceAmount) AS AdvanceAmount, SUM(OutstandingAmount) AS OutstandingAmount 
                        FROM COAR WHERE CustomerId=@CustomerId AND IsClear = 0;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                using (DataTable _CBResults = DatabaseOperationClass.GetDataTable(_CBCmd))
                {
                    if (_CBResults.Rows.Count > 0)
                    {
                        _AdvanceAmount = Convert.ToString(_CBResults.Rows[0]["AdvanceAmount"]);
                        _OutstandingAmount = Convert.ToString(_CBResults.Rows[0]["OutstandingAmount"]);
                        // A NULL outstanding sum becomes "0" so callers can parse slot 1.
                        if (_OutstandingAmount == "")
                        {
                            _advance_outstanding_amount[1] = "0";
                        }
                        else
                        {
                            _advance_outstanding_amount[1] = _OutstandingAmount;
                        }

                        // A non-empty advance sum is taken as is; an empty one means no uncleared
                        // advance in COAR, so the customer's stored AdvanceAmount is read instead.
                        if (_AdvanceAmount != "")
                        {
                            _advance_outstanding_amount[0] = _AdvanceAmount;
                            _advance_outstanding_amount[2] = "0";
                        }
                        else
                        {
                            _CBQuery = @"SELECT AdvanceAmount FROM CustomersInfo 
                                    WHERE CustomerId=@CustomerId;";
                            using (SqlCommand _CBCmdInner = new SqlCommand(_CBQuery))
                            {
                                _CBCmdInner.Parameters.AddWithValue("@CustomerId", customerId);
                                try
                                {
                                    _AdvanceAmount = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmdInner));
                                    // In this fallback both branches set slot 1 to "0", replacing
                                    // the COAR outstanding value written above.
                                    if (_AdvanceAmount == "")
                                    {
                                        _advance_outstanding_amount[0] = "0";
                                        _advance_outstanding_amount[1] = "0";
                                    }
                                    else
                                    {
                                        _advance_outstanding_amount[0] = _AdvanceAmount;
                                        _advance_outstanding_amount[1] = "0";
                                    }
                                    // Slot 2 set to "1" tells the caller the advance came from
                                    // CustomersInfo.
                                    _advance_outstanding_amount[2] = "1";
                                }
                                catch(SqlException ex)
                                {
                                    // Only SqlException is caught here; the "NULL" marker in slot
                                    // 0 is what callers must check, and other exception types
                                    // propagate.
                                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                                    _advance_outstanding_amount[0] = "NULL";
                                    return _advance_outstanding_amount;
                                }
                            }
                        }
                    }
                }
                return _advance_outstanding_amount;
            }
        }
        /// <summary>
        /// Transactional twin of the overload above: same queries, slots and markers, but both
        /// commands are bound to the caller's connection and transaction so they read within that
        /// transaction, and they run directly rather than through DatabaseOperationClass.
        /// </summary>
        public static string[] GetAdvanceOutstandingAmount(SqlConnection con, SqlTransaction tran, string customerId)
        {
            string _CBQuery, _AdvanceAmount, _OutstandingAmount;
            string[] _advance_outstanding_amount = new string[3];
            _CBQuery = @"SELECT SUM(AdvanceAmount) AS AdvanceAmount, SUM(OutstandingAmount) AS OutstandingAmount 
                        FROM COAR WHERE CustomerId=@CustomerId AND IsClear = 0;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                _CBCmd.Connection = con;
                _CBCmd.Transaction = tran;
                using (SqlDataAdapter _CBAdap = new SqlDataAdapter(_CBCmd))
                {
                    using (DataTable _CBResults = new DataTable())
                    {
                        // With a null connection Fill is skipped, the table stays empty, and the
                        // method returns an array of three nulls.
                        if (con != null)
                        {
                            _CBAdap.Fill(_CBResults);
                        }
                        if (_CBResults.Rows.Count > 0)
                        {
                            _AdvanceAmount = Convert.ToString(_CBResults.Rows[0]["AdvanceAmount"]);
                            _OutstandingAmount = Convert.ToString(_CBResults.Rows[0]["OutstandingAmount"]);
                            if (_OutstandingAmount == "")
                            {
                                _advance_outstanding_amount[1] = "0";
                            }
                            else
                            {
                                _advance_outstanding_amount[1] = _OutstandingAmount;
                            }

                            if (_AdvanceAmount != "")
                            {
                                _advance_outstanding_amount[0] = _AdvanceAmount;
                                _advance_outstanding_amount[2] = "0";
                            }
                            else
                            {
                                _CBQuery = @"SELECT AdvanceAmount FROM CustomersInfo 
                                    WHERE CustomerId=@CustomerId;";
                                // This fallback command runs on the same connection and
                                // transaction.
                                using (SqlCommand _CBCmdInner = new SqlCommand(_CBQuery))
                                {
                                    _CBCmdInner.Parameters.AddWithValue("@CustomerId", customerId);
                                    _CBCmdInner.Connection = con;
                                    _CBCmdInner.Transaction = tran;
                                    try
                                    {
                                        // ExecuteScalar returns DBNull for a NULL column and null
                                        // for no row; Convert.ToString makes both empty, which
                                        // leads to "0" in slots 0 and 1.
                                        _AdvanceAmount = Convert.ToString(_CBCmdInner.ExecuteScalar());
                                        if (_AdvanceAmount == "")
                                        {
                                            _advance_outstanding_amount[0] = "0";
                                            _advance_outstanding_amount[1] = "0";
                                        }
                                        else
                                        {
                                            _advance_outstanding_amount[0] = _AdvanceAmount;
                                            _advance_outstanding_amount[1] = "0";
                                        }
                                        _advance_outstanding_amount[2] = "1";
                                    }
                                    catch (SqlException ex)
                                    {
                                        MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                                        _advance_outstanding_amount[0] = "NULL";
                                        return _advance_outstanding_amount;
                                    }
                                }
                            }
                        }
                    }
                    return _advance_outstanding_amount;
                }
            }
        }

        //Gets count of no. of readings left for entry
        public static string GetLeftMeterReadingCount()
        {
            // Counts customers still lacking a reading for the current fiscal year and month,
            // excluding TapStatusId 6 and 7, and returns the count as a string.
            string _recordCount = string.Empty;
            int _fiscalYear = GetCurrentFiscalYearId();
            string _currentMonth = FormProcessingClass.GetCurrentNepaliMonth();
            // The correlated NOT IN subquery drops customers having any MeterReadingEntryView row
            // for the given FiscalYearId and MonthSN. COUNT always returns a number, so the "0"
            // branch below only guards an empty scalar.
            string _CBQuery = @"SELECT COUNT(CustomerId) FROM CustomersInfo
                            WHERE CustomerId NOT IN 
                            (
                                SELECT CustomerId FROM MeterReadingEntryView 
                                    WHERE CustomersInfo.CustomerId = MeterReadingEntryView.CustomerId AND 
                                        MeterReadingEntryView.FiscalYearId=@FiscalYearId AND 
                                        MeterReadingEntryView.MonthSN=@MonthSN
                            )
                            AND TapStatusId<>6 AND TapStatusId<>7;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@FiscalYearId", _fiscalYear);
                _CBCmd.Parameters.AddWithValue("@MonthSN", _currentMonth);
                try
                {
                    _recordCount = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (_recordCount == "")
                    {
                        return "0";
                    }
                    else
                    {
                        return _recordCount;

                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    // On error the result is an empty string rather than "0", so callers can tell
                    // a failed count from zero readings left.
                    return "";
                }
            }
        }

        //Get tooltip notes
        public static string GetNotes(string customerId)
        {
            // Returns the customer's Notes text; NULL, no matching customer and errors all give an
            // empty string.
            string notes = string.Empty;
            string _CBQuery = @"SELECT Notes FROM CustomersInfo WHERE CustomerId=@CustomerId;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                _CBCmd.Parameters.AddWithValue("@CustomerId", customerId);
                try
                {
                    notes = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                    if (notes == "")
                    {
                        return "";
                    }
                    else
                    {
                        return notes;
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }
        #endregion

        #region OTHER TARIFF SETTINGS
        /// <summary>
        /// Returns the OtherTariffSettingId of an active monthly-recurring setting as a string, or
        /// an empty string when none is found. There is no try/catch, so unlike the lookups above,
        /// database errors reach the caller.
        /// </summary>
        public static string GetMonthlyRecurringParticularsId()
        {
            string otherTariffSettingId;
            string _CBQuery = @"SELECT OtherTariffSettingId FROM OtherTariffSettings 
                                WHERE IsMonthlyRecurring=1 AND IsActive=1;";
            using (SqlCommand _CBCmd = new SqlCommand(_CBQuery))
            {
                otherTariffSettingId = Convert.ToString(DatabaseOperationClass.GetScalarValue(_CBCmd));
                // IsNullOrEmpty covers both an absent row and a NULL id, since Convert.ToString
                // maps null and DBNull to an empty string.
                if (string.IsNullOrEmpty(otherTariffSettingId))
                {
                    return "";
                }
                else
                {
                    return otherTariffSettingId;
                }
            }
        }
        #endregion
    }
}
