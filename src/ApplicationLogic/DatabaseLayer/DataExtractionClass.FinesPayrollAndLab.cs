/*
 * Works out what a customer owes for a billing period and supplies several lookups used elsewhere.
 * CalculateFineDiscount first calls CheckHolidayNumbers to count grace holidays. It then picks the
 * fine/discount tier that matches the days elapsed since the meter reading. When a special
 * discount is requested, it calls GetFineClearRecordsForMonthlyPayment to add an amount from an
 * uncleared fine-clear record. Results travel as positional string arrays in which "" usually
 * means "not found". The rest of the file holds the item-level fine-clear lookups, a payroll value
 * lookup and next-number generators for lab samples and reports.
 */
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Returns seven strings: [0] net amount payable, [1] total discount (tier discount plus
        /// special discount), [2] fine, [3] tariff name, [4] rate, [5] particulars id, [6]
        /// fine-clear record id. Amounts are rounded to whole units, with midpoints rounded away
        /// from zero. The holiday count is always taken back from serverDate, even when
        /// calculationDate is supplied.
        /// </summary>
        public static string[] CalculateFineDiscount(SqlConnection con, SqlTransaction tran, DateTime meterReadingDate, double totalDueAmount, int totalUnit, int endingUnit, double mimimumAmount, bool allowDiscount, bool allowFine, string fiscalYearId, string monthSN, string customerId, bool applySpecialDiscount, DateTime serverDate, DateTime? calculationDate = null)
        {
            int totalNoOfHolidays;
            string selectQuery;
            string rateType;
            bool noDiscountForMinUnit, skipDiscountInMinUnit;
            // Despite its name, this holds whether the fine-clear type is percentage ("1", true)
            // or fixed (false). It is set before every read inside the special-discount branch.
            bool fineIsTariffClearWithFullFine = true;
            string[] finalValue = new string[7];
            // The elements start as null, so when applySpecialDiscount is false, slot [6] of the
            // result is null rather than "" or "0".
            string[] getClearedValues = new string[5];
            string tariffName, particularsId;
            double discountPercent, finePercent, rate, clearedDiscountValue;
            // These three amounts start at 0, so any branch that doesn't set one adds nothing to
            // the final sums.
            double discountAmount = 0;
            double fineClearDiscount = 0;
            double monthlyClearDiscountAmount = 0;

            // Counts consecutive grace holidays backward from the day before serverDate; the count
            // extends the time allowed before a fine tier applies.
            totalNoOfHolidays = CheckHolidayNumbers(serverDate);

            if (calculationDate == null)
            {
                // Subtracting an int from GETDATE() moves it back that many days, and the +1
                // counts the reading day as day 1. The lowest DayTo that covers the elapsed days
                // is chosen. Example: reading on the 1st, today the 20th, 2 holidays gives
                // DATEDIFF(1st, 18th) = 17, +1 = 18, so a DayTo-15 tier is skipped and a DayTo-30
                // tier is chosen. If the elapsed days exceed every DayTo, no row comes back.
                selectQuery = @"SELECT TOP 1 * FROM FineDiscountSettingsView 
                            WHERE DayTo  >= (SELECT DATEDIFF(day,@MeterReadingDate, GETDATE() - @NoOfHoliday) + 1) ORDER BY DayTo;";
            }
            else
            {
                // Same tier choice, but it measures from calculationDate minus the holiday count
                // instead of the server's current time.
                selectQuery = @"SELECT TOP 1 * FROM FineDiscountSettingsView 
                            WHERE DayTo  >= (SELECT DATEDIFF(day, @MeterReadingDate, DATEADD(day, -@NoOfHoliday, @CalculationDate)) + 1) ORDER BY DayTo;";
            }

            SqlCommand cmdCheckRecordExist = new SqlCommand(selectQuery);
            try
            {
                cmdCheckRecordExist.Parameters.AddWithValue("@MeterReadingDate", meterReadingDate.Date);
                cmdCheckRecordExist.Parameters.AddWithValue("@NoOfHoliday", totalNoOfHolidays);
                // Added only in this case because only the second query text refers to
                // @CalculationDate.
                if (calculationDate != null)
                {
                    cmdCheckRecordExist.Parameters.AddWithValue("@CalculationDate", calculationDate);
                }

                using (DataTable dtCheckRecordExist = DatabaseOperationClass.GetDataTable(cmdCheckRecordExist))
                {
                    if (dtCheckRecordExist.Rows.Count > 0)
                    {
                        particularsId = Convert.ToString(dtCheckRecordExist.Rows[0]["ParticularsId"]);
                        tariffName = Convert.ToString(dtCheckRecordExist.Rows[0]["TariffName"]);
                        discountPercent = Convert.ToDouble(dtCheckRecordExist.Rows[0]["DiscountPercent"]);
                        finePercent = Convert.ToDouble(dtCheckRecordExist.Rows[0]["FinePercent"]);
                        rateType = Convert.ToString(dtCheckRecordExist.Rows[0]["Rate"]);
                        noDiscountForMinUnit = Convert.ToBoolean(dtCheckRecordExist.Rows[0]["NoDiscountForMinUnit"]);
                        skipDiscountInMinUnit = Convert.ToBoolean(dtCheckRecordExist.Rows[0]["SkipDiscountInMinUnit"]);

                        // Convert.ToString turns DBNull into "", so a null or empty Rate column
                        // yields a rate of 0.
                        if (rateType == "")
                        {
                            rate = 0;
                        }
                        else
                        {
                            rate = Convert.ToDouble(rateType);
                        }

                        if (allowFine)
                        {
                            if (finePercent > 0)
                            {
                                // Fine is a percentage of the whole due amount. Example: 10% of
                                // 1234 = 123.4 → 123; 5% of 1250 = 62.5 → 63, because AwayFromZero
                                // rounds the midpoint up rather than to even.
                                fineClearDiscount = (finePercent * totalDueAmount) / 100;
                                fineClearDiscount = Math.Round(fineClearDiscount, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                fineClearDiscount = 0;
                            }
                        }
                        else
                        {
                            fineClearDiscount = 0;
                        }

                        if (applySpecialDiscount == true)
                        {
                            getClearedValues = GetFineClearRecordsForMonthlyPayment(fiscalYearId, monthSN, customerId);
                            // [0] is "" only when no uncleared record matched; otherwise it is
                            // "true" or "false". So this test means "a record exists".
                            if (getClearedValues[0] != "")
                            {
                                clearedDiscountValue = Convert.ToDouble(getClearedValues[1]);
                                // Fine-clear type "1" means the stored value is a percentage; any
                                // other value means a fixed amount.
                                if (getClearedValues[3] == "1")   //Percentage
                                {
                                    fineIsTariffClearWithFullFine = true;
                                }
                                else  //Fixed
                                {
                                    fineIsTariffClearWithFullFine = false;
                                }
                                // With [4] "true", the whole fine is cleared, plus a share of the
                                // tariff. Example: due 1000, fine 100, 20% → 200 + 100 = 300; a
                                // fixed 150 → 150 + 100 = 250.
                                if (getClearedValues[4] == "true")  //IsTariffClearWithFullFine
                                {
                                    if (fineIsTariffClearWithFullFine)
                                    {
                                        monthlyClearDiscountAmount = (totalDueAmount * clearedDiscountValue) / 100;
                                        monthlyClearDiscountAmount += fineClearDiscount;
                                    }
                                    else
                                    {
                                        monthlyClearDiscountAmount = clearedDiscountValue;
                                        monthlyClearDiscountAmount += fineClearDiscount;
                                    }
                                }
                                else  //SplitInTariff&Fine
                                {
                                    // Fine-only clearing applies the value to the fine alone and
                                    // leaves the special amount at 0 when there is no fine.
                                    // Example: fine 100 at 50% → 50.
                                    if (getClearedValues[0] == "true")   //Discount In Fine Only
                                    {
                                        if (fineClearDiscount > 0)
                                        {
                                            //Discount only in fine
                                            if (fineIsTariffClearWithFullFine)
                                            {
                                                monthlyClearDiscountAmount = (fineClearDiscount * clearedDiscountValue) / 100;
                                            }
                                            else
                                            {
                                                monthlyClearDiscountAmount = clearedDiscountValue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Discount both in fine & tariff
                                        if (fineIsTariffClearWithFullFine)
                                        {
                                            // Percentage applies separately to the fine and to the
                                            // due amount. Example: fine 100, due 1000, 10% → 10 +
                                            // 100 = 110. These special amounts are not rounded
                                            // here; rounding happens in the final sums.
                                            monthlyClearDiscountAmount = (fineClearDiscount * clearedDiscountValue) / 100;
                                            monthlyClearDiscountAmount = monthlyClearDiscountAmount + ((totalDueAmount * clearedDiscountValue) / 100);
                                        }
                                        else
                                        {
                                            // A fixed value is taken as the whole special amount
                                            // here, with nothing added for the fine.
                                            monthlyClearDiscountAmount = clearedDiscountValue;
                                        }
                                    }
                                }
                            }
                        }

                        // A tier discount needs both the caller's permission and a positive tier
                        // percentage. skipDiscountInMinUnit is tested first and overrides
                        // noDiscountForMinUnit.
                        if (allowDiscount)
                        {
                            if (discountPercent > 0)
                            {
                                // When usage is above the minimum-unit band, the discount covers
                                // only the part of the bill above mimimumAmount; within the band
                                // there is none. Example: 2% of (1000 − 200), with 25 units
                                // against an endingUnit of 20 → 16.
                                if (skipDiscountInMinUnit)
                                {
                                    if (totalUnit > endingUnit)
                                    {
                                        discountAmount = (discountPercent * (totalDueAmount - mimimumAmount)) / 100;
                                        discountAmount = Math.Round(discountAmount, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        discountAmount = 0;
                                    }
                                }
                                else
                                {
                                    // Without the skip rule, the discount is on the full due
                                    // amount, e.g. 2% of 1000 = 20. noDiscountForMinUnit withholds
                                    // it when usage is within the band.
                                    if (!noDiscountForMinUnit)
                                    {
                                        discountAmount = (discountPercent * totalDueAmount) / 100;
                                        discountAmount = Math.Round(discountAmount, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        if (totalUnit > endingUnit)
                                        {
                                            discountAmount = (discountPercent * totalDueAmount) / 100;
                                            discountAmount = Math.Round(discountAmount, MidpointRounding.AwayFromZero);
                                        }
                                        else
                                        {
                                            discountAmount = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                discountAmount = 0;
                            }
                        }
                        else
                        {
                            discountAmount = 0;
                        }

                        // The discount goes negative when totalDueAmount is below mimimumAmount.
                        // Clamping stops a negative discount from raising the payable amount.
                        if (discountAmount < 0)
                        {
                            discountAmount = 0;
                        }

                        // The fine can only be negative when totalDueAmount is negative; it is
                        // clamped so it never lowers the payable amount.
                        if (fineClearDiscount < 0)
                        {
                            fineClearDiscount = 0;
                        }

                        double finalFine;
                        // Net payable is due + fine − tier discount − special amount, rounded and
                        // floored at 0. Example: due 1000, fine 100, discount 20, special 110 →
                        // 970.
                        finalFine = Math.Round(((totalDueAmount + fineClearDiscount) - (discountAmount) - monthlyClearDiscountAmount), MidpointRounding.AwayFromZero);
                        if (finalFine < 0)
                        {
                            finalFine = 0;
                        }

                        // The reported discount is compared against the due amount alone. When the
                        // combined discounts exceed it, the whole bill (due + fine) is reported as
                        // the discount. Example: due 100, fine 10, special 110 → reported 110,
                        // matching a payable amount of 0.
                        if (Math.Round((discountAmount + monthlyClearDiscountAmount), MidpointRounding.AwayFromZero) > totalDueAmount)
                        {
                            discountAmount = Math.Round((totalDueAmount + fineClearDiscount), MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            discountAmount = Math.Round((discountAmount + monthlyClearDiscountAmount), MidpointRounding.AwayFromZero);
                        }
                        finalValue[0] = Convert.ToString(finalFine);
                        finalValue[1] = Convert.ToString(discountAmount);
                        finalValue[2] = Convert.ToString(fineClearDiscount);
                        finalValue[3] = tariffName;
                        finalValue[4] = Convert.ToString(rate);
                        finalValue[5] = particularsId;
                        // Fine-clear record id: the id when a record was found, "" when none
                        // matched, null when the special discount wasn't requested.
                        finalValue[6] = getClearedValues[2];
                        return finalValue;
                    }
                    else
                    {
                        // No tier covers the elapsed days: the rounded due amount is payable
                        // as-is, with zero fine and discount. Slot [6] is "0" here rather than "".
                        totalDueAmount = Math.Round(totalDueAmount, MidpointRounding.AwayFromZero);
                        finalValue[0] = Convert.ToString(totalDueAmount);
                        finalValue[1] = "0";
                        finalValue[2] = "0";
                        finalValue[3] = "";
                        finalValue[4] = "0";
                        finalValue[5] = "";
                        finalValue[6] = "0";
                        return finalValue;
                    }
                }
            }
            finally
            {
                // Runs on both returns and on any exception, so the command is always disposed.
                cmdCheckRecordExist.Dispose();
            }
        }

        /// <summary>
        /// Reads uncleared records (IsClear = 0) that are not item-only for the customer and month.
        /// There is no ORDER BY, so when several match, the row used is whichever the server
        /// returns first. Returns [fine-only flag, amount, record id, type, tariff-with-full-fine
        /// flag]. All five are "" when nothing matches, and CalculateFineDiscount detects that
        /// through [0].
        /// </summary>
        public static string[] GetFineClearRecordsForMonthlyPayment(string fiscalYearId, string monthSN, string customerId)
        {
            string discount, particularId, typeId;
            bool discountApply;
            bool fineIsTariffClearWithFullFine;

            string[] getClearedValues = new string[5];

            string sql = @"SELECT DiscountAmount, IsDiscountInFineOnly, RecordId, FineClearType, IsTariffClearWithFullFine 
                            FROM FineClearRecords
                            WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                                CustomerId=@CustomerId AND IsClear=0 AND IsDiscountInItemsOnly=0;";

            SqlCommand cmdCheckRecordExist = new SqlCommand(sql);
            try
            {
                cmdCheckRecordExist.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmdCheckRecordExist.Parameters.AddWithValue("@MonthSN", monthSN);
                cmdCheckRecordExist.Parameters.AddWithValue("@CustomerId", customerId);
                using (DataTable dtCheckRecordExist = DatabaseOperationClass.GetDataTable(cmdCheckRecordExist))
                {
                    if (dtCheckRecordExist.Rows.Count > 0)
                    {
                        discount = Convert.ToString(dtCheckRecordExist.Rows[0]["DiscountAmount"]);
                        discountApply = Convert.ToBoolean(dtCheckRecordExist.Rows[0]["IsDiscountInFineOnly"]);
                        particularId = Convert.ToString(dtCheckRecordExist.Rows[0]["RecordId"]);
                        typeId = Convert.ToString(dtCheckRecordExist.Rows[0]["FineClearType"]);
                        fineIsTariffClearWithFullFine = Convert.ToBoolean(dtCheckRecordExist.Rows[0]["IsTariffClearWithFullFine"]);
                        // Flags are written as lowercase literals because callers compare against
                        // "true"; bool.ToString() would give "True".
                        if (discountApply)
                        {
                            getClearedValues[0] = "true";
                        }
                        else
                        {
                            getClearedValues[0] = "false";
                        }

                        getClearedValues[1] = Convert.ToString(discount);
                        getClearedValues[2] = particularId;
                        getClearedValues[3] = typeId; //Percentage or Fixed
                        if (fineIsTariffClearWithFullFine)
                        {
                            getClearedValues[4] = "true";
                        }
                        else
                        {
                            getClearedValues[4] = "false";
                        }
                        return getClearedValues;
                    }
                    else
                    {
                        getClearedValues[0] = "";
                        getClearedValues[1] = "";
                        getClearedValues[2] = "";
                        getClearedValues[3] = "";
                        getClearedValues[4] = "";
                        return getClearedValues;
                    }
                }
            }
            finally
            {
                cmdCheckRecordExist.Dispose();
            }
        }

        /// <summary>
        /// Looks up an uncleared item-only record (IsDiscountInItemsOnly = 1) for one particular
        /// and returns [TariffRate, RecordId], both "" when none. A null TariffRate also becomes ""
        /// through Convert.ToString, so test [1] to tell a missing record from a missing rate.
        /// </summary>
        public static string[] GetFineClearRecordsForCreditItems(string fiscalYearId, string monthSN, string particularsId, string customerId)
        {
            string rate;
            string particularId;

            string[] getClearedValues = new string[2];

            string sql = @"SELECT TariffRate, RecordId FROM FineClearRecords
                            WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                            ParticularsId=@ParticularsId AND 
                            CustomerId=@CustomerId AND IsClear=0 AND IsDiscountInItemsOnly=1;;";

            SqlCommand cmdCheckRecordExist = new SqlCommand(sql);
            try
            {
                cmdCheckRecordExist.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmdCheckRecordExist.Parameters.AddWithValue("@MonthSN", monthSN);
                cmdCheckRecordExist.Parameters.AddWithValue("@ParticularsId", particularsId);
                cmdCheckRecordExist.Parameters.AddWithValue("@CustomerId", customerId);

                using (DataTable dtCheckRecordExist = DatabaseOperationClass.GetDataTable(cmdCheckRecordExist))
                {
                    if (dtCheckRecordExist.Rows.Count > 0)
                    {
                        rate = Convert.ToString(dtCheckRecordExist.Rows[0]["TariffRate"]);
                        particularId = Convert.ToString(dtCheckRecordExist.Rows[0]["RecordId"]);
                        getClearedValues[0] = rate;
                        getClearedValues[1] = particularId;
                        return getClearedValues;
                    }
                    else
                    {
                        getClearedValues[0] = "";
                        getClearedValues[1] = "";
                        return getClearedValues;
                    }
                }
            }
            finally
            {
                cmdCheckRecordExist.Dispose();
            }
        }

        /// <summary>
        /// Same lookup, but bound to the caller's connection and transaction, so it reads within
        /// that transaction and sees rows written earlier in it. SqlDataAdapter.Fill opens the
        /// connection itself only if it is closed and then closes it again.
        /// </summary>
        public static string[] GetFineClearRecordsForCreditItems(SqlConnection con, SqlTransaction tran, string fiscalYearId, string monthSN, string particularsId, string customerId)
        {
            string rate;
            string particularId;

            string[] getClearedValues = new string[2];

            string sql = @"SELECT TariffRate, RecordId FROM FineClearRecords
                            WHERE FiscalYearId=@FiscalYearId AND MonthSN=@MonthSN AND 
                            ParticularsId=@ParticularsId AND 
                            CustomerId=@CustomerId AND IsClear=0 AND IsDiscountInItemsOnly=1;;";

            SqlCommand cmdCheckRecordExist = new SqlCommand(sql, con, tran);
            try
            {
                cmdCheckRecordExist.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmdCheckRecordExist.Parameters.AddWithValue("@MonthSN", monthSN);
                cmdCheckRecordExist.Parameters.AddWithValue("@ParticularsId", particularsId);
                cmdCheckRecordExist.Parameters.AddWithValue("@CustomerId", customerId);
                using (SqlDataAdapter da = new SqlDataAdapter(cmdCheckRecordExist))
                {
                    using (DataTable dtCheckRecordExist = new DataTable())
                    {
                        da.Fill(dtCheckRecordExist);
                        if (dtCheckRecordExist.Rows.Count > 0)
                        {
                            rate = Convert.ToString(dtCheckRecordExist.Rows[0]["TariffRate"]);
                            particularId = Convert.ToString(dtCheckRecordExist.Rows[0]["RecordId"]);
                            getClearedValues[0] = rate;
                            getClearedValues[1] = particularId;
                            return getClearedValues;
                        }
                        else
                        {
                            getClearedValues[0] = "";
                            getClearedValues[1] = "";
                            return getClearedValues;
                        }
                    }
                }
            }
            finally
            {
                cmdCheckRecordExist.Dispose();
            }
        }

        /// <summary>
        /// Counts grace-period holidays in an unbroken run ending the day before date; date itself
        /// is never checked. Example: date is Thursday, Wednesday and Tuesday are grace holidays,
        /// Monday isn't → 2. The loop ends at the first day with no match, with no other limit.
        /// </summary>
        public static int CheckHolidayNumbers(DateTime date)
        {
            int totalNoOfHolidays = 0;
            string selectQuery = @"SELECT HolidaySetupId FROM HolidaySetups
                            WHERE DateAD=@DateAD AND AllowGracePeriod=1;";

            while (true)
            {
                date = date.AddDays(-1);
                // A fresh command is made for each day; the finally block disposes it even when
                // continue or break leaves the iteration.
                SqlCommand cmdCheckRecordExist = new SqlCommand(selectQuery);
                try
                {
                    cmdCheckRecordExist.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(date.Date));
                    try
                    {
                        // A null or DBNull scalar converts to "", so any non-empty id counts the
                        // day as a holiday.
                        string recordId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdCheckRecordExist));
                        if (recordId != "")
                        {
                            totalNoOfHolidays++;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (SqlException)
                    {
                        throw;
                    }
                }
                finally
                {
                    cmdCheckRecordExist.Dispose();
                }
            }
            return totalNoOfHolidays;
        }

        /// <summary>
        /// Returns the stored value for a staff member and particular, or "0" when there is no row
        /// or the value is null. A SqlException is shown to the user and then rethrown, so callers
        /// still see it.
        /// </summary>
        public static string GetPayrollParticularsValue(string particularId, string staffId)
        {
            string value;
            string selectQuery = @"SELECT Value FROM TempPayrollParticularsValue 
                            WHERE ParticularsId=@ParticularsId AND StaffId=@StaffId;";

            SqlCommand cmdGetValue = new SqlCommand(selectQuery);
            try
            {
                cmdGetValue.Parameters.AddWithValue("@ParticularsId", particularId);
                cmdGetValue.Parameters.AddWithValue("@StaffId", staffId);
                try
                {
                    value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdGetValue));
                    if (value == "") { return "0"; }
                    return value;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                    throw;
                }
            }
            finally
            {
                cmdGetValue.Dispose();
            }
        }

        /// <summary>
        /// Next sample number within a fiscal year is MAX + 1, computed as a double and returned as
        /// text. Example: max 41 → "42". MAX over no rows is NULL, which converts to "", giving
        /// "1". Any exception is shown, then rethrown.
        /// </summary>
        public static string GenerateLabSampleCodeNumber(string fiscalYearId)
        {
            string sampleCodeNumber = string.Empty;
            double bigIntValue;
            string selectQuery = @"SELECT MAX(SampleCodeNumber) FROM LabTestSamples WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmdGetValue = new SqlCommand(selectQuery);
            try
            {
                cmdGetValue.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    sampleCodeNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdGetValue));
                    if (sampleCodeNumber == "") { return "1"; }
                    bigIntValue = Convert.ToDouble(sampleCodeNumber);
                    bigIntValue = bigIntValue + 1;
                    return Convert.ToString(bigIntValue);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                    throw;
                }
            }
            finally
            {
                cmdGetValue.Dispose();
            }
        }

        /// <summary>
        /// Same MAX + 1 scheme for report numbers in LabTestReports: no reports in the fiscal year
        /// → "1", highest 9 → "10".
        /// </summary>
        public static string GenerateLabReportCodeNumber(string fiscalYearId)
        {
            string reportCodeNumber = string.Empty;
            double bigIntValue;
            string selectQuery = @"SELECT MAX(ReportCodeNumber) FROM LabTestReports WHERE FiscalYearId=@FiscalYearId;";

            SqlCommand cmdGetValue = new SqlCommand(selectQuery);
            try
            {
                cmdGetValue.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                try
                {
                    reportCodeNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmdGetValue));
                    if (reportCodeNumber == "") { return "1"; }
                    bigIntValue = Convert.ToDouble(reportCodeNumber);
                    bigIntValue = bigIntValue + 1;
                    return Convert.ToString(bigIntValue);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message);
                    throw;
                }
            }
            finally
            {
                cmdGetValue.Dispose();
            }
        }
    }
}
