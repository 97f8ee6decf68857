/*
 * Reads single values and small row sets from the accounting, fiscal-year and inventory tables.
 * Most methods build one parameterized SqlCommand and pass it to
 * DatabaseOperationClass.GetScalarValue or GetDataTable. The two methods that take a caller's
 * SqlConnection and SqlTransaction run their command directly on that connection instead. Several
 * methods hand out the next sequence number within a fiscal year as the current maximum (or count)
 * plus one. GetAvailableAccountBalance and IsinValidDateRange are built from the other lookups
 * here, so each of their calls issues several queries. On failure a method either reports the
 * message through MessageBoxClass and rethrows, or swallows the error and returns a default,
 * depending on the method.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// This method shows the Jounal Voucher Number as incrementing number.
        /// </summary>
        /// <returns>Jounal Voucher Number as incrementing number.</returns>
        public static string GenerateJournalVoucherNumber(int fiscalYearId)
        {
            string VouchNo = string.Empty;
            double NoVouchNo;
            // Numbering restarts for each fiscal year because the maximum is taken only over
            // vouchers of the given FiscalYearId.
            string SelectQuery = "SELECT MAX(VoucherNumber) FROM JournalVouchers WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try { cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
            try
            {
                VouchNo = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                // MAX over no rows yields SQL NULL, and Convert.ToString turns a null or DBNull
                // scalar into an empty string, so the first voucher of a year gets "1".
                if (VouchNo == "")
                    return "1";
                // The stored maximum goes through double and back to string, so "41" becomes "42";
                // a value that does not parse as a number throws here and reaches the catch below.
                NoVouchNo = Convert.ToDouble(VouchNo) + 1;
                return Convert.ToString(NoVouchNo);
            }
            catch (Exception Ex)
            {
                // The message is shown to the user, and then the exception is rethrown unchanged,
                // so callers still have to handle it.
                MessageBoxClass.ShowErrorMessage(Ex.Message);
                throw;
            }
            }finally{if (cmd != null)cmd.Dispose();}
        }
        /// <summary>
        /// This mehtod return Account Ledger Cumulative balance, use for Ledger Balance Report
        /// </summary>
        /// <returns>Cumulative balance.</returns>
        public static string GetAccountLedgerCumulativeBalance(string userSessionId, string fiscalYearName, string accountHeadId)
        {
            string BalanceAmount;
            // Only the row with the highest TempId for this session, fiscal year and head is read,
            // so the result is the running balance on the last ledger line written into the
            // temporary table.
            string SelectQuery = "SELECT TOP 1 CumulativeBalanceAmount FROM TempAccountLedgers WHERE UserSessionId=@UserSessionId AND FiscalYearName=@FiscalYearName AND AccountHeadId=@AccountHeadId ORDER BY TempId DESC;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId);
                cmd.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                try
                {
                    BalanceAmount = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // A missing row is reported as the string "0" rather than an empty string, so
                    // callers can always parse the result as a number.
                    if (BalanceAmount == "")
                        return "0";
                    return BalanceAmount;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// This method returns Avaialble account balance method.
        /// </summary>
        /// <param name="accountHeadId"></param>
        /// <returns>Balance Amount.</returns>
        public static double GetAvailableAccountBalance(string fiscalYearId, string accountHeadId)
        {
            // All four lookups run before the group is checked, so four queries are issued even
            // when the master head turns out to be none of the handled codes.
            string MasterAccountId=GetMasterAccountHeadId(accountHeadId);
            double AccountOBBalance = GetAccountHeadOpeningBalance(accountHeadId, fiscalYearId);
            double JVDebitBalance = GetJournalVoucherDebitBalance(accountHeadId, fiscalYearId);
            double JVCreditBalance = GetJournalVoucherCreditBalance(accountHeadId, fiscalYearId);
            double AvailableBalance;

            // Codes 2 and 3 add credits and subtract debits, and codes 1 and 4 do the reverse.
            // Example: opening 1000, debits 300, credits 100 gives 800 for code 2 and 1200 for
            // code 1. Any other code, including the empty string returned for an unknown head,
            // yields 0.
            if (MasterAccountId == "2" || MasterAccountId == "3")
                AvailableBalance = AccountOBBalance + JVCreditBalance - JVDebitBalance;
            else if(MasterAccountId== "1" || MasterAccountId == "4")
                AvailableBalance = AccountOBBalance + JVDebitBalance - JVCreditBalance;
            else
                AvailableBalance = 0;

            return AvailableBalance;
        }
        /// <summary>
        /// Returns the budget of an account head in a fiscal year, or -1 when no forced budget
        /// exists.
        /// </summary>
        public static double GetAccountBudgetAmount(string fiscalYearId, string accountHeadId)
        {
            // Only rows with ForceBudget=1 count, so a head whose budget is not forced behaves as
            // if it had no budget at all.
            string SelectStatement = @"SELECT BudgetAmount FROM Budgets 
                            WHERE ForceBudget=1 AND FiscalYearId=@FiscalYearId AND AccountHeadId=@AccountHeadId;";
           
            SqlCommand cmd = new SqlCommand(SelectStatement);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);

                string BudgetAmount;
                try
                {
                    BudgetAmount = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // The -1 sentinel lets callers tell "no forced budget" apart from a budget of
                    // exactly zero.
                    if (BudgetAmount == "")
                        return -1;

                    return Convert.ToDouble(BudgetAmount);
                }
                catch (SqlException Ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", Ex.Number.ToString(), Ex.Message));
                    throw;
                }
            }
            finally { if (cmd != null) { cmd.Dispose(); } }

        }
        /// <summary>
        /// This mehtot returns Master Account Head ID and parent account head id. For 1-> Assets, 2->Liabilities, 3-> Capital and Reseves, 4->Expenses
        /// </summary>
        /// <param name="accountHeadId"></param>
        /// <returns>MasterAccountId</returns>
        public static string GetMasterAccountHeadId(string accountHeadId)
        {
            string SelectStatement = "SELECT MasterAccountHeadId FROM AccountHeadView WHERE AccountHeadId=@AccountHeadId;";
            SqlCommand cmd = new SqlCommand(SelectStatement);
            string MasterAccountHeadId;
            try
            {
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                try
                {
                    // No empty check is made, so a head missing from AccountHeadView comes back as
                    // an empty string, which GetAvailableAccountBalance maps to a balance of 0.
                    MasterAccountHeadId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                
                    return MasterAccountHeadId;
                }
                catch (SqlException Ex)
                {
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", Ex.Number.ToString(), Ex.Message));
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// This mehtod returns OpeningBalance of any account Head.
        /// </summary>
        /// <param name="accountHeadId"></param>
        /// <param name="fiscalYearId"></param>
        /// <returns>OpeningBalance</returns>
        public static double GetAccountHeadOpeningBalance(string accountHeadId, string fiscalYearId)
        {
            string SelectStatement = "SELECT OpeningBalance FROM AccountHeadsOB WHERE AccountHeadId=@AccountHeadId AND FiscalYearId=@FiscalYearId;";
            SqlCommand cmd = new SqlCommand(SelectStatement);
            try
            {
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    string OpeningBalance;
                    OpeningBalance = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // A head with no opening-balance row for the year counts as zero, so new heads
                    // can still be balanced.
                    if (OpeningBalance == "")
                        return 0;
                    return Convert.ToDouble(OpeningBalance);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Sums every debit posted to the head in the fiscal year; this is one of the inputs to
        /// GetAvailableAccountBalance.
        /// </summary>
        public static double GetJournalVoucherDebitBalance(string accountHeadId, string fiscalYearId)
        {

            string SelectString = string.Empty;

            // SUM over no matching rows gives NULL, which becomes an empty string below and is
            // returned as 0.
            SelectString = "SELECT SUM(DebitAmount) FROM JournalVoucherView WHERE AccountHeadId=@AccountHeadId AND FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectString);
            try
            {
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    string Balance;
                    Balance = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (Balance == "")
                        return 0;
                    return Convert.ToDouble(Balance);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Mirrors the debit query on CreditAmount, with the same NULL-to-zero rule.
        /// </summary>
        public static double GetJournalVoucherCreditBalance(string accountHeadId, string fiscalYearId)
        {
            string SelectString = string.Empty;

            SelectString = "SELECT SUM(CreditAmount) FROM JournalVoucherView WHERE AccountHeadId=@AccountHeadId AND FiscalYearId=@FiscalYearId;";


            SqlCommand cmd = new SqlCommand(SelectString);
            try
            {
                cmd.Parameters.AddWithValue("@AccountHeadId", accountHeadId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                try
                {
                    string Balance;
                    Balance = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (Balance == "")
                        return 0;
                    return Convert.ToDouble(Balance);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        //For Other Usage
       
        public static DateTime GetFiscalYearStartDateAD()
        {
           

            //Read from Server
            string SelectQuery = "SELECT StartDateNep FROM FiscalYears WHERE IsActive=1;";
            // Reads the start date of the row flagged IsActive=1 and converts it from the stored
            // slash-separated form to a DateTime.
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                // If no year is active the string is empty, Split returns a single element, and
                // indexing Split[1] throws IndexOutOfRangeException, which the SqlException catch
                // below does not intercept.
                string Date_Nepali = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                string[] Split = new string[3];
                // The limit of 3 keeps any further slashes inside the last part instead of
                // producing extra elements.
                Split = Date_Nepali.Split(new char[] { '/' }, 3);

                // The parts are passed as the second, the third and then the first, which is the
                // order ConvertToEnglishDate takes them; its result is then parsed by
                // Convert.ToDateTime.
                return Convert.ToDateTime(FormProcessingClass.ConvertToEnglishDate(Split[1], Split[2], Split[0]));
            }
            catch (SqlException)
            {
                // The bare throw keeps the original stack trace and shows no message, unlike the
                // account methods above.
                throw;
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Same parsing as the start-date lookup, applied to EndDateNep of the active year.
        /// </summary>
        public static DateTime GetFiscalYearEndDateAD()
        {


            //Read from Server
            string SelectQuery = "SELECT EndDateNep FROM FiscalYears WHERE IsActive=1;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                string Date_Nepali = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                string[] Split = new string[3];
                Split = Date_Nepali.Split(new char[] { '/' }, 3);

                return Convert.ToDateTime(FormProcessingClass.ConvertToEnglishDate(Split[1], Split[2], Split[0]));
            }
            catch (SqlException)
            {
                throw;
            }
            finally { if (cmd != null)cmd.Dispose(); }
           
        }
        /// <summary>
        /// Same conversion as the parameterless overload, but for an explicitly chosen fiscal year
        /// instead of the active one.
        /// </summary>
        public static DateTime GetFiscalYearStartDateAD(string fiscalYearId)
        {        
            //Read from Server
            string SelectQuery = "SELECT StartDateNep FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    string Date_Nepali = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    string[] Split = new string[3];
                    Split = Date_Nepali.Split(new char[] { '/' }, 3);

                    return Convert.ToDateTime(FormProcessingClass.ConvertToEnglishDate(Split[1], Split[2], Split[0]));
                }
                catch (SqlException)
                {
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// End-date counterpart of the fiscal-year overload, with the same parsing and the same
        /// failure when the date string lacks three parts.
        /// </summary>
        public static DateTime GetFiscalYearEndDateAD(string fiscalYearId)
        {
            //Read from Server
            string SelectQuery = "SELECT EndDateNep FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    string Date_Nepali = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    string[] Split = new string[3];
                    Split = Date_Nepali.Split(new char[] { '/' }, 3);

                    return Convert.ToDateTime(FormProcessingClass.ConvertToEnglishDate(Split[1], Split[2], Split[0]));
                }
                catch (SqlException)
                {
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Returns the stored start date exactly as text without conversion; the using block
        /// disposes the command even when the query throws.
        /// </summary>
        public static string GetFiscalYearStartDateBS(string fiscalYearId)
        {
            //Read from Server
            string SelectQuery = "SELECT StartDateNep FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";
            using (SqlCommand cmd = new SqlCommand(SelectQuery))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (SqlException)
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns a two-element array {start, end} of stored date strings; both elements are empty
        /// strings when no row matches.
        /// </summary>
        public static string [] GetFiscalYearDateBSRange(string fiscalYearId)
        {
            string[] FiscalYearRange = new string[2];
            string SelectQuery;

            // An empty id selects the active year, and any other value selects that specific year.
            if(fiscalYearId=="")
                SelectQuery = "SELECT StartDateNep, EndDateNep FROM FiscalYears WHERE IsActive=1;";
            else
                SelectQuery = "SELECT StartDateNep, EndDateNep FROM FiscalYears WHERE FiscalYearId=@FiscalYearId;";               
            
            using(SqlCommand cmd = new SqlCommand(SelectQuery))
            {
                // The parameter is added only for the by-id query, because the active-year query
                // has no @FiscalYearId placeholder.
                if (fiscalYearId != "")
                    cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                using(DataTable dt=DatabaseOperationClass.GetDataTable(cmd))
                {
                    if(dt.Rows.Count>0)
                    {
                        // Only the first row is used; if several years were flagged active, which
                        // one comes back depends on the row order the server returns.
                        FiscalYearRange[0] = Convert.ToString(dt.Rows[0]["StartDateNep"]);
                        FiscalYearRange[1] = Convert.ToString(dt.Rows[0]["EndDateNep"]);
                    }
                    else
                    {
                        FiscalYearRange[0] = "";
                        FiscalYearRange[1] = "";
                    }
                }
            }

            return FiscalYearRange;
        }
        /// <summary>
        /// Checks a date against the active fiscal year. Both ends are inclusive, so dates exactly
        /// equal to the start or the end pass.
        /// </summary>
        public static bool IsinValidDateRange(DateTime valueDateAD)
        {

            //Read from Server
            DateTime StartDate = GetFiscalYearStartDateAD();
            // Start and end are fetched by two separate queries, so each call reads the
            // FiscalYears table twice.
            DateTime EndDate = GetFiscalYearEndDateAD();

            // Example: for a year from 2020-07-16 to 2021-07-15, a date of 2021-07-15 returns true
            // and 2021-07-16 returns false.
            if (valueDateAD > EndDate)
                return false;

            else if (valueDateAD < StartDate)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Same inclusive check, but against the fiscal year named by fiscalYearId.
        /// </summary>
        public static bool IsinValidDateRange(DateTime valueDateAD, string fiscalYearId)
        {

            //Read from Server
            DateTime StartDate = GetFiscalYearStartDateAD(fiscalYearId);
            DateTime EndDate = GetFiscalYearEndDateAD(fiscalYearId);

            if (valueDateAD > EndDate)
                return false;

            else if (valueDateAD < StartDate)
                return false;
            else
                return true;
           
        }
         
        /// <summary>
        /// Any failure is shown and swallowed, and the empty string is returned, so callers cannot
        /// tell an error from a task that has never run.
        /// </summary>
        public static string GetLastExecutedTaskDate(string taskName)
        {
            string SelectQuery = "SELECT LastExecuteDate FROM ScheduleTasks WHERE TaskName=@TaskName;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@TaskName", taskName);
                try
                {
                    string Date = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return Date;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    return "";
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        //Inventory
        public static string GeneratePurchaseRecordNumber(string fiscalYearId)
        {
            string PRNo = string.Empty;
            double NoPRNo;
            // Purchase-record numbers restart at 1 in each fiscal year, with the same
            // MAX-plus-one, empty-gives-"1" and through-double rules as the journal voucher
            // number.
            string SelectQuery = "SELECT MAX(PurchaseRecordNumber) FROM PurchaseRecords WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    PRNo = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (PRNo == "")
                        return "1";
                    NoPRNo = Convert.ToDouble(PRNo) + 1;
                    return Convert.ToString(NoPRNo);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        /// <summary>
        /// Same next-number scheme as the other generators, applied to PujikaranRecords within one
        /// fiscal year.
        /// </summary>
        public static string GeneratePujikaranNumber(string fiscalYearId)
        {
            string PujikaranNo = string.Empty;
            double NoPujikaranNo;
            string SelectQuery = "SELECT MAX(PujikaranNumber) FROM PujikaranRecords WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    PujikaranNo = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (PujikaranNo == "")
                        return "1";
                    NoPujikaranNo = Convert.ToDouble(PujikaranNo) + 1;
                    return Convert.ToString(NoPujikaranNo);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        /// <summary>
        /// Next supplier id across all suppliers, not limited to a fiscal year.
        /// </summary>
        public static int CreateSupplierCode()
        {
            int MaxIdNo;
            string SelectQuery = "SELECT MAX(SupplierId) FROM SuppliersInfo;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                // With no suppliers, MAX yields NULL; a null scalar converts to 0 and a DBNull
                // scalar makes Convert.ToInt32 throw, and in both cases the method returns 1.
                MaxIdNo = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                if (MaxIdNo == 0)
                    return 1;
                return MaxIdNo + 1;
            }
            catch (Exception)
            {
                // Every exception, including connection failures, is swallowed and produces 1.
                return 1;
            }
            finally { if (cmd != null)cmd.Dispose(); }
           
        }
        /// <summary>
        /// Counts rows rather than taking a maximum, so the code is the number of records in the
        /// year plus one. Example: 4 rows give 5.
        /// </summary>
        public static int CreateSuchidartaCode(string fiscalYearId)
        {
            int MaxIdNo;
            string SelectQuery = "SELECT COUNT(SuchidartaId) FROM SuchidartaInfo WHERE FiscalYearId=@FiscalYearId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    // The zero branch gives the same result as the general case, because 0 + 1 is
                    // also 1.
                    MaxIdNo = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    if (MaxIdNo == 0)
                        return 1;
                    return MaxIdNo + 1;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Runs on the caller's connection and transaction, so stock items inserted earlier in the
        /// same uncommitted transaction count toward the maximum.
        /// </summary>
        public static int CreateAssetCode(SqlConnection con, SqlTransaction tran)
        {
            int MaxIdNo;
            // ISNULL turns the empty-table NULL into 0, so the conversion does not fail and the
            // first code is 1.
            string SelectQuery = "SELECT ISNULL(MAX(CodeNumber),0) FROM StockItems;";
            SqlCommand cmd = new SqlCommand(SelectQuery, con, tran);
            try
            {
                MaxIdNo = Convert.ToInt32(cmd.ExecuteScalar());
                if (MaxIdNo == 0)
                    return 1;
                return MaxIdNo + 1;
            }
            catch (Exception)
            {
                // Any error, including a transaction fault, is swallowed and returns 1.
                return 1;
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Transactional overload that reads the unit through the caller's connection and
        /// transaction rather than through DatabaseOperationClass.
        /// </summary>
        public static string GetUnitId(SqlConnection con, SqlTransaction tran, string stockItemId)
        {
            string SelectQuery = "SELECT UnitId FROM StockItems WHERE StockItemId=@StockItemId;";
            using (SqlCommand cmd = new SqlCommand(SelectQuery, con, tran))
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                try
                {
                    return Convert.ToString(cmd.ExecuteScalar());
                }
                catch (Exception)
                {
                    // On error this overload returns "1", whereas the non-transactional overload
                    // below returns an empty string.
                    return "1";
                }
            }
        }
        /// <summary>
        /// Looks up a location id by exact name; errors are shown and then rethrown.
        /// </summary>
        public static int GetLocationId(string locationName)
        {
            int LocationId;
            string SelectQuery = "SELECT LocationId FROM Locations WHERE LocationName=@LocationName;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try{
            cmd.Parameters.AddWithValue("@LocationName", locationName);
            try
            {
                LocationId = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                return LocationId;
            }
            catch (Exception Ex)
            {
                MessageBoxClass.ShowErrorMessage(Ex.Message);
                throw;
            }
            }finally{ if(cmd != null)cmd.Dispose();}
        }

        public static string GetAssetsLocationName(string stockItemId)
        {
            string LocationName;
            string SelectQuery = "SELECT LocationName FROM StockItemsView WHERE StockItemId=@StockItemId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try{
            cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
            try
            {
                LocationName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                // A missing or blank location name is shown as "-" so a display never gets an
                // empty cell.
                if (string.IsNullOrWhiteSpace(LocationName))
                    return "-";
                return LocationName;
            }
            catch (Exception Ex)
            {
                MessageBoxClass.ShowErrorMessage(Ex.Message);
                throw;
            }
            }finally{if(cmd != null)cmd.Dispose();}
        }
        /// <summary>
        /// Reads the opening stock quantity of an item for a fiscal year from StockItemsOB.
        /// </summary>
        public static double GetStockQuantity(string stockItemId, string fiscalYearId)
        {

            double StockQuantity;
            string SelectQuery = "SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                try
                {
                    StockQuantity = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    return StockQuantity;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    // Errors are shown to the user and then treated as zero stock rather than
                    // rethrown.
                    return 0;
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();    
            }
        }
        /// <summary>
        /// Non-transactional unit lookup; on error it shows the message and returns an empty
        /// string.
        /// </summary>
        public static string GetUnitId(string stockItemId)
        {
            string UnitId;
            string SelectQuery = "SELECT UnitId FROM StockItems WHERE StockItemId=@StockItemId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                try
                {
                    UnitId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return UnitId;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    return "";
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Reads the unit setting name for an item in one fiscal year; errors are shown, and an
        /// empty string is returned.
        /// </summary>
        public static string GetUnitSettingName(string stockItemId, int fiscalYearId)
        {
            string UnitName;
            string SelectQuery = "SELECT UnitSettingName FROM StockItemsOBView WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    UnitName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return UnitName;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    return "";
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Reads the unit's full name from StockItemsView; errors are shown, and an empty string is
        /// returned.
        /// </summary>
        public static string GetUnitFullName(string stockItemId)
        {
            string UnitFullName;
            string SelectQuery = "SELECT UnitFullName FROM StockItemsView WHERE StockItemId=@StockItemId;";
            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                try
                {
                    UnitFullName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return UnitFullName;
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    return "";
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Total purchased quantity of an item in the year; when there are no purchases, or on any
        /// error, the result is 0 and no message is shown.
        /// </summary>
        public static double GetPurchaseQuantity(string stockItemId, int fiscalYearId)
        {
            double Quantity;
            string SelectQuery = "SELECT SUM(Quantity) FROM StockItemsPurchase WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    Quantity = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    return Quantity;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Total purchase amount of an item in the year, with the same silent zero fallback as the
        /// quantity sum.
        /// </summary>
        public static double GetPurchaseAmount(string stockItemId, int fiscalYearId)
        {
            double Amount;
            string SelectQuery = "SELECT SUM(TotalAmount) FROM StockItemsPurchase WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    Amount = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    return Amount;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Total issued quantity of an item in the year, with the same silent zero fallback.
        /// </summary>
        public static double GetIssueQuantity(string stockItemId, int fiscalYearId)
        {
            double Quantity;
            string SelectQuery = "SELECT SUM(Quantity) FROM StockItemsIssue WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    Quantity = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    return Quantity;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        /// <summary>
        /// Values the given on-hand quantity against the item's purchases of the year, using the
        /// newest purchase first. Example: purchases newest first of 10 at 5 and 20 at 4, with 15
        /// on hand: the first row adds 50 and leaves 5, and the second row adds 5 × 4 = 20, so the
        /// total is 70.
        /// </summary>
        public static double GetStockOnHandAmount(string stockItemId, int fiscalYearId, double stockBalanceQty)
        {

            int Count;
            double Amount = 0;
            double AmountValue = 0;
            double PurchaseQuantity;
            double PurchaseRate;
            string SelectQuery = string.Empty;

            // Sorting by StockItemsPurchaseId descending is what puts the newest purchase first;
            // changing the order changes which rates value the stock.
            SelectQuery = "SELECT * FROM StockItemsPurchase WHERE StockItemId=@StockItemId AND FiscalYearId=@FiscalYearId ORDER BY StockItemsPurchaseId DESC;";



            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                using (DataTable Dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    Count = Dt.Rows.Count;
                    if (Count > 0)
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            PurchaseQuantity = Convert.ToDouble(Dt.Rows[i]["Quantity"]);
                            PurchaseRate = Convert.ToDouble(Dt.Rows[i]["Rate"]);

                            // When the remaining quantity fits inside this purchase, only that
                            // part is priced and the total is returned at once. A quantity of 0
                            // returns 0 at the first row.
                            if (stockBalanceQty <= PurchaseQuantity)
                            {
                                AmountValue = stockBalanceQty * PurchaseRate;
                                Amount = Amount + AmountValue;
                                return Amount;
                            }

                            AmountValue = PurchaseQuantity * PurchaseRate;
                            Amount = Amount + AmountValue;
                            // Otherwise the whole purchase is priced, and its quantity is taken
                            // off the remainder before moving to the next-older row.
                            stockBalanceQty = stockBalanceQty - PurchaseQuantity;
                        }
                    }
                    else
                    {
                        // With no purchases in the year, the stock is valued at 0.
                        Amount = 0;
                        return Amount;
                    }
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
            // Reached when the on-hand quantity exceeds all purchases: the total of all purchases
            // is returned, and the excess gets no value. Errors from GetDataTable propagate, since
            // this method has no catch.
            return Amount;
        }

        public static string GenerateDemandFormNumber(string fiscalYearId)
        {
            string FormNumber = string.Empty;
            double iFormNumber;
            // Demand form numbers follow the per-year MAX-plus-one scheme, starting at "1" in a
            // year with no forms.
            string SelectQuery = "SELECT MAX(FormNumber) FROM DemandForms WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    FormNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (FormNumber == "")
                        return "1";
                    iFormNumber = Convert.ToDouble(FormNumber) + 1;
                    return Convert.ToString(iFormNumber);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }
        public static string GenerateEstimateFormNumber(string fiscalYearId)
        {
            string FormNumber = string.Empty;
            double iFormNumber;
            // Same scheme for EstimateForms, numbered separately from demand forms.
            string SelectQuery = "SELECT MAX(FormNumber) FROM EstimateForms WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    FormNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (FormNumber == "")
                        return "1";
                    iFormNumber = Convert.ToDouble(FormNumber) + 1;
                    return Convert.ToString(iFormNumber);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        public static string GeneratePurchaseOrderNumber(string fiscalYearId)
        {
            string OrderNumber = string.Empty;
            double iOrderNumber;
            // Same scheme for PurchaseOrders within the fiscal year.
            string SelectQuery = "SELECT MAX(OrderNumber) FROM PurchaseOrders WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    OrderNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (OrderNumber == "")
                        return "1";
                    iOrderNumber = Convert.ToDouble(OrderNumber) + 1;
                    return Convert.ToString(iOrderNumber);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        public static string GenerateMaintenanceDemandFormNumber(string fiscalYearId)
        {
            string FormNumber = string.Empty;
            double iFormNumber;
            // Only forms with IsDeleted=0 count toward the maximum, so if the highest-numbered
            // form is deleted, its number is handed out again.
            string SelectQuery = "SELECT MAX(FormNumber) FROM MaintenanceDemandForms WHERE FiscalYearId=@FiscalYearId AND IsDeleted=0;";

            SqlCommand cmd = new SqlCommand(SelectQuery);
            try
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    FormNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (FormNumber == "")
                        return "1";
                    iFormNumber = Convert.ToDouble(FormNumber) + 1;
                    return Convert.ToString(iFormNumber);
                }
                catch (Exception Ex)
                {
                    MessageBoxClass.ShowErrorMessage(Ex.Message);
                    throw;
                }
            }
            finally { if (cmd != null)cmd.Dispose(); }
        }

        
     
    }
}
