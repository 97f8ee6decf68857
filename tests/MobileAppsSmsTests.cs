/*
 * Drives the phone-app content pages and the SMS pages of the running program through a signed-in
 * Browser. Each outcome is checked in up to three places: the script or text of the returned page,
 * rows read back with program.Scalar, and files under program.DataDir such as uploaded photos and
 * the push-message log. Every test shares the one ProgramFixture of the "Program" collection, so
 * database rows and web-root files persist between tests. Tests therefore tag what they create
 * with Unique() or a random ward and query only those rows. The SMS tests first call
 * ConfigureGateway so that sending goes to the fixture's SmsApiUrl.
 */
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// The phone app's content (texts, board members, slides, notices with their push message) and the
// SMS jobs (gateway settings, typed numbers, customers of a ward, Excel upload).
[Collection("Program")]
public class MobileAppsSmsTests(ProgramFixture program)
{
    /// <summary>
    /// Runs once per app text. The page name is also the table queried at the end, editor is the
    /// HTML field that is posted, and message is the prefix of the confirmation in the returned
    /// script.
    /// </summary>
    [Theory]
    [InlineData("AboutUs", "AboutUsHtmlEditor", "संस्थाको परिचय")]
    [InlineData("SalientFeatures", "DescriptionHtmlEditor", "मुख्य विशेषता")]
    [InlineData("PastCommittee", "DescriptionHtmlEditor", "भू.पू. संचालक समिति")]
    [InlineData("TariffDetails", "DescriptionHtmlEditor", "पानी महशुल विवरण")]
    public void AppTextIsWrittenAndThenEdited(string table, string editor, string message)
    {
        // Unique() keeps the body distinct, so the final read-back proves this run's save reached
        // the row.
        string text = "<p>" + table + " " + Unique() + "</p>";
        var browser = program.SignIn();
        var page = browser.Get($"/Sites/MobileApps/{table}.aspx");

        var saved = browser.Post(page, "SaveButton", values: new Dictionary<string, string> { [editor] = text });
        // Either the first-write or the edit confirmation is accepted, so this step holds whether
        // or not the table already has a row.
        Assert.True(saved.Script.Contains(message + " दाखीला गरीएको छ") || saved.Script.Contains(message + " सम्पादन गरिएको छ"), saved.Script);
        // Saving again from the returned page must update rather than insert, so only the edit
        // confirmation is accepted.
        Assert.Contains(message + " सम्पादन गरिएको छ", browser.Post(saved, "SaveButton", values: new Dictionary<string, string> { [editor] = text }).Script);
        page = browser.Get($"/Sites/MobileApps/{table}.aspx");
        // A fresh GET fills the editor from the stored row, which shows the text round-trips
        // unchanged.
        Assert.Equal(text, page.Value(editor));

        var edited = browser.Post(page, "SaveButton", values: new Dictionary<string, string> { [editor] = text + "<p>२</p>" });
        Assert.Contains(message + " सम्पादन गरिएको छ", edited.Script);
        // However many saves ran, the table keeps exactly one row, and its Description carries the
        // last edit.
        Assert.Equal(1, program.Scalar($"SELECT COUNT(*) FROM {table};"));
        Assert.Equal(text + "<p>२</p>", program.Scalar($"SELECT Description FROM {table};"));
    }

    [Fact]
    public void BoardMemberIsAddedWithPhotoEditedAndRemoved()
    {
        string name = "सदस्य " + Unique();
        var browser = program.SignIn();
        var page = browser.Get("/Sites/MobileApps/BoardMembers.aspx");
        // Save with a name but no post is refused with the prompt for the post. The empty object
        // array is the direct method's extra parameters.
        Assert.Contains("कृपया पद हाल्नुहोस्", browser.Post(page, "__DirectMethod", "Save",
            new Dictionary<string, string> { ["NameTextField"] = name }, new object[0]).Script);

        // The photo is posted as member.jpg but carries PNG bytes. The stored file keeps the .jpg
        // name and the bytes as sent.
        var added = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string>
        {
            ["NameTextField"] = name, ["PostTextField"] = "अध्यक्ष", ["ContactNumberTextField"] = "9841000000",
        }, new object[0], ("PhotoUpload", "member.jpg", Png));
        Assert.Contains("विवरण थपीएको छ", added.Script);
        Assert.Contains(name, added.Text);
        // The name carries Unique(), so it finds exactly this member's id.
        int id = Convert.ToInt32(program.Scalar("SELECT Id FROM BoardMembers WHERE Name=@Name;", ("@Name", name)));
        // The image path is built from the row id, e.g. id 7 gives /Resources/AppsUpload/BM-7.jpg,
        // and the file lives under webroot at that path.
        string url = $"/Resources/AppsUpload/BM-{id}.jpg";
        Assert.Equal(url, program.Scalar("SELECT ImagePath FROM BoardMembers WHERE Id=@Id;", ("@Id", id)));
        Assert.Equal(Png, File.ReadAllBytes(program.DataDir + "/webroot" + url));

