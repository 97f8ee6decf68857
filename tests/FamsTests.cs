/*
 * Exercises the store and asset pages end to end. Each test signs in through the shared program
 * fixture and seeds what it needs with direct SQL through Scalar and Execute. It then drives the
 * pages with Browser, posting select, blur and button events in the order each page renders its
 * dependent fields. Finally it checks both the message queued in the response script and the rows
 * the database holds. Every test puts a Unique tag into its names so it can find its own rows in
 * the database that all tests of the "Program" collection share; fiscal year 1 and user 1 are
 * assumed throughout.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Store and fixed assets: units, locations, usages, suppliers, stock and asset items with their
// openings, purchase entry, the stock ledger and its print, issuing stock, depreciation slabs;
// demand, estimate and purchase-order forms, maintenance, pujikaran, apalekhan, asset moves and
// the store reports.
[Collection("Program")]
public class FamsTests(ProgramFixture program)
{
    /// <summary>
    /// Root of every store page path; the print window is reached under /Sites/Reports instead.
    /// </summary>
    private const string Fams = "/Sites/FAMS/";

    [Fact]
    public void UnitAndUnitSettingAreAddedAndListed()
    {
        // The tag goes into every name the test creates, so each lookup by name matches only this
        // run's rows.
        string tag = Unique();
        var browser = program.SignIn();
        var unit = browser.Get(Fams + "Units/UnitAddModify.aspx?formType=AddForm");
        // The names are typed lower-case and looked up with a capital first letter (bx becomes Bx,
        // box becomes Box), as the add form stores them. The id comes from the database because
        // the page does not echo it.
        Assert.Contains("नयाँ ईकाइ थपिएको छ", browser.Post(unit, "AddNewButton", values: Values(("UnitShortNameTextField", "bx" + tag), ("UnitFullNameTextField", "box " + tag))).Script);
        string unitId = program.Scalar("SELECT UnitId FROM Units WHERE UnitShortName=@N AND UnitFullName=@F;", ("@N", "Bx" + tag), ("@F", "Box " + tag)).ToString();

        var setting = browser.Get(Fams + "UnitSettings/UnitSettingAddModify.aspx?formType=AddForm");
        // The combo boxes take the unit id, not its name; here the setting compares the new unit
        // with itself at a value of 12.
        browser.Post(setting, "AddNewButton", values: Values(("UnitSettingNameTextField", "dozen " + tag), ("BaseUnitComboBox", unitId), ("CompareUnitComboBox", unitId), ("ValueNumberField", "12")));
        var list = browser.Get(Fams + "UnitSettings/UnitSettingsList.aspx");
        // Store1 is the list's data store, and its rendered value carries the rows as text, so a
        // substring check finds the capitalised setting name.
        Assert.Contains("Dozen " + tag, list.Value("Store1"));
        // The PDF export only has to answer with status 200; FormatTypeHiddenField is posted as an
        // empty JSON array.
        Assert.Equal(200, (int)browser.Post(list, "PdfExport", values: Values(("FormatTypeHiddenField", "[]"))).Status);
        Assert.Contains("Box " + tag, browser.Get(Fams + "Units/UnitsList.aspx").Value("Store1"));
    }

    [Fact]
    public void LocationIsAddedOnceAndUsageIsOpenedForEditing()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "Locations/AddModify.aspx?formType=AddForm");
        var values = Values(("LocationNameTextField", "godown " + tag));
        // The same page and values are posted twice. The first post adds the location, the second
        // must be refused, and the count below proves that no second active row exists.
        Assert.Contains("नयाँ स्थान थपीएको छ", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Contains("This location is already added", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM Locations WHERE LocationName=@N AND Status=1;", ("@N", "Godown " + tag)));

        browser.Post(browser.Get(Fams + "ItemUsages/UsageAddModify.aspx?formType=AddForm"), "AddNewButton", values: Values(("UsageNameTextField", "repair " + tag)));
        string usageId = program.Scalar("SELECT ItemUsageId FROM ItemUsages WHERE UsageName=@N;", ("@N", "Repair " + tag)).ToString();
        var list = browser.Get(Fams + "ItemUsages/UsagesList.aspx");
        // The Edit direct method takes the chosen row from SelectedDataIdHiddenField. extraParams
        // is posted as the JSON [] here; a null one would go out as an empty string.
        var opened = browser.Post(list, "__DirectMethod", "Edit", values: Values(("SelectedDataIdHiddenField", usageId)), extraParams: Array.Empty<object>());
        // The reply is a script that opens the usage form in edit mode for that id; the doubled
        // braces are literal braces inside the interpolated string.
        Assert.Contains($"UsageAddModify.aspx', params: {{ formType: 'EditForm', selectedId: '{usageId}'}}", opened.Script);
    }

    [Fact]
    public void SupplierIsSavedWithItsVatFlagAndNamesStayUnique()
    {
        string tag = Unique();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "SuppliersInfo/AddModify.aspx?formType=AddForm");
        // A new supplier form arrives with its code already filled in, starting with this prefix.
        Assert.StartsWith("आ-", form.Value("SupplierCodeTextField"));
        // "on" is the value a checked checkbox posts, and the page stores it as a true VAT flag.
        var saved = browser.Post(form, "AddNewButton", values: Values(("SupplierNameTextField", "traders " + tag), ("IsVatTransactionCheckbox", "on")));
        Assert.Contains("नयाँ आपूर्तिकर्ता थपिएको छ", saved.Script);
        Assert.Equal(true, program.Scalar("SELECT IsVATTransactions FROM SuppliersInfo WHERE SupplierName=@N;", ("@N", "Traders " + tag)));

        var again = browser.Get(Fams + "SuppliersInfo/AddModify.aspx?formType=AddForm");
        // A fresh form posting the same name is refused, even though the VAT flag is not sent this
        // time.
        Assert.Contains("This supplier is already added", browser.Post(again, "AddNewButton", values: Values(("SupplierNameTextField", "traders " + tag))).Script);
    }

    [Fact]
    public void StockItemGetsItsOpeningLotAndAssetsOneCodeEach()
    {
        string tag = Unique();
        int unit = Unit(tag);
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryTypes/InventoryTypeAddModify.aspx?formType=AddForm");
        // Choosing item type 1 first re-renders the form for stock items. The save below repeats
        // the type, so the posted value matches the rendered one.
        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "1")));
        var saved = browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "1"), ("ParentInventoryItemComboBox", "1"),
            ("StockItemNameTextField", "cement " + tag), ("UnitsComboBox", unit.ToString()), ("OpeningQuantityField", "8"), ("TotalAmountField", "1000")));
        Assert.Contains("नयाँ सामाग्री/सम्पत्ति थपिएको छ", saved.Script);
        // The opening lot's rate is the amount over the quantity: 1000 / 8 = 125.
        Assert.Equal(125.0, program.Scalar(@"SELECT r.Rate FROM StockItemsOBRateWise r INNER JOIN StockItemsOB ob ON ob.StockItemId=r.StockItemId
            INNER JOIN StockItems s ON s.StockItemId=r.StockItemId WHERE s.StockItemName=@N AND ob.StockQuantity=8 AND r.IsManualOpening=1;", ("@N", "Cement " + tag)));

        // Type 2 switches the form to assets, which need a location. The empty LocationComboBox
        // value below posts that field blank, which draws the refusal.
        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "2")));
        Assert.Contains("कृपया स्थानको नाम छान्नुहोस्", browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "2"), ("ParentInventoryItemComboBox", "2"),
            ("StockItemNameTextField", "printer " + tag), ("UnitsComboBox", unit.ToString()), ("LocationComboBox", ""))).Script);

        // The location is inserted directly, and SCOPE_IDENTITY returns its new id.
        string location = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "office " + tag)).ToString();
        browser.Post(form, "AddNewButton", values: Values(("ItemTypeComboBox", "2"), ("ParentInventoryItemComboBox", "2"), ("StockItemNameTextField", "printer " + tag),
            ("UnitsComboBox", unit.ToString()), ("LocationComboBox", location), ("DepreciationRateField", "20"), ("OpeningQuantityField", "3"), ("TotalAmountField", "9000"), ("StatusComboBox", "1")));
        // Each unit of an asset gets its own row with quantity 1 and its own code number, so an
        // opening quantity of 3 yields three distinct codes.
        Assert.Equal(3, program.Scalar("SELECT COUNT(DISTINCT CodeNumber) FROM StockItemsOBView WHERE StockItemName=@N AND ItemType=2 AND OpeningQuantity=1 AND CodeNumber>0;", ("@N", "Printer " + tag)));
        Assert.Equal(9000.0, Convert.ToDouble(program.Scalar("SELECT SUM(TotalAmount) FROM StockItemsOBView WHERE StockItemName=@N AND ItemType=2;", ("@N", "Printer " + tag))));
    }

    [Fact]
    public void PurchaseRaisesTheStockAndShowsInTheLedgerAndItsPrint()
    {
        string tag = Unique();
        // The opening is 10 units worth 1000, so the rate is 100.
        var (_, item) = StockItem(tag, 10, 1000);
        string supplier = program.Scalar("INSERT INTO SuppliersInfo(SupplierName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Pasal " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryItems/ItemAddModify.aspx?formType=AddForm");
        // Each select post re-renders the page with the next combo filled in. Type with fiscal
        // year, purchase type, item type and item must therefore come in this order before
        // AddToTableButton.
        form = browser.Post(form, "TypeComboBox", "select", values: Values(("TypeComboBox", "1"), ("FiscalYearComboBox", "1")));
        form = browser.Post(form, "PurchaseTypeComboBox", "select", values: Values(("PurchaseTypeComboBox", "2")));
        form = browser.Post(form, "ItemTypeComboBox", "select", values: Values(("ItemTypeComboBox", "1")));
        form = browser.Post(form, "StockItemsComboBox", "select", values: Values(("StockItemsComboBox", item.ToString())));
        // Adds a row of 5 units at 120 to the grid held by the page; the save below does not post
        // the row again.
        form = browser.Post(form, "AddToTableButton", values: Values(("QuantityField", "5"), ("RateField", "120")));
        Assert.Contains("Pipe " + tag, form.Value("GridStore"));
        var saved = browser.Post(form, "SaveButton", values: Values(("FormNumberField", "9"), ("SuppliersComboBox", supplier), ("BillNumberTextField", "b-" + tag)));
        Assert.Contains("सामाग्री/सम्पत्ति दाखिला गरीएको छ", saved.Script);
        // The 10 opening units plus the 5 bought give 15 in stock.
        Assert.Equal(15.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id AND FiscalYearId=1;", ("@Id", item)));
        // The purchase is valued at 5 × 120 = 600.
        Assert.Equal(600.0, program.Scalar("SELECT SUM(Quantity * Rate) FROM PurchaseRecordsView WHERE StockItemId=@Id AND SupplierName=@S AND PurchaseType=2;", ("@Id", item), ("@S", "Pasal " + tag)));
        // The bill number is matched ignoring case, since the list may change its case.
        Assert.Contains("B-" + tag.ToUpper(), browser.Get(Fams + "InventoryItems/ItemsList.aspx").Value("Store1"), StringComparison.OrdinalIgnoreCase);

        var ledger = browser.Get(Fams + "InventoryItems/InventoryLedger.aspx");
        var values = Values(("FiscalYearComboBox", "1"), ("StockItemsComboBox", item.ToString()));
        ledger = browser.Post(ledger, "SearchButton", values: values);
        // The ledger's running balance is 15 units worth 1000 + 600 = 1600.
        Assert.Contains("\"CumulativeBalanceQuantity\":15,\"CumulativeBalanceAmount\":1600", ledger.Value("Store1"));
        // An empty fiscal year is refused with a message instead of a ledger.
        Assert.Contains("कृपया आर्थिक वर्ष छान्नुहोस्", browser.Post(ledger, "SearchButton", values: Values(("FiscalYearComboBox", ""), ("StockItemsComboBox", item.ToString()))).Script);
        // From Asar on, today's purchase is carried into the opening row.
        var fromAsar = browser.Post(ledger, "SearchButton", values: Values(("FiscalYearComboBox", "1"), ("StockItemsComboBox", item.ToString()),
            ("NepaliDateBSYearFrom", "2084"), ("NepaliDateBSMonthFrom", "3"), ("NepaliDateBSDateFrom", "1")));
        Assert.Contains("\"CumulativeBalanceQuantity\":15,\"CumulativeBalanceAmount\":1600", fromAsar.Value("Store1"));
        // The print preview is posted with the same filters and lands on the report page, whose
        // query carries RT=IL.
        var print = browser.Post(ledger, "PrintPreviewButton", values: values);
        Assert.Contains("RT=IL", print.Url.Query);
        // The report's first data set table holds the ledger rows, and both the text and the 1600
        // balance are read from it.
        string rows = print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent;
        Assert.Contains("अल्या", rows);
        Assert.Contains("1600", rows);
    }

    [Fact]
    public void IssuedStockLeavesTheStoreButNeverMoreThanItHolds()
    {
        string tag = Unique();
        // Only 6 units are in stock, which sets the limit for the issues below.
        var (_, item) = StockItem(tag, 6, 600);
        string location = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Ward " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryItems/ItemsIssue.aspx");
        // The item is chosen first and the code typed next. Per the assertion at 283, "admin"
        // resolves to user 1 as the receiver.
        form = browser.Post(form, "ItemComboBox", "change", values: Values(("ItemComboBox", item.ToString())));
        form = browser.Post(form, "CodeTextField", "change", values: Values(("CodeTextField", "admin")));
        // Asking for 7 of 6 is refused, and the stock stays at 6.
        Assert.Contains("more than stock quantity", browser.Post(form, "IssueButton", values: Values(("Quantity", "7"), ("LocationComboBox", location))).Script);
        Assert.Equal(6.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));

        var issued = browser.Post(form, "IssueButton", values: Values(("Quantity", "4"), ("LocationComboBox", location)));
        Assert.Contains("Item issued successfully", issued.Script);
        // 6 − 4 leaves 2 in the store, and the issue row records 4 for user 1 at the location.
        Assert.Equal(2.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));
        Assert.Equal(4.0, program.Scalar("SELECT Quantity FROM StockItemsIssue WHERE StockItemId=@Id AND IssuedToUserId=1 AND LocationId=@L;", ("@Id", item), ("@L", location)));

        // A second issue from the page as it was loaded takes from the stock left now.
        browser.Post(form, "IssueButton", values: Values(("Quantity", "2"), ("LocationComboBox", location)));
        // The remaining 2 are issued, leaving 0.
        Assert.Equal(0.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));
    }

    [Fact]
    public void DepreciationSlabRateIsSaved()
    {
        var browser = program.SignIn();
        var page = browser.Get(Fams + "DepreciationSettings.aspx");
        // The rendered value of DepreciationSettingsStore is the grid's JSON, in which one slab
        // holds 66.67.
        string store = page.Value("DepreciationSettingsStore");
        Assert.Contains("\"Rate\":66.67", store);
        // The edit changes the posted JSON in two places: the rate, and the m array, which a page
        // with nothing in its store posts empty (see 403).
        var edited = store.Replace("\"Rate\":66.67", "\"Rate\":70").Replace("\"m\":[]", "\"m\":[1]");
        var saved = browser.Post(page, "SaveButton", values: Values(("DepreciationSettingsStore", edited)));
        Assert.Contains("सेटिङ्ग सदर गरिएको छ", saved.Script);
        // SlabId 2 is the row that held 66.67, and it now carries user 1 as its editor.
        Assert.Equal(70.0, program.Scalar("SELECT Rate FROM DepreciationMethodSlabs WHERE SlabId=2 AND EntryByUserId=1;"));
        // The slab row is shared by every run, so 66.67 is put back to keep the first assertion
        // true next time.
        program.Execute("UPDATE DepreciationMethodSlabs SET Rate=66.67 WHERE SlabId=2;");
    }

    [Fact]
    public void DemandFormTakesStockIsListedPrintedAndDeleted()
    {
        string tag = Unique();
        // The group id is needed too, because the demand form chooses the item under its parent.
        var (group, item) = StockItem(tag, 10, 1000);
        string staff = Staff(tag);
        var browser = program.SignIn();
        // The demand uses usage 1 for 4 units, which takes them from stock.
        Assert.Contains("माग फारम भरिएको छ", DemandForm(browser, group, item, staff, "1", "4").Script);
        // 10 − 4 leaves 6.
        Assert.Equal(6.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));
        // The amount is 4 × the rate of 100 (1000 / 10) = 400. Staff names are stored as given,
        // without the case change the units get.
        string id = program.Scalar("SELECT DemandFormId FROM DemandFormView WHERE StockItemId=@Id AND Amount=400 AND StaffName=@S;", ("@Id", item), ("@S", "Staff " + tag)).ToString();
        string number = program.Scalar("SELECT FormNumber FROM DemandForms WHERE DemandFormId=@Id;", ("@Id", id)).ToString();

        var list = browser.Get(Fams + "DemandForms/DemandFormsList.aspx");
        // ListRecords filters the list by fiscal year and form number.
        list = browser.Post(list, "__DirectMethod", "ListRecords", Values(("FiscalYearsComboBox", "1"), ("FormNumberTextField", number)), Array.Empty<object>());
        Assert.Contains("Pipe " + tag, list.Value("DemandFormStore"));
        // The print window for a demand form is addressed by form number, fiscal year and FT=DF.
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FN={number}&FYID=1&FT=DF");
        Assert.Contains("Staff " + tag, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);

        var selected = Values(("SelectedDataIdHiddenField", id), ("SelectedFormNumberHiddenField", number), ("FiscalYearIdHF", "1"));
        // ConfirmBox only answers with a script that calls DeleteButton_Click; the delete itself
        // takes a second direct call.
        Assert.Contains("DeleteButton_Click", browser.Post(list, "__DirectMethod", "ConfirmBox", selected, Array.Empty<object>()).Script);
        browser.Post(list, "__DirectMethod", "DeleteButton_Click", selected, Array.Empty<object>());
        // Deleting marks the form with IsDeleted and keeps its row.
        Assert.Equal(true, program.Scalar("SELECT IsDeleted FROM DemandForms WHERE DemandFormId=@Id;", ("@Id", id)));
    }

    [Fact]
    public void DemandForMoreThanTheStockIsRefused()
    {
        string tag = Unique();
        var (group, item) = StockItem(tag, 3, 300);
        var browser = program.SignIn();
        var form = ChooseItem(browser, group, item, "1");
        // Adding 5 when 3 are in stock is refused at AddToTable, before any save.
        var refused = browser.Post(form, "__DirectMethod", "AddToTable", Values(("FiscalYearComboBox", "1"), ("QuantityField", "5")), Array.Empty<object>());
        Assert.Contains("मौज्दातमा छैन", refused.Script);
        // Nothing reaches TempDemandForms, where added rows wait for the save.
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM TempDemandForms WHERE ItemId=@Id;", ("@Id", item)));
    }

    [Fact]
    public void EstimateFormForACustomerTakesItsDefaultItems()
    {
        string tag = Unique();
        var (_, item) = StockItem(tag, 10, 500);
        // The item becomes a default line of every estimate form, with a quantity of 2.
        program.Execute("UPDATE StockItems SET IncludeInEstimateForm=1, EstimateQuantity=2 WHERE StockItemId=@Id;", ("@Id", item));
        // The customer code is the tag × 10, so its text is the tag followed by "0", as typed at
        // 350; the tag must parse as a long.
        program.Execute("INSERT INTO CustomersInfo(CustomerCode, CustomerName, MeterReadingSN) SELECT @C, @N, 1;", ("@C", long.Parse(tag) * 10), ("@N", "Grahak " + tag));
        var browser = program.SignIn();
        var form = browser.Get(Fams + "EstimateForms/EstimateFormAddModify.aspx?formType=AddForm");
        // Just loading the add form copies the default items into the temporary rows for session
        // '1'.
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM TempEstimateForms WHERE UserSessionId='1' AND ItemId=@Id;", ("@Id", item)));
        // Leaving the customer code field fills in the customer name and the item grid.
        form = browser.Post(form, "CustomerCodeTextField", "blur", Values(("FiscalYearComboBox", "1"), ("CustomerCodeTextField", tag + "0")));
        Assert.Equal("Grahak " + tag, form.Value("CustomerNameTextField"));
        Assert.Contains("Pipe " + tag, form.Value("EstimateFormStore"));
        Assert.Contains("इष्टिमेट फारम भरिएको छ", browser.Post(form, "SaveButton", values: Values(("FiscalYearComboBox", "1"))).Script);
        // The amount is 2 × the rate of 50 (500 / 10) = 100.
        Assert.Equal(100.0, program.Scalar("SELECT Amount FROM EstimateFormView WHERE StockItemId=@Id AND CustomerName=@N AND Quantity=2;", ("@Id", item), ("@N", "Grahak " + tag)));
        // Saving the estimate takes its 2 units from stock: 10 − 2 = 8.
        Assert.Equal(8.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));

        // Opened for editing, the form shows its customer and saves a new remark without re-entry.
        object id = program.Scalar("SELECT EstimateFormId FROM EstimateFormView WHERE StockItemId=@Id;", ("@Id", item));
        var edit = browser.Get(Fams + $"EstimateForms/EstimateFormAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(tag + "0", edit.Value("CustomerCodeTextField"));
        Assert.Contains("इष्टिमेट फारम सम्पादन गरीएको छ", browser.Post(edit, "SaveButton", values: Values(("RemarksTextArea", "edited " + tag))).Script);
        // The query finds the row only if the remark changed while the customer stayed the same.
        Assert.Equal("Grahak " + tag, program.Scalar("SELECT CustomerName FROM EstimateFormView WHERE EstimateFormId=@F AND Remarks=@R;", ("@F", id), ("@R", "edited " + tag)));
    }

    [Fact]
    public void PurchaseOrderIsRaisedOnceFromAPurchaseDemandForm()
    {
        string tag = Unique();
        // Only 2 units are in stock, less than the 20 demanded below.
        var (group, item) = StockItem(tag, 2, 200);
        string supplier = program.Scalar("INSERT INTO SuppliersInfo(SupplierName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Bikreta " + tag)).ToString();
        var browser = program.SignIn();
        // Usage 3 accepts a demand of 20 against a stock of 2 and leaves the stock untouched, as
        // the next assertion shows.
        DemandForm(browser, group, item, Staff(tag), "3", "20");
        Assert.Equal(2.0, program.Scalar("SELECT StockQuantity FROM StockItemsOB WHERE StockItemId=@Id;", ("@Id", item)));
        string number = program.Scalar("SELECT FormNumber FROM DemandFormView WHERE StockItemId=@Id;", ("@Id", item)).ToString();

        // Each call opens a fresh order form, loads the demand form's lines on leaving its number
        // field, and saves them for the supplier.
        Page Order()
        {
            var form = browser.Get(Fams + "PurchaseOrder/PurchaseOrderAddModify.aspx?formType=AddForm");
            form = browser.Post(form, "DemandFormNumberField", "blur", Values(("FiscalYearComboBox", "1"), ("DemandFormNumberField", number)));
            return browser.Post(form, "SaveButton", values: Values(("FiscalYearComboBox", "1"), ("SuppliersComboBox", supplier)));
        }
        Assert.Contains("खरीद आदेश भरिएको छ", Order().Script);
        // The order carries the 20 demanded.
        Assert.Equal(20.0, program.Scalar("SELECT Quantity FROM PurchaseOrderView WHERE StockItemId=@Id AND SupplierName=@S;", ("@Id", item), ("@S", "Bikreta " + tag)));
        // A second order from the same demand form is refused.
        Assert.Contains("पहिलेनै खरिद आदेश उठाईसकेको छ", Order().Script);

        string order = program.Scalar("SELECT OrderNumber FROM PurchaseOrderView WHERE StockItemId=@Id;", ("@Id", item)).ToString();
        var list = browser.Get(Fams + "PurchaseOrder/PurchaseOrderList.aspx");
        list = browser.Post(list, "__DirectMethod", "ListRecords", Values(("FiscalYearsComboBox", "1"), ("PurchaseOrderNumberTextField", order)), Array.Empty<object>());
        // A new order is listed with IsPurchaseCompleted at 0.
        Assert.Contains("\"IsPurchaseCompleted\":0", list.Value("PurchaseOrdersStore"));
    }

    [Fact]
    public void PurchaseOrderNeedsADemandFormForPurchase()
    {
        string tag = Unique();
        var (group, item) = StockItem(tag, 5, 500);
        var browser = program.SignIn();
        // Usage 1 makes this a demand served from stock, not one for purchase.
        DemandForm(browser, group, item, Staff(tag), "1", "1");
        string number = program.Scalar("SELECT FormNumber FROM DemandFormView WHERE StockItemId=@Id;", ("@Id", item)).ToString();
        var form = browser.Get(Fams + "PurchaseOrder/PurchaseOrderAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "DemandFormNumberField", "blur", Values(("FiscalYearComboBox", "1"), ("DemandFormNumberField", number)));
        // Such a demand form is refused for an order, and the order's store stays empty.
        Assert.Contains("खरिद प्रयोजनका लागी भरेको माग फारम बाट मात्र", form.Script);
        Assert.Equal("{\"r\":[],\"m\":[]}", form.Value("PurchaseOrderStore"));
    }

    [Fact]
    public void MaintenanceIsDemandedRecordedAndPrinted()
    {
        string tag = Unique();
        // An asset (item type 2) of one unit worth 9000.
        var (group, asset) = StockItem(tag, 1, 9000, 2);
        var browser = program.SignIn();
        var topic = browser.Get(Fams + "ItemMaintenance/MaintenanceTopicAddModify.aspx?formType=AddForm");
        Assert.Contains("नयाँ मर्मत शीर्षक थपीएको छ", browser.Post(topic, "AddNewButton", values: Values(("MaintenanceTopicNameTextField", "leak " + tag))).Script);
        // The topic is looked up in lower case, so topics keep their names as typed.
        string topicId = program.Scalar("SELECT MaintenanceTopicId FROM MaintenanceTopics WHERE MaintenanceTopicName=@N;", ("@N", "leak " + tag)).ToString();

        var form = browser.Get(Fams + "ItemMaintenance/MaintenanceDemandFormAddModify.aspx?formType=AddForm");
        // The group, the asset and the quantity must be posted in this order, each re-rendering
        // the next field.
        form = browser.Post(form, "AssetsGroupComboBox", "select", Values(("AssetsGroupComboBox", group.ToString())));
        form = browser.Post(form, "AssetsComboBox", "select", Values(("AssetsComboBox", asset.ToString())));
        form = browser.Post(form, "AddAssetsToTableButton", values: Values(("AssetQuantityNumberField", "1")));
        // Staff(tag) inserts a new staff row and posts its id.
        Assert.Contains("मर्मत माग फारम भरिएको छ", browser.Post(form, "SaveButton", values: Values(("StaffNameComboBox", Staff(tag)), ("MaintenanceTopicsComboBox", topicId))).Script);
        string number = program.Scalar("SELECT FormNumber FROM MaintenanceDemandFormFullView WHERE StockItemId=@Id AND MaintenanceTopicName=@T;", ("@Id", asset), ("@T", "leak " + tag)).ToString();

        var entry = browser.Get(Fams + "ItemMaintenance/MaintenanceEntryAddModify.aspx?formType=AddForm");
        // Leaving the demand form number field fills in the entry page from that form, including
        // its topic.
        entry = browser.Post(entry, "DemandFormNumberField", "blur", Values(("DemandFormNumberField", number)));
        Assert.Equal("leak " + tag, entry.Value("MaintenanceTopicTextField"));
        // Unit(tag) inserts one more unit row with the same names and posts its id.
        entry = browser.Post(entry, "__DirectMethod", "AddToTable", Values(("ParticularsTextField", "washer " + tag), ("QuantityField", "2"), ("UnitComboBox", Unit(tag).ToString()), ("RateField", "150")), Array.Empty<object>());
        Assert.Contains("मर्मत दाखीला गरीएको छ", browser.Post(entry, "SaveButton", values: Values(("BillNumberField", "b" + tag), ("TotalBillAmountField", "150"))).Script);

        // FT=MDF prints the maintenance demand form: DataSet1 lists the asset, DataSet2 the parts
        // entered.
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?FN={number}&FYID=1&FT=MDF");
        Assert.Contains("Pipe " + tag, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
        Assert.Contains("washer " + tag, print.Document.QuerySelector("table.rv-data[data-name='DataSet2']").TextContent);

        // Editing the form changes its topic.
        string formId = program.Scalar("SELECT MaintenanceDemandFormId FROM MaintenanceDemandFormFullView WHERE StockItemId=@Id;", ("@Id", asset)).ToString();
        // A second topic is inserted directly, for the edit to switch to.
        string pump = program.Scalar("INSERT INTO MaintenanceTopics(MaintenanceTopicName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "pump " + tag)).ToString();
        var edit = browser.Get(Fams + $"ItemMaintenance/MaintenanceDemandFormAddModify.aspx?formType=EditForm&selectedId={formId}");
        // The edit page preselects the topic id saved with the form.
        Assert.Equal(topicId, edit.Value("MaintenanceTopicsComboBox"));
        Assert.Contains("मर्मत माग फारम सम्पादन गरीएको छ", browser.Post(edit, "SaveButton", values: Values(("MaintenanceTopicsComboBox", pump))).Script);
        Assert.Equal("pump " + tag, program.Scalar("SELECT MaintenanceTopicName FROM MaintenanceDemandFormShortView WHERE MaintenanceDemandFormId=@F;", ("@F", formId)));
    }

    [Fact]
    public void PujikaranAddsToTheAssetAndApalekhanWritesOffItsBookValue()
    {
        string tag = Unique();
        var (group, asset) = StockItem(tag, 1, 9000, 2);
        // The rate is set directly, so the first depreciation slab takes 20%.
        program.Execute("UPDATE StockItems SET DepreciationRate=20 WHERE StockItemId=@Id;", ("@Id", asset));
        string supplier = program.Scalar("INSERT INTO SuppliersInfo(SupplierName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Mistri " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "InventoryItems/AssetsPujikaran.aspx");
        form = browser.Post(form, "AssetsGroupComboBox", "select", Values(("AssetsGroupComboBox", group.ToString())));
        var values = Values(("PujikaranTypeComboBox", "1"), ("AssetsComboBox", asset.ToString()), ("SuppliersComboBox", supplier), ("AmountField", "1500"));
        // ConfirmBox only answers with a script that calls SaveButton_Click; the save needs its
        // own call with the same values.
        Assert.Contains("SaveButton_Click", browser.Post(form, "__DirectMethod", "ConfirmBox", values, Array.Empty<object>()).Script);
        // The save answers with a script that carries FT: 'PKF'.
        Assert.Contains("FT: 'PKF'", browser.Post(form, "__DirectMethod", "SaveButton_Click", values, Array.Empty<object>()).Script);
        // ListAllButton lists every pujikaran record of fiscal year 1.
        var list = browser.Post(browser.Get(Fams + "InventoryItems/AssetsPujikaranList.aspx"), "ListAllButton", values: Values(("FiscalYearsComboBox", "1")));
        Assert.Contains("Mistri " + tag, list.Value("PujikaranStore"));

        // Book value: 9000 opening + 1500 pujikaran - 1800 depreciation (20% in the first slab).
        var writeOff = browser.Get(Fams + "InventoryItems/AssetsApalekhan.aspx");
        writeOff = browser.Post(writeOff, "AssetsGroupComboBox", "select", Values(("AssetsGroupComboBox", group.ToString())));
        writeOff = browser.Post(writeOff, "AssetsComboBox", "select", Values(("AssetsComboBox", asset.ToString())));
        // The amount field is rendered holding the book value.
        Assert.Equal("8700", writeOff.Value("AmountField"));
        // No values are given, so the fields go out as rendered, and the 8700 shown is what gets
        // saved.
        browser.Post(writeOff, "__DirectMethod", "SaveButton_Click", extraParams: Array.Empty<object>());
        Assert.Equal(8700.0, program.Scalar("SELECT ApalekhanAmount FROM ApalekhanRecords WHERE StockItemId=@Id;", ("@Id", asset)));
    }

    [Fact]
    public void AssetMovesToAnotherLocation()
    {
        string tag = Unique();
        var (group, asset) = StockItem(tag, 1, 5000, 2);
        string location = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Kotha " + tag)).ToString();
        var browser = program.SignIn();
        var form = browser.Get(Fams + "Locations/AssetsLocationChange.aspx");
        form = browser.Post(form, "AssetsGroupComboBox", "select", Values(("AssetsGroupComboBox", group.ToString())));
        form = browser.Post(form, "AssetsComboBox", "select", Values(("AssetsComboBox", asset.ToString())));
        Assert.Contains("सम्पत्तिको स्थानान्तरण गरिएको छ", browser.Post(form, "SaveButton", values: Values(("LocationComboBox", location))).Script);
        // StockItemsView reports the asset's location by its name.
        Assert.Equal("Kotha " + tag, program.Scalar("SELECT LocationName FROM StockItemsView WHERE StockItemId=@Id;", ("@Id", asset)));

        // An asset counted as items, moved to a location removed meanwhile, is not reported as moved.
        program.Execute("UPDATE StockItems SET AssetTreastAsItem=1 WHERE StockItemId=@Id;", ("@Id", asset));
        string removed = program.Scalar("INSERT INTO Locations(LocationName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Bhandar " + tag)).ToString();
        form = browser.Post(browser.Get(Fams + "Locations/AssetsLocationChange.aspx"), "AssetsGroupComboBox", "select", Values(("AssetsGroupComboBox", group.ToString())));
        form = browser.Post(form, "AssetsComboBox", "select", Values(("AssetsComboBox", asset.ToString())));
        program.Execute("DELETE FROM Locations WHERE LocationId=@L;", ("@L", removed));
        // The location was deleted after the form loaded, so the save neither confirms the move
        // nor writes a row.
        Assert.DoesNotContain("सम्पत्तिको स्थानान्तरण गरिएको छ", browser.Post(form, "SaveButton", values: Values(("LocationComboBox", removed), ("QuantityField", "1"))).Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM AssetsAsItemLocations WHERE StockItemId=@Id;", ("@Id", asset)));
    }

    [Fact]
    public void StockReportShowsTheBalanceAfterADemand()
    {
        string tag = Unique();
        var (group, item) = StockItem(tag, 10, 1000);
        var browser = program.SignIn();
        DemandForm(browser, group, item, Staff(tag), "1", "4");
        // Report type 1 is the stock report, which the Show button redirects to with RType=1.
        var report = Report(browser, "1");
        Assert.Contains("RType=1", report.Url.Query);
        // After the demand of 4, the balance is 10 − 4 = 6 units worth 6 × 100 = 600.
        Assert.Equal("600", Cell(report, "Pipe " + tag, "BalanceAmount"));
        Assert.Equal("6", Cell(report, "Pipe " + tag, "BalanceQuantity"));

        // The expenses report counts the months chosen: today's demand lies outside Shrawan to Kartik.
        Page Expenses(string to)
        {
            // Report type 12 asks for a month range from 04 to the given month.
            var page = browser.Post(browser.Get(Fams + "Reports/ReportPreview.aspx"), "ReportTypeComboBox", "select", Values(("FiscalYearComboBox", "1"), ("ReportTypeComboBox", "12")));
            return browser.Post(page, "Button1", values: Values(("FiscalYearComboBox", "1"), ("ReportTypeComboBox", "12"), ("MonthsFromComboBox", "04"), ("MonthsToComboBox", to)));
        }
        // The range 04 to 03 counts today's 4 units; the range 04 to 07 below counts none.
        Assert.Equal("4", Cell(Expenses("03"), "Pipe " + tag, "BalanceQuantity"));
        Assert.Equal("0", Cell(Expenses("07"), "Pipe " + tag, "BalanceQuantity"));
    }

    [Fact]
    public void AssetReportShowsDepreciationAndBookValue()
    {
        string tag = Unique();
        var (_, asset) = StockItem(tag, 1, 5000, 2);
        program.Execute("UPDATE StockItems SET DepreciationRate=10 WHERE StockItemId=@Id;", ("@Id", asset));
        // Report type 4 is the asset stock report, read by a newly signed-in browser.
        var report = Report(Browser(), "4");
        Assert.Equal("AssetsStock", report.Document.QuerySelector("h2.rv-name").TextContent);
        // Depreciation is 5000 × 10% = 500, which leaves a book value of 5000 − 500 = 4500.
        Assert.Equal("500", Cell(report, "Pipe " + tag, "DepreciationAmount"));
        Assert.Equal("4500", Cell(report, "Pipe " + tag, "BalanceAmount"));
    }

    [Fact]
    public void StaffReportNeedsAStaffMember()
    {
        // Report type 5 is asked for without naming a staff member.
        var report = Report(Browser(), "5");
        Assert.Contains("कृपया कर्मचारीको नाम हाल्नुहोस्", report.Script);
        // The refusal comes as a message, and no data table is rendered.
        Assert.Null(report.Document.QuerySelector("table.rv-data[data-name='DataSet1']"));
    }

    /// <summary>
    /// Each call signs in again and returns a browser with its own cookies.
    /// </summary>
    private Browser Browser() => program.SignIn();

    /// <summary>
    /// Each call inserts a new staff row named "Staff " plus the tag and returns its id as text.
    /// </summary>
    private string Staff(string tag) =>
        program.Scalar("INSERT INTO StaffsInfo(StaffName) SELECT @N; SELECT SCOPE_IDENTITY();", ("@N", "Staff " + tag)).ToString();

    // The demand form with the item chosen, then the item added and the form saved for the staff member.
    private Page ChooseItem(Browser browser, int group, int item, string usage)
    {
        // Fiscal year 1 is posted with each select, so the year stays chosen as each select
        // re-renders the form.
        var form = browser.Get(Fams + "DemandForms/DemandFormAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "ItemUsageComboBox", "select", Values(("FiscalYearComboBox", "1"), ("ItemUsageComboBox", usage)));
        form = browser.Post(form, "ParentStockItemComboBox", "select", Values(("FiscalYearComboBox", "1"), ("ParentStockItemComboBox", group.ToString())));
        return browser.Post(form, "StockItemsComboBox", "select", Values(("FiscalYearComboBox", "1"), ("StockItemsComboBox", item.ToString())));
    }

    /// <summary>
    /// In these tests usage "1" takes the quantity from stock, while usage "3" is a demand for
    /// purchase that leaves the stock alone.
    /// </summary>
    private Page DemandForm(Browser browser, int group, int item, string staff, string usage, string quantity)
    {
        var form = ChooseItem(browser, group, item, usage);
        form = browser.Post(form, "__DirectMethod", "AddToTable", Values(("FiscalYearComboBox", "1"), ("QuantityField", quantity)), Array.Empty<object>());
        return browser.Post(form, "SaveButton", values: Values(("FiscalYearComboBox", "1"), ("StaffNameComboBox", staff)));
    }

    // The store report of the type for the whole active year, as the Show button redirects to it.
    private static Page Report(Browser browser, string type)
    {
        // Choosing the report type first re-renders the page, and Button1 then posts the same year
        // and type.
        var page = browser.Get(Fams + "Reports/ReportPreview.aspx");
        page = browser.Post(page, "ReportTypeComboBox", "select", Values(("FiscalYearComboBox", "1"), ("ReportTypeComboBox", type)));
        return browser.Post(page, "Button1", values: Values(("FiscalYearComboBox", "1"), ("ReportTypeComboBox", type)));
    }

    private static string Cell(Page report, string rowText, string column)
    {
        // The first row of the first data set table holds the column headers.
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr");
        // The column is found by its header text; a header not found gives −1.
        int index = rows[0].QuerySelectorAll("th").Select(h => h.TextContent).ToList().IndexOf(column);
        // Exactly one row may contain the text, or Single throws. The group's "Pipes " name does
        // not contain "Pipe " plus the tag, so it never matches.
        return rows.Single(r => r.TextContent.Contains(rowText)).QuerySelectorAll("td")[index].TextContent;
    }

    // A unit; a stock item (or asset) under a new group with its opening quantity, amount and opening lot.
    private int Unit(string tag) =>
        Convert.ToInt32(program.Scalar("INSERT INTO Units(UnitShortName, UnitFullName) SELECT @S, @F; SELECT SCOPE_IDENTITY();", ("@S", "U" + tag), ("@F", "Unit " + tag)));

    /// <summary>
    /// Item type 1 makes a stock item and 2 an asset.
    /// </summary>
    private (int Group, int Item) StockItem(string tag, double quantity, double amount, int itemType = 1)
    {
        // The group row sits under the parent whose id equals the item type, as the forms choose
        // parent 1 for stock and 2 for assets.
        int group = Convert.ToInt32(program.Scalar("INSERT INTO StockItems(StockItemName, ParentStockItemId, ItemType, IsParentItem) SELECT @N, @T, @T, 1; SELECT SCOPE_IDENTITY();", ("@N", "Pipes " + tag), ("@T", itemType)));
        int item = Convert.ToInt32(program.Scalar("INSERT INTO StockItems(StockItemName, ParentStockItemId, ItemType, UnitId) SELECT @N, @G, @T, @U; SELECT SCOPE_IDENTITY();",
            ("@N", "Pipe " + tag), ("@G", group), ("@T", itemType), ("@U", Unit(tag))));
        // The quantity serves as both the opening and the current stock. The lot rate is the
        // amount over the quantity, for example 1000 / 10 = 100, so a zero quantity cannot be
        // seeded.
        program.Execute(@"INSERT INTO StockItemsOB(FiscalYearId, StockItemId, OpeningQuantity, TotalAmount, StockQuantity, EntryDate) SELECT 1, @Id, @Q, @A, @Q, N'2083/04/01';
            INSERT INTO StockItemsOBRateWise(FiscalYearId, StockItemId, Quantity, Rate, StockQuantity, IsManualOpening) SELECT 1, @Id, @Q, @A / @Q, @Q, 1;",
            ("@Id", item), ("@Q", quantity), ("@A", amount));
        // Every call makes a new group, item and unit, all named from the tag.
        return (group, item);
    }

    /// <summary>
    /// ToDictionary throws when a name is given twice. In Post, a null value removes that field
    /// from the form instead of sending it.
    /// </summary>
    private static Dictionary<string, string> Values(params (string Name, string Value)[] values) => values.ToDictionary(v => v.Name, v => v.Value);
}
