/*
 * Works out what a customer owes and what has been received, reading the figures from SQL Server.
 * GetDues is the main path. It loads the customer by code and prices the requested month's unpaid
 * meter reading and every other unpaid reading through CalculateFineDiscount. It then adds unpaid
 * credit sales, the customer's carried outstanding and uncleared COAR entries, each outstanding
 * with a day-banded fine from GetFinePercentForOutstandingAmount, and returns everything as a
 * 13-slot string array headed by a status code. GetDues runs its own queries on the caller's
 * connection and transaction, while most other methods build commands without a connection and
 * hand them to DatabaseOperationClass. Smaller helpers look up remark and tariff-method ids, total
 * a day's receipts, resolve outstanding dates, read loan and advance-discount settings, and pick
 * the next receipt number across two receipt tables.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Returns [0] status, [1] message, [2]-[5] customer code, name, address and mobile,
        /// [6]-[8] amount, discount and fine for the requested month, [9] credit sales, [10]
        /// advance, [11] all outstandings and [12] net payable. A code with no customer row gives
        /// status "405", and a found customer gives "200". Nothing is caught here, so any SQL or
        /// conversion failure reaches the caller, which owns con and tran.
        /// </summary>
        public static string[] GetDues(SqlConnection con, SqlTransaction tran, string customerCode,
                                        string monthSN, DateTime serverDate, int currentFiscalYearId, 
                                        int currentFiscalYearRank)
        {
            // Both flags are overwritten from the customer row before they are read. The not-found
            // path never reads them, so the true defaults are never used.
            bool allowDiscount = true;
            bool allowFine = true;

            #region "Initial Assignments"
            // fiscalYearId starts as the current year, so the requested month's
            // CalculateFineDiscount call gets that year. The pending and credit-sales loops
            // reassign it per row, so their calls get each row's own year.
            int fiscalYearId = currentFiscalYearId;
            int fiscalYearRank = currentFiscalYearRank;
            DateTime dueDateAd;
            DateTime outstandingDueDateAd;
            float discountPercent;

            string sqlText = string.Empty;

            double meterReadingAmount = 0;
            double meterReadingDiscount = 0;
            double meterReadingFine = 0;
            double otherFixedTariffAmount = 0;
            double otherFloatingTariffAmount = 0;
            double creditSalesAmount = 0;
            double coarAmount = 0;
            double outstandingAmount = 0;
            double outstandingOrAdvanceAmount = 0;
            double outstandingAmountForCustomer;
            double totalAmountToPay = 0;
            double pendingAmount;
            double previousOutstandingAmount;
            double fixedTariffTotal = 0;

            // Holds the last fourth element returned by CalculateFineDiscount across both reading
            // regions. The fifth element is added only when the fourth differs from this value, so
            // consecutive calls that report the same value add it once.
            string fineAppliedUpto = "";
            string otherFixedTariffName = "";
            string otherFloatingTariffName = "";
            string fixedTariffNames = "";
            string floatingTariffNames = "";
            string fiscalYearTran;
            string monthSNTran;

            string customerId;
            string customerName;
            string address;
            string mobileNumber;
            string advanceAmount;
            string tapTypeId;
            string pipeSizeId;

            int endingUnit;
            int totalUnit;

            double perUnitRate=0;

            // Filled by CalculateFineDiscount. Element 0 is taken as the amount carried forward, 1
            // as the discount, 2 as the fine, 3 as the value compared with fineAppliedUpto, and 4
            // as the extra amount that goes with it.
            string[] fineCalculated = new string[5];
            string[] result = new string[13];
            // Only element 0 is read. When it is non-empty it replaces a credit item's stored
            // amount.
            string[] clearFineRecord = new string[5];
            // Only element 0 is read. It is added to the advance before the net payable is
            // computed.
            string[] ouAdvAmount = new string[2];
            #endregion

            sqlText = "SELECT CustomerId, CustomerCode, TapTypeName, CustomerName, Address, MobileNumber, \r\n" +
                             "                                MeterReadingSN, AdvanceAmount, TapStatusName, StartingUnit, AllowDiscount, AllowFine,\r\n" +
                             "                                TapTypeId, PipeSizeId, DiscountPercent\r\n" +
                             "                            FROM CustomerInfoView WHERE CustomerCode=@CustomerCode;";

            using (SqlCommand cmd = new SqlCommand(sqlText, con, tran))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    using (DataTable dt = new DataTable())
                    {
                        da.Fill(dt);

                        if (dt.Rows.Count > 0)
                        {
                            customerId = dt.Rows[0]["CustomerId"].ToString();
                            customerName = dt.Rows[0]["CustomerName"].ToString();
                            address = dt.Rows[0]["Address"].ToString();
                            mobileNumber = dt.Rows[0]["MobileNumber"].ToString();
                            advanceAmount = dt.Rows[0]["AdvanceAmount"].ToString();
                            allowDiscount = Convert.ToBoolean(dt.Rows[0]["AllowDiscount"]);
                            allowFine = Convert.ToBoolean(dt.Rows[0]["AllowFine"]);
                            tapTypeId = dt.Rows[0]["TapTypeId"].ToString();
                            pipeSizeId = dt.Rows[0]["PipeSizeId"].ToString();
                            // Parsed from the column's text form, so a null DiscountPercent, which
                            // becomes an empty string, makes float.Parse throw. A positive value
                            // is taken off each reading before pricing.
                            discountPercent = float.Parse(dt.Rows[0]["DiscountPercent"].ToString());

                            fiscalYearTran = "";
                            otherFloatingTariffAmount = 0;
                            otherFloatingTariffName = "";

                            otherFixedTariffAmount = 0;
                            monthSNTran = "";
                            fineAppliedUpto = "";

                            otherFixedTariffName = "";

                            outstandingAmountForCustomer = 0;
                            // Both lookups run once per customer and are reused for every reading
                            // priced below.
                            endingUnit = GetEndingUnit(con, tran, 0, tapTypeId, pipeSizeId);
                            perUnitRate = GetPerUnitRate(con, tran, 0, tapTypeId, pipeSizeId, false);

                            #region "Meter Reading"
                            // Selects the unpaid reading (PaymentStatus=0) that matches the
                            // requested fiscal-year rank and month. Only the first returned row is
                            // priced.
                            sqlText = "SELECT MeterReadingDateAD, TotalAmountToPay,\r\n" +
                                                "                                                CurrentUnit - PreviousUnit AS TotalUnit \r\n" +
                                                "                                                FROM MeterReadingEntryView \r\n" +
                                                "                                                WHERE FiscalYearRank=@FiscalYearRank AND MonthSN=@MonthSN AND\r\n" +
                                                "                                                    CustomerId=@CustomerId AND PaymentStatus=0;";
                            using (SqlCommand cmd1 = new SqlCommand(sqlText, con, tran))
                            {
                                cmd1.Parameters.AddWithValue("@FiscalYearRank", fiscalYearRank);
                                cmd1.Parameters.AddWithValue("@MonthSN", monthSN);
                                cmd1.Parameters.AddWithValue("@CustomerId", customerId);

                                using (SqlDataAdapter da1 = new SqlDataAdapter(cmd1))
                                {
                                    using (DataTable dt1 = new DataTable())
                                    {
                                        da1.Fill(dt1);

                                        if (dt1.Rows.Count > 0)
                                        {
                                            dueDateAd = Convert.ToDateTime(dt1.Rows[0]["MeterReadingDateAD"]);
                                            meterReadingAmount = Convert.ToDouble(dt1.Rows[0]["TotalAmountToPay"]);
                                            totalUnit = Convert.ToInt32(dt1.Rows[0]["TotalUnit"]);

                                            // The customer discount comes off first and is rounded
                                            // to a whole number away from zero. The call then gets
                                            // false in place of allowDiscount. Example: 1255 at
                                            // 10% is 1255 - 125.5 = 1129.5, which rounds to 1130.
                                            if (discountPercent > 0)
                                            {
                                                meterReadingAmount = Math.Round(meterReadingAmount - ((meterReadingAmount * discountPercent) / 100), MidpointRounding.AwayFromZero);
                                                fineCalculated = CalculateFineDiscount(con, tran, dueDateAd, meterReadingAmount, totalUnit,
                                                                                        endingUnit, perUnitRate, false, allowFine, fiscalYearId.ToString(), 
                                                                                        monthSN, customerId, true, serverDate);
                                            }
                                            else
                                            {
                                                fineCalculated = CalculateFineDiscount(con, tran, dueDateAd, meterReadingAmount, totalUnit, 
                                                                            endingUnit, perUnitRate, allowDiscount, allowFine, fiscalYearId.ToString(), 
                                                                            monthSN, customerId, true, serverDate);
                                            }

                                            // Slots 6 to 8 come from the call's result, not from
                                            // the figures read from the view.
                                            meterReadingAmount = Convert.ToDouble(fineCalculated[0]);
                                            meterReadingDiscount = Convert.ToDouble(fineCalculated[1]);
                                            meterReadingFine = Convert.ToDouble(fineCalculated[2]);

                                            // At this point fineAppliedUpto is still empty, so
                                            // element 4 is added unless element 3 is also empty.
                                            if (fineAppliedUpto != fineCalculated[3])
                                            {
                                                fineAppliedUpto = fineCalculated[3];
                                                coarAmount = Convert.ToDouble(fineCalculated[4]);
                                            }
                                            else
                                            {
                                                coarAmount = 0;
                                            }

                                            // The extra amount is folded into the month's amount,
                                            // so slot 6 includes it while slot 8 holds only the
                                            // fine element.
                                            meterReadingAmount += coarAmount;
                                        }
                                        else
                                        {
                                            // With no unpaid reading for the month, slots 6 to 8
                                            // are zero, and the regions below still run.
                                            meterReadingAmount = 0;
                                            meterReadingDiscount = 0;
                                            meterReadingFine = 0;
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region "Pending Meter Reading"
                            // This picks every other unpaid reading for the customer. Only the
                            // reading for the requested month of the current fiscal year is left
                            // out.
                            sqlText = "SELECT FiscalYearId, MonthSN, MeterReadingDateAD, TotalAmountToPay, CurrentUnit - PreviousUnit AS TotalUnit FROM MeterReadingEntryView \r\n" +
                                                    "                                                WHERE CustomerId=@CustomerId AND PaymentStatus=0 AND NOT \r\n" +
                                                    "                                            (FiscalYearRank=@FiscalYearRank AND MonthSN=@MonthSN);";

                            // Uses the same rank and month parameters as the month query above, so
                            // the reading priced there is not priced again here.
                            using (SqlCommand cmd1 = new SqlCommand(sqlText, con, tran))
                            {
                                cmd1.Parameters.AddWithValue("@CustomerId", customerId);
                                cmd1.Parameters.AddWithValue("@FiscalYearRank", fiscalYearRank);
                                cmd1.Parameters.AddWithValue("@MonthSN", monthSN);

                                using (SqlDataAdapter da1 = new SqlDataAdapter(cmd1))
                                {
                                    using (DataTable dt1 = new DataTable())
                                    {
                                        da1.Fill(dt1);

                                        if (dt1.Rows.Count > 0)
                                        {
                                            // Each row is priced with its own year and month. Its
                                            // element 0, plus any newly reported extra amount, is
                                            // summed. Example: rows pricing to 400 and 600, where
                                            // the second reports a new fourth element with 50
                                            // extra, give 1050.
                                            outstandingAmountForCustomer = 0;
                                            fiscalYearTran = Convert.ToString(dt1.Rows.Count);
                                            monthSNTran = " ";

                                            for (int i = 0; i < dt1.Rows.Count; i++)
                                            {
                                                // These assignments overwrite the monthSN parameter
                                                // and fiscalYearId. Nothing after this point needs
                                                // the requested month's values.
                                                fiscalYearId = Convert.ToInt32(dt1.Rows[i]["FiscalYearId"]);
                                                monthSN = Convert.ToString(dt1.Rows[i]["MonthSN"]);
                                                dueDateAd = Convert.ToDateTime(dt1.Rows[i]["MeterReadingDateAD"]);
                                                outstandingAmount = Convert.ToDouble(dt1.Rows[i]["TotalAmountToPay"]);
                                                totalUnit = Convert.ToInt32(dt1.Rows[i]["TotalUnit"]);

                                                // The same customer-discount rule as the requested
                                                // month: the discount is taken off and rounded
                                                // before the call, and false is passed for the
                                                // discount flag.
                                                if (discountPercent > 0)
                                                {
                                                    outstandingAmount = Math.Round(outstandingAmount - ((outstandingAmount * discountPercent) / 100), MidpointRounding.AwayFromZero);
                                                    fineCalculated = CalculateFineDiscount(con, tran, dueDateAd, outstandingAmount, totalUnit,
                                                                            endingUnit, perUnitRate, false, allowFine, fiscalYearId.ToString(), monthSN,
                                                                            customerId, true, serverDate);
                                                }
                                                else
                                                {
                                                    fineCalculated = CalculateFineDiscount(con, tran, dueDateAd, outstandingAmount, totalUnit,
                                                                            endingUnit, perUnitRate, allowDiscount, allowFine, fiscalYearId.ToString(), monthSN,
                                                                            customerId, true, serverDate);
                                                }

                                                pendingAmount = Convert.ToDouble(fineCalculated[0]);

                                                // fineAppliedUpto carries over from the previous row
                                                // and from the month priced above. The extra amount
                                                // is added only when this row's fourth element
                                                // differs from the last one seen.
                                                if (fineAppliedUpto != fineCalculated[3])
                                                {
                                                    fineAppliedUpto = fineCalculated[3];
                                                    coarAmount = Convert.ToDouble(fineCalculated[4]);
                                                }
                                                else
                                                {
                                                    coarAmount = 0;
                                                }

                                                outstandingAmountForCustomer += (pendingAmount + coarAmount);

                                                #region "Next Lines"
                                                if (fineAppliedUpto != "")
                                                {
                                                    monthSNTran += string.Format(" ", fineAppliedUpto);
                                                }
                                                #endregion
                                            }
                                        }
                                        else
                                        {
                                            // With no other unpaid readings, the pending part of
                                            // the customer outstanding is zero.
                                            outstandingAmountForCustomer = 0;

                                            fiscalYearTran = "";
                                            monthSNTran = "";
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region "Fixed Tariff Calculation"
                            sqlText = "SELECT TariffName, Rate FROM OtherTariffSettings \r\n" +
                                                    "                                                    WHERE IsMonthlyRecurring=1 AND IsActive=1;";
                            using (SqlCommand cmd2 = new SqlCommand(sqlText, con, tran))
                            {
                                using (SqlDataAdapter da2 = new SqlDataAdapter(cmd2))
                                {
                                    using (DataTable dt2 = new DataTable())
                                    {
                                        da2.Fill(dt2);

                                        otherFixedTariffAmount = 0;

                                        if (dt2.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dt2.Rows.Count; i++)
                                            {
                                                otherFixedTariffName = Convert.ToString(dt2.Rows[i]["TariffName"]);
                                                otherFixedTariffAmount = Convert.ToDouble(dt2.Rows[i]["Rate"]);

                                                if (dt2.Rows.Count > 1)
                                                {
                                                    fixedTariffNames += string.Format("{0}, ", otherFixedTariffName);
                                                    fixedTariffTotal += otherFixedTariffAmount;
                                                }
                                                else
                                                {
                                                    fixedTariffNames = otherFixedTariffName;
                                                    fixedTariffTotal = otherFixedTariffAmount;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            fixedTariffNames = "";
                                            fixedTariffTotal = 0;
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region "Credit Sales"
                            // Selects the customer's unpaid credit sales; Status is compared as
                            // the text '0'. Each row's amount can be replaced by a figure from
                            // GetFineClearRecordsForCreditItems, keyed by the row's year, month
                            // and particulars id.
                            sqlText = "SELECT FiscalYearId, MonthSN, ParticularsId, TariffName, Amount FROM CreditSalesView \r\n" +
                                                    "                                                    WHERE CustomerId=@CustomerId AND Status='0';";
                            using (SqlCommand cmd3 = new SqlCommand(sqlText, con, tran))
                            {
                                cmd3.Parameters.AddWithValue("@CustomerId", customerId);

                                using (SqlDataAdapter da3 = new SqlDataAdapter(cmd3))
                                {
                                    using (DataTable dt3 = new DataTable())
                                    {
                                        da3.Fill(dt3);

                                        otherFloatingTariffAmount = 0;

                                        if (dt3.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dt3.Rows.Count; i++)
                                            {
                                                fiscalYearId = Convert.ToInt32(dt3.Rows[i]["FiscalYearId"]);
                                                monthSN = Convert.ToString(dt3.Rows[i]["MonthSN"]);
                                                string particularsId = Convert.ToString(dt3.Rows[i]["ParticularsId"]);
                                                otherFloatingTariffName = Convert.ToString(dt3.Rows[i]["TariffName"]);
                                                otherFloatingTariffAmount = Convert.ToDouble(dt3.Rows[i]["Amount"]);

                                                // A non-empty element 0 replaces the row's Amount,
                                                // and an empty one keeps the stored Amount.
                                                clearFineRecord = GetFineClearRecordsForCreditItems(con, tran, fiscalYearId.ToString(), monthSN, particularsId, customerId);
                                                if (clearFineRecord[0] != "")
                                                {
                                                    otherFloatingTariffAmount = Convert.ToDouble(clearFineRecord[0]);
                                                }

                                                // With several rows the amounts are summed. With one
                                                // row the amount is assigned, which equals the sum
                                                // because creditSalesAmount starts at 0. Example:
                                                // rows of 200 and 100 give 300 in slot 9.
                                                if (dt3.Rows.Count > 1)
                                                {
                                                    floatingTariffNames += string.Format("{0}, ", otherFloatingTariffName);
                                                    creditSalesAmount += otherFloatingTariffAmount;
                                                }
                                                else
                                                {
                                                    floatingTariffNames = otherFloatingTariffName;
                                                    creditSalesAmount = otherFloatingTariffAmount;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no unpaid credit sales, slot 9 is 0.
                                            floatingTariffNames = "";
                                            creditSalesAmount = 0;
                                        }
                                    }
                                }
                            }
                            #endregion 

                            #region "Outstandings -- > meter reading"
                            //add the outstanding amount also to the total pay amount
                            sqlText = "SELECT EntryDate, OutstandingAmount FROM CustomersInfo \r\n" +
                                               "                                                WHERE CustomerId=@CustomerId;";

                            using (SqlCommand cmd4 = new SqlCommand(sqlText, con, tran))
                            {
                                cmd4.Parameters.AddWithValue("@CustomerId", customerId);

                                using (SqlDataAdapter da4 = new SqlDataAdapter(cmd4))
                                {
                                    using (DataTable dt4 = new DataTable())
                                    {
                                        da4.Fill(dt4);

                                        // The carried outstanding gets a fine from the band
                                        // matching the days since EntryDate, rounded to a whole
                                        // number. Example: 5000 with a 10% band gives 5000 + 500 =
                                        // 5500. A zero or negative outstanding, or a missing
                                        // customer row, contributes 0.
                                        if (dt4.Rows.Count > 0)
                                        {
                                            outstandingDueDateAd = Convert.ToDateTime(dt4.Rows[0]["EntryDate"]);
                                            outstandingAmount = Convert.ToDouble(dt4.Rows[0]["OutstandingAmount"]);

                                            if (outstandingAmount > 0)
                                            {
                                                // Calls the transaction-bound overload, so the
                                                // lookup runs on con inside tran. It returns 0 when
                                                // no band covers the days elapsed.
                                                double outstandingFinePercent = GetFinePercentForOutstandingAmount(con, tran, outstandingDueDateAd);
                                                double outstandingFineAmount = Math.Round(((outstandingFinePercent * outstandingAmount) / 100), MidpointRounding.AwayFromZero);
                                                previousOutstandingAmount = outstandingAmount + outstandingFineAmount;
                                            }
                                            else
                                            {
                                                previousOutstandingAmount = 0;
                                            }
                                        }
                                        else
                                        {
                                            previousOutstandingAmount = 0;
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region "Outstandings --> COARView"
                            // Each uncleared positive COAR entry adds its amount plus its own
                            // day-banded fine, and only the fine is rounded. Example: 1000 in a 5%
                            // band and 2000 in a 0% band add 1050 + 2000 = 3050.
                            sqlText = "SELECT FiscalYearId, FiscalYearName, EntryDate, OutstandingAmount FROM COARView \r\n" +
                                                        "                                            WHERE CustomerId=@CustomerId AND OutstandingAmount>0 AND IsClear=0;"; 
                            using (SqlCommand cmd5 = new SqlCommand(sqlText, con, tran))
                            {
                                cmd5.Parameters.AddWithValue("@CustomerId", customerId);

                                using (SqlDataAdapter da5 = new SqlDataAdapter(cmd5))
                                {
                                    using (DataTable dt5 = new DataTable())
                                    {
                                        da5.Fill(dt5);

                                        if (dt5.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < dt5.Rows.Count; i++)
                                            {
                                                outstandingDueDateAd = Convert.ToDateTime(dt5.Rows[i]["EntryDate"]);
                                                outstandingAmount = Convert.ToDouble(dt5.Rows[i]["OutstandingAmount"]);

                                                double outstandingFinePercent = GetFinePercentForOutstandingAmount(con, tran, outstandingDueDateAd);
                                                double outstandingFineAmount = ((outstandingFinePercent * outstandingAmount) / 100);

                                                outstandingFineAmount = Math.Round(outstandingFineAmount, MidpointRounding.AwayFromZero);

                                                totalAmountToPay = outstandingAmount + outstandingFineAmount;
                                                outstandingOrAdvanceAmount += totalAmountToPay;
                                            }
                                        }
                                        else
                                        {
                                            // With no uncleared entries, this part is zero.
                                            outstandingOrAdvanceAmount = 0;
                                        }
                                    }
                                }
                            }
                            #endregion

                            // outstandingAmount is reused to hold element 0, which is then added
                            // to the advance read from CustomerInfoView.
                            ouAdvAmount = GetAdvanceOutstandingAmount(con, tran, customerId);
                            outstandingAmount = Convert.ToDouble(ouAdvAmount[0]);
                            advanceAmount = (Convert.ToDouble(advanceAmount) + outstandingAmount).ToString();

                            // Slot 11 is the other unpaid readings plus the uncleared COAR entries
                            // plus the carried outstanding, each already including its fine.
                            // Example: 1050 + 3050 + 5500 = 9600.
                            outstandingAmountForCustomer = outstandingAmountForCustomer + outstandingOrAdvanceAmount + previousOutstandingAmount;
                        }
                        else
                        {
                            customerName = "";
                            address = "";
                            mobileNumber = "";
                            advanceAmount = "0";
                            pendingAmount = 0;
                            meterReadingAmount = 0;
                            meterReadingDiscount = 0;
                            meterReadingFine = 0;
                            outstandingAmountForCustomer = 0;

                            // The not-found result has empty text slots and "0" in slot 12. Slot
                            // 10 is empty here rather than "0".
                            result[0] = "405";
                            result[1] = "Data not found!";
                            result[2] = "";
                            result[3] = "";
                            result[4] = "";
                            result[5] = "";
                            result[6] = "";
                            result[7] = "";
                            result[8] = "";
                            result[9] = "";
                            result[10] = "";
                            result[11] = "";
                            result[12] = "0";

                            return result;
                        }
                    }
                }

                // The doubles below are formatted with the current culture's ToString, so callers
                // parsing these slots need the same culture.
                result[0] = "200";
                result[1] = "OK!";
                result[2] = customerCode;
                result[3] = customerName;
                result[4] = address;
                result[5] = mobileNumber;
                result[6] = meterReadingAmount.ToString();
                result[7] = meterReadingDiscount.ToString();
                result[8] = meterReadingFine.ToString();
                result[9] = creditSalesAmount.ToString();
                result[10] = advanceAmount;
                result[11] = outstandingAmountForCustomer.ToString();
                // Net payable is the fine-adjusted meter amount plus credit sales plus all
                // outstandings, less the advance. The discount and fine are reported in [7] and [8]
                // but are not added separately.
                // For example, 1112 + 300 + 5500 - 700 = 6212. The result is negative when the
                // advance exceeds the dues.
                result[12] = Convert.ToString((meterReadingAmount + creditSalesAmount + outstandingAmountForCustomer) - Convert.ToDouble(advanceAmount));

                return result;
            }
        }

        /// <summary>
        /// Looks up a remark's id by its exact text. An empty string from the lookup, or any
        /// exception after it is shown to the user, falls back to "1", so the caller always gets an
        /// id string.
        /// </summary>
        public static string GetMeterReadingRemarksId(string remarksName)
        {
            string remarksId;

            string sqlText = "SELECT RemarksId FROM MeterReadingRemarks WHERE Remarks=@Remarks;;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@Remarks", remarksName);

                try
                {
                    remarksId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd)); 
                    if (remarksId != "")
                    {
                        return remarksId;
                    }

                    return "1";
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "1";
                }
            }
        }

        /// <summary>
        /// Returns the id of the active calculation method as a string. Only SqlException is
        /// caught, shown and rethrown, so other errors pass through without a message. If several
        /// methods are active, the single value the scalar call yields decides.
        /// </summary>
        public static string GetTariffCalculationMethod()
        {
            string sqlText = "SELECT TariffCalculationMethodId FROM TariffCalculationMethods WHERE IsActive=1;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the method id stored on the TapTypes row with this Id. Errors are handled the same
        /// way as in the parameterless overload.
        /// </summary>
        public static string GetTariffCalculationMethod(string tapTypeId)
        {
            string sqlText = "SELECT TariffCalculationMethodId FROM TapTypes WHERE Id=@Id;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@Id", tapTypeId);

                try
                {
                    return Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Counts and sums PaidAmount of non-cancelled ledger rows on the given date. A
        /// loggedUserId of "0" means all users, and any other value filters by EntryByUserId. A
        /// count of "0" means every row, and any other value limits the sum to the latest rows by
        /// CustomerLedgerId. Only slot 0 (row count) and slot 1 (total) are set, so the other six
        /// slots stay null.
        /// </summary>
        public static string[] CalculateReceivedAmount(DateTime date, string loggedUserId, string count)
        {
            string sqlText;
            double totalAmount = 0;
            double currentAmount;
            int totalCount;
            int topCount;
            string[] result = new string[8];

            // A non-numeric count leaves topCount at 0. Because count is not "0", the TOP (@Count)
            // text is still chosen, TOP (0) returns no rows, and the result is "0", "0".
            int.TryParse(count, out topCount);

            if (loggedUserId == "0")
            {
                if (count == "0")
                {
                    sqlText = "SELECT PaidAmount FROM CustomerLedgers WHERE DateAD=@DateAD AND IsCancelled=0;";
                }
                else
                {
                    sqlText = "SELECT TOP (@Count) PaidAmount FROM CustomerLedgers\r\n" +
                                            "                                            WHERE DateAD=@DateAD AND IsCancelled=0\r\n" +
                                            "                                            ORDER BY CustomerLedgerId DESC;";
                }
            }
            else
            {
                if (count == "0")
                {
                    sqlText = "SELECT PaidAmount FROM CustomerLedgers\r\n" +
                            "                            WHERE DateAD=@DateAD AND EntryByUserId=@EntryByUserId \r\n" +
                            "                                 AND IsCancelled=0;";
                }
                else
                {
                    sqlText = "SELECT TOP (@Count) PaidAmount FROM CustomerLedgers\r\n" +
                                            "                                            WHERE DateAD=@DateAD AND EntryByUserId=@EntryByUserId\r\n" +
                                            "                                                 AND IsCancelled=0\r\n" +
                                            "                                            ORDER BY CustomerLedgerId DESC;";
                }
            }

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                // DateAD is compared for equality, so a row matches only when its stored value
                // equals date exactly, time part included.
                cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(date));
                
                if(loggedUserId != "0")
                {
                    cmd.Parameters.AddWithValue("@EntryByUserId", loggedUserId);
                }

                // The parameters must mirror the SQL text chosen above, so @EntryByUserId and
                // @Count are added under the same tests that picked it.
                if (count != "0")
                {
                    cmd.Parameters.AddWithValue("@Count", topCount);
                }

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        totalCount = dt.Rows.Count;

                        // Example: count "3" with paid amounts 500, 250 and 1000 on the latest
                        // three rows gives "3" and "1750".
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            currentAmount = Convert.ToDouble(dt.Rows[i]["PaidAmount"]);
                            totalAmount += currentAmount;
                        }

                        result[0] = Convert.ToString(totalCount);
                        result[1] = Convert.ToString(totalAmount);
                    }
                    else
                    {
                        result[0] = "0";
                        result[1] = "0";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sums cash received on the date. This is ledger payments whose OnlinePaymentTranId is
        /// empty plus the GrandTotalAmount of additional cash receipts, with cancelled rows left
        /// out of both. A loggedUserId of "0" includes all users.
        /// </summary>
        public static double CalculateReceivedAmountForNoteCount(DateTime date, string loggedUserId)
        {
            string sqlText;
            double totalAmount = 0;
            double currentAmount;

            if (loggedUserId == "0")
            {
                // COALESCE makes each half of the UNION ALL return one row holding 0 when nothing
                // matches, so the loop normally adds exactly two rows. Example: 4500 from ledgers
                // and 250 from additional receipts give 4750. A NULL OnlinePaymentTranId does not
                // satisfy = '' in SQL, so such rows are left out.
                sqlText = "SELECT COALESCE(SUM(PaidAmount),0) AS PaidAmount FROM CustomerLedgers WHERE DateAD=@DateAD AND OnlinePaymentTranId = '' AND IsCancelled=0\r\n" +
                            "                            UNION ALL\r\n" +
                            "                        SELECT COALESCE(SUM(GrandTotalAmount),0) AS PaidAmount FROM AdditionalCashReceipt WHERE DateAD=@DateAD AND IsCancelled=0;";
            }
            else
            {
                sqlText = "SELECT COALESCE(SUM(PaidAmount),0) AS PaidAmount FROM CustomerLedgers WHERE DateAD=@DateAD AND IsCancelled=0 AND OnlinePaymentTranId = '' AND EntryByUserId=@EntryByUserId\r\n" +
                            "                            UNION ALL\r\n" +
                            "                        SELECT COALESCE(SUM(GrandTotalAmount),0) AS PaidAmount FROM AdditionalCashReceipt WHERE DateAD=@DateAD AND IsCancelled=0 AND EntryByUserId=@EntryByUserId;";
            }

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@DateAD", Convert.ToDateTime(date));

                if (loggedUserId != "0")
                {
                    cmd.Parameters.AddWithValue("@EntryByUserId", loggedUserId);
                }

                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            currentAmount = Convert.ToDouble(dt.Rows[i]["PaidAmount"]);
                            totalAmount += currentAmount;
                        }
                    }
                    else
                    {
                        totalAmount = 0;
                    }
                }
            }

            return totalAmount;
        }

        /// <summary>
        /// Prefers the EntryDate of an uncleared positive COAR entry. If there is none, it uses the
        /// positive entry with the highest RecordId, cleared or not. If there is still none, it
        /// returns the local DateTime.Now. SqlExceptions are rethrown unchanged.
        /// </summary>
        public static DateTime GetOutstandingReceiptDate(string customerId)
        {
            string outstandingReceiptDate;

            string sqlText = "SELECT EntryDate FROM COAR    \r\n" +
                            "                            WHERE CustomerId=@CustomerId AND OutstandingAmount > 0 AND IsClear=0;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    // If several uncleared entries exist, the scalar call yields just one of them.
                    // The date round-trips through its string form, and Convert.ToDateTime parses
                    // it back using the current culture.
                    outstandingReceiptDate = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (outstandingReceiptDate != "")
                    {
                        return Convert.ToDateTime(outstandingReceiptDate);
                    }

                    sqlText = "SELECT TOP 1 EntryDate FROM COAR \r\n" +
                                    "                                    WHERE CustomerId=@CustomerId AND OutstandingAmount > 0\r\n" +
                                    "                                ORDER BY RecordId DESC;";

                    using (SqlCommand cmd1 = new SqlCommand(sqlText))
                    {
                        cmd1.Parameters.AddWithValue("@CustomerId", customerId);

                        try
                        {
                            outstandingReceiptDate = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd1));
                            if (outstandingReceiptDate != "")
                            {
                                return Convert.ToDateTime(outstandingReceiptDate);
                            }

                            return DateTime.Now;
                        }
                        catch (SqlException)
                        {
                            throw;
                        }
                    }
                }
                catch (SqlException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the customer's LoanedAmount as a double. Any exception, including a failed
        /// conversion, is shown to the user and then rethrown.
        /// </summary>
        public static double GetLoanedAmount(string customerId)
        {
            string sqlText = "SELECT LoanedAmount FROM CustomersInfo \r\n" +
                            "                            WHERE CustomerId=@CustomerId;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    return Convert.ToDouble(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the customer's advance-deposit discount flag, which
        /// GetDiscountPercentForAdvanceAmount uses to choose its settings table. Errors are shown
        /// and rethrown.
        /// </summary>
        public static bool IsEligibileForSpecialDiscountInAdvance(string customerId)
        {
            string sqlText = "SELECT IsEligibleForAdvanceDepositDiscount FROM CustomersInfo \r\n" +
                            "                            WHERE CustomerId=@CustomerId;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Counts the settings rows whose AmountFrom is at or below the advance and returns true
        /// only when more than one qualifies. Example: with rows starting at 1000, 5000 and 10000,
        /// an advance of 6000 counts 2 and gives true, while 3000 counts 1 and gives false.
        /// </summary>
        public static bool AllowSpecialDiscountInAdvance(double advanceAmount)
        {
            int rowsCount;

            string sqlText = "SELECT COUNT(AdvanceDepositDiscountSettingsId) FROM AdvanceDepositDiscountSettings\r\n" +
                            "                            WHERE AmountFrom <= @AmountFrom;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@AmountFrom", advanceAmount);

                try
                {
                    rowsCount = Convert.ToInt32(DatabaseOperationClass.GetScalarValue(cmd));
                    if (rowsCount > 1)
                    {
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    throw;
                }
            }
        }

        /// <summary>
        /// Eligible customers get DiscountPercent and NoDiscountForMinUnit from the
        /// AdvanceDepositDiscountSettings row with the highest id. Other customers get them from
        /// the first FineDiscountSettings row the server returns with a positive discount. Both
        /// values come back as strings, and no row gives "0" and "false".
        /// </summary>
        public static string[] GetDiscountPercentForAdvanceAmount(string customerId, double advanceAmount)
        {
            string sqlText;
            string[] result = new string[2];

            if (IsEligibileForSpecialDiscountInAdvance(customerId))
            {
                sqlText = "SELECT TOP 1 DiscountPercent, NoDiscountForMinUnit FROM AdvanceDepositDiscountSettings\r\n" +
                            "                            ORDER BY AdvanceDepositDiscountSettingsId DESC;";
            }
            else
            {
                sqlText = "SELECT TOP 1 DiscountPercent, NoDiscountForMinUnit FROM FineDiscountSettings WHERE DiscountPercent > 0;";
            }

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                using (DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dt.Rows.Count > 0)
                    {
                        result[0] = Convert.ToString(dt.Rows[0]["DiscountPercent"]);
                        result[1] = Convert.ToString(dt.Rows[0]["NoDiscountForMinUnit"]);
                    }
                    else
                    {
                        result[0] = "0";
                        result[1] = "false";
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Picks the FineDiscountSettings row with the smallest DayTo that is at least the whole
        /// days from dueDate to the database server's GETDATE. Example: 45 days, with bands ending
        /// at 30, 60 and 90, selects the 60 band. No covering band, or any error after it is shown,
        /// gives 0. This overload runs outside any caller transaction.
        /// </summary>
        public static double GetFinePercentForOutstandingAmount(DateTime dueDate)
        {
            string finePercent;

            string sqlText = "SELECT TOP 1 FinePercent FROM FineDiscountSettings \r\n" +
                            "                            WHERE DayTo  >= (SELECT DATEDIFF(day,@DueDate, GETDATE())) ORDER BY DayTo;";


            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@DueDate", dueDate);

                try
                {
                    finePercent = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (finePercent == "")
                    {
                        return 0;
                    }

                    return Convert.ToDouble(finePercent);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Uses the same band rule but runs on the caller's connection and transaction through
        /// ExecuteScalar, which GetDues relies on. A null result converts to an empty string and
        /// gives 0, and an error is shown and also gives 0, so pricing continues without a fine.
        /// </summary>
        public static double GetFinePercentForOutstandingAmount(SqlConnection con, SqlTransaction tran, DateTime dueDate)
        {
            string finePercent;

            string sqlText = "SELECT TOP 1 FinePercent FROM FineDiscountSettings \r\n" +
                            "                            WHERE DayTo  >= (SELECT DATEDIFF(day,@DueDate, GETDATE())) ORDER BY DayTo;";


            using (SqlCommand cmd = new SqlCommand(sqlText, con, tran))
            {
                cmd.Parameters.AddWithValue("@DueDate", dueDate);

                try
                {
                    finePercent = Convert.ToString(cmd.ExecuteScalar());
                    if (finePercent == "")
                    {
                        return 0;
                    }

                    return Convert.ToDouble(finePercent);
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gives the next receipt number for a fiscal year, shared by CustomerLedgers and
        /// AdditionalCashReceipt. Each table's MAX(ReceiptNumber) plus one is computed, or 1 when
        /// the table has none, and the larger of the two wins. Example: a ledger maximum of 120 and
        /// an additional maximum of 135 give 136.
        /// </summary>
        public static string GenerateReceiptNumber(string fiscalYearId)
        {
            string cashReceiptNumber = string.Empty;
            string additionalReceiptNumber = string.Empty;

            string sqlText = "SELECT MAX(ReceiptNumber) FROM CustomerLedgers WHERE FiscalYearId=@FiscalYearId;";

            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                try
                {
                    cashReceiptNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    Int64 cashReceiptNumber2;
                    // The maximum must be integer text. A non-numeric value makes Convert.ToInt64
                    // throw, and the exception is shown and rethrown.
                    if (cashReceiptNumber == "")
                    {
                        cashReceiptNumber2 = 1;
                    }
                    else
                    {
                        cashReceiptNumber2 = Convert.ToInt64(cashReceiptNumber) + 1;
                    }

                    sqlText = "SELECT MAX(ReceiptNumber) FROM AdditionalCashReceipt WHERE FiscalYearId=@FiscalYearId;";

                    using (SqlCommand cmd1 = new SqlCommand(sqlText))
                    {
                        cmd1.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                        try
                        {
                            additionalReceiptNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd1));
                            Int64 additionalReceiptNumber2;
                            
                            // An additional-receipt table with no rows for the year counts as 1,
                            // so a ledger maximum of 0 or more still decides.
                            if (additionalReceiptNumber == "")
                            {
                                additionalReceiptNumber2 = 1;
                            }
                            else
                            {
                                additionalReceiptNumber2 = Convert.ToInt64(additionalReceiptNumber) + 1;
                            }

                            if (additionalReceiptNumber2 > cashReceiptNumber2)
                            {
                                return Convert.ToString(additionalReceiptNumber2);
                            }

                            return Convert.ToString(cashReceiptNumber2);
                        }
                        catch (SqlException ex)
                        {
                            MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
    }
}
