/*
 * Reads stock, customer, member, meter and photo data from SQL Server for the rest of the
 * application. PrepareStockItemsReport is the one method that writes. On a single connection and
 * transaction it lists the matching stock items, totals each item's purchases, other receipts and
 * expenses over an AD date range, and inserts one row per item into TempStockItemsReport. It
 * returns an empty string on success, or a message otherwise. The other methods build a
 * parameterised SqlCommand without a connection, pass it to DatabaseOperationClass.GetScalarValue
 * or GetDataTable, and convert the result to a string, number or flag; most of them catch
 * exceptions, show the message through MessageBoxClass, then return a fallback or rethrow.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

using IxtaBex.ApplicationLogic.Utility;

namespace IxtaBex.ApplicationLogic.DatabaseLayer
{
    public partial class DataExtractionClass
    {
        /// <summary>
        /// Fills TempStockItemsReport with one row per active stock item for the report session
        /// given by loggedUserId. The AD dates filter the source rows, while the BS dates and
        /// fiscal year name are only copied into each row as display columns. It returns "" when
        /// every insert succeeded and the transaction committed. It returns a message string if no
        /// item matched or an insert raised a SqlException; in both of those cases it rolls back
        /// first. This method only inserts rows and removes no earlier ones for the same session.
        /// </summary>
        public static string PrepareStockItemsReport(string loggedUserId, string fiscalYearId, string fiscalYearName, string stockItemId, string dateADFrom, string dateADTo, string dateBSFrom, string dateBSTo)
        {
            // The connection string is read by name from the application configuration; a missing
            // entry makes ConnectionStrings return null and this line throw before any connection
            // opens.
            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection cnn = new SqlConnection(connectionString))
            {
                cnn.Open();
                // Every command below is bound to this one transaction, so all inserts for the
                // report are committed together at the end or none are. If an exception other than
                // the caught SqlException escapes, disposing the uncommitted transaction rolls it
                // back.
                using (SqlTransaction transaction = cnn.BeginTransaction())
                {
                    string sql;

                    // An empty stockItemId selects all items except those whose
                    // ParentStockItemName is '-'. A non-empty value is matched against
                    // ParentStockItemId, not StockItemId, so it selects the items under that
                    // parent. Both branches keep only ItemType 1 and IsActive 1 for the fiscal
                    // year.
                    if (stockItemId == "")
                    {
                        sql = @"SELECT StockItemId, StockItemName, ParentStockItemName, UnitId, UnitFullName, 
                                    OpeningQuantity, TotalAmount, DecimalAdjustmentRate 
                                FROM StockItemsOBView 
                                    WHERE FiscalYearId=@FiscalYearId AND ParentStockItemName <> '-' AND 
                                            ItemType=1 AND IsActive=1;";
                    }
                    else
                    {
                        sql = @"SELECT StockItemId, StockItemName, ParentStockItemName, UnitId, UnitFullName, 
                                    OpeningQuantity, TotalAmount, DecimalAdjustmentRate 
                                FROM StockItemsOBView 
                                    WHERE FiscalYearId=@FiscalYearId AND ParentStockItemId=@ParentStockItemId AND 
                                        ItemType=1 AND IsActive=1;";
                    }

                    using (SqlCommand cmd = new SqlCommand(sql, cnn, transaction))
                    {
                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);

                        // The parent parameter is added only when the second query, which
                        // references it, was chosen; the first query has no such placeholder.
                        if (stockItemId != "")
                        {
                            cmd.Parameters.AddWithValue("@ParentStockItemId", stockItemId);
                        }

                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            using (DataTable dTable = new DataTable())
                            {
                                // Fill runs on the connection that is already open and leaves it
                                // open, so the per-item commands in the loop can reuse it inside
                                // the same transaction.
                                adapter.Fill(dTable);

                                // No matching item aborts the whole report with a message instead
                                // of committing an empty result.
                                if (dTable.Rows.Count > 0)
                                {
                                    for (int j = 0; j < dTable.Rows.Count; j++)
                                    {
                                        // sn holds the item's StockItemId; it keys the three
                                        // aggregate queries and is stored as StockItemId in the
                                        // inserted row.
                                        string sn, stockItemName, parentStockItemName, unitId, unitFullName;
                                        double openingQty, openingAmt, decimalAdjustmentRate, purchasedQty, purchasedAmt, anudanAnyeQty, anudanAnyeAmt, expensesQty, expensesAmt;

                                        sn = dTable.Rows[j]["StockItemId"].ToString();
                                        stockItemName = dTable.Rows[j]["StockItemName"].ToString();
                                        parentStockItemName = dTable.Rows[j]["ParentStockItemName"].ToString();
                                        unitId = dTable.Rows[j]["UnitId"].ToString();
                                        unitFullName = dTable.Rows[j]["UnitFullName"].ToString();
                                        openingQty = Convert.ToDouble(dTable.Rows[j]["OpeningQuantity"]); ;
                                        openingAmt = Convert.ToDouble(dTable.Rows[j]["TotalAmount"]);
                                        decimalAdjustmentRate = Convert.ToDouble(dTable.Rows[j]["DecimalAdjustmentRate"]);
                                        // The adjustment rate is rounded to two places before it
                                        // is added, and the sum is rounded again at insert. For
                                        // example, TotalAmount 1000.004 plus rate 0.456 gives
                                        // 1000.004 + 0.46 = 1000.464, which is stored as 1000.46.
                                        openingAmt = openingAmt + Math.Round(decimalAdjustmentRate, 2);

                                        // Purchase types 1, 2 and 3 make up the purchased figures.
                                        // The amount is the sum of Quantity * Rate per row, and
                                        // ISNULL turns the NULL that SUM gives over no matching
                                        // rows into 0. BETWEEN includes both the From and To
                                        // dates.
                                        sql = @"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Quantity * Rate),0) AS Amount  
                                                                FROM PurchaseRecordsView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    PurchaseType IN (1, 2, 3) AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";

                                        // Each aggregate command gets its own parameter set with
                                        // the same fiscal year, item and date range, and runs
                                        // inside the shared transaction.
                                        using (SqlCommand cmd2 = new SqlCommand(sql, cnn, transaction))
                                        {
                                            cmd2.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmd2.Parameters.AddWithValue("@StockItemId", sn);
                                            cmd2.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmd2.Parameters.AddWithValue("@DateADTo", dateADTo);

                                            using (SqlDataAdapter adapter2 = new SqlDataAdapter(cmd2))
                                            {
                                                using (DataTable dTable2 = new DataTable())
                                                {
                                                    adapter2.Fill(dTable2);

                                                    if (dTable2.Rows.Count > 0)
                                                    {
                                                        purchasedQty = Convert.ToDouble(dTable2.Rows[0]["Quantity"]);
                                                        purchasedAmt = Convert.ToDouble(dTable2.Rows[0]["Amount"]);
                                                    }
                                                    else
                                                    {
                                                        purchasedQty = 0;
                                                        purchasedAmt = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // Purchase types 4 and 5 are totalled separately from
                                        // types 1 to 3 and go into the AnudanAnye quantity and
                                        // amount columns. The quantity and amount logic is the
                                        // same as in the query above.
                                        sql = @"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Quantity * Rate),0) AS Amount  
                                                                FROM PurchaseRecordsView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    PurchaseType IN (4, 5) AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";

                                        using (SqlCommand cmd2 = new SqlCommand(sql, cnn, transaction))
                                        {
                                            cmd2.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmd2.Parameters.AddWithValue("@StockItemId", sn);
                                            cmd2.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmd2.Parameters.AddWithValue("@DateADTo", dateADTo);

                                            using (SqlDataAdapter adapter2 = new SqlDataAdapter(cmd2))
                                            {
                                                using (DataTable dTable2 = new DataTable())
                                                {
                                                    adapter2.Fill(dTable2);

                                                    if (dTable2.Rows.Count > 0)
                                                    {
                                                        anudanAnyeQty = Convert.ToDouble(dTable2.Rows[0]["Quantity"]);
                                                        anudanAnyeAmt = Convert.ToDouble(dTable2.Rows[0]["Amount"]);
                                                    }
                                                    else
                                                    {
                                                        anudanAnyeQty = 0;
                                                        anudanAnyeAmt = 0;
                                                    }
                                                }
                                            }
                                        }

                                        // Demand form rows with ItemUsageId 3 are left out of the
                                        // expense totals. Here the amount is taken from the view's
                                        // Amount column rather than computed from Quantity and
                                        // Rate.
                                        sql = @"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Amount),0) AS Amount 
                                                                FROM DemandFormView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    ItemUsageId<>3 AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";

                                        using (SqlCommand cmd2 = new SqlCommand(sql, cnn, transaction))
                                        {
                                            cmd2.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmd2.Parameters.AddWithValue("@StockItemId", sn);
                                            cmd2.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmd2.Parameters.AddWithValue("@DateADTo", dateADTo);

                                            using (SqlDataAdapter adapter2 = new SqlDataAdapter(cmd2))
                                            {
                                                using (DataTable dTable2 = new DataTable())
                                                {
                                                    adapter2.Fill(dTable2);

                                                    if (dTable2.Rows.Count > 0)
                                                    {
                                                        expensesQty = Convert.ToDouble(dTable2.Rows[0]["Quantity"]);
                                                        expensesAmt = Convert.ToDouble(dTable2.Rows[0]["Amount"]);
                                                    }
                                                    else
                                                    {
                                                        expensesQty = 0;
                                                        expensesAmt = 0;
                                                    }
                                                }
                                            }

                                        }

                                        // Estimate form quantities and amounts over the same range
                                        // are added on top of the demand form totals. The
                                        // ExpensesQuantity and ExpensesAmount stored below
                                        // therefore combine both sources.
                                        sql = @"SELECT ISNULL(SUM(Quantity),0) AS Quantity, ISNULL(SUM(Amount),0) AS Amount 
                                                                FROM EstimateFormView 
                                                                WHERE FiscalYearId=@FiscalYearId AND StockItemId=@StockItemId AND 
                                                                    DateAD BETWEEN @DateADFrom AND @DateADTo;";

                                        using (SqlCommand cmd2 = new SqlCommand(sql, cnn, transaction))
                                        {
                                            cmd2.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                            cmd2.Parameters.AddWithValue("@StockItemId", sn);
                                            cmd2.Parameters.AddWithValue("@DateADFrom", dateADFrom);
                                            cmd2.Parameters.AddWithValue("@DateADTo", dateADTo);

                                            using (SqlDataAdapter adapter2 = new SqlDataAdapter(cmd2))
                                            {
                                                using (DataTable dTable2 = new DataTable())
                                                {
                                                    adapter2.Fill(dTable2);

                                                    if (dTable2.Rows.Count > 0)
                                                    {
                                                        // The expense variables must already hold the demand
                                                        // form totals from the previous query, because this
                                                        // step adds to them rather than assigning them.
                                                        expensesQty = expensesQty + Convert.ToDouble(dTable2.Rows[0]["Quantity"]);
                                                        expensesAmt = expensesAmt + Convert.ToDouble(dTable2.Rows[0]["Amount"]);
                                                    }
                                                    else
                                                    {
                                                        expensesQty = expensesQty + 0;
                                                        expensesAmt = expensesAmt + 0;
                                                    }
                                                }
                                            }
                                        }

                                        // One INSERT ... SELECT per item writes the item's
                                        // descriptive columns together with its four quantity and
                                        // amount pairs, tagged with the session and date range.
                                        sql = @"INSERT INTO TempStockItemsReport(UserSessionId, FiscalYearName, DateBSFrom, DateBSTo, 
                                                        ParentStockItemName, StockItemId, StockItemName, UnitSettingId, UnitName, 
                                                        OpeningQuantity, OpeningAmount, 
                                                        PurchasedQuantity, PurchasedAmount, AnudanAnyeQuantity, AnudanAnyeAmount,   
                                                        ExpensesQuantity, ExpensesAmount)
                                                SELECT @UserSessionId, @FiscalYearName, @DateBSFrom, @DateBSTo, 
                                                        @ParentStockItemName, @StockItemId, @StockItemName, @UnitSettingId, @UnitName, 
                                                        @OpeningQuantity, @OpeningAmount, 
                                                        @PurchasedQuantity, @PurchasedAmount, @AnudanAnyeQuantity, @AnudanAnyeAmount,   
                                                        @ExpensesQuantity, @ExpensesAmount;";

                                        using (SqlCommand cmd3 = new SqlCommand(sql, cnn, transaction))
                                        {
                                            // The logged user id is stored as UserSessionId, so a
                                            // report reader can pick out the rows that belong to
                                            // this user's run.
                                            cmd3.Parameters.AddWithValue("@UserSessionId", loggedUserId);
                                            cmd3.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                                            cmd3.Parameters.AddWithValue("@DateBSFrom", dateBSFrom);
                                            cmd3.Parameters.AddWithValue("@DateBSTo", dateBSTo);
                                            cmd3.Parameters.AddWithValue("@ParentStockItemName", parentStockItemName);
                                            cmd3.Parameters.AddWithValue("@StockItemId", sn);
                                            cmd3.Parameters.AddWithValue("@StockItemName", stockItemName);
                                            cmd3.Parameters.AddWithValue("@UnitSettingId", unitId);
                                            cmd3.Parameters.AddWithValue("@UnitName", unitFullName);
                                            cmd3.Parameters.AddWithValue("@OpeningQuantity", openingQty);
                                            // Only the amounts are rounded to two decimals; the
                                            // quantities are stored as they were summed.
                                            cmd3.Parameters.AddWithValue("@OpeningAmount", Math.Round(openingAmt, 2));
                                            cmd3.Parameters.AddWithValue("@PurchasedQuantity", purchasedQty);
                                            cmd3.Parameters.AddWithValue("@PurchasedAmount", Math.Round(purchasedAmt, 2));
                                            cmd3.Parameters.AddWithValue("@AnudanAnyeQuantity", anudanAnyeQty);
                                            cmd3.Parameters.AddWithValue("@AnudanAnyeAmount", Math.Round(anudanAnyeAmt, 2));
                                            cmd3.Parameters.AddWithValue("@ExpensesQuantity", expensesQty);
                                            cmd3.Parameters.AddWithValue("@ExpensesAmount", Math.Round(expensesAmt, 2));

                                            // A failed insert rolls back the rows already inserted
                                            // for earlier items and returns the database message
                                            // in place of the success value "".
                                            try
                                            {
                                                cmd3.ExecuteNonQuery();
                                            }
                                            catch (SqlException e)
                                            {
                                                transaction.Rollback();
                                                return e.Message;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The no-items path also rolls back before it returns a fixed
                                    // message.
                                    transaction.Rollback();
                                    return "माफ गर्नुहोला, कुनै सामाग्री भेटिएन ।";
                                }
                            }
                        }
                        // The commit is reached only after every item's insert has succeeded.
                        transaction.Commit();
                        cnn.Close();
                        cnn.Dispose();
                        // An empty string is the success signal that callers compare against.
                        return "";
                    }

                }
            }
        }
        /// <summary>
        /// Returns the next customer code as one more than the current maximum CustomerCode, or "1"
        /// when the table yields no value. For example, a maximum of 41 gives "42". A non-numeric
        /// maximum makes Convert.ToInt64 throw; the message is shown and the exception is rethrown.
        /// Two callers running at the same time can both read the same maximum.
        /// </summary>
        public static string GenerateCustomerCode()
        {
            string customerCode = String.Empty;
            long code;

            string sql = "SELECT MAX(CustomerCode) FROM CustomersInfo;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                try
                {
                    // Convert.ToString turns a null or DBNull scalar into an empty string, which
                    // the check below maps to the first code, "1".
                    customerCode = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (customerCode == "")
                    {
                        return "1";
                    }
                    code = Convert.ToInt64(customerCode) + 1;
                    return Convert.ToString(code);
                }

                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }

        }
        /// <summary>
        /// Works the same way as GenerateCustomerCode but over MemberCode in Members: the maximum
        /// plus one, "1" when no value comes back, and any conversion or query error is shown and
        /// then rethrown.
        /// </summary>
        public static string GenerateMemberCode()
        {
            string memberCode = String.Empty;
            long code;

            string sql = "SELECT MAX(MemberCode) FROM Members;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                try
                {
                    memberCode = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (memberCode == "")
                    {
                        return "1";
                    }
                    code = Convert.ToInt64(memberCode) + 1;
                    return Convert.ToString(code);
                }

                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }

        }
        /// <summary>
        /// Returns the tap, pipe, usage, status, tariff method and discount and fine flags of the
        /// first customer row matching the code. The array order differs from the SELECT order: 0
        /// TapTypeId, 1 TapTypeName, 2 PipeSizeId, 3 PipeSizeName, 4 TapUsageId, 5 TapUsageName, 6
        /// TapStatusId, 7 TapStatusName, 8 TariffCalculationMethodId, 9 AllowDiscount, 10
        /// AllowFine.
        /// </summary>
        public static string[] GetCustomerTapMeterInfo(string customerCode)
        {
            string[] values = new string[11];
            string sql = @"SELECT TapTypeId, TapTypeName, TariffCalculationMethodId, 
                                PipeSizeId, PipeSizeName, 
                                TapUsageId, TapUsageName, TapStatusId, TapStatusName,
                                AllowDiscount, AllowFine 
                            FROM CustomerInfoView WHERE CustomerCode=@CustomerCode;";

            using (SqlCommand cmd = new SqlCommand(sql))
            {

                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                // No try/catch surrounds this lookup, so any exception from GetDataTable reaches
                // the caller unchanged.
                using (DataTable dTable = DatabaseOperationClass.GetDataTable(cmd))
                {
                    if (dTable.Rows.Count > 0)
                    {
                        values[0] = dTable.Rows[0]["TapTypeId"].ToString();
                        values[1] = dTable.Rows[0]["TapTypeName"].ToString();
                        values[2] = dTable.Rows[0]["PipeSizeId"].ToString();
                        values[3] = dTable.Rows[0]["PipeSizeName"].ToString();
                        values[4] = dTable.Rows[0]["TapUsageId"].ToString();
                        values[5] = dTable.Rows[0]["TapUsageName"].ToString();
                        values[6] = dTable.Rows[0]["TapStatusId"].ToString();
                        values[7] = dTable.Rows[0]["TapStatusName"].ToString();
                        values[8] = dTable.Rows[0]["TariffCalculationMethodId"].ToString();
                        values[9] = dTable.Rows[0]["AllowDiscount"].ToString();
                        values[10] = dTable.Rows[0]["AllowFine"].ToString();

                        return values;
                    }
                    else
                    {
                        // When there is no match, only slot 0 is set, to the literal text "NULL",
                        // and slots 1 to 10 stay null. Callers must test values[0] before reading
                        // the other slots.
                        values[0] = "NULL";
                        return values;
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the customer id for a code and returns "0" both when no value comes back and
        /// when the query throws, after the error has been shown.
        /// </summary>
        public static string GetCustomerId(string customerCode)
        {
            string customerId;

            string sql = "SELECT CustomerId FROM CustomersInfo WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    customerId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (customerId == "")
                    {
                        return "0";
                    }
                    return customerId;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }
        /// <summary>
        /// Maps a meter reading serial number to a customer code, returning "" when nothing is
        /// found or on error. The explicit empty check returns the same "" that the conversion
        /// already produced.
        /// </summary>
        public static string GetCustomerCode(long meterReadingSN)
        {
            string customerCode = string.Empty;

            string sql = @"SELECT CustomerCode FROM CustomersInfo  
                            WHERE MeterReadingSN=@MeterReadingSN;";

            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@MeterReadingSN", meterReadingSN);

                try
                {
                    customerCode = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (customerCode == "")
                    {
                        return "";
                    }
                    return customerCode;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Works like the overload above but searches CustomerCategorizationView, where the serial
        /// number is scoped by categorization name. The same serial number can therefore resolve to
        /// different customers under different categorizations.
        /// </summary>
        public static string GetCustomerCode(string categorizationName, long meterReadingSN)
        {
            string customerCode = string.Empty;

            string sql = @"SELECT CustomerCode FROM CustomerCategorizationView 
                            WHERE CategorizationName=@CategorizationName AND MeterReadingSN=@MeterReadingSN;";

            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CategorizationName", categorizationName);
                cmd.Parameters.AddWithValue("@MeterReadingSN", meterReadingSN);

                try
                {
                    customerCode = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (customerCode == "")
                    {
                        return "";
                    }
                    return customerCode;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Returns the customer name, or "" when the scalar is null or DBNull, or when the query
        /// fails after the error is shown.
        /// </summary>
        public static string GetCustomerName(string customerCode)
        {
            string customerName = string.Empty;

            string sql = "SELECT CustomerName FROM CustomersInfo WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    customerName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return customerName;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Finds the current CustomerCode of the customer whose OldCustomerCode matches the
        /// argument. An unmatched old code or an error both give "".
        /// </summary>
        public static string GetNewCustomerCode(string oldCustomerCode)
        {
            string customerCode = string.Empty;

            string sql = "SELECT CustomerCode FROM CustomersInfo WHERE OldCustomerCode=@OldCustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@OldCustomerCode", oldCustomerCode);

                try
                {
                    customerCode = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return customerCode;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Builds "municipality-ward, tole" in SQL; for example "A", 5 and "B" give "A-5, B". Under
        /// SQL Server's default NULL concatenation, a NULL part makes the whole address NULL, which
        /// becomes "". The casts cut the municipality and tole names at 50 characters.
        /// </summary>
        public static string GetCustomerAddress(string customerCode)
        {
            string customerName = string.Empty;

            string sql = @"SELECT CAST(dbo.CustomersInfo.VDC_MunicipalityName AS nvarchar(50)) + '-' + 
                              CAST(dbo.CustomersInfo.WardNumber AS nvarchar(10)) + ', ' + 
                              CAST(dbo.CustomersInfo.ToleName AS nvarchar(50)) AS Address 
                        FROM CustomersInfo WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    customerName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return customerName;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Returns the MobileNumber column as text, with "" for no value or after an error is
        /// shown.
        /// </summary>
        public static string GetCustomerContactNumber(string customerCode)
        {
            string contactNumber = string.Empty;

            string sql = "SELECT MobileNumber FROM CustomersInfo WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    contactNumber = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return contactNumber;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }

        }
        /// <summary>
        /// Returns the customer's StartingUnit as text, with "" when the column is empty or the
        /// query fails.
        /// </summary>
        public static string GetStartingUnit(string customerCode)
        {
            string startingUnit = string.Empty;

            string sql = @"SELECT StartingUnit FROM CustomersInfo 
                            WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    startingUnit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return startingUnit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }
        /// <summary>
        /// Keyed by customer id rather than code. A NULL or missing DiscountPercent comes back as
        /// "", and only a thrown exception gives "0".
        /// </summary>
        public static string GetDiscountPercent(string customerId)
        {
            string discountPercent = string.Empty;

            string sql = @"SELECT DiscountPercent FROM CustomersInfo 
                            WHERE CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    discountPercent = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return discountPercent;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }
        /// <summary>
        /// Returns the CurrentUnit of the customer's highest MeterReadingEntryId, treated as the
        /// latest reading. With no entries the subquery yields NULL, the outer WHERE matches
        /// nothing, and the method returns "0". Errors also give "0".
        /// </summary>
        public static string GetMeterUnit(string customerId)
        {
            string unit = string.Empty;

            string sql = @"SELECT CurrentUnit FROM MeterReadingEntries  
                            WHERE MeterReadingEntryId=
                            (
                                SELECT MAX(MeterReadingEntryId) From MeterReadingEntries 
                                WHERE CustomerId=@CustomerId  
                            );";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    unit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (unit == "")
                    {
                        return "0";
                    }
                    return unit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }
        /// <summary>
        /// Takes MeterUnit from the customer's newest meter change record by MeterChangeRecordId.
        /// With no change record, or a NULL unit, it falls back on GetMeterUnit's latest reading,
        /// which itself returns "0" when there is no reading. For example, no change record and a
        /// last reading of 350 gives "350".
        /// </summary>
        public static string GetOldMeterUnit(string customerId)
        {
            string unit = string.Empty;

            string sql = @"SELECT TOP 1 MeterUnit FROM MeterChangeRecords
                                WHERE CustomerId=@CustomerId 
                            ORDER BY MeterChangeRecordId DESC;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    unit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (unit == "")
                    {
                        // GetMeterUnit handles its own errors and returns "0" on failure, so an
                        // exception there does not reach this catch block.
                        unit = Convert.ToString(GetMeterUnit(customerId));
                        if (unit == "")
                        {
                            return "0";
                        }
                        return unit;
                    }
                    return unit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }
        /// <summary>
        /// Works like GetOldMeterUnit but returns NewMeterStartUnit from the newest change record,
        /// again falling back on the latest meter reading and then "0".
        /// </summary>
        public static string GetNewMeterStartUnit(string customerId)
        {
            string unit = string.Empty;

            string sql = @"SELECT TOP 1 NewMeterStartUnit FROM MeterChangeRecords
                                WHERE CustomerId=@CustomerId 
                            ORDER BY MeterChangeRecordId DESC;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    unit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (unit == "")
                    {
                        unit = Convert.ToString(GetMeterUnit(customerId));
                        if (unit == "")
                        {
                            return "0";
                        }
                        return unit;
                    }
                    return unit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "0";
                }
            }
        }
        /// <summary>
        /// Returns the TapStatusId stored on the customer row as text, with "" for no value or on
        /// error.
        /// </summary>
        public static string GetCustomerTapStatus(string customerCode)
        {
            string tapStatusId = string.Empty;

            string sql = @"SELECT TapStatusId FROM CustomersInfo 
                            WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    tapStatusId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return tapStatusId;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }
        /// <summary>
        /// Returns the DiscountUnit column as text; an empty value and a failed query both produce
        /// "".
        /// </summary>
        public static string GetDiscountUnit(string customerCode)
        {
            string discountUnit = string.Empty;

            string sql = @"SELECT DiscountUnit FROM CustomersInfo 
                            WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    discountUnit = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return discountUnit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return "";
                }
            }
        }
        /// <summary>
        /// Convert.ToBoolean returns false for a null scalar and throws on DBNull. That exception
        /// is caught, so a missing customer, a NULL flag and any query error all come back as
        /// false.
        /// </summary>
        public static bool IsDiscountFromMinUnit(string customerCode)
        {
            bool discountFromMinUnit;

            string sql = @"SELECT IsDiscountFromMinUnit FROM CustomersInfo 
                            WHERE CustomerCode=@CustomerCode;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);

                try
                {
                    discountFromMinUnit = Convert.ToBoolean(DatabaseOperationClass.GetScalarValue(cmd));
                    return discountFromMinUnit;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    return false;
                }
            }
        }
        /// <summary>
        /// Returns the customer's PhotoStorageId, or "" when it is NULL. Unlike most lookups here,
        /// an error is shown and then rethrown, not swallowed.
        /// </summary>
        public static string GetCustomerPhotoStorageId(string customerId)
        {
            string photoStorageId = string.Empty;

            string sql = "SELECT PhotoStorageId FROM CustomersInfo WHERE CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    photoStorageId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return photoStorageId;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the member's PhotoStorageId by MemberId; errors are shown and then rethrown, as
        /// for customers.
        /// </summary>
        public static string GetMemberPhotoStorageId(string memberId)
        {
            string photoStorageId = string.Empty;

            string sql = "SELECT PhotoStorageId FROM Members WHERE MemberId=@MemberId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@MemberId", memberId);

                try
                {
                    photoStorageId = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return photoStorageId;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
        /// <summary>
        /// Resolves a photo storage id to its stored PhotoLocation. It returns the fixed
        /// placeholder path when the location is empty or the query raises a SqlException. Any
        /// other exception type is not caught and reaches the caller.
        /// </summary>
        public static string ReturnImage(string photoStorageId)
        {
            string url;

            string sql = "SELECT PhotoLocation FROM PhotoStorages WHERE PhotoStorageId=@PhotoStorageId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@PhotoStorageId", photoStorageId);

                try
                {
                    url = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    if (url == "")
                    {
                        url = "/Resources/Images/NoImageOther.jpg";
                    }
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    url = "/Resources/Images/NoImageOther.jpg";
                }
            }
            return url;
        }
        /// <summary>
        /// Returns the customer's MeterReadingSN as a long. Convert.ToInt64 yields 0 for a null
        /// scalar but throws for DBNull; any such error is shown and rethrown.
        /// </summary>
        public static long GetCustomerMeterReadingSN(string customerId)
        {
            long meterReadingSN;

            string sql = "SELECT MeterReadingSN FROM CustomersInfo WHERE CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    meterReadingSN = Convert.ToInt64(DatabaseOperationClass.GetScalarValue(cmd));
                    return meterReadingSN;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
        /// <summary>
        /// Looks up the serial number from CustomerCategorizations for one categorization name and
        /// customer id. Conversion and error handling match the single-argument overload.
        /// </summary>
        public static long GetCustomerMeterReadingSN(string categorizationName, string customerId)
        {
            long meterReadingSN;

            string sql = @"SELECT MeterReadingSN FROM CustomerCategorizations 
                            WHERE CategorizationName=@CategorizationName AND CustomerId=@CustomerId;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@CategorizationName", categorizationName);
                cmd.Parameters.AddWithValue("@CustomerId", customerId);

                try
                {
                    meterReadingSN = Convert.ToInt64(DatabaseOperationClass.GetScalarValue(cmd));
                    return meterReadingSN;
                }
                catch (Exception ex)
                {
                    MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the reader whose range SNFrom..SNTo holds the given serial number.
        /// </summary>
        public static string GetMeterReaderName(string meterReadingSN)
        {
            string meterReaderName;

            // When several ranges contain the serial number, ordering by SNTo ascending picks the
            // one that ends first. For example, with ranges 1 to 500 and 100 to 300, serial 200
            // falls in both, and the reader for 100 to 300 is returned. No matching range yields
            // "".
            string sql = "SELECT TOP 1 FullName FROM MeterReadingRangeListView WHERE SNFrom <= @MeterReadingSN AND SNTo >= @MeterReadingSN ORDER BY SNTo ASC;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@MeterReadingSN", meterReadingSN);

                try
                {
                    meterReaderName = Convert.ToString(DatabaseOperationClass.GetScalarValue(cmd));
                    return meterReaderName;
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