        // EditButton with the id in SelectedIdHiddenField loads that member into the form, shown
        // here by the contact number coming back.
        var loaded = browser.Post(added, "EditButton", values: new Dictionary<string, string> { ["SelectedIdHiddenField"] = id.ToString() });
        Assert.Equal("9841000000", loaded.Value("ContactNumberTextField"));
        // Only the post is changed and no photo is uploaded, so the stored ImagePath must stay the
        // same.
        var edited = browser.Post(loaded, "__DirectMethod", "Save", new Dictionary<string, string> { ["PostTextField"] = "सचिव" }, new object[0]);
        Assert.Contains("विवरण सम्पादन गरीएको छ", edited.Script);
        Assert.Equal(url, program.Scalar("SELECT ImagePath FROM BoardMembers WHERE Id=@Id AND Post=N'सचिव';", ("@Id", id)));

        // RemoveRecord takes the id and the image path as extra parameters. It deletes the row and
        // also the photo file.
        var removed = browser.Post(edited, "__DirectMethod", "RemoveRecord", extraParams: new object[] { id.ToString(), url });
        Assert.Contains("विवरण हटाईएको छ", removed.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM BoardMembers WHERE Id=@Id;", ("@Id", id)));
        Assert.False(File.Exists(program.DataDir + "/webroot" + url));
    }

