/*
 * Exercises the billing pages end to end: each test signs in a Browser, posts forms and direct
 * methods the way a user would, and then checks the database directly through the fixture's Scalar
 * and Execute. The setup runs in a fixed order: a fresh pipe size, a three-slab tariff for it, a
 * customer on that tap type and pipe, and then a reading or receipt. Each step reads back ids that
 * the step before it stored. Names carry a Unique() suffix, and every by-name lookup relies on
 * that suffix to find the row this test added.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Billing: tap settings, unit tariffs, other charges, fine/discount and advance slabs, reading
// ranges and remarks, the monthly meter reading (the bill) and the cash receipt.
[Collection("Program")]
public class BillingTests(ProgramFixture program)
{
    // A new pipe size through the general settings, so that each test has its own tariff.
    private int AddPipeSize(Browser browser, string name)
    {
        // The new setting is posted through the add form. Success is checked only by the message
        // in the page's queued script, and the id is then read from the database by name.
        var form = browser.Get("/Sites/Billing/GeneralSettings/GeneralSettingAddModify.aspx?formType=AddForm");
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["SettingsTypeComboBox"] = "PipeSize", ["SettingNameTextField"] = name });
        Assert.Contains("नयाँ सेटिङ्ग थपीएको छ", added.Script);
        // The id is looked up by name, which is why callers pass a Unique() name; a name that
        // another row already uses would make the lookup ambiguous.
        return Convert.ToInt32(program.Scalar("SELECT Id FROM PipeSizes WHERE Name=@Name;", ("@Name", name)));
    }

    // Slabs 0-10 at a flat 100, 11-20 at 15 and 21-1000 at 20 a unit for tap type 1 and the pipe.
    private Page AddTariff(Browser browser, int pipeSizeId, string tapTypeId = "1")
    {
        var form = browser.Get("/Sites/Billing/BillRateSettings/BillRateSettingAddModify.aspx?formType=AddForm");
        // The tap type and pipe size are each posted as a select event before any slab is saved,
        // so each following Save works on the page the server returned for that choice.
        form = browser.Post(form, "TapTypesComboBox", "select", new Dictionary<string, string> { ["TapTypesComboBox"] = tapTypeId });
        form = browser.Post(form, "PipeSizesComboBox", "select", new Dictionary<string, string> { ["PipeSizesComboBox"] = pipeSizeId.ToString() });
        // Each Save sends only the upper bound and the rate, and the page supplies the lower
        // bound. The bounds must ascend in this order: after 10, 20 and 1000 the page offers 1000
        // + 1 = 1001 as the next from-unit.
        foreach (var (to, rate) in new[] { ("10", "100"), ("20", "15"), ("1000", "20") })
            form = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string> { ["UnitToField"] = to, ["RatePerUnitField"] = rate }, new object[0]);
        // The page from the last Save is returned so that callers can read its UnitFromField or
        // post further slab actions on it.
        return form;
    }

    // A billed customer (tap status normal) on tap type 1 and the pipe; returns id and code.
    private (int Id, string Code) AddCustomer(Browser browser, int pipeSizeId, string tapTypeId = "1")
    {
        // The name is made unique because the customer id is found by name after the save.
        string name = "ग्राहक " + Unique();
        var form = browser.Get("/Sites/CustomersInfo/CustomerAddModify.aspx?formType=AddForm");
        browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["TapTypeComboBox"] = tapTypeId, ["TapUsageComboBox"] = "1", ["PipeSizeComboBox"] = pipeSizeId.ToString(), ["CustomerNameNepaliTextField"] = name,
            ["GenderComboBox"] = "1", ["CategoryComboBox"] = "2", ["WardNumberField"] = "3", ["ToleNameTextField"] = "टोल",
            ["VDCMunicipalityNameTextField"] = "नगर", ["DistrictNameComboBox"] = "30",
        }, new object[0]);
        // The Save response is not parsed; the new row is found by the unique name instead.
        int id = Convert.ToInt32(program.Scalar("SELECT CustomerId FROM CustomersInfo WHERE CustomerName=@Name;", ("@Name", name)));
        // Tap status 1 is written straight to the table after the save. The code is read back
        // because the form never sends one.
        program.Execute("UPDATE CustomersInfo SET TapStatusId=1 WHERE CustomerId=@Id;", ("@Id", id));
        return (id, program.Scalar("SELECT CustomerCode FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id)).ToString());
    }

    // The first reading of a customer, as the reader enters it: code, then the current unit.
    private Page EnterReading(Browser browser, string code, string unit)
    {
        var form = browser.Get("/Sites/Billing/MeterReading/MeterReadingEntryAddModify.aspx?formType=AddForm");
        var values = new Dictionary<string, string> { ["CustomerCodeTextField"] = code, ["FiscalYearsComboBox"] = "1", ["UsersComboBox"] = "1" };
        // The code's blur is posted first, so the page can load that customer's details before the
        // unit is entered.
        form = browser.Post(form, "CustomerCodeTextField", "blur", values);
        values["CurrentUnitField"] = unit;
        // The same values dictionary is resent with every post, because each Post starts from the
        // fields rendered on the page it is given and only the listed keys are overridden.
        values["NewEntryCheckBox"] = "on";
        form = browser.Post(form, "NewEntryCheckBox", "check", values);
        form = browser.Post(form, "CurrentUnitField", "blur", values);
        // Save is posted as a direct method with an empty parameter array. Callers look for
        // success in Html and for a refusal in Script.
        return browser.Post(form, "__DirectMethod", "Save", values, new object[0]);
    }

    [Fact]
    public void TariffSlabsFollowOneAnotherAndTheLastCanBeRemoved()
    {
        var browser = program.SignIn();
        int pipe = AddPipeSize(browser, "पाईप " + Unique());
        var form = AddTariff(browser, pipe);

        // Slabs ending at 10, 20 and 1000 leave 1001 as the next lower bound.
        Assert.Equal("1001", form.Value("UnitFromField"));
        Assert.Equal(3L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM UnitTariffSettings WHERE PipeSizeId=@P AND FiscalYearId=1;", ("@P", pipe))));
        // OrderId gives a slab's position, and the first and third slabs are expected to carry
        // different ChargeType values.
        Assert.Equal("न्युनतम", program.Scalar("SELECT ChargeType FROM UnitTariffSettings WHERE PipeSizeId=@P AND OrderId=1;", ("@P", pipe)));
        Assert.Equal("प्रतियुनिट", program.Scalar("SELECT ChargeType FROM UnitTariffSettings WHERE PipeSizeId=@P AND OrderId=3;", ("@P", pipe)));

        int last = Convert.ToInt32(program.Scalar("SELECT UnitTariffSettingId FROM UnitTariffSettings WHERE PipeSizeId=@P AND OrderId=3;", ("@P", pipe)));
        // The slab id goes as a string in the extra-parameters array. Removing slab 3 returns the
        // next from-unit to 20 + 1 = 21 and makes slab 2 the last record.
        form = browser.Post(form, "__DirectMethod", "RemoveUnitTariffSetting", null, new object[] { last.ToString() });
        Assert.Equal("21", form.Value("UnitFromField"));
        Assert.True(Convert.ToBoolean(program.Scalar("SELECT IsLastRecord FROM UnitTariffSettings WHERE PipeSizeId=@P AND OrderId=2;", ("@P", pipe))));

    }

    [Fact]
    public void OtherChargesFineSlabsAdvanceSlabsAndReaderRangesAreKept()
    {
        var browser = program.SignIn();
        string charge = "शुल्क " + Unique();
        var form = browser.Get("/Sites/Billing/OtherRateSettings/OtherRateSettingAddModify.aspx?formType=AddForm");
        // Posting "on" marks the checkbox as checked, as a browser sends it.
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["TariffNameTextField"] = charge, ["RateField"] = "75", ["IsFlexibleRateCheckbox"] = "on" });
        Assert.Contains("नयाँ शुल्क थपिएको छ", added.Script);
        Assert.True(Convert.ToBoolean(program.Scalar("SELECT IsFlexibleRate FROM OtherTariffSettings WHERE TariffName=@N;", ("@N", charge))));
        // The same name again is refused by the unique index.
        var again = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["TariffNameTextField"] = charge, ["RateField"] = "75" });
        // Only the absence of the add message is asserted for the repeated name.
        Assert.DoesNotContain("नयाँ शुल्क थपिएको छ", again.Script);

        var fines = browser.Get("/Sites/Billing/FineDiscountSettings.aspx");
        // Slabs already in the shared database decide where the next one starts, so the from-day
        // is read from the page instead of assumed.
        string from = fines.Value("DayFromField");
        fines = browser.Post(fines, "DiscountCheckBox", "check", new Dictionary<string, string> { ["DiscountCheckBox"] = "on" });
        // This makes a 15-day slab: from 1 gives to 15, and after Save the page offers 16.
        string to = (Convert.ToInt32(from) + 14).ToString();
        fines = browser.Post(fines, "__DirectMethod", "Save", new Dictionary<string, string> { ["DayToField"] = to, ["DiscountPercentageNumberField"] = "5" }, new object[0]);
        Assert.Equal((Convert.ToInt32(to) + 1).ToString(), fines.Value("DayFromField"));
        Assert.Equal(5.0, Convert.ToDouble(program.Scalar("SELECT DiscountPercent FROM FineDiscountSettings WHERE DayTo=@To;", ("@To", to))));

        var advance = browser.Get("/Sites/Billing/AdvanceDepositDiscountSettings.aspx");
        string amountFrom = advance.Value("AmountFromField");
        // Advance slabs chain the same way: AmountTo is from + 999, so the next from is from +
        // 1000 (1, 1000, then 1001).
        advance = browser.Post(advance, "__DirectMethod", "Save", new Dictionary<string, string> { ["AmountToField"] = (Convert.ToInt32(amountFrom) + 999).ToString(), ["DiscountPercentNumberField"] = "2" }, new object[0]);
        Assert.Equal((Convert.ToInt32(amountFrom) + 1000).ToString(), advance.Value("AmountFromField"));

        var ranges = browser.Get("/Sites/Billing/MeterReading/MeterReadingRangeList.aspx");
        string snFrom = ranges.Value("SNFromField");
        // Reader 1 is given serials SNFrom to SNFrom + 99. The count then checks that exactly one
        // range starts at SNFrom.
        ranges = browser.Post(ranges, "__DirectMethod", "Save", new Dictionary<string, string> { ["UsersComboBox"] = "1", ["SNToField"] = (Convert.ToInt32(snFrom) + 99).ToString() }, new object[0]);
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM MeterReadingRangeList WHERE SNFrom=@F;", ("@F", snFrom))));
    }

    [Fact]
    public void ReadingRemarksAreAddedAndEdited()
    {
        var browser = program.SignIn();
        string remark = "कैफियत " + Unique();
        var form = browser.Get("/Sites/Billing/MeterReading/MeterReadingRemarkAddModify.aspx?formType=AddForm");
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["RemarksTextField"] = remark, ["IsTapRepairTopicCheckbox"] = "on" });
        Assert.Contains("नयाँ कैफियत थपीएको छ", added.Script);
        // The remark id comes from the unique text, for use in the edit URL.
        int id = Convert.ToInt32(program.Scalar("SELECT RemarksId FROM MeterReadingRemarks WHERE Remarks=@R;", ("@R", remark)));

        // Opening the edit form with selectedId must prefill the stored text.
        var edit = browser.Get($"/Sites/Billing/MeterReading/MeterReadingRemarkAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(remark, edit.Value("RemarksTextField"));
        // The edit form saves through SaveButton's click, while the add form uses AddNewButton.
        // Only the text is overridden; every other field is posted as rendered.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["RemarksTextField"] = remark + " २" });
        Assert.Contains("कैफियत सम्पादन गरिएको छ", saved.Script);
        // The list page must show the edited text.
        Assert.Contains(remark + " २", browser.Get("/Sites/Billing/MeterReading/MeterReadingRemarksList.aspx").Html);
    }

    [Fact]
    public void MeterReadingBillsTheUnitsByTheTariffSlabs()
    {
        var browser = program.SignIn();
        int pipe = AddPipeSize(browser, "पाईप " + Unique());
        AddTariff(browser, pipe);
        var (id, code) = AddCustomer(browser, pipe);

        // Units 25, traced through the slabs, give 100 + 150 + 100.
        var saved = EnterReading(browser, code, "25");
        Assert.Contains("मिटर रिडिङ्ग दर्ता गरीएको छ", saved.Html);
        // 100 for the first ten units, 15 x 10, then 20 x 5.
        Assert.Equal(350.0, Convert.ToDouble(program.Scalar("SELECT TotalAmount FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id))));
        // The unit total is read from MeterReadingEntryView rather than from the entries table.
        Assert.Equal(25L, Convert.ToInt64(program.Scalar("SELECT TotalUnit FROM MeterReadingEntryView WHERE CustomerId=@Id;", ("@Id", id))));

        var list = browser.Get("/Sites/Billing/MeterReading/MeterReadingsList.aspx");
        // ListAllRecords is filtered by customer code and fiscal year 1. The amount is expected
        // with two decimals.
        var listed = browser.Post(list, "__DirectMethod", "ListAllRecords", new Dictionary<string, string> { ["CustomerCodeTextField"] = code, ["FiscalYearsComboBox"] = "1" }, new object[0]);
        Assert.Contains("350.00", listed.Html);
    }

    [Fact]
    public void SecondMultiplicationMethodBillsAReadingInsideTheFirstSlabItsFlatCharge()
    {
        var browser = program.SignIn();
        // The tap type is inserted directly with TariffCalculationMethodId 3. SCOPE_IDENTITY
        // returns its id, which is passed as a string to both helpers.
        string tapType = program.Scalar("INSERT INTO TapTypes(Name, TariffCalculationMethodId) VALUES (@N, 3); SELECT SCOPE_IDENTITY();", ("@N", "धारा " + Unique())).ToString();
        int pipe = AddPipeSize(browser, "पाईप " + Unique());
        AddTariff(browser, pipe, tapType);
        var (id, code) = AddCustomer(browser, pipe, tapType);

        Assert.Contains("मिटर रिडिङ्ग दर्ता गरीएको छ", EnterReading(browser, code, "5").Html);
        // A reading of 5 falls inside the 0-10 slab, so the bill is that slab's flat 100 and not a
        // multiple of the unit count.
        Assert.Equal(100.0, Convert.ToDouble(program.Scalar("SELECT TotalAmount FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void ReadingBelowThePreviousUnitIsRefused()
    {
        var browser = program.SignIn();
        int pipe = AddPipeSize(browser, "पाईप " + Unique());
        AddTariff(browser, pipe);
        var (id, code) = AddCustomer(browser, pipe);
        // StartingUnit 40 makes a first reading of 30 fall below the earlier unit.
        program.Execute("UPDATE CustomersInfo SET StartingUnit=40 WHERE CustomerId=@Id;", ("@Id", id));

        var refused = EnterReading(browser, code, "30");
        // The refusal must show in the queued script, and no entry row may be written.
        Assert.Contains("कृपया हालको यूनिट साविक यूनिट भन्दा बढि हाल्नुहोस्", refused.Script);
        Assert.Equal(0L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM MeterReadingEntries WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void CashReceiptRecordsThePaymentAndPrintsTheReceipt()
    {
        var browser = program.SignIn();
        int pipe = AddPipeSize(browser, "पाईप " + Unique());
        AddTariff(browser, pipe);
        var (id, code) = AddCustomer(browser, pipe);
        // This reading makes the customer's bill 350, as in the slab test.
        EnterReading(browser, code, "25");

        var receipt = browser.Get("/Sites/Billing/CashReceipt.aspx");
        // Blurring the code field loads the customer's dues into GrandTotalAmount.
        receipt = browser.Post(receipt, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = code });
        // The bill of 350, less an early-payment discount when a discount slab is set.
        double total = Convert.ToDouble(receipt.Value("GrandTotalAmount"));
        // The range allows for no discount (350) or a discount of up to 50.
        Assert.InRange(total, 300, 350);
        receipt = browser.Post(receipt, "ReceivedAmountTextField", "blur", new Dictionary<string, string> { ["ReceivedAmountTextField"] = "500" });
        // For a total of 350, receiving 500 gives a ReturnAmount of 150.00, formatted to two
        // decimals as the field shows it.
        Assert.Equal((500 - total).ToString("0.00"), receipt.Value("ReturnAmount"));
        // The received amount is sent again with Print. The returned script must open the print
        // window.
        var printed = browser.Post(receipt, "__DirectMethod", "Print", new Dictionary<string, string> { ["ReceivedAmountTextField"] = "500" }, new object[0]);
        Assert.Contains("/Sites/Reports/PrintWindow.aspx", printed.Script);

        // The ledger row gives the receipt number used in the print URL. PaidAmount equals the
        // grand total, not the 500 received.
        string receiptNumber = program.Scalar("SELECT ReceiptNumber FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id)).ToString();
        Assert.Equal(total, Convert.ToDouble(program.Scalar("SELECT PaidAmount FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id))));
        Assert.Equal(500 - total, Convert.ToDouble(program.Scalar("SELECT ReturnAmount FROM CustomerLedgers WHERE CustomerId=@Id;", ("@Id", id))));
        // Exactly one detail row with ParticularsId 1 and 25 units must link the ledger to the
        // reading.
        Assert.Equal(1L, Convert.ToInt64(program.Scalar(
            "SELECT COUNT(*) FROM CustomerLedgerDetails d JOIN CustomerLedgers l ON l.CustomerLedgerId=d.CustomerLedgerId WHERE l.CustomerId=@Id AND d.ParticularsId=1 AND d.TotalUnits=25;", ("@Id", id))));

        // The receipt is opened by fiscal year 1 and its number. The DataSet1 table must contain
        // the customer code, and the report heading must read CashReceipt.
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FT=CR&FYID=1&RN={receiptNumber}");
        var rows = print.Document.QuerySelector("table.rv-data[data-name='DataSet1']");
        Assert.Contains(code, rows.TextContent);
        Assert.Equal("CashReceipt", print.Document.QuerySelector("h2.rv-name").TextContent.Trim());
    }
}
