/*
 * Exercises the meter-reading pages through a signed-in Browser and checks the scripts, HTML,
 * reports and database rows they produce. Most tests start from CustomerWithReading, which builds
 * its own tariff, customer and first reading. They then use SelectReading to set up the list's row
 * selection before calling the list's Edit or ConfirmBox direct methods. Some state is written
 * straight through the fixture's SQL: payment status, a later reading, log rows, reader users and
 * the reading app's URL. Bills follow the helper's slabs, so the expected totals can be worked out
 * by hand.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Meter-reading jobs: correcting and deleting a reading from the readings list, the readers' log
// report, posting forced readings to the reading app, the reading route and the read-out dates.
[Collection("Program")]
public class MeterReadingTests(ProgramFixture program)
{
    // A customer on tap type 1 and a new pipe size whose slabs are 0-10 flat 100, 11-20 at 15, 21+ at 20,
    // with a first reading of `unit` (billed by the slabs); returns the customer, code and reading ids.
    private (int Id, string Code, int ReadingId) CustomerWithReading(Browser browser, string unit)
    {
        // Each call creates a new pipe size, so the tariff gets its own slabs and other tap type 1
        // rates do not change the bill.
        string pipeName = "पाईप " + Unique();
        var settings = browser.Get("/Sites/Billing/GeneralSettings/GeneralSettingAddModify.aspx?formType=AddForm");
        browser.Post(settings, "AddNewButton", values: new Dictionary<string, string> { ["SettingsTypeComboBox"] = "PipeSize", ["SettingNameTextField"] = pipeName });
        // The pipe size's id is read back by its unique name and is used for both the tariff and
        // the customer.
        string pipe = program.Scalar("SELECT Id FROM PipeSizes WHERE Name=@Name;", ("@Name", pipeName)).ToString();
        var tariff = browser.Get("/Sites/Billing/BillRateSettings/BillRateSettingAddModify.aspx?formType=AddForm");
        // Tap type and then pipe size are chosen on the tariff form by select events, each posted
        // on the page the previous post returned.
        tariff = browser.Post(tariff, "TapTypesComboBox", "select", new Dictionary<string, string> { ["TapTypesComboBox"] = "1" });
        tariff = browser.Post(tariff, "PipeSizesComboBox", "select", new Dictionary<string, string> { ["PipeSizesComboBox"] = pipe });
        // Each Save adds one slab, given by its upper unit and its rate. Reusing the returned page
        // keeps every slab on the same tap type and pipe size.
        foreach (var (to, rate) in new[] { ("10", "100"), ("20", "15"), ("1000", "20") })
            tariff = browser.Post(tariff, "__DirectMethod", "Save", new Dictionary<string, string> { ["UnitToField"] = to, ["RatePerUnitField"] = rate }, new object[0]);

        string name = "ग्राहक " + Unique();
        var customer = browser.Get("/Sites/CustomersInfo/CustomerAddModify.aspx?formType=AddForm");
        browser.Post(customer, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["TapTypeComboBox"] = "1", ["TapUsageComboBox"] = "1", ["PipeSizeComboBox"] = pipe, ["CustomerNameNepaliTextField"] = name,
            ["GenderComboBox"] = "1", ["CategoryComboBox"] = "2", ["WardNumberField"] = "3", ["ToleNameTextField"] = "टोल",
            ["VDCMunicipalityNameTextField"] = "नगर", ["DistrictNameComboBox"] = "30",
        }, new object[0]);
        int id = Convert.ToInt32(program.Scalar("SELECT CustomerId FROM CustomersInfo WHERE CustomerName=@Name;", ("@Name", name)));
        // The tap status is set to 1 in the database before the reading is entered, replacing the
        // status the add form gives.
        program.Execute("UPDATE CustomersInfo SET TapStatusId=1 WHERE CustomerId=@Id;", ("@Id", id));
        string code = program.Scalar("SELECT CustomerCode FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id)).ToString();

        var form = browser.Get("/Sites/Billing/MeterReading/MeterReadingEntryAddModify.aspx?formType=AddForm");
        // values keeps growing and is resent on each post, so the later events still carry the
        // code, the fiscal year and the user.
        var values = new Dictionary<string, string> { ["CustomerCodeTextField"] = code, ["FiscalYearsComboBox"] = "1", ["UsersComboBox"] = "1" };
        form = browser.Post(form, "CustomerCodeTextField", "blur", values);
        values["CurrentUnitField"] = unit;
        values["NewEntryCheckBox"] = "on";
        // For this fresh customer the first reading counts from zero, so unit 25 bills 100 + 15 ×
        // 10 + 20 × 5 = 350.
        form = browser.Post(form, "NewEntryCheckBox", "check", values);
        form = browser.Post(form, "CurrentUnitField", "blur", values);
        browser.Post(form, "__DirectMethod", "Save", values, new object[0]);
        // The fresh customer has exactly this one reading, so its id is found by customer id.
        int readingId = Convert.ToInt32(program.Scalar("SELECT MeterReadingEntryId FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id)));
        return (id, code, readingId);
    }

    // The readings list with the customer's reading selected, as a row click leaves it.
    private (Page List, Dictionary<string, string> Selected) SelectReading(Browser browser, string code, int readingId, string paymentStatus = "0")
    {
        var list = browser.Get("/Sites/Billing/MeterReading/MeterReadingsList.aspx");
        // The list is filled by ListAllRecords filtered by code and fiscal year, so the selected
        // row is on the page being posted.
        list = browser.Post(list, "__DirectMethod", "ListAllRecords", new Dictionary<string, string> { ["CustomerCodeTextField"] = code, ["FiscalYearsComboBox"] = "1" }, new object[0]);
        // Callers pass paymentStatus "1" when the reading is paid, so the selection matches what
        // the database holds.
        return (list, new Dictionary<string, string>
        {
            ["SelectedDataIdHiddenField"] = readingId.ToString(), ["CustomerCodeHiddenField"] = code, ["PaymentStatusHiddenField"] = paymentStatus,
        });
    }

    [Fact]
    public void ModifyingAReadingRecomputesTheBill()
    {
        var browser = program.SignIn();
        var (id, code, readingId) = CustomerWithReading(browser, "25");
        var (list, selected) = SelectReading(browser, code, readingId);
        // Edit on an unpaid reading with no later reading replies with a script that opens the
        // full modify form.
        var edit = browser.Post(list, "__DirectMethod", "Edit", selected, new object[0]);
        Assert.Contains("MeterReadingEntryModify.aspx", edit.Script);
        Assert.Contains("EditFullForm", edit.Script);

        var form = browser.Get($"/Sites/Billing/MeterReading/MeterReadingEntryModify.aspx?formType=EditFullForm&selectedId={readingId}");
        Assert.Equal(code, form.Value("CustomerCodeTextField"));
        Assert.Equal("25", form.Value("CurrentUnitField"));
        // Blurring the unit field with 30 recomputes consumption on the page. The previous unit is
        // 0 for a first reading, so the total is 30 units.
        form = browser.Post(form, "CurrentUnitField", "blur", new Dictionary<string, string> { ["CurrentUnitField"] = "30" });
        Assert.Equal("30", form.Value("TotalUnitTextField"));
        var saved = browser.Post(form, "SaveButton", values: new Dictionary<string, string> { ["CurrentUnitField"] = "30" });
        Assert.Contains("मिटर रिडिङ्ग अंक सम्पादन गरीएको छ", saved.Script);
        // 100 + 15 x 10 + 20 x 10.
        Assert.Equal(450.0, Convert.ToDouble(program.Scalar("SELECT TotalAmount FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId))));
        // CurrentUnit itself is rewritten, not only the total.
        Assert.Equal(30.0, Convert.ToDouble(program.Scalar("SELECT CurrentUnit FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void APaidReadingCannotBeEditedOrDeleted()
    {
        var browser = program.SignIn();
        var (_, code, readingId) = CustomerWithReading(browser, "12");
        // The reading is marked paid in the database and "1" is passed for the row, so both list
        // actions must refuse it.
        program.Execute("UPDATE MeterReadingEntries SET PaymentStatus=1 WHERE MeterReadingEntryId=@R;", ("@R", readingId));
        var (list, selected) = SelectReading(browser, code, readingId, "1");
        var edit = browser.Post(list, "__DirectMethod", "Edit", selected, new object[0]);
        Assert.Contains("भुक्तानी भईसकेको छ", edit.Script);
        // The refusal carries no modify-form URL.
        Assert.DoesNotContain("MeterReadingEntryModify.aspx", edit.Script);
        // ConfirmBox is the list's delete step. For a paid reading it refuses, and its script
        // holds no call to DeleteButton_Click.
        var delete = browser.Post(list, "__DirectMethod", "ConfirmBox", selected, new object[0]);
        Assert.Contains("भुक्तानी भईसकेको छ", delete.Script);
        Assert.DoesNotContain("DirectMethods.DeleteButton_Click", delete.Script);
    }

    [Fact]
    public void DeletingAReadingAsksForThePasswordAndReversesIt()
    {
        var browser = program.SignIn();
        var (id, code, readingId) = CustomerWithReading(browser, "18");
        var (list, selected) = SelectReading(browser, code, readingId);
        // Deleting takes three steps: ConfirmBox asks, DeleteButton_Click opens the confirmation
        // window for MeterReadingDelete, and that window's SaveButton checks the credentials and
        // deletes.
        var confirm = browser.Post(list, "__DirectMethod", "ConfirmBox", selected, new object[0]);
        Assert.Contains("DeleteButton_Click", confirm.Script);
        var opened = browser.Post(confirm, "__DirectMethod", "DeleteButton_Click", selected, new object[0]);
        Assert.Contains("/Sites/Core/ConfirmationWindow.aspx", opened.Script);
        Assert.Contains("MeterReadingDelete", opened.Script);

        // The window gets the reading id and the customer code in its query string.
        var window = browser.Get($"/Sites/Core/ConfirmationWindow.aspx?formType=MeterReadingDelete&selectedId={readingId}&customerCode={code}");
        // A wrong password is refused and the reading stays.
        var refused = browser.Post(window, "SaveButton", values: new Dictionary<string, string> { ["UserNameTextField"] = "admin", ["PasswordTextField"] = "wrong" });
        Assert.Contains("पासवर्ड मिलेन", refused.Script);
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId))));

        var deleted = browser.Post(window, "SaveButton", values: new Dictionary<string, string> { ["UserNameTextField"] = "admin", ["PasswordTextField"] = "admin" });
        Assert.Contains("पूर्ण रुपमा हटाईएको छ", deleted.Script);
        // With the right credentials the reading row is gone.
        Assert.Equal(0L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId))));
        // The reversal leaves exactly one COAR row for the customer, marked clear with a zero
        // advance.
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM COAR WHERE CustomerId=@Id AND IsClear=1 AND AdvanceAmount=0;", ("@Id", id))));
    }

    [Fact]
    public void ReadingLogReportShowsEachReadersDay()
    {
        var browser = program.SignIn();
        string reader = "रिडर " + Unique();
        // The reader is added straight to Users with a unique user name, and its full name is what
        // finds the report row.
        program.Execute("INSERT INTO Users (UserName, FullName, Password, RoleId, Status) VALUES (@U, @F, '', 1, 1);", ("@U", "r" + Unique()), ("@F", reader));
        int readerId = Convert.ToInt32(program.Scalar("SELECT UserId FROM Users WHERE FullName=@F;", ("@F", reader)));
        var today = DateTime.Today;
        // Three log rows for today are given as hours after midnight: 9.25 is 09:15, 12.0 is 12:00
        // and 16.5 is 16:30. They have modes 2, 1 and 1 and customer counts 0, 40 and 85.
        foreach (var (time, mode, count) in new[] { (9.25, 2, 0), (12.0, 1, 40), (16.5, 1, 85) })
            program.Execute("INSERT INTO MeterReadingLogs (MeterReaderId, ReadingDateAD, ReadingDateBS, LogTime, LogMode, CustomerNumber) VALUES (@R, @D, N'', @T, @M, @C);",
                ("@R", readerId), ("@D", today), ("@T", today.AddHours(time)), ("@M", mode), ("@C", count));

        var page = browser.Get("/Sites/Billing/MeterReading/MeterReadingLog.aspx");
        // The report is shown with the page's default filters and is served from a URL carrying
        // RT=1.
        var report = browser.Post(page, "ShowReportButton");
        Assert.Contains("RT=1", report.Url.Query);
        Assert.Equal("MeterReadingLogs", report.Document.QuerySelector("h2.rv-name").TextContent.Trim());
        // Exactly one DataSet1 row may belong to the new reader, so the three logs are shown as
        // one line.
        var row = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Single(r => r.TextContent.Contains(reader));
        // The row shows the earliest time, 09:15, the latest, 16:30, and the count 85 from the
        // latest log; 12:00 and 40 are not checked.
        Assert.Contains("09:15", row.TextContent);
        Assert.Contains("16:30", row.TextContent);
        Assert.Contains("85", row.TextContent);
    }

    [Fact]
    public void ForcedReadingsArePostedToTheReadingApp()
    {
        var browser = program.SignIn();
        var (_, code, _) = CustomerWithReading(browser, "21");
        // The reading app URL is set to the fixture's endpoint with /PostReading removed, so the
        // page adds that path itself.
        program.Execute("UPDATE OrganizationInfo SET ApiURL=@U;", ("@U", program.MeterApiUrl.Replace("/PostReading", "")));

        var page = browser.Get("/Sites/Billing/MeterReading/MeterReadingAvgPreviousPost.aspx");
        // Post type 2 is chosen by a select event before any unit is entered.
        page = browser.Post(page, "ReadingPostTypeComboBox", "select", new Dictionary<string, string> { ["ReadingPostTypeComboBox"] = "2" });
        // An empty unit is refused before any confirmation.
        var empty = browser.Post(page, "__DirectMethod", "ConfirmBox", new Dictionary<string, string> { ["UnitField"] = "" }, new object[0]);
        Assert.Contains("कृपया खपत युनिट हाल्नुहोस्", empty.Script);
        var confirm = browser.Post(page, "__DirectMethod", "ConfirmBox", new Dictionary<string, string> { ["UnitField"] = "7" }, new object[0]);
        Assert.Contains("ReadingPostButton_Click", confirm.Script);
        // The post adds 7 units of consumption to the last reading of 21, so 28 is recorded as
        // ReadingUnit and flagged as posted.
        var posted = browser.Post(confirm, "__DirectMethod", "ReadingPostButton_Click", new Dictionary<string, string> { ["UnitField"] = "7" }, new object[0]);
        Assert.Contains("मिटर रिडिङ्ग पोष्ट भएको छ", posted.Script);
        Assert.Equal(28.0, Convert.ToDouble(program.Scalar("SELECT ReadingUnit FROM TempReadingPostFromApi WHERE CustomerCode=@C AND IsPosted=1;", ("@C", code))));
        // The log file in the fixture's data folder must show a request carrying this customer's
        // code.
        Assert.Contains($"CustomerCode={code}", File.ReadAllText(Path.Combine(program.DataDir, "meter-readings.log")));
    }

    [Fact]
    public void ACustomerIsPlacedAfterItsNeighbourInTheReadingRoute()
    {
        var browser = program.SignIn();
        var (id, code, _) = CustomerWithReading(browser, "5");
        // Both customers get readings, and the neighbour, added second, sits later on the route.
        var (neighbourId, neighbourCode, _) = CustomerWithReading(browser, "5");
        long neighbourSN = Convert.ToInt64(program.Scalar("SELECT MeterReadingSN FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", neighbourId)));

        var page = browser.Get("/Sites/Billing/MeterReading/MeterReadingSNEntry.aspx");
        page = browser.Post(page, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = code });
        page = browser.Post(page, "NeighbourCustomerCodeTextField", "blur", new Dictionary<string, string> { ["NeighbourCustomerCodeTextField"] = neighbourCode });
        // Save takes no values because the code and neighbour blurs already loaded both customers.
        var saved = browser.Post(page, "__DirectMethod", "Save", null, new object[0]);
        // Here the confirmation appears in the reply's HTML, not in its script.
        Assert.Contains("मिटर रिडिङ्ग क्र.सं. सम्पादन गरीएको छ", saved.Html);
        // The neighbour was added after the customer, so the customer moves up to the neighbour's place.
        Assert.Equal(neighbourSN, Convert.ToInt64(program.Scalar("SELECT MeterReadingSN FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void ReadOutDatesAreListedPerWardAndSaved()
    {
        var browser = program.SignIn();
        // A random ward from 1000 to 99999, unlike the wards 3, 4 and 7 the other tests use, gives
        // a ward with no reading-date row yet.
        int ward = Random.Shared.Next(1000, 100000);
        // A bare customer is inserted for that ward with code ward × 10 and the next free route
        // place, MAX(MeterReadingSN) + 1, or 1 on an empty table.
        program.Execute("INSERT INTO CustomersInfo (CustomerCode, CustomerName, WardNumber, MeterReadingSN) SELECT @C, N'वडा ग्राहक', @W, ISNULL(MAX(MeterReadingSN), 0) + 1 FROM CustomersInfo;", ("@C", ward * 10L), ("@W", ward));

        var page = browser.Get("/Sites/Billing/MeterReading/MeterReadingDateSettings.aspx");
        // Listing by type 1 is expected to produce the ward's MeterReadingDate row with IsArea 0,
        // which the next query must find.
        page = browser.Post(page, "ListButton", values: new Dictionary<string, string> { ["TypeComboBox"] = "1" });
        int id = Convert.ToInt32(program.Scalar("SELECT Id FROM MeterReadingDate WHERE Number=@W AND IsArea=0;", ("@W", ward)));
        // The grid's store is read as JSON from the ReadingDateStore field. Its rows sit under r,
        // and the row to edit is picked by its Id.
        var store = System.Text.Json.Nodes.JsonNode.Parse(page.Value("ReadingDateStore"));
        var rows = store["r"].AsArray();
        int index = rows.Select((r, i) => (r, i)).Single(x => (int)x.r["Id"] == id).i;
        rows[index]["ReadingDate"] = 15;
        // m is set to a one-element array holding that row's index, and the whole store is then
        // posted back as the Save value.
        store["m"] = new System.Text.Json.Nodes.JsonArray(index);
        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["ReadingDateStore"] = store.ToJsonString() }, new object[0]);
        Assert.Contains("मिटर रिडिङ्ग मिति सेटिङ्ग सदर गरीएको छ", saved.Script);
        // The ward's read-out day is stored as 15.
        Assert.Equal(15L, Convert.ToInt64(program.Scalar("SELECT ReadingDate FROM MeterReadingDate WHERE Id=@Id;", ("@Id", id))));

        // RemoveMeterReadingDate takes the row id as its only argument and deletes the row
        // outright.
        browser.Post(saved, "__DirectMethod", "RemoveMeterReadingDate", null, new object[] { id.ToString() });
        Assert.Equal(0L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM MeterReadingDate WHERE Id=@Id;", ("@Id", id))));
    }

    [Fact]
    public void AReadingWithALaterOneOnlyTakesANewTapStatus()
    {
        var browser = program.SignIn();
        var (id, code, readingId) = CustomerWithReading(browser, "15");
        // A second reading for the next month is added directly, with month 12 wrapping to 1. Its
        // 15 to 20 units bill 100 + 15 × 5 = 175 under the helper's slabs.
        program.Execute(@"INSERT INTO MeterReadingEntries (MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthId, CustomerId, PreviousUnit, CurrentUnit, TotalAmount)
            SELECT GETDATE(), MeterReadingDateBS, FiscalYearId, CASE WHEN MonthId = 12 THEN 1 ELSE MonthId + 1 END, CustomerId, 15, 20, 175 FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId));
        var (list, selected) = SelectReading(browser, code, readingId);
        // With a later reading present, Edit opens the tap-status-only form and ConfirmBox refuses
        // the delete.
        Assert.Contains("EditTapStatusForm", browser.Post(list, "__DirectMethod", "Edit", selected, new object[0]).Script);
        Assert.Contains("अगाडि महिनाको रिडिङ्ग अंक प्रविष्टि भईसकेको छ", browser.Post(list, "__DirectMethod", "ConfirmBox", selected, new object[0]).Script);

        var form = browser.Get($"/Sites/Billing/MeterReading/MeterReadingEntryModify.aspx?formType=EditTapStatusForm&selectedId={readingId}");
        // On that form the unit field is rendered disabled.
        Assert.True(form.Document.QuerySelector("[name='CurrentUnitField']").HasAttribute("disabled"));
        // Only the tap status is posted; it is stored as 5 while the current unit stays 15.
        var saved = browser.Post(form, "SaveButton", values: new Dictionary<string, string> { ["TapStatusComboBox"] = "5" });
        Assert.Contains("मिटर रिडिङ्ग विवरण सम्पादन गरीएको छ", saved.Script);
        Assert.Equal(5L, Convert.ToInt64(program.Scalar("SELECT TapStatusId FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId))));
        Assert.Equal(15.0, Convert.ToDouble(program.Scalar("SELECT CurrentUnit FROM MeterReadingEntries WHERE MeterReadingEntryId=@R;", ("@R", readingId))));
    }
}
