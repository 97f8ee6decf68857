/*
 * Checks the account payable report end to end. It seeds four account heads that share one random
 * suffix and gives two of them a balance: one through an opening balance, the other through a
 * credited journal line. It also plants a report row under another session. It then signs in, has
 * the form refuse a range outside the fiscal year, and posts a valid request. The rows and
 * parameters are read back from the report viewer markup, and only the payable heads with a
 * balance may appear.
 */
using Xunit;

namespace IxtaBex.Tests;

// Accounts reports: the page fills its Temp* table for the signed-in user and the report viewer
// shows those rows and the parameters the page set.
[Collection("Program")]
public class AccountsTests(ProgramFixture program)
{
    [Fact]
    public void AccountPayableReportShowsPayableHeadsWithABalanceForTheActiveYear()
    {
        // Six hex characters of a fresh GUID make the head names unique per run, so rows that
        // other tests or earlier runs left in the shared database cannot satisfy or break the
        // contains checks.
        string tag = Guid.NewGuid().ToString("N")[..6];
        // Inserts a head under master head 2 with the tagged name and returns its new id.
        // SCOPE_IDENTITY comes back as a decimal, which is why Convert is needed.
        int HeadWith(string name, int accountType) => Convert.ToInt32(program.Scalar(
            "INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName, AccountType, ReportSN) SELECT 2, @Name, @Type, 1; SELECT SCOPE_IDENTITY();",
            ("@Name", name + tag), ("@Type", accountType)));
        // Three heads get account type 4 and one gets type 2. The type-2 head also receives a
        // balance below, so its absence proves the report filters by type. The type-4 head left
        // without any balance proves that heads with nothing to report are dropped.
        int opening = HeadWith("सापटी ", 4), credited = HeadWith("धरौटी ", 4), empty = HeadWith("खाली ", 4), other = HeadWith("अन्य ", 2);
        program.Execute("INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId) SELECT 1, @Id, 5000, 2;", ("@Id", opening));
        program.Execute("INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId) SELECT 1, @Id, 700, 2;", ("@Id", other));
        int voucher = Convert.ToInt32(program.Scalar(
            "INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, VoucherType, ValueDateAD, ValueDateBS) SELECT 1, 1, N'Journal', '2026-09-01', N'2083/05/16'; SELECT SCOPE_IDENTITY();"));
        // Only the credited head gets a voucher line, with 1200 in CreditAmount, so it reaches the
        // report through the year's transactions rather than through an opening balance.
        program.Execute("INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount) SELECT @V, @Id, 2, 0, 1200;",
            ("@V", voucher), ("@Id", credited));
        // This row sits in the report table under session id 2. It must not leak into the
        // signed-in user's report, which shows the page reads only its own session's rows.
        program.Execute("INSERT INTO TempAccountReceivePayable(UserSessionId, Particulars, OpeningBalance, CurrentYearBalance) SELECT N'2', @Name, 1, 1;",
            ("@Name", "अर्को प्रयोगकर्ता " + tag));

        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/AccountPayableReport.aspx");
        Assert.Equal("2083", form.Value("NepaliDateBSYearFrom"));
        Assert.Equal("31", form.Value("NepaliDateBSDateTo"));
        // The end year is pushed beyond the fiscal year, so the page must answer with its date
        // refusal script instead of rendering the report.
        var outside = browser.Post(form, "Button1", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1", ["NepaliDateBSYearTo"] = "2085" });
        Assert.Contains("कृपया मिति यसै आर्थिक वर्षको हाल्नुहोस्", outside.Script);

        // Only the fiscal year is chosen; every date field keeps the default the form opened with.
        var report = browser.Post(form, "Button1", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });
        Assert.Contains("RT=1", report.Url.Query);
        var rows = report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("सापटी " + tag, rows);
        Assert.Contains("5000", rows);
        Assert.Contains("धरौटी " + tag, rows);
        Assert.Contains("1200", rows);
        // The three excluded names cover the head without a balance, the wrong account type and
        // the other session's row.
        Assert.DoesNotContain("खाली " + tag, rows);
        Assert.DoesNotContain("अन्य " + tag, rows);
        Assert.DoesNotContain("अर्को प्रयोगकर्ता " + tag, rows);
        string parameters = report.Document.QuerySelector("ul.rv-parameters").TextContent;
        Assert.Contains("FiscalYear = 2083/84", parameters);
        Assert.Contains("DateFrom = 2083/04/01", parameters);
        Assert.Contains("DateTo = 2084/03/31", parameters);
        // ReportPreparedBy is checked only for presence; its value is not pinned.
        Assert.Contains("ReportPreparedBy = ", parameters);
        Assert.Equal("AccountPayable", report.Document.QuerySelector("h2.rv-name").TextContent);
    }
}
