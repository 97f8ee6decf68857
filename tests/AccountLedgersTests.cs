/*
 * Drives the ledger and report pages end to end. Each test inserts account heads, opening balances
 * and journal vouchers straight into the database through the shared program fixture, then signs
 * in and posts the page's form. It checks what comes back: an alert script, the grid's store JSON
 * and total fields, or the rows of the report viewer's rendered tables. Every seeded name ends in
 * this instance's tag, so assertions find the test's own rows in the shared database. Head, Ob,
 * Voucher and Line build the data, and Line turns a DrCrId into a debit or a credit amount.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace IxtaBex.Tests;

// Account ledgers and small accounts reports: the ledger and supplier ledger grids with their print
// preview and export, and the loan, individual fund, depreciation and Char Khata reports, each staged
// in its Temp* table for the signed-in user and shown through the report viewer.
[Collection("Program")]
public class AccountLedgersTests(ProgramFixture program)
{
    /// <summary>
    /// Six hex digits of a new Guid. xUnit builds a new instance for each test, so each test gets
    /// its own suffix for the names it seeds.
    /// </summary>
    private readonly string tag = Guid.NewGuid().ToString("N")[..6];
    /// <summary>
    /// Random start in 100000–899999. Voucher increments it before each insert, so this instance's
    /// vouchers take consecutive numbers from the start plus one, and separate instances are
    /// unlikely to share numbers.
    /// </summary>
    private int voucherNumber = Random.Shared.Next(100000, 900000);

    [Fact]
    public void AccountLedgerRunsTheBalanceFromTheOpeningBalanceAndPrintsIt()
    {
        // The ledger rows carry the Name column, not AccountHeadName: the next line sets it, and
        // every ledger row must show it.
        int cash = Head(1, null, "नगद ");
        program.Execute("UPDATE AccountHeads SET Name=@Name WHERE AccountHeadId=@Id;", ("@Name", "खजान्ची " + tag), ("@Id", cash));
        // Opening of 1000 on the debit side (DrCrId 1) of fiscal year 1, followed by a 500 debit
        // and a 200 credit; the second voucher has a later AD date than the default.
        Ob(cash, 1000, 1);
        Line(Voucher("बिक्री " + tag), cash, 1, 500);
        Line(Voucher("खर्च " + tag, "2026-10-01"), cash, 2, 200);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/LedgerAccounts.aspx");
        var values = new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" };
        // With no head chosen, the page answers only with an alert script asking for one; the same
        // form is posted again once the head is set.
        Assert.Contains("कृपया लेखा हिसाब खाता छान्नुहोस्", browser.Post(form, "ShowReportButton", values: values).Script);
        values["AccountHeadComboBox"] = cash.ToString();
        var ledger = browser.Post(form, "ShowReportButton", values: values);

        // Store1 holds the grid's rows as JSON under "r". The first row is the opening line, named
        // अल्या.
        var rows = Rows(ledger.Value("Store1"));
        Assert.Equal(new[] { "अल्या", "बिक्री " + tag, "खर्च " + tag }, rows.Select(r => (string)r["Particulars"]));
        // Running balance of a debit-side head: 1000 opening, +500 debit gives 1500, −200 credit
        // gives 1300.
        Assert.Equal(new[] { 1000m, 1500m, 1300m }, rows.Select(r => (decimal)r["CumulativeBalanceAmount"]));
        // The opening row is dated at the start of fiscal year 1, not at a voucher's date.
        Assert.Equal("2083/04/01", (string)rows[0]["ValueDate"]);
        Assert.All(rows, r => Assert.Equal("खजान्ची " + tag, (string)r["Name"]));
        // The debit total of 1,500 counts the 1000 opening together with the 500 debit. The total
        // fields carry group separators and a trailing /-, while the printed table shows plain
        // 1300.00.
        Assert.Equal("1,500/-", ledger.Value("DebitTotalField"));
        Assert.Equal("200/-", ledger.Value("CreditTotalField"));
        Assert.Equal("1,300/-", ledger.Value("BalanceTotalField"));

        // The export reads the rows back from FormatTypeHiddenField, so the test posts the store
        // JSON it just parsed; the answer is a PDF body starting with the %PDF header.
        var pdf = browser.Post(ledger, "PdfExport", values: new Dictionary<string, string> { ["FormatTypeHiddenField"] = rows.ToJsonString() });
        Assert.StartsWith("%PDF", pdf.Html);

        // Print preview moves to the preview page with RT=GL. The viewer renders the report name
        // in h2.rv-name and each data set as a table.rv-data named after it.
        var print = browser.Post(ledger, "PrintPreviewButton");
        Assert.EndsWith("LedgerAccountsPreview.aspx?RT=GL", print.Url.ToString());
        Assert.Equal("LedgerAccounts", print.Document.QuerySelector("h2.rv-name").TextContent);
        string printed = print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("खर्च " + tag, printed);
        Assert.Contains("1300.00", printed);
        // Return back leads to the ledger form again.
        Assert.EndsWith("/Sites/Accounts/LedgerAccounts.aspx", browser.Post(print, "ReturnBackButton").Url.ToString());
    }

    [Fact]
    public void LiabilityLedgerWithoutOpeningBalanceCountsCreditsUp()
    {
        // A master-2 head with a 9000 credit opening. Hiding the opening balance starts the
        // running total at zero, and credits raise it.
        int loan = Head(2, null, "सापटी ");
        Ob(loan, 9000, 2);
        Line(Voucher("सापटी लिएको " + tag), loan, 2, 3000);
        Line(Voucher("सापटी तिरेको " + tag), loan, 1, 500);

        var browser = program.SignIn();
        var ledger = browser.Post(browser.Get("/Sites/Accounts/LedgerAccounts.aspx"), "ShowReportButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["AccountHeadComboBox"] = loan.ToString(), ["HideOpeningBalanceCheckBox"] = "on",
        });

        // The 3000 credit gives 3000, then the 500 debit brings it to 2500; the 9000 opening is
        // left out.
        Assert.Equal(new[] { 3000m, 2500m }, Rows(ledger.Value("Store1")).Select(r => (decimal)r["CumulativeBalanceAmount"]));
        Assert.Equal("2,500/-", ledger.Value("BalanceTotalField"));
    }

    [Fact]
    public void SupplierLedgerSplitsVatAndTdsAndPrintsOneOrAllSuppliers()
    {
        // A supplier with VAT dealings and half its VAT deposited, created directly.
        // SCOPE_IDENTITY gives the id as a decimal, hence Convert.ToInt32.
        int supplier = Convert.ToInt32(program.Scalar(
            "INSERT INTO SuppliersInfo(SupplierName, PanVATNumber, IsVATTransactions, IsDepositHalfVATAmount) SELECT @Name, N'301234567', 1, 1; SELECT SCOPE_IDENTITY();",
            ("@Name", "हिमाल ट्रेडर्स " + tag)));
        int stock = Head(1, null, "सामान ");
        int voucher = Voucher("पाइप खरिद " + tag);
        // One 11300 debit against the supplier with TDS on; the ledger splits it into bill and tax
        // columns.
        program.Execute("INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount, SupplierId, IsTDSCalculated) SELECT @V, @H, 1, 11300, 0, @S, 1;",
            ("@V", voucher), ("@H", stock), ("@S", supplier));

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/SupplierLedgerAccounts.aspx");
        var values = new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" };
        Assert.Contains("कृपया आपूर्तिकर्ताको नाम छान्नुहोस्", browser.Post(form, "ShowReportButton", values: values).Script);
        values["SuppliersComboBox"] = supplier.ToString();
        var ledger = browser.Post(form, "ShowReportButton", values: values);

        var row = Assert.Single(Rows(ledger.Value("Store1")));
        Assert.Equal("पाइप खरिद " + tag, (string)row["Particulars"]);
        // 11300 = 10000 bill + 1300 VAT (13%). Half the VAT, 650, is deposited, the net is 10650 =
        // 10000 + 650, and the TDS of 150 is 1.5% of the bill.
        Assert.Equal(new[] { 10000m, 1300m, 650m, 10650m, 150m },
            new[] { "BillAmount", "VatAmount", "DepositedVatAmount", "NetAmount", "TDSAmount" }.Select(c => (decimal)row[c]));
        var print = browser.Post(ledger, "PrintPreviewButton");
        // A single supplier prints under RT=SLA; all suppliers print under RT=FSLA.
        Assert.EndsWith("RT=SLA", print.Url.Query);
        Assert.Equal("SupplierLedgerAccounts", print.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("हिमाल ट्रेडर्स " + tag, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
        Assert.EndsWith("/Sites/Accounts/SupplierLedgerAccounts.aspx", browser.Post(print, "ReturnBackButton").Url.ToString());

        // Posting the checkbox's check event disables the supplier combo, so the next show needs
        // no supplier and lists every supplier's rows.
        var all = browser.Post(form, "ShowAllSuppliersCheckBox", "check", new Dictionary<string, string> { ["ShowAllSuppliersCheckBox"] = "on" });
        Assert.NotNull(all.Document.QuerySelector("[name='SuppliersComboBox'][disabled]"));
        all = browser.Post(all, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });
        Assert.Contains(Rows(all.Value("Store1")), r => (string)r["SupplierName"] == "हिमाल ट्रेडर्स " + tag);
        Assert.EndsWith("RT=FSLA", browser.Post(all, "PrintPreviewButton").Url.Query);
    }

    [Fact]
    public void LoanReportSumsTheLoanHeadOfTheYear()
    {
        // Loan head (type 5) with a 100000 credit opening; the voucher adds a 20000 credit and a
        // 30000 debit to it.
        int loan = Head(2, null, "नगर विकास कोष ऋण ", accountType: 5);
        Ob(loan, 100000, 2);
        int voucher = Voucher("ऋण " + tag);
        Line(voucher, loan, 2, 20000);
        Line(voucher, loan, 1, 30000);
        // The report takes the first active loan (5) and interest (6) heads: others are set aside meanwhile.
        var setAside = new List<object>();
        // Each pass deactivates one other active type-5 or type-6 head, until the query finds none
        // and Scalar returns null. Each id is kept for the restore in finally.
        for (object other; (other = program.Scalar("SELECT TOP 1 AccountHeadId FROM AccountHeads WHERE AccountType IN (5, 6) AND IsActive=1 AND AccountHeadId<>@Id;", ("@Id", loan))) != null;)
        {
            program.Execute("UPDATE AccountHeads SET IsActive=0 WHERE AccountHeadId=@Id;", ("@Id", other));
            setAside.Add(other);
        }
        try
        {
            // Created after the loop and inside try, so the loop never sets it aside and finally
            // deactivates it through the tag.
            int interest = Head(4, null, "ब्याज ", accountType: 6);
            Line(voucher, interest, 1, 4000);

            var browser = program.SignIn();
            var report = browser.Post(browser.Get("/Sites/Accounts/LoanReport.aspx"), "Button1", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });

            // With no dates posted, the range ends on the last day of fiscal year 1.
            Assert.Contains("DateTo = 2084/03/31", report.Document.QuerySelector("ul.rv-parameters").TextContent);
            var cells = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1).Single().QuerySelectorAll("td").Select(c => c.TextContent).ToList();
            // From the fourth cell on: opening 100000, interest 4000, 20000 credit, 30000 debit,
            // interest 4000 again, and a closing of 90000 = 100000 + 20000 − 30000.
            Assert.Equal(new[] { "100000.00", "4000.00", "20000.00", "30000.00", "4000.00", "90000.00" }, cells.Skip(3));

            // From Asoj on, the Bhadra voucher lies outside the range.
            report = browser.Post(browser.Get("/Sites/Accounts/LoanReport.aspx"), "Button1", values: new Dictionary<string, string>
                { ["FiscalYearComboBox"] = "1", ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "6", ["NepaliDateBSDateFrom"] = "1" });
            // The voucher's BS date of 2083/05/16 precedes 2083/06/01, so every movement is 0.00
            // and the closing equals the 100000 opening.
            cells = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1).Single().QuerySelectorAll("td").Select(c => c.TextContent).ToList();
            Assert.Equal(new[] { "100000.00", "0.00", "0.00", "0.00", "0.00", "100000.00" }, cells.Skip(3));
        }
        finally
        {
            // Deactivates this test's loan and interest heads by their tag suffix before the
            // set-aside heads are made active again.
            program.Execute("UPDATE AccountHeads SET IsActive=0 WHERE AccountType IN (5, 6) AND AccountHeadName LIKE @Tag;", ("@Tag", "%" + tag));
            foreach (var id in setAside) program.Execute("UPDATE AccountHeads SET IsActive=1 WHERE AccountHeadId=@Id;", ("@Id", id));
        }
    }

    [Fact]
    public void IndividualFundStatementSharesTheYearsResultByBalance()
    {
        // A fund head with two child heads. An income head under master 3 takes a 5000 credit in
        // the same voucher.
        int fund = Head(2, null, "सञ्चय कोष ");
        int ram = Head(2, fund, "राम "), sita = Head(2, fund, "सीता ");
        Ob(ram, 10000, 2);
        int voucher = Voucher("कोष जम्मा " + tag);
        Line(voucher, ram, 2, 2000);
        Line(voucher, sita, 2, 6000);
        Line(voucher, Head(3, null, "आम्दानी "), 2, 5000);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/IndividualFundStatement.aspx");
        var values = new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" };
        // Without a fund head, the page answers with an alert asking for one.
        Assert.Contains("कृपया कोषको शिर्षक छान्नुहोस्", browser.Post(form, "Button1", values: values).Script);
        values["AccountHeadComboBox"] = fund.ToString();
        var report = browser.Post(form, "Button1", values: values);

        // The fund's name reaches the report as its ReportName parameter.
        Assert.Contains("ReportName = सञ्चय कोष " + tag, report.Document.QuerySelector("ul.rv-parameters").TextContent);
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1)
            .Select(r => r.QuerySelectorAll("td").Select(c => c.TextContent).ToList()).ToList();
        // Each child is one row, with its name in the fourth cell. The next three cells hold
        // opening, this year's credits and closing: राम 10000 + 2000 = 12000, सीता 0 + 6000 =
        // 6000.
        Assert.Equal(new[] { "राम " + tag, "सीता " + tag }, rows.Select(r => r[3]));
        Assert.Equal(new[] { "10000.00", "2000.00", "12000.00" }, rows[0].Skip(4).Take(3));
        Assert.Equal(new[] { "0.00", "6000.00", "6000.00" }, rows[1].Skip(4).Take(3));
        // The eighth cells stand in the ratio of the closings, 12000 : 6000 = 2, so each share
        // follows the member's balance.
        Assert.Equal(2m, Math.Round(decimal.Parse(rows[0][7]) / decimal.Parse(rows[1][7]), 2));
    }

    [Fact]
    public void DepreciationReportListsDepreciableHeadsWithTheirAdditions()
    {
        // Every Head gets rate 15, but only this one allows depreciation; the furniture head with
        // its 7000 opening must not appear.
        int vehicle = Head(1, null, "सवारी साधन ", allowDepreciation: true);
        Ob(vehicle, 50000, 1);
        int voucher = Voucher("गाडी मर्मत " + tag);
        Line(voucher, vehicle, 1, 12000);
        Line(voucher, vehicle, 2, 2000);
        int furniture = Head(1, null, "फर्निचर ");
        Ob(furniture, 7000, 1);

        var browser = program.SignIn();
        var report = browser.Post(browser.Get("/Sites/Accounts/DepreciationReport.aspx"), "Button1", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "04", ["NepaliDateBSDateFrom"] = "01",
            ["NepaliDateBSYearTo"] = "2084", ["NepaliDateBSMonthTo"] = "03", ["NepaliDateBSDateTo"] = "31",
        });

        Assert.Contains("DateFrom = 2083/04/01", report.Document.QuerySelector("ul.rv-parameters").TextContent);
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1)
            .Select(r => r.QuerySelectorAll("td").Select(c => c.TextContent).ToList()).ToList();
        var row = Assert.Single(rows, r => r[3] == "सवारी साधन " + tag);
        // Opening 50000, additions of 10000 (12000 debit − 2000 credit), total 60000, and the 15%
        // rate set by Head.
        Assert.Equal(new[] { "50000.00", "10000.00", "60000.00", "15.00" }, row.Skip(4));
        Assert.DoesNotContain(rows, r => r[3] == "फर्निचर " + tag);
    }

    [Fact]
    public void CharKhataSignsTheMasterHeadsLines()
    {
        // A liability head (master 2) with an 800 credit voucher and a 300 debit voucher.
        int deposit = Head(2, null, "धरौटी ");
        int voucher = Voucher("धरौटी " + tag);
        Line(voucher, deposit, 2, 800);
        Line(Voucher("धरौटी फिर्ता " + tag), deposit, 1, 300);

        var browser = program.SignIn();
        var report = browser.Post(browser.Get("/Sites/Accounts/CharKhataBibaran.aspx"), "Button1", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["MasterAccountHeadComboBox"] = "2",
        });

        // The chosen master head travels in the report URL as MAHId.
        Assert.Contains("MAHId=2", report.Url.Query);
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1)
            .Select(r => r.QuerySelectorAll("td").Select(c => c.TextContent).ToList()).Where(r => r[8] == "धरौटी " + tag).ToList();
        // For this head, credits count positive and debits negative: 800.00 and −300.00. Sorting
        // keeps the check independent of row order, and cell 3 names the master head.
        Assert.Equal(new[] { "-300.00", "800.00" }, rows.Select(r => r[9]).Order());
        Assert.All(rows, r => Assert.Equal("दायित्व", r[3]));
    }

    /// <summary>
    /// Inserts a head with rate 15 and ReportSN 1, whatever the arguments. A null parent goes in as
    /// DBNull, and the decimal from SCOPE_IDENTITY becomes the new id.
    /// </summary>
    private int Head(int master, int? parent, string name, int accountType = 1, bool allowDepreciation = false) => Convert.ToInt32(program.Scalar(
        "INSERT INTO AccountHeads(MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, AccountType, AllowDepreciation, DepreciationRate, ReportSN) SELECT @Master, @Parent, @Name, @Type, @Dep, 15, 1; SELECT SCOPE_IDENTITY();",
        ("@Master", master), ("@Parent", (object)parent ?? DBNull.Value), ("@Name", name + tag), ("@Type", accountType), ("@Dep", allowDepreciation)));

    /// <summary>
    /// Opening rows always go to fiscal year 1; drCr 1 is debit and 2 is credit.
    /// </summary>
    private void Ob(int head, decimal amount, int drCr) => program.Execute(
        "INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId) SELECT 1, @Id, @Amount, @DrCr;", ("@Id", head), ("@Amount", amount), ("@DrCr", drCr));

    /// <summary>
    /// dateAD sets only the AD date. Every voucher is a Journal of fiscal year 1 dated 2083/05/16
    /// BS, numbered by the pre-incremented counter.
    /// </summary>
    private int Voucher(string narration, string dateAD = "2026-09-01") => Convert.ToInt32(program.Scalar(
        "INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, VoucherType, ValueDateAD, ValueDateBS, Narration) SELECT 1, @No, N'Journal', @Date, N'2083/05/16', @Narration; SELECT SCOPE_IDENTITY();",
        ("@No", ++voucherNumber), ("@Date", dateAD), ("@Narration", narration)));

    /// <summary>
    /// drCr 1 fills DebitAmount and 2 fills CreditAmount, with the other column 0; any other drCr
    /// leaves both at 0.
    /// </summary>
    private void Line(int voucher, int head, int drCr, decimal amount) => program.Execute(
        "INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount) SELECT @V, @H, @DrCr, @Dr, @Cr;",
        ("@V", voucher), ("@H", head), ("@DrCr", drCr), ("@Dr", drCr == 1 ? amount : 0m), ("@Cr", drCr == 2 ? amount : 0m));

    /// <summary>
    /// The grid store JSON keeps its rows under "r".
    /// </summary>
    private static JsonArray Rows(string store) => JsonNode.Parse(store)["r"].AsArray();
}
