/*
 * Exercises the billing report pages. Each test seeds receipts, credit sales or other rows
 * straight into the database under unique names, posts the report form with chosen options, and
 * reads the rendered report through the viewer markup. Receipt, Rows, ReportName and Parameters
 * keep seeding and reading uniform. Today takes the BS date from the form's own defaults so that
 * seeded receipts fall inside the default range. Refusals are checked through the script a page
 * answers with. The voucher test follows a report into the voucher form and checks that the saved
 * journal lines balance.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Billing reports: cash collection (and its voucher entry), cancelled receipts, credit sales, fine clearances,
// outstanding dues (due letters, SMS reminders), advance deposits and online payment transactions.
[Collection("Program")]
public class BillingReportsTests(ProgramFixture program)
{
    private const string Reports = "/Sites/Billing/Reports/";


    // Today's BS date as the report pages show it (yyyy/MM/dd).
    private static string Today(Page page) =>
        $"{page.Value("NepaliDateBSYearFrom")}/{page.Value("NepaliDateBSMonthFrom")}/{page.Value("NepaliDateBSDateFrom")}";

    // A cash receipt of today with one line of the particular; returns its receipt number.
    private int Receipt(int customerId, string dateBS, double amount, int particularsId = 1, string gateway = "", bool cancelled = false,
        double fine = 0, double discount = 0)
    {
        // The next number is one above the highest receipt number of fiscal year 1, or 1 when that
        // year has no receipts yet.
        int number = Convert.ToInt32(program.Scalar("SELECT ISNULL(MAX(ReceiptNumber), 0) + 1 FROM CustomerLedgers WHERE FiscalYearId=1;"));
        // For a cancelled receipt, the CASE expressions fill the cancel dates with today's dates;
        // for a live receipt they stay null. A gateway also brings a transaction id made of TX and
        // the number, so receipt 17 through eSewa gets TX17; without a gateway the id is an empty
        // string.
        int ledgerId = Convert.ToInt32(program.Scalar(
            @"INSERT INTO CustomerLedgers(FiscalYearId, ReceiptNumber, CustomerId, DateAD, DateBS, GrandTotalAmount, PaidAmount, OnlinePaymentTranId,
                PaymentGatewayId, IsCancelled, CancelledDateAD, CancelledDateBS, CancelRemarks, CancelledByUserId, EntryByUserId)
              VALUES (1, @Number, @Customer, CONVERT(date, GETDATE()), @DateBS, @Amount, @Amount, @TranId, @Gateway, @Cancelled,
                CASE WHEN @Cancelled = 1 THEN CONVERT(date, GETDATE()) END, CASE WHEN @Cancelled = 1 THEN @DateBS END, N'गलत', 1, 1);
              SELECT SCOPE_IDENTITY();",
            ("@Number", number), ("@Customer", customerId), ("@DateBS", dateBS), ("@Amount", amount),
            ("@TranId", gateway == "" ? "" : "TX" + number), ("@Gateway", gateway), ("@Cancelled", cancelled ? 1 : 0)));
        // Each receipt gets one detail line for month serial 8 of fiscal year 1. TotalAmount
        // equals the receipt amount, and any fine and discount are stored beside it.
        program.Execute("INSERT INTO CustomerLedgerDetails(CustomerLedgerId, ParticularsId, MeterReadingFiscalYearId, MonthSN, TotalAmount, Fine, Discount) VALUES (@L, @P, 1, 8, @A, @F, @D);",
            ("@L", ledgerId), ("@P", particularsId), ("@A", amount), ("@F", fine), ("@D", discount));
        return number;
    }

    /// <summary>
    /// Reads one data set table of the viewer by its data-name. Besides DataSet1, the tests read
    /// the CancelledReceipts and OnlineCollection tables.
    /// </summary>
    private static string Rows(Page report, string name = "DataSet1") =>
        report.Document.QuerySelector($"table.rv-data[data-name='{name}']").TextContent;

    private static string ReportName(Page report) => report.Document.QuerySelector("h2.rv-name").TextContent;

    private static string Parameters(Page report) => report.Document.QuerySelector("ul.rv-parameters").TextContent;

    /// <summary>
    /// Turns name and value pairs into form values. A repeated name throws, since ToDictionary
    /// rejects duplicate keys.
    /// </summary>
    private static Dictionary<string, string> Values(params (string, string)[] pairs) => pairs.ToDictionary(p => p.Item1, p => p.Item2);

    [Fact]
    public void DailyCashCollectionListsTheDaysReceiptsAndCancelledOnes()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        string today = Today(page);
        int paid = program.SeedCustomer("संकलन " + tag);
        int cancelled = program.SeedCustomer("रद्द " + tag);
        // Both receipts are dated with the form's default day, so they fall inside the report's
        // default range.
        Receipt(paid, today, 450);
        Receipt(cancelled, today, 300, cancelled: true);

        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "1"), ("FiscalYearsComboBox", "1")));

        // Report type 1 renders the compact layout, and the cancelled receipt must appear only in
        // its own data set.
        Assert.Equal("CashCollectionReportCompact", ReportName(report));
        Assert.Contains("संकलन " + tag, Rows(report));
        Assert.DoesNotContain("रद्द " + tag, Rows(report));
        Assert.Contains("रद्द " + tag, Rows(report, "CancelledReceipts"));

        // The chart menu opens the chart page, whose page method gives the listed collection per day.
        var chart = browser.Post(report, "ChartBarMenuItem");
        Assert.Contains("/Sites/ChartTest.aspx?CT=bar&USID=1&RT=MCC", chart.Url.ToString());
        string series = browser.Fetch(HttpMethod.Post, "/Sites/ChartTest.aspx/getChartData",
            System.Net.Http.Json.JsonContent.Create(new { reportType = "MCC", userSessionId = "1" })).Content.ReadAsStringAsync().Result;
        // Regex.Unescape undoes the backslash escapes in the JSON answer so that today's date can
        // be matched with its quotes.
        Assert.Contains($"'{today}'", System.Text.RegularExpressions.Regex.Unescape(series));
    }

    [Fact]
    public void MonthlyCashCollectionListsTheMonthsReceipts()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        string today = Today(page);
        Receipt(program.SeedCustomer("मासिक " + tag), today, 200);
        // Type 2 is selected through its own postback, and the report is then requested from the
        // page that selection returned.
        page = browser.Post(page, "ReportTypeComboBox", "select", Values(("ReportTypeComboBox", "2")));

        // The month is taken from the form's current BS month, which is the month the receipt was
        // dated in.
        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "2"), ("FiscalYearsComboBox", "1"),
            ("MonthsFromComboBox", page.Value("NepaliDateBSMonthFrom")), ("DetailedReportOnlyCheckbox", "on")));

        Assert.Equal("MonthlyCashCollectionReport", ReportName(report));
        Assert.Contains("मासिक " + tag, Rows(report));
    }

    [Fact]
    public void OnlineCollectionListsOneGatewaysReceiptsOnly()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        string today = Today(page);
        Receipt(program.SeedCustomer("इसेवा " + tag), today, 120, gateway: "eSewa");
        Receipt(program.SeedCustomer("खल्ती " + tag), today, 130, gateway: "Khalti");
        page = browser.Post(page, "OnlineCollectionReportOnlyCheckbox", "check", Values(("OnlineCollectionReportOnlyCheckbox", "on")));

        // The Khalti receipt was seeded on the same day, so its absence proves that only the
        // chosen eSewa gateway is listed.
        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "1"), ("FiscalYearsComboBox", "1"),
            ("OnlineCollectionReportOnlyCheckbox", "on"), ("OnlineGatewayComboBox", "eSewa")));

        Assert.Equal("OnlineCollectionReportCompact", ReportName(report));
        Assert.Contains("इसेवा " + tag, Rows(report, "OnlineCollection"));
        Assert.DoesNotContain("खल्ती " + tag, Rows(report, "OnlineCollection"));
        Assert.Contains("PaymentGatewayName = eSewa", Parameters(report));
    }

    [Fact]
    public void CommissionReportListsTheChosenCollectorsReceipts()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        Receipt(program.SeedCustomer("कमिसन " + tag), Today(page), 500);

        // Type 8 needs a collector. Without UsersComboBox the page refuses; with user 1, who
        // entered the receipt, the report shows it.
        page = browser.Post(page, "ReportTypeComboBox", "select", Values(("ReportTypeComboBox", "8")));
        Assert.Contains("कृपया कुनै एक नगद संकलनकर्ताको नाम छान्नुहोस्",
            browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "8"), ("FiscalYearsComboBox", "1"))).Script);
        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "8"), ("FiscalYearsComboBox", "1"), ("UsersComboBox", "1")));

        Assert.Equal("CashCollectionComissionReport", ReportName(report));
        Assert.Contains("कमिसन " + tag, Rows(report));
    }

    [Fact]
    public void AdvanceAdjustedReportListsBillsPaidFromAdvance()
    {
        string tag = Unique();
        int fromAdvance = program.SeedCustomer("अग्रिमबाट " + tag);
        int unpaid = program.SeedCustomer("नतिरेको " + tag);
        // Both customers get a reading with a total of 150 in month 5, but only one has 150 paid
        // from advance. Only that customer may appear, so rows with nothing paid from advance are
        // left out.
        foreach (var (id, advance) in new[] { (fromAdvance, 150), (unpaid, 0) })
            program.Execute(@"INSERT INTO MeterReadingEntries(MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthId, CustomerId, TotalAmount, PaidAmountFromAdvance)
                VALUES (CONVERT(date, GETDATE()), N'2083/08/01', 1, 5, @C, 150, @A);", ("@C", id), ("@A", advance));
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        page = browser.Post(page, "ShowAmountAdjustedFromAdvanceCheckBox", "check", Values(("ShowAmountAdjustedFromAdvanceCheckBox", "on")));

        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "1"), ("FiscalYearsComboBox", "1"),
            ("ShowAmountAdjustedFromAdvanceCheckBox", "on")));

        Assert.Equal("AdvanceAdjustedReport", ReportName(report));
        Assert.Contains("अग्रिमबाट " + tag, Rows(report));
        Assert.DoesNotContain("नतिरेको " + tag, Rows(report));
    }

    [Fact]
    public void ReceiptNumberRangeMustRunUpwards()
    {
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        // Type 4 takes a receipt number range. A range from 9 to 3 runs backwards and must be
        // refused.
        page = browser.Post(page, "ReportTypeComboBox", "select", Values(("ReportTypeComboBox", "4")));

        var refused = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "4"), ("FiscalYearsComboBox", "1"),
            ("ReceiptNumberFrom", "9"), ("ReceiptNumberTo", "3")));

        Assert.Contains("कृपया रसिद नं. सम्मको अंक देखिको अंक भन्दा बढी हाल्नुहोस्", refused.Script);
    }

    // A head added through the head form under the root of its master head; mapped to a tariff
    // particular from the list, it takes the particular's name.
    private int AddHead(Browser browser, int master, string name, string tariff = "")
    {
        // Master and parent are both set to the master id, which puts the head at the root of its
        // master head. A tariff selects mapping 1 and leaves the name to be filled from the
        // particular.
        var values = new Dictionary<string, string>
        {
            ["MasterAccountHeadComboBox"] = master.ToString(), ["ParentAccountHeadComboBox"] = master.ToString(), ["AccountHeadNameTextField"] = name,
            ["AccountTypeComboBox"] = "1", ["MonthlyPratibedanComboBox"] = "0", ["AccountMappingComboBox"] = tariff == "" ? "" : "1", ["TariffNameComboBox"] = tariff,
        };
        // Selecting the master head posts back with all values, and later posts build on the page
        // it returns.
        var form = browser.Post(browser.Get("/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx?formType=AddForm"), "MasterAccountHeadComboBox", "select", values);
        if (tariff != "")
        {
            // Choosing the particular posts back and fills the name field. That name is copied
            // into the values so that the add post keeps it and the id lookup below can find it.
            form = browser.Post(form, "TariffNameComboBox", "select", values);
            values["AccountHeadNameTextField"] = form.Value("AccountHeadNameTextField");
        }
        Assert.Contains("नयाँ लेखा शिर्षक बनाईएको छ", browser.Post(form, "AddNewButton", values: values).Script);
        // MAX picks the newest head with that name, because heads named after a particular repeat
        // across runs.
        return Convert.ToInt32(program.Scalar("SELECT MAX(AccountHeadId) FROM AccountHeads WHERE AccountHeadName=@N;", ("@N", values["AccountHeadNameTextField"])));
    }

    [Fact]
    public void VoucherEntryTurnsTheCollectionIntoABalancedReceiptVoucherWithFineAndDiscount()
    {
        string tag = Unique();
        var browser = program.SignIn();
        // Looks up a tariff particular's id in OtherTariffSettings by its name.
        string Particular(string name) => program.Scalar("SELECT OtherTariffSettingId FROM OtherTariffSettings WHERE TariffName=@N;", ("@N", name)).ToString();
        // Heads are made for the bill, discount, fine and advance particulars under masters 3, 4,
        // 3 and 2, plus a uniquely named cash head under master 1. The voucher lines are then
        // checked per head id.
        int bill = AddHead(browser, 3, "", Particular("मासिक पानी महशुल")), discount = AddHead(browser, 4, "", Particular("छुट")),
            fine = AddHead(browser, 3, "", Particular("हर्जाना")), advance = AddHead(browser, 2, "", Particular("अग्रिम जम्मा")), cash = AddHead(browser, 1, "नगद " + tag);
        var page = browser.Get(Reports + "CashCollectionReport.aspx");
        // The first receipt is 330 with a 20 discount and the second is 440 with a 40 fine. Their
        // numbers bound the report's receipt range.
        int first = Receipt(program.SeedCustomer("छिटो " + tag), Today(page), 330, discount: 20);
        int last = Receipt(program.SeedCustomer("ढिलो " + tag), Today(page), 440, fine: 40);
        page = browser.Post(page, "ReportTypeComboBox", "select", Values(("ReportTypeComboBox", "4")));
        var report = browser.Post(page, "ShowReportButton", values: Values(("ReportTypeComboBox", "4"), ("FiscalYearsComboBox", "1"),
            ("ReceiptNumberFrom", first.ToString()), ("ReceiptNumberTo", last.ToString())));

        // The voucher button answers with a script carrying VType ReceiptAuto, and the test then
        // opens that voucher form itself.
        Assert.Contains("VType: 'ReceiptAuto'", browser.Post(report, "VoucherEntryButton").Script);
        var voucher = browser.Get("/Sites/Accounts/Vouchers/VoucherAddModify.aspx?formType=AddForm&VType=ReceiptAuto");
        // The line helper shared with VouchersTests adds the cash head with 770, the sum of 330
        // and 440.
        voucher = VouchersTests.Line(browser, voucher, 1, 1, cash, "770");
        var saved = browser.Post(voucher, "AddNewButton", values: Values(("FiscalYearComboBox", "1"), ("NarrationTextArea", "संकलन " + tag)));

        Assert.Contains("VoucherPrintPreview.aspx?JVId=", saved.Url.ToString());
        int id = Convert.ToInt32(program.Scalar("SELECT JournalVoucherId FROM JournalVouchers WHERE Narration=@N;", ("@N", "संकलन " + tag)));
        decimal Line(int head, string column) => Convert.ToDecimal(program.Scalar(
            $"SELECT ISNULL(SUM({column}), 0) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id AND AccountHeadId=@H;", ("@Id", id), ("@H", head)));
        // The bill credit is the detail totals less the fine plus the discount: 770 − 40 + 20 =
        // 750. The fine is credited 40, the discount is debited 20 and cash is debited 770. Debits
        // of 790 therefore match credits of 790, with nothing going to advance.
        Assert.Equal(750m, Line(bill, "CreditAmount"));
        Assert.Equal(40m, Line(fine, "CreditAmount"));
        Assert.Equal(20m, Line(discount, "DebitAmount"));
        Assert.Equal(0m, Line(advance, "CreditAmount"));
        Assert.Equal(770m, Line(cash, "DebitAmount"));
        // No line of this voucher may carry a supplier.
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id AND SupplierId IS NOT NULL;", ("@Id", id)));
    }

    [Fact]
    public void CancelledReceiptsReportListsReceiptsCancelledInTheRange()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CancelledReceiptsReport.aspx");
        Receipt(program.SeedCustomer("रद्द रसिद " + tag), Today(page), 310, cancelled: true);
        Receipt(program.SeedCustomer("सहि रसिद " + tag), Today(page), 320);

        // Only the fiscal year is chosen, so the range keeps its default of today, which the
        // DateFrom parameter confirms.
        var report = browser.Post(page, "ShowReportButton", values: Values(("FiscalYearsComboBox", "1")));

        Assert.Equal("CancelledReceiptsReport", ReportName(report));
        Assert.Contains("रद्द रसिद " + tag, Rows(report));
        Assert.DoesNotContain("सहि रसिद " + tag, Rows(report));
        Assert.Contains("DateFrom = " + Today(page), Parameters(report));
    }

    [Fact]
    public void CreditSalesReportListsUnpaidChargesOfTheMonths()
    {
        string tag = Unique();
        int unpaid = program.SeedCustomer("उधारो " + tag);
        int paid = program.SeedCustomer("तिरेको " + tag);
        // Status 0 is the unpaid charge that must show, and status 1 is the settled one that must
        // not. Both sit in month serial 4, inside the 4 to 5 range requested.
        foreach (var (id, status) in new[] { (unpaid, 0), (paid, 1) })
            program.Execute("INSERT INTO CreditSales(CreditSalesDateBS, FiscalYearId, CustomerId, ParticularsId, Amount, MonthId, MonthSN, Status) VALUES (N'2083/04/10', 1, @C, 4, 90, 1, 4, @S);",
                ("@C", id), ("@S", status));
        var browser = program.SignIn();
        var page = browser.Get(Reports + "CreditSalesReport.aspx");
        page = browser.Post(page, "MonthsFromComboBox", "select", Values(("MonthsFromComboBox", "4")));

        var report = browser.Post(page, "ShowReportButton", values: Values(("FiscalYearsComboBox", "1"), ("MonthsFromComboBox", "4"),
            ("MonthsToComboBox", "5"), ("AllItemsCheckBox", "on")));

        Assert.Equal("CreditSalesReport", ReportName(report));
        Assert.Contains("उधारो " + tag, Rows(report));
        Assert.DoesNotContain("तिरेको " + tag, Rows(report));
    }

    [Fact]
    public void FineClearReportListsTheMonthsClearances()
    {
        string tag = Unique();
        program.Execute("INSERT INTO FineClearRecords(DateBS, FiscalYearId, MonthSN, CustomerId, FineClearType, DiscountAmount) VALUES (N'2083/06/01', 1, 6, @C, N'2', 50);",
            ("@C", program.SeedCustomer("छुट " + tag)));
        var browser = program.SignIn();
        var page = browser.Get(Reports + "FineClearReport.aspx");

        // Without a month chosen, the page must refuse with a message that contains the word shown
        // here.
        Assert.Contains("महिना", browser.Post(page, "ShowReportButton", values: Values(("FiscalYearsComboBox", "1"))).Script);
        var report = browser.Post(page, "ShowReportButton", values: Values(("FiscalYearsComboBox", "1"), ("MonthsComboBox", "6")));

        Assert.Equal("FineClearReport", ReportName(report));
        Assert.Contains("छुट " + tag, Rows(report));
    }

    // Shows the outstanding report of customers owing between the amounts; returns the report page.
    private Page Outstanding(Browser browser, string from, string to) =>
        browser.Post(browser.Get(Reports + "OutstandingReport.aspx"), "ShowReportButton", values: Values(("ReportTypeComboBox", "1"),
            ("OutstandingCalculationTypeComboBox", "1"), ("AllOutstandingTypeCheckBox", "on"), ("LapsedDaysField", "0"),
            ("AmountFrom", from), ("AmountTo", to)));

    [Fact]
    public void OutstandingReportAndDueLetterListCustomersOwingInTheRange()
    {
        string tag = Unique();
        int owing = program.SeedCustomer("बक्यौता " + tag);
        // A single credit sale of 777.5 puts the customer inside the 777 to 778 range.
        program.Execute("INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, FiscalYearId, CustomerId, ParticularsId, Amount) VALUES (GETDATE(), N'2083/05/01', 1, @C, 4, 777.5);", ("@C", owing));
        var browser = program.SignIn();

        var report = Outstanding(browser, "777", "778");

        Assert.Equal("DueReport", ReportName(report));
        Assert.Contains("बक्यौता " + tag, Rows(report));
        var letter = browser.Post(report, "ShowDueLetterButton");
        Assert.Contains("PrintWindow.aspx", letter.Script);
        Assert.Contains("OSL", letter.Script);
        // The print window is opened with the same lapsed days and amount range the report used,
        // and its rows must list the same customer.
        var printed = browser.Get("/Sites/Reports/PrintWindow.aspx?FT=OSL&USID=1&LD=0&AF=777&AT=778");
        Assert.Contains("बक्यौता " + tag, Rows(printed));
    }

    [Fact]
    public void OutstandingAmountsMustBeGivenInOrder()
    {
        var browser = program.SignIn();

        // A lower bound of 0 is refused, and so is a range whose upper amount is below the lower
        // one.
        Assert.Contains("कृपया बक्यौता रकम 0 भन्दा बढी हाल्नुहोस्", Outstanding(browser, "0", "100").Script);
        Assert.Contains("कृपया बक्यौता सम्मको रकम", Outstanding(browser, "500", "100").Script);
    }

    [Fact]
    public void OutstandingSmsRemindsCustomersWithAMobileNumber()
    {
        string tag = Unique();
        // A random number starting with 98 keeps this customer's SMS history apart from other
        // runs.
        string mobile = "98" + Random.Shared.Next(10000000, 99999999);
        int owing = program.SeedCustomer("एसएमएस " + tag, "MobileNumber=@M", ("@M", mobile));
        // The charge is dated five days back, and the sale amount of 888.25 puts the customer
        // inside the 888 to 889 range.
        program.Execute("INSERT INTO CreditSales(CreditSalesDateAD, CreditSalesDateBS, FiscalYearId, CustomerId, ParticularsId, Amount) VALUES (DATEADD(day, -5, GETDATE()), N'2083/05/01', 1, @C, 4, 888.25);", ("@C", owing));
        var browser = program.SignIn();
        // SMS settings are saved first with the fixture's SmsApiUrl, so the reminder is sent to
        // that address.
        browser.Post(browser.Get("/Sites/SMS/SMSSettings.aspx"), "SaveButton", values: Values(
            ("SenderIdTextField", "SampleWater"), ("TokenTextField", "secret-token"), ("ApiUrlTextField", program.SmsApiUrl)));
        var report = Outstanding(browser, "888", "889");

        var sent = browser.Post(report, "SendSMSButton", values: Values(("DaysField", "7"), ("SendMessageToDaysCrossedField", "1")));

        // Exactly one message must be reported sent, and one history row must be stored for this
        // mobile number.
        Assert.Contains("जम्मा पठाएको SMS: 1", sent.Script);
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM SMSHistory WHERE PhoneNumber=@M;", ("@M", mobile))));
    }

    [Fact]
    public void AdvanceDepositReportListsAdvancesInTheRange()
    {
        string tag = Unique();
        program.Execute("INSERT INTO COAR(CustomerId, FiscalYearId, AdvanceAmount) VALUES (@C, 1, 654);", ("@C", program.SeedCustomer("अग्रिम " + tag)));
        var browser = program.SignIn();
        var page = browser.Get(Reports + "AdvanceDepositReport.aspx");

        // A lower bound of 0 is refused before any fiscal year is chosen.
        Assert.Contains("कृपया अग्रिम रकम 0 भन्दा बढी हाल्नुहोस्", browser.Post(page, "ShowReportButton", values: Values(("AmountFrom", "0"), ("AmountTo", "10"))).Script);
        var report = browser.Post(page, "ShowReportButton", values: Values(("FiscalYearsComboBox", "1"), ("AmountFrom", "650"), ("AmountTo", "660")));

        Assert.Equal("AdvanceDepositReport", ReportName(report));
        Assert.Contains("अग्रिम " + tag, Rows(report));
    }

    [Fact]
    public void OnlinePaymentTransactionsShowAndExportOneGateway()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var page = browser.Get(Reports + "OnlinePaymentTransactions.aspx");
        Receipt(program.SeedCustomer("अनलाईन " + tag), Today(page), 640, gateway: "Khalti");
        Receipt(program.SeedCustomer("अर्को " + tag), Today(page), 650, gateway: "eSewa");
        // The same values drive the HTML view and both exports. The Excel answer must start with
        // the PK zip signature of an xlsx file, and the PDF answer with the %PDF header.
        var values = Values(("DateTypeComboBox", "BS"), ("PaymentGatewayNameComboBox", "Khalti"));

        var shown = browser.Post(page, "ShowReportButton", values: values);
        Assert.Contains("अनलाईन " + tag, shown.Text);
        Assert.DoesNotContain("अर्को " + tag, shown.Text);
        Assert.StartsWith("PK", browser.Post(page, "ExcelExportButton", values: values).Html);
        Assert.StartsWith("%PDF", browser.Post(page, "PDFExportButton", values: values).Html);
    }
}
