/*
 * Drives the accounts voucher pages through a signed-in browser and checks the results in the
 * database. Each test seeds its own account heads and vouchers with a unique numeric tag, so its
 * rows can be told apart from other tests' rows. Form state goes from page to page: each post
 * returns the next page, and the following post must be made from that page. The Line helper walks
 * the entry form's combo boxes in the order the page expects. The Voucher helper writes vouchers
 * straight into the tables so the list, modify, cheque and delete pages have something to act on.
 */
using System.Text.Json.Nodes;
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Accounts vouchers: entering a voucher line by line, copying, modifying, viewing and deleting it,
// and clearing its cheque. Saved vouchers use asset and liability heads, so the year's income and
// expense figures stay as other tests set them.
[Collection("Program")]
public class VouchersTests(ProgramFixture program)
{
    /// <summary>
    /// Each test starts from the list page and checks the script that its button returns. It then
    /// loads the target page directly with the same query string, because the browser does not run
    /// that script.
    /// </summary>
    private const string List = "/Sites/Accounts/Vouchers/VouchersList.aspx";
    private const string Entry = "/Sites/Accounts/Vouchers/VoucherAddModify.aspx";

    [Fact]
    public void PaymentVoucherIsSavedWithItsChequeAndScanAndShownForPrinting()
    {
        string tag = Unique();
        // The heads and the supplier are created fresh for each test, so the cheque amount and the
        // receiver the form fills in come only from this test's lines.
        int payable = Head(2, "भुक्तानी दिनुपर्ने " + tag), bank = Head(1, "बैंक " + tag, 2);
        string supplierId = program.Scalar("INSERT INTO SuppliersInfo(SupplierName) SELECT @Name; SELECT SCOPE_IDENTITY();", ("@Name", "पसल " + tag)).ToString();
        var browser = program.SignIn();
        // The menu item does not navigate. It returns a script naming the entry page and its
        // parameters, and the assertion below checks that script text.
        var opened = browser.Post(browser.Get(List), "PaymentVoucherEntryMenuItem");
        Assert.Contains("VoucherAddModify.aspx', params: { formType: 'AddForm', VType: 'Payment'}", opened.Script);

        var form = browser.Get(Entry + "?formType=AddForm&VType=Payment");
        form = Line(browser, form, 1, 2, payable, "1500", new() { ["SuppliersComboBox"] = supplierId, ["StatementReferenceTextField"] = "बिल " + tag });
        // No amount is given for the credit line, so it keeps the difference the page fills in
        // when credit is picked. Here that is 1500, which balances the voucher, and the next two
        // asserts show the form copied that total and the supplier's name into the cheque fields.
        form = Line(browser, form, 2, 1, bank);
        Assert.Equal("1500", form.Value("ChequeAmountNumberField"));
        Assert.Equal("पसल " + tag, form.Value("PaymentReceivedByTextField"));
        var saved = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["ChequeNumberTextField"] = "chq-" + tag, ["NarrationTextArea"] = "भुक्तानी " + tag, ["IsAcPayeeCheckBox"] = "on",
        }, file: ("DocsFUF", "scan.png", Png));

        Assert.Contains("VoucherPrintPreview.aspx?JVId=", saved.Url.ToString());
        Assert.Equal("PaymentVoucher", saved.Document.QuerySelector("h2.rv-name").TextContent);
        string rows = saved.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("भुक्तानी दिनुपर्ने " + tag, rows);
        Assert.Contains("बैंक " + tag, rows);
        Assert.Contains("बिल " + tag, rows);
        // The page stores the cheque number in upper case, so a typed "chq-482913" is looked up as
        // "CHQ-482913". Matching on narration, type and the ticked payee box as well ties the row
        // to this post alone.
        int id = Convert.ToInt32(program.Scalar("SELECT JournalVoucherId FROM JournalVouchers WHERE Narration=@N AND VoucherType=N'खर्च' AND ChequeNumber=@C AND IsAcPayee=1;",
            ("@N", "भुक्तानी " + tag), ("@C", "CHQ-" + tag.ToUpper())));
        Assert.Equal(1500m, program.Scalar("SELECT SUM(DebitAmount) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id AND SupplierId=@S;", ("@Id", id), ("@S", supplierId)));
        // The pages capitalise the first letter of each word. Because the tag is all digits, tag
        // 482913 still gives "पसल 482913", and this line builds exactly what the server is
        // expected to store.
        string receiver = "पसल " + char.ToUpper(tag[0]) + tag[1..];
        Assert.Equal(receiver, program.Scalar("SELECT PaymentReceivedBy FROM JournalVouchers WHERE JournalVoucherId=@Id;", ("@Id", id)));
        // The printed cheque row is found by its session id and amount, not by voucher id, so the
        // 1500 total identifies this test's row.
        Assert.Equal(receiver, program.Scalar("SELECT ReceivedBy FROM TempChequePrint WHERE UserSessionId='1' AND ChequeAmount=1500;"));
        Assert.True(File.Exists(Path.Combine(program.DataDir, $@"D:\Database Backup\Voucher Docs\IXVOTIA\JVID-{id}.jpg")));
    }

    [Fact]
    public void IncompleteOrUnbalancedVoucherIsRefused()
    {
        string tag = Unique();
        int expense = Head(4, "खर्च " + tag), cash = Head(1, "नगद " + tag, 3);
        var browser = program.SignIn();
        var form = Line(browser, browser.Get(Entry + "?formType=AddForm&VType=General"), 1, 4, expense, "700");
        var values = new Dictionary<string, string> { ["FiscalYearComboBox"] = "1", ["NarrationTextArea"] = tag };

        // A voucher with a single debit line of 700 is refused as incomplete before any balance
        // check is made.
        Assert.Contains("तपाईले भरेको भौचर पुर्ण छैन", browser.Post(form, "AddNewButton", values: values).Script);
        form = Line(browser, form, 2, 1, cash, "500");
        // With 700 debit against 500 credit, the refusal now names the unequal totals. The count
        // below shows that neither post wrote a voucher.
        Assert.Contains("जम्मा डेविट रकम र क्रेडिट रकम बराबर छैन", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM JournalVouchers WHERE Narration=@N;", ("@N", tag)));
    }

    [Fact]
    public void ExpenseOverItsForcedBudgetIsNotAdded()
    {
        string tag = Unique();
        int expense = Head(4, "यातायात " + tag);
        // A forced budget of 500 on the head makes a 600 line exceed it. The refusal comes when
        // the line is added, before any save, so the temporary detail table gets no row for the
        // head.
        program.Execute("INSERT INTO Budgets(FiscalYearId, AccountHeadId, BudgetAmount, ForceBudget) SELECT 1, @Id, 500, 1;", ("@Id", expense));
        var browser = program.SignIn();
        var form = Line(browser, browser.Get(Entry + "?formType=AddForm&VType=Payment"), 1, 4, expense, "600");

        Assert.Contains("यस शिर्षकको खर्च रकम बजेटमा तोकेको भन्दा बढी छ", form.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM TempJournalVoucherDetails WHERE AccountHeadId=@Id;", ("@Id", expense)));
    }

    [Fact]
    public void CopiedVoucherIsSavedAsANewVoucherWithTheSameLines()
    {
        string tag = Unique();
        int cash = Head(1, "नगद " + tag, 3), deposit = Head(2, "धरौटी " + tag);
        // This is seeded as a balanced two-line voucher of 800 each side, and the copy should
        // repeat both lines under a new id and a higher number.
        var (id, number) = Voucher("आम्दानी", "धरौटी जम्मा " + tag, "", (cash, 1, 800), (deposit, 2, 800));
        var browser = program.SignIn();
        var opened = browser.Post(browser.Get(List), "CopyVoucherButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["SelectedDataIdHiddenField"] = number.ToString(), ["VoucherTypeHiddenField"] = "आम्दानी",
        });
        Assert.Contains($"formType: 'CopyVoucher', VType: 'Receipt', voucherNumber: '{number}', fiscalYearId: '1'", opened.Script);

        var form = browser.Get($"{Entry}?formType=CopyVoucher&VType=Receipt&voucherNumber={number}&fiscalYearId=1");
        Assert.Contains("धरौटी जम्मा " + tag, form.Value("NarrationTextArea"));
        Assert.Contains("धरौटी " + tag, form.Value("JournalVoucherStore"));
        var saved = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" }, file: ("DocsFUF", "scan.png", Png));

        Assert.Equal("ReceiptVoucher", saved.Document.QuerySelector("h2.rv-name").TextContent);
        // Two view rows are expected because each copied line carries 800 on exactly one side, so
        // DebitAmount+CreditAmount is 800 for both the debit and the credit line.
        Assert.Equal(2, program.Scalar(@"SELECT COUNT(*) FROM JournalVoucherView WHERE Narration=@N AND JournalVoucherId<>@Id AND VoucherType=N'आम्दानी'
            AND VoucherNumber>@No AND DebitAmount+CreditAmount=800;", ("@N", "धरौटी जम्मा " + tag), ("@Id", id), ("@No", number)));
    }

    [Fact]
    public void ModifiedVoucherKeepsItsNumberWithEditedAddedAndRemovedLines()
    {
        string tag = Unique();
        int rent = Head(1, "पेश्की " + tag), bank = Head(1, "बैंक " + tag, 2), cash = Head(1, "नगद " + tag, 3), tds = Head(2, "कर " + tag);
        // The seeded voucher is 1000 debit against 700 and 300 credit. The edits below swap the
        // 300 cash credit for a 300 tax credit, so the totals stay equal.
        var (id, number) = Voucher("गोश्वारा", "पेश्की " + tag, "", (rent, 1, 1000), (bank, 2, 700), (cash, 2, 300));
        var browser = program.SignIn();
        var opened = browser.Post(browser.Get(List), "EditButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["SelectedDataIdHiddenField"] = number.ToString(), ["FiscalYearIdHiddenField"] = "1", ["VoucherTypeHiddenField"] = "गोश्वारा",
        });
        Assert.Contains($"VoucherModify.aspx', params: {{ voucherType:'गोश्वारा', voucherNumber: '{number}', fiscalYearId: '1'}}", opened.Script);

        var form = browser.Get($"/Sites/Accounts/Vouchers/VoucherModify.aspx?voucherType=गोश्वारा&voucherNumber={number}&fiscalYearId=1");
        Assert.Equal("गोश्वारा", form.Value("VoucherTypeComboBox"));
        var lines = JsonNode.Parse(form.Value("JournalVoucherStore"));
        // The store's JSON holds rows under "r". The cash line's row Id is what the RemoveRecord
        // direct method takes.
        string cashLine = lines["r"].AsArray().First(r => (int)r["AccountHeadId"] == cash)["Id"].ToString();
        form = browser.Post(form, "__DirectMethod", "RemoveRecord", extraParams: new[] { cashLine });
        // The added blank row comes back as the last element of "r". It is edited in the JSON
        // itself, and its index is listed under "m" so the save treats it as modified.
        form = browser.Post(form, "AddRowButton");
        lines = JsonNode.Parse(form.Value("JournalVoucherStore"));
        var added = lines["r"].AsArray().Last();
        added["AccountHeadId"] = tds;
        added["CreditAmount"] = 300;
        lines["m"] = new JsonArray(JsonValue.Create(lines["r"].AsArray().Count - 1));
        var saved = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["JournalVoucherStore"] = lines.ToJsonString(), ["NarrationTextArea"] = "पेश्की र कर " + tag,
        }, file: ("DocsFUF", "scan.png", Png));

        Assert.Contains("भौचरको विवरण सम्पादन गरीएको छ", saved.Script);
        // The voucher keeps its id and number after modification. A non-null EntryDate1 is taken
        // as the mark that the edit was recorded.
        Assert.Equal("पेश्की र कर " + tag, program.Scalar("SELECT Narration FROM JournalVouchers WHERE JournalVoucherId=@Id AND VoucherNumber=@No AND EntryDate1 IS NOT NULL;", ("@Id", id), ("@No", number)));
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id AND AccountHeadId=@H;", ("@Id", id), ("@H", cash)));
        Assert.Equal(300m, program.Scalar("SELECT CreditAmount FROM JournalVoucherDetails WHERE JournalVoucherId=@Id AND AccountHeadId=@H AND DrCrId=2;", ("@Id", id), ("@H", tds)));
        // Three lines should remain after the removal and the addition: the debit head, the bank
        // credit and the new tax credit.
        Assert.Equal(3, program.Scalar("SELECT COUNT(*) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id;", ("@Id", id)));
    }

    [Fact]
    public void VoucherIsShownWithItsScan()
    {
        string tag = Unique();
        int payable = Head(2, "मर्मत बक्यौता " + tag), cash = Head(1, "नगद " + tag, 3);
        var (id, number) = Voucher("खर्च", "मर्मत " + tag, "", (payable, 1, 250), (cash, 2, 250));
        // The scan is written to the same path that the save test checks, so the docs view has a
        // file to link to.
        File.WriteAllBytes(Path.Combine(program.DataDir, $@"D:\Database Backup\Voucher Docs\IXVOTIA\JVID-{id}.jpg"), Png);
        var browser = program.SignIn();
        var opened = browser.Post(browser.Get(List), "ShowVoucherDetailButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["SelectedDataIdHiddenField"] = number.ToString(), ["JournalVoucherIdHiddenField"] = id.ToString(), ["VoucherTypeHiddenField"] = "खर्च",
        });
        string url = $"/Sites/Accounts/Vouchers/ShowVoucherDetail.aspx?voucherType=खर्च&voucherNumber={number}&JVID={id}&fiscalYearId=1";
        Assert.Contains($"ShowVoucherDetail.aspx', params: {{ voucherType:'खर्च', voucherNumber: '{number}', JVID: '{id}', fiscalYearId: '1'}}", opened.Script);

        var voucher = browser.Get(url);
        Assert.Equal("PaymentVoucher", voucher.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains("मर्मत " + tag, voucher.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
        var docs = browser.Post(voucher, "ShowDocsButton");
        // The image source is taken from the docs page and fetched, and its bytes must equal the
        // PNG written above.
        string image = docs.Document.QuerySelector($"img[src*='JVID-{id}.jpg']").GetAttribute("src");
        Assert.Equal(Png, browser.Fetch(HttpMethod.Get, image).Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void ChequeTickedClearedIsSavedToItsVoucher()
    {
        string tag = Unique();
        int payable = Head(2, "बिजुली बक्यौता " + tag), bank = Head(1, "बैंक " + tag, 2);
        // The cheque number is "C" plus the tag and the bank head is new, so the bank's listing
        // holds only this voucher's cheque at row 0.
        var (id, _) = Voucher("खर्च", "बिजुली " + tag, "C" + tag, (payable, 1, 900), (bank, 2, 900));
        var browser = program.SignIn();
        var listed = browser.Post(browser.Get("/Sites/Accounts/ChequeTransactions.aspx"), "ListButton",
            values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["BanksNameComboBox"] = bank.ToString() });
        var cheques = JsonNode.Parse(listed.Value("CheckStore"));
        Assert.Equal("C" + tag, (string)cheques["r"][0]["ChequeNumber"]);

        cheques["r"][0]["IsCleared"] = true;
        // Marking row 0 under "m" sends it to Save as changed. Without this, the ticked IsCleared
        // would not reach the voucher.
        cheques["m"] = new JsonArray(JsonValue.Create(0));
        var saved = browser.Post(listed, "__DirectMethod", "Save", new Dictionary<string, string> { ["CheckStore"] = cheques.ToJsonString() }, new object[0]);
        Assert.Contains("चेक साट्न बाँकीको विवरण दाखिला भएको छ", saved.Script);
        Assert.Equal(true, program.Scalar("SELECT IsChequeCleared FROM JournalVouchers WHERE JournalVoucherId=@Id;", ("@Id", id)));
    }

    [Fact]
    public void ChequeReportListsAllOrOnlyUnclearedChequesOfTheBank()
    {
        string tag = Unique();
        int payable = Head(2, "पानी बक्यौता " + tag), bank = Head(1, "बैंक " + tag, 2);
        var (cleared, _) = Voucher("खर्च", "पानी " + tag, "A" + tag, (payable, 1, 400), (bank, 2, 400));
        Voucher("खर्च", "पानी " + tag, "B" + tag, (payable, 1, 600), (bank, 2, 600));
        // Cheque A is cleared directly in the database, so report type 2 (uncleared) should drop A
        // and keep B, while type 1 lists both.
        program.Execute("UPDATE JournalVouchers SET IsChequeCleared=1 WHERE JournalVoucherId=@Id;", ("@Id", cleared));
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Accounts/ChequeTransactionsReport.aspx");
        string Rows(string type) => browser.Post(form, "ShowReportButton", values: new Dictionary<string, string>
            {
                ["ReportTypeComboBox"] = type, ["FiscalYearComboBox"] = "1", ["BanksNameComboBox"] = bank.ToString(),
            }).Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;

        string all = Rows("1"), uncleared = Rows("2");
        Assert.Contains("A" + tag, all);
        Assert.Contains("B" + tag, all);
        Assert.DoesNotContain("A" + tag, uncleared);
        Assert.Contains("B" + tag, uncleared);
        // Posting without a bank id brings a prompt to choose a bank instead of a report.
        var noBank = browser.Post(form, "ShowReportButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1" });
        Assert.Contains("कृपया बैंकको नाम छान्नुहोस्", noBank.Script);
    }

    [Fact]
    public void DeletedVoucherGoesAndTheLaterOneTakesItsNumber()
    {
        string tag = Unique();
        int payable = Head(2, "छपाई बक्यौता " + tag), cash = Head(1, "नगद " + tag, 3);
        var (first, number) = Voucher("खर्च", "छपाई " + tag, "", (payable, 1, 100), (cash, 2, 100));
        var (second, _) = Voucher("खर्च", "छपाई " + tag, "", (payable, 1, 200), (cash, 2, 200));
        var browser = program.SignIn();
        // Deleting goes through a direct method that reads the voucher id and fiscal year from
        // hidden fields, not from a selected row.
        var deleted = browser.Post(browser.Get(List), "__DirectMethod", "DeleteButton_Click", new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["JournalVoucherIdHiddenField"] = first.ToString(), ["FiscalYearIdHiddenField"] = "1",
        }, new object[0]);

        Assert.Contains("भौचर हटाईएको छ", deleted.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM JournalVoucherDetails WHERE JournalVoucherId=@Id;", ("@Id", first)));
        // After the delete, the later voucher is renumbered into the freed slot. For example, if
        // the first voucher was 57 and the second 58, the second now holds 57.
        Assert.Equal(number, program.Scalar("SELECT VoucherNumber FROM JournalVouchers WHERE JournalVoucherId=@Id;", ("@Id", second)));
    }

    // One line as the user adds it: debit (1) or credit (2), master head, head (its balance and
    // budget load), then Add; without an amount the difference filled in on the Dr/Cr pick stays.
    internal static Page Line(Browser browser, Page page, int drCr, int master, int head, string amount = null, Dictionary<string, string> more = null)
    {
        // The dictionary keeps growing, so each select post resends the earlier picks. Changing
        // the order of these posts would send a head before its master head or Dr/Cr is set.
        var values = new Dictionary<string, string> { ["FiscalYearComboBox"] = "1", ["DrCrComboBox"] = drCr.ToString() };
        page = browser.Post(page, "DrCrComboBox", "select", values);
        values["MasterAccountHeadComboBox"] = master.ToString();
        page = browser.Post(page, "MasterAccountHeadComboBox", "select", values);
        values["AccountHeadComboBox"] = head.ToString();
        page = browser.Post(page, "AccountHeadComboBox", "select", values);
        if (amount != null) values["AmountField"] = amount;
        // Extra fields such as supplier or reference are added last and override any value of the
        // same name.
        foreach (var pair in more ?? new()) values[pair.Key] = pair.Value;
        return browser.Post(page, "__DirectMethod", "AddToTable", values, new object[0]);
    }

    /// <summary>
    /// This inserts a head and returns its identity. A null account type is sent as DBNull so the
    /// column stays empty.
    /// </summary>
    private int Head(int master, string name, int? accountType = null) => Convert.ToInt32(program.Scalar(
        "INSERT INTO AccountHeads(MasterAccountHeadId, AccountHeadName, AccountType) SELECT @M, @Name, @Type; SELECT SCOPE_IDENTITY();",
        ("@M", master), ("@Name", name), ("@Type", (object)accountType ?? DBNull.Value)));

    // A voucher of the active year dated 2083/05/16, numbered after the others.
    private (int Id, int Number) Voucher(string type, string narration, string cheque, params (int Head, int DrCr, decimal Amount)[] lines)
    {
        // The next number is the year's highest plus one. If the highest is 41 the new voucher
        // gets 42, and if the year has none it gets 1.
        int number = Convert.ToInt32(program.Scalar("SELECT ISNULL(MAX(VoucherNumber), 0) + 1 FROM JournalVouchers WHERE FiscalYearId=1;"));
        int id = Convert.ToInt32(program.Scalar(@"INSERT INTO JournalVouchers(FiscalYearId, VoucherNumber, VoucherType, ValueDateAD, ValueDateBS, Narration,
                VoucherPreparedBy, ChequeNumber, ChequeAmount, PaymentReceivedBy)
            SELECT 1, @No, @Type, '2026-09-01', N'2083/05/16', @Narration, 1, @Cheque, @Amount, N'पसल'; SELECT SCOPE_IDENTITY();",
            ("@No", number), ("@Type", type), ("@Narration", narration), ("@Cheque", cheque), ("@Amount", cheque == "" ? 0m : lines[0].Amount)));
        foreach (var line in lines)
        {
            // DrCr 1 puts the amount in DebitAmount and 2 puts it in CreditAmount, with 0 on the
            // other side. Lines are inserted as given and not checked for balance.
            program.Execute(@"INSERT INTO JournalVoucherDetails(JournalVoucherId, AccountHeadId, DrCrId, DebitAmount, CreditAmount)
                SELECT @Id, @Head, @DrCr, @Dr, @Cr;", ("@Id", id), ("@Head", line.Head), ("@DrCr", line.DrCr),
                ("@Dr", line.DrCr == 1 ? line.Amount : 0m), ("@Cr", line.DrCr == 2 ? line.Amount : 0m));
        }
        return (id, number);
    }
}
