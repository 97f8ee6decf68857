using Xunit;

namespace IxtaBex.Tests;

// Store and fixed assets: units, locations, usages, suppliers, stock and asset items with their
// openings, purchase entry, the stock ledger and its print, issuing stock, depreciation slabs.
[Collection("Program")]
public class FamsTests(ProgramFixture program)
{
    private const string Fams = "/Sites/FAMS/";

    [Fact]
    public void UnitAndUnitSettingAreAddedAndListed()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var unit = browser.Get(Fams + "Units/UnitAddModify.aspx?formType=AddForm");
        Assert.Contains("नयाँ ईकाइ थपिएको छ", browser.Post(unit, "AddNewButton", values: Values(("UnitShortNameTextField", "bx" + tag), ("UnitFullNameTextField", "box " + tag))).Script);
        string unitId = program.Scalar("SELECT UnitId FROM Units WHERE UnitShortName=@N AND UnitFullName=@F;", ("@N", "Bx" + tag), ("@F", "Box " + tag)).ToString();

        var setting = browser.Get(Fams + "UnitSettings/UnitSettingAddModify.aspx?formType=AddForm");
        browser.Post(setting, "AddNewButton", values: Values(("UnitSettingNameTextField", "dozen " + tag), ("BaseUnitComboBox", unitId), ("CompareUnitComboBox", unitId), ("ValueNumberField", "12")));
        Assert.Contains("Dozen " + tag, browser.Get(Fams + "UnitSettings/UnitSettingsList.aspx").Value("Store1"));
        Assert.Contains("Box " + tag, browser.Get(Fams + "Units/UnitsList.aspx").Value("Store1"));
    }

    [Fact]
    public void LocationIsAddedOnceAndUsageIsOpenedForEditing()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "Locations/AddModify.aspx?formType=AddForm");
        var values = Values(("LocationNameTextField", "godown " + tag));
        Assert.Contains("नयाँ स्थान थपीएको छ", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Contains("This location is already added", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM Locations WHERE LocationName=@N AND Status=1;", ("@N", "Godown " + tag)));

        browser.Post(browser.Get(Fams + "ItemUsages/UsageAddModify.aspx?formType=AddForm"), "AddNewButton", values: Values(("UsageNameTextField", "repair " + tag)));
        string usageId = program.Scalar("SELECT ItemUsageId FROM ItemUsages WHERE UsageName=@N;", ("@N", "Repair " + tag)).ToString();
        var list = browser.Get(Fams + "ItemUsages/UsagesList.aspx");
        var opened = browser.Post(list, "__DirectMethod", "Edit", values: Values(("SelectedDataIdHiddenField", usageId)), extraParams: Array.Empty<object>());
        Assert.Contains($"UsageAddModify.aspx', params: {{ formType: 'EditForm', selectedId: '{usageId}'}}", opened.Script);
    }

    [Fact]
    public void SupplierIsSavedWithItsVatFlagAndNamesStayUnique()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "SuppliersInfo/AddModify.aspx?formType=AddForm");
        Assert.StartsWith("आ-", form.Value("SupplierCodeTextField"));
        var saved = browser.Post(form, "AddNewButton", values: Values(("SupplierNameTextField", "traders " + tag), ("IsVatTransactionCheckbox", "on")));
        Assert.Contains("नयाँ आपूर्तिकर्ता थपिएको छ", saved.Script);
        Assert.Equal(true, program.Scalar("SELECT IsVATTransactions FROM SuppliersInfo WHERE SupplierName=@N;", ("@N", "Traders " + tag)));

        var again = browser.Get(Fams + "SuppliersInfo/AddModify.aspx?formType=AddForm");
        Assert.Contains("This supplier is already added", browser.Post(again, "AddNewButton", values: Values(("SupplierNameTextField", "traders " + tag))).Script);
    }

    [Fact]
    public void StockItemGetsItsOpeningLotAndAssetsOneCodeEach()
    {
        string tag = Unique();
        int unit = Unit(tag);
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryTypes/InventoryTypeAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "1")));
        var saved = browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "1"), ("ParentInventoryItemComboBox", "1"),
            ("StockItemNameTextField", "cement " + tag), ("UnitsComboBox", unit.ToString()), ("OpeningQuantityField", "8"), ("TotalAmountField", "1000")));
        Assert.Contains("नयाँ सामाग्री/सम्पत्ति थपिएको छ", saved.Script);
        Assert.Equal(125.0, program.Scalar(@"SELECT r.Rate FROM StockItemsOBRateWise r INNER JOIN StockItemsOB ob ON ob.StockItemId=r.StockItemId
            INNER JOIN StockItems s ON s.StockItemId=r.StockItemId WHERE s.StockItemName=@N AND ob.StockQuantity=8 AND r.IsManualOpening=1;", ("@N", "Cement " + tag)));

        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "2")));
        Assert.Contains("कृपया स्थानको नाम छान्नुहोस्", browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "2"), ("ParentInventoryItemComboBox", "2"),
            ("StockItemNameTextField", "printer " + tag), ("UnitsComboBox", unit.ToString()), ("LocationComboBox", ""))).Script);

        string location = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "office " + tag)).ToString();
        browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "2"), ("ParentInventoryItemComboBox", "2"), ("StockItemNameTextField", "printer " + tag),
            ("UnitsComboBox", unit.ToString()), ("LocationComboBox", location), ("DepreciationRateField", "20"), ("OpeningQuantityField", "3"), ("TotalAmountField", "9000"), ("StatusComboBox", "1")));
        Assert.Equal(3, program.Scalar("SELECT COUNT(DISTINCT CodeNumber) FROM StockItemsOBView WHERE StockItemName=@N AND ItemType=2 AND OpeningQuantity=1 AND CodeNumber>0;", ("@N", "Printer " + tag)));
    }

    [Fact]
    public void PurchaseRaisesTheStockAndShowsInTheLedgerAndItsPrint()
    {
        string tag = Unique();
        int item = StockItem(tag, 10, 1000);
        string supplier = program.Scalar("INSERT INTO SuppliersInfo(SupplierName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Pasal " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryItems/ItemAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "TypeComboBox", "select", values: Values(("TypeComboBox", "1"), ("FiscalYearComboBox", "1")));
        form = browser.Post(form, "PurchaseTypeComboBox", "select", values: Values(("PurchaseTypeComboBox", "2")));
        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "1")));
        form = browser.Post(form, "StockItemsComboBox", "select", values: Values(("StockItemsComboBox", item.ToString())));
        form = browser.Post(form, "AddToTableButton", values: Values(("QuantityField", "5"), ("RateField", "120")));
        Assert.Contains("Pipe " + tag, form.Value("GridStore"));
        var saved = browser.Post(form, "SaveButton", values: Values(("FormNumberField", "9"), ("SuppliersComboBox", supplier), ("BillNumberTextField", "b-" + tag)));
        Assert.Contains("सामाग्री/सम्पत्ति दाखिला गरीएको छ", saved.Script);
        Assert.Equal(15.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id AND FiscalYearId=1;", ("@Id", item)));
        Assert.Equal(600.0, program.Scalar("SELECT SUM(Quantity * Rate) FROM PurchaseRecordsView WHERE StockItemId=@Id AND SupplierName=@S AND PurchaseType=2;", ("@Id", item), ("@S", "Pasal " + tag)));
        Assert.Contains("B-" + tag.ToUpper(), browser.Get(Fams + "InventoryItems/ItemsList.aspx").Value("Store1"), StringComparison.OrdinalIgnoreCase);

        var ledger = browser.Get(Fams + "InventoryItems/InventoryLedger.aspx");
        var values = Values(("FiscalYearComboBox", "1"), ("StockItemsComboBox", item.ToString()));
        ledger = browser.Post(ledger, "SearchButton", values: values);
        Assert.Contains("\"CumulativeBalanceQuantity\":15,\"CumulativeBalanceAmount\":1600", ledger.Value("Store1"));
        var print = browser.Post(ledger, "PrintPreviewButton", values: values);
        Assert.Contains("RT=IL", print.Url.Query);
        string rows = print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("अल्या", rows);
        Assert.Contains("1600", rows);
    }

    [Fact]
    public void IssuedStockLeavesTheStoreButNeverMoreThanItHolds()
    {
        string tag = Unique();
        int item = StockItem(tag, 6, 600);
        string location = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Ward " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryItems/ItemsIssue.aspx");
        form = browser.Post(form, "ItemComboBox", "change", values: Values(("ItemComboBox", item.ToString())));
        form = browser.Post(form, "CodeTextField", "change", values: Values(("CodeTextField", "admin")));
        Assert.Contains("more than stock quantity", browser.Post(form, "IssueButton", values: Values(("Quantity", "7"), ("LocationComboBox", location))).Script);
        Assert.Equal(6.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));

        var issued = browser.Post(form, "IssueButton", values: Values(("Quantity", "4"), ("LocationComboBox", location)));
        Assert.Contains("Item issued successfully", issued.Script);
        Assert.Equal(2.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));
        Assert.Equal(4.0, program.Scalar("SELECT Quantity FROM StockItemsIssue WHERE StockItemId=@Id AND IssuedToUserId=1 AND LocationId=@L;", ("@Id", item), ("@L", location)));
    }

    [Fact]
    public void DepreciationSlabRateIsSaved()
    {
        var browser = program.SignIn();
        var page = browser.Get(Fams + "DepreciationSettings.aspx");
        string store = page.Value("DepreciationSettingsStore");
        Assert.Contains("\"Rate\":66.67", store);
        var edited = store.Replace("\"Rate\":66.67", "\"Rate\":70").Replace("\"m\":[]", "\"m\":[1]");
        var saved = browser.Post(page, "SaveButton", values: Values(("DepreciationSettingsStore", edited)));
        Assert.Contains("सेटिङ्ग सदर गरिएको छ", saved.Script);
        Assert.Equal(70.0, program.Scalar("SELECT Rate FROM DepreciationMethodSlabs WHERE SlabId=2 AND EntryByUserId=1;"));
        program.Execute("UPDATE DepreciationMethodSlabs SET Rate=66.67 WHERE SlabId=2;");
    }

    // A unit; a stock item under a new group with its opening quantity, amount and opening lot.
    private int Unit(string tag) =>
        Convert.ToInt32(program.Scalar("INSERT INTO Units(UnitShortName, UnitFullName) SELECT @S, @F; SELECT SCOPE_IDENTITY();", ("@S", "U" + tag), ("@F", "Unit " + tag)));

    private int StockItem(string tag, double quantity, double amount)
    {
        int group = Convert.ToInt32(program.Scalar("INSERT INTO StockItems(StockItemName, ParentStockItemId, ItemType, IsParentItem) SELECT @N, 1, 1, 1; SELECT SCOPE_IDENTITY();", ("@N", "Pipes " + tag)));
        int item = Convert.ToInt32(program.Scalar("INSERT INTO StockItems(StockItemName, ParentStockItemId, ItemType, UnitId) SELECT @N, @G, 1, @U; SELECT SCOPE_IDENTITY();",
            ("@N", "Pipe " + tag), ("@G", group), ("@U", Unit(tag))));
        program.Execute(@"INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, TotalAmount, StockQuantity, EntryDate) SELECT 1, @Id, @Q, @A, @Q, N'2083/04/01';
            INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, StockQuantity, IsManualOpening) SELECT 1, @Id, @Q, @A / @Q, @Q, 1;",
            ("@Id", item), ("@Q", quantity), ("@A", amount));
        return item;
    }

    private static Dictionary<string, string> Values(params (string Name, string Value)[] values) => values.ToDictionary(v => v.Name, v => v.Value);

    private static string Unique() => Random.Shared.Next(100000, 1000000).ToString();
}
