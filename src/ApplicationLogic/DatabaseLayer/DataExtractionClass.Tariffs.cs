/*
 * Static lookups and water-charge calculators for billing, reading tap statuses, customer
 * balances, other tariffs, temporary billing rows and unit tariff slabs. Most lookups build a
 * parameterized SqlCommand and read one scalar through DatabaseOperationClass.GetScalarValue. The
 * overloads that take a connection and transaction call ExecuteScalar themselves, so they run
 * inside the caller's transaction. An empty result becomes 0, "0" or false; an exception is shown
 * through MessageBoxClass.ShowErrorMessage and replaced by a default. The UnitTariffSettings
 * lookups find slabs per tap type and pipe size by OrderId, and the Calculate methods combine them
 * into add-style and multiplication-style charges, with or without a minimum-unit discount.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Returns the highest CurrentUnit among the TempBilling rows of one session, as text. MAX
        /// over no rows yields NULL, so a session with no rows gets "0".
        /// </summary>
        public static string GetMaxConsumedUnit(string userSessionId)
        {
            string query = "SELECT MAX(CurrentUnit) FROM TempBilling WHERE UserSessionId=@UserSessionId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", userSessionId);

                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    // Convert.ToString turns both a null result and DBNull into an empty string,
                    // so this check covers both "no matching row" and "NULL column".
                    if (value == "")
                    {
                        return "0";
                    }
                    else
                    {
                        return value;
                    }
                }
                catch (Exception ex)
                {
                    // After showing the error the method still returns "0", so callers get a
                    // numeric string on failure as well as on an empty result.
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }

        /// <summary>
        /// Reads the ChargeAmount of one tap status and converts it to double. A missing status, a
        /// NULL amount or any failure all give 0, so callers cannot tell these cases apart.
        /// </summary>
        public static double GetChargeAmountAsPerTapStatus(string tapStatusId)
        {
            string query = @"SELECT ChargeAmount FROM TapStatus 
                        WHERE TapStatusId=@TapStatusId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@TapStatusId", tapStatusId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToDouble(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sums OutstandingAmount over every CustomersInfo row with this CustomerId. SUM over no
        /// rows is NULL, which the empty check turns into 0.
        /// </summary>
        public static double GetOpeningOutstandingAmount(string customerId)
        {
            string query = @"SELECT SUM(OutstandingAmount) FROM CustomersInfo 
                        WHERE CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToDouble(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the Rate of one OtherTariffSettings row as a double, with 0 for a missing row, a
        /// NULL rate or a failure.
        /// </summary>
        public static double GetOtherTariffAmount(string tariffSettingId)
        {
            string query = @"SELECT Rate FROM OtherTariffSettings 
                        WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@OtherTariffSettingId", tariffSettingId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToDouble(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Looks up a setting id by tariff name. Unlike the other lookups it has no empty check: no
        /// match returns an empty string, while an exception returns "0".
        /// </summary>
        public static string GetOtherTariffSettingsId(string tariffName)
        {
            string query = @"SELECT OtherTariffSettingId FROM OtherTariffSettings 
                        WHERE TariffName=@TariffName;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@TariffName", tariffName);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return value;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }

        public static bool IsEditableOtherTariffRate(string tariffSettingId)
        {
            string query = @"SELECT IsFlexibleRate FROM OtherTariffSettings 
                        WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@OtherTariffSettingId", tariffSettingId);
                try
                {
                    // Convert.ToBoolean of a null object gives false. Any conversion exception is
                    // caught below, so every failure path also yields false.
                    bool value = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                    return value;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the IsInstallmentwise flag of one other-tariff setting; a missing row or any
        /// failure gives false, as in IsEditableOtherTariffRate.
        /// </summary>
        public static bool IsInstallmentwiseOtherTariffRate(string tariffSettingId)
        {
            string query = @"SELECT IsInstallmentwise FROM OtherTariffSettings 
                        WHERE OtherTariffSettingId=@OtherTariffSettingId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@OtherTariffSettingId", tariffSettingId);
                try
                {
                    bool value = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                    return value;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// Reports whether TempBilling already holds an installment-wise row for this
        /// ParticularsId. Only the existence of a row matters; the TempId value itself is
        /// discarded.
        /// </summary>
        public static bool IsInstallmentTopicInTempTable(string particularsId)
        {
            string query = @"SELECT TempId FROM TempBilling 
                        WHERE ParticularsId=@ParticularsId AND IsInstallmentwise=1;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@ParticularsId", particularsId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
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
                    return false;
                }
            }
        }

        /// <summary>
        /// Finds the slab that contains the given unit count: the row with the smallest EndingUnit
        /// at or above it. For example, with slabs 0–10, 11–20 and 21–30, unit 15 picks the 11–20
        /// slab's ServiceCharge. A count above every slab finds no row and returns 0.
        /// </summary>
        public static int GetServiceCharge(int unit, string tapTypeId, string pipeSizeId)
        {
            string query = @"SELECT TOP 1 ServiceCharge FROM UnitTariffSettings
                    WHERE EndingUnit >= @EndingUnit AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY EndingUnit;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@EndingUnit", unit);
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }

                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the OrderId of the slab containing endUnit, chosen by the smallest EndingUnit at
        /// or above it. With slabs 1: 0–10, 2: 11–20, 3: 21–30, endUnit 15 gives 2 and endUnit 10
        /// gives 1. endUnit 35 finds nothing and gives 0, which the Calculate methods treat as
        /// "beyond the tariff range".
        /// </summary>
        public static int GetTariffOrderNumber(int endUnit, string tapTypeId, string pipeSizeId)
        {
            string query = @"SELECT TOP 1 OrderId FROM UnitTariffSettings
                    WHERE EndingUnit >= @EndUnit AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId
                    ORDER BY EndingUnit;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@EndUnit", endUnit);
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Uses a strict comparison, so it returns the first slab that still has units above
        /// endUnit. With slabs 1: 0–10 and 2: 11–20, endUnit 10 gives 2 rather than 1, and endUnit
        /// 12 also gives 2. This marks the first slab that is not fully covered by a minimum-unit
        /// discount.
        /// </summary>
        public static int GetTariffOrderNumberForMinUnitDiscount(int endUnit, string tapTypeId, string pipeSizeId)
        {
            string query = @"SELECT TOP 1 OrderId FROM UnitTariffSettings
                    WHERE EndingUnit > @EndUnit AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY EndingUnit;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@EndUnit", endUnit);
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Matches every slab from orderNumber upward; ordered by OrderId, the first row is slab
        /// orderNumber itself, whose starting unit the callers expect.
        /// </summary>
        public static int GetStartingUnit(int orderNumber, string tapTypeId, string pipeSizeId)
        {
            string query = @"SELECT StartingUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId
                    ORDER BY OrderId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@OrderId", orderNumber);
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    // An orderNumber above every OrderId for this tap type and pipe size matches
                    // no row and returns 0.
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the per-unit rate of slab orderNumber for a tap type and pipe size. Rows are
        /// sorted by OrderId and the first one is used, so a missing OrderId falls through to the
        /// next higher one. An order above all slabs gives 0.
        /// </summary>
        public static double GetPerUnitRate(int orderNumber, string tapTypeId, string pipeSizeId, bool applyOldRate)
        {
            string query;
            // applyOldRate only switches the column read, from RatePerUnit to OldRatePerUnit; slab
            // selection is identical in both branches.
            if (applyOldRate)
            {
                // An orderNumber of 0 drops the OrderId filter, so the first row by OrderId is
                // read, which is the lowest slab. The multiplication method relies on this.
                if (orderNumber == 0)
                {
                    query = @"SELECT OldRatePerUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
                else
                {
                    query = @"SELECT OldRatePerUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
            }
            else
            {
                if (orderNumber == 0)
                {
                    query = @"SELECT RatePerUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
                else
                {
                    query = @"SELECT RatePerUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId
                    ORDER BY OrderId;";
                }
            }

            using (SqlCommand cmd = new SqlCommand(query))
            {
                // @OrderId exists only in the filtered queries, so the parameter is added only
                // when orderNumber is non-zero.
                if (orderNumber != 0)
                {
                    cmd.Parameters.AddWithValue("@OrderId", orderNumber);
                }
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToDouble(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same slab and column choice as the overload above, but the command is bound to the
        /// caller's connection and transaction and runs ExecuteScalar directly. Its reads therefore
        /// see that transaction's uncommitted changes.
        /// </summary>
        public static double GetPerUnitRate(SqlConnection con, SqlTransaction tran, int orderNumber, string tapTypeId, string pipeSizeId, bool applyOldRate)
        {
            string query;
            if (applyOldRate)
            {
                if (orderNumber == 0)
                {
                    query = @"SELECT OldRatePerUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
                else
                {
                    query = @"SELECT OldRatePerUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
            }
            else
            {
                if (orderNumber == 0)
                {
                    query = @"SELECT RatePerUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
                else
                {
                    query = @"SELECT RatePerUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
                }
            }

            using (SqlCommand cmd = new SqlCommand(query, con, tran))
            {
                if (orderNumber != 0)
                {
                    cmd.Parameters.AddWithValue("@OrderId", orderNumber);
                }
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(cmd.ExecuteScalar());
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToDouble(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the EndingUnit of slab orderNumber, or of the lowest slab when orderNumber is 0.
        /// The row is chosen the same way as in GetPerUnitRate, and the result is 0 when nothing
        /// matches.
        /// </summary>
        public static int GetEndingUnit(int orderNumber, string tapTypeId, string pipeSizeId)
        {
            string query;
            if (orderNumber == 0)
            {
                query = @"SELECT EndingUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
            }
            else
            {
                query = @"SELECT EndingUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId
                    ORDER BY OrderId;";
            }
            using (SqlCommand cmd = new SqlCommand(query))
            {
                if (orderNumber != 0)
                {
                    cmd.Parameters.AddWithValue("@OrderId", orderNumber);
                }
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    string value = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Transactional counterpart of GetEndingUnit, running on the caller's connection and
        /// transaction.
        /// </summary>
        public static int GetEndingUnit(SqlConnection con, SqlTransaction tran, int orderNumber, string tapTypeId, string pipeSizeId)
        {
            string query;
            if (orderNumber == 0)
            {
                query = @"SELECT EndingUnit FROM UnitTariffSettings
                    WHERE TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
            }
            else
            {
                query = @"SELECT EndingUnit FROM UnitTariffSettings
                    WHERE OrderId >= @OrderId AND 
                        TapTypeId=@TapTypeId AND
                        PipeSizeId=@PipeSizeId ORDER BY OrderId;";
            }
            using (SqlCommand cmd = new SqlCommand(query, con, tran))
            {
                if (orderNumber != 0)
                {
                    cmd.Parameters.AddWithValue("@OrderId", orderNumber);
                }
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    // When no row matches, ExecuteScalar returns null and calling ToString on it
                    // throws. The catch then shows the error and returns 0. A NULL EndingUnit
                    // gives DBNull, whose text is empty, so it returns 0 without a message.
                    string value = cmd.ExecuteScalar().ToString();
                    if (value == "")
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the ledger date of one receipt within a fiscal year, inside the caller's
        /// transaction.
        /// </summary>
        public static DateTime GetReceiptDate(SqlConnection con, SqlTransaction tran, string fiscalYearId, string receiptNumber)
        {
            string query = @"SELECT DateAD FROM CustomerLedgers 
                            WHERE FiscalYearId=@FiscalYearId AND
                                ReceiptNumber=@ReceiptNumber;";

            using (SqlCommand cmd = new SqlCommand(query, con, tran))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmd.Parameters.AddWithValue("@ReceiptNumber", receiptNumber);
                try
                {
                    // Convert.ToDateTime of a null result gives DateTime.MinValue, so a missing
                    // receipt yields MinValue rather than an error. A DBNull or other failure
                    // lands in the catch.
                    return Convert.ToDateTime(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    // On failure the current local time is returned instead of the stored date.
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Charges slab by slab, from the slab containing totalUnit down to slab 1. The top slab is
        /// charged only for the units used inside it, each lower slab for its full width, and slab
        /// 1 for a single lump of its rate. Example with slabs 1: 0–10 at 100, 2: 11–20 at 15, 3:
        /// 21–30 at 20 and totalUnit 25: 20×(25−21+1) = 100, then 15×(20−11+1) = 150, then 100, for
        /// a total of 350.
        /// </summary>
        public static double CalculateWaterUsageChargeAddMethod(string tapTypeId, string pipeSizeId, int totalUnit, bool applyOldRate)
        {
            int orderNumber, startUnit, endUnit, orderNumberHolder;
            double perUnitRate, waterUsageCharge = 0;
            // first get the tariff order number.
            orderNumber = GetTariffOrderNumber(totalUnit, tapTypeId, pipeSizeId);
            // if the total unit entered is so high that it is beyond the declared range.
            // then return 0.
            orderNumberHolder = orderNumber;
            if (orderNumber == 0)
            {
                return 0;
            }
            // The loop runs once per slab from orderNumber down to 1 while orderNumber is
            // decremented. This assumes OrderIds run consecutively from 1 for the tap type and
            // pipe size.
            for (int i = 1; i <= orderNumberHolder; i++)
            {
                // get the starting unit.
                startUnit = GetStartingUnit(orderNumber, tapTypeId, pipeSizeId);
                // get the ending unit.
                endUnit = GetEndingUnit(orderNumber, tapTypeId, pipeSizeId);
                // The first pass handles the slab that contains totalUnit, so only part of that
                // slab is charged.
                if (i == 1)
                {
                    // When totalUnit falls in slab 1, the charge is slab 1's rate once, whatever
                    // the unit count. For example, 0 or 8 units both cost 100 with the sample
                    // rates.
                    if (orderNumber == 1)
                    {
                        perUnitRate = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
                        waterUsageCharge = waterUsageCharge + perUnitRate;
                    }
                    else
                    {
                        perUnitRate = GetPerUnitRate(orderNumber, tapTypeId, pipeSizeId, applyOldRate);
                        // if both total unit and starting unit is same then charge sum should
                       // be only for one unit. 
                        if (totalUnit == startUnit)
                        {
                            waterUsageCharge = perUnitRate;
                        }
                        else
                        {
                            // The units used in the top slab run from its StartingUnit to
                            // totalUnit inclusive, so 25 units in a 21–30 slab count as 5. The
                            // equal-units branch just above gives the same single-unit result.
                            waterUsageCharge = perUnitRate * (totalUnit - startUnit + 1);
                        }
                    }
                }
                else
                {
                    // Lower slabs are fully used. Slab 1 still contributes its rate as one lump,
                    // not rate times width.
                    if (orderNumber == 1)
                    {
                        perUnitRate = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
                        waterUsageCharge = waterUsageCharge + perUnitRate;
                    }
                    else
                    {
                        perUnitRate = GetPerUnitRate(orderNumber, tapTypeId, pipeSizeId, applyOldRate);
                        // The inclusive width is endUnit − startUnit + 1, for example 10 units for
                        // an 11–20 slab.
                        waterUsageCharge = waterUsageCharge + perUnitRate * (endUnit - startUnit + 1);
                    }
                }

                // Moving to the next lower OrderId is what makes the next pass read the previous
                // slab's bounds and rate.
                orderNumber = orderNumber - 1;
            }
            return waterUsageCharge;
        }

        /// <summary>
        /// Works like CalculateWaterUsageChargeAddMethod, but the first minUnitDiscount units are
        /// free. Slabs entirely inside the discount add 0, and the slab where the discount ends is
        /// charged from minUnitDiscount + 1. With the sample slabs, totalUnit 25 and
        /// minUnitDiscount 12, the discount slab is 2. The charge is 20×5 = 100, plus 15×(20−13+1)
        /// = 120, plus 0 for slab 1, giving 220.
        /// </summary>
        public static double CalculateWaterUsageChargeAddMethodForMinUnitDiscount(string tapTypeId, string pipeSizeId, int totalUnit, int minUnitDiscount, bool applyOldRate)
        {
            int orderNumber, orderNumberForMinUnitDiscount, startUnit, endUnit, orderNumberHolder;
            double perUnitRate, waterUsageCharge = 0;
            // first get the tariff order number.
            orderNumber = GetTariffOrderNumber(totalUnit, tapTypeId, pipeSizeId);
            // This is the first slab whose EndingUnit exceeds the discount. If the discount
            // reaches or passes every EndingUnit this is 0: no slab is then skipped and the table
            // starting units are used throughout.
            orderNumberForMinUnitDiscount = GetTariffOrderNumberForMinUnitDiscount(minUnitDiscount, tapTypeId, pipeSizeId);
            // if the total unit entered is so high that it is beyond the declared range.
            // then return 0.
            orderNumberHolder = orderNumber;
            if (orderNumber == 0)
            {
                return 0;
            }
            for (int i = 1; i <= orderNumberHolder; i++)
            {
                // get the starting unit.
                if (orderNumber > orderNumberForMinUnitDiscount)
                {
                    // Slabs above the discount slab keep their own StartingUnit.
                    startUnit = GetStartingUnit(orderNumber, tapTypeId, pipeSizeId);
                }
                else
                {
                    // For the discount slab (and any below, which are zeroed anyway) counting
                    // starts right after the free units. For example, a discount of 12 makes slab
                    // 11–20 start at 13.
                    startUnit = minUnitDiscount + 1;
                }
                // get the ending unit.
                endUnit = GetEndingUnit(orderNumber, tapTypeId, pipeSizeId);
                if (i == 1)
                {
                    // A top slab below the discount slab would be wholly free. This happens when
                    // totalUnit lies inside the discount.
                    if (orderNumber < orderNumberForMinUnitDiscount)
                    {
                        waterUsageCharge = waterUsageCharge + 0;
                    }
                    else
                    {
                        // If the discount slab is slab 1, it is still charged its lump rate, so a
                        // discount inside slab 1 does not reduce the slab 1 charge.
                        if (orderNumber == 1)
                        {
                            perUnitRate = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
                            waterUsageCharge = waterUsageCharge + perUnitRate;
                        }
                        else
                        {
                            perUnitRate = GetPerUnitRate(orderNumber, tapTypeId, pipeSizeId, applyOldRate);
                            // if both total unit and starting unit is same then charge sum should
                            // be only for one unit. 
                            if (totalUnit == startUnit)
                            {
                                waterUsageCharge = perUnitRate;
                            }
                            else
                            {
                                // With startUnit set to minUnitDiscount + 1, this becomes rate ×
                                // (totalUnit − minUnitDiscount) when the top slab is the discount
                                // slab. The result is negative if totalUnit is below the discount.
                                waterUsageCharge = perUnitRate * (totalUnit - startUnit + 1);
                            }
                        }
                    }
                }
                else
                {
                    // Lower slabs wholly covered by the discount add nothing.
                    if (orderNumber < orderNumberForMinUnitDiscount)
                    {
                        waterUsageCharge = waterUsageCharge + 0;
                    }
                    else
                    {
                        if (orderNumber == 1)
                        {
                            perUnitRate = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
                            waterUsageCharge = waterUsageCharge + perUnitRate;
                        }
                        else
                        {
                            perUnitRate = GetPerUnitRate(orderNumber, tapTypeId, pipeSizeId, applyOldRate);
                            // For the discount slab this charges endUnit − minUnitDiscount units,
                            // for example 20 − 12 = 8.
                            waterUsageCharge = waterUsageCharge + perUnitRate * (endUnit - startUnit + 1);
                        }
                    }
                }

                orderNumber = orderNumber - 1;

                
            }
            // A negative total comes from a top slab ending before the discount. For example,
            // totalUnit 12 with a discount of 15 gives 15×(12−16+1) = −45, which is returned as 0.
            if (waterUsageCharge < 0)
            {
                return 0;
            }
            else
            {
                return waterUsageCharge;
            }
        }

        /// <summary>
        /// Charges all units at a single rate. Usage within the lowest slab costs that slab's rate
        /// once; otherwise every unit is billed at the rate of the slab containing totalUnit. With
        /// slab 1: 0–10 at 100 and slab 3: 21–30 at 20, 8 units cost 100 and 25 units cost 20×25 =
        /// 500.
        /// </summary>
        public static double CalculateWaterUsageChargeMultiplicationMethod(string tapTypeId, string pipeSizeId, int totalUnit, bool applyOldRate)
        {
            int firstEndingUnit;
            string query;
            double perUnitRate, waterUsageCharge = 0;
            // first find the ending unit for the first slab i.e. UpTo0Unit-UpTo10Unit.
            firstEndingUnit = GetEndingUnit(0, tapTypeId, pipeSizeId);
            // get the per unit rate.
            perUnitRate = GetPerUnitRate(0, tapTypeId, pipeSizeId, applyOldRate);
            // if the total unit is less then equal to the first ending unit
            // then multiply the first per unit rate.
            if (totalUnit <= firstEndingUnit)
            {
                // The lowest slab's rate is used as a flat amount, not multiplied by totalUnit.
                waterUsageCharge = perUnitRate;
            }
            else
            {
                // else get the exact rate, which lies within the range.
                // multiply the obtained rate with the total unit to get total charge.
                query = @"SELECT TOP 1 RatePerUnit FROM UnitTariffSettings 
                            WHERE EndingUnit>=@TotalUnit AND TapTypeId=@TapTypeId AND 
                            PipeSizeId=@PipeSizeId AND ChargeType=N'प्रतियुनिट' ORDER BY EndingUnit;";
                // Among rows with the given ChargeType literal, the smallest EndingUnit at or
                // above totalUnit picks the slab containing the usage.
                using (SqlCommand cmd = new SqlCommand(query))
                {
                    cmd.Parameters.AddWithValue("@TotalUnit", totalUnit);
                    cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                    cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                    try
                    {
                        perUnitRate = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                        waterUsageCharge = perUnitRate * totalUnit;
                    }
                    catch (SqlException)
                    {
                        // Only SqlException is caught, returning 0 without a message; a conversion
                        // error such as a DBNull rate reaches the caller.
                        return 0;
                    }
                }
            }
            return waterUsageCharge;
        }

        /// <summary>
        /// Bills only the units above the discount, all at the rate of the slab containing
        /// totalUnit. For example, 25 units at 20 with a discount of 10 give 20×15 = 300, and the
        /// lowest-slab flat charge of the plain multiplication method does not apply here.
        /// </summary>
        public static double CalculateWaterUsageChargeMultiplicationMethodForMinUnitDiscount(string tapTypeId, string pipeSizeId, int totalUnit, int minUnitDiscount, bool applyOldRate)
        {
            string query;
            double perUnitRate, waterUsageCharge = 0;
            // get the exact rate, which lies within the range.
            // multiply the obtained rate with the total unit less the min. unit discount to get total charge.
            query = @"SELECT TOP 1 RatePerUnit FROM UnitTariffSettings 
                            WHERE EndingUnit>=@TotalUnit AND TapTypeId=@TapTypeId AND 
                            PipeSizeId=@PipeSizeId AND ChargeType=N'प्रतियुनिट' ORDER BY EndingUnit;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@TotalUnit", totalUnit);
                cmd.Parameters.AddWithValue("@TapTypeId", tapTypeId);
                cmd.Parameters.AddWithValue("@PipeSizeId", pipeSizeId);
                try
                {
                    perUnitRate = Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                    // If minUnitDiscount exceeds totalUnit the product turns negative, which the
                    // check below turns into 0.
                    waterUsageCharge = perUnitRate * (totalUnit-minUnitDiscount);
                }
                catch (SqlException)
                {
                    return 0;
                }
            }
            if (waterUsageCharge < 0)
            {
                return 0;
            }
            else
            {
                return waterUsageCharge;
            }
        }
        
        /// <summary>
        /// Combines a lump charge for the lowest slab with the excess units billed at the rate of
        /// the slab containing totalUnit. With slab 1: 0–10 at 100 and slab 3 at 20, 25 units cost
        /// 100 + 20×(25−10) = 400.
        /// </summary>
        public static double CalculateWaterUsageChargeMultiplicationMethod2(string tapTypeId, string pipeSizeId, int totalUnit, bool applyOldRate)
        {
            double perUnitRate, waterUsageCharge = 0;
            int totalTariffInstallment, firstEndingUnit;
            // first find the ending unit for the first slab i.e. UpTo0Unit-UpTo10Unit.
            firstEndingUnit = GetEndingUnit(1, tapTypeId, pipeSizeId);
            // find the total no. of tariff installments.
            totalTariffInstallment = GetTariffOrderNumber(totalUnit, tapTypeId, pipeSizeId);
            // if the total unit is beyond the tariff range then return 0.
            if (totalTariffInstallment == 0)
            {
                // Usage above every slab's EndingUnit has no containing slab and is charged 0.
                return 0;
            }
            else
                // choose only two slabs.
                for (int i = 1; i <= 2; i++)
                {
                    //  if the counter is on the first slab of the tariff then simply 
                    // add its per unit charge to the waterUsageCharge.
                    if (i == 1)
                    {
                        // The first pass adds slab 1's rate once, regardless of how many units
                        // fall in it.
                        perUnitRate = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
                        waterUsageCharge = waterUsageCharge + perUnitRate;
                    }
                    else
                        // else get the per unit rate for the obtained total unit.
                        // extract the obtained per unit rate from the total unit.
                        // to get the remeainder, means the consumed units for which
                        // the rate is greater than the per unit rate calculated in the first slab
                        // (say first slab UpTo0Unit-UpTo10Unit).
                        // now apply the remainder with the rate obtained and add its product to
                        // the waterusageCharge.
                    {
                        perUnitRate = GetPerUnitRate(totalTariffInstallment, tapTypeId, pipeSizeId, applyOldRate);
                        // Math.Max stops usage inside slab 1 from producing a negative excess. For
                        // example, 8 units give 100 + rate×0 = 100.
                        waterUsageCharge = waterUsageCharge + perUnitRate * Math.Max(0, totalUnit - firstEndingUnit);
                    }
                }
            return waterUsageCharge;
        }

        /// <summary>
        /// Yields slab 1's rate plus the units beyond slab 1's EndingUnit times the rate of the
        /// slab containing totalUnit. With the sample slabs, 25 units give 100 + (25−10)×20 = 400,
        /// and 8 units give 100.
        /// </summary>
        public static double CalculateWaterUsageChargeZallevia2Method(string tapTypeId, string pipeSizeId, int totalUnit, bool applyOldRate)
        {
            int orderNumber, startUnit, endUnit, orderNumberHolder, firstEndingUnit;
            double perUnitRate, perUnitRateForFirstSlab, waterUsageCharge = 0;
            // get the rate of the first slab i.e. UpTo0Unit-UpTo10Unit.
            perUnitRateForFirstSlab = GetPerUnitRate(1, tapTypeId, pipeSizeId, applyOldRate);
            // get the ending unit of the first slab.
            firstEndingUnit = GetEndingUnit(1, tapTypeId, pipeSizeId);
            // get the tariff order number.
            orderNumber = GetTariffOrderNumber(totalUnit, tapTypeId, pipeSizeId);
            // if the total unit entered is so high that it is beyond the declared range.
            // then return 0.
            orderNumberHolder = orderNumber;
            if (orderNumber == 0)
            {
                return 0;
            }
            // Each pass assigns waterUsageCharge instead of adding to it, so only the last pass
            // counts. In that pass i equals the order of the slab containing totalUnit.
            for (int i = 1; i <= orderNumberHolder; i++)
            {
                // get the starting unit.
                startUnit = GetStartingUnit(orderNumber, tapTypeId, pipeSizeId);
                // get the ending unit.
                endUnit = GetEndingUnit(orderNumber, tapTypeId, pipeSizeId);
                if (i == 1)
                {
                    // When totalUnit lies in slab 1 the loop runs once and the result is slab 1's
                    // rate alone.
                    waterUsageCharge = perUnitRateForFirstSlab;
                }
                else
                {
                    // get the per unit rate for the current counter.
                    perUnitRate = GetPerUnitRate(i, tapTypeId, pipeSizeId, applyOldRate);
                    // GetPerUnitRate with OrderId i reads slab i, so on the final pass this is the
                    // containing slab's rate applied to every unit above slab 1.
                    waterUsageCharge = perUnitRateForFirstSlab + (totalUnit - firstEndingUnit) * perUnitRate;
                }
            }
            return waterUsageCharge;
        }
    }
}
