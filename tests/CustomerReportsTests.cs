/*
 * Checks the customer and election reports by seeding customers straight into the database through
 * program.SeedCustomer, opening each report page in a signed-in browser and reading the rendered
 * report. Every test tags its names with Unique() and, where a ward is involved, picks a random
 * ward. A customer is then asserted to appear or be missing only by name, so rows from other tests
 * cannot match. Most tests first post an empty ShowReportButton to see the page's validation
 * message, then post the real filters and check the rows, the report name, its parameters or the
 * redirect query. Random wards come from Random.Shared.Next(40, 99), which gives 40 to 98.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// The customer reports read from customer and tap data only, and the election lists that need no billing data.
[Collection("Program")]
public class CustomerReportsTests(ProgramFixture program)
{

    /// <summary>
    /// Reads one column of one customer row. The column name is written into the SQL text, so
    /// callers pass fixed column names only.
    /// </summary>
    private object Column(int id, string column) =>
        program.Scalar($"SELECT {column} FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id));

    /// <summary>
    /// The text of the report's DataSet1 table. QuerySelector returns null if the table is missing,
    /// so the call then throws.
    /// </summary>
    private static string Rows(Page report) => report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;

    /// <summary>
    /// The text of the report's parameter list, checked for entries such as the report name and who
    /// prepared it.
    /// </summary>
    private static string Parameters(Page report) => report.Document.QuerySelector("ul.rv-parameters").TextContent;

    private static string ReportName(Page report) => report.Document.QuerySelector("h2.rv-name").TextContent;

    [Fact]
    public void TapPipeTypeReportListsTheChosenTypeAndSize()
    {
        string tag = Unique();
        // Only the first customer matches tap type 2 with pipe size 1. The second has another pipe
        // size, and the third has TapStatusId 7, so it must stay out even though type and size
        // match.
        program.SeedCustomer("आधा " + tag, "TapTypeId=2, PipeSizeId=1, TapUsageId=2");
        program.SeedCustomer("एक " + tag, "TapTypeId=2, PipeSizeId=3, TapUsageId=2");
        program.SeedCustomer("रद्द " + tag, "TapTypeId=2, PipeSizeId=1, TapStatusId=7");
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/TapPipeTypeReport.aspx");

        // With no tap type chosen, the page answers with a validation script and no report.
        Assert.Contains("कृपया धाराको प्रकार छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["TapTypesComboBox"] = "2", ["PipeSizesComboBox"] = "1" });

        string rows = Rows(report);
        Assert.Contains("आधा " + tag, rows);
        Assert.DoesNotContain("एक " + tag, rows);
        Assert.DoesNotContain("रद्द " + tag, rows);
        Assert.Equal("TapPipeTypeReport", ReportName(report));
    }

    [Fact]
    public void WardGenderReportListsOneWardByGender()
    {
        string tag = Unique();
        int ward = Random.Shared.Next(40, 99);
        program.SeedCustomer("महिला " + tag, "WardNumber=@Ward, GenderId=2", ("@Ward", ward));
        program.SeedCustomer("पुरुष " + tag, "WardNumber=@Ward, GenderId=1", ("@Ward", ward));
        // Same gender and a ward one higher, so ward filtering can be told apart from gender
        // filtering.
        program.SeedCustomer("अर्को वडा " + tag, "WardNumber=@Ward, GenderId=2", ("@Ward", ward + 1));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/WardGenderReport.aspx");

        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
        {
            ["ReportTypeComboBox"] = "1", ["WardNumberComboBox"] = ward.ToString(), ["GendersComboBox"] = "2",
        });

        string rows = Rows(report);
        Assert.Contains("महिला " + tag, rows);
        Assert.DoesNotContain("पुरुष " + tag, rows);
        Assert.DoesNotContain("अर्को वडा " + tag, rows);
        Assert.Equal("WardGenderReport", ReportName(report));
    }

    [Fact]
    public void CasteCategoryReportListsOneCategory()
    {
        string tag = Unique();
        program.SeedCustomer("दलित " + tag, "CategoryId=3");
        program.SeedCustomer("मधेसी " + tag, "CategoryId=4");
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/CustomerReportByCasteCategory.aspx");

        Assert.Contains("कृपया जातिय वर्गीकरण छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["CategoryComboBox"] = "3" });

        Assert.Contains("दलित " + tag, Rows(report));
        Assert.DoesNotContain("मधेसी " + tag, Rows(report));
        Assert.Equal("CasteCategoryReport", ReportName(report));
    }

    [Fact]
    public void TapInstallationDateReportListsTodaysTapsInTheReadersRange()
    {
        string tag = Unique();
        // Three customers: installed today, today but with TapStatusId 6, and three days ago. Only
        // the first may be listed.
        int installed = program.SeedCustomer("जडान " + tag, "TapInstallationDateAD=CONVERT(date, GETDATE())");
        program.SeedCustomer("आवेदन " + tag, "TapInstallationDateAD=CONVERT(date, GETDATE()), TapStatusId=6");
        program.SeedCustomer("पुरानो " + tag, "TapInstallationDateAD=DATEADD(day, -3, CONVERT(date, GETDATE()))");
        long sn = Convert.ToInt64(Column(installed, "MeterReadingSN"));
        int reader = Convert.ToInt32(program.Scalar(
            "INSERT INTO Users(RoleId, UserName, Password, FullName) VALUES (1, @Name, 'x', @Name); SELECT SCOPE_IDENTITY();", ("@Name", "रिडर " + tag)));
        // The reader's range runs from sn − 1 to sn + 2, so it contains the installed customer's
        // MeterReadingSN.
        program.Execute("INSERT INTO MeterReadingRangeList(MeterReaderUserId, SNFrom, SNTo) VALUES (@User, @From, @To);",
            ("@User", reader), ("@From", sn - 1), ("@To", sn + 2));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/CustomerReportByTapInstallationDate.aspx");

        Assert.Contains("कृपया मिटर रिडरको नाम छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        // Selecting the reader copies the start of that reader's range into SNFromHiddenField, as
        // the next assertion checks with sn − 1.
        page = browser.Post(page, "MeterReadersComboBox", "select", new Dictionary<string, string> { ["MeterReadersComboBox"] = reader.ToString() });
        Assert.Equal((sn - 1).ToString(), page.Value("SNFromHiddenField"));
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ShowAllWardCheckBox"] = "on" });

        string rows = Rows(report);
        Assert.Contains("जडान " + tag, rows);
        Assert.DoesNotContain("आवेदन " + tag, rows);
        Assert.DoesNotContain("पुरानो " + tag, rows);
        Assert.Equal("TapInstallationDateWiseReport", ReportName(report));
    }

    [Fact]
    public void MeterChangedReportListsTodaysChanges()
    {
        string tag = Unique();
        // One meter change is dated today and one 40 days ago. The default dates on the page must
        // include only today's change.
        int today = program.SeedCustomer("मिटर " + tag), old = program.SeedCustomer("पुरानो मिटर " + tag);
        program.Execute(@"INSERT INTO MeterChangeRecords(MeterChangeDateAD, MeterChangeDateBS, CustomerId, MeterSN, MeterUnit)
            VALUES (CONVERT(date, GETDATE()), N'', @Today, @SN, 55), (DATEADD(day, -40, CONVERT(date, GETDATE())), N'', @Old, N'OLD', 5);",
            ("@Today", today), ("@Old", old), ("@SN", "M-" + tag));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/CustomerReportByMeterChanged.aspx");

        // Month 13 is refused as a date.
        Assert.Contains("कृपया सहि मिति हाल्नुहोस्", browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["NepaliDateBSMonthTo"] = "13" }).Script);
        // Posting with the page's defaults shows the report, and the redirect carries RT=1 in its
        // query.
        var report = browser.Post(page, "ShowReportButton");

        Assert.Contains("M-" + tag, Rows(report));
        Assert.DoesNotContain("पुरानो मिटर " + tag, Rows(report));
        Assert.Contains("RT=1", report.Url.Query);
    }

    [Fact]
    public void TapTransferReportShowsThePreviousOwnersOfACode()
    {
        string tag = Unique();
        int id = program.SeedCustomer("नयाँ धनी " + tag, "TapTransferDateAD=CONVERT(date, GETDATE())");
        string code = Column(id, "CustomerCode").ToString();
        // The earlier owner is stored against the same customer code, so the by-code report links
        // it to the current customer.
        program.Execute("INSERT INTO TapTransferRecords(TapTransferTypeId, CustomerCode, CustomerName) VALUES (1, @Code, @Name);",
            ("@Code", code), ("@Name", "पुरानो धनी " + tag));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/TapTransferReport.aspx");

        // Report type 2 searches by code and lists the earlier owner. Type 1 lists transfers by
        // fiscal year and shows the current owner through today's transfer date, under a different
        // report name.
        var byCode = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ReportTypeComboBox"] = "2", ["CustomerCodeTextField"] = code });
        Assert.Contains("पुरानो धनी " + tag, Rows(byCode));
        Assert.Equal("TapTransferReport", ReportName(byCode));

        var byDate = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ReportTypeComboBox"] = "1", ["FiscalYearsComboBox"] = "1" });
        Assert.Contains("नयाँ धनी " + tag, Rows(byDate));
        Assert.Equal("TapTransferFullReport", ReportName(byDate));
    }

    [Fact]
    public void LocationTransferReportShowsTheOldPlaceWithinTheFiscalYear()
    {
        string tag = Unique();
        int id = program.SeedCustomer("ठाउँसारी " + tag, "ToleName=N'नयाँ टोल'");
        // Stores the old location, with municipality, ward and tole, under the customer's code.
        // The report joins these three into a single place text and shows it next to the current
        // tole.
        program.Execute(@"INSERT INTO TapLocationTransfers(LocationTransferDateAD, CustomerCode, WardNumber, ToleName, VDC_MunicipalityName)
            VALUES ('2026-09-01', @Code, 5, @Tole, N'नगर');", ("@Code", Column(id, "CustomerCode")), ("@Tole", "पुरानो टोल " + tag));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/LocationTransferReport.aspx");
        // The page opens with its own default start year, which the assertion checks.
        Assert.Equal("2083", page.Value("NepaliDateBSYearFrom"));

        // An end year past the fiscal year is refused, so the dates must lie within the chosen
        // fiscal year.
        var outside = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["NepaliDateBSYearTo"] = "2085" });
        Assert.Contains("कृपया मिति यसै आर्थिक वर्षको हाल्नुहोस्", outside.Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1" });

        Assert.Contains("नगर-5, पुरानो टोल " + tag, Rows(report));
        Assert.Contains("नयाँ टोल", Rows(report));
        Assert.Equal("LocationTransferFullReport", ReportName(report));
    }

    [Fact]
    public void TapRepairedReportListsTodaysCompletedRepairs()
    {
        string tag = Unique();
        int done = program.SeedCustomer("बनेको " + tag), open = program.SeedCustomer("नबनेको " + tag);
        // Both repairs are dated today, but only the one with IsCompleted 1 may be listed.
        program.Execute(@"INSERT INTO TapRepairs(CustomerId, ComplainTypeId, RepairDateAD, IsCompleted) VALUES
            (@Done, 1, CONVERT(date, GETDATE()), 1), (@Open, 1, CONVERT(date, GETDATE()), 0);", ("@Done", done), ("@Open", open));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/TapRepairedReport.aspx");

        // With neither an employee nor ShowAllCheckBox, the page refuses. ShowAllCheckBox alone is
        // enough to show the report.
        Assert.Contains("कृपया कर्मचारीको नाम हाल्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ShowAllCheckBox"] = "on" });

        Assert.Contains("बनेको " + tag, Rows(report));
        Assert.DoesNotContain("नबनेको " + tag, Rows(report));
        Assert.Contains("RT=1", report.Url.Query);
    }

    [Fact]
    public void TapRepairLeftReportListsOpenRepairs()
    {
        string tag = Unique();
        int done = program.SeedCustomer("बनेको " + tag), open = program.SeedCustomer("बाँकी " + tag);
        // Both repairs have complaint type 2, and the open one's row must carry the text asserted
        // for that type.
        program.Execute("INSERT INTO TapRepairs(CustomerId, ComplainTypeId, IsCompleted) VALUES (@Done, 2, 1), (@Open, 2, 0);", ("@Done", done), ("@Open", open));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/TapRepairLeftReport.aspx");

        Assert.Contains("कृपया मिटर रिडरको नाम छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ShowAllCheckBox"] = "on" });

        Assert.Contains("बाँकी " + tag, Rows(report));
        Assert.Contains("पानी नआएको", Rows(report));
        Assert.DoesNotContain("बनेको " + tag, Rows(report));
        Assert.Equal("TapRepairLeftReport", ReportName(report));
    }

    [Fact]
    public void UnitDiscountReportListsCustomersWithinTheLimits()
    {
        string tag = Unique();
        program.SeedCustomer("सात " + tag, "DiscountUnit=7");
        program.SeedCustomer("बीस " + tag, "DiscountUnit=20");
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/UnitDiscountReport.aspx");

        // An upper limit below the lower one is refused. 6 to 8 then includes the discount of 7
        // and leaves out 20.
        var refused = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["UnitFrom"] = "9", ["UnitTo"] = "6" });
        Assert.Contains("कृपया खपत यूनिट सम्मको अंक खपत यूनिट देखिको अंक भन्दा बढी हाल्नुहोस्", refused.Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["UnitFrom"] = "6", ["UnitTo"] = "8" });

        Assert.Contains("सात " + tag, Rows(report));
        Assert.DoesNotContain("बीस " + tag, Rows(report));
    }

    [Fact]
    public void NoPhotoListShowsCustomersOfTheWardWithoutAPhoto()
    {
        string tag = Unique();
        int ward = Random.Shared.Next(40, 99);
        // Adds a photo row, so only the second customer has a PhotoStorageId and drops off the
        // no-photo list.
        int photo = Convert.ToInt32(program.Scalar("INSERT INTO PhotoStorages(Photo) VALUES (0x01020304); SELECT SCOPE_IDENTITY();"));
        program.SeedCustomer("बिना फोटो " + tag, "WardNumber=@Ward", ("@Ward", ward));
        program.SeedCustomer("फोटो सहित " + tag, "WardNumber=@Ward, PhotoStorageId=@Photo", ("@Ward", ward), ("@Photo", photo));
        // TapStatusId 3 keeps this customer off the list, even though it has no photo either.
        program.SeedCustomer("बन्द " + tag, "WardNumber=@Ward, TapStatusId=3", ("@Ward", ward));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Election/NoPhotoCustomersList.aspx");

        Assert.Contains("कृपया वडा नं छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["WardNumberComboBox"] = ward.ToString() });

        string rows = Rows(report);
        Assert.Contains("बिना फोटो " + tag, rows);
        Assert.DoesNotContain("फोटो सहित " + tag, rows);
        Assert.DoesNotContain("बन्द " + tag, rows);
        Assert.Contains("ReportName = WardWise", Parameters(report));
        Assert.Contains("ReportPreparedBy = ", Parameters(report));
    }

    [Fact]
    public void MultipleTapRegistrationOpensWithItsReport()
    {
        string tag = Unique();
        // The two customers share a citizenship number and issue date but differ in issue
        // district. The report must not list the number, so these two are not counted as one
        // person with several taps.
        program.SeedCustomer("नागरिक " + tag, "CitizenshipNumber=@No, CitizenshipIssueDistrictId=30, CitizenshipIssueDate=N'2060/01/01'", ("@No", "C-" + tag));
        program.SeedCustomer("अर्को जिल्ला " + tag, "CitizenshipNumber=@No, CitizenshipIssueDistrictId=31, CitizenshipIssueDate=N'2060/01/01'", ("@No", "C-" + tag));
        var browser = program.SignIn();

        // This page opens straight on its report, with no form to post.
        var report = browser.Get("/Sites/Election/MultipleTapRegistration.aspx");

        Assert.Equal("CustomerListForMultipleTapRegistration", ReportName(report));
        Assert.Contains("ReportPreparedBy = ", Parameters(report));
        Assert.DoesNotContain("C-" + tag, Rows(report));
    }

    [Fact]
    public void ElectionNameListListsRunningTapsOfTheWardAndKeepsTheirIds()
    {
        string tag = Unique();
        int ward = Random.Shared.Next(40, 99);
        // Among customers in the same ward, TapStatusId 2 and TapUsageId 2 must each keep a
        // customer off a list filtered on usage 1.
        int running = program.SeedCustomer("सुचारु " + tag, "WardNumber=@Ward, TapInstallationDateAD='2020-01-01'", ("@Ward", ward));
        program.SeedCustomer("बन्द " + tag, "WardNumber=@Ward, TapStatusId=2", ("@Ward", ward));
        program.SeedCustomer("व्यापारिक " + tag, "WardNumber=@Ward, TapUsageId=2", ("@Ward", ward));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Election/ElectionNameList.aspx");

        Assert.Contains("कृपया रिपोर्टको प्रकार छान्नुहोस्", browser.Post(page, "ShowReportButton").Script);
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string>
        {
            ["ReportTypeComboBox"] = "1", ["WardAreaTypeComboBox"] = "1", ["WardNumberComboBox"] = ward.ToString(), ["TapUsagesComboBox"] = "1",
        });

        string rows = Rows(report);
        Assert.Contains("सुचारु " + tag, rows);
        Assert.DoesNotContain("बन्द " + tag, rows);
        Assert.DoesNotContain("व्यापारिक " + tag, rows);
        Assert.Equal("CustomerListForElection", ReportName(report));
        Assert.Contains("ReportType = धारा सुचारु गरेका ग्राहकको सुची", Parameters(report));
        Assert.Contains("TapUsage = घरायसी", Parameters(report));
        // Showing the list also writes exactly one TempCustomerICard row for the listed customer.
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM TempCustomerICard WHERE CustomerId=@Id;", ("@Id", running))));
    }

    [Fact]
    public void ReaderWiseWardReportCountsTheCustomersOfEachReadersWard()
    {
        string tag = Unique();
        int ward = Random.Shared.Next(40, 99);
        int first = program.SeedCustomer("क " + tag, "WardNumber=@Ward", ("@Ward", ward));
        program.SeedCustomer("ख " + tag, "WardNumber=@Ward", ("@Ward", ward));
        long sn = Convert.ToInt64(Column(first, "MeterReadingSN"));
        int reader = Convert.ToInt32(program.Scalar(
            "INSERT INTO Users(RoleId, UserName, Password, FullName) VALUES (1, @Name, 'x', @Name); SELECT SCOPE_IDENTITY();", ("@Name", "रिडर " + tag)));
        // The reader's range covers sn to sn + 1, starting at the first customer's MeterReadingSN.
        program.Execute("INSERT INTO MeterReadingRangeList(MeterReaderUserId, SNFrom, SNTo) VALUES (@User, @From, @To);",
            ("@User", reader), ("@From", sn), ("@To", sn + 1));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/WardGenderReport.aspx");
        // Report type 4 is selected with its own post before the report is shown, so the page is
        // in the reader-wise mode when ShowReportButton is posted with no other values.
        page = browser.Post(page, "ReportTypeComboBox", "select", new Dictionary<string, string> { ["ReportTypeComboBox"] = "4" });

        var report = browser.Post(page, "ShowReportButton");

        Assert.Equal("ReaderwiseWardReport", ReportName(report));
        // Exactly one row may name this reader, and Single throws if there are none or several.
        var row = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Single(r => r.TextContent.Contains("रिडर " + tag));
        // With spaces removed, the row must contain the ward followed by the count 2. For ward 57
        // that is 572.
        Assert.Contains($"{ward}2", row.TextContent.Replace(" ", ""));
    }

    [Fact]
    public void CasteCategoryReportLeavesOutCancelledTaps()
    {
        string tag = Unique();
        program.SeedCustomer("सुचारु " + tag, "CategoryId=5");
        program.SeedCustomer("रद्द " + tag, "CategoryId=5, TapStatusId=7");
        var browser = program.SignIn();
        var page = browser.Get("/Sites/CustomersInfo/Reports/CustomerReportByCasteCategory.aspx");
        // Checking ShowAllCategoryCheckbox lets the report run with no category chosen, and the
        // redirect then carries SA=1.
        page = browser.Post(page, "ShowAllCategoryCheckbox", "check", new Dictionary<string, string> { ["ShowAllCategoryCheckbox"] = "on" });

        var report = browser.Post(page, "ShowReportButton");

        Assert.Contains("SA=1", report.Url.Query);
        Assert.Contains("सुचारु " + tag, Rows(report));
        // Both customers share category 5, but TapStatusId 7 keeps the second off even when all
        // categories are shown.
        Assert.DoesNotContain("रद्द " + tag, Rows(report));
    }
}