    [Fact]
    public void SlideImageIsSetAndRemovedButNoFileOutsideTheUploadFolder()
    {
        var browser = program.SignIn();
        var page = browser.Get("/Sites/MobileApps/SlidingImages.aspx");
        // Save without a slide number is refused with the prompt to choose one.
        Assert.Contains("कृपया फोटो क्र.सं. छान्नुहोस्", browser.Post(page, "__DirectMethod", "Save", extraParams: new object[0]).Script);

        // Slide photos are named by slide number rather than row id, so slide 2 always maps to
        // SI-2.jpg.
        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["SlideNumberComboBox"] = "2" },
            new object[0], ("PhotoUpload", "slide.jpg", Png));
        Assert.Contains("फोटो थपीएको छ", saved.Script);
        string url = "/Resources/AppsUpload/SI-2.jpg", file = program.DataDir + "/webroot" + url;
        Assert.Equal(Png, File.ReadAllBytes(file));
        int id = Convert.ToInt32(program.Scalar("SELECT Id FROM SlidingImages WHERE SlideNumber=2 AND ImagePath=@Url;", ("@Url", url)));

        // Given a path outside the upload folder, RemoveRecord leaves that file in place and also
        // keeps the slide's own photo.
        browser.Post(saved, "__DirectMethod", "RemoveRecord", extraParams: new object[] { id.ToString(), "/Web.config" });
        Assert.True(File.Exists(program.DataDir + "/webroot/Web.config"));
        Assert.True(File.Exists(file));
        // With the slide's own path, the file is deleted and ImagePath is set to an empty string.
        // The row itself is kept, as the query finds it by Id.
        browser.Post(saved, "__DirectMethod", "RemoveRecord", extraParams: new object[] { id.ToString(), url });
        Assert.False(File.Exists(file));
        Assert.Equal("", program.Scalar("SELECT ImagePath FROM SlidingImages WHERE Id=@Id;", ("@Id", id)));
    }

    [Fact]
    public void NoticeIsPublishedWithAPushMessageToTheAppTopic()
    {
        string title = "सुचना " + Unique();
        var browser = program.SignIn();
        // AddNew answers with a script naming the add/modify page rather than rendering the form
        // itself.
        Assert.Contains("/Sites/MobileApps/NewsEventAddModify.aspx",
            browser.Post(browser.Get("/Sites/MobileApps/NewsEventsList.aspx"), "__DirectMethod", "AddNew", extraParams: new object[0]).Script);
        var form = browser.Get("/Sites/MobileApps/NewsEventAddModify.aspx?formType=AddForm");

        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["DateTextField"] = "2083/08/27", ["TitleTextField"] = title, ["DescriptionField"] = "पानी बन्द रहने",
        });

        Assert.Contains("नयाँ सुचना थपिएको छ", added.Script);
        // A notice added through the form is stored as active.
        Assert.Equal(true, program.Scalar("SELECT IsActive FROM Notices WHERE Title=@Title AND NoticeDate='2083/08/27';", ("@Title", title)));
        // The push stub appends one line per message to push-messages.log. The line names the
        // notices topic, the title, the description as body, and the 200 status it answered.
        Assert.Contains($"to=/topics/notices title={title} body=पानी बन्द रहने -> 200",
            File.ReadAllText(Path.Combine(program.DataDir, "push-messages.log")));
    }

    [Fact]
    public void NoticeIsDeactivatedAndDeleted()
    {
        string title = "सुचना " + Unique();
        // Seeded straight into the table without IsActive, so the edit form loads it by selectedId
        // alone.
        program.Execute("INSERT INTO Notices(NoticeDate, Title, Description) VALUES ('2083/08/01', @Title, N'विवरण');", ("@Title", title));
        int id = Convert.ToInt32(program.Scalar("SELECT Id FROM Notices WHERE Title=@Title;", ("@Title", title)));
        var browser = program.SignIn();

        var form = browser.Get($"/Sites/MobileApps/NewsEventAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(title, form.Value("TitleTextField"));
        // Posting the checkbox value as null makes the save store IsActive false, which the next
        // assertion reads back.
        Assert.Contains("सुचना सम्पादन गरिएको छ", browser.Post(form, "SaveButton", values: new Dictionary<string, string> { ["IsActiveCheckBox"] = null }).Script);
        Assert.Equal(false, program.Scalar("SELECT IsActive FROM Notices WHERE Id=@Id;", ("@Id", id)));

        var list = browser.Get("/Sites/MobileApps/NewsEventsList.aspx");
        Assert.Contains(title, list.Text);
        // The delete reads the id from SelectedDataIdHiddenField, not from extra parameters, and
        // removes the row entirely.
        var deleted = browser.Post(list, "__DirectMethod", "DeleteButton_Click",
            new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = id.ToString() }, new object[0]);
        Assert.Contains("सुचना सिस्टमबाट पूर्ण रुपमा हटाईएको छ", deleted.Script);
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM Notices WHERE Id=@Id;", ("@Id", id)));
    }

    [Fact]
    public void GatewaySettingsAreSavedAndATestSmsRefreshesTheBalance()
    {
        var browser = program.SignIn();
        var saved = ConfigureGateway(browser);
        Assert.Contains("SMS settings saved successfully", saved.Script);
        // The API URL is stored as typed, while the stored token differs from the typed text.
        Assert.Equal(program.SmsApiUrl, program.Scalar("SELECT ApiUrl FROM SMSSettings;"));
        Assert.NotEqual("secret-token", program.Scalar("SELECT Token FROM SMSSettings;"));

        // An eight-digit number is refused before any send. The ten-digit number below is
        // accepted.
        Assert.Contains("Invalid Mobile Number!", browser.Post(saved, "SendTestMessageButton",
            values: new Dictionary<string, string> { ["SMSTestNumber"] = "98410000" }).Script);
        // Zeroing the balance first means a value in range afterwards can only come from the
        // refresh done by the test send.
        program.Execute("UPDATE SMSSettings SET BalanceAvailable=0;");
        var sent = browser.Post(saved, "SendTestMessageButton", values: new Dictionary<string, string> { ["SMSTestNumber"] = "9841000001" });

        Assert.Contains("Test SMS successfully sent to mobile number 9841000001.", sent.Script);
        Assert.InRange(Convert.ToDecimal(program.Scalar("SELECT BalanceAvailable FROM SMSSettings;")), 1, 999);
    }

    [Fact]
    public void TypedNumbersGetTheSmsAndInvalidOnesAreCounted()
    {
        string text = "Water supply resumes " + Unique();
        var browser = program.SignIn();
        ConfigureGateway(browser);
        var page = browser.Get("/Sites/SMS/ComposeIndividualSMS.aspx");

        // Of the three comma-separated entries, the five-digit one is invalid, giving 2 sent and 1
        // invalid.
        var sent = browser.Post(page, "SendButton", values: new Dictionary<string, string>
        {
            ["MobileNumberTextField"] = "9841000002, 12345, 9801000003", ["MessageTextArea"] = text,
        });

        Assert.Contains("Total SMS Send: 2", sent.Script);
        Assert.Contains("Total Invalid Numbers: 1", sent.Script);
        // One history row is written per number sent, credited to user 1, the default user of
        // SignIn.
        Assert.Equal(2, program.Scalar("SELECT COUNT(*) FROM SMSHistory WHERE Message=@Text AND SendByUserId=1;", ("@Text", text)));
        // The balance label on the returned page matches the stored balance after the send.
        Assert.Equal(Convert.ToDecimal(sent.Value("BalanceSMSLabel")), program.Scalar("SELECT BalanceAvailable FROM SMSSettings;"));
    }

    [Fact]
    public void CustomersOfAWardAreListedAndMessaged()
    {
        // A random six-digit ward keeps the listing to this test's two customers. Their codes are
        // ward*10+1 and +2, e.g. ward 123456 gives 1234561 and 1234562.
        int ward = Random.Shared.Next(100000, 1000000);
        string text = "Ward meeting " + ward;
        program.Execute(@"INSERT INTO CustomersInfo(CustomerCode, MeterReadingSN, CustomerName, MobileNumber, WardNumber)
            VALUES (@Ward * 10 + 1, 1, N'क', '9841000004', @Ward), (@Ward * 10 + 2, 2, N'ख', '01-4000000', @Ward);", ("@Ward", ward));
        var browser = program.SignIn();
        ConfigureGateway(browser);
        var page = browser.Get("/Sites/SMS/BulkSMSCustomer.aspx");

        // Type 1 lists customers by the ward number typed into InputNumberField.
        var listed = browser.Post(page, "ListButton", values: new Dictionary<string, string> { ["SMSTypeComboBox"] = "1", ["InputNumberField"] = ward.ToString() });
        Assert.Contains("9841000004", listed.Text);
        // The landline is listed, but on sending it is counted as invalid, so only the mobile gets
        // the SMS.
        Assert.Contains("01-4000000", listed.Text);
        var sent = browser.Post(listed, "SendSMSButton", values: new Dictionary<string, string> { ["MessageTextArea"] = text });

        Assert.Contains("Total SMS Send: 1", sent.Script);
        Assert.Contains("Total Invalid Numbers: 1", sent.Script);
        Assert.Equal("9841000004", program.Scalar("SELECT PhoneNumber FROM SMSHistory WHERE Message=@Text;", ("@Text", text)));
    }

    [Fact]
    public void CustomersWithBillsUnpaidForNDaysAreListedAndMessaged()
    {
        string text = "Bill reminder " + Unique();
        // Seeds a customer with a unique mobile and one meter reading dated daysAgo days before
        // today with the given PaymentStatus, and returns the mobile.
        string Reading(int daysAgo, int paymentStatus)
        {
            string mobile = "9841" + Unique();
            int customer = program.SeedCustomer("ग्राहक " + mobile, "MobileNumber=@M", ("@M", mobile));
            program.Execute(@"INSERT INTO MeterReadingEntries(MeterReadingDateAD, MeterReadingDateBS, FiscalYearId, MonthId, CustomerId, PaymentStatus)
                SELECT DATEADD(DAY, -@D, CONVERT(date, GETDATE())), N'2082/01/01', 1, 1, @C, @S;", ("@D", daysAgo), ("@C", customer), ("@S", paymentStatus));
            return mobile;
        }
        // With a 400-day limit, only the unpaid reading 500 days old qualifies. The paid one
        // (status 1) and the unpaid one 10 days old are both left out.
        string overdue = Reading(500, 0), paid = Reading(500, 1), recent = Reading(10, 0);
        var browser = program.SignIn();
        ConfigureGateway(browser);
        var page = browser.Get("/Sites/SMS/BulkSMSCustomer.aspx");

        // Type 2 lists customers whose bills are unpaid for at least the number of days in
        // InputNumberField.
        var listed = browser.Post(page, "ListButton", values: new Dictionary<string, string> { ["SMSTypeComboBox"] = "2", ["InputNumberField"] = "400" });
        Assert.Contains(overdue, listed.Text);
        Assert.DoesNotContain(paid, listed.Text);
        Assert.DoesNotContain(recent, listed.Text);
        var sent = browser.Post(listed, "SendSMSButton", values: new Dictionary<string, string> { ["MessageTextArea"] = text });

        Assert.Contains("Total SMS Send: 1", sent.Script);
        Assert.Equal(overdue, program.Scalar("SELECT PhoneNumber FROM SMSHistory WHERE Message=@Text;", ("@Text", text)));
    }

    [Fact]
    public void ExcelSmsTakesOnlyAnXlsxFile()
    {
        var browser = program.SignIn();
        var page = browser.Get("/Sites/SMS/ExcelBulkSMS.aspx");

        // The file is CSV text named numbers.csv, so the page refuses it with the prompt for a
        // proper Excel file.
        var refused = browser.Post(page, "SendButton", file: ("FileUpload", "numbers.csv", "Mobile Number,Message\n9841000005,hi\n"u8.ToArray()));

        Assert.Contains("कृपया सहि एक्सेलको फाईल अपलोड गर्नुहोस्", refused.Script);
        // The refused upload leaves no .csv behind in the upload folder.
        Assert.Empty(Directory.GetFiles(program.DataDir + "/webroot/Resources/UploadedFiles", "*.csv"));
    }

    // The SMS gateway's settings, as a user saves them (the token is typed each time).
    private Page ConfigureGateway(Browser browser) =>
        browser.Post(browser.Get("/Sites/SMS/SMSSettings.aspx"), "SaveButton", values: new Dictionary<string, string>
        {
            ["SenderIdTextField"] = "SampleWater", ["TokenTextField"] = "secret-token", ["ApiUrlTextField"] = program.SmsApiUrl,
        });
}
