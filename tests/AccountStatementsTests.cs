/*
 * Checks the accounting statements end to end. Each test seeds its own account heads, opening
 * balances and journal vouchers with direct SQL, signs in, posts the statement form, and then
 * reads both the rendered report and the Temp tables the page filled. Head, Opening and Voucher
 * write the rows, Rows and Row pull dataset text out of the viewer's tables, and Values builds the
 * posted fields. Because xUnit makes a new instance for each test, every test gets its own tag,
 * which Head appends to each name so that name lookups pick out that test's heads. The fiscal year
 * 2084/85 made by NextYear is shared by whichever tests call it.
 */
using Xunit;

namespace IxtaBex.Tests;

// Accounts statements: each page builds its rows from the account heads, their opening balances and
// the vouchers of the chosen year, and the report viewer shows them.
[Collection("Program")]
public class AccountStatementsTests(ProgramFixture program)
{
    /// <summary>
    /// The first 6 of the 32 hex digits of a fresh Guid in N format.
    /// </summary>
    private readonly string tag = Guid.NewGuid().ToString("N")[..6];

    /// <summary>
    /// Inserts a head under the given master head with report order 1, storing name plus tag in
    /// both the Nepali and English name columns. A missing parent or account type is written as
    /// NULL, and monthly fills ShowInMonthlyPratibedan. Callers pass names with a trailing space so
    /// that name and tag read apart.
    /// </summary>
    private int Head(int master, string name, int? parent = null, int? accountType = null, int monthly = 0) => Convert.ToInt32(program.Scalar(
        @"INSERT INTO AccountHeads(MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, AccountHeadNameEnglish, AccountType, ReportSN, ShowInMonthlyPratibedan)
          SELECT @M, @P, @Name, @Name, @T, 1, @S; SELECT SCOPE_IDENTITY();",
        ("@M", master), ("@P", (object)parent ?? DBNull.Value), ("@Name", name + tag), ("@T", (object)accountType ?? DBNull.Value), ("@S", monthly)));

    /// <summary>
    /// drCr uses the same codes as the voucher lines: 1 for debit and 2 for credit.
    /// </summary>
    private void Opening(int head, decimal amount, int drCr, int fiscalYear = 1) => program.Execute(
        "INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId) SELECT @F, @H, @A, @D;",
        ("@F", fiscalYear), ("@H", head), ("@A", amount), ("@D", drCr));

