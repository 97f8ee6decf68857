/*
 * Covers the program's entry points against the shared fixture. A browser that is not signed in is
 * sent to the registration page, where a made-up licence key is refused. Browsers signed in
 * through the fixture see the shell, keep their online state through the heartbeat, read the
 * dashboard figures, back up the database and change a password. The checks compare rendered
 * values with rows read through program.Scalar. Where other tests also add rows, a test measures
 * first and then expects only what it inserts on top.
 */
using Xunit;

namespace IxtaBex.Tests;

// The start: sign-in, the shell, the dashboard, password and logout.
[Collection("Program")]
public class StartTests(ProgramFixture program)
{
    [Fact]
    public void SignInStopsAtTheRegistrationPageWhichRefusesAKey()
    {
        var browser = new Browser(program.BaseUrl);
        var registration = browser.Get("/Login.aspx");
        // Without a licence, Login.aspx redirects to the registration page.
        Assert.EndsWith("/Sites/Core/SoftwareRegistration.aspx?Type=LicenseIssue", registration.Url.ToString());

        var form = browser.Get("/Sites/LandingPage/LicenseForm.aspx?Type=LicenseIssue");
        var answer = browser.Post(form, "RegisterButton", values: new Dictionary<string, string>
        {
            ["ProductTypeComboBox"] = "H2OF",
            ["LicenseTextField"] = "ABCDE-12345-FGHIJ-67890-KLMNO-PQRST",
        });
        // The key is refused and RegInfo's LicenseKey stays empty.
        Assert.Contains("लाईसेन्स कोड मिलेन", answer.Script);
        Assert.Equal("", program.Scalar("SELECT LicenseKey FROM RegInfo;"));
    }

    [Fact]
    public void TheShellShowsTheUserTheYearAndTheMenuThatTheirRightsAllow()
    {
        var shell = program.SignIn().Get("/Sites/Default.aspx");

        // The default user 1 is shown by the name admin, and role 1 is given the users menu item.
        Assert.Contains("admin", shell.Document.GetElementById("WelcomeButton").TextContent);
        Assert.Equal("आ.व.: 2083/84", shell.Value("FiscalYearLabel"));
        Assert.NotNull(shell.Document.GetElementById("AdminExplorer_UsersMenuItem"));
        // The home panel opens the dashboard in an iframe.
        Assert.Equal("/Sites/Core/Dashboard.aspx", shell.Document.QuerySelector("#HomePanel iframe")?.GetAttribute("src"));
    }

    [Fact]
    public void TheHeartbeatKeepsTheUserOnlineAndLogOutSetsThemOffline()
    {
        var browser = program.SignIn();
        var shell = browser.Get("/Sites/Default.aspx");
        // LastActivity is set nine minutes back, so the heartbeat's refresh can be told apart from
        // the old value.
        program.Execute("UPDATE Users SET LastActivity = DATEADD(minute, -9, GETDATE()) WHERE UserId = 1;");

        // Posting update:0 to NotificationTM acts as one timer tick of the shell.
        browser.Post(shell, "NotificationTM", "update:0");
        // After the tick, LastActivity is about now and IsOnline is 1, so the sum is 0 + 1 = 1. An
        // untouched row would give -9 + 1 = -8.
        Assert.Equal(1, program.Scalar("SELECT DATEDIFF(minute, GETDATE(), LastActivity) + IsOnline FROM Users WHERE UserId = 1;"));

        // Log out leads back to the registration page and stores the user as offline.
        var login = browser.Post(shell, "LogOutMenuItem");
        Assert.EndsWith("/Sites/Core/SoftwareRegistration.aspx?Type=LicenseIssue", login.Url.ToString());
        Assert.Equal(false, program.Scalar("SELECT IsOnline FROM Users WHERE UserId = 1;"));
    }

