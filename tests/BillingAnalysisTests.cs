/*
 * Checks the fiscal year pages and billing reports. Each test seeds rows in SQL through the
 * program fixture and posts the pages from a signed-in Browser. It then reads alert scripts, the
 * report viewer's DataSet1 table, the Temp tables the reports stage and, for one chart, a JSON
 * page method. Seeded years are inactive, seeded names carry a Unique() value, and each test that
 * adds a year or heads deletes them in finally through RemoveYear or RemoveReadings. Month combos
 * take the Nepali month number: 4 selects readings stored with MonthId 1.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Fiscal years (create, edit, closing) and the reports built on meter readings and billing.
// Year 1 stays the active year for every other test: a test that adds a year removes it again.
[Collection("Program")]
public class BillingAnalysisTests(ProgramFixture program)
{

    // An inactive, unclosed year of the test's own.
    // A second signed-in user.
    private Browser OtherUser(string tag) => program.SignIn(Convert.ToInt32(program.Scalar(
        "INSERT INTO Users(RoleId, UserName, Password, FullName) VALUES (1, @Name, 'x', @Name); SELECT SCOPE_IDENTITY();", ("@Name", "अर्को " + tag))));

    /// <summary>
    /// Rank 0, inactive and unclosed, spanning 2082/04/01–2083/03/31, the span just before fiscal
    /// year 1; returns the new id.
    /// </summary>
    private int SeedYear(string name) => Convert.ToInt32(program.Scalar(
        @"INSERT INTO FiscalYears(FiscalYearName, StartDateNep, EndDateNep, FiscalYearRank, IsActive, IsClosed)
          SELECT @Name, '2082/04/01', '2083/03/31', 0, 0, 0; SELECT SCOPE_IDENTITY();", ("@Name", name)));

    /// <summary>
    /// Head and opening go in one batch so DECLARE can keep the head's id for the opening insert.
    /// The master id doubles as DrCrId, so a master-1 head opens on the debit side and a master-2
    /// head on the credit side.
    /// </summary>
    private int SeedHeadWithOpening(int master, int yearId, double opening) => Convert.ToInt32(program.Scalar(
        @"INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName, IsActive, IsSystem) SELECT @M, @Name, 1, 0;
          DECLARE @Id int = SCOPE_IDENTITY();
          INSERT INTO AccountHeadsOB(FiscalYearId, AccountHeadId, OpeningBalance, DrCrId) SELECT @Y, @Id, @OB, @M;
          SELECT @Id;", ("@M", master), ("@Name", "शिर्षक " + Unique()), ("@Y", yearId), ("@OB", opening)));

    /// <summary>
    /// Each head's opening rows, in every year, are deleted before the head itself.
    /// </summary>
    private void RemoveYear(int yearId, params int[] heads)
    {
        foreach (int head in heads)
            program.Execute("DELETE FROM AccountHeadsOB WHERE AccountHeadId=@H; DELETE FROM AccountHeads WHERE AccountHeadId=@H;", ("@H", head));
        // Makes year 1 the only active year again and moves the year's tariff rows to year 1
        // rather than deleting them. It then drops the year's COAR rows and finally the year
        // itself.
        program.Execute(@"UPDATE FiscalYears SET IsActive=CASE WHEN FiscalYearId=1 THEN 1 ELSE 0 END;
            UPDATE UnitTariffSettings SET FiscalYearId=1 WHERE FiscalYearId=@Y; DELETE FROM COAR WHERE FiscalYearId=@Y;
            DELETE FROM FiscalYears WHERE FiscalYearId=@Y;", ("@Y", yearId));
    }

    /// <summary>
    /// Posts a closing from the list page for one year, with both the status and closed flags
    /// posted as false.
    /// </summary>
    private Page PostClosing(Browser browser, int yearId) =>
        browser.Post(browser.Get("/Sites/Accounts/FiscalYears/FiscalYearsList.aspx"), "FiscalClosingButton", values: new Dictionary<string, string>
        {
            ["SelectedDataIdHiddenField"] = yearId.ToString(), ["StatusHiddenField"] = "false", ["FiscalCloseStatusHiddenField"] = "false",
        });

    [Fact]
    public void NewFiscalYearBecomesActiveAndCarriesEachCustomersDuesAndAdvance()
    {
        // In year 1's COAR rows, one customer owes 500 and the other is 200 ahead.
        int owing = program.SeedCustomer("बाँकी " + Unique());
        int ahead = program.SeedCustomer("अग्रिम " + Unique());
        program.Execute(@"INSERT INTO COAR(CustomerId, FiscalYearId, OutstandingAmount, AdvanceAmount, IsClear) SELECT @A, 1, 500, 0, 0;
            INSERT INTO COAR(CustomerId, FiscalYearId, OutstandingAmount, AdvanceAmount, IsClear) SELECT @B, 1, 0, 200, 0;", ("@A", owing), ("@B", ahead));
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/FiscalYears/FiscalYearAddModify.aspx?formType=AddForm");
        // The page builds StartDateNep from the three date fields, padding month and day: 2084, 4,
        // 1 gives 2084/04/01.
        var saved = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["FiscalYearNameTextField"] = "2084/85", ["StartDateBSYear"] = "2084", ["StartDateBSMonth"] = "4", ["StartDateBSDate"] = "1",
            ["EndDateBSYear"] = "2085", ["EndDateBSMonth"] = "3", ["EndDateBSDate"] = "31", ["IsActiveCheckBox"] = "on",
        });
        // The new year is found as the highest id, so finally can remove it even when an assertion
        // fails.
        int year = Convert.ToInt32(program.Scalar("SELECT MAX(FiscalYearId) FROM FiscalYears;"));
        try
        {
            Assert.Contains("नयाँ आर्थिक वर्ष बनाईएको छ", saved.Script);
            Assert.Equal("2084/04/01", program.Scalar("SELECT StartDateNep FROM FiscalYears WHERE FiscalYearId=@Y AND IsActive=1;", ("@Y", year)));
            // Saving a year as active makes year 1 inactive.
            Assert.False(Convert.ToBoolean(program.Scalar("SELECT IsActive FROM FiscalYears WHERE FiscalYearId=1;")));
            // The owing customer's opening outstanding is at least 500, and the other's opening
            // advance is exactly 200; both sit in IsOpening rows of the new year.
            Assert.True(Convert.ToDouble(program.Scalar("SELECT SUM(OutstandingAmount) FROM COAR WHERE FiscalYearId=@Y AND CustomerId=@C AND IsOpening=1;", ("@Y", year), ("@C", owing))) >= 500);
            Assert.Equal(200.0, Convert.ToDouble(program.Scalar("SELECT SUM(AdvanceAmount) FROM COAR WHERE FiscalYearId=@Y AND CustomerId=@C AND IsOpening=1;", ("@Y", year), ("@C", ahead))));
        }
        finally
        {
            RemoveYear(year);
            // RemoveYear deletes only the new year's COAR rows, so the customers' year-1 rows are
            // deleted here.
            program.Execute("DELETE FROM COAR WHERE CustomerId IN (@A, @B);", ("@A", owing), ("@B", ahead));
        }
    }

    [Fact]
    public void ActiveFiscalYearIsEditedButAnInactiveOneIsNot()
    {
        var browser = program.SignIn();
        var list = browser.Get("/Sites/Accounts/FiscalYears/FiscalYearsList.aspx");
        // The refusal follows the posted StatusHiddenField: year 1 is active in the database, yet
        // a false status brings the alert for an inactive year.
        Assert.Contains("निष्क्रिय आ.व. लाई सम्पादन गर्न मिल्दैन", browser.Post(list, "EditButton", values: new Dictionary<string, string>
            { ["SelectedDataIdHiddenField"] = "1", ["StatusHiddenField"] = "false" }).Script);

        var form = browser.Get("/Sites/Accounts/FiscalYears/FiscalYearAddModify.aspx?formType=EditForm&selectedId=1");
        // The edit form splits the stored dates back into year, month and day fields.
        Assert.Equal("2083", form.Value("StartDateBSYear"));
        Assert.Equal("31", form.Value("EndDateBSDate"));
        string name = form.Value("FiscalYearNameTextField");
        // Only the end day changes, to 30; the year stays active with EndDateNep 2084/03/30.
        var saved = browser.Post(form, "SaveButton", values: new Dictionary<string, string> { ["EndDateBSDate"] = "30" });
        try
        {
            Assert.Contains("आर्थिक वर्षको विवरण सम्पादन गरिएको छ", saved.Script);
            Assert.Equal("2084/03/30", program.Scalar("SELECT EndDateNep FROM FiscalYears WHERE FiscalYearId=1 AND IsActive=1;"));
        }
        finally
        {
            // Puts back year 1's name, end date and active flag for the other tests.
            program.Execute("UPDATE FiscalYears SET FiscalYearName=@N, EndDateNep='2084/03/31', IsActive=1 WHERE FiscalYearId=1;", ("@N", name));
        }
    }

    [Fact]
    public void FiscalClosingCarriesTheBalanceSheetIntoTheActiveYear()
    {
        int year = SeedYear("बन्द " + Unique());
        // With 700 on each side, opening assets and liabilities balance, so the closing may go
        // ahead.
        int asset = SeedHeadWithOpening(1, year, 700);
        int liability = SeedHeadWithOpening(2, year, 700);
        try
        {
            var closed = PostClosing(program.SignIn(), year);

            Assert.Contains("आ.व. हिसाब खाता बन्द गरीएको छ", closed.Script);
            Assert.True(Convert.ToBoolean(program.Scalar("SELECT IsClosed FROM FiscalYears WHERE FiscalYearId=@Y;", ("@Y", year))));
            // The closed year's openings reappear in year 1, the active year, with the same
            // amounts and sides.
            Assert.Equal(700.0, Convert.ToDouble(program.Scalar("SELECT OpeningBalance FROM AccountHeadsOB WHERE FiscalYearId=1 AND AccountHeadId=@H;", ("@H", asset))));
            Assert.Equal(700.0, Convert.ToDouble(program.Scalar("SELECT OpeningBalance FROM AccountHeadsOB WHERE FiscalYearId=1 AND AccountHeadId=@H AND DrCrId=2;", ("@H", liability))));
            // After the closing there is exactly one head named पुँजी कोष, however many closings
            // have run against this database.
            Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM AccountHeads WHERE AccountHeadName=N'पुँजी कोष';")));
        }
        finally
        {
            // RemoveYear deletes the heads' openings in every year, including the copies in year
            // 1.
            RemoveYear(year, asset, liability);
        }
    }

    [Fact]
    public void FiscalClosingIsRefusedWhileOpeningAssetsAndLiabilitiesDiffer()
    {
        int year = SeedYear("असमान " + Unique());
        int asset = SeedHeadWithOpening(1, year, 900);
        // 900 against 300: the two sides differ, so the closing is refused and IsClosed stays
        // false.
        int liability = SeedHeadWithOpening(2, year, 300);
        var browser = program.SignIn();
        try
        {
            Assert.Contains("Unable to Close Fiscal Year", PostClosing(browser, year).Script);
            Assert.False(Convert.ToBoolean(program.Scalar("SELECT IsClosed FROM FiscalYears WHERE FiscalYearId=@Y;", ("@Y", year))));
            // The active year is never closed.
            var list = browser.Get("/Sites/Accounts/FiscalYears/FiscalYearsList.aspx");
            // Calls the page's ConfirmFiscalClosingBox direct method with no arguments; with
            // status true for year 1, the page refuses to close.
            Assert.Contains("सक्रिय आ.व. लाई बन्द गर्न मिल्दैन", browser.Post(list, "__DirectMethod", "ConfirmFiscalClosingBox", new Dictionary<string, string>
                { ["SelectedDataIdHiddenField"] = "1", ["StatusHiddenField"] = "true" }, new object[0]).Script);
        }
        finally
        {
            RemoveYear(year, asset, liability);
        }
    }

    [Fact]
    public void MeterReadingLeftReportListsRunningTapsWithoutAReadingThatMonth()
    {
        string tag = Unique();
        program.SeedCustomer("बाँकी रिडिङ्ग " + tag);
        int closed = program.SeedCustomer("बन्द धारा " + tag);
        // Tap status 7 keeps this customer out of the list.
        program.Execute("UPDATE CustomersInfo SET TapStatusId=7 WHERE CustomerId=@Id;", ("@Id", closed));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/MeterReadingLeftReport.aspx");

        // Without a month the page only alerts; month 3 then lists the customers with no reading
        // in it.
        Assert.Contains("कृपया महिनाको नाम छान्नुहोस्", browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1" }).Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["MonthsComboBox"] = "3" });

        string rows = report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("बाँकी रिडिङ्ग " + tag, rows);
        Assert.DoesNotContain("बन्द धारा " + tag, rows);
        Assert.Equal("MeterReadingLeftReport", report.Document.QuerySelector("h2.rv-name").TextContent);
    }

    /// <summary>
    /// Text of the report viewer's DataSet1 table, used for Contains checks on names.
    /// </summary>
    private static string Rows(Page report) => report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;

    /// <summary>
    /// Every reading bills 300 and is dated 2082/04/15 BS. Units used are current − previous, and
    /// the tests use status 0 for unpaid and 1 for paid.
    /// </summary>
    private void SeedReading(int customer, int year, int monthId, double previous, double current, int status) => program.Execute(
        @"INSERT INTO MeterReadingEntries(MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthId, CustomerId, PreviousUnit, CurrentUnit, TotalAmount, PaymentStatus)
          SELECT GETDATE(), '2082/04/15', @Y, @M, @C, @P, @Cur, 300, @S;",
        ("@Y", year), ("@M", monthId), ("@C", customer), ("@P", previous), ("@Cur", current), ("@S", status));

    private void RemoveReadings(int year)
    {
        // The year's readings and pump logs are deleted before RemoveYear deletes the year.
        program.Execute("DELETE FROM MeterReadingEntries WHERE FiscalYearId=@Y; DELETE FROM PumpLogs WHERE FiscalYearId=@Y;", ("@Y", year));
        RemoveYear(year);
    }

    [Fact]
    public void UnitConsumptionReportListsTheMonthsReadingsWithinTheUnitRange()
    {
        string tag = Unique();
        int year = SeedYear("खपत " + tag);
        // 25 units (100→125) and 5 units (100→105) in MonthId 1, which month 4 of the combo
        // selects.
        SeedReading(program.SeedCustomer("पच्चीस " + tag), year, 1, 100, 125, 0);
        SeedReading(program.SeedCustomer("पाँच " + tag), year, 1, 100, 105, 1);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
                { ["ReportTypeComboBox"] = "1", ["FiscalYearsComboBox"] = year.ToString(), ["MonthsComboBox"] = "4", ["UnitFrom"] = "20", ["UnitTo"] = "30" });

            // The 20–30 range keeps the 25-unit reading and drops the 5-unit one.
            Assert.Contains("पच्चीस " + tag, Rows(report));
            Assert.DoesNotContain("पाँच " + tag, Rows(report));
            Assert.Equal("UnitConsumptionReport", report.Document.QuerySelector("h2.rv-name").TextContent);
            // A reversed range, 30 to 20, brings an alert instead of a report.
            Assert.Contains("कृपया खपत यूनिट सम्मको अंक", browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
                { ["ReportTypeComboBox"] = "1", ["FiscalYearsComboBox"] = year.ToString(), ["MonthsComboBox"] = "4", ["UnitFrom"] = "30", ["UnitTo"] = "20" }).Script);
        }
        finally
        {
            RemoveReadings(year);
        }
    }

    [Fact]
    public void WardwiseUnitConsumptionTotalsEachMonthAndWard()
    {
        string tag = Unique();
        int year = SeedYear("वडा खपत " + tag);
        // 10 and 15 units in MonthId 2, which the report shows as भदौ.
        SeedReading(program.SeedCustomer("क " + tag), year, 2, 0, 10, 0);
        SeedReading(program.SeedCustomer("ख " + tag), year, 2, 0, 15, 1);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
                { ["ReportTypeComboBox"] = "2", ["FiscalYearsComboBox"] = year.ToString(), ["AllMonthsCheckBox"] = "on" });

            Assert.Equal("UnitConsumptionWardAreaWiseReportYearly", report.Document.QuerySelector("h2.rv-name").TextContent);
            Assert.Contains("भदौ", Rows(report));
            // The two readings add up to 25 units in ward area 3 over 2 customers, whatever their
            // payment status.
            Assert.Equal(25.0, Convert.ToDouble(program.Scalar("SELECT TotalUnit FROM TempUnitConsumption WHERE FiscalYearId=@Y AND MonthId=2 AND WardAreaNumber=3;", ("@Y", year))));
            Assert.Equal(2, Convert.ToInt32(program.Scalar("SELECT TotalCustomers FROM TempUnitConsumption WHERE FiscalYearId=@Y AND MonthId=2;", ("@Y", year))));

            // Another user's report of another year leaves this user's rows as they were.
            var other = OtherUser(tag);
            // Another user builds the same report for year 1.
            other.Post(other.Get("/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx"), "ShowReportButton", values: new Dictionary<string, string>
                { ["ReportTypeComboBox"] = "2", ["FiscalYearsComboBox"] = "1", ["AllMonthsCheckBox"] = "on" });
            // Loading this user's report again still shows this year's name, so the staged rows
            // are kept apart per user.
            Assert.Contains("वडा खपत " + tag, Rows(browser.Get(report.Url.PathAndQuery)));
        }
        finally
        {
            RemoveReadings(year);
        }
    }

    [Fact]
    public void UnitwiseConsumptionCountsCustomersAndDuesOfEachTariffSlab()
    {
        string tag = Unique();
        int year = SeedYear("स्ल्याब " + tag);
        int pipe = Convert.ToInt32(program.Scalar("INSERT INTO PipeSizes(Name) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "पाइप " + tag)));
        // One slab, 0 to 50 units at 10 per unit, for tap type 1 and the new pipe size in this
        // year.
        program.Execute(@"INSERT INTO UnitTariffSettings(OrderId, FiscalYearId, TapTypeId, PipeSizeId, ChargeType, StartingUnit, EndingUnit, RatePerUnit)
            SELECT 1, @Y, 1, @P, N'प्रतियुनिट', 0, 50, 10;", ("@Y", year), ("@P", pipe));
        int unpaid = program.SeedCustomer("स्ल्याब क " + tag);
        int paid = program.SeedCustomer("स्ल्याब ख " + tag);
        program.Execute("UPDATE CustomersInfo SET PipeSizeId=@P WHERE CustomerId IN (@A, @B);", ("@P", pipe), ("@A", unpaid), ("@B", paid));
        // 20 units unpaid and 30 units paid, both in MonthId 3, which month 6 of the combo
        // selects.
        SeedReading(unpaid, year, 3, 0, 20, 0);
        SeedReading(paid, year, 3, 0, 30, 1);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/CustomersInfo/Reports/UnitConsumptionReport.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
                { ["ReportTypeComboBox"] = "4", ["FiscalYearsComboBox"] = year.ToString(), ["MonthsComboBox"] = "6", ["UnitFrom"] = "0", ["UnitTo"] = "0" });

            Assert.Equal("UnitWiseConsumptionReport", report.Document.QuerySelector("h2.rv-name").TextContent);
            Assert.Contains("पाइप " + tag, Rows(report));
            // Both customers count and their units add up, 20 + 30 = 50, but the due is 300, the
            // TotalAmount of the unpaid reading alone.
            Assert.Equal(2, Convert.ToInt32(program.Scalar("SELECT TotalCustomers FROM TempUnitwiseConsumption WHERE PipeSizeName=@N;", ("@N", "पाइप " + tag))));
            Assert.Equal(50.0, Convert.ToDouble(program.Scalar("SELECT TotalUnit FROM TempUnitwiseConsumption WHERE PipeSizeName=@N;", ("@N", "पाइप " + tag))));
            Assert.Equal(300.0, Convert.ToDouble(program.Scalar("SELECT TotalDueAmount FROM TempUnitwiseConsumption WHERE PipeSizeName=@N;", ("@N", "पाइप " + tag))));
        }
        finally
        {
            // The slab is deleted first because RemoveYear would otherwise move it to year 1.
            program.Execute("DELETE FROM UnitTariffSettings WHERE PipeSizeId=@P;", ("@P", pipe));
            RemoveReadings(year);
        }
    }

    [Fact]
    public void PaymentStatusReportListsUnpaidBillsOfTheMonthRange()
    {
        string tag = Unique();
        int year = SeedYear("भुक्तानी " + tag);
        SeedReading(program.SeedCustomer("नतिरेको " + tag), year, 2, 0, 10, 0);
        SeedReading(program.SeedCustomer("तिरेको " + tag), year, 2, 0, 10, 1);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/CustomersInfo/Reports/PaymentStatusReport.aspx");
            var fields = new Dictionary<string, string> { ["FiscalYearsComboBox"] = year.ToString(), ["MonthsFromComboBox"] = "04", ["MonthsToComboBox"] = "06" };
            // Without a payment type, the page only alerts.
            Assert.Contains("कृपया भुक्तानीको अवस्था छान्नुहोस्", browser.Post(page, "ShowReportButton", values: fields).Script);

            // Type 1 lists unpaid bills, so only the status-0 reading of MonthId 2, inside months
            // 04–06, appears.
            fields["PaymentTypeComboBox"] = "1";
            var report = browser.Post(page, "ShowReportButton", values: fields);
            Assert.Contains("नतिरेको " + tag, Rows(report));
            // The paid name is a substring of the unpaid one, so the unpaid name is cut out before
            // checking that the paid one is absent.
            Assert.DoesNotContain("तिरेको " + tag, Rows(report).Replace("नतिरेको " + tag, ""));
            Assert.Equal("PaymentStatusReport", report.Document.QuerySelector("h2.rv-name").TextContent);
        }
        finally
        {
            RemoveReadings(year);
        }
    }

    [Fact]
    public void ElectionListWithDuesClearListsCustomersWhoPaidThatMonth()
    {
        string tag = Unique();
        int year = SeedYear("निर्वाचन " + tag);
        int paid = program.SeedCustomer("चुक्ता " + tag);
        SeedReading(paid, year, 1, 0, 10, 1);
        SeedReading(program.SeedCustomer("बक्यौता " + tag), year, 1, 0, 10, 0);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/Election/ElectionNameList.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
            {
                ["ReportTypeComboBox"] = "1", ["DuesClearCheckbox"] = "on", ["FiscalYearsComboBox"] = year.ToString(), ["MonthsComboBox"] = "04",
                ["WardAreaTypeComboBox"] = "1", ["ShowAllWardCheckBox"] = "on", ["ShowAllTapUsageCheckbox"] = "on",
                ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "04", ["NepaliDateBSDateFrom"] = "01",
            });

            Assert.Equal("CustomerListForElectionDuesClear", report.Document.QuerySelector("h2.rv-name").TextContent);
            Assert.Contains("चुक्ता " + tag, Rows(report));
            Assert.DoesNotContain("बक्यौता " + tag, Rows(report));
            // The report stages its rows in TempCustomerICard, with one row for the paid customer.
            Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM TempCustomerICard WHERE CustomerId=@C;", ("@C", paid))));
        }
        finally
        {
            RemoveReadings(year);
        }
    }

    [Fact]
    public void EligibleVoterListLeavesOutCustomersWithDuesOrWithoutPhoto()
    {
        string tag = Unique();
        int year = SeedYear("मतदाता " + tag);
        int eligible = program.SeedCustomer("योग्य " + tag);
        int owing = program.SeedCustomer("बाँकी " + tag);
        int noPhoto = program.SeedCustomer("फोटो नभएको " + tag);
        // The two customers with photos share one stored photo, and the third gets NULL. All three
        // move to ward 9, with a tap installed in 2020.
        program.Execute(@"INSERT INTO PhotoStorages(Photo) SELECT 0x0102; DECLARE @P int = SCOPE_IDENTITY();
            UPDATE CustomersInfo SET TapInstallationDateAD='2020-01-01', WardNumber=@W, PhotoStorageId=CASE WHEN CustomerId=@N THEN NULL ELSE @P END
            WHERE CustomerId IN (@A, @B, @N);", ("@W", 9), ("@A", eligible), ("@B", owing), ("@N", noPhoto));
        SeedReading(eligible, year, 1, 0, 10, 1);
        SeedReading(owing, year, 1, 0, 10, 0);
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/Election/ElectionNameList2.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
            {
                ["WardAreaTypeComboBox"] = "1", ["WardNumberComboBox"] = "9", ["FiscalYearsComboBox"] = year.ToString(), ["MonthsComboBox"] = "04",
                ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "04", ["NepaliDateBSDateFrom"] = "01",
                ["CashPaidYearBS"] = "2083", ["CashPaidMonthBS"] = "04", ["CashPaidDateBS"] = "01",
            });

            string rows = Rows(report);
            // Only the customer with a photo and a paid reading is listed.
            Assert.Contains("योग्य " + tag, rows);
            Assert.DoesNotContain("बाँकी " + tag, rows);
            Assert.DoesNotContain("फोटो नभएको " + tag, rows);
            Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM TempCustomerICard WHERE CustomerId=@C;", ("@C", eligible))));
        }
        finally
        {
            // Puts the three customers back in ward 3.
            program.Execute("UPDATE CustomersInfo SET WardNumber=3 WHERE CustomerId IN (@A, @B, @N);", ("@A", eligible), ("@B", owing), ("@N", noPhoto));
            RemoveReadings(year);
        }
    }

    [Fact]
    public void WaterProductionIsComparedWithUnitsBilledAndCharted()
    {
        string tag = Unique();
        int year = SeedYear("उत्पादन " + tag);
        // 40 units billed in MonthId 2.
        SeedReading(program.SeedCustomer("वितरण " + tag), year, 2, 0, 40, 0);
        // One pump log of the year, producing 1600 − 1000 = 600 units.
        program.Execute(@"INSERT INTO PumpingStations(StationName) SELECT @N; DECLARE @S int = SCOPE_IDENTITY();
            INSERT INTO PumpLogs(PumpingStationId, FiscalYearId, DateAD, DateBS, PowerSource, ProductionPreviousUnit, ProductionCurrentUnit)
            SELECT @S, @Y, GETDATE(), '2083/04/10', N'1', 1000, 1600;", ("@N", "स्टेशन " + tag), ("@Y", year));
        try
        {
            var browser = program.SignIn();
            var page = browser.Get("/Sites/DataAnalysis/WaterProductionDistribution.aspx");
            var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = year.ToString() });

            Assert.Equal("WaterProductionDistribution", report.Document.QuerySelector("h2.rv-name").TextContent);
            Assert.Contains("भदौ", Rows(report));
            // The 600 produced units land in the MonthId 2 row, beside the 40 billed units.
            Assert.Equal(600.0, Convert.ToDouble(program.Scalar("SELECT TotalProductionUnit FROM TempUnitConsumption WHERE MonthId=2;")));

            // The chart page calls getChartData from its script; the test then calls that page
            // method itself.
            var chart = browser.Post(report, "ChartBarMenuItem");
            Assert.Contains("getChartData", chart.Html);
            // POSTs JSON to the page method for report WPD and user session 1. The answer's d
            // array holds each series as a string.
            var answer = browser.Fetch(HttpMethod.Post, "/Sites/Charts/DualChart.aspx/getChartData",
                JsonContent.Create(new { reportType = "WPD", userSessionId = "1" }));
            var series = JsonNode.Parse(answer.Content.ReadAsStringAsync().Result)["d"].AsArray();
            // Series 0 holds the month names, series 1 the production (600) and series 3 the
            // billed units (40).
            Assert.Equal("['भदौ']", (string)series[0]);
            Assert.Equal("[600]", (string)series[1]);
            Assert.Equal("[40]", (string)series[3]);

            // Another user's report of another year leaves this user's report and chart as they were.
            var other = OtherUser(tag);
            // Another user runs the report for year 1, and this user's report still shows its own
            // year.
            other.Post(other.Get("/Sites/DataAnalysis/WaterProductionDistribution.aspx"), "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1" });
            Assert.Contains("उत्पादन " + tag, Rows(browser.Get(report.Url.PathAndQuery)));
        }
        finally
        {
            // Pump logs are deleted before their station; RemoveReadings then deletes the readings
            // and the year.
            program.Execute("DELETE FROM PumpLogs WHERE FiscalYearId=@Y; DELETE FROM PumpingStations WHERE StationName=@N;", ("@Y", year), ("@N", "स्टेशन " + tag));
            RemoveReadings(year);
        }
    }
}
