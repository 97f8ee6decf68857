/*
 * Exercises the account head, supplier register and budget pages end to end. Each test signs in
 * through the shared ProgramFixture, fetches a page with browser.Get and posts it back, so every
 * postback carries the state of the page it came from. Combo select events are posted before the
 * buttons that depend on them, because those posts fill the lists that later posts choose from.
 * Outcomes are read from the message script the server returns and from the database through
 * program.Scalar, while program.Execute and the Head helper seed rows directly. Names carry a
 * Unique() suffix so that queries by name can pick out this test's rows.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Accounts: the chart of account heads and their descriptions, the supplier enlistment register
// (Suchidarta), budget entry and transfer, and the budget and budget transfer reports. The heads the
// tests add are liabilities (master head 2) or an income head without entries, so the dashboard's
// asset, income and expense figures that other tests check stay as they are.
[Collection("Program")]
public class AccountHeadsBudgetsTests(ProgramFixture program)
{
    /// <summary>
    /// Adds a liability head with a 2500 opening balance and finds it by the posted name, parent
    /// and type. It then edits the balance to 3000 and clears the active box. The opening row is
    /// checked in AccountHeadsOB with DrCrId 2, the credit side.
    /// </summary>
    [Fact]
    public void AccountHeadIsAddedWithItsOpeningBalanceAndEdited()
    {
        string name = "धरौटी खाता " + Unique();
        const int parent = 2; // the seeded root of the liabilities
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx?formType=AddForm");
        // Posting the master combo's select event with master head 2 reloads the parent list; the
        // assert makes sure the parent used below is on offer before the add relies on it.
        form = browser.Post(form, "MasterAccountHeadComboBox", "select", new Dictionary<string, string> { ["MasterAccountHeadComboBox"] = "2" });
        Assert.Contains(form.Document.QuerySelectorAll("#ParentAccountHeadComboBox option"), o => o.GetAttribute("value") == parent.ToString());

        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["ParentAccountHeadComboBox"] = parent.ToString(), ["AccountHeadNameTextField"] = name, ["AccountTypeComboBox"] = "1",
            ["OpeningBalanceField"] = "2500", ["MonthlyPratibedanComboBox"] = "0", ["RemarksTextArea"] = "ठेकेदारको धरौटी",
        });
        Assert.Contains("नयाँ लेखा शिर्षक बनाईएको छ", added.Script);
        int id = Convert.ToInt32(program.Scalar("SELECT AccountHeadId FROM AccountHeads WHERE AccountHeadName=@Name AND ParentAccountHeadId=@P AND AccountType=1;",
            ("@Name", name), ("@P", parent)));
        Assert.Equal(2500m, program.Scalar("SELECT OpeningBalance FROM AccountHeadsOB WHERE AccountHeadId=@Id AND FiscalYearId=1 AND DrCrId=2;", ("@Id", id)));
        Assert.Contains(name, browser.Get("/Sites/Accounts/AccountHeads/AccountHeadsList.aspx").Text);

        var edit = browser.Get($"/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(name, edit.Value("AccountHeadNameTextField"));
        // The field may show the amount with decimals, so it is parsed and compared as a decimal:
        // 2500.00 equals 2500m by value.
        Assert.Equal(2500m, decimal.Parse(edit.Value("OpeningBalanceField"), System.Globalization.CultureInfo.InvariantCulture));
        // A null IsActiveCheckBox value stands for an unticked box, which the last assert reads
        // back as IsActive false.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["OpeningBalanceField"] = "3000", ["IsActiveCheckBox"] = null });
        Assert.Contains("लेखा शिर्षकको विवरण सम्पादन गरिएको छ", saved.Script);
        // This query has no fiscal year filter, so it relies on the head having the one opening
        // row that the add created.
        Assert.Equal(3000m, program.Scalar("SELECT OpeningBalance FROM AccountHeadsOB WHERE AccountHeadId=@Id;", ("@Id", id)));
        Assert.Equal(false, program.Scalar("SELECT IsActive FROM AccountHeads WHERE AccountHeadId=@Id;", ("@Id", id)));
    }

    /// <summary>
    /// Posts the list's hidden fields as if row 1, flagged as a system default, were selected. The
    /// server must answer with the refusal text instead of a script that opens
    /// AccountHeadAddModify.aspx.
    /// </summary>
    [Fact]
    public void SystemHeadIsNotOpenedForEditing()
    {
        var browser = program.SignIn();
        var list = browser.Get("/Sites/Accounts/AccountHeads/AccountHeadsList.aspx");

        var refused = browser.Post(list, "EditButton", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = "1", ["IsSystemDefaultHiddenField"] = "true" });

        Assert.Contains("आन्तरीक लेखा शिर्षकलाई सम्पादन गर्न सकिदैन", refused.Script);
        Assert.DoesNotContain("AccountHeadAddModify.aspx", refused.Script);
    }

    /// <summary>
    /// Creates a tariff particular on the other rate page and maps a master head 3 head to it
    /// through the cascading combos. It then repeats the same mapping and expects the already-used
    /// message, with still exactly one matching head.
    /// </summary>
    [Fact]
    public void AHeadIsMappedToATariffParticularFromTheListOnce()
    {
        string particular = "धारा जडान " + Unique();
        var browser = program.SignIn();
        browser.Post(browser.Get("/Sites/Billing/OtherRateSettings/OtherRateSettingAddModify.aspx?formType=AddForm"), "AddNewButton",
            values: new Dictionary<string, string> { ["TariffNameTextField"] = particular, ["RateField"] = "500" });
        // The tariff's id is the option value that TariffNameComboBox must offer below.
        string tariff = program.Scalar("SELECT OtherTariffSettingId FROM OtherTariffSettings WHERE TariffName=@N;", ("@N", particular)).ToString();
        // Shared by every post in Mapped: master head 3 and mapping type 1, the choices after
        // which the tariff list is checked.
        var values = new Dictionary<string, string> { ["MasterAccountHeadComboBox"] = "3", ["AccountMappingComboBox"] = "1" };

        // Replays the cascade on a fresh add form. First the master select, then the mapping
        // select, which must list the new tariff by id and name, then the tariff select, whose
        // returned page goes to AddNewButton. It is called twice so that the second add starts
        // from the same state as the first.
        Page Mapped()
        {
            var form = browser.Get("/Sites/Accounts/AccountHeads/AccountHeadAddModify.aspx?formType=AddForm");
            form = browser.Post(form, "MasterAccountHeadComboBox", "select", values);
            form = browser.Post(form, "AccountMappingComboBox", "select", values);
            Assert.Contains(form.Document.QuerySelectorAll("#TariffNameComboBox option"), o => o.GetAttribute("value") == tariff && o.TextContent == particular);
            // A copy adds the chosen tariff so the shared values stay without it; head below is
            // also built from values and so posts no TariffNameComboBox of its own.
            return browser.Post(form, "TariffNameComboBox", "select", new Dictionary<string, string>(values) { ["TariffNameComboBox"] = tariff });
        }
        var form = Mapped();
        // Choosing the tariff fills the head name with the particular's name.
        Assert.Equal(particular, form.Value("AccountHeadNameTextField"));
        var head = new Dictionary<string, string>(values) { ["ParentAccountHeadComboBox"] = "3", ["AccountTypeComboBox"] = "1", ["MonthlyPratibedanComboBox"] = "0" };

        Assert.Contains("नयाँ लेखा शिर्षक बनाईएको छ", browser.Post(form, "AddNewButton", values: head).Script);
        // The second, identical mapping is refused, and the count of 1 shows that no second head
        // was stored for the tariff under parent 3.
        Assert.Contains("यो आम्दानी शिर्षक पहिलेनै प्रयोग भईसकेको छ", browser.Post(Mapped(), "AddNewButton", values: head).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM AccountHeads WHERE TariffSettingsId=@T AND ParentAccountHeadId=3 AND AccountHeadName=@N;",
            ("@T", tariff), ("@N", particular)));
    }

    /// <summary>
    /// Adds two heads outside any budget and gives only one of them remarks. The description report
    /// must list that one with its remarks and leave the bare one out.
    /// </summary>
    [Fact]
    public void DescriptionReportListsTheHeadsWithRemarks()
    {
        string described = "वर्णित " + Unique(), bare = "अवर्णित " + Unique();
        int id = Head(described, null);
        // Head takes no remarks, so they are written straight into AccountHeads.
        program.Execute("UPDATE AccountHeads SET Remarks=N'कर्मचारी भत्ता' WHERE AccountHeadId=@Id;", ("@Id", id));
        Head(bare, null);

        var report = program.SignIn().Get("/Sites/Accounts/AccountHeadsDescription.aspx");

        // The report viewer renders each dataset as a table.rv-data tagged with its name; DataSet1
        // holds the description rows.
        var rows = report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains(described, rows);
        Assert.Contains("कर्मचारी भत्ता", rows);
        Assert.DoesNotContain(bare, rows);
        Assert.Equal("AccountHeadsDescription", report.Document.QuerySelector("h2.rv-name").TextContent);
    }

    /// <summary>
    /// Walks a supplier registration through add, list, edit, Excel export and delete, checking the
    /// database after each step.
    /// </summary>
    [Fact]
    public void SuchidartaIsRegisteredEditedExportedAndRemoved()
    {
        string name = "निर्माण सेवा " + Unique();
        // The next code is counted from year 1's registrations: with 4 of them, the add form must
        // propose दर्ता-5.
        int count = Convert.ToInt32(program.Scalar("SELECT COUNT(*) FROM SuchidartaInfo WHERE FiscalYearId=1;"));
        var browser = program.SignIn();
        var list = browser.Get("/Sites/Accounts/Suchidarta/SuchidartaList.aspx");
        // The list's add button answers with a script that navigates to the add page, not with the
        // page itself.
        Assert.Contains("/Sites/Accounts/Suchidarta/SuchidartaAddModify.aspx", browser.Post(list, "AddNewButton").Script);

        var form = browser.Get("/Sites/Accounts/Suchidarta/SuchidartaAddModify.aspx?formType=AddForm");
        Assert.Equal("दर्ता-" + (count + 1), form.Value("CodeTextField"));
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["DartaDateTextField"] = "2083/05/10", ["OrganizationNameTextField"] = name,
            ["PANVatNumber"] = "301234567", ["EmailAddressTextField"] = "Info@Example.com",
        });
        Assert.Contains("नयाँ सुचीदर्ता गरीएको छ", added.Script);
        int id = Convert.ToInt32(program.Scalar("SELECT SuchidartaId FROM SuchidartaInfo WHERE OrganizationName=@Name AND EmailAddress='info@example.com' AND IsActive=1;", ("@Name", name)));

        list = browser.Get("/Sites/Accounts/Suchidarta/SuchidartaList.aspx");
        Assert.Contains(name, list.Text);
        var edit = browser.Get($"/Sites/Accounts/Suchidarta/SuchidartaAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal("2083/05/10", edit.Value("DartaDateTextField"));
        Assert.Equal("1", edit.Value("FiscalYearComboBox"));
        // This page's box is named IsActiveCheckbox. A null value leaves it unticked, and the
        // query then expects IsActive false together with the new contact name.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["ContactNameTextField"] = "राम", ["IsActiveCheckbox"] = null });
        Assert.Contains("सुचीदर्ताको विवरण सम्पादन गरीएको छ", saved.Script);
        Assert.Equal(false, program.Scalar("SELECT IsActive FROM SuchidartaInfo WHERE SuchidartaId=@Id AND ContactName=N'राम';", ("@Id", id)));

        // The export button posts the grid's rows in FormatTypeHiddenField.
        string rows = System.Text.Json.Nodes.JsonNode.Parse(list.Value("Store1"))["r"].ToJsonString();
        // list was fetched again after the add, so its Store1 rows include the new registration,
        // and the exported HTML must carry its PAN 301234567.
        var excel = browser.Post(list, "ExcelButton", values: new Dictionary<string, string> { ["FormatTypeHiddenField"] = rows });
        Assert.Contains("301234567", excel.Html);

        // Deletion is a direct method call, DeleteButton_Click with no arguments, which reads the
        // id from SelectedDataIdHiddenField. The count of 0 shows that the row is removed, not
        // just made inactive.
        var removed = browser.Post(list, "__DirectMethod", "DeleteButton_Click", new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = id.ToString() }, new object[0]);
        Assert.Contains("सुचीदर्ताको विवरण हटाईएको छ", removed.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM SuchidartaInfo WHERE SuchidartaId=@Id;", ("@Id", id)));
    }

    /// <summary>
    /// Seeds two expense budget heads, one already holding a 5000 budget with ForceBudget 0. It
    /// lists them by budget type and saves a 7777 budget for the other through the page's store.
    /// </summary>
    [Fact]
    public void BudgetEntryListsTheBudgetHeadsAndSavesTheirBudgets()
    {
        int budgeted = Head("मर्मत खर्च " + Unique(), 2), fresh = Head("इन्धन खर्च " + Unique(), 2);
        program.Execute("INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount, ForceBudget) SELECT 1, @Id, 5000, 0;", ("@Id", budgeted));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Accounts/Budgets/BudgetEntry.aspx");
        // Listing without a budget type is refused with a prompt to choose one.
        Assert.Contains("कृपया बजेटतर्फको प्रकार छान्नुहोस्", browser.Post(page, "ListButton").Script);

        var listed = browser.Post(page, "ListButton", values: new Dictionary<string, string> { ["BudgetMasterAccountHeadComboBox"] = "2" });
        Assert.Contains("मर्मत खर्च", listed.Value("BudgetStore"));
        Assert.Contains("इन्धन खर्च", listed.Value("BudgetStore"));
        // The user types 7777 for the new head; the Save button's store.save() sends the edited row.
        var store = System.Text.Json.Nodes.JsonNode.Parse(listed.Value("BudgetStore"));
        var rows = store["r"].AsArray();
        // Finds the position of the fresh head's row in the store by its AccountHeadId; the
        // position, not the id, is what goes into m.
        int edited = rows.Select((r, i) => (r, i)).First(x => (int)x.r["AccountHeadId"] == fresh).i;
        rows[edited]["BudgetAmount"] = 7777;
        // m holds just the edited row's index, so the save must leave the budgeted head's row as
        // it was seeded.
        store["m"] = new System.Text.Json.Nodes.JsonArray(edited);
        store["s"] = 1;
        var saved = browser.Post(listed, "__DirectMethod", "Save", new Dictionary<string, string> { ["BudgetStore"] = store.ToJsonString() }, new object[0]);

        Assert.Contains("बजेट दाखिला भएको छ", saved.Script);
        // ForceBudget=0 in the first query shows that the 5000 row was left as seeded, while the
        // saved budget is found with ForceBudget=1.
        Assert.Equal(5000m, program.Scalar("SELECT BudgetAmount FROM Budgets WHERE FiscalYearId=1 AND AccountHeadId=@Id AND ForceBudget=0;", ("@Id", budgeted)));
        Assert.Equal(7777m, program.Scalar("SELECT BudgetAmount FROM Budgets WHERE FiscalYearId=1 AND AccountHeadId=@Id AND ForceBudget=1;", ("@Id", fresh)));
        // Session '1' is the signed-in user's, and the save must leave no TempBudgets rows for it.
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM TempBudgets WHERE UserSessionId=N'1';"));
    }

    /// <summary>
    /// Seeds 10000 on one expense head and 2000 on another, then moves money between them. 12000 is
    /// more than the 10000 allocated and is refused, while 3000 goes through, leaving 7000 and 5000
    /// and one 3000 transfer record.
    /// </summary>
    [Fact]
    public void BudgetIsTransferredButNotBeyondWhatIsAllocated()
    {
        int from = Head("तालिम खर्च " + Unique(), 2), to = Head("भ्रमण खर्च " + Unique(), 2);
        program.Execute("INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount) SELECT 1, @F, 10000; INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount) SELECT 1, @T, 2000;",
            ("@F", from), ("@T", to));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Accounts/Budgets/BudgetTransfer.aspx");
        // The year is chosen first. The from-head select then fills
        // AccountHeadFromAmountHiddenField with that head's 10000, the amount the refused save
        // exceeds.
        page = browser.Post(page, "FiscalYearComboBox", "select", new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });
        page = browser.Post(page, "AccountHeadFromComboBox", "select", new Dictionary<string, string> { ["AccountHeadFromComboBox"] = from.ToString() });
        Assert.Equal("10000", page.Value("AccountHeadFromAmountHiddenField"));
        page = browser.Post(page, "AccountHeadToComboBox", "select", new Dictionary<string, string> { ["AccountHeadToComboBox"] = to.ToString() });

        var refused = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["AmountField"] = "12000" }, new object[0]);
        Assert.Contains("कृपया रकमान्तर गर्ने रकम विनियोजीत रकम भन्दा कम हाल्नुहोस्", refused.Script);
        var moved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["AmountField"] = "3000" }, new object[0]);

        Assert.Contains("बजेट रकमान्तर गरीएको छ", moved.Script);
        // 7000 is 10000 less 3000 and 5000 is 2000 plus 3000; each query finds the one Budgets row
        // seeded for that head.
        Assert.Equal(7000m, program.Scalar("SELECT BudgetAmount FROM Budgets WHERE AccountHeadId=@Id;", ("@Id", from)));
        Assert.Equal(5000m, program.Scalar("SELECT BudgetAmount FROM Budgets WHERE AccountHeadId=@Id;", ("@Id", to)));
        Assert.Equal(3000m, program.Scalar("SELECT Amount FROM BudgetTransferRecords WHERE BudgetTransferFromAccountHeadId=@F AND BudgetTransferToAccountHeadId=@T;",
            ("@F", from), ("@T", to)));
    }

    /// <summary>
    /// Inserts a 4321 transfer record for year 1 directly and expects the report to show both head
    /// names and the amount.
    /// </summary>
    [Fact]
    public void BudgetTransferReportShowsTheYearsTransfers()
    {
        string fromName = "पानी खर्च " + Unique(), toName = "बिजुली खर्च " + Unique();
        int from = Head(fromName, 2), to = Head(toName, 2);
        program.Execute("INSERT INTO BudgetTransferRecords(FiscalYearId, BudgetTransferFromAccountHeadId, BudgetTransferToAccountHeadId, Amount, EntryByUserId) SELECT 1, @F, @T, 4321, 1;",
            ("@F", from), ("@T", to));
        var browser = program.SignIn();

        var report = browser.Post(browser.Get("/Sites/Accounts/BudgetTransferReport.aspx"), "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });

        // The chosen year reaches the viewer in the URL as FYID, and the parameters list names it
        // 2083/84.
        Assert.Contains("FYID=1", report.Url.Query);
        var rows = report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains(fromName, rows);
        Assert.Contains(toName, rows);
        Assert.Contains("4321", rows);
        Assert.Contains("FiscalYearName = 2083/84", report.Document.QuerySelector("ul.rv-parameters").TextContent);
        Assert.Equal("BudgetTransferReport", report.Document.QuerySelector("h2.rv-name").TextContent);
    }

    /// <summary>
    /// Builds a budget head under a new group, budgets 8000 for it and credits 1500 to it in a year
    /// 1 journal voucher. It then asks for report type 2, which the parameters name खर्च बजेट, and
    /// expects the head's row to show both figures.
    /// </summary>
    [Fact]
    public void BudgetReportComparesEachHeadsBudgetWithWhatWasSpent()
    {
        string name = "सञ्चार खर्च " + Unique();
        int group = Head("प्रशासनिक खर्च " + Unique(), null);
        // Inserted by hand because Head cannot set ParentAccountHeadId; BudgetMasterAccountHeadId
        // 2 puts the head in the expense budget.
        int head = Convert.ToInt32(program.Scalar(
            "INSERT INTO AccountHeads(MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, BudgetMasterAccountHeadId, ReportSN) SELECT 2, @P, @Name, 2, 1; SELECT SCOPE_IDENTITY();",
            ("@P", group), ("@Name", name)));
        program.Execute("INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount) SELECT 1, @Id, 8000;", ("@Id", head));
        int voucher = Convert.ToInt32(program.Scalar(
            "INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, VoucherType, ValueDateAD, ValueDateBS) SELECT 1, 1, N'Journal', '2026-09-01', N'2083/05/16'; SELECT SCOPE_IDENTITY();"));
        program.Execute("INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount) SELECT @V, @Id, 2, 0, 1500;", ("@V", voucher), ("@Id", head));
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/BudgetReport.aspx");

        var report = browser.Post(form, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1", ["ReportTypeComboBox"] = "2" });

        // Single fails if the head's name shows in no row or in more than one, so the two amounts
        // are checked on that head's own row.
        var row = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Single(r => r.TextContent.Contains(name)).TextContent;
        Assert.Contains("8000", row);
        Assert.Contains("1500", row);
        string parameters = report.Document.QuerySelector("ul.rv-parameters").TextContent;
        Assert.Contains("ReportName = खर्च बजेट", parameters);
        // With no start date posted, DateFrom is the start of year 1, 2083/04/01.
        Assert.Contains("DateFrom = 2083/04/01", parameters);
        Assert.Equal("BudgetReport", report.Document.QuerySelector("h2.rv-name").TextContent);
    }

    // A top liability head, in the budget of the given kind (1 income, 2 expense) or in none.
    private int Head(string name, int? budgetMaster) => Convert.ToInt32(program.Scalar(
        "INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName, BudgetMasterAccountHeadId, ReportSN) SELECT 2, @Name, @B, 1; SELECT SCOPE_IDENTITY();",
        ("@Name", name), ("@B", (object)budgetMaster ?? DBNull.Value)));
}