    [Fact]
    public void DashboardShowsTheOrganisationAndTheYearsFigures()
    {
        // Other tests also post to the active year: the figures grow by what this test adds.
        decimal Sum(string sql) => Convert.ToDecimal(program.Scalar(sql));
        // Formats as the dashboard shows amounts, with group separators and up to two decimals,
        // e.g. 12345.5 gives "12,345.5".
        string Shown(decimal amount) => amount.ToString("#,##0.##", System.Globalization.CultureInfo.InvariantCulture);
        // The baselines are read before the inserts, so the expected figures are baseline plus
        // what this test adds.
        decimal assets = Sum("SELECT ISNULL(SUM(OpeningBalance), 0) FROM AccountHeadOBView WHERE MasterAccountHeadId = 1 AND FiscalYearId = 1;");
        decimal income = Sum("SELECT ISNULL(SUM(CreditAmount), 0) FROM IncomeStatementView WHERE FiscalYearId = 1;");
        decimal expense = Sum("SELECT ISNULL(SUM(DebitAmount), 0) FROM IncomeStatementView WHERE FiscalYearId = 1;");
        // Adds an opening balance of 1500 on a master-1 head, then a voucher crediting 700 to a
        // master-3 head and debiting 200 to a master-4 head. Each SCOPE_IDENTITY links to the head
        // inserted just before it.
        program.Execute(@"
            INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName) VALUES (1, N'नगद');
            INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance) SELECT 1, SCOPE_IDENTITY(), 1500;
            INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, ValueDateAD, ValueDateBS) VALUES (1, 1, '2026-12-01', '2083/08/15');
            INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName) VALUES (3, N'पानी महशुल');
            INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, CreditAmount)
                SELECT MAX(JournalVoucherId), SCOPE_IDENTITY(), 2, 700 FROM JournalVouchers;
            INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName) VALUES (4, N'तलब');
            INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount)
                SELECT MAX(JournalVoucherId), SCOPE_IDENTITY(), 1, 200 FROM JournalVouchers;");

        var dashboard = program.SignIn(next: "/Sites/Core/Dashboard.aspx").Get("/Sites/Core/Dashboard.aspx");

        Assert.Contains((string)program.Scalar("SELECT OrganizationName FROM OrganizationInfo;"), dashboard.Value("OrgNameLabel"));
        Assert.Equal("IXVOTIA", dashboard.Value("DatabaseNameLabel"));
        Assert.Equal(Shown(assets + 1500), dashboard.Value("AssetsOBLabel"));
        Assert.Equal(Shown(income + 700), dashboard.Value("TotalIncomeLabel"));
        Assert.Equal(Shown(expense + 200), dashboard.Value("TotalExpLabel"));
        // The profit/loss label shows the difference without its sign. From zero baselines it is
        // 700 - 200 = 500.
        Assert.Equal(Shown(Math.Abs(income + 700 - expense - 200)), dashboard.Value("ProfitLossLabel"));
    }

    [Fact]
    public void BackupWritesTheDatabaseFileAndItsDate()
    {
        var browser = program.SignIn(next: "/Sites/Core/Dashboard.aspx");
        var dashboard = browser.Get("/Sites/Core/Dashboard.aspx");

        var answer = browser.Post(dashboard, "BackupDatabaseButton");

        Assert.Contains("डाटावेस व्याकअप सुरक्षित राखीएको छ", answer.Script);
        // Exactly one backup file named IXVOTIA followed by a suffix and .bak is written under the
        // data directory's disk/D/Database Backup.
        var backup = Assert.Single(Directory.GetFiles(Path.Combine(program.DataDir, "disk", "D", "Database Backup"), "IXVOTIA *.bak"));
        // The first 15 characters must be the SQLite file header.
        Assert.StartsWith("SQLite format 3", File.ReadAllText(backup)[..15]);
        Assert.NotNull(program.Scalar("SELECT BackupDate FROM DBBackupDate;"));
    }

    [Fact]
    public void ChangePasswordStoresTheNewPasswordsHash()
    {
        // The clerk is stored with the hash of the old password, so the page's check of the old
        // password can match it.
        program.Execute("INSERT INTO Users(RoleId, UserName, Password, FullName, Status, IsOnline) VALUES (1, 'clerk', @Password, N'Clerk', 1, 0);",
            ("@Password", Md5("old-secret")));
        int clerk = Convert.ToInt32(program.Scalar("SELECT UserId FROM Users WHERE UserName='clerk';"));
        var browser = program.SignIn(clerk, next: "/Sites/Core/Dashboard.aspx");
        var form = browser.Get($"/Sites/Core/ChangePassword.aspx?UserId={clerk}");

        var wrong = browser.Post(form, "SaveButton", values: new Dictionary<string, string>
        {
            ["OldPasswordTextField"] = "not-it", ["NewPasswordTextField"] = "new-secret", ["ReenterNewPasswordTextField"] = "new-secret",
        });
        // A wrong old password is refused, even though the new passwords agree.
        Assert.Contains("पुरानो पासवर्ड मिलेन", wrong.Script);

        browser.Post(form, "SaveButton", values: new Dictionary<string, string>
        {
            ["OldPasswordTextField"] = "old-secret", ["NewPasswordTextField"] = "new-secret", ["ReenterNewPasswordTextField"] = "new-secret",
        });
        // After the correct old password, the stored value is the hash of the new password.
        Assert.Equal(Md5("new-secret"), program.Scalar("SELECT Password FROM Users WHERE UserId=@Id;", ("@Id", clerk)));
    }

    // The stored password: upper-case hex MD5 of the UTF-16 text (SecurityClass.GetMd5Sum).
    private static string Md5(string text) =>
        Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.Unicode.GetBytes(text)));
}
