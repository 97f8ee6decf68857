/*
 * Builds one customer's ledger for a selected fiscal year. Rows are staged in a per-user temporary
 * table, then copied with running balances into a second table, and the grid and the print window
 * both read that second table. Page_Load stores the session user id and the query-string customer
 * id in hidden fields. Both buttons call ValidateBeforeLedgerPrint, which clears the tables and
 * calls PrepareCustomerLedger. That method works inside one connection and transaction: it adds up
 * a carried-forward figure into a single row dated at the fiscal-year start, then inserts the
 * year's entries through InsertIntoTempTable, and finally copies everything with running balances.
 * Any failure rolls back and shows a message instead of throwing.
 */
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IxtaBex.Sites.CustomersInfo
{
    public partial class CustomerLedger : BasePageClass
    {
        /// <summary>
        /// Work happens only on the first request. Later DirectEvents are postbacks, so they skip
        /// this block and rely on the hidden-field values set here surviving between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The session user id becomes the UserSessionId key for every staged row. Every
                // clear, insert and select on the temporary tables reads it back from this hidden
                // field. If the session holds no UserId entry, ToString throws here and the page
                // fails to load.
                this.LoggedUserIdHiddenField.Value = Session["UserId"].ToString();

                // Clearing both tables for this user only means the grid shows nothing until a
                // ledger is built, rather than rows left from an earlier build. Other users' rows
                // stay, because they carry a different UserSessionId.
                DatabaseOperationClass.ClearTempTable("TempLedgerPrint", this.LoggedUserIdHiddenField.Value.ToString());
                DatabaseOperationClass.ClearTempTable("TempLedgerPrintWithCumulative", this.LoggedUserIdHiddenField.Value.ToString());

                // The customer id comes only from the query string. It is kept in a hidden field
                // so later DirectEvents can read it, and it reaches SQL only as a parameter value,
                // never by concatenation.
                string customerId = this.Context.Request.QueryString["CustomerId"];
                this.CustomerIdHiddenField.Value = customerId;
            }
        }

        /// <summary>
        /// Rebuilds the staged rows and then points the grid's data source at them. The order
        /// matters: ValidateBeforeLedgerPrint commits its rows before DataBind runs, so the store
        /// reads the rows just built and not an older set.
        /// </summary>
        protected void ShowLedgerButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            ValidateBeforeLedgerPrint();

            // ORDER BY SN lists rows in the same order that the running balance was summed. Each
            // CumulativeBalance then reads as the total of the rows above it.
            this.LedgerSqlDataSource.SelectCommand = @"SELECT * FROM TempLedgerPrintWithCumulative  
                                                                WHERE UserSessionId=@UserSessionId ORDER BY SN;";
            // The parameter list is emptied first, so exactly one UserSessionId parameter, holding
            // the current user's id, is bound whatever the data source held before.
            this.LedgerSqlDataSource.SelectParameters.Clear();
            this.LedgerSqlDataSource.SelectParameters.Add("UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
            this.LedgerStore.DataBind();
        }

        /// <summary>
        /// Runs the same rebuild as the show button, then loads the report page into the preview
        /// window. It passes the user id so the report can find this user's staged rows, along with
        /// a fixed FT value, the fiscal-year text and the customer id.
        /// </summary>
        protected void PrintLedgerButton_Click(object sender, Ext.Net.DirectEventArgs e)
        {
            ValidateBeforeLedgerPrint();

            // Each value is passed through JavaScriptStringEncode because it is spliced into
            // single-quoted literals inside raw script. A quote or backslash in the fiscal-year
            // text or an id is escaped instead of ending the literal early.
            this.PreviewWindow.Call("load", new Ext.Net.JRawValue("{ url: '/Sites/Reports/PrintWindow.aspx', params: { USID: '" + HttpUtility.JavaScriptStringEncode(this.LoggedUserIdHiddenField.Value.ToString()) + "', FT: 'CL', FYN: '" + HttpUtility.JavaScriptStringEncode(this.FiscalYearsComboBox.SelectedItem.Text) + "', CID: '" + HttpUtility.JavaScriptStringEncode(this.CustomerIdHiddenField.Value.ToString()) + "' }, nocache: true}"));
            this.PreviewWindow.SetTitle("ग्राहक लेजर");
            this.PreviewWindow.Reload();
            this.PreviewWindow.Show();
        }

        /// <summary>
        /// Fills the temporary table in two phases, both on the same connection and transaction.
        /// The first phase only adds or subtracts amounts in cumulativePayableAmount and inserts
        /// nothing. The second inserts one row per ledger event of the selected year. The queries
        /// compare fiscal-year ids with &lt; and &gt;, so they rely on ids rising with each later
        /// year.
        /// </summary>
        private void PrepareCustomerLedger(string fiscalYearId, string customerId, DateTime fiscalYearStartDateAD, string fiscalYearStartDateBS)
        {
            DateTime meterReadingDateAD;
            bool allowDiscount, allowFine;
            int endingUnit, totalUnit;
            // CalculateFineDiscount returns this array. The code reads index 1 as the discount and
            // index 2 as the fine, both as strings, and treats the text "0" as no amount.
            string[] recurringAmountMonthName = new string[5];
            string meterReadingDateBS, particulars, sql, monthSN, monthName, unit, remarks;
            string tapTypeId, customerCode, customerName, pipeSizeId, receiptNumber, receiptFYID, meterReadingFiscalYearId;
            string paymentStatus;
            // Running opening figure. A positive value means the customer owes money and a
            // negative value means the customer holds credit. Its sign at the end of the first
            // phase decides which column of the opening row receives it.
            double cumulativePayableAmount = 0, payableAmount, totalAmountToPay, fine, discountRate, discount, perUnitRate;
            // Starts as the server date and is later passed as the reference date to the fine and
            // discount calculations. The variable is shared: each pass of the first loop
            // overwrites it with a receipt date, and the later calls for unpaid bills pass
            // whatever value it holds at that point.
            DateTime receiptDate = DataExtractionClass.GetServerDate();

            string connectionString = ConfigurationManager.ConnectionStrings["IxtaBexConnectionString"].ConnectionString;
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                // Every read and every staged insert joins this transaction; the helper calls
                // receive con and tran for that reason. A single failed insert can therefore roll
                // back all rows added so far, leaving the tables as ValidateBeforeLedgerPrint
                // cleared them.
                using (SqlTransaction tran = con.BeginTransaction())
                {
                    // first step: Extract customer and customer's ownership and billing details
                    sql = @"SELECT CustomerCode, CustomerName, TapTypeId, PipeSizeId, AllowDiscount, AllowFine 
                                FROM CustomerInfoView WHERE CustomerId=@CustomerId;";
                    // Loads the customer's code, name, tariff keys and the two flags. Every later
                    // step depends on these values, so all the work sits inside the branch that
                    // runs only when this lookup returns a row.
                    using (SqlCommand customerCmd = new SqlCommand(sql, con, tran))
                    {
                        customerCmd.Parameters.AddWithValue("@CustomerId", customerId);
                        using (SqlDataAdapter customerAdapter = new SqlDataAdapter(customerCmd))
                        {
                            using (DataTable table = new DataTable())
                            {
                                customerAdapter.Fill(table);    
                                // With no matching customer, the whole body is skipped and the
                                // transaction commits with nothing inserted, so the grid and the
                                // report show an empty ledger. Only the first row is used if the
                                // view returns more than one.
                                if (table.Rows.Count > 0)
                                {
                                    customerCode = table.Rows[0]["CustomerCode"].ToString();
                                    customerName = table.Rows[0]["CustomerName"].ToString();
                                    tapTypeId = table.Rows[0]["TapTypeId"].ToString();
                                    pipeSizeId = table.Rows[0]["PipeSizeId"].ToString();
                                    // These two flags are passed into every CalculateFineDiscount
                                    // call and decide whether that calculation may apply a
                                    // discount or a fine to this customer.
                                    allowDiscount = Convert.ToBoolean(table.Rows[0]["AllowDiscount"]);
                                    allowFine = Convert.ToBoolean(table.Rows[0]["AllowFine"]);

                                    //  second step: Extract bills of other fiscal years that were paid in this fiscal year
                                    sql = @"SELECT MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthSN, MonthName, TotalUnit, 
                                                Discount, Remarks, TotalAmount, PaymentStatus, TotalAmountToPay,
                                                ReceiptFYID, ReceiptNumber   
                                            FROM MeterReadingEntryView 
                                            WHERE FiscalYearId<>@FiscalYearId AND ReceiptFYID=@FiscalYearId AND CustomerId=@CustomerId 
                                            ORDER BY MonthId;";
                                    // First opening step: bills from other years whose receipt
                                    // fell in the selected year. Each one is priced as it was at
                                    // the moment it was paid: its discount and fine are
                                    // recalculated against its actual receipt date, and the net
                                    // amount is added to the opening figure.
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    // Rows are processed in MonthId order. Only the
                                                    // amounts change the total; the dates, names and
                                                    // remarks read in this loop are not inserted
                                                    // anywhere in this phase.
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingFiscalYearId = Convert.ToString(subTable.Rows[r]["FiscalYearId"]);
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["MeterReadingDateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["MeterReadingDateBS"]);
                                                        monthSN = Convert.ToString(subTable.Rows[r]["MonthSN"]);
                                                        monthName = Convert.ToString(subTable.Rows[r]["MonthName"]);
                                                        unit = Convert.ToString(subTable.Rows[r]["TotalUnit"]);
                                                        discountRate = Convert.ToDouble(subTable.Rows[r]["Discount"]);
                                                        remarks = Convert.ToString(subTable.Rows[r]["Remarks"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["TotalAmount"]);
                                                        paymentStatus = Convert.ToString(subTable.Rows[r]["PaymentStatus"]);
                                                        totalUnit = Convert.ToInt32(subTable.Rows[r]["TotalUnit"]);
                                                        totalAmountToPay = Convert.ToDouble(subTable.Rows[r]["TotalAmountToPay"]);
                                                        receiptFYID = Convert.ToString(subTable.Rows[r]["ReceiptFYID"]);
                                                        receiptNumber = Convert.ToString(subTable.Rows[r]["ReceiptNumber"]);

                                                        // The tariff lookups take the customer's tap type
                                                        // and pipe size with a constant 0 as the third
                                                        // argument. No argument depends on the row, so each
                                                        // pass asks for the same ending unit and per-unit
                                                        // rate.
                                                        endingUnit = DataExtractionClass.GetEndingUnit(con, tran, 0, tapTypeId, pipeSizeId);
                                                        perUnitRate = DataExtractionClass.GetPerUnitRate(con, tran, 0, tapTypeId, pipeSizeId, false);
                                                        // The receipt date is found from the receipt's
                                                        // fiscal year and number. It is passed as both of
                                                        // the last two date arguments, so the fine or
                                                        // discount is judged as of the day the bill was
                                                        // actually paid.
                                                        receiptDate = DataExtractionClass.GetReceiptDate(con, tran, receiptFYID, receiptNumber);
                                                        // The call receives the selected year's id as its
                                                        // fiscal-year argument, not the bill's own year held
                                                        // in meterReadingFiscalYearId. The true flag is
                                                        // passed unchanged in every call in this method.
                                                        recurringAmountMonthName = DataExtractionClass.CalculateFineDiscount(con, tran, meterReadingDateAD, totalAmountToPay, totalUnit, endingUnit, perUnitRate, allowDiscount, allowFine, fiscalYearId, monthSN, customerId, true, receiptDate, receiptDate);

                                                        // The check is a plain string comparison with "0".
                                                        // Any other text is converted, so a value such as
                                                        // "0.00" still gives a discount of 0 and the total
                                                        // comes out the same.
                                                        if (recurringAmountMonthName[1] != "0")
                                                        {
                                                            discount = Convert.ToDouble(recurringAmountMonthName[1]);
                                                        }
                                                        else
                                                        {
                                                            discount = 0;
                                                        }

                                                        if (recurringAmountMonthName[2] != "0")
                                                        {
                                                            fine = Convert.ToDouble(recurringAmountMonthName[2]);
                                                        }
                                                        else
                                                        {
                                                            fine = 0;
                                                        }

                                                        // Net bill amount. For example, totalAmountToPay
                                                        // 1000, discount 50 and fine 20 add 970 to the
                                                        // opening figure.
                                                        cumulativePayableAmount = cumulativePayableAmount + totalAmountToPay - discount + fine;

                                                        // Monthly recurring charges for the same month. They
                                                        // are looked up in the bill's own fiscal year, not
                                                        // the selected one. Amount plus
                                                        // PaidAmountFromAdvance gives the gross charge,
                                                        // including any part that was covered from advance.
                                                        sql = @"SELECT CreditSalesDateAD, CreditSalesDateBS, TariffName,  
                                                                Amount + PaidAmountFromAdvance AS Amount FROM CreditSalesView 
                                                                WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND MonthSN=@MonthSN AND 
                                                                    IsMonthlyRecurring=1;";
                                                        using (SqlCommand subCmd = new SqlCommand(sql, con, tran))
                                                        {
                                                            subCmd.Parameters.AddWithValue("@FiscalYearId", meterReadingFiscalYearId);
                                                            subCmd.Parameters.AddWithValue("@CustomerId", customerId);
                                                            subCmd.Parameters.AddWithValue("@MonthSN", monthSN);
                                                            using (SqlDataAdapter subAdapter = new SqlDataAdapter(subCmd))
                                                            {
                                                                using (DataTable subTable1 = new DataTable())
                                                                {
                                                                    subAdapter.Fill(subTable1);
                                                                    if (subTable1.Rows.Count > 0)
                                                                    {
                                                                        for (int r1 = 0; r1 < subTable1.Rows.Count; r1++)
                                                                        {
                                                                            meterReadingDateAD = Convert.ToDateTime(subTable1.Rows[r1]["CreditSalesDateAD"]);
                                                                            meterReadingDateBS = Convert.ToString(subTable1.Rows[r1]["CreditSalesDateBS"]);
                                                                            particulars = Convert.ToString(subTable1.Rows[r1]["TariffName"]);
                                                                            payableAmount = Convert.ToDouble(subTable1.Rows[r1]["Amount"]);
                                                                            // Each recurring charge is added in full, so the
                                                                            // opening figure counts both the bill and its
                                                                            // month's recurring charges.
                                                                            cumulativePayableAmount += payableAmount;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        cumulativePayableAmount += 0;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Adds the TotalAmount of ParticularsId 3 rows tied to the
                                    // lowest-numbered non-cancelled receipt of the year. If the
                                    // year has no such receipt, MIN yields NULL, the equality
                                    // matches nothing, and ISNULL turns the empty sum into 0.
                                    sql = @"SELECT ISNULL(SUM(TotalAmount),0) FROM CustomerLedgerView 
                                            WHERE FiscalYearId=@FiscalYearId and ParticularsId=3 and CustomerId=@CustomerId AND 
                                                ReceiptNumber=(SELECT MIN(ReceiptNumber) FROM CustomerLedgerView 
                                                                WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND
                                                                    IsCancelled=0);";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        try
                                        {
                                            cumulativePayableAmount += Convert.ToDouble(cmd.ExecuteScalar());
                                        }
                                        catch (SqlException ex)
                                        {
                                            // On a database error the transaction is rolled back
                                            // and the method returns without throwing. The calling
                                            // button handler still carries on, but it finds the
                                            // tables empty because they were cleared before this
                                            // method ran.
                                            MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                                            tran.Rollback();
                                            return;
                                        }
                                    }

                                    // Advance held as an opening entry for this year is
                                    // subtracted. For example, 970 carried in, plus 200 from the
                                    // previous step, minus an advance of 300, leaves 870.
                                    sql = @"SELECT ISNULL(SUM(AdvanceAmount), 0) AS Advance FROM COAR 
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND 
                                                IsOpening=1;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        try
                                        {
                                            cumulativePayableAmount -= Convert.ToDouble(cmd.ExecuteScalar());
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowErrorMessage(ex.Message, true, "NP");
                                            tran.Rollback();
                                            return;
                                        }
                                    }

                                    // Earlier-year bills that were paid only after the selected
                                    // year. As of the selected year they were still open, so their
                                    // full TotalAmountToPay is added. No fine or discount is
                                    // computed for them, unlike in the first step.
                                    // PaymentStatus<>0 leaves unpaid bills to the next query.
                                    sql = @"SELECT MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthSN, MonthName, TotalUnit, 
                                                Discount, Remarks, TotalAmount, PaymentStatus, TotalUnit, TotalAmountToPay,
                                                ReceiptFYID, ReceiptNumber   
                                            FROM MeterReadingEntryView 
                                            WHERE FiscalYearId<@FiscalYearId AND ReceiptFYID>@FiscalYearId AND CustomerId=@CustomerId AND 
                                                PaymentStatus<>0 
                                            ORDER BY MonthId;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["MeterReadingDateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["MeterReadingDateBS"]);
                                                        monthSN = Convert.ToString(subTable.Rows[r]["MonthSN"]);
                                                        monthName = Convert.ToString(subTable.Rows[r]["MonthName"]);
                                                        unit = Convert.ToString(subTable.Rows[r]["TotalUnit"]);
                                                        discountRate = Convert.ToDouble(subTable.Rows[r]["Discount"]);
                                                        remarks = Convert.ToString(subTable.Rows[r]["Remarks"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["TotalAmount"]);
                                                        paymentStatus = Convert.ToString(subTable.Rows[r]["PaymentStatus"]);
                                                        totalUnit = Convert.ToInt32(subTable.Rows[r]["TotalUnit"]);
                                                        totalAmountToPay = Convert.ToDouble(subTable.Rows[r]["TotalAmountToPay"]);
                                                        receiptFYID = Convert.ToString(subTable.Rows[r]["ReceiptFYID"]);
                                                        receiptNumber = Convert.ToString(subTable.Rows[r]["ReceiptNumber"]);

                                                        // The bill's own year is kept for the
                                                        // recurring-charge lookup below, which matches
                                                        // charges by that year and the bill's month.
                                                        meterReadingFiscalYearId = Convert.ToString(subTable.Rows[r]["FiscalYearId"]);
                                                        cumulativePayableAmount += totalAmountToPay;

                                                        sql = @"SELECT CreditSalesDateAD, CreditSalesDateBS, TariffName,  
                                                                Amount + PaidAmountFromAdvance AS Amount FROM CreditSalesView 
                                                                WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND MonthSN=@MonthSN AND 
                                                                    IsMonthlyRecurring=1;";
                                                        using (SqlCommand subCmd = new SqlCommand(sql, con, tran))
                                                        {
                                                            subCmd.Parameters.AddWithValue("@FiscalYearId", meterReadingFiscalYearId);
                                                            subCmd.Parameters.AddWithValue("@CustomerId", customerId);
                                                            subCmd.Parameters.AddWithValue("@MonthSN", monthSN);
                                                            using (SqlDataAdapter subAdapter = new SqlDataAdapter(subCmd))
                                                            {
                                                                using (DataTable subTable1 = new DataTable())
                                                                {
                                                                    subAdapter.Fill(subTable1);
                                                                    if (subTable1.Rows.Count > 0)
                                                                    {
                                                                        for (int r1 = 0; r1 < subTable1.Rows.Count; r1++)
                                                                        {
                                                                            meterReadingDateAD = Convert.ToDateTime(subTable1.Rows[r1]["CreditSalesDateAD"]);
                                                                            meterReadingDateBS = Convert.ToString(subTable1.Rows[r1]["CreditSalesDateBS"]);
                                                                            particulars = Convert.ToString(subTable1.Rows[r1]["TariffName"]);
                                                                            payableAmount = Convert.ToDouble(subTable1.Rows[r1]["Amount"]);
                                                                            cumulativePayableAmount += payableAmount;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        cumulativePayableAmount += 0;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Earlier-year bills still unpaid. Their fine and discount are
                                    // computed now, with null as the last date argument in place
                                    // of a second receipt date, and the net amount is added to the
                                    // opening figure.
                                    sql = @"SELECT MeterReadingDateAD, MeterReadingDateBS, MonthSN, MonthName, TotalUnit, 
                                                Discount, Remarks, TotalAmount, PaymentStatus, TotalUnit, TotalAmountToPay  
                                            FROM MeterReadingEntryView 
                                            WHERE FiscalYearId < @FiscalYearId AND CustomerId=@CustomerId AND PaymentStatus=0 
                                                ORDER BY MonthId;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["MeterReadingDateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["MeterReadingDateBS"]);
                                                        monthSN = Convert.ToString(subTable.Rows[r]["MonthSN"]);
                                                        monthName = Convert.ToString(subTable.Rows[r]["MonthName"]);
                                                        unit = Convert.ToString(subTable.Rows[r]["TotalUnit"]);
                                                        discountRate = Convert.ToDouble(subTable.Rows[r]["Discount"]);
                                                        remarks = Convert.ToString(subTable.Rows[r]["Remarks"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["TotalAmount"]);
                                                        paymentStatus = Convert.ToString(subTable.Rows[r]["PaymentStatus"]);
                                                        totalUnit = Convert.ToInt32(subTable.Rows[r]["TotalUnit"]);
                                                        totalAmountToPay = Convert.ToDouble(subTable.Rows[r]["TotalAmountToPay"]);

                                                        // Only a value whose string form is "0" takes this
                                                        // branch. The query already filters on
                                                        // PaymentStatus=0, so whether rows reach the
                                                        // calculation depends on that column converting to
                                                        // this text.
                                                        if (paymentStatus == "0")
                                                        {
                                                            endingUnit = DataExtractionClass.GetEndingUnit(con, tran, 0, tapTypeId, pipeSizeId);
                                                            perUnitRate = DataExtractionClass.GetPerUnitRate(con, tran, 0, tapTypeId, pipeSizeId, false);
                                                            // The reference date is receiptDate. That is the
                                                            // server date unless the first opening loop replaced
                                                            // it with a receipt date.
                                                            recurringAmountMonthName = DataExtractionClass.CalculateFineDiscount(con, tran, meterReadingDateAD, totalAmountToPay, totalUnit, endingUnit, perUnitRate, allowDiscount, allowFine, fiscalYearId, monthSN, customerId, true, receiptDate, null);

                                                            if (recurringAmountMonthName[1] != "0")
                                                            {
                                                                discount = Convert.ToDouble(recurringAmountMonthName[1]);
                                                            }
                                                            else
                                                            {
                                                                discount = 0;
                                                            }

                                                            if (recurringAmountMonthName[2] != "0")
                                                            {
                                                                fine = Convert.ToDouble(recurringAmountMonthName[2]);
                                                            }
                                                            else
                                                            {
                                                                fine = 0;
                                                            }

                                                            cumulativePayableAmount = cumulativePayableAmount + totalAmountToPay - discount + fine;
                                                        }
                                                        else
                                                        {
                                                            cumulativePayableAmount += 0;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Unpaid charges (Status=0) from every earlier year, recurring
                                    // or not, added at their gross amount. This is the last
                                    // opening step before the opening row is written.
                                    sql = @"SELECT CreditSalesDateAD, CreditSalesDateBS, TariffName,  
                                                Amount + PaidAmountFromAdvance AS Amount FROM CreditSalesView 
                                            WHERE FiscalYearId < @FiscalYearId AND CustomerId=@CustomerId AND Status=0;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["CreditSalesDateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["CreditSalesDateBS"]);
                                                        particulars = Convert.ToString(subTable.Rows[r]["TariffName"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["Amount"]);
                                                        cumulativePayableAmount += payableAmount;
                                                    }
                                                }
                                                else
                                                {
                                                    cumulativePayableAmount += 0;
                                                }
                                            }
                                        }
                                    }

                                    // The sign of the total chooses the column. For example, 870
                                    // goes in as payable 870 and paid 0, while -150 goes in as
                                    // payable 0 and paid 150. A total of exactly 0 lands in the
                                    // payable branch as a zero amount.
                                    if (cumulativePayableAmount >= 0)
                                    {
                                        // The opening row is dated at the fiscal year's start, so
                                        // sorting by date places it ahead of the year's dated
                                        // entries. The combo box text is stored as the fiscal-year
                                        // name on every staged row.
                                        if (!InsertIntoTempTable(con, tran, fiscalYearStartDateAD, fiscalYearStartDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "अल्या", cumulativePayableAmount, 0, ""))
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                            tran.Rollback();
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (!InsertIntoTempTable(con, tran, fiscalYearStartDateAD, fiscalYearStartDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "अल्या", 0, cumulativePayableAmount * -1, ""))
                                        {
                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                            tran.Rollback();
                                            return;
                                        }
                                    }

                                    // Second phase: each meter reading of the selected year, in
                                    // MonthId order. For each reading the code inserts the reading
                                    // itself, any stored discount, the computed fine and discount
                                    // if the bill is unpaid, and then that month's recurring and
                                    // one-off charges.
                                    sql = @"SELECT MeterReadingDateAD, MeterReadingDateBS, MonthSN, MonthName, TotalUnit, 
                                                Discount, Remarks, TotalAmount, PaymentStatus, TotalUnit, TotalAmountToPay  
                                            FROM MeterReadingEntryView 
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId
                                                ORDER BY MonthId;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["MeterReadingDateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["MeterReadingDateBS"]);
                                                        monthSN = Convert.ToString(subTable.Rows[r]["MonthSN"]);
                                                        monthName = Convert.ToString(subTable.Rows[r]["MonthName"]);
                                                        unit = Convert.ToString(subTable.Rows[r]["TotalUnit"]);
                                                        discountRate = Convert.ToDouble(subTable.Rows[r]["Discount"]);
                                                        remarks = Convert.ToString(subTable.Rows[r]["Remarks"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["TotalAmount"]);
                                                        paymentStatus = Convert.ToString(subTable.Rows[r]["PaymentStatus"]);
                                                        totalUnit = Convert.ToInt32(subTable.Rows[r]["TotalUnit"]);
                                                        totalAmountToPay = Convert.ToDouble(subTable.Rows[r]["TotalAmountToPay"]);

                                                        // The particulars text combines the month name and
                                                        // the unit count read from TotalUnit.
                                                        particulars = string.Format("{0} रिडिङ्ग ख.यु. {1}", monthName, unit);
                                                        if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, particulars, payableAmount, 0, remarks))
                                                        {
                                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                            tran.Rollback();
                                                            return;
                                                        }
                                                        // The stored Discount value is written directly into
                                                        // the paid column as an amount. It is not applied as
                                                        // a rate to anything, and only values above 0
                                                        // produce a row.
                                                        if (discountRate > 0)
                                                        {
                                                            if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "अग्रीम जम्मा छुट", 0, discountRate, ""))
                                                            {
                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                tran.Rollback();
                                                                return;
                                                            }
                                                        }

                                                        // Only unpaid readings get a fine and discount
                                                        // computed here. For paid readings of this year,
                                                        // fines and discounts come from the receipt-based
                                                        // queries further down, which group them per
                                                        // receipt.
                                                        if (paymentStatus == "0")
                                                        {
                                                            endingUnit = DataExtractionClass.GetEndingUnit(con, tran, 0, tapTypeId, pipeSizeId);
                                                            perUnitRate = DataExtractionClass.GetPerUnitRate(con, tran, 0, tapTypeId, pipeSizeId, false);
                                                            recurringAmountMonthName = DataExtractionClass.CalculateFineDiscount(con, tran, meterReadingDateAD, totalAmountToPay, totalUnit, endingUnit, perUnitRate, allowDiscount, allowFine, fiscalYearId, monthSN, customerId, true, receiptDate, null);

                                                            if (recurringAmountMonthName[1] != "0")
                                                            {
                                                                discount = Convert.ToDouble(recurringAmountMonthName[1]);
                                                            }
                                                            else
                                                            {
                                                                discount = 0;
                                                            }

                                                            if (recurringAmountMonthName[2] != "0")
                                                            {
                                                                fine = Convert.ToDouble(recurringAmountMonthName[2]);
                                                            }
                                                            else
                                                            {
                                                                fine = 0;
                                                            }

                                                            // A fine goes in the payable column and a discount
                                                            // goes in the paid column, each as its own dated
                                                            // row. Zero amounts produce no row.
                                                            if (fine > 0)
                                                            {
                                                                if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "हर्जाना", fine, 0, ""))
                                                                {
                                                                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                    tran.Rollback();
                                                                    return;
                                                                }
                                                            }

                                                            if (discount > 0)
                                                            {
                                                                if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "छुट", 0, discount, ""))
                                                                {
                                                                    MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                    tran.Rollback();
                                                                    return;
                                                                }
                                                            }
                                                        }

                                                        // The month's recurring charges for the selected
                                                        // year, each inserted as a payable row with its own
                                                        // charge date and tariff name.
                                                        sql = @"SELECT CreditSalesDateAD, CreditSalesDateBS, TariffName,  
                                                                Amount + PaidAmountFromAdvance AS Amount FROM CreditSalesView 
                                                                WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND MonthSN=@MonthSN AND 
                                                                    IsMonthlyRecurring=1;";
                                                        using (SqlCommand subCmd = new SqlCommand(sql, con, tran))
                                                        {
                                                            subCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                            subCmd.Parameters.AddWithValue("@CustomerId", customerId);
                                                            subCmd.Parameters.AddWithValue("@MonthSN", monthSN);
                                                            using (SqlDataAdapter subAdapter = new SqlDataAdapter(subCmd))
                                                            {
                                                                using (DataTable subTable1 = new DataTable())
                                                                {
                                                                    subAdapter.Fill(subTable1);
                                                                    if (subTable1.Rows.Count > 0)
                                                                    {
                                                                        for (int r1 = 0; r1 < subTable1.Rows.Count; r1++)
                                                                        {
                                                                            meterReadingDateAD = Convert.ToDateTime(subTable1.Rows[r1]["CreditSalesDateAD"]);
                                                                            meterReadingDateBS = Convert.ToString(subTable1.Rows[r1]["CreditSalesDateBS"]);
                                                                            particulars = Convert.ToString(subTable1.Rows[r1]["TariffName"]);
                                                                            payableAmount = Convert.ToDouble(subTable1.Rows[r1]["Amount"]);

                                                                            if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, particulars, payableAmount, 0, ""))
                                                                            {
                                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                                tran.Rollback();
                                                                                return;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // One-off unpaid charges (Status=0, not recurring)
                                                        // booked against the same month. Their rows carry
                                                        // the current reading's remarks value.
                                                        sql = @"SELECT CreditSalesDateAD, CreditSalesDateBS, TariffName,  
                                                                Amount + PaidAmountFromAdvance AS Amount FROM CreditSalesView 
                                                                WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND MonthSN=@MonthSN AND 
                                                                    Status=0 AND IsMonthlyRecurring=0;";
                                                        using (SqlCommand subCmd = new SqlCommand(sql, con, tran))
                                                        {
                                                            subCmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                                            subCmd.Parameters.AddWithValue("@CustomerId", customerId);
                                                            subCmd.Parameters.AddWithValue("@MonthSN", monthSN);
                                                            using (SqlDataAdapter subAdapter = new SqlDataAdapter(subCmd))
                                                            {
                                                                using (DataTable subTable1 = new DataTable())
                                                                {
                                                                    subAdapter.Fill(subTable1);
                                                                    if (subTable1.Rows.Count > 0)
                                                                    {
                                                                        for (int r1 = 0; r1 < subTable1.Rows.Count; r1++)
                                                                        {
                                                                            meterReadingDateAD = Convert.ToDateTime(subTable1.Rows[r1]["CreditSalesDateAD"]);
                                                                            meterReadingDateBS = Convert.ToString(subTable1.Rows[r1]["CreditSalesDateBS"]);
                                                                            particulars = Convert.ToString(subTable1.Rows[r1]["TariffName"]);
                                                                            payableAmount = Convert.ToDouble(subTable1.Rows[r1]["Amount"]);

                                                                            if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, particulars, payableAmount, 0, remarks))
                                                                            {
                                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                                tran.Rollback();
                                                                                return;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Other non-recurring ledger entries of the year, excluding
                                    // ParticularsId 1 to 4. Each becomes a payable row with its
                                    // own date.
                                    sql = @"SELECT DateAD, DateBS, TariffName, 
                                                TotalAmount AS PayableAmount FROM CustomerLedgerView 
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND 
                                                IsMonthlyRecurring=0 AND ParticularsId NOT IN (1,2,3,4);";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["DateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["DateBS"]);
                                                        particulars = Convert.ToString(subTable.Rows[r]["TariffName"]);
                                                        payableAmount = Convert.ToDouble(subTable.Rows[r]["PayableAmount"]);
                                                        if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, particulars, payableAmount, 0, ""))
                                                        {
                                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                            tran.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Fines taken from receipts, summed per receipt date and
                                    // number. Only receipts whose reading year equals the receipt
                                    // year are counted, and earlier-year bills paid this year were
                                    // already folded into the opening figure. Each receipt with a
                                    // positive total gives one fine row.
                                    sql = @"SELECT DateAD, DateBS, ReceiptNumber, 
                                                SUM(Fine) AS Fine FROM CustomerLedgerView 
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND IsCancelled=0 AND 
                                                MeterReadingFiscalYearId=FiscalYearId 
                                            GROUP BY DateAD, DateBS, ReceiptNumber;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["DateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["DateBS"]);
                                                        fine = Convert.ToDouble(subTable.Rows[r]["Fine"]);

                                                        if (fine > 0)
                                                        {
                                                            if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "हर्जाना", fine, 0, ""))
                                                            {
                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                tran.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Payments come straight from the CustomerLedgers table,
                                    // skipping cancelled receipts. Each payment becomes a
                                    // paid-column row whose particulars show the receipt number.
                                    sql = @"SELECT DateAD, DateBS, ReceiptNumber, Remarks, PaymentGatewayId, 
                                                PaidAmount FROM CustomerLedgers  
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND IsCancelled=0;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["DateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["DateBS"]);
                                                        receiptNumber = Convert.ToString(subTable.Rows[r]["ReceiptNumber"]);
                                                        remarks = Convert.ToString(subTable.Rows[r]["Remarks"]);
                                                        string gateway = Convert.ToString(subTable.Rows[r]["PaymentGatewayId"]);
                                                        double paidAmount = Convert.ToDouble(subTable.Rows[r]["PaidAmount"]);

                                                        particulars = string.Format("भुक्तानी र.नं. {0}", receiptNumber);

                                                        // Convert.ToString turns a database null into an
                                                        // empty string, which keeps the stored remarks. When
                                                        // a gateway id is present, the remarks are replaced
                                                        // with online-payment text that includes that id.
                                                        if (!string.IsNullOrWhiteSpace(gateway))
                                                        {
                                                            remarks = string.Format("{0} बाट अनलाईन भुक्तानी ।", gateway);
                                                        }

                                                        if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, particulars, 0, paidAmount, remarks))
                                                        {
                                                            MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                            tran.Rollback();
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Discounts from receipts, grouped and filtered exactly as the
                                    // fines above. Each receipt with a positive total gives one
                                    // discount row in the paid column.
                                    sql = @"SELECT DateAD, DateBS, ReceiptNumber, 
                                                SUM(Discount) AS Discount FROM CustomerLedgerView 
                                            WHERE FiscalYearId=@FiscalYearId AND CustomerId=@CustomerId AND IsCancelled=0 AND 
                                                MeterReadingFiscalYearId=FiscalYearId 
                                            GROUP BY DateAD, DateBS, ReceiptNumber;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        cmd.Parameters.AddWithValue("@FiscalYearId", fiscalYearId);
                                        cmd.Parameters.AddWithValue("@CustomerId", customerId);
                                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                                        {
                                            using (DataTable subTable = new DataTable())
                                            {
                                                adapter.Fill(subTable);
                                                if (subTable.Rows.Count > 0)
                                                {
                                                    for (int r = 0; r < subTable.Rows.Count; r++)
                                                    {
                                                        meterReadingDateAD = Convert.ToDateTime(subTable.Rows[r]["DateAD"]);
                                                        meterReadingDateBS = Convert.ToString(subTable.Rows[r]["DateBS"]);
                                                        discount = Convert.ToDouble(subTable.Rows[r]["Discount"]);

                                                        if (discount > 0)
                                                        {
                                                            if (!InsertIntoTempTable(con, tran, meterReadingDateAD, meterReadingDateBS, this.FiscalYearsComboBox.SelectedItem.Text, customerCode, customerName, "छुट", 0, discount, ""))
                                                            {
                                                                MessageBoxClass.ShowErrorMessage("माफ गर्नुहोला, आन्तरीक समस्याले गर्दा तपाईको कार्य सफल हुन सकेन ।", true, "NP");
                                                                tran.Rollback();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Copies every staged row of this user into the cumulative
                                    // table. Each row's balance is the sum of payable minus paid
                                    // over all rows with SN up to its own. For example, rows of
                                    // payable 870, payable 500 and paid 1000 get balances 870,
                                    // 1370 and 370. The balance follows SN as the view supplies
                                    // it.
                                    sql = @"INSERT INTO TempLedgerPrintWithCumulative(UserSessionId, SN, FiscalYearName, 
                                                CustomerCode, CustomerName, DateAD, DateBS, Particulars, PayableAmount, PaidAmount, 
                                                Remarks, CumulativeBalance)
                                            SELECT @UserSessionId, SN, FiscalYearName, CustomerCode, CustomerName, 
                                                DateAD, DateBS, Particulars, PayableAmount, PaidAmount, Remarks,  
                                                (SELECT SUM(PayableAmount - PaidAmount)
                                                    FROM TempLedgerPrintView T2
                                                    WHERE T2.SN <= T1.SN AND UserSessionId=@UserSessionId) AS CumulativeBalance
                                                FROM TempLedgerPrintView T1
                                            WHERE UserSessionId=@UserSessionId
                                            ORDER BY DateAD, TempId;";
                                    using (SqlCommand cmd = new SqlCommand(sql, con, tran))
                                    {
                                        // The same user id keys both the outer rows and the
                                        // correlated sum, so the balance never mixes in other
                                        // users' staged rows.
                                        cmd.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                                        try
                                        {
                                            cmd.ExecuteNonQuery();
                                        }
                                        catch (SqlException ex)
                                        {
                                            MessageBoxClass.ShowErrorMessage(ex.Message, false, "NP");
                                            tran.Rollback();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Commit is reached only when no step returned early. That includes the
                    // no-customer case, which commits nothing.
                    tran.Commit();
                    con.Close();
                    con.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts one staged row for the current user within the caller's transaction. A
        /// SqlException is caught and turned into false, so the caller can show its message and
        /// roll back; other exception types still propagate. The user id comes from the hidden
        /// field rather than from a parameter.
        /// </summary>
        private bool InsertIntoTempTable(SqlConnection con, SqlTransaction tran, DateTime dateAD, string dateBS, string fiscalYearName, string customerCode, string customerName, string particulars, double payableAmount, double paidAmount, string remarks)
        {
            string sql = @"INSERT INTO TempLedgerPrint(UserSessionId, FiscalYearName, CustomerCode, CustomerName, 
                                DateAD, DateBS, Particulars, PayableAmount, PaidAmount, Remarks) 
                            SELECT @UserSessionId, @FiscalYearName, @CustomerCode, @CustomerName, 
                                @DateAD, @DateBS, @Particulars, @PayableAmount, @PaidAmount, @Remarks;";
            using (SqlCommand cmd = new SqlCommand(sql, con, tran))
            {
                cmd.Parameters.AddWithValue("@UserSessionId", this.LoggedUserIdHiddenField.Value.ToString());
                cmd.Parameters.AddWithValue("@DateAD", dateAD);
                cmd.Parameters.AddWithValue("@DateBS", dateBS);
                cmd.Parameters.AddWithValue("@FiscalYearName", fiscalYearName);
                cmd.Parameters.AddWithValue("@CustomerCode", customerCode);
                cmd.Parameters.AddWithValue("@CustomerName", customerName);
                cmd.Parameters.AddWithValue("@Particulars", particulars);
                cmd.Parameters.AddWithValue("@PayableAmount", payableAmount);
                cmd.Parameters.AddWithValue("@PaidAmount", paidAmount);
                cmd.Parameters.AddWithValue("@Remarks", remarks);
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (SqlException)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears both tables before any check, so the grid and the report find no old rows even
        /// when this method stops early. It returns nothing, so both button handlers go on to bind
        /// or open the print window whatever happens here.
        /// </summary>
        private void ValidateBeforeLedgerPrint()
        {
            DatabaseOperationClass.ClearTempTable("TempLedgerPrint", this.LoggedUserIdHiddenField.Value.ToString());
            DatabaseOperationClass.ClearTempTable("TempLedgerPrintWithCumulative", this.LoggedUserIdHiddenField.Value.ToString());

            // With no fiscal year chosen, a message is shown and no rows are built. The tables
            // stay empty because they were just cleared.
            if (this.FiscalYearsComboBox.SelectedItem.Text == "")
            {
                MessageBoxClass.ShowFiscalYearEmptyMessage();
                return;
            }

            // The fiscal year's start dates, in both date forms, are used only to date the
            // opening-balance row.
            DateTime fiscalYearStartDateAD = DataExtractionClass.GetFiscalYearStartDateAD(this.FiscalYearsComboBox.SelectedItem.Value);
            string fiscalYearStartDateBS = DataExtractionClass.GetFiscalYearStartDateBS(this.FiscalYearsComboBox.SelectedItem.Value);

            // Passes the selected fiscal-year id and the customer id that Page_Load stored. The
            // ledger is always built for the customer named in the page's query string.
            PrepareCustomerLedger(this.FiscalYearsComboBox.SelectedItem.Value, this.CustomerIdHiddenField.Value.ToString(), fiscalYearStartDateAD, fiscalYearStartDateBS);
        }
    }
}
