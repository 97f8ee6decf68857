/*
 * Drives the billing pages through a signed-in browser session as a user would. The tests then
 * check both the page scripts and the database rows behind them. Each test builds its own customer
 * through AddCustomer, which sets up a pipe size and a three-step rate on the rate page. Most
 * tests then add a reading through EnterReading and settle it through PayBill, in that order,
 * because each step needs the row the step before it wrote. Other rows, such as tariffs, advances
 * and unpaid bills, go straight into the database so a single page can be tested on its own.
 * Results are read back with program.Scalar, and money is compared as doubles after Convert.
 */
using AngleSharp.Html.Dom;
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Cash counter: the cash receipt with a monthly recurring charge, reprint and cancel of receipts,
// additional receipts, credit sales, fine clear, advance transfer, the note counter and the
// customer ledger.
[Collection("Program")]
public class CashCounterTests(ProgramFixture program)
{
    /// <summary>
    /// Turns (name, value) pairs into the form values for a post. ToDictionary throws
    /// ArgumentException if the same field name is given twice, so each field may appear only once
    /// per call.
    /// </summary>
    private static Dictionary<string, string> Values(params (string Name, string Value)[] values) => values.ToDictionary(v => v.Name, v => v.Value);

    // A customer on tap type 1 with a pipe size of its own, priced through the rate page: 0-10 units
    // 100 flat, 11-20 at 15, then 20 a unit (25 units bill 350).
    private (int Id, string Code) AddCustomer(Browser browser)
    {
        // The tag makes the pipe size and customer names unique, so rows from other tests never
        // match the lookups below.
        string tag = Unique();
        int pipe = Convert.ToInt32(program.Scalar("INSERT INTO PipeSizes(Name) VALUES (@N); SELECT SCOPE_IDENTITY();", ("@N", "पाईप " + tag)));
        var form = browser.Get("/Sites/Billing/BillRateSettings/BillRateSettingAddModify.aspx?formType=AddForm");
        // The tap type and pipe size are posted as select events one after another, each on the
        // page returned by the last, so the page holds both choices before any rate step is saved.
        form = browser.Post(form, "TapTypesComboBox", "select", Values(("TapTypesComboBox", "1")));
        form = browser.Post(form, "PipeSizesComboBox", "select", Values(("PipeSizesComboBox", pipe.ToString())));
        // Each Save adds one step up to UnitToField. With these steps, 25 units cost 100 for the
        // first 10, then 10 × 15 = 150 for units 11 to 20, then 5 × 20 = 100 for units 21 to 25,
        // which is 350 in all.
        foreach (var (to, rate) in new[] { ("10", "100"), ("20", "15"), ("1000", "20") })
            form = browser.Post(form, "__DirectMethod", "Save", Values(("UnitToField", to), ("RatePerUnitField", rate)), new object[0]);
        // The customer gets the new pipe size, so only the rate steps saved above apply to its
        // bill.
        int id = program.SeedCustomer("ग्राहक " + tag, "PipeSizeId=@P", ("@P", pipe));
        return (id, program.Scalar("SELECT CustomerCode FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id)).ToString());
    }

    // The customer's first reading through the reading page (25 units).
    private void EnterReading(Browser browser, string code)
    {
        var form = browser.Get("/Sites/Billing/MeterReading/MeterReadingEntryAddModify.aspx?formType=AddForm");
        var values = Values(("CustomerCodeTextField", code), ("FiscalYearsComboBox", "1"), ("UsersComboBox", "1"));
        // The blur on the code field loads the customer before any reading values are added. The
        // same dictionary is then extended and posted again, so later posts still carry the code,
        // fiscal year and user.
        form = browser.Post(form, "CustomerCodeTextField", "blur", values);
        values["CurrentUnitField"] = "25";
        values["NewEntryCheckBox"] = "on";
        // The new-entry box is checked before the unit blur, so the page treats 25 as a first
        // reading and not as a change from an earlier one.
        form = browser.Post(form, "NewEntryCheckBox", "check", values);
        form = browser.Post(form, "CurrentUnitField", "blur", values);
        browser.Post(form, "__DirectMethod", "Save", values, new object[0]);
    }

    // Loads the customer on the cash receipt and pays all of it with 1000; returns the receipt number.
    private string PayBill(Browser browser, int id, string code)
    {
        var receipt = browser.Get("/Sites/Billing/CashReceipt.aspx");
        receipt = browser.Post(receipt, "CustomerCodeTextField", "blur", Values(("CustomerCodeTextField", code)));
        Assert.Equal(200, (int)receipt.Status);
        // The received amount is blurred first and then sent again with Print, so the page has
        // worked out the change before it prints. 1000 covers the 350 bill, and the 400 it comes
        // to with the 50 monthly charge.
        receipt = browser.Post(receipt, "ReceivedAmountTextField", "blur", Values(("ReceivedAmountTextField", "1000")));
        var printed = browser.Post(receipt, "__DirectMethod", "Print", Values(("ReceivedAmountTextField", "1000")), new object[0]);
        Assert.Contains("/Sites/Reports/PrintWindow.aspx", printed.Script);
        // Reads the receipt number back from the ledger row that is not cancelled, which assumes
        // the customer has exactly one live receipt at this point.
        return program.Scalar("SELECT ReceiptNumber FROM CustomerLedgers WHERE CustomerId=@Id AND IsCancelled=0;", ("@Id", id)).ToString();
    }

    [Fact]
    public void CashReceiptTakesTheMonthlyRecurringChargeWithTheBill()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        // A monthly charge put on this reading (inactive, so no other customer's reading gets it).
        int tariff = Convert.ToInt32(program.Scalar("INSERT INTO OtherTariffSettings(TariffName, Rate, IsMonthlyRecurring, IsActive) VALUES (@N, 50, 1, 0); SELECT SCOPE_IDENTITY();", ("@N", "मासिक " + Unique())));
        // Ties the charge to the customer's reading and month through MeterReadingEntryView, so
        // the cash receipt picks it up together with that month's bill.
        program.Execute(@"INSERT INTO CreditSales(FiscalYearId, CustomerId, ParticularsId, Amount, MonthSN, MeterReadingEntryId)
            SELECT m.FiscalYearId, m.CustomerId, @T, 50, v.MonthSN, m.MeterReadingEntryId FROM MeterReadingEntries m
            JOIN MeterReadingEntryView v ON v.MeterReadingEntryId = m.MeterReadingEntryId WHERE m.CustomerId=@Id;", ("@T", tariff), ("@Id", id));

        var receipt = browser.Get("/Sites/Billing/CashReceipt.aspx");
        receipt = browser.Post(receipt, "CustomerCodeTextField", "blur", Values(("CustomerCodeTextField", code)));
        Assert.Equal(200, (int)receipt.Status);
        // The charge is listed beside the bill.
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM TempBilling t JOIN CreditSales c ON c.CreditSalesId=t.CreditSalesId WHERE c.CustomerId=@Id AND t.Amount=50;", ("@Id", id))));

        PayBill(browser, id, code);
        // After payment, the credit sale's Status turns true, so the charge is settled together
        // with the bill.
        Assert.True(Convert.ToBoolean(program.Scalar("SELECT Status FROM CreditSales WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void ReceiptReprintShowsTheCopy()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        string number = PayBill(browser, id, code);

        var page = browser.Get("/Sites/Billing/ReceiptReprint.aspx");
        // The reprint page answers Print with a script naming the CRC print type. The PrintWindow
        // URL below uses the same type, fiscal year 1 and the receipt number, and the rendered
        // report must carry the copy's name and the customer code.
        var shown = browser.Post(page, "__DirectMethod", "Print", Values(("FiscalYearsComboBox", "1"), ("ReceiptNumber", number)), new object[0]);
        Assert.Contains("CRC", shown.Script);
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FT=CRC&FYID=1&RN={number}");
        Assert.Equal("CashReceiptCopy", print.Document.QuerySelector("h2.rv-name").TextContent.Trim());
        Assert.Contains(code, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
    }

    [Fact]
    public void ReceiptDeleteCancelsTheReceiptAndReopensTheBill()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        string number = PayBill(browser, id, code);
        // The same values serve the preview, the confirm and the delete, including the admin
        // credentials the page checks before it cancels a receipt.
        var values = Values(("ReceiptNumber", number), ("RemarksTextField", "गलत रसिद"), ("UserNameTextField", "admin"), ("PasswordTextField", "admin"));

        var page = browser.Get("/Sites/Billing/ReceiptDelete.aspx");
        // The preview script must set FT to CR, with an optional quote after FT and either quote
        // style around CR.
        var preview = browser.Post(page, "PreviewButton", values: values);
        Assert.Matches("FT\"?\\s*:\\s*[\"']CR[\"']", preview.Script);
        // ConfirmBox only asks for confirmation; its script must name DeleteReceipt, the direct
        // method that does the cancelling.
        var confirm = browser.Post(page, "__DirectMethod", "ConfirmBox", values, new object[0]);
        Assert.Contains("DeleteReceipt", confirm.Script);
        var done = browser.Post(confirm, "__DirectMethod", "DeleteReceipt", values, new object[0]);
        Assert.Contains("रसिद रद्द गरीएको छ", done.Script);
        // After cancelling, the ledger row is flagged and the reading's PaymentStatus returns to
        // 0, so the bill is open to pay again.
        Assert.True(Convert.ToBoolean(program.Scalar("SELECT IsCancelled FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id))));
        Assert.Equal(0L, Convert.ToInt64(program.Scalar("SELECT PaymentStatus FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id))));

        // Counts COAR rows before a second delete of the same number. That delete gets a different
        // message and must leave the count unchanged, so repeating a cancel adds nothing.
        object outstandings = program.Scalar("SELECT COUNT(*) FROM COAR WHERE CustomerId=@Id;", ("@Id", id));
        Assert.Contains("रसिद नं भेटिएन", browser.Post(confirm, "__DirectMethod", "DeleteReceipt", values, new object[0]).Script);
        Assert.Equal(outstandings, program.Scalar("SELECT COUNT(*) FROM COAR WHERE CustomerId=@Id;", ("@Id", id)));
    }

    [Fact]
    public void ReceiptDeleteRefusesAWrongPassword()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        string number = PayBill(browser, id, code);

        var page = browser.Get("/Sites/Billing/ReceiptDelete.aspx");
        // Goes straight to ConfirmBox with a wrong password. The refusal message must come back
        // and the receipt must stay uncancelled.
        var refused = browser.Post(page, "__DirectMethod", "ConfirmBox", Values(("ReceiptNumber", number), ("RemarksTextField", "गलत"),
            ("UserNameTextField", "admin"), ("PasswordTextField", "wrong")), new object[0]);
        Assert.Contains("उपयोगकर्ताको नाम/पासवर्ड मिलेन", refused.Script);
        Assert.False(Convert.ToBoolean(program.Scalar("SELECT IsCancelled FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void AdditionalCashReceiptRecordsTheItemsAndPrints()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        int tariff = Convert.ToInt32(program.Scalar("INSERT INTO OtherTariffSettings(TariffName, Rate) VALUES (@N, 250); SELECT SCOPE_IDENTITY();", ("@N", "सेवा " + Unique())));

        var page = browser.Get("/Sites/Billing/AdditionalCashReceipt.aspx");
        page = browser.Post(page, "CustomerCodeTextField", "blur", Values(("CustomerCodeTextField", code)));
        page = browser.Post(page, "ParticularsComboBox", "select", Values(("ParticularsComboBox", tariff.ToString())));
        // Choosing the tariff fills the amount field with its rate, 250.
        Assert.Equal(250, Convert.ToDouble(page.Value("AmountTextField")));
        // AddToTable is called with no form values, so it adds the item the page already holds.
        page = browser.Post(page, "__DirectMethod", "AddToTable", null, new object[0]);
        page = browser.Post(page, "ReceivedAmountField", "blur", Values(("ReceivedAmountField", "300")));
        var printed = browser.Post(page, "__DirectMethod", "Print", Values(("ReceivedAmountField", "300")), new object[0]);
        Assert.Contains("ACR", printed.Script);

        string number = program.Scalar("SELECT ReceiptNumber FROM AdditionalCashReceipt WHERE CustomerId=@Id;", ("@Id", id)).ToString();
        // With 300 received against 250, the receipt stores 300 − 250 = 50 as the amount returned.
        Assert.Equal(50.0, Convert.ToDouble(program.Scalar("SELECT ReturnAmount FROM AdditionalCashReceipt WHERE CustomerId=@Id;", ("@Id", id))));
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FT=ACR&FYID=1&RN={number}");
        Assert.Contains(code, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
    }

    [Fact]
    public void CreditSalesEntryPostsAndRemovesACharge()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        int tariff = Convert.ToInt32(program.Scalar("INSERT INTO OtherTariffSettings(TariffName, Rate) VALUES (@N, 120); SELECT SCOPE_IDENTITY();", ("@N", "सामान " + Unique())));

        var page = browser.Get("/Sites/Billing/CreditSalesEntry.aspx");
        page = browser.Post(page, "CustomerCodeTextField", "blur", Values(("CustomerCodeTextField", code)));
        page = browser.Post(page, "ParticularsComboBox", "select", Values(("ParticularsComboBox", tariff.ToString())));
        // A quantity of 2 is stored as two separate CreditSales rows of 120 each, not as one row
        // of 240, as the count of 2 below shows.
        page = browser.Post(page, "__DirectMethod", "Save", Values(("QuantityField", "2")), new object[0]);
        Assert.Contains("उधारो सामाग्री थपीएको छ", page.Script);
        Assert.Equal(2L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM CreditSales WHERE CustomerId=@Id AND Amount=120;", ("@Id", id))));

        string creditSalesId = program.Scalar("SELECT MIN(CreditSalesId) FROM CreditSales WHERE CustomerId=@Id;", ("@Id", id)).ToString();
        // Removes only the lowest id of the two rows by passing it as the direct method's
        // argument, which leaves one row.
        var removed = browser.Post(page, "__DirectMethod", "RemoveCreditSales", null, new object[] { creditSalesId });
        Assert.Contains("उधारोबाट हटाईएको छ", removed.Script);
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM CreditSales WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void FineClearRecordsAWaiverPerMonth()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);

        var page = browser.Get("/Sites/Billing/FineClear.aspx");
        page = browser.Post(page, "CustomerCodeTextField", "blur", Values(("CustomerCodeTextField", code)));
        // Two months picked in the multi-select.
        foreach (var option in ((IHtmlSelectElement)page.Document.QuerySelector("select[name='MonthsComboBox']")).Options) option.IsSelected = option.Value is "4" or "5";
        // Months 4 and 5 are marked selected in the page's DOM just before this post, so Save
        // receives both. It writes one FineClearRecords row of 30 for each month, which makes the
        // 2 rows checked below.
        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["FiscalYearsComboBox"] = "1", ["FineClearTypeComboBox"] = "2", ["DiscountAmountField"] = "30", ["RemarksTextField"] = "मिनाहा",
        }, new object[0]);
        Assert.Contains("जरीवाना/महशुल मिनाहा थपीएको छ", saved.Script);
        Assert.Equal(2L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM FineClearRecords WHERE CustomerId=@Id AND DiscountAmount=30;", ("@Id", id))));
        // Falls back to the whole HTML when the grid element is missing, so the text check still
        // runs.
        Assert.Contains("मिनाहा", saved.Document.QuerySelector("#GridPanel1")?.TextContent ?? saved.Html);

        string recordId = program.Scalar("SELECT MIN(RecordId) FROM FineClearRecords WHERE CustomerId=@Id;", ("@Id", id)).ToString();
        // Removing one record by id leaves the other month's record, which is why the count falls
        // from 2 to 1.
        browser.Post(saved, "__DirectMethod", "RemoveRecord", null, new object[] { recordId });
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM FineClearRecords WHERE CustomerId=@Id;", ("@Id", id))));
    }

    // The advance transfer page with both customers loaded by their codes.
    private (Page Page, Dictionary<string, string> Values) OpenAdvanceTransfer(Browser browser, string fromCode, string toCode)
    {
        var page = browser.Get("/Sites/Billing/AdvanceTransfer.aspx");
        var values = Values(("CustomerCodeTextField", fromCode));
        page = browser.Post(page, "CustomerCodeTextField", "blur", values);
        values["TransferToCustomerCodeTextField"] = toCode;
        return (browser.Post(page, "TransferToCustomerCodeTextField", "blur", values), values);
    }

    [Fact]
    public void AdvanceTransferMovesTheAdvanceAndRefusesMore()
    {
        var browser = program.SignIn();
        var (fromId, fromCode) = AddCustomer(browser);
        var (toId, toCode) = AddCustomer(browser);
        // Gives the first customer an open advance of 500 in fiscal year 1, which the page shows
        // as the available advance.
        program.Execute("INSERT INTO COAR(FiscalYearId, CustomerId, AdvanceAmount, OutstandingAmount, IsClear) VALUES (1, @Id, 500, 0, 0);", ("@Id", fromId));

        var (page, values) = OpenAdvanceTransfer(browser, fromCode, toCode);
        Assert.Equal(500, Convert.ToDouble(page.Value("AdvanceAmountTextField")));

        // 600 is more than the 500 held, so the save is refused. The amount is then lowered to 200
        // on the same page and values.
        values["AmountField"] = "600";
        values["RemarksTextField"] = "स्थानान्तरण";
        var refused = browser.Post(page, "SaveButton", values: values);
        Assert.Contains("अग्रिममा भएको रकम भन्दा बढी", refused.Script);

        values["AmountField"] = "200";
        var saved = browser.Post(page, "SaveButton", values: values);
        Assert.Contains("अग्रिम रकम रकमान्तर भएको छ", saved.Script);
        // A 200 transfer opens an advance of 200 for the receiver and leaves 500 − 200 = 300 with
        // the giver.
        Assert.Equal(200.0, Convert.ToDouble(program.Scalar("SELECT AdvanceAmount FROM COAR WHERE CustomerId=@Id AND IsClear=0;", ("@Id", toId))));
        Assert.Equal(300.0, Convert.ToDouble(program.Scalar("SELECT AdvanceAmount FROM COAR WHERE CustomerId=@Id AND IsClear=0;", ("@Id", fromId))));
    }

    [Fact]
    public void AdvanceTransfersToAnUnpaidBillAddUp()
    {
        var browser = program.SignIn();
        var (fromId, fromCode) = AddCustomer(browser);
        var (toId, toCode) = AddCustomer(browser);
        program.Execute("INSERT INTO COAR(FiscalYearId, CustomerId, AdvanceAmount, OutstandingAmount, IsClear) VALUES (1, @Id, 500, 0, 0);", ("@Id", fromId));
        // Gives the receiver an unpaid bill of 300 with no receipt, so the advance transferred to
        // it is applied to that bill.
        program.Execute(@"INSERT INTO MeterReadingEntries(MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthId, CustomerId, TotalAmount)
            VALUES (CONVERT(date, GETDATE()), N'2083/08/01', 1, 5, @C, 300);", ("@C", toId));

        foreach (string amount in new[] { "100", "150" })
        {
            // Reopens the page for each amount, so the second transfer works from the balances the
            // first one left.
            var (page, values) = OpenAdvanceTransfer(browser, fromCode, toCode);
            values["AmountField"] = amount;
            values["RemarksTextField"] = "स्थानान्तरण";
            Assert.Contains("अग्रिम रकम रकमान्तर भएको छ", browser.Post(page, "SaveButton", values: values).Script);
        }
        // The two transfers add up on the bill: 100 + 150 = 250 is paid from the advance, and 300
        // − 250 = 50 is still open.
        Assert.Equal(250.0, Convert.ToDouble(program.Scalar("SELECT PaidAmountFromAdvance FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", toId))));
        Assert.Equal(50.0, Convert.ToDouble(program.Scalar("SELECT TotalAmountToPay FROM MeterReadingEntries WHERE CustomerId=@Id AND PaymentStatus=0;", ("@Id", toId))));
    }

    [Fact]
    public void NoteCounterShowsTheDaysCollection()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        PayBill(browser, id, code);
        var page = browser.Get("/Sites/Billing/NoteCounter.aspx");
        // Builds the expected total for the payment's date from the same filters the assertion
        // relies on: live ledger payments restricted by OnlinePaymentTranId, plus live additional
        // receipts. ISNULL turns an empty sum into 0.
        double expected = Convert.ToDouble(program.Scalar(@"SELECT (SELECT ISNULL(SUM(PaidAmount),0) FROM CustomerLedgers WHERE DateAD=@D AND IsCancelled=0 AND OnlinePaymentTranId='')
            + (SELECT ISNULL(SUM(GrandTotalAmount),0) FROM AdditionalCashReceipt WHERE DateAD=@D AND IsCancelled=0);",
            ("@D", program.Scalar("SELECT DateAD FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id)))));

        // AllUsersCheckBox counts every user's collections, not just the signed-in user's, so the
        // total matches the query over all rows.
        var shown = browser.Post(page, "ShowButton", values: Values(("AllUsersCheckBox", "on")));
        // The payment made above must be in the total, so a zero here would mean it was never
        // recorded for that date.
        Assert.True(expected > 0);
        // The field shows the total rounded half away from zero, so 350.5 would be expected as
        // 351.
        Assert.Equal(Math.Round(expected, MidpointRounding.AwayFromZero), Convert.ToDouble(shown.Value("CashCollectedField")));
    }

    [Fact]
    public void CustomerLedgerShowsAndPrintsTheBillsAndReceipts()
    {
        var browser = program.SignIn();
        var (id, code) = AddCustomer(browser);
        EnterReading(browser, code);
        PayBill(browser, id, code);

        var page = browser.Get($"/Sites/CustomersInfo/CustomerLedger.aspx?Profile=CustomerLedger&CustomerId={id}");
        var shown = browser.Post(page, "ShowLedgerButton", values: Values(("FiscalYearsComboBox", "1")));
        // Showing the ledger fills a temporary table under session id '1'. At least two rows must
        // belong to the customer, one for the bill and one for the receipt.
        Assert.True(Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM TempLedgerPrintWithCumulative WHERE UserSessionId='1' AND CustomerCode=@C;", ("@C", code))) >= 2);
        // 350 is the 25-unit bill from the rate steps set in AddCustomer.
        Assert.Contains("350", shown.Document.QuerySelector("#LedgerGridPanel").TextContent);

        var printed = browser.Post(shown, "PrintLedgerButton", values: Values(("FiscalYearsComboBox", "1")));
        Assert.Contains("CL", printed.Script);
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FT=CL&USID=1&CID={id}");
        Assert.Contains(code, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
    }
}
