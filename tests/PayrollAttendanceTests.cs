/*
 * End-to-end tests for the payroll and attendance pages, run by signing in, getting each page,
 * posting its buttons with form values, then checking the page's script and stores and the
 * database rows behind them. The helpers insert a job role and staff member directly, seed
 * per-staff particulars values, rewrite a posted grid store, and create a terminal folder whose
 * log files the attendance pages read and write. Every test shares one program fixture and its
 * database through the collection, so names carry a random tag, and sums over a whole month are
 * read back from the database rather than fixed.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace IxtaBex.Tests;

// Payroll (rates, per-staff values, monthly and additional pay slips, payroll vouchers, reports) and
// attendance (leave types and records, shifts, terminals, report), driven through their pages.
[Collection("Program")]
public class PayrollAttendanceTests(ProgramFixture program)
{
    /// <summary>
    /// Six-digit random tag (100000 to 999999) appended to names, so rows from tests sharing the
    /// one database do not clash on name lookups or unique-name rules.
    /// </summary>
    private static string Tag() => Random.Shared.Next(100000, 1000000).ToString();

    // An active permanent staff member: base 30000, grade 3 at 500, in the provident fund and social security tax.
    private int Staff(string name)
    {
        // The job role is inserted first because the staff row refers to it; Scalar returns
        // SCOPE_IDENTITY as a decimal, hence Convert.ToInt32. The pay tests below rely on these
        // figures: 30000 + 3 × 500 = 31500 a month.
        int jobRole = Convert.ToInt32(program.Scalar(
            "INSERT INTO JobRoles(JobRoleName, BaseSalary, GradeRate) SELECT @Name, 30000, 500; SELECT SCOPE_IDENTITY();", ("@Name", "पद " + name)));
        return Convert.ToInt32(program.Scalar(
            @"INSERT INTO StaffsInfo(JobRoleId, RankOrder, StaffName, StaffNameEnglish, Grade, StaffTypeId, AllowKarmachariSanchyeKosh, AllowSasuKar)
              SELECT @JobRole, 1, @Name, @Name, 3, 1, 1, 1; SELECT SCOPE_IDENTITY();", ("@JobRole", jobRole), ("@Name", name)));
    }

    /// <summary>
    /// Seeds one particulars value for one staff member straight into the table the pay slip pages
    /// read when they compute a month or year.
    /// </summary>
    private void Value(int particularsId, int staffId, double value) => program.Execute(
        "INSERT INTO TempPayrollParticularsValue(ParticularsId, StaffId, Value) SELECT @P, @S, @V;", ("@P", particularsId), ("@S", staffId), ("@V", value));

    // A store's posted rows with row `index` edited as `edit` says (and, with save, the client's save() flag).
    private static string Edited(Page page, string store, int index, Action<JsonObject> edit, bool save = false)
    {
        // The store's hidden value is JSON: "r" holds the rows, "m" lists the indexes of modified
        // rows and "s" marks a save; the server takes only rows named in "m", so the edited index
        // is written there as a one-element array.
        var data = JsonNode.Parse(page.Value(store)).AsObject();
        edit(data["r"][index].AsObject());
        data["m"] = new JsonArray(index);
        if (save) data["s"] = 1;
        return data.ToJsonString();
    }

    /// <summary>
    /// Finds the settings row by ParticularsId rather than by position, because the grid order is
    /// not fixed.
    /// </summary>
    [Fact]
    public void PayrollSettingsSaveWritesTheEditedRate()
    {
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Payroll/Settings.aspx");
        var rows = JsonNode.Parse(page.Value("PayrollSettingsStore"))["r"].AsArray();
        // IndexOf gives -1 if no row has ParticularsId 7, and the Edited call would then throw.
        int welfare = rows.Select(r => (int)r["ParticularsId"]).ToList().IndexOf(7);

        // Saving posts the whole grid store with only the welfare row marked modified and its
        // AmountPercentage set to 1.5.
        var saved = browser.Post(page, "SaveButton", values: new Dictionary<string, string>
        {
            ["PayrollSettingsStore"] = Edited(page, "PayrollSettingsStore", welfare, r => r["AmountPercentage"] = 1.5, save: true)
        });

        Assert.Contains("सेटिङ्ग सुरक्षित राखिएको छ", saved.Script);
        Assert.Equal(1.5, program.Scalar("SELECT AmountPercentage FROM PayrollSettings WHERE ParticularsId=7;"));
    }

    /// <summary>
    /// Showing with a particulars choice and a value seeds every active staff member with that
    /// value; saving then stores an edited row.
    /// </summary>
    [Fact]
    public void ParticularsValueEntrySeedsEveryActiveStaffAndSavesEdits()
    {
        string name = "कर्मचारी " + Tag();
        int staffId = Staff(name);
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Payroll/PayrollParticularsValueEntry.aspx");

        // ValueField 500 is the default shown for each staff row, which the next assertion checks
        // for the new staff member.
        var shown = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["ParticularsComboBox"] = "14", ["ValueField"] = "500" });
        var rows = JsonNode.Parse(shown.Value("Store"))["r"].AsArray();
        int mine = rows.Select(r => (int)r["StaffId"]).ToList().IndexOf(staffId);
        Assert.Equal(500, (double)rows[mine]["Value"]);

        // The save posts the same particulars choice again, since the server writes the values
        // under the chosen particulars id.
        var saved = browser.Post(shown, "SaveButton", values: new Dictionary<string, string>
        {
            ["ParticularsComboBox"] = "14",
            ["Store"] = Edited(shown, "Store", mine, r => r["Value"] = 750, save: true)
        });
        Assert.Contains("विवरण सुरक्षित राखिएको छ", saved.Script);
        Assert.Equal(750.0, program.Scalar("SELECT Value FROM TempPayrollParticularsValue WHERE ParticularsId=14 AND StaffId=@S;", ("@S", staffId)));
    }

    [Fact]
    public void PaySlipsAreComputedForTheMonthAndPostedAsAPayrollVoucher()
    {
        // Particulars 24 is given 26 for this staff member, the 26 in the slip arithmetic below,
        // and the account head tied to particulars 17 becomes the voucher line checked at the end.
        string tag = Tag(), name = "कर्मचारी " + tag;
        int staffId = Staff(name);
        Value(24, staffId, 26);
        program.Execute("INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName, PayrollParticularsId) SELECT 4, @Name, 17;", ("@Name", "तलब खर्च " + tag));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Payroll/PaySlipForm.aspx");

        // Showing fiscal year 1, month 3 computes and stores the slips in PaySlips, so the amounts
        // can be read from the table right after.
        var shown = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["MonthsComboBox"] = "3" });
        Assert.Contains(name, shown.Value("PaySlipStore"));
        // (30000 + 3 x 500) / 30 x 26 days; provident fund 10% added, twice that deducted; tax 1% of the rest.
        Assert.Equal(27300m, program.Scalar("SELECT TotalSalary FROM PaySlips WHERE FiscalYearId=1 AND MonthId=3 AND StaffId=@S;", ("@S", staffId)));
        Assert.Equal(5460m, program.Scalar("SELECT ProvidentFundDeduct FROM PaySlips WHERE FiscalYearId=1 AND MonthId=3 AND StaffId=@S;", ("@S", staffId)));
        Assert.Equal(24324.30m, program.Scalar("SELECT GrandTotalSalary FROM PaySlips WHERE FiscalYearId=1 AND MonthId=3 AND StaffId=@S;", ("@S", staffId)));

        // Saving first, then pressing the voucher button, makes the page script open the voucher
        // window with the type, fiscal year and month as arguments.
        var saved = browser.Post(shown, "SaveButton");
        var window = browser.Post(saved, "Voucher1EntryButton");
        Assert.Contains("VType: 'PayrollAutoVoucher1', FYID:'1', MID:'3'", window.Script);

        // The voucher form is opened with those same query arguments, and its journal store
        // carries one line per account head tied to a payroll particulars.
        var voucher = browser.Get("/Sites/Accounts/Vouchers/VoucherAddModify.aspx?formType=AddForm&VType=PayrollAutoVoucher1&FYID=1&MID=3");
        var line = JsonNode.Parse(voucher.Value("JournalVoucherStore"))["r"].AsArray().Single(r => (string)r["AccountHeadName"] == "तलब खर्च " + tag);
        // The expected debit is summed over every slip of the month in PaySlipView, not just this
        // staff member's, because other tests may have stored slips for the same month.
        Assert.Equal(Convert.ToDouble(program.Scalar("SELECT SUM(NetSalary + FestivalAllowanceAdd) FROM PaySlipView WHERE FiscalYearId=1 AND MonthId=3;")),
            (double)line["DebitAmount"]);
    }

    /// <summary>
    /// Once a month's slips are stored, showing it again reads them back instead of recomputing,
    /// until they are deleted.
    /// </summary>
    [Fact]
    public void AStoredMonthIsShownAsStoredUntilItIsDeleted()
    {
        int staffId = Staff("कर्मचारी " + Tag());
        // With 30 the month pays 31500 / 30 × 30 = 31500; changing it to 15 after the first show
        // must not change the stored slip.
        Value(24, staffId, 30);
        var browser = program.SignIn();
        var values = new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["MonthsComboBox"] = "4" };
        var shown = browser.Post(browser.Get("/Sites/Payroll/PaySlipForm.aspx"), "ShowReportButton", values: values);
        program.Execute("UPDATE TempPayrollParticularsValue SET Value=15 WHERE ParticularsId=24 AND StaffId=@S;", ("@S", staffId));

        browser.Post(shown, "ShowReportButton", values: values);
        Assert.Equal(31500m, program.Scalar("SELECT TotalSalary FROM PaySlips WHERE MonthId=4 AND StaffId=@S;", ("@S", staffId)));

        // Delete is called as a direct method with no arguments, posting the same year and month
        // values, and removes every slip of fiscal year 1, month 4.
        var deleted = browser.Post(shown, "__DirectMethod", "DeleteButton_Click", values, Array.Empty<object>());
        Assert.Contains("पूर्ण रुपमा हटाईएको छ", deleted.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM PaySlips WHERE FiscalYearId=1 AND MonthId=4;"));
        browser.Post(deleted, "ShowReportButton", values: values);
        // After deletion the next show recomputes from the new value: 31500 / 30 × 15 = 15750.
        Assert.Equal(15750m, program.Scalar("SELECT TotalSalary FROM PaySlips WHERE MonthId=4 AND StaffId=@S;", ("@S", staffId)));
    }

    [Fact]
    public void AdditionalPaySlipsPayTheAllowancesOfTheYear()
    {
        string name = "कर्मचारी " + Tag();
        int staffId = Staff(name);
        // Particulars 12 gets 1000 and particulars 16 gets 0.5, the medical amount and the half in
        // the expected figures below.
        Value(12, staffId, 1000);
        Value(16, staffId, 0.5);
        var browser = program.SignIn();

        var shown = browser.Post(browser.Get("/Sites/Payroll/AdditionalPaySlipForm.aspx"), "ShowReportButton",
            values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1" });

        Assert.Contains(name, shown.Value("AdditionalPaySlipStore"));
        // Half of 31500 as the additional allowance, plus 1000 medical, less 1% tax on the allowance.
        Assert.Equal(15750m, program.Scalar("SELECT AdditionalAllowance FROM AdditionalPaySlips WHERE StaffId=@S;", ("@S", staffId)));
        // 0.5 × 31500 = 15750, plus 1000 = 16750, less 1% of 15750 (157.50) = 16592.50.
        Assert.Equal(16592.50m, program.Scalar("SELECT GrandTotalSalary FROM AdditionalPaySlips WHERE StaffId=@S;", ("@S", staffId)));
    }

    [Fact]
    public void BankDepositLetterKeepsTheBankAndShowsTheMonthsSlips()
    {
        string tag = Tag(), name = "कर्मचारी " + tag;
        int staffId = Staff(name);
        // The slip is inserted directly with only a grand total, so this test covers the report
        // alone and no slip computation.
        program.Execute("INSERT INTO PaySlips(FiscalYearId, MonthId, StaffId, StaffName, GrandTotalSalary) SELECT 1, 5, @S, @Name, 12345;",
            ("@S", staffId), ("@Name", name));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Payroll/Reports/PaySlipReport.aspx");
        // Report type 2 is the bank deposit letter, which needs a bank name; the first post leaves
        // it empty and must be refused.
        var values = new Dictionary<string, string> { ["ReportTypeComboBox"] = "2", ["FiscalYearsComboBox"] = "1", ["MonthsComboBox"] = "5" };

        var refused = browser.Post(page, "ShowReportButton", values: values);
        Assert.Contains("कृपया बैंकको नाम हाल्नुहोस्", refused.Script);

        values["BankNameTextField"] = "बैंक " + tag;
        values["BankAddressTextField"] = "काठमाडौं";
        // The rendered report carries its name in an h2 and each dataset in a table named by
        // data-name, which the assertions read as text.
        var report = browser.Post(page, "ShowReportButton", values: values);
        Assert.Equal("BankDepositReport", report.Document.QuerySelector("h2.rv-name").TextContent);
        var rows = report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains(name, rows);
        Assert.Contains("12345", rows);
        // The bank name entered on the form is shown through the OrganizationInfo dataset, not the
        // slip rows.
        Assert.Contains("बैंक " + tag, report.Document.QuerySelector("table.rv-data[data-name='OrganizationInfo']").TextContent);
    }

    [Fact]
    public void LeaveHeadingsAreAddedOnceByName()
    {
        string name = "बिदा " + Tag();
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Attendance/LeaveHeadings/LeaveHeadingAddModify.aspx?formType=AddForm");
        var values = new Dictionary<string, string> { ["LeaveHeadingNameTextField"] = name, ["TotalLeavesField"] = "18" };

        // The same name and total are posted twice on the one page: the first adds the heading,
        // the second is refused as already registered, leaving one row.
        Assert.Contains("नयाँ बिदा थपिएको छ", browser.Post(page, "AddNewButton", values: values).Script);
        Assert.Contains("पहिलेनै दर्ता भईसकेको छ", browser.Post(page, "AddNewButton", values: values).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM LeaveHeadings WHERE LeaveHeadingName=@Name;", ("@Name", name)));
        Assert.Contains(name, browser.Get("/Sites/Attendance/LeaveHeadings/LeaveHeadingsList.aspx").Value("Store1"));
    }

    [Fact]
    public void LeaveRecordsTakeAValidDate()
    {
        // Month 13 is out of range, so the first save is refused; the same values with month 5 are
        // then accepted.
        int staffId = Staff("कर्मचारी " + Tag());
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Attendance/LeaveRecords.aspx");
        var values = new Dictionary<string, string>
        {
            ["FiscalYearsComboBox"] = "1", ["StaffsComboBox"] = staffId.ToString(), ["LeaveNameTextField"] = "घर बिदा",
            ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "13", ["NepaliDateBSDate"] = "10"
        };

        Assert.Contains("सहि मिति हाल्नुहोस्", browser.Post(page, "__DirectMethod", "Save", values, Array.Empty<object>()).Script);
        values["NepaliDateBSMonth"] = "5";
        var saved = browser.Post(page, "__DirectMethod", "Save", values, Array.Empty<object>());

        // The store shows the BS date padded as 2083/05/10, and the AD column holds its converted
        // date, 2026-08-26.
        Assert.Contains("2083/05/10", saved.Value("LeaveStore"));
        Assert.Equal(new DateTime(2026, 8, 26), program.Scalar("SELECT DateAD FROM AttendanceLeaveRecords WHERE StaffId=@S;", ("@S", staffId)));
    }

    [Fact]
    public void ShiftsTakeValidTimesAndAreAssignedByDayRange()
    {
        string shift = "सिफ्ट " + Tag();
        int staffId = Staff("कर्मचारी " + Tag());
        var browser = program.SignIn();
        var settings = browser.Get("/Sites/Attendance/Settings.aspx");
        var values = new Dictionary<string, string>
        {
            ["ShiftNameTextField"] = shift, ["EarliestInField"] = "9:00", ["CheckInField"] = "25:00", ["CheckOutField"] = "17:00", ["LatestOutField"] = "18:00"
        };
        Assert.Contains("कृपया सहि चेक ईन समय हाल्नुहोस्", browser.Post(settings, "SaveShiftSettingsButton", values: values).Script);
        values["CheckInField"] = "10:00";
        Assert.Contains(shift, browser.Post(settings, "SaveShiftSettingsButton", values: values).Value("ShiftStore"));
        string shiftId = program.Scalar("SELECT AttendanceShiftId FROM AttendanceShifts WHERE ShiftName=@Name;", ("@Name", shift)).ToString();
        // Edit loads the shift selected through the hidden id field; saving with only a new
        // latest-out time must keep the shift's Status true.
        var edit = browser.Post(settings, "EditButton", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = shiftId });
        browser.Post(edit, "SaveShiftSettingsButton", values: new Dictionary<string, string> { ["LatestOutField"] = "19:00" });
        Assert.Equal(true, program.Scalar("SELECT Status FROM AttendanceShifts WHERE AttendanceShiftId=@Id;", ("@Id", shiftId)));

        var page = browser.Get("/Sites/Attendance/SmartShiftManagement.aspx");
        // Selecting a staff member posts the combo box's select event; with no assignments yet the
        // range starts at day 1.
        var selected = browser.Post(page, "StaffsComboBox", "select", new Dictionary<string, string> { ["StaffsComboBox"] = staffId.ToString() });
        Assert.Equal("1", selected.Value("DateFromField"));
        var assign = new Dictionary<string, string> { ["StaffsComboBox"] = staffId.ToString(), ["ShiftComboBox"] = shiftId, ["DateToField"] = "15" };
        var saved = browser.Post(selected, "SaveButton", values: assign);
        // After days 1 to 15 are assigned, the next range starts at 16, one past the largest
        // DateTo.
        Assert.Equal("16", saved.Value("DateFromField"));
        // DateTo 33 goes past the highest allowed day, so the save is refused and MAX(DateTo)
        // stays at 15.
        assign["DateToField"] = "33";
        Assert.Contains("३२ भन्दा माथिको राख्न मिल्दैन", browser.Post(saved, "SaveButton", values: assign).Script);
        Assert.Equal(15, program.Scalar("SELECT MAX(DateTo) FROM ShiftsManagement WHERE StaffId=@S;", ("@S", staffId)));
    }

    // A terminal (stand-in) at 127.0.0.<n>: a folder under the run's data folder with its punch log.
    private (string Ip, string Folder) Terminal(string log)
    {
        string ip = "127.0.0." + Random.Shared.Next(2, 250);
        string folder = Path.Combine(program.DataDir, "AttendanceDevices", ip);
        Directory.CreateDirectory(folder);
        // GLog.txt holds the punch log the import reads, one "staffId,yyyy-MM-dd HH:mm:ss" line
        // per punch.
        File.WriteAllText(Path.Combine(folder, "GLog.txt"), log);
        return (ip, folder);
    }

    // Fills device 2 in the settings grid (model C at the address), saves it and connects.
    private Page Connect(Browser browser, string ip)
    {
        var page = browser.Get("/Sites/Attendance/Settings.aspx");
        // Device 2 is the grid row at index 1; port, model and status are set with the address so
        // the connect button can find the device.
        browser.Post(page, "SaveDeviceSettingsButton", values: new Dictionary<string, string>
        {
            ["DeviceSettingsStore"] = Edited(page, "DeviceSettingsStore", 1, r => { r["IPAddress"] = ip; r["PortNumber"] = 4370; r["DeviceModel"] = "C"; r["Status"] = true; })
        });
        // Settings is fetched again before connecting, so the combo box and stores reflect the
        // saved device row.
        return browser.Post(browser.Get("/Sites/Attendance/Settings.aspx"), "ConnectDeviceButton", values: new Dictionary<string, string> { ["DeviceIdComboBox"] = "2" });
    }

    [Fact]
    public void PunchesImportedFromATerminalAreAnalysedAgainstTheShift()
    {
        int staffId = Staff("कर्मचारी " + Tag());
        int shiftId = Convert.ToInt32(program.Scalar(
            "INSERT INTO AttendanceShifts(ShiftName, EarliestIn, CheckIn, CheckOut, LatestOut) SELECT @Name, '9:00', '10:00', '17:00', '18:00'; SELECT SCOPE_IDENTITY();",
            ("@Name", "सिफ्ट " + Tag())));
        // Days 1 to 32 assign the shift over the whole month range.
        program.Execute("INSERT INTO ShiftsManagement(StaffId, ShiftId, DateFrom, DateTo) SELECT @S, @Shift, 1, 32;", ("@S", staffId), ("@Shift", shiftId));
        // Three punches on 2026-08-27: 10:12 is after the 10:00 check-in and 16:40 before the
        // 17:00 check-out.
        var terminal = Terminal($"{staffId},2026-08-27 10:12:00\n{staffId},2026-08-27 13:00:00\n{staffId},2026-08-27 16:40:00\n");
        var browser = program.SignIn();

        var connected = Connect(browser, terminal.Ip);
        Assert.Contains("हाजिरी मेशिन नं. 2 कनेक्ट भएको छ", connected.Script);
        var imported = browser.Post(connected, "ImportLogsButton");

        Assert.Contains("हाजिरी रेकर्ड आयात गरिएको छ", imported.Script);
        // The import stores each punch under its BS date, 2083/05/11, marks it analysed, and
        // writes a daily report row with remark "3" for that day.
        Assert.Equal(3, program.Scalar("SELECT COUNT(*) FROM AttendanceLogRecords WHERE StaffId=@S AND LogDateBS='2083/05/11' AND IsAnalyzed=1;", ("@S", staffId)));
        Assert.Equal("3", program.Scalar("SELECT Remarks FROM AttendanceReports WHERE StaffId=@S AND LogDateBS='2083/05/11';", ("@S", staffId)));
        // The terminal's log is emptied after import, so the same punches are not read again.
        Assert.Equal("", File.ReadAllText(Path.Combine(terminal.Folder, "GLog.txt")));
    }

    [Fact]
    public void ATerminalThatDoesNotAnswerIsNotConnected()
    {
        var browser = program.SignIn();
        var refused = Connect(browser, "127.0.0.251");
        Assert.Contains("हाजिरी मेशिन नं. 2 कनेक्ट हुन सकेन", refused.Script);
    }

    [Fact]
    public void TickedStaffAreUploadedToTheConnectedTerminal()
    {
        string name = "Staff " + Tag();
        int staffId = Staff(name);
        var terminal = Terminal("");
        var browser = program.SignIn();
        Connect(browser, terminal.Ip);

        var page = browser.Get("/Sites/Attendance/UploadStaffsRecord.aspx");
        // The staff member is found by StaffId in the upload grid, and only that row is ticked
        // with UploadData and marked modified.
        int mine = JsonNode.Parse(page.Value("AttendanceUserRecordsStore"))["r"].AsArray().Select(r => (int)r["StaffId"]).ToList().IndexOf(staffId);
        var uploaded = browser.Post(page, "UploadButton", values: new Dictionary<string, string>
        {
            ["AttendanceUserRecordsStore"] = Edited(page, "AttendanceUserRecordsStore", mine, r => r["UploadData"] = true)
        });

        Assert.Contains("कर्मचारीको डाटा मेशिनमा अपलोड गरीएको छ", uploaded.Script);
        // The connected terminal's Users.txt gets one line per ticked staff member in the form id,
        // name, empty field, 0, 1.
        Assert.Equal($"{staffId},{name},,0,1", File.ReadAllText(Path.Combine(terminal.Folder, "Users.txt")).Trim());
    }

    [Fact]
    public void ReverifyingADayClearsItsReportsForTheNextAnalysis()
    {
        int staffId = Staff("कर्मचारी " + Tag());
        // An analysed punch and its report row are inserted for 2083/06/04, the day that is then
        // re-verified.
        program.Execute(@"INSERT INTO AttendanceLogRecords(StaffId, LogDateAD, LogDateBS, LogTime, IsAnalyzed) SELECT @S, '2026-09-20', '2083/06/04', '10:00', 1;
                          INSERT INTO AttendanceReports(StaffId, LogDateAD, LogDateBS, Remarks) SELECT @S, '2026-09-20', '2083/06/04', '0';", ("@S", staffId));
        var browser = program.SignIn();

        var done = browser.Post(browser.Get("/Sites/Attendance/Settings.aspx"), "ReverifyButton",
            values: new Dictionary<string, string> { ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "6", ["NepaliDateBSDate"] = "4" });

        Assert.Contains("रि-चेक गरिएको छ", done.Script);
        // Re-verifying the day marks its punches unanalysed and deletes its report rows, so the
        // next analysis rebuilds them.
        Assert.Equal(false, program.Scalar("SELECT IsAnalyzed FROM AttendanceLogRecords WHERE StaffId=@S;", ("@S", staffId)));
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM AttendanceReports WHERE StaffId=@S;", ("@S", staffId)));
    }

    [Fact]
    public void AttendanceReportShowsEachDayWithTheStaffsPunchesAndLeave()
    {
        string name = "Staff " + Tag();
        int staffId = Staff(name);
        // A punch report for 2083/06/19 (2026-10-05, a Monday) and a leave record for the
        // following day are inserted directly for this staff member.
        program.Execute(@"INSERT INTO AttendanceReports(StaffId, LogDateAD, LogDateBS, CheckIn, CheckOut, Remarks) SELECT @S, '2026-10-05', '2083/06/19', '10:05', '17:10', '1';
                          INSERT INTO AttendanceLeaveRecords(FiscalYearId, StaffId, DateAD, DateBS, LeaveName) SELECT 1, @S, '2026-10-06', '2083/06/20', N'बिरामी बिदा';",
            ("@S", staffId));
        // A row of another user's report that is being prepared at the same time.
        program.Execute("INSERT INTO TempAttendanceReports(UserSessionId, StaffId, StaffName, LogDateAD, LogDateBS) SELECT '2', @S, N'अर्को', '2026-10-05', '2083/06/19';", ("@S", staffId));
        var browser = program.SignIn();

        var report = browser.Post(browser.Get("/Sites/Attendance/AttendanceReport.aspx"), "ShowReportButton", values: new Dictionary<string, string>
        {
            ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "6", ["NepaliDateBSDateFrom"] = "19",
            ["NepaliDateBSYearTo"] = "2083", ["NepaliDateBSMonthTo"] = "6", ["NepaliDateBSDateTo"] = "20"
        });

        Assert.Equal("StaffAttendance", report.Document.QuerySelector("h2.rv-name").TextContent);
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Select(r => r.TextContent).ToList();
        // The report has one row per staff member per day, so this staff member's punch day shows
        // the check-in, the check-out and the weekday.
        Assert.Contains(rows, r => r.Contains(name) && r.Contains("10:05") && r.Contains("17:10") && r.Contains("Monday"));
        Assert.Contains(rows, r => r.Contains(name) && r.Contains("बिरामी बिदा") && r.Contains("2083/06/20"));
        // Other staff also get a row for 2083/06/19, so a row for that day without this staff
        // member's name is expected.
        Assert.Contains(rows, r => r.Contains("2083/06/19") && r.Contains("Monday") && !r.Contains(name));
        Assert.DoesNotContain(rows, r => r.Contains("अर्को"));
        // Session '2' still has its one row after the report, since the report works only on the
        // current session's temporary rows.
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM TempAttendanceReports WHERE UserSessionId='2';"));
    }
}
