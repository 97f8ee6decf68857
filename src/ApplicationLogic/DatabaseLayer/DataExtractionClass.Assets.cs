/*
 * Computes stock valuation and asset depreciation figures, and builds one user's asset report rows
 * in SQL Server. GetAmountByFifoMethod uses up opening-balance lots inside a connection and
 * transaction that the caller owns. GetDepreciationSlabs and GetDepreciationAmount work as a pair:
 * the first loads three slab fractions, and the second picks one by month and returns a status and
 * an amount as strings. PrepareAssetsReport opens its own connection and transaction. For each
 * asset item it reads purchases, grants, write-offs and capitalisation, inserts one row into
 * TempAssetsReport, and commits only after every insert succeeds. The single-query lookups run
 * through DatabaseOperationClass and show errors through MessageBoxClass instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using Microsoft.Reporting.WebForms;

using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        // For FIFO Method //
        public static double GetAmountByFifoMethod(SqlConnection con, SqlTransaction tran, string stockItemId,
                                                    double quantityDemanded, string fiscalYearId)
        {
            // Draws quantityDemanded out of StockItemsOBRateWise lots, lowest lot id first. Each
            // lot's StockQuantity goes down, and rate times quantity taken is added to the total.
            // Example: demand 120, lot A holds 100 at rate 5 with adjustment 0.3, lot B holds 50
            // at rate 6. A drops to 0 and adds 500.3, B drops to 30 and adds 120, so the result is
            // 620.3. A result of 0 means zero demand, no lot left, or a failed update.
            string insertQuery;
            string stockItemsOBRateWiseId;
            double qty;
            double rate, rwiseQty;
            double amount = 0, totalAmount = 0;
            double decimalAdjustmentRate = 0;

            // Each pass uses up at most one lot. The loop ends when demand reaches zero or an
            // early return fires. A lot drained to exactly zero is excluded by the query, so it is
            // never picked again.
            while (quantityDemanded > 0)
            {
                // The two comparisons on @StockQuantity together hold for any non-null
                // StockQuantity. So the chosen row depends only on item, fiscal year, nonzero
                // quantity and ascending lot id.
                insertQuery = @"SELECT TOP 1 StockItemsOBRateWiseId, Rate, StockQuantity, DecimalAdjustmentRate FROM StockItemsOBRateWise
                            WHERE StockItemId=@StockItemId AND StockQuantity<>0 AND FiscalYearId=@FiscalYearId AND 
                                (StockQuantity >= @StockQuantity OR StockQuantity <= @StockQuantity)
                        ORDER BY StockItemsOBRateWiseId;";
                // The command carries tran because a connection with an open local transaction
                // rejects commands that do not carry it.
                using (SqlCommand cmd = new SqlCommand(insertQuery, con, tran))
                {
                    cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                    cmd.Parameters.AddWithValue("@StockQuantity", quantityDemanded);
                    cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                    using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                    {
                        using (DataTable dt = new DataTable())
                        {
                            adp.Fill(dt);
                            // When no lot is left the method returns 0, even if earlier passes
                            // already decreased lots. Those updates stay pending in tran for the
                            // caller to commit or roll back.
                            if (dt.Rows.Count > 0)
                            {
                                stockItemsOBRateWiseId = Convert.ToString(dt.Rows[0]["StockItemsOBRateWiseId"]);

                                rate = Convert.ToDouble(dt.Rows[0]["Rate"]);
                                rwiseQty = Convert.ToDouble(dt.Rows[0]["StockQuantity"]);
                                // Read on every pass but added to the amount only when the whole
                                // lot is used up.
                                decimalAdjustmentRate = Convert.ToDouble(dt.Rows[0]["DecimalAdjustmentRate"]);

                                insertQuery = @"UPDATE StockItemsOBRateWise SET StockQuantity=StockQuantity-@StockQuantity 
                                            WHERE StockItemsOBRateWiseId=@StockItemsOBRateWiseId;";
                                using (SqlCommand cmd2 = new SqlCommand(insertQuery, con, tran))
                                {
                                    // The decrease is capped at the lot's remaining quantity, so a
                                    // lot smaller than the demand ends at exactly zero.
                                    if (quantityDemanded <= rwiseQty)  //80 <= 100
                                    {
                                        cmd2.Parameters.AddWithValue("@StockQuantity", quantityDemanded);
                                    }
                                    else
                                    {
                                        cmd2.Parameters.AddWithValue("@StockQuantity", rwiseQty);
                                    }
                                    cmd2.Parameters.AddWithValue("@StockItemsOBRateWiseId", stockItemsOBRateWiseId);
                                    try
                                    {
                                        cmd2.ExecuteNonQuery();
                                    }
                                    catch (SqlException ex)
                                    {
                                        // This rollback ends the caller's transaction. After a 0
                                        // return from this path, committing or reusing tran
                                        // throws, so the caller has to handle that.
                                        tran.Rollback();
                                        return 0;
                                    }
                                }

                                // Partial use: the lot keeps a remainder, so its adjustment is not
                                // added and the demand is fully met.
                                if (quantityDemanded <= rwiseQty)
                                {
                                    amount = rate * quantityDemanded;
                                    quantityDemanded = 0;
                                }
                                else
                                {
                                    // Whole lot used: its adjustment is added once here, and the
                                    // rest of the demand carries to the next pass.
                                    amount = rate * rwiseQty;
                                    amount += decimalAdjustmentRate;
                                    quantityDemanded -= rwiseQty;  //120 - 100
                                }
                                // amount is overwritten on each pass, while totalAmount keeps the
                                // running sum across lots.
                                totalAmount += amount;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            // Reached only once the whole demand has been met from lots.
            return totalAmount;
        }

        /// <summary>
        /// Loads the rates of DepreciationMethodSlabs rows not marked for daily calculation and
        /// turns each percentage into a fraction string, e.g. Rate 50 becomes "0.5". Slots follow
        /// the row order returned, and the query sets no ORDER BY. GetDepreciationAmount reads slot
        /// 0 for months 4 to 9, slot 1 for months above 9, and slot 2 for months up to 3.
        /// </summary>
        public static string[] GetDepreciationSlabs()
        {
            double depnSlabNumber;
            string[] slabValues = new string[3];
            string query = "SELECT * FROM DepreciationMethodSlabs WHERE IsDailyCalculationMethod=0;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                using (DataTable dtbl = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dtbl.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            depnSlabNumber = Convert.ToDouble(dtbl.Rows[i]["Rate"]);

                            depnSlabNumber = depnSlabNumber / 100;
                            slabValues[i] = depnSlabNumber.ToString();
                        }
                    }
                    else
                    {
                        // With no slab rows, every non-daily depreciation computed from this array
                        // comes out as 0.
                        slabValues[0] = "0";
                        slabValues[1] = "0";
                        slabValues[2] = "0";
                    }
                }
            }

            return slabValues;
        }

        /// <summary>
        /// Returns two strings: [0] a slab status code and [1] the depreciation amount. In daily
        /// mode the status is "0" and the amount is elapsed days divided by 365, times
        /// depreciationRate. Daily mode ignores assetsAmount and the slabs; e.g. 73 days at rate 10
        /// gives 0.2 × 10 = 2. Otherwise only nepaliMonth picks the slab, and currentDate and
        /// purchaseDate are unused.
        /// </summary>
        public static string[] GetDepreciationAmount(DateTime currentDate, DateTime purchaseDate, int nepaliMonth,
                                                    double assetsAmount, double depreciationRate,
                                                    bool isDailyDepnCalculationMethod, string[] depreciationSlabs)
        {
            string nepaliMonthStatus;
            double depn;
            string[] depnSlabs = new string[2];

            if (isDailyDepnCalculationMethod)
            {
                nepaliMonthStatus = "0";
                depn = ((currentDate - purchaseDate).TotalDays / 365) * depreciationRate;
            }
            else
            {
                // Months up to 3 give status "3" with slot 2; months 4 to 9 give "1" with slot 0;
                // anything above 9 gives "2" with slot 1. Example: amount 10000, rate 20, slot 0
                // "0.5", month 6 gives 10000 × 20 / 100 × 0.5 = 1000 with status "1". A month of 0
                // or less also takes this first branch.
                if (nepaliMonth <= 3)
                {
                    nepaliMonthStatus = "3";
                    depn = (assetsAmount * depreciationRate) / 100 * Convert.ToDouble(depreciationSlabs[2]);
                }
                else if (nepaliMonth >= 4 && nepaliMonth <= 9)
                {
                    nepaliMonthStatus = "1";
                    depn = (assetsAmount * depreciationRate) / 100 * Convert.ToDouble(depreciationSlabs[0]);
                }
                else
                {
                    nepaliMonthStatus = "2";
                    depn = (assetsAmount * depreciationRate) / 100 * Convert.ToDouble(depreciationSlabs[1]);
                }
            }

            depnSlabs[0] = nepaliMonthStatus;
            depnSlabs[1] = depn.ToString();

            return depnSlabs;
        }

        /// <summary>
        /// Reads the AssetTreastAsItem flag of one stock item. Any exception, including a failed
        /// Boolean conversion of the value, is shown through MessageBoxClass, and the method then
        /// answers true.
        /// </summary>
        public static bool IsAssetTreatedAsItem(string stockItemId)
        {
            string query = "SELECT AssetTreastAsItem FROM StockItems WHERE StockItemId=@StockItemId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                try
                {
                    // A null scalar converts to false here, while a DBNull value throws and ends
                    // in the catch.
                    return Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return true;
                }
            }
        }

        /// <summary>
        /// Answers whether no non-deleted record comes after the given number. It is true when the
        /// lookup for a greater FormNumber, or a greater MaintenanceRecordId, finds nothing. An
        /// unknown tableName and a SqlException both give false, and other exceptions propagate.
        /// </summary>
        public static bool IsLastItem(string fiscalYearId, string number, string tableName)
        {
            string query;
            // The table name only chooses among three fixed queries and is never spliced into SQL
            // text. Any other value takes the false branch.
            if (tableName == "DemandForms")
            {
                query = @"SELECT TOP 1 DemandFormId AS Id FROM DemandForms 
                            WHERE FiscalYearId=@FiscalYearId AND FormNumber>@FormNumber AND IsDeleted=0;";
            }
            else if (tableName == "MaintenanceDemandForms")
            {
                query = @"SELECT TOP 1 MaintenanceDemandFormId AS Id FROM MaintenanceDemandForms 
                            WHERE FiscalYearId=@FiscalYearId AND FormNumber>@FormNumber AND IsDeleted=0;";
            }
            else if (tableName == "MaintenanceRecords")
            {
                // MaintenanceRecords are compared by id alone with no fiscal year filter, so
                // fiscalYearId is ignored for this table.
                query = @"SELECT TOP 1 MaintenanceRecordId AS Id FROM MaintenanceRecords 
                            WHERE MaintenanceRecordId>@MaintenanceRecordId AND IsDeleted=0;";
            }
            else
            {
                return false;
            }

            string nextId;
            using (SqlCommand cmd = new SqlCommand(query))
            {
                // The bound parameters must match the query chosen above; the MaintenanceRecords
                // query takes only the id.
                if (tableName == "MaintenanceRecords")
                {
                    cmd.Parameters.AddWithValue("@MaintenanceRecordId", number);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                    cmd.Parameters.AddWithValue("@FormNumber", number);
                }
                try
                {
                    // Convert.ToString turns a null or DBNull result into an empty string, so
                    // IsNullOrEmpty catches the case where no later row exists.
                    nextId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (string.IsNullOrEmpty(nextId))
                    {
                        return true;
                    }
                    return false;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return false;
                }
            }
        }

        /// <summary>
        /// True when any non-deleted purchase order in the fiscal year carries this demand form
        /// number. On a SqlException the error is shown and the number is reported as used.
        /// </summary>
        public static bool IsDemandNumberUsedInPurchaseOrder(string fiscalYearId, string demandFormNumber)
        {
            string query = @"SELECT TOP 1 PurchaseOrderId AS Id FROM PurchaseOrders 
                            WHERE FiscalYearId=@FiscalYearId AND DemandFormNumber=@DemandFormNumber AND IsDeleted=0;";
            string purchaseOrderId;
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                cmd.Parameters.AddWithValue("@DemandFormNumber", demandFormNumber);
                try
                {
                    purchaseOrderId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (string.IsNullOrEmpty(purchaseOrderId))
                    {
                        return false;
                    }
                    return true;
                }
                catch (SqlException ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns ParentStockItemId as text. A missing item gives an empty string through
        /// Convert.ToString, and any exception is shown and also gives "", so the two cases look
        /// the same to callers.
        /// </summary>
        public static string GetParentStockItemId(string stockItemId)
        {
            string parentStockItemId;
            string query = "SELECT ParentStockItemId FROM StockItems WHERE StockItemId=@StockItemId;";
            using (SqlCommand cmd = new SqlCommand(query))
            {
                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                try
                {
                    parentStockItemId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return parentStockItemId;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }

        /// <summary>
        /// Fills TempAssetsReport with one row per matching asset item (ItemType 2, active), using
        /// loggedUserId as UserSessionId, then commits. Returns "" on success, the SqlException
        /// text if an insert fails, or a fixed message when no item matches. Both failure paths
        /// roll back, so no rows from this call remain. Each item's depreciation is the sum over
        /// its opening balance and each purchase or grant line, and each part also goes into one of
        /// three slab totals.
        /// </summary>
        public static string PrepareAssetsReport(string loggedUserId, string fiscalYearId, string fiscalYearName,
                                                 string stockItemId, string dateADFrom, string dateADTo,
                                                 string dateBSFrom, string dateBSTo, bool isNameWiseCombined,
                                                 bool forSingleAssetsItemReport = false)
        {
            int nepaliMonth;
            string[] depreciationSlabs, depreciationValues;
            DateTime purchaseDate, serverDate, fiscalYearStartDate;
            string query, itemId, codeNumber, stockItemName, parentStockItemName, unitId, unitFullName, locationName, depnSlabStatus;
            double depreciationRate, openingQuantity, openingAmount;
            double quantity = 0, amount = 0;
            double purchasedQuantity = 0, purchasedAmount = 0;
            double anudanAnyeQuantity = 0, anudanAnyeAmount = 0;
            double apalekhanQuantity = 0, apalekhanAmount = 0;
            double pujikaranAmount = 0;
            double totalDepreciation = 0;
            double depreciation;
            double depnFirstSlab = 0, depnSecondSlab = 0, depnThirdSlab = 0;

            // Server date, fiscal year start and slab rates are fetched once, before the
            // connection opens, and reused for every item.
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            serverDate = GetServerDate();
            fiscalYearStartDate = GetFiscalYearStartDateAD(fiscalYearId);
            depreciationSlabs = GetDepreciationSlabs();

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                using (SqlTransaction tran = con.BeginTransaction())
                {
                    // Three selection modes. An empty stockItemId takes every item whose
                    // ParentStockItemName is not "-". A non-empty id with
                    // forSingleAssetsItemReport false takes that parent's children, and with it
                    // true takes that single item.
                    if (stockItemId == "")
                    {
                        query = @"SELECT StockItemId, CodeNumber, StockItemName, ParentStockItemName, UnitId, UnitFullName, DepreciationRate, 
                                    OpeningQuantity, TotalAmount, LocationName  
                                FROM StockItemsOBView 
                                    WHERE FiscalYearId=@FiscalYearId AND ParentStockItemName <> '-' AND 
                                            ItemType=2 AND IsActive=1;";
                    }
                    else if (!forSingleAssetsItemReport)
                    {
                        query = @"SELECT StockItemId, CodeNumber, StockItemName, ParentStockItemName, UnitId, UnitFullName, DepreciationRate, 
                                    OpeningQuantity, TotalAmount, LocationName 
                                FROM StockItemsOBView 
                                    WHERE FiscalYearId=@FiscalYearId AND ParentStockItemId=@ParentStockItemId AND 
                                        ItemType=2 AND IsActive=1;";
                    }
                    else
                    {
                        query = @"SELECT StockItemId, CodeNumber, StockItemName, ParentStockItemName, UnitId, UnitFullName, DepreciationRate, 
                                    OpeningQuantity, TotalAmount, LocationName 
                                FROM StockItemsOBView 
                                    WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                        ItemType=2 AND IsActive=1;";
                    }

                    // Every command here shares con and tran, since a connection with an open
                    // transaction rejects commands that do not carry it.
                    using (SqlCommand cmd = new SqlCommand(query, con, tran))
                    {
                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                        if (stockItemId != "")
                        {
                            if (!forSingleAssetsItemReport)
                            {
                                cmd.Parameters.AddWithValue("@ParentStockItemId", stockItemId);
                            }
                            else
                            {
                                cmd.Parameters.AddWithValue("@StockItemId", stockItemId);
                            }
                        }

                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dtItems = new DataTable())
                            {
                                adp.Fill(dtItems);
                                if (dtItems.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dtItems.Rows.Count; i++)
                                    {
                                        // Per-item totals are reset at the top of each pass so
                                        // nothing carries over between items. apalekhanQuantity
                                        // and pujikaranAmount are not reset here, but both are
                                        // reassigned below before use.
                                        quantity = 0;
                                        amount = 0;
                                        purchasedQuantity = 0;
                                        purchasedAmount = 0;
                                        anudanAnyeQuantity = 0;
                                        anudanAnyeAmount = 0;
                                        depreciation = 0;
                                        apalekhanAmount = 0;
                                        totalDepreciation = 0;
                                        depnFirstSlab = 0;
                                        depnSecondSlab = 0;
                                        depnThirdSlab = 0;

                                        itemId = dtItems.Rows[i]["StockItemId"].ToString();
                                        codeNumber = dtItems.Rows[i]["CodeNumber"].ToString();
                                        stockItemName = dtItems.Rows[i]["StockItemName"].ToString();
                                        parentStockItemName = dtItems.Rows[i]["ParentStockItemName"].ToString();
                                        unitId = dtItems.Rows[i]["UnitId"].ToString();
                                        unitFullName = dtItems.Rows[i]["UnitFullName"].ToString();
                                        depreciationRate = Convert.ToDouble(dtItems.Rows[i]["DepreciationRate"]);
                                        openingQuantity = Convert.ToDouble(dtItems.Rows[i]["OpeningQuantity"]);
                                        openingAmount = Convert.ToDouble(dtItems.Rows[i]["TotalAmount"]);
                                        locationName = dtItems.Rows[i]["LocationName"].ToString();

                                        // Depreciation on the opening balance
                                        nepaliMonth = Convert.ToInt32(FormProcessingClass.GetNepaliMonth(fiscalYearStartDate));
                                        // The opening amount is depreciated from the fiscal year
                                        // start date, so its slab depends only on that date's
                                        // month and is the same for every item. Daily mode is
                                        // never requested in this method, so serverDate does not
                                        // change any result.
                                        depreciationValues = GetDepreciationAmount(serverDate, fiscalYearStartDate, nepaliMonth,
                                                                    openingAmount, depreciationRate, false, depreciationSlabs);
                                        depnSlabStatus = depreciationValues[0];
                                        depreciation = Convert.ToDouble(depreciationValues[1]);
                                        // totalDepreciation starts at the opening figure and grows
                                        // with each purchase and grant line, and the three slab
                                        // totals always add up to it.
                                        totalDepreciation = depreciation;
                                        // Status "3", from months up to 3, falls through to the
                                        // else branch and feeds the third slab.
                                        if (depnSlabStatus == "1")
                                        {
                                            depnFirstSlab += depreciation;
                                        }
                                        else if (depnSlabStatus == "2")
                                        {
                                            depnSecondSlab += depreciation;
                                        }
                                        else
                                        {
                                            depnThirdSlab += depreciation;
                                        }

                                        // Purchases
                                        query = @"SELECT DateAD, ISNULL(Quantity, 0) AS Quantity, ISNULL(Quantity * Rate, 0) AS Amount  
                                                                FROM PurchaseRecordsView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    PurchaseType IN (1, 2, 3) AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";
                                        // Purchase types 1, 2 and 3 count as purchases. Each line
                                        // is depreciated on its own quantity × rate amount, with
                                        // the slab chosen from its own date's month. BETWEEN
                                        // includes both end dates.
                                        using (SqlCommand cmdPurchase = new SqlCommand(query, con, tran))
                                        {
                                            cmdPurchase.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmdPurchase.Parameters.AddWithValue("@StockItemId", itemId);
                                            cmdPurchase.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmdPurchase.Parameters.AddWithValue("@DateADTo", dateADTo);
                                            using (SqlDataAdapter adpPurchase = new SqlDataAdapter(cmdPurchase))
                                            {
                                                using (DataTable dtPurchase = new DataTable())
                                                {
                                                    adpPurchase.Fill(dtPurchase);
                                                    if (dtPurchase.Rows.Count > 0)
                                                    {
                                                        for (int j = 0; j < dtPurchase.Rows.Count; j++)
                                                        {
                                                            purchaseDate = Convert.ToDateTime(dtPurchase.Rows[j]["DateAD"]);
                                                            quantity = Convert.ToDouble(dtPurchase.Rows[j]["Quantity"]);
                                                            amount = Convert.ToDouble(dtPurchase.Rows[j]["Amount"]);
                                                            purchasedQuantity += quantity;
                                                            purchasedAmount += amount;

                                                            // GetNepaliMonth's result goes through
                                                            // Convert.ToInt32, so it must be a number or numeric
                                                            // text.
                                                            nepaliMonth = Convert.ToInt32(FormProcessingClass.GetNepaliMonth(purchaseDate));
                                                            depreciationValues = GetDepreciationAmount(serverDate, purchaseDate, nepaliMonth,
                                                                                        amount, depreciationRate, false, depreciationSlabs);
                                                            depnSlabStatus = depreciationValues[0];
                                                            depreciation = Convert.ToDouble(depreciationValues[1]);
                                                            totalDepreciation += depreciation;
                                                            if (depnSlabStatus == "1")
                                                            {
                                                                depnFirstSlab += depreciation;
                                                            }
                                                            else if (depnSlabStatus == "2")
                                                            {
                                                                depnSecondSlab += depreciation;
                                                            }
                                                            else
                                                            {
                                                                depnThirdSlab += depreciation;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Reached only with no rows, when both sums are
                                                        // already zero from the reset.
                                                        purchasedQuantity = 0;
                                                        purchasedAmount = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // Grants and others
                                        query = @"SELECT DateAD, ISNULL(Quantity, 0) AS Quantity, ISNULL(Quantity * Rate, 0) AS Amount  
                                                                FROM PurchaseRecordsView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    PurchaseType IN (4, 5) AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";
                                        // Types 4 and 5 make up the grant-and-other column and are
                                        // depreciated the same way as purchases, adding to the
                                        // same slab totals.
                                        using (SqlCommand cmdAnudan = new SqlCommand(query, con, tran))
                                        {
                                            cmdAnudan.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmdAnudan.Parameters.AddWithValue("@StockItemId", itemId);
                                            cmdAnudan.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmdAnudan.Parameters.AddWithValue("@DateADTo", dateADTo);
                                            using (SqlDataAdapter adpAnudan = new SqlDataAdapter(cmdAnudan))
                                            {
                                                using (DataTable dtAnudan = new DataTable())
                                                {
                                                    adpAnudan.Fill(dtAnudan);
                                                    if (dtAnudan.Rows.Count > 0)
                                                    {
                                                        for (int j = 0; j < dtAnudan.Rows.Count; j++)
                                                        {
                                                            purchaseDate = Convert.ToDateTime(dtAnudan.Rows[j]["DateAD"]);
                                                            quantity = Convert.ToDouble(dtAnudan.Rows[j]["Quantity"]);
                                                            amount = Convert.ToDouble(dtAnudan.Rows[j]["Amount"]);
                                                            anudanAnyeQuantity += quantity;
                                                            anudanAnyeAmount += amount;

                                                            nepaliMonth = Convert.ToInt32(FormProcessingClass.GetNepaliMonth(purchaseDate));
                                                            depreciationValues = GetDepreciationAmount(serverDate, purchaseDate, nepaliMonth,
                                                                                        amount, depreciationRate, false, depreciationSlabs);
                                                            depnSlabStatus = depreciationValues[0];
                                                            depreciation = Convert.ToDouble(depreciationValues[1]);
                                                            totalDepreciation += depreciation;
                                                            if (depnSlabStatus == "1")
                                                            {
                                                                depnFirstSlab += depreciation;
                                                            }
                                                            else if (depnSlabStatus == "2")
                                                            {
                                                                depnSecondSlab += depreciation;
                                                            }
                                                            else
                                                            {
                                                                depnThirdSlab += depreciation;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        anudanAnyeQuantity = 0;
                                                        anudanAnyeAmount = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // Write-offs
                                        query = @"SELECT * FROM ApalekhanRecords 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";
                                        // Only the first matching write-off row is read.
                                        // ApalekhanQuantity is stored as 1 whenever any row
                                        // exists, however many there are.
                                        using (SqlCommand cmdApalekhan = new SqlCommand(query, con, tran))
                                        {
                                            cmdApalekhan.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmdApalekhan.Parameters.AddWithValue("@StockItemId", itemId);
                                            cmdApalekhan.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmdApalekhan.Parameters.AddWithValue("@DateADTo", dateADTo);
                                            using (SqlDataAdapter adpApalekhan = new SqlDataAdapter(cmdApalekhan))
                                            {
                                                using (DataTable dtApalekhan = new DataTable())
                                                {
                                                    adpApalekhan.Fill(dtApalekhan);
                                                    if (dtApalekhan.Rows.Count > 0)
                                                    {
                                                        apalekhanQuantity = 1;
                                                        apalekhanAmount = Convert.ToDouble(dtApalekhan.Rows[0]["ApalekhanAmount"]);
                                                    }
                                                    else
                                                    {
                                                        apalekhanQuantity = 0;
                                                        apalekhanAmount = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // Capitalisation
                                        query = @"SELECT ISNULL(SUM(PujikaranAmount),0) AS PujikaranAmount FROM PujikaranRecords 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";
                                        // SUM wrapped in ISNULL always returns exactly one row, 0
                                        // when nothing matches, so the else branch does not run in
                                        // practice.
                                        using (SqlCommand cmdPujikaran = new SqlCommand(query, con, tran))
                                        {
                                            cmdPujikaran.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmdPujikaran.Parameters.AddWithValue("@StockItemId", itemId);
                                            cmdPujikaran.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmdPujikaran.Parameters.AddWithValue("@DateADTo", dateADTo);
                                            using (SqlDataAdapter adpPujikaran = new SqlDataAdapter(cmdPujikaran))
                                            {
                                                using (DataTable dtPujikaran = new DataTable())
                                                {
                                                    adpPujikaran.Fill(dtPujikaran);
                                                    if (dtPujikaran.Rows.Count > 0)
                                                    {
                                                        pujikaranAmount = Convert.ToDouble(dtPujikaran.Rows[0]["PujikaranAmount"]);
                                                    }
                                                    else
                                                    {
                                                        pujikaranAmount = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // INSERT ... SELECT with only parameters writes exactly
                                        // one row per item.
                                        query = @"INSERT INTO TempAssetsReport(UserSessionId, FiscalYearName, DateBSFrom, DateBSTo, 
                                                        ParentStockItemName, StockItemName, UnitName, DepreciationRate, 
                                                        OpeningQuantity, OpeningAmount, 
                                                        PurchasedQuantity, PurchasedAmount, AnudanAnyeQuantity, AnudanAnyeAmount,   
                                                        DepreciationQuantity, DepreciationAmount, LocationName, StockItemId, UnitSettingId,
                                                        Depreciation1stSlab, Depreciation2ndSlab, Depreciation3rdSlab, 
                                                        Apalekhan, ApalekhanQuantity, PujikaranAmount)
                                                SELECT @UserSessionId, @FiscalYearName, @DateBSFrom, @DateBSTo, 
                                                        @ParentStockItemName, @StockItemName, @UnitName, @DepreciationRate, 
                                                        @OpeningQuantity, @OpeningAmount, 
                                                        @PurchasedQuantity, @PurchasedAmount, @AnudanAnyeQuantity, @AnudanAnyeAmount,   
                                                        @DepreciationQuantity, @DepreciationAmount, @LocationName, @StockItemId, @UnitSettingId,
                                                        @Depreciation1stSlab, @Depreciation2ndSlab, @Depreciation3rdSlab, 
                                                        @Apalekhan, @ApalekhanQuantity, @PujikaranAmount;";
                                        using (SqlCommand cmdInsert = new SqlCommand(query, con, tran))
                                        {
                                            cmdInsert.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                                            cmdInsert.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                            cmdInsert.Parameters.AddWithValue("@DateBSFrom", dateBSFrom);
                                            cmdInsert.Parameters.AddWithValue("@DateBSTo", dateBSTo);
                                            cmdInsert.Parameters.AddWithValue("@ParentStockItemName", parentStockItemName);
                                            // With isNameWiseCombined the bare name is stored.
                                            // Otherwise the code is appended, e.g. name "Chair"
                                            // and code "C-01" become "Chair (C-01)".
                                            if (isNameWiseCombined)
                                            {
                                                cmdInsert.Parameters.AddWithValue("@StockItemName", stockItemName);
                                            }
                                            else
                                            {
                                                cmdInsert.Parameters.AddWithValue("@StockItemName", string.Format("{1} ({0})", codeNumber, stockItemName));
                                            }
                                            cmdInsert.Parameters.AddWithValue("@UnitName", unitFullName);
                                            cmdInsert.Parameters.AddWithValue("@DepreciationRate", depreciationRate);
                                            cmdInsert.Parameters.AddWithValue("@OpeningQuantity", openingQuantity);
                                            // Amounts are rounded to two decimals only when
                                            // stored, and totals are summed unrounded. So the
                                            // three stored slab values can differ from the stored
                                            // total by a cent.
                                            cmdInsert.Parameters.AddWithValue("@OpeningAmount", Math.Round(openingAmount, 2));
                                            cmdInsert.Parameters.AddWithValue("@PurchasedQuantity", purchasedQuantity);
                                            cmdInsert.Parameters.AddWithValue("@PurchasedAmount", Math.Round(purchasedAmount, 2));
                                            cmdInsert.Parameters.AddWithValue("@AnudanAnyeQuantity", anudanAnyeQuantity);
                                            cmdInsert.Parameters.AddWithValue("@AnudanAnyeAmount", Math.Round(anudanAnyeAmount, 2));
                                            // The depreciation quantity column is always written
                                            // as 0.
                                            cmdInsert.Parameters.AddWithValue("@DepreciationQuantity", 0);
                                            cmdInsert.Parameters.AddWithValue("@DepreciationAmount", Math.Round(totalDepreciation, 2));
                                            cmdInsert.Parameters.AddWithValue("@LocationName", locationName);
                                            cmdInsert.Parameters.AddWithValue("@StockItemId", itemId);
                                            cmdInsert.Parameters.AddWithValue("@UnitSettingId", unitId);
                                            cmdInsert.Parameters.AddWithValue("@Depreciation1stSlab", Math.Round(depnFirstSlab, 2));
                                            cmdInsert.Parameters.AddWithValue("@Depreciation2ndSlab", Math.Round(depnSecondSlab, 2));
                                            cmdInsert.Parameters.AddWithValue("@Depreciation3rdSlab", Math.Round(depnThirdSlab, 2));
                                            cmdInsert.Parameters.AddWithValue("@Apalekhan", Math.Round(apalekhanAmount, 2));
                                            cmdInsert.Parameters.AddWithValue("@ApalekhanQuantity", apalekhanQuantity);
                                            cmdInsert.Parameters.AddWithValue("@PujikaranAmount", Math.Round(pujikaranAmount, 2));
                                            try
                                            {
                                                cmdInsert.ExecuteNonQuery();
                                            }
                                            catch (SqlException ex)
                                            {
                                                // Rollback discards the rows already inserted for
                                                // earlier items in this run, and the error text
                                                // becomes the return value.
                                                tran.Rollback();
                                                return ex.Message;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No item matched, so nothing was written, and the fixed
                                    // message is returned instead of "".
                                    tran.Rollback();
                                    return "माफ गर्नुहोला, कुनै सामाग्री भेटिएन ।";
                                }
                            }
                        }

                        // Commit runs only after every item's row is inserted. An exception other
                        // than SqlException skips it, and disposing the uncommitted transaction
                        // then rolls it back. Close and Dispose repeat what the using block does
                        // anyway.
                        tran.Commit();
                        con.Close();
                        con.Dispose();
                        return "";
                    }
                }
            }
        }
    }
}
