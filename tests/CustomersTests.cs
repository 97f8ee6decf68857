/*
 * Drives the customer pages end to end over HTTP through a signed-in Browser, then checks the
 * scripts and HTML the pages send back and the rows they leave in the database through the shared
 * ProgramFixture. Each test builds its own customers with AddCustomer and gives every name a
 * Unique() suffix, because AddCustomer and many queries find rows by name. Page actions follow the
 * page's own order: a GET for the form, then event posts such as a code field's blur to load a
 * customer, then a direct-method Save posted on the page object the previous post returned. The
 * Program collection keeps these tests from running alongside each other, so customers added in a
 * row keep adjacent route places.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Customers: the register (add, edit, transfer, move, delete, search), members, notes, signatures and
// fingerprints, route groups, tap transfer types, tap status and meter changes, tap repairs, the
// profile with its ledger and the customer reports.
[Collection("Program")]
public class CustomersTests(ProgramFixture program)
{
    // Registers a customer through the add form and returns its id.
    private int AddCustomer(Browser browser, string name, string neighbourCode = "", (string, string, byte[])? photo = null)
    {
        // The add form is fetched first so that the Save post carries its page state. An empty
        // neighbourCode is posted as an empty field.
        var form = browser.Get("/Sites/CustomersInfo/CustomerAddModify.aspx?formType=AddForm");
        // The photo tuple is the upload field name, the file name and the bytes, and it is handed
        // to Post unchanged.
        var saved = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["TapTypeComboBox"] = "1", ["TapUsageComboBox"] = "1", ["PipeSizeComboBox"] = "2", ["CustomerNameNepaliTextField"] = name,
            ["GenderComboBox"] = "1", ["CategoryComboBox"] = "2", ["WardNumberField"] = "3", ["ToleNameTextField"] = "टोल",
            ["VDCMunicipalityNameTextField"] = "नगर", ["DistrictNameComboBox"] = "30", ["MeterReadingNeighbourCodeTextField"] = neighbourCode,
        }, new object[0], photo);
        // Success shows only in the returned script, so this assertion stops the helper before it
        // looks up a customer that was never saved.
        Assert.Contains("नयाँ ग्राहक दर्ता गरीएको छ", saved.Script);
        // The id is looked up by name, so callers must pass unique names; with two matching rows
        // Scalar would return whichever comes first.
        return Convert.ToInt32(program.Scalar("SELECT CustomerId FROM CustomersInfo WHERE CustomerName=@Name;", ("@Name", name)));
    }

    /// <summary>
    /// The column name is spliced into the SQL text and only the id goes as a parameter, so callers
    /// pass fixed column names. Scalar returns the raw database value, which tests compare or
    /// convert.
    /// </summary>
    private object Customer(int id, string column) =>
        program.Scalar($"SELECT {column} FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", id));

    [Fact]
    public void AutoCompleteServiceSuggestsCustomerCodesAndNames()
    {
        string name = "स्वत " + Unique();
        int id = AddCustomer(program.SignIn(), name);
        string code = Customer(id, "CustomerCode").ToString();
        // A page script calls the service without a session, with JSON in and out.
        var service = new Browser(program.BaseUrl);
        // Serializes the input as JSON, posts it to the named web-service method and returns the
        // raw response body; .Result blocks until the body has been read.
        string Suggest(string method, object input) => service.Fetch(HttpMethod.Post, "/ApplicationLogic/WebServices/AutoCompleteWebServices.asmx/" + method,
            System.Net.Http.Json.JsonContent.Create(input)).Content.ReadAsStringAsync().Result;

        // The code must appear quoted, as a JSON string inside the reply.
        Assert.Contains($"\"{code}\"", Suggest("GetAutoCompleteDataForCustomerCode", new { customerCode = code }));
        Assert.Contains(name, System.Text.RegularExpressions.Regex.Unescape(Suggest("GetAutoCompleteDataForCustomerName", new { customerName = name })));
        // An empty code gets the ASMX JSON wrapper with d set to null, not an empty list.
        Assert.Equal("{\"d\":null}", Suggest("GetAutoCompleteDataForCustomerCode", new { customerCode = "" }));
    }

    [Fact]
    public void CustomerIsRegisteredWithPhotoEditedAndFound()
    {
        string name = "ग्राहक " + Unique();
        var browser = program.SignIn();
        // The photo goes up in the PhotoUpload field as part of the add form's save.
        int id = AddCustomer(browser, name, photo: ("PhotoUpload", "me.png", Png));

        // A newly registered customer starts with TapStatusId 6. The member transfer test and the
        // tap status report test rely on this same value.
        Assert.Equal(6, Customer(id, "TapStatusId"));
        // The photo is kept in PhotoStorages and is reached through the customer's PhotoStorageId.
        var photo = (byte[])program.Scalar("SELECT p.Photo FROM CustomersInfo c JOIN PhotoStorages p ON p.PhotoStorageId=c.PhotoStorageId WHERE c.CustomerId=@Id;", ("@Id", id));
        // The stored bytes begin with FF D8, the JPEG start-of-image marker, so the page stores
        // the photo as JPEG.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, photo[..2]);

        // The edit form opens on the new id and must come back prefilled with the saved name.
        var edit = browser.Get($"/Sites/CustomersInfo/CustomerAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(name, edit.Value("CustomerNameNepaliTextField"));
        // Only the mobile number is given here; the search below shows that it took effect.
        var saved = browser.Post(edit, "__DirectMethod", "Save", new Dictionary<string, string> { ["MobileNumberField"] = "9841000000" }, new object[0]);
        Assert.Contains("ग्राहकको विवरण सम्पादन गरीएको छ", saved.Script);

        var list = browser.Get("/Sites/CustomersInfo/CustomersList.aspx");
        // Searching by the unique name must find exactly one record, and its grid HTML must carry
        // the edited mobile number.
        var found = browser.Post(list, "__DirectMethod", "SearchRecord", new Dictionary<string, string> { ["CustomerNameTextField"] = name }, new object[0]);
        Assert.Contains("1 विवरण भेटियो", found.Script);
        Assert.Contains("9841000000", found.Html);
        // With the row's id in SelectedDataIdHiddenField, the installation-form menu item replies
        // with a script that opens the report print window.
        Assert.Contains("/Sites/Reports/PrintWindow.aspx", browser.Post(list, "TapInstallationFormMenuItem", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = id.ToString() }).Script);
    }

    [Fact]
    public void NewTapFollowsItsNeighbourOnTheRouteAndDeletingClosesTheGap()
    {
        var browser = program.SignIn();
        int first = AddCustomer(browser, "पहिलो " + Unique());
        int second = AddCustomer(browser, "दोस्रो " + Unique());
        string firstCode = Customer(first, "CustomerCode").ToString();
        // MeterReadingSN is the customer's place on the reading route. The assertions below expect
        // second, added right after first, to sit at firstSN + 1.
        long firstSN = Convert.ToInt64(Customer(first, "MeterReadingSN"));

        // Naming first as the neighbour puts third directly after it and pushes later taps down by
        // one. Example: with first at 40 and second at 41, third takes 41 and second moves to 42.
        int third = AddCustomer(browser, "तेस्रो " + Unique(), firstCode);
        Assert.Equal(firstSN + 1, Convert.ToInt64(Customer(third, "MeterReadingSN")));
        Assert.Equal(firstSN + 2, Convert.ToInt64(Customer(second, "MeterReadingSN")));

        // A second tap cannot follow the same neighbour.
        var form = browser.Get("/Sites/CustomersInfo/CustomerAddModify.aspx?formType=AddForm");
        // This form is built by hand rather than through AddCustomer, because AddCustomer's
        // success assertion would fail on the expected refusal.
        var refused = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["TapTypeComboBox"] = "1", ["TapUsageComboBox"] = "1", ["PipeSizeComboBox"] = "1", ["CustomerNameNepaliTextField"] = "चौथो " + Unique(),
            ["GenderComboBox"] = "2", ["WardNumberField"] = "3", ["ToleNameTextField"] = "टोल", ["VDCMunicipalityNameTextField"] = "नगर",
            ["DistrictNameComboBox"] = "30", ["MeterReadingNeighbourCodeTextField"] = firstCode,
        }, new object[0]);
        Assert.Contains("छिमेकीको नं. पहिलेनै समावेश भईसकेको छ", refused.Script);

        var list = browser.Get("/Sites/CustomersInfo/CustomersList.aspx");
        // The delete runs as a direct method on the list page, with the row id in the hidden field
        // where a grid selection leaves it.
        var deleted = browser.Post(list, "__DirectMethod", "DeleteButton_Click", new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = third.ToString() }, new object[0]);
        Assert.Contains("ग्राहक विवरण सिस्टमबाट पूर्ण रुपमा हटाईएको छ", deleted.Script);
        // Removing third closes the gap, so second moves back from firstSN + 2 to firstSN + 1, for
        // example from 42 back to 41.
        Assert.Equal(firstSN + 1, Convert.ToInt64(Customer(second, "MeterReadingSN")));
        // The row is removed outright, not just flagged.
        Assert.Equal(0L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM CustomersInfo WHERE CustomerId=@Id;", ("@Id", third))));
    }

    [Fact]
    public void TapTransferKeepsThePreviousOwner()
    {
        string name = "पुरानो " + Unique(), newName = "नयाँ " + Unique();
        var browser = program.SignIn();
        int id = AddCustomer(browser, name);
        // The balances are set directly in the database so the test can show that the transfer
        // leaves them untouched.
        program.Execute("UPDATE CustomersInfo SET AdvanceAmount=50, OutstandingAmount=70, StartingUnit=5 WHERE CustomerId=@Id;", ("@Id", id));
        var form = browser.Get($"/Sites/CustomersInfo/CustomerAddModify.aspx?formType=TapTransfer&selectedId={id}");

        // Without a transfer type the save is refused with a prompt to choose one, and nothing is
        // transferred.
        var refused = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string> { ["CustomerNameNepaliTextField"] = newName }, new object[0]);
        Assert.Contains("कृपया धारा नामसारीको प्रकार छान्नुहोस्", refused.Script);
        var saved = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["CustomerNameNepaliTextField"] = newName, ["GenderComboBox"] = "2", ["TapTransferTypeComboBox"] = "1",
        }, new object[0]);

        Assert.Contains("धारा नामसारी गरीएको छ", saved.Script);
        Assert.Equal(newName, Customer(id, "CustomerName"));
        // All three balances are read back as doubles and joined so one assertion covers them;
        // they must still be 50, 70 and 5 after the owner change.
        Assert.Equal("50|70|5", $"{Convert.ToDouble(Customer(id, "AdvanceAmount"))}|{Convert.ToDouble(Customer(id, "OutstandingAmount"))}|{Convert.ToDouble(Customer(id, "StartingUnit"))}");
        // The previous owner's name is archived in TapTransferRecords under the same customer code
        // and the chosen type 1, while CustomersInfo now holds the new name.
        Assert.Equal(name, program.Scalar("SELECT CustomerName FROM TapTransferRecords WHERE CustomerCode=@Code AND TapTransferTypeId=1;", ("@Code", Customer(id, "CustomerCode"))));
    }

    [Fact]
    public void TapMovesToANewLocationAndTheOldOneIsKept()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "ठाउँसारी " + Unique());
        // The location-transfer page loads the customer's current address, which includes the tole
        // value AddCustomer set.
        var form = browser.Get($"/Sites/CustomersInfo/CustomerLocationTransfer.aspx?formType=LocationTransfer&selectedId={id}");
        Assert.Equal("टोल", form.Value("ToleNameTextField"));

        // Only the tole and the ward are posted.
        var saved = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string> { ["ToleNameTextField"] = "नयाँ टोल", ["WardNumberField"] = "7" }, new object[0]);

        Assert.Contains("धारा ठाउँसारी गरीएको छ", saved.Script);
        // WardNumber changes from 3, the value AddCustomer set, to 7.
        Assert.Equal(7, Customer(id, "WardNumber"));
        // The old tole is written to TapLocationTransfers, keyed by customer code.
        Assert.Equal("टोल", program.Scalar("SELECT ToleName FROM TapLocationTransfers WHERE CustomerCode=@Code;", ("@Code", Customer(id, "CustomerCode"))));
    }

    [Fact]
    public void NoteIsKeptOnTheCustomerAndShownWhenItOpens()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "नोट " + Unique());
        string code = Customer(id, "CustomerCode").ToString();
        // Posting the code field's blur loads the customer into the notes page. The Save below is
        // posted on the page that blur returned, so it carries the loaded customer.
        var page = browser.Post(browser.Get("/Sites/CustomersInfo/CustomerNotes.aspx"), "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = code });

        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["NotesTextField"] = "बक्यौता बाँकी छ" }, new object[0]);

        Assert.Contains("नोट थप गरीएको छ", saved.Script);
        // The note must reach the edit form's script, which is how it shows when the customer is
        // opened.
        Assert.Contains("बक्यौता बाँकी छ", browser.Get($"/Sites/CustomersInfo/CustomerAddModify.aspx?formType=EditForm&selectedId={id}").Script);
    }

    [Fact]
    public void MemberIsRegisteredAndTurnedIntoACustomer()
    {
        string name = "सदस्य " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/CustomersInfo/MemberAddModify.aspx?formType=AddForm");
        // The member is registered with the same address and tap fields a customer needs, so it
        // can later be moved into the customer register.
        var added = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["CustomerNameNepaliTextField"] = name, ["GenderComboBox"] = "2", ["CategoryComboBox"] = "1", ["WardNumberField"] = "4",
            ["ToleNameTextField"] = "टोल", ["VDCMunicipalityNameTextField"] = "नगर", ["DistrictNameComboBox"] = "30",
            ["TapTypeComboBox"] = "1", ["TapUsageComboBox"] = "1", ["PipeSizeComboBox"] = "1",
        }, new object[0]);
        Assert.Contains("नयाँ सदस्य दर्ता गरीएको छ", added.Script);
        int memberId = Convert.ToInt32(program.Scalar("SELECT MemberId FROM Members WHERE CustomerName=@Name;", ("@Name", name)));

        var list = browser.Get("/Sites/CustomersInfo/MembersList.aspx");
        // The members list is checked after its ListAllRecords direct method runs, not on the bare
        // GET.
        Assert.Contains(name, browser.Post(list, "__DirectMethod", "ListAllRecords", null, new object[0]).Html);
        // Transferring the selected member creates a CustomersInfo row under the member's name and
        // marks the member as transferred.
        var moved = browser.Post(list, "__DirectMethod", "TransferToCustomerButton_Click", new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = memberId.ToString() }, new object[0]);

        Assert.Contains("यस सदस्यलाई ग्राहकमा सारिएको छ", moved.Script);
        Assert.Equal(true, program.Scalar("SELECT IsTransferedToCustomer FROM Members WHERE MemberId=@Id;", ("@Id", memberId)));
        // The new customer starts with TapStatusId 6, the same as a customer added directly.
        Assert.Equal(6, program.Scalar("SELECT TapStatusId FROM CustomersInfo WHERE CustomerName=@Name;", ("@Name", name)));
    }

    [Fact]
    public void FingerprintAndSignatureAreSavedOncePerFinger()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "औँठा " + Unique());
        // The reader page takes the finger image as a base64 string in Base64TextBox, with the
        // finger chosen in FingerTypeComboBox.
        var reader = browser.Get($"/Sites/CustomersInfo/FingerprintPanel.aspx?formType=EditForm&selectedId={id}");
        var values = new Dictionary<string, string> { ["Base64TextBox"] = Convert.ToBase64String(Png), ["FingerTypeComboBox"] = "6" };

        // The same finger type is sent twice: the first save is accepted and the second is refused
        // as already registered.
        Assert.Contains("ग्राहकको औँठाछाप सफ्टवेयरमा समावेश गरीएको छ", browser.Post(reader, "SaveButton", values: values).Script);
        Assert.Contains("पहिलेनै दर्ता भईसकेको छ", browser.Post(reader, "SaveButton", values: values).Script);
        // The signature pad uses the same base64 field on its own page.
        var pad = browser.Get($"/Sites/CustomersInfo/SignaturePanel.aspx?formType=EditForm&selectedId={id}");
        Assert.Contains("ग्राहकको दस्तखत सफ्टवेयरमा समावेश गरीएको छ",
            browser.Post(pad, "SaveButton", values: new Dictionary<string, string> { ["Base64TextBox"] = Convert.ToBase64String(Png) }).Script);

        // The fingerprint image is stored byte for byte under Type '6' and is compared with the
        // raw bytes that Scalar returns.
        Assert.Equal(Png, program.Scalar("SELECT FPImage FROM CustomersFingerPrints WHERE CustomerId=@Id AND Type='6';", ("@Id", id)));
        var edit = browser.Get($"/Sites/CustomersInfo/CustomerAddModify.aspx?formType=EditForm&selectedId={id}");
        // After the signature is removed from the edit form, exactly one CustomersFingerPrints row
        // is left for the customer, and it is the fingerprint checked above.
        Assert.Contains("ग्राहकको दस्तखत हटाईएको छ", browser.Post(edit, "__DirectMethod", "RemoveSignatureButton_Click", null, new object[0]).Script);
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT COUNT(*) FROM CustomersFingerPrints WHERE CustomerId=@Id;", ("@Id", id))));
    }

    [Fact]
    public void GroupMembersAreNumberedInRouteOrder()
    {
        string group = "समूह " + Unique();
        var browser = program.SignIn();
        int a = AddCustomer(browser, "क " + Unique()), b = AddCustomer(browser, "ख " + Unique());
        foreach (int id in new[] { a, b })
        {
            string code = Customer(id, "CustomerCode").ToString();
            // Each pass loads the add form afresh and fills in the customer through the code
            // field's blur before saving.
            var form = browser.Get("/Sites/CustomersInfo/CustomerCategorizations/CustomerCategorizationAddModify.aspx?formType=AddForm");
            form = browser.Post(form, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = code });
            // Both customers are asked for place 1 in the same new group.
            browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string>
            {
                ["CategorizationNameTextField"] = group, ["CategorizationTypeComboBox"] = "CustomerCode", ["MeterReadingNumberField"] = "1",
            }, new object[0]);
        }

        // The second customer put at place 1 pushes the first to place 2.
        Assert.Equal(2L, Convert.ToInt64(program.Scalar("SELECT MeterReadingSN FROM CustomerCategorizations WHERE CustomerId=@Id;", ("@Id", a))));
        // b, which was saved second, holds place 1.
        Assert.Equal(1L, Convert.ToInt64(program.Scalar("SELECT MeterReadingSN FROM CustomerCategorizations WHERE CustomerId=@Id;", ("@Id", b))));
        var list = browser.Get("/Sites/CustomersInfo/CustomerCategorizations/CustomerCategorizationsList.aspx");
        // The group list's search finds the group by its unique name.
        Assert.Contains(group, browser.Post(list, "__DirectMethod", "SearchRecord", new Dictionary<string, string> { ["CategorizationNameTextField"] = group }, new object[0]).Html);
    }

    [Fact]
    public void TapTransferTypeIsAddedOnce()
    {
        string name = "नामसारी " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/CustomersInfo/TapTransferTypes/TapTransferTypeAddModify.aspx?formType=AddForm");
        // The same values are posted twice on the same form page.
        var values = new Dictionary<string, string> { ["TapTransferTypeNameTextField"] = name };

        // The first add succeeds and the identical second one is refused as already registered, so
        // type names stay unique.
        Assert.Contains("नयाँ धारा नामसारीको प्रकार थपीएको छ", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Contains("पहिलेनै दर्ता भईसकेको छ", browser.Post(form, "AddNewButton", values: values).Script);
        // The list page shows the new type on a plain GET, in its text.
        Assert.Contains(name, browser.Get("/Sites/CustomersInfo/TapTransferTypes/TapTransferTypeList.aspx").Text);
    }

    [Fact]
    public void TapStatusChangesAreRecordedButNotCancellation()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "अवस्था " + Unique());
        var page = browser.Get("/Sites/CustomersInfo/TapStatusChange.aspx");
        // The blur post loads the customer's tap into the status-change page.
        page = browser.Post(page, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = Customer(id, "CustomerCode").ToString() });

        // Status 7 is refused on this page, and the same page then accepts status 2, which is
        // written to the customer.
        var cancelled = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["TapStatusComboBox"] = "7", ["RemaksTextField"] = "रद्द" }, new object[0]);
        Assert.Contains("ग्राहकको विवरण सम्पादनमा गएर गर्नुहोस्", cancelled.Script);
        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["TapStatusComboBox"] = "2", ["RemaksTextField"] = "अस्थायी बन्द" }, new object[0]);
        Assert.Contains("धाराको अवस्था परिवर्तन गरीएको छ", saved.Script);
        Assert.Equal(2, Customer(id, "TapStatusId"));

        // The change is kept as a TapStatusChangeRecords row for the customer, and RemoveRecord
        // takes that row's id as its only argument.
        string recordId = program.Scalar("SELECT TapStatusChangeRecordId FROM TapStatusChangeRecords WHERE CustomerId=@Id;", ("@Id", id)).ToString();
        browser.Post(saved, "__DirectMethod", "RemoveRecord", null, new object[] { recordId });
        // After the record is removed the customer's TapStatusId is 1, not the 6 it was registered
        // with, so removal does not bring back the status held before the change.
        Assert.Equal(1, Customer(id, "TapStatusId"));
    }

    [Fact]
    public void MeterChangeSetsTheNewMeter()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "मिटर " + Unique());
        var page = browser.Get("/Sites/CustomersInfo/MeterChange.aspx");
        page = browser.Post(page, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = Customer(id, "CustomerCode").ToString() });

        // The old meter's final unit, the new meter's serial and its start unit are posted
        // together.
        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["MeterUnitField"] = "120", ["MeterSNTextField"] = "MT-55", ["NewMeterStartUnitNumberField"] = "0", ["RemaksTextField"] = "बिग्रिएको",
        }, new object[0]);

        Assert.Contains("मिटर परिवर्तनको विवरण थपिएको छ", saved.Script);
        // The new serial replaces MeterSN on the customer.
        Assert.Equal("MT-55", Customer(id, "MeterSN"));
        // The old meter's 120 units are kept in the change record, read through
        // MeterChangeRecordsView among rows not marked deleted.
        Assert.Equal(120.0, program.Scalar("SELECT MeterUnit FROM MeterChangeRecordsView WHERE CustomerId=@Id AND IsDeleted=0;", ("@Id", id)));
    }

    [Fact]
    public void TapRepairIsRecordedThenCompleted()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "मर्मत " + Unique());
        var form = browser.Get("/Sites/CustomersInfo/TapRepairs/TapRepairAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "CustomerCodeTextField", "blur", new Dictionary<string, string> { ["CustomerCodeTextField"] = Customer(id, "CustomerCode").ToString() });

        // Once the customer is loaded, a repair needs only the fiscal year and the complaint type.
        var saved = browser.Post(form, "__DirectMethod", "Save", new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["ComplainTypeComboBox"] = "1" }, new object[0]);
        Assert.Contains("मर्मत विवरण थपिएको छ", saved.Script);
        // The reply's script carries FT: 'TR', the same value the print window URL takes in the
        // other repair test.
        Assert.Contains("FT: 'TR'", saved.Script);
        int repairId = Convert.ToInt32(program.Scalar("SELECT TapRepairId FROM TapRepairs WHERE CustomerId=@Id;", ("@Id", id)));

        var edit = browser.Get($"/Sites/CustomersInfo/TapRepairs/TapRepairAddModify.aspx?formType=EditForm&selectedId={repairId}");
        // Completing a repair posts the checkbox as on, with the repair date in separate year,
        // month and day fields.
        browser.Post(edit, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["IsCompletedCheckBox"] = "on", ["RepairYear"] = "2083", ["RepairMonth"] = "8", ["RepairDay"] = "20", ["RemarksTextArea"] = "पाइप फेरियो",
        }, new object[0]);
        // The date parts come back joined with slashes and with the month padded to two digits,
        // read from TapRepairView for the completed repair.
        Assert.Equal("2083/08/20", program.Scalar("SELECT RepairDateBS FROM TapRepairView WHERE TapRepairId=@Id AND IsCompleted=1;", ("@Id", repairId)));
    }

    [Fact]
    public void OtherRepairIsSavedListedPrintedAndCompleted()
    {
        string work = "पम्प हाउस मर्मत " + Unique();
        const string List = "/Sites/CustomersInfo/TapRepairs/OtherRepairsList.aspx", Form = "/Sites/CustomersInfo/TapRepairs/OtherRepairAddModify.aspx";
        var browser = program.SignIn();
        // AddNew on the list replies with a script that opens the add form with formType AddForm.
        Assert.Contains("OtherRepairAddModify.aspx', params: { formType: 'AddForm'}", browser.Post(browser.Get(List), "__DirectMethod", "AddNew", extraParams: new object[0]).Script);

        // This repair is not tied to a customer, so only the fiscal year and the description are
        // posted, with no code blur first.
        var saved = browser.Post(browser.Get(Form + "?formType=AddForm"), "__DirectMethod", "Save",
            new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["RemarksTextArea"] = work }, new object[0]);
        Assert.Contains("मर्मत विवरण थपीएको छ", saved.Script);
        // The new row has a null CustomerId and is still open, and its unique description finds
        // it.
        int id = Convert.ToInt32(program.Scalar("SELECT TapRepairId FROM TapRepairs WHERE RepairDescription=@W AND CustomerId IS NULL AND IsCompleted=0;", ("@W", work)));
        // The script carries the new TRID with FT 'TR', the same pair the print window URL takes
        // below.
        Assert.Contains($"TRID: '{id}', FT: 'TR'", saved.Script);
        Assert.Contains(work, browser.Get(List).Html);
        // The print window renders the TapRepairForm report with the repair's description in its
        // DataSet1 table.
        var print = browser.Get($"/Sites/Reports/PrintWindow.aspx?TRID={id}&FT=TR");
        Assert.Equal("TapRepairForm", print.Document.QuerySelector("h2.rv-name").TextContent);
        Assert.Contains(work, print.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);

        // The edit form must load the description back into RemarksTextArea.
        var edit = browser.Get($"{Form}?formType=EditForm&selectedId={id}");
        Assert.Equal(work, edit.Value("RemarksTextArea"));
        // This time completion is posted without remarks.
        browser.Post(edit, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["IsCompletedCheckBox"] = "on", ["RepairYear"] = "2083", ["RepairMonth"] = "8", ["RepairDay"] = "21",
        }, new object[0]);
        // The completed date is read from TapRepairs itself, as year/month/day with the month
        // padded to two digits.
        Assert.Equal("2083/08/21", program.Scalar("SELECT RepairDateBS FROM TapRepairs WHERE TapRepairId=@Id AND IsCompleted=1;", ("@Id", id)));
    }

    [Fact]
    public void ProfileOpensWithAnEmptyLedger()
    {
        var browser = program.SignIn();
        int id = AddCustomer(browser, "प्रोफाइल " + Unique());

        // The profile page shows the customer code in StudentCodeLabel and links to the ledger.
        var profile = browser.Get($"/Sites/CustomersInfo/CustomerProfileView.aspx?formType=Profile&CustomerId={id}");
        Assert.Equal(Customer(id, "CustomerCode").ToString(), profile.Value("StudentCodeLabel"));
        // The link is matched as it appears in the HTML, with its ampersand encoded as &amp;.
        Assert.Contains($"CustomerLedger.aspx?Profile=CustomerLedger&amp;CustomerId={id}", profile.Html);
        // Opening the ledger of a customer with no bills must still return 200.
        var ledger = browser.Get($"/Sites/CustomersInfo/CustomerLedger.aspx?Profile=CustomerLedger&CustomerId={id}");
        Assert.Equal(200, (int)ledger.Status);
        // The ledger page carries user id 1 in its hidden field.
        Assert.Equal("1", ledger.Value("LoggedUserIdHiddenField"));
    }

    [Fact]
    public void TapStatusReportListsTheChosenStatus()
    {
        string name = "रिपोर्ट " + Unique();
        var browser = program.SignIn();
        AddCustomer(browser, name);
        var page = browser.Get("/Sites/CustomersInfo/Reports/TapStatusReport.aspx");

        // The report asks for status 6, which every customer gets from AddCustomer, with
        // ShowAllCheckBox on.
        var report = browser.Post(page, "ShowReportButton", values: new Dictionary<string, string> { ["TapStatusComboBox"] = "6", ["ShowAllCheckBox"] = "on" });

        // The customer added above must appear in the report's DataSet1 table.
        Assert.Contains(name, report.Document.QuerySelector("table.rv-data[data-name='DataSet1']").TextContent);
        // The report is served from a URL carrying ReportType=1.
        Assert.Contains("ReportType=1", report.Url.ToString());
    }
}
