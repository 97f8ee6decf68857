/*
 * Drives the administration pages through a signed-in browser. Each test checks both the script a
 * page answers with and the rows it leaves in the database. Every test builds its own uniquely
 * named data, posts form values (sometimes with an uploaded file), then queries tables through the
 * fixture's Scalar to confirm what was stored. Several tests sign in as a freshly created user to
 * see how menu rights or a forced logout affect that user. File checks read under the fixture's
 * DataDir, where the web root and document folders are placed.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Xunit;
using static IxtaBex.Tests.TestData;

namespace IxtaBex.Tests;

// Administration: job roles, roles, users and their menu rights, staff, organisation, report
// signatures, holidays, support ticket, webcam photo, document preview and posting meter readings.
[Collection("Program")]
public class AdminTests(ProgramFixture program)
{
    [Fact]
    public void JobRoleIsAddedAndListedButNotWithoutANameOrTwice()
    {
        string name = "दर्जा " + Unique();
        var browser = program.SignIn();
        // The list's add button answers with a script that opens the add form rather than
        // navigating to it, so the test checks the script and then loads the form itself.
        var opened = browser.Post(browser.Get("/Sites/Users/JobRolesList.aspx"), "AddNewButton");
        Assert.Contains("/Sites/Users/JobRoleAddModify.aspx", opened.Script);
        var form = browser.Get("/Sites/Users/JobRoleAddModify.aspx?formType=AddForm");
        // A name made only of a space must be refused just as an empty one would be.
        var values = new Dictionary<string, string> { ["JobRoleNameTextField"] = " ", ["BaseSalaryField"] = "25000", ["GradeRateField"] = "500" };

        Assert.Contains("कृपया दर्जाको नाम हाल्नुहोस्", browser.Post(form, "AddNewButton", values: values).Script);
        values["JobRoleNameTextField"] = name;
        // The same values are posted three times. The first post, with a blank name, is refused;
        // the second, with the name, is accepted; the third is refused as a duplicate. One row
        // with this name is therefore left for the salary query.
        Assert.Contains("नयाँ दर्जा थपीएको छ", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Contains(name, browser.Get("/Sites/Users/JobRolesList.aspx").Text);
        Assert.Contains("तपाईले हाल्न खोज्नुभएको दर्जा पहिलेनै समावेश भईसकेको छ", browser.Post(form, "AddNewButton", values: values).Script);
        Assert.Equal(25000m, program.Scalar("SELECT BaseSalary FROM JobRoles WHERE JobRoleName=@Name;", ("@Name", name)));
    }

    [Fact]
    public void RoleIsAddedAndEditedButTheSystemRoleIsNot()
    {
        string name = "पद " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Users/RoleAddModify.aspx?formType=AddForm");
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["RoleNameTextField"] = name, ["RoleNameEnglishTextField"] = "cashier" });
        Assert.Contains("नयाँ पद थपीएको छ", added.Script);
        var list = browser.Get("/Sites/Users/RolesList.aspx");
        Assert.Contains(name, list.Text);

        int roleId = Convert.ToInt32(program.Scalar("SELECT RoleId FROM Roles WHERE RoleName=@Name;", ("@Name", name)));
        // The edit form is opened by role id with formType EditForm and must load with the stored
        // name.
        var edit = browser.Get($"/Sites/Users/RoleAddModify.aspx?formType=EditForm&selectedId={roleId}");
        Assert.Equal(name, edit.Value("RoleNameTextField"));
        // The IsActiveCheckBox entry is set to null while the name changes. The row must then hold
        // the new name together with Status false.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["RoleNameTextField"] = name + " २", ["IsActiveCheckBox"] = null });
        Assert.Contains("पदको विवरण सम्पादन गरिएको छ", saved.Script);
        Assert.Equal(false, program.Scalar("SELECT Status FROM Roles WHERE RoleId=@Id AND RoleName=@Name;", ("@Id", roleId), ("@Name", name + " २")));

        // Edit is posted from the list with hidden fields that mark row 1 as a system row. The
        // page must refuse with a message and must not emit the script that opens the edit form.
        var system = browser.Post(list, "EditButton", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = "1", ["IsSystemHiddenField"] = "true" });
        Assert.Contains("सिस्टमको डाटा सम्पादन गर्न मिल्दैन", system.Script);
        Assert.DoesNotContain("RoleAddModify.aspx", system.Script);
    }

    [Fact]
    public void UserGetsPhotoSignatureAndOnlyTheGrantedMenu()
    {
        string name = "user" + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Users/UserAddModify.aspx?formType=AddForm");
        // The menu permission box first raises its own check postback. The page that comes back is
        // the one the user is added from, so the menu choice posted next is sent from that state.
        form = browser.Post(form, "ChangeMenuPermissionCheckBox", "check", new Dictionary<string, string> { ["ChangeMenuPermissionCheckBox"] = "on" });
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["RoleComboBox"] = "1", ["UserNameTextField"] = name, ["FullNameTextField"] = "meter reader",
            ["PasswordTextField"] = "secret", ["RetypePasswordTextField"] = "secret", ["MenuNamesComboBox"] = "5",
        }, file: ("PhotoUpload", "me.png", Png));
        // The upload is a PNG, yet the stored photo must begin with the JPEG start bytes FF D8, so
        // the page re-encodes the image before storing it.
        Assert.Contains("नयाँ उपयोगकर्ता बनाईएको छ", added.Script);

        int userId = Convert.ToInt32(program.Scalar("SELECT UserId FROM Users WHERE UserName=@Name;", ("@Name", name)));
        var photo = (byte[])program.Scalar("SELECT p.Photo FROM Users u JOIN PhotoStorages p ON p.PhotoStorageId=u.PhotoStorageId WHERE u.UserId=@Id;", ("@Id", userId));
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, photo[..2]);

        // The signature pad sends the image as base64 text in Base64TextBox, and the decoded bytes
        // must be stored byte for byte in the user's SignatureImage.
        var pad = browser.Get($"/Sites/CustomersInfo/SignaturePanel.aspx?formType=CaptureStaffSignature&selectedId={userId}");
        Assert.Contains("उपयोगकर्ताको दस्तखत सफ्टवेयरमा समावेश गरीएको छ",
            browser.Post(pad, "SaveButton", values: new Dictionary<string, string> { ["Base64TextBox"] = Convert.ToBase64String(Png) }).Script);
        Assert.Equal(Png, program.Scalar("SELECT SignatureImage FROM Users WHERE UserId=@Id;", ("@Id", userId)));

        // Signing in as the new user, a menu panel counts as shown unless its inline style
        // contains display:none. Menu choice 5 must leave exactly the customers and data analysis
        // panels visible, in that order.
        var shell = program.SignIn(userId).Get("/Sites/Default.aspx");
        var shown = shell.Document.QuerySelectorAll("[id^='AdminExplorer_'][id$='MenuPanel']")
            .Where(p => !(p.GetAttribute("style") ?? "").Contains("display:none")).Select(p => p.Id).ToList();
        Assert.Equal(new[] { "AdminExplorer_CustomersMenuPanel", "AdminExplorer_DataAnalysisMenuPanel" }, shown);
    }

    [Fact]
    public void UserGrantedOfficeWorkSeesItsMenu()
    {
        string name = "clerk" + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Users/UserAddModify.aspx?formType=AddForm");
        form = browser.Post(form, "ChangeMenuPermissionCheckBox", "check", new Dictionary<string, string> { ["ChangeMenuPermissionCheckBox"] = "on" });
        browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["RoleComboBox"] = "1", ["UserNameTextField"] = name, ["FullNameTextField"] = "office clerk",
            ["PasswordTextField"] = "secret", ["RetypePasswordTextField"] = "secret", ["MenuNamesComboBox"] = "12",
        }, file: ("PhotoUpload", "me.png", Png));
        int userId = Convert.ToInt32(program.Scalar("SELECT UserId FROM Users WHERE UserName=@Name;", ("@Name", name)));

        // Menu choice 12 must unhide the office administration panel. A missing style attribute
        // counts as visible.
        var panel = program.SignIn(userId).Get("/Sites/Default.aspx").Document.QuerySelector("#AdminExplorer_OfficeAdministrationMenuPanel");
        Assert.DoesNotContain("display:none", panel.GetAttribute("style") ?? "");
    }

    [Fact]
    public void LoggingOutAUserEndsTheirSession()
    {
        string name = "online" + Unique();
        // The user is inserted directly because sign-in here goes through the fixture by user id,
        // not through the login form.
        program.Execute("INSERT INTO Users(RoleId, UserName, Password, FullName) VALUES (1, @Name, 'x', N'Online');", ("@Name", name));
        int userId = Convert.ToInt32(program.Scalar("SELECT UserId FROM Users WHERE UserName=@Name;", ("@Name", name)));
        var user = program.SignIn(userId, next: "/Sites/Core/Dashboard.aspx");
        Assert.EndsWith("/Sites/Core/Dashboard.aspx", user.Get("/Sites/Core/Dashboard.aspx").Url.ToString());
        // Signing in must set IsOnline, which is confirmed before the logout so the later false
        // result means something.
        Assert.Equal(true, program.Scalar("SELECT IsOnline FROM Users WHERE UserId=@Id;", ("@Id", userId)));

        var admin = program.SignIn();
        // A command event of the users grid is posted with the user's id as an extra parameter. It
        // must clear IsOnline and make that user's next dashboard request end up at another URL.
        var list = admin.Post(admin.Get("/Sites/Users/UsersList.aspx"), "GridPanel1", "command", extraParams: new { UserId = userId.ToString() });

        Assert.Equal(200, (int)list.Status);
        Assert.Equal(false, program.Scalar("SELECT IsOnline FROM Users WHERE UserId=@Id;", ("@Id", userId)));
        Assert.DoesNotContain("/Sites/Core/Dashboard.aspx", user.Get("/Sites/Core/Dashboard.aspx").Url.ToString());
    }

    [Fact]
    public void StaffRecordIsSavedWithItsPhotoFile()
    {
        string name = "कर्मचारी " + Unique();
        // The job role is created directly so that the staff form's job role combo can be given a
        // known id.
        program.Execute("INSERT INTO JobRoles(JobRoleName) VALUES (@Name);", ("@Name", name));
        string jobRoleId = program.Scalar("SELECT JobRoleId FROM JobRoles WHERE JobRoleName=@Name;", ("@Name", name)).ToString();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Staffs/StaffAddModify.aspx?formType=AddForm");

        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["JobRoleComboBox"] = jobRoleId, ["RoleComboBox"] = "1", ["StaffNameTextField"] = name, ["GenderComboBox"] = "2",
            ["NepaliDateBSYear"] = "2050", ["NepaliDateBSMonth"] = "5", ["NepaliDateBSDate"] = "10", ["RetireAgeField"] = "58",
            ["StaffTypeComboBox"] = "1", ["StaffStatusComboBox"] = "1",
        }, file: ("PhotoUpload", "staff.jpg", Png));

        Assert.Contains("कर्मचारीको विवरण थपीएको छ", added.Script);
        int staffId = Convert.ToInt32(program.Scalar("SELECT StaffId FROM StaffsInfo WHERE StaffName=@Name;", ("@Name", name)));
        // The three separate BS date fields are stored as one zero-padded yyyy/MM/dd string: year
        // 2050, month 5 and day 10 become 2050/05/10.
        Assert.Equal("2050/05/10", program.Scalar("SELECT DateOfBirth FROM StaffsInfo WHERE StaffId=@Id;", ("@Id", staffId)));
        // The photo is saved in the upload folder under the STF prefix and the new staff id with a
        // .jpg extension, and its bytes are written unchanged.
        string url = $"/Resources/AppsUpload/STF-{staffId}.jpg";
        Assert.Equal(url, program.Scalar("SELECT ImagePath FROM StaffsInfo WHERE StaffId=@Id;", ("@Id", staffId)));
        Assert.Equal(Png, File.ReadAllBytes(program.DataDir + "/webroot" + url));
        Assert.Contains(name, browser.Get("/Sites/Staffs/StaffsList.aspx").Text);
    }

    [Fact]
    public void OrganisationDetailsAndLogoAreSaved()
    {
        string title = "नारा " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/Core/OrganizationInfo.aspx");
        // The organisation form always edits the row whose id is 1.
        Assert.Equal("1", form.Value("OrganizationInfoIdHiddenField"));

        var saved = browser.Post(form, "SaveButton", values: new Dictionary<string, string> { ["TitleTextField"] = title, ["DistrictNameComboBox"] = "27" },
            file: ("PhotoUpload", "logo.png", Png));

        Assert.Contains("संस्थाको जानकारी सम्पादन गरिएको छ", saved.Script);
        Assert.Equal(title, program.Scalar("SELECT Title FROM OrganizationInfo WHERE OrganizationInfoId=1;"));
        // Choosing district 27 must mark that district as the organisation's own in the Districts
        // table.
        Assert.Equal(27, program.Scalar("SELECT DistrictId FROM Districts WHERE IsMyDistrict=1;"));
        // The logo is read back through the image loader page and must equal the uploaded bytes.
        var logo = browser.Fetch(HttpMethod.Get, "/ApplicationLogic/Utility/ImageLoad.aspx?PhotoType=OrgLogo&PhotoStorageId=1");
        Assert.Equal(Png, logo.Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void ReportFooterSignatureIsEditedInTheGrid()
    {
        string name = "हस्ताक्षर " + Unique();
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Core/ReportSignatureSettings.aspx");
        // The grid's store arrives as JSON in a hidden field. The test edits the second record
        // under r in place and replaces m with a one-element array holding 1. It then posts the
        // whole store back through the Save direct method.
        var store = JsonNode.Parse(page.Value("FooterStore"));
        store["r"][1]["Name"] = name;
        store["r"][1]["ShowInVoucher"] = false;
        store["m"] = new JsonArray(1);

        var saved = browser.Post(page, "__DirectMethod", "Save", new Dictionary<string, string> { ["FooterStore"] = store.ToJsonString() }, new object[0]);

        Assert.Contains("रिपोर्ट हस्ताक्षर सेटिङ्ग सदर भएको छ", saved.Script);
        // The id is taken from the edited store, so the query hits the same row; ShowInAccount is
        // expected to stay 1.
        int id = (int)store["r"][1]["ReportFooterId"];
        Assert.Equal(name, program.Scalar("SELECT Name FROM ReportFooters WHERE ReportFooterId=@Id AND ShowInVoucher=0 AND ShowInAccount=1;", ("@Id", id)));
    }

    [Fact]
    public void HolidayIsAddedOnceADayWithItsADDate()
    {
        string name = "बिदा " + Unique();
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Core/HolidaySetup.aspx");
        // The form opens on today's BS date; saved, it must come back as today's AD date.
        var values = new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["HolidayNameTextField"] = name };

        // Save is called as a direct method with no arguments, while the form values travel with
        // the post.
        var added = browser.Post(page, "__DirectMethod", "Save", values, new object[0]);
        Assert.Contains("विदाको विवरण थपीएको छ", added.Script);
        Assert.Contains(name, added.Text);
        Assert.Equal(DateTime.Today, program.Scalar("SELECT DateAD FROM HolidaySetups WHERE HolidayName=@Name;", ("@Name", name)));

        // BS 2081/01/01 is AD 2024-04-13.
        values["NepaliDateBSYear"] = "2081"; values["NepaliDateBSMonth"] = "1"; values["NepaliDateBSDate"] = "1";
        values["HolidayNameTextField"] = name + " १";
        // The second holiday is posted from the page the first save returned.
        browser.Post(added, "__DirectMethod", "Save", values, new object[0]);
        Assert.Equal(new DateTime(2024, 4, 13), program.Scalar("SELECT DateAD FROM HolidaySetups WHERE DateBS='2081/01/01';"));

        values["HolidayNameTextField"] = name + " २";
        // A third name on the same date must be refused, so only one holiday can exist per day.
        Assert.Contains("यस दिनमा बिदा पहिलेनै दर्ता भईसकेको छ", browser.Post(added, "__DirectMethod", "Save", values, new object[0]).Script);
    }

    [Fact]
    public void SupportTicketLinkAndQrCodeCarryTheTicket()
    {
        var page = program.SignIn().Get("/Sites/Core/SupportForm.aspx");

        string link = page.Document.GetElementById("DesktopLink").GetAttribute("href");
        // The desktop link must carry a q parameter, a lowercase hex h parameter and an ED value
        // that begins with an ISO date and time. The page must also inline an image as base64 PNG
        // data.
        Assert.Matches(@"\?q=[^&]+&h=[0-9a-f]+&ED=\d{4}-\d\d-\d\dT", link);
        Assert.Contains(page.Document.Images, i => i.Source.StartsWith("data:image/png;base64,iVBOR"));
    }

    [Fact]
    public void WebcamPhotoIsStoredAsAFile()
    {
        var browser = program.SignIn();
        // One random byte is appended to the PNG so that this run's capture can be told apart from
        // files that earlier runs left in the folder.
        byte[] shot = [.. Png, (byte)Random.Shared.Next(256)];
        var answer = browser.Fetch(HttpMethod.Post, "/Sites/Core/CapturePhoto.aspx/GetCapturedImage",
            JsonContent.Create(new { imageData = Convert.ToBase64String(shot) }));

        Assert.Equal("success", (string)JsonNode.Parse(answer.Content.ReadAsStringAsync().Result)["d"]);
        // The capture must appear among the .png files of the captured images folder, matched by
        // its full content.
        Assert.Contains(Directory.GetFiles(program.DataDir + "/webroot/Resources/CapturedImages", "*.png"), f => File.ReadAllBytes(f).SequenceEqual(shot));
    }

    [Fact]
    public void StoredDocumentIsPreviewed()
    {
        string id = Unique();
        // Path.Combine returns the second path when that path is rooted. On Windows this file
        // therefore lands at the drive path itself; elsewhere the Windows-style path is treated as
        // a file name inside DataDir.
        File.WriteAllBytes(Path.Combine(program.DataDir, $@"D:\Database Backup\Customer Docs\IXVOTIA\CD-{id}.jpg"), Png);
        var browser = program.SignIn();

        // The preview page must serve the stored document from the temp files folder. The src may
        // carry more after the file name, hence StartsWith, and fetching it must return the same
        // bytes.
        var page = browser.Get($"/Sites/Core/DocsPreview.aspx?FT=CD&ID={id}");

        string src = page.Document.GetElementById("DocsImage").GetAttribute("src");
        Assert.StartsWith($"/Resources/TempFiles/CD-{id}.jpg", src);
        Assert.Equal(Png, browser.Fetch(HttpMethod.Get, src).Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void MeterReadingsArePostedToTheApi()
    {
        string code = "C" + Unique();
        // The pending reading is seeded directly. Posting must mark it IsPosted and append the
        // query string sent for it to meter-readings.log in DataDir.
        program.Execute("INSERT INTO TempReadingPostFromApi(CustomerCode, ReadingUnit) VALUES (@Code, 123);", ("@Code", code));
        var browser = program.SignIn();
        var page = browser.Get("/Sites/Core/PostReadingFromApi.aspx");

        // No event target is given, and the button travels as an ordinary field holding its
        // caption. The API address comes from the fixture's MeterApiUrl.
        var done = browser.Post(page, "", "", new Dictionary<string, string> { ["ApiLinkTextBox"] = program.MeterApiUrl, ["ExecuteButton"] = "Post readings" });

        Assert.Equal("Status: Done", done.Value("StatusLabel"));
        Assert.Equal(true, program.Scalar("SELECT IsPosted FROM TempReadingPostFromApi WHERE CustomerCode=@Code;", ("@Code", code)));
        Assert.Contains($"CustomerCode={code}&MobileNumber=&ReadingUnit=123", File.ReadAllText(Path.Combine(program.DataDir, "meter-readings.log")));
    }
}