    // A voucher of one debit and one credit line; the credit line may carry an uncleared cheque.
    private void Voucher(string dateAD, string dateBS, int debitHead, int creditHead, decimal amount, int fiscalYear = 1, decimal cheque = 0)
    {
        // Every voucher is number 1 of type Journal. A cheque number of CH plus the tag is written
        // only when a cheque amount is given; otherwise the number is empty and the amount 0.
        int voucher = Convert.ToInt32(program.Scalar(
            @"INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, VoucherType, ValueDateAD, ValueDateBS, ChequeNumber, ChequeAmount)
              SELECT @F, 1, N'Journal', @AD, @BS, @CN, @C; SELECT SCOPE_IDENTITY();",
            ("@F", fiscalYear), ("@AD", dateAD), ("@BS", dateBS), ("@CN", cheque > 0 ? "CH" + tag : ""), ("@C", cheque)));
        // Both lines carry the same amount, so each voucher balances, with DrCrId 1 on the debit
        // line and 2 on the credit line.
        program.Execute(
            @"INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount) SELECT @V, @D, 1, @A, 0;
              INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount) SELECT @V, @C, 2, 0, @A;",
            ("@V", voucher), ("@D", debitHead), ("@C", creditHead), ("@A", amount));
    }

    // A fiscal year after the active one (2083/84), inactive, for the comparison reports; returns it and the year before it.
    private (int Year, int Previous) NextYear()
    {
        // Reuses 2084/85 if an earlier test already added it; otherwise it is inserted inactive
        // and ranked one above the highest rank, and SCOPE_IDENTITY gives its id.
        object id = program.Scalar("SELECT FiscalYearId FROM FiscalYears WHERE FiscalYearName=N'2084/85';")
            ?? program.Scalar(@"INSERT INTO FiscalYears(FiscalYearName, StartDateNep, EndDateNep, FiscalYearRank, IsActive)
                                SELECT N'2084/85', N'2084/04/01', N'2085/03/31', MAX(FiscalYearRank) + 1, 0 FROM FiscalYears; SELECT SCOPE_IDENTITY();");
        int year = Convert.ToInt32(id);
        // The previous year is the highest id below the new one: with years 1 and 2 present and
        // 2084/85 given id 3, it is 2.
        return (year, Convert.ToInt32(program.Scalar("SELECT MAX(FiscalYearId) FROM FiscalYears WHERE FiscalYearId < @Y;", ("@Y", year))));
    }

    private static string Rows(Page page, string name) => page.Document.QuerySelector($"table.rv-data[data-name='{name}']").TextContent;

    // The text of the report rows that mention the given text.
    private static string Row(Page page, string name, string text) => string.Join("\n", page.Document
        .QuerySelectorAll($"table.rv-data[data-name='{name}'] tr").Select(r => r.TextContent).Where(t => t.Contains(text)));

    /// <summary>
    /// Builds posted fields from name and value pairs. An odd last name has no value and is
    /// dropped, so Values("A", "1", "B") gives only A=1.
    /// </summary>
    private static Dictionary<string, string> Values(params string[] pairs)
    {
        var values = new Dictionary<string, string>();
        for (int i = 0; i + 1 < pairs.Length; i += 2) values[pairs[i]] = pairs[i + 1];
        return values;
    }

    /// <summary>
    /// Cash opens at 1000 debit and receives 500 from the water head, so it must close at 1500
    /// debit while the water head shows 500 credit. An expense head without entries must not
    /// appear.
    /// </summary>
    [Fact]
    public void TrialBalanceShowsEachHeadsClosingBalanceOnItsSide()
    {
        int cash = Head(1, "नगद ", accountType: 3), water = Head(3, "पानी महसुल ");
        Head(4, "खाली खर्च ");
        Opening(cash, 1000, 1);
        Voucher("2026-09-01", "2083/05/16", cash, water, 500);
        // A row for another session, '2', lets the test show that the report reads only the
        // signed-in session's rows.
        program.Execute("INSERT INTO TempTrialBalance(UserSessionId, FiscalYearName, Particulars) SELECT N'2', N'2083/84', @P;", ("@P", "अर्को प्रयोगकर्ता " + tag));

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/TrialBalance.aspx");
        var report = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", "1"));

        Assert.Equal("TrialBalance", report.Document.QuerySelector("h2.rv-name").TextContent);
        // The year name reaches the viewer in the URL, and with no dates posted the date
        // parameters span the whole of year 1.
        Assert.Contains("FiscalYearName=2083/84", report.Url.Query);
        string rows = Rows(report, "TrialBalance");
        Assert.Contains("1500", Row(report, "TrialBalance", "नगद " + tag));
        Assert.Contains("500", Row(report, "TrialBalance", "पानी महसुल " + tag));
        Assert.DoesNotContain("खाली खर्च " + tag, rows);
        Assert.DoesNotContain("अर्को प्रयोगकर्ता " + tag, rows);
        // The page computes into TempTrialBalance under session '1'. The sides found there must
        // match the report: 1500 debit for cash and 500 credit for water.
        Assert.Equal(1500.0, Convert.ToDouble(program.Scalar("SELECT DebitAmount FROM TempTrialBalance WHERE UserSessionId=N'1' AND Particulars=@P;", ("@P", "नगद " + tag))));
        Assert.Equal(500.0, Convert.ToDouble(program.Scalar("SELECT CreditAmount FROM TempTrialBalance WHERE UserSessionId=N'1' AND Particulars=@P;", ("@P", "पानी महसुल " + tag))));
        string parameters = report.Document.QuerySelector("ul.rv-parameters").TextContent;
        Assert.Contains("DateFrom = 2083/04/01", parameters);
        Assert.Contains("DateTo = 2084/03/31", parameters);
    }

    /// <summary>
    /// Posts an end date of 2083/08/15. The 800 water income and the 300 fuel expense of 2083/05
    /// fall inside it, while the 90 fuel payment of 2083/09/26 falls after it and must not show.
    /// </summary>
    [Fact]
    public void IncomeStatementShowsIncomeAndExpensesOfTheChosenDates()
    {
        int cash = Head(1, "नगद ", accountType: 3), water = Head(3, "पानी महसुल "), fuel = Head(4, "इन्धन ");
        Voucher("2026-09-01", "2083/05/16", cash, water, 800);
        Voucher("2026-09-02", "2083/05/17", fuel, cash, 300);
        Voucher("2027-01-10", "2083/09/26", fuel, cash, 90);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/IncomeStatement.aspx");
        var report = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", "1", "NepaliDateBSYearTo", "2083", "NepaliDateBSMonthTo", "08", "NepaliDateBSDateTo", "15"));

        // With no report type posted the URL carries RT=1 and the IncomeStatement report; the
        // joint test below posts type 2 and gets RT=2.
        Assert.Contains("RT=1", report.Url.Query);
        Assert.Equal("IncomeStatement", report.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("800", Row(report, "Income", "पानी महसुल " + tag));
        Assert.DoesNotContain("इन्धन " + tag, Rows(report, "Income"));
        string fuelRows = Row(report, "Expenses", "इन्धन " + tag);
        Assert.Contains("300", fuelRows);
        Assert.DoesNotContain("90.00", fuelRows);
        Assert.Contains("DateTo = 2083/08/15", report.Document.QuerySelector("ul.rv-parameters").TextContent);
    }

    /// <summary>
    /// Posts the new year with report type 2. The 650 water income booked in the year before must
    /// appear as PreviousNetAmount in TempJointIncomeStatement, keyed by the new year as
    /// CurrentFiscalYearId.
    /// </summary>
    [Fact]
    public void JointIncomeStatementSetsTheYearBesideTheYearBefore()
    {
        var (year, previous) = NextYear();
        int cash = Head(1, "नगद ", accountType: 3), water = Head(3, "पानी महसुल ");
        Voucher("2026-09-01", "2083/05/16", cash, water, 650, previous);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/IncomeStatement.aspx");
        var report = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", year.ToString(), "ReportTypeComboBox", "2"));

        Assert.Contains("RT=2", report.Url.Query);
        Assert.Equal("JointIncomeStatement", report.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("पानी महसुल " + tag, Rows(report, "Income"));
        Assert.Equal(650m, Convert.ToDecimal(program.Scalar(
            "SELECT PreviousNetAmount FROM TempJointIncomeStatement WHERE UserSessionId=N'1' AND AccountHeadName=@N AND CurrentFiscalYearId=@Y;",
            ("@N", "पानी महसुल " + tag), ("@Y", year))));
    }

    /// <summary>
    /// The bank opens at 4000 debit and takes 700 from the water head, so assets show 4700, and the
    /// loan opens at 4000 credit. The income head itself belongs on neither side.
    /// </summary>
    [Fact]
    public void BalanceSheetSetsAssetsAgainstLiabilitiesAndTheYearsSurplus()
    {
        int bank = Head(1, "बैंक ", accountType: 2), loan = Head(2, "ऋण "), water = Head(3, "पानी महसुल ");
        Opening(bank, 4000, 1);
        Opening(loan, 4000, 2);
        Voucher("2026-09-01", "2083/05/16", bank, water, 700);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/BalanceSheet.aspx");
        var report = browser.Post(form, "Button1", values: Values("FiscalYearComboBox", "1"));

        Assert.Contains("RT=1", report.Url.Query);
        Assert.Equal("BalanceSheet", report.Document.QuerySelector("h2.rv-name").TextContent);
        string liabilities = Rows(report, "Liabilities");
        Assert.Contains("4700", Row(report, "Assets", "बैंक " + tag));
        Assert.Contains("4000", Row(report, "Liabilities", "ऋण " + tag));
        Assert.DoesNotContain("पानी महसुल " + tag, Rows(report, "Assets") + liabilities);
        // The surplus row (TempId 2) is the year's income less its expenses.
        double surplus = Convert.ToDouble(program.Scalar("SELECT SUM(CreditAmount) - SUM(DebitAmount) FROM IncomeStatementView WHERE FiscalYearId=1;"));
        Assert.Equal(surplus, Convert.ToDouble(program.Scalar("SELECT TotalAmount FROM TempBalanceSheet WHERE TempId=2;")));
        // The surplus is summed over all of year 1 in IncomeStatementView, other tests' vouchers
        // included, so the expected label follows its sign. Above 0 expects संचालन बचत, and 0 or
        // less expects संचालन नोक्सान.
        Assert.Contains(surplus > 0 ? "संचालन बचत" : "संचालन नोक्सान", liabilities);
    }

    /// <summary>
    /// In the previous year the bank opens at 1000 debit and takes 250, so the joint sheet for the
    /// new year must hold 1250 as its PreviousDebitAmount.
    /// </summary>
    [Fact]
    public void JointBalanceSheetShowsThePreviousYearsBalances()
    {
        var (year, previous) = NextYear();
        int bank = Head(1, "बैंक ", accountType: 2), water = Head(3, "पानी महसुल ");
        Opening(bank, 1000, 1, previous);
        Voucher("2026-09-01", "2083/05/16", bank, water, 250, previous);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/BalanceSheet.aspx");
        var report = browser.Post(form, "Button1", values: Values("FiscalYearComboBox", year.ToString(), "ReportTypeComboBox", "2", "ParentAccountHeadOnlyCheckBox", "on"));

        // Report type 2 with the parent-only box ticked comes out as RT=4 and the
        // JointBalanceSheetParentOnly report.
        Assert.Contains("RT=4", report.Url.Query);
        Assert.Equal("JointBalanceSheetParentOnly", report.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("बैंक " + tag, Rows(report, "Assets"));
        Assert.Equal(1250.0, Convert.ToDouble(program.Scalar(
            "SELECT PreviousDebitAmount FROM TempJointBalanceSheet WHERE AccountHeadId=@H AND PreviousFiscalYearId=@P;", ("@H", bank), ("@P", previous))));
    }

    /// <summary>
    /// Only heads marked for the monthly report count. The water head marked 1 lands in income, the
    /// fuel head marked 2 in expenses, and rent, marked 0, in neither, though all three have
    /// vouchers.
    /// </summary>
    [Fact]
    public void MonthlyReportSplitsMarkedHeadsIntoIncomeAndExpenses()
    {
        int cash = Head(1, "नगद ", accountType: 3), water = Head(3, "पानी महसुल ", monthly: 1), fuel = Head(4, "इन्धन ", monthly: 2), rent = Head(4, "भाडा ");
        Voucher("2026-09-01", "2083/05/16", cash, water, 900);
        Voucher("2026-09-03", "2083/05/18", fuel, cash, 120);
        Voucher("2026-09-04", "2083/05/19", rent, cash, 60);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/MonthlyAmdaniKharchaPratibedan.aspx");
        var report = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", "1"));

        Assert.Contains("SPO=False", report.Url.Query);
        Assert.Equal("MonthlyAmdaniKharchaPratibedan", report.Document.QuerySelector("h2.rv-name").TextContent);
        string income = Rows(report, "Income"), expenses = Rows(report, "Expenses");
        Assert.Contains("पानी महसुल " + tag, income);
        Assert.Contains("इन्धन " + tag, expenses);
        Assert.DoesNotContain("भाडा " + tag, income + expenses);
        // The marked income head's 900 is computed into TempTrialBalance for session '1' as its
        // closing balance.
        Assert.Equal(900.0, Convert.ToDouble(program.Scalar("SELECT ClosingBalance FROM TempTrialBalance WHERE UserSessionId=N'1' AND Particulars=@P;", ("@P", "पानी महसुल " + tag))));
    }

    /// <summary>
    /// Only vouchers that touch the cash head count. 500 in from water is a receipt and 200 out for
    /// fuel a payment, while the 75 between the debtor and water moves no cash, so the debtor is
    /// listed on neither side.
    /// </summary>
    [Fact]
    public void ReceiptPaymentStatementListsCashReceiptsAndPayments()
    {
        int cash = Head(1, "नगद ", accountType: 3), water = Head(3, "पानी महसुल "), fuel = Head(4, "इन्धन "), debtor = Head(1, "आसामी ");
        Voucher("2026-09-01", "2083/05/16", cash, water, 500);
        Voucher("2026-09-02", "2083/05/17", fuel, cash, 200);
        Voucher("2026-09-03", "2083/05/18", debtor, water, 75);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/ReceiptPaymentStatement.aspx");
        var report = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", "1"));

        Assert.Contains("USID=1", report.Url.Query);
        Assert.Equal("ReceiptPaymentStatement", report.Document.QuerySelector("h2.rv-name").TextContent);
        string receipts = Rows(report, "Receipts"), payments = Rows(report, "Payments");
        Assert.Contains("पानी महसुल " + tag, receipts);
        // The receipts side carries the brought-forward cash line and the payments side the
        // closing cash line.
        Assert.Contains("गत वर्षको नगद मौज्दात", receipts);
        Assert.Contains("इन्धन " + tag, payments);
        Assert.Contains("नगद मौज्दात", payments);
        Assert.DoesNotContain("आसामी " + tag, receipts + payments);
        Assert.Equal(500.0, Convert.ToDouble(program.Scalar("SELECT ReceiveAmount FROM TempReceivePayment WHERE UserSessionId=N'1' AND Particulars=@P;", ("@P", "पानी महसुल " + tag))));
    }

    /// <summary>
    /// Two banks under a parent bank head open at 3000 and 100. Paying 700 from the first for fuel
    /// by cheque leaves it at 2300, and that cheque is listed as uncleared against it. Fuel belongs
    /// to another parent, so it shows only when that parent, the office expense head, is chosen.
    /// </summary>
    [Fact]
    public void AppendixListsAParentHeadsChildrenAndItsUnclearedCheques()
    {
        int banks = Head(1, "बैंकहरु ", accountType: 2), bank = Head(1, "नेपाल बैंक ", banks, 2), other = Head(1, "अर्को बैंक ", banks, 2);
        int office = Head(4, "कार्यालय खर्च "), fuel = Head(4, "इन्धन ", office);
        Opening(bank, 3000, 1);
        Opening(other, 100, 1);
        Voucher("2026-09-01", "2083/05/16", fuel, bank, 700, cheque: 700);

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/AppendixReport.aspx");
        var report = browser.Post(form, "Button1", values: Values("FiscalYearComboBox", "1", "MasterAccountHeadComboBox", "1", "AccountHeadComboBox", banks.ToString()));

        Assert.Contains("AT=2", report.Url.Query);
        Assert.Equal("AppendixReport", report.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("2300", Row(report, "Appendix", "नेपाल बैंक " + tag));
        Assert.Contains("100", Row(report, "Appendix", "अर्को बैंक " + tag));
        Assert.DoesNotContain("इन्धन " + tag, Rows(report, "Appendix"));
        Assert.Contains("700", Row(report, "UnclearedCheques", "नेपाल बैंक " + tag));

        // An expense parent lists its heads' expenses of the chosen dates.
        report = browser.Post(form, "Button1", values: Values("FiscalYearComboBox", "1", "MasterAccountHeadComboBox", "4", "AccountHeadComboBox", office.ToString()));
        Assert.Contains("700", Row(report, "Appendix", "इन्धन " + tag));
        Assert.DoesNotContain("नेपाल बैंक " + tag, Rows(report, "Appendix"));
    }

    /// <summary>
    /// An empty year on the balance sheet is refused. On the trial balance a from-year of 2082,
    /// before year 1 starts, is refused too, and the response stays on TrialBalance.aspx with no
    /// query, so no report was opened.
    /// </summary>
    [Fact]
    public void StatementsRefuseAMissingYearOrADateOutsideIt()
    {
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/BalanceSheet.aspx");
        Assert.Contains("कृपया आर्थिक वर्ष छान्नुहोस्", browser.Post(form, "Button1", values: Values("FiscalYearComboBox", "")).Script);

        form = browser.Get("/Sites/Accounts/TrialBalance.aspx");
        var refused = browser.Post(form, "ShowReportButton", values: Values("FiscalYearComboBox", "1", "NepaliDateBSYearFrom", "2082"));
        Assert.Contains("कृपया मिति यसै आर्थिक वर्षको हाल्नुहोस्", refused.Script);
        Assert.Contains("/Sites/Accounts/TrialBalance.aspx", refused.Url.AbsolutePath);
        Assert.Empty(refused.Url.Query);
    }
}
