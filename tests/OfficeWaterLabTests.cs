/*
 * Drives the office-administration and water-lab pages end to end through a signed-in browser from
 * the shared program fixture. Each test posts forms and direct methods, then checks both the
 * script each response returns and the database rows, read through the fixture's Scalar. Unique
 * gives each test its own names and record numbers, so leftovers from earlier runs rarely trip the
 * pages' duplicate checks. The helpers at the end insert stations, pump logs and sample sources
 * and types straight into tables. That lets a test start from known data without going through
 * those pages.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace IxtaBex.Tests;

// Office administration (letter registers, pumping stations, the pump log book and its report) and
// the water lab (units, parameters, analysis methods, sample sources and types, samples, test
// results and the lab test report). The pages are reached by URL behind the licence, as the menu
// hides them.
[Collection("Program")]
public class OfficeWaterLabTests(ProgramFixture program)
{
    // A letter's scan as a browser uploads it (a 4x4 PNG).
    private static readonly byte[] Scan =
        Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==");

    /// <summary>
    /// Registers an incoming letter with a scan and finds its row by every field the form set. It
    /// then posts the identical form again, which must be refused and leave exactly one row for
    /// that number. Finally the list search, the show button and the preview page must lead to the
    /// stored image.
    /// </summary>
    [Fact]
    public void IncomingLetterIsRegisteredWithItsScanButNotUnderAUsedNumber()
    {
        // A random record number keeps this letter apart from earlier rows; the sender name
        // carries it too, so the list search can be checked by text.
        int number = Unique();
        string sender = "जल बोर्ड " + number;
        var browser = program.SignIn();
        // Post submits from a loaded page, so this one add form serves both the first post and the
        // repeated one.
        var form = browser.Get("/Sites/OfficeAdministration/IncomingLetters/LetterAddModify.aspx?formType=AddForm");
        // The dates are split into year, month and day fields; the query below expects them joined
        // with slashes, for both the entry date and the letter's own date.
        var letter = new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["RecordNumberTextField"] = number.ToString(), ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "05",
            ["NepaliDateBSDate"] = "10", ["LetterYearField"] = "2083", ["LetterMonthField"] = "05", ["LetterDateField"] = "08",
            ["SenderNameTextField"] = sender, ["SenderAddressTextField"] = "काठमाडौं", ["ParticularsTextField"] = "पानीको गुणस्तर", ["NumberOfLettersField"] = "2",
        };

        Assert.Contains("पत्र दर्ता गरिएको छ", browser.Post(form, "AddNewButton", values: letter, file: ("AttachedFileField", "letter.jpg", Scan)).Script);
        // Matching on fiscal year, both joined dates and the letter count checks that each field
        // reached its column, not just that some row exists.
        int id = Convert.ToInt32(program.Scalar("SELECT RecordId FROM IncomingLetterRecords WHERE RecordNumber=@N AND FiscalYearId=1 AND DateBS=N'2083/05/10' AND LetterDateBS=N'2083/05/08' AND NumberOfLetters=2;",
            ("@N", number)));
        // The same values and scan again; the record number is now taken, so the page must answer
        // with the used-number message instead of adding.
        var refused = browser.Post(form, "AddNewButton", values: letter, file: ("AttachedFileField", "letter.jpg", Scan));
        Assert.Contains("यो दर्ता नं. प्रयोग भईसकेको छ", refused.Script);
        // The count proves the refusal stopped the insert rather than only showing a message.
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM IncomingLetterRecords WHERE RecordNumber=@N;", ("@N", number)));

        var list = browser.Get("/Sites/OfficeAdministration/IncomingLetters/LettersList.aspx");
        // ListRecords runs as a direct method filtered by fiscal year and record number; the
        // returned RecordStore must include the sender.
        var found = browser.Post(list, "__DirectMethod", "ListRecords", new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["RecordNumberTextField"] = number.ToString() }, new object[0]);
        Assert.Contains(sender, found.Value("RecordStore"));
        // Show, given the id in the hidden field, answers with script that points at the preview
        // page rather than rendering the scan itself.
        Assert.Contains("DocsPreview.aspx", browser.Post(list, "ShowButton", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = id.ToString() }).Script);
        // Given FT=IL and the id, the preview page must point its image at a temp file named
        // IL-{id} with the uploaded file's .jpg extension.
        var preview = browser.Get($"/Sites/Core/DocsPreview.aspx?FT=IL&ID={id}");
        Assert.Contains($"/Resources/TempFiles/IL-{id}.jpg", preview.Document.QuerySelector("#DocsImage").GetAttribute("src"));
    }

    /// <summary>
    /// Dispatches an outgoing letter, reopens it in the edit form and saves a remark, checking the
    /// stored row after each step.
    /// </summary>
    [Fact]
    public void OutgoingLetterIsDispatchedAndEdited()
    {
        int number = Unique();
        string receiver = "खानेपानी मन्त्रालय " + number;
        var browser = program.SignIn();
        var form = browser.Get("/Sites/OfficeAdministration/OutgoingLetters/LetterAddModify.aspx?formType=AddForm");
        var sent = browser.Post(form, "AddNewButton", values: new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["RecordNumberTextField"] = number.ToString(), ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "06",
            ["NepaliDateBSDate"] = "01", ["ReceiverNameTextField"] = receiver, ["ReceiverAddressTextField"] = "सिंहदरबार", ["NumberOfLettersField"] = "3",
        }, file: ("AttachedFileField", "letter.jpg", Scan));
        Assert.Contains("पत्र चलानी गरिएको छ", sent.Script);
        // The row is found by number and receiver together, so a random number reused by an older
        // letter to another receiver is not picked.
        int id = Convert.ToInt32(program.Scalar("SELECT RecordId FROM OutgoingLetterRecords WHERE RecordNumber=@N AND ReceiverName=@R;", ("@N", number), ("@R", receiver)));
        // The list page, with no filters posted, already carries the new letter in its
        // RecordStore.
        Assert.Contains(receiver, browser.Get("/Sites/OfficeAdministration/OutgoingLetters/LettersList.aspx").Value("RecordStore"));

        // The edit form loads the saved row; the month must come back as the two-digit value
        // posted, so the split date survives the round trip.
        var edit = browser.Get($"/Sites/OfficeAdministration/OutgoingLetters/LetterAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal("06", edit.Value("NepaliDateBSMonth"));
        // The save posts the fiscal year, a remark and a fresh scan; the query below reads the
        // remark back by id.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["FiscalYearComboBox"] = "1", ["RemarksTextField"] = "दर्ता भयो" },
            file: ("AttachedFileField", "letter.jpg", Scan));
        Assert.Contains("पत्र चलानी सम्पादन गरिएको छ", saved.Script);
        Assert.Equal("दर्ता भयो", program.Scalar("SELECT Remarks FROM OutgoingLetterRecords WHERE RecordId=@Id;", ("@Id", id)));
    }

    /// <summary>
    /// Adds a station, repeats the add to hit the duplicate-name refusal, then edits it to set a
    /// generator type and clear its active flag.
    /// </summary>
    [Fact]
    public void PumpingStationIsAddedAndEditedButItsNameOnlyOnce()
    {
        string name = "बालाजु " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationAddModify.aspx?formType=AddForm");
        var station = new Dictionary<string, string> { ["StationNameTextField"] = name, ["StationAddressTextField"] = "बालाजु-१६", ["MachineTypeTextField"] = "सबमर्सिबल" };

        Assert.Contains("नयाँ स्टेशन थपीएको छ", browser.Post(form, "AddNewButton", values: station).Script);
        Assert.Contains("यो स्टेशनको नाम पहिलेनै दर्ता भईसकेको छ", browser.Post(form, "AddNewButton", values: station).Script);
        // Requiring IsActive=1 checks that a new station starts active, which the edit below turns
        // off.
        int id = Convert.ToInt32(program.Scalar("SELECT PumpingStationId FROM PumpingStations WHERE StationName=@Name AND IsActive=1;", ("@Name", name)));
        Assert.Contains(name, browser.Get("/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationsList.aspx").Value("Store1"));

        var edit = browser.Get($"/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal("सबमर्सिबल", edit.Value("MachineTypeTextField"));
        // The null entry for IsActiveCheckBox posts the box unticked; the query then expects
        // IsActive false together with the new generator type.
        var saved = browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["GeneratorTypeTextField"] = "२५ केभिए", ["IsActiveCheckBox"] = null });
        Assert.Contains("स्टेशनको विवरण सम्पादन गरिएको छ", saved.Script);
        // The SQL bit column comes back as a boolean, hence the comparison with false; matching
        // the generator type too shows both fields of one save landed.
        Assert.Equal(false, program.Scalar("SELECT IsActive FROM PumpingStations WHERE PumpingStationId=@Id AND GeneratorType=N'२५ केभिए';", ("@Id", id)));
    }

    /// <summary>
    /// Logs a first run at a fresh station and checks that the next add form starts from that run's
    /// reading and refuses a lower one. It then checks the derived running time, production and
    /// power source in the list. Last, it shows that a station with logs cannot be deleted.
    /// </summary>
    [Fact]
    public void PumpLogContinuesFromTheStationsLastReadingAndKeepsTheStation()
    {
        int station = Station();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookAddModify.aspx?formType=AddForm");
        // Selecting a station raises the combo box's select event on the server, which fills
        // PreviousUnitField; a station with no logs yet starts at 0.
        form = browser.Post(form, "StationNameComboBox", "select", new Dictionary<string, string> { ["StationNameComboBox"] = station.ToString() });
        Assert.Equal("0", form.Value("PreviousUnitField"));
        // The run crosses midnight, from 22:00 to 02:00, so the running time must wrap into the
        // next day rather than come out negative.
        var run = new Dictionary<string, string>
        {
            ["FiscalYearComboBox"] = "1", ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "07", ["NepaliDateBSDate"] = "15", ["PowerSourceComboBox"] = "2",
            ["StartFromTimeField"] = "22:00", ["EndToTimeField"] = "02:00", ["CurrentUnitField"] = "1500", ["FuelConsumptionField"] = "4.5",
        };
        Assert.Contains("नयाँ लग थपीएको छ", browser.Post(form, "AddNewButton", values: run).Script);

        // A freshly loaded add form with the same station selected must now show 1500, the current
        // unit of the run just saved.
        form = browser.Post(browser.Get("/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookAddModify.aspx?formType=AddForm"), "StationNameComboBox", "select",
            new Dictionary<string, string> { ["StationNameComboBox"] = station.ToString() });
        Assert.Equal("1500", form.Value("PreviousUnitField"));
        // 1400 is below the previous 1500, so the add must be refused and the station must keep
        // its single log.
        run["CurrentUnitField"] = "1400";
        Assert.Contains("हालको अंक साविकको अंक भन्दा बढी हुनु पर्दछ", browser.Post(form, "AddNewButton", values: run).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM PumpLogs WHERE PumpingStationId=@S;", ("@S", station)));

        var list = browser.Post(browser.Get("/Sites/OfficeAdministration/PumpLogBook/LogBook/LogBookList.aspx"), "__DirectMethod", "ListRecords",
            new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["StationNameComboBox"] = station.ToString() }, new object[0]);
        // The store holds JSON with its rows under "r"; the first row is the run logged above.
        var log = JsonNode.Parse(list.Value("PumpingLogsStore"))["r"][0];
        // 240 minutes is 22:00 to midnight (120) plus midnight to 02:00 (120).
        Assert.Equal(240, (int)log["RunningMinutes"]);
        // Production is current minus previous: 1500 - 0 = 1500.
        Assert.Equal(1500, (int)log["ProductionUnit"]);
        // Power source 2 must be listed by its name rather than its number.
        Assert.Equal("जेनेरेटर", (string)log["PowerSourceName"]);

        var stations = browser.Get("/Sites/OfficeAdministration/PumpLogBook/PumpingStations/PumpingStationsList.aspx");
        // Delete is a direct method taking the station id from the hidden field; this station has
        // a log, so it must be refused and its row kept.
        var kept = browser.Post(stations, "__DirectMethod", "DeleteButton_Click", new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = station.ToString() }, new object[0]);
        Assert.Contains("यो विवरणलाई हटाउन मिल्दैन", kept.Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM PumpingStations WHERE PumpingStationId=@S;", ("@S", station)));
    }

    /// <summary>
    /// Inserts logs directly for two stations and two power sources, then asks the report for one
    /// station and source over a month's range. It asks first without a station, to hit the
    /// required-station message, then with one.
    /// </summary>
    [Fact]
    public void PumpLogReportShowsTheChosenStationsLogsOfTheChosenSource()
    {
        int shown = Station(), other = Station();
        // This is the only log matching both the chosen station and source 1; its production, 250
        // - 100 = 150, is the figure checked in the report row.
        Log(shown, "1", "2083/06/05", "2026-09-21", 100, 250);
        // Same station, but source 2, so the source filter must drop it.
        Log(shown, "2", "2083/06/06", "2026-09-22", 250, 300);
        // Source 1, but the other station, so the station filter must drop it.
        Log(other, "1", "2083/06/05", "2026-09-21", 0, 80);
        var browser = program.SignIn();
        var form = browser.Get("/Sites/OfficeAdministration/PumpLogBook/LogBookReport.aspx");
        var range = new Dictionary<string, string>
        {
            ["FiscalYearsComboBox"] = "1", ["NepaliDateBSYearFrom"] = "2083", ["NepaliDateBSMonthFrom"] = "06", ["NepaliDateBSDateFrom"] = "01",
            ["NepaliDateBSYearTo"] = "2083", ["NepaliDateBSMonthTo"] = "06", ["NepaliDateBSDateTo"] = "30", ["PowerSourceComboBox"] = "1",
        };
        Assert.Contains("कृपया स्टेशनको नाम छान्नुहोस्", browser.Post(form, "ShowReportButton", values: range).Script);

        range["StationNameComboBox"] = shown.ToString();
        var report = browser.Post(form, "ShowReportButton", values: range);

        // The report's URL carries the choices in its query: STID holds the station id followed by
        // an encoded comma, a space and 0, and PSID holds the source.
        Assert.Contains($"STID={shown},%200&PSID=1", report.Url.Query);
        Assert.Equal("PumpLogsReport", report.Document.QuerySelector("h2.rv-name").TextContent);
        // These are the DataSet1 table's rows after the header; exactly one log may pass the
        // station and source filters.
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1).Select(r => r.TextContent).ToList();
        Assert.Single(rows);
        Assert.Contains("2083/06/05", rows[0]);
        Assert.Contains("150", rows[0]);
    }

    /// <summary>
    /// Adds a lab unit and repeats it to hit the duplicate-name refusal. It then checks that a unit
    /// flagged as system cannot be opened for editing. Last, it adds a parameter with the new unit
    /// and reads its joined names back from the list.
    /// </summary>
    [Fact]
    public void LabUnitsAndParametersAreKeptAndASystemUnitIsNotEdited()
    {
        int n = Unique();
        var browser = program.SignIn();
        var unitForm = browser.Get("/Sites/WaterLab/Units/UnitAddModify.aspx?formType=AddForm");
        var unit = new Dictionary<string, string> { ["UnitNameTextField"] = "mg/l " + n, ["UnitNameNepaliTextField"] = "मि.ग्रा./लि. " + n };
        Assert.Contains("नयाँ ईकाइ थपीएको छ", browser.Post(unitForm, "AddNewButton", values: unit).Script);
        Assert.Contains("यो ईकाइको नाम पहिलेनै दर्ता भईसकेको छ", browser.Post(unitForm, "AddNewButton", values: unit).Script);
        int unitId = Convert.ToInt32(program.Scalar("SELECT UnitId FROM LabUnits WHERE UnitName=@Name;", ("@Name", "mg/l " + n)));
        var units = browser.Get("/Sites/WaterLab/Units/UnitsList.aspx");
        // The refusal is driven by IsSystemHiddenField posted with the selection; true makes the
        // list decline the edit.
        var refused = browser.Post(units, "EditButton", values: new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = unitId.ToString(), ["IsSystemHiddenField"] = "true" });
        Assert.Contains("सिस्टमले दिएको ईकाइलाई सम्पादन गर्न मिल्दैन", refused.Script);
        // Besides the message, the refusal must not return script that opens the edit form anyway.
        Assert.DoesNotContain("UnitAddModify.aspx", refused.Script);

        var parameterForm = browser.Get("/Sites/WaterLab/Parameters/ParameterAddModify.aspx?formType=AddForm");
        // Category 2 and monitoring frequency 3 are checked below by their listed names; the NG
        // value is free text, so its bracketed form must be kept as typed.
        var added = browser.Post(parameterForm, "AddNewButton", values: new Dictionary<string, string>
        {
            ["LabParameterCategoryComboBox"] = "2", ["ParameterNameTextField"] = "Iron " + n, ["ParameterNameNepaliTextField"] = "फलाम " + n,
            ["UnitsComboBox"] = unitId.ToString(), ["WHOValueTextField"] = "0.3", ["NGValueTextField"] = "0.3 (3)", ["MaxValueField"] = "3", ["MonitoringFrequencyComboBox"] = "3",
        });
        Assert.Contains("नयाँ प्यारामिटर थपीएको छ", added.Script);
        // The list store is parsed and the row with this run's parameter name picked; Single fails
        // if that name appears twice or not at all.
        var parameter = JsonNode.Parse(browser.Get("/Sites/WaterLab/Parameters/ParametersList.aspx").Value("Store1"))["r"].AsArray()
            .Single(r => (string)r["ParameterName"] == "Iron " + n);
        Assert.Equal("रासायनिक", (string)parameter["CategoryName"]);
        Assert.Equal("mg/l " + n, (string)parameter["UnitName"]);
        Assert.Equal("मासिक", (string)parameter["MonitoringFrequencyName"]);
        Assert.Equal("0.3 (3)", (string)parameter["NGValue"]);
    }

    /// <summary>
    /// Adds an analysis method, renames it and clears its active flag in one save, then deletes it
    /// through the list's direct method.
    /// </summary>
    [Fact]
    public void AnalysisMethodIsAddedEditedAndRemoved()
    {
        string name = "Titration " + Unique();
        var browser = program.SignIn();
        var added = browser.Post(browser.Get("/Sites/WaterLab/AnalyzeMethods/AnalyzeMethodAddModify.aspx?formType=AddForm"), "AddNewButton",
            values: new Dictionary<string, string> { ["MethodNameTextField"] = name });
        Assert.Contains("नयाँ परिक्षण विधि थपीएको छ", added.Script);
        int id = Convert.ToInt32(program.Scalar("SELECT MethodId FROM LabAnalyzeMethods WHERE MethodName=@Name;", ("@Name", name)));

        var edit = browser.Get($"/Sites/WaterLab/AnalyzeMethods/AnalyzeMethodAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal(name, edit.Value("MethodNameTextField"));
        Assert.Contains("परिक्षण विधिको विवरण सम्पादन गरिएको छ",
            browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["MethodNameTextField"] = name + " (EDTA)", ["IsActiveCheckBox"] = null }).Script);
        // Matching the id with the new name proves the rename; IsActive false proves the unticked
        // box was saved too.
        Assert.Equal(false, program.Scalar("SELECT IsActive FROM LabAnalyzeMethods WHERE MethodId=@Id AND MethodName=@Name;", ("@Id", id), ("@Name", name + " (EDTA)")));

        var list = browser.Get("/Sites/WaterLab/AnalyzeMethods/AnalyzeMethodsList.aspx");
        Assert.Contains(name + " (EDTA)", list.Value("Store1"));
        var removed = browser.Post(list, "__DirectMethod", "DeleteButton_Click", new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = id.ToString() }, new object[0]);
        Assert.Contains("परिक्षण विधि हटाईएको छ", removed.Script);
        // A count of zero shows the row was deleted, not merely flagged inactive.
        Assert.Equal(0, program.Scalar("SELECT COUNT(*) FROM LabAnalyzeMethods WHERE MethodId=@Id;", ("@Id", id)));
    }

    /// <summary>
    /// Adds an entry of kind 1, switches it to kind 2 in the edit form, and checks that the sample
    /// form then offers it only as a type.
    /// </summary>
    [Fact]
    public void SampleSourceAndTypeAreKeptApartAndEdited()
    {
        string source = "ट्युबवेल " + Unique();
        var browser = program.SignIn();
        var form = browser.Get("/Sites/WaterLab/LabSampleSourceTypes/LabSampleSourceTypeAddModify.aspx?formType=AddForm");
        // LabSampleSourceTypeComboBox picks the kind; as the last checks show, the sample form
        // lists kind 1 entries as sources and kind 2 entries as types.
        var added = browser.Post(form, "AddNewButton", values: new Dictionary<string, string> { ["LabSampleSourceTypeComboBox"] = "1", ["LabSampleSourceTypeNameTextField"] = source });
        Assert.Contains("नयाँ पानीको श्रोत/प्रकार थपीएको छ", added.Script);
        int id = Convert.ToInt32(program.Scalar("SELECT LabSampleSourceTypeId FROM LabSampleSourcesTypes WHERE LabSampleSourceTypeName=@Name AND LabSampleSourceType=1;", ("@Name", source)));

        var edit = browser.Get($"/Sites/WaterLab/LabSampleSourceTypes/LabSampleSourceTypeAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal("1", edit.Value("LabSampleSourceTypeComboBox"));
        Assert.Contains("पानीको श्रोत/प्रकारको विवरण सम्पादन गरिएको छ",
            browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["LabSampleSourceTypeComboBox"] = "2" }).Script);
        var sample = browser.Get("/Sites/WaterLab/LabSamples/LabSampleAddModify.aspx?formType=AddForm");
        // After the switch to kind 2 the id must be a type option and absent from the source
        // options, so one table feeds both lists, split by kind.
        Assert.Contains(sample.Document.QuerySelectorAll("#SampleTypeComboBox option"), o => o.GetAttribute("value") == id.ToString());
        Assert.DoesNotContain(sample.Document.QuerySelectorAll("#SampleSourceComboBox option"), o => o.GetAttribute("value") == id.ToString());
    }

    /// <summary>
    /// Registers a customer's sample and checks it takes the fiscal year's next code number. It
    /// then edits the sample's remarks and tries a date outside the fiscal year.
    /// </summary>
    [Fact]
    public void CustomersSampleIsRegisteredWithTheYearsNextCodeAndEdited()
    {
        // SourceAndType inserts one entry of each kind, so both sample combo boxes have a fresh
        // value to pick.
        var (source, type) = SourceAndType();
        string customer = "हरि " + Unique();
        // Read before saving: the highest code number in fiscal year 1 plus one, or 1 when the
        // year has none; codes up to 41 give 42.
        int next = Convert.ToInt32(program.Scalar("SELECT ISNULL(MAX(SampleCodeNumber), 0) + 1 FROM LabTestSamples WHERE FiscalYearId=1;"));
        var browser = program.SignIn();
        var form = browser.Get("/Sites/WaterLab/LabSamples/LabSampleAddModify.aspx?formType=AddForm");
        var sample = new Dictionary<string, string>
        {
            ["FiscalYearsComboBox"] = "1", ["NepaliDateBSYear"] = "2083", ["NepaliDateBSMonth"] = "08", ["NepaliDateBSDate"] = "02", ["SampleSourceComboBox"] = source.ToString(),
            ["SampleTypeComboBox"] = type.ToString(), ["CustomerNameTextField"] = customer, ["CustomerAddressTextField"] = "ठमेल",
            ["CustomerContactNumberField"] = "9841000000", ["SampleCollectedByTextField"] = customer,
        };
        Assert.Contains("नयाँ नमुना दर्ता गरिएको छ", browser.Post(form, "SaveButton", values: sample).Script);
        // No station was chosen, so the row must be a customer sample, not own production and with
        // no station, carrying the code read above.
        int id = Convert.ToInt32(program.Scalar("SELECT LabTestSampleId FROM LabTestSamples WHERE CustomerName=@C AND SampleCodeNumber=@N AND IsOwnProductionSample=0 AND PumpingStationId IS NULL;",
            ("@C", customer), ("@N", next)));

        var list = browser.Get("/Sites/WaterLab/LabSamples/LabSamplesList.aspx");
        Assert.Contains(customer, list.Value("Store1"));
        var edit = browser.Get($"/Sites/WaterLab/LabSamples/LabSampleAddModify.aspx?formType=EditForm&selectedId={id}");
        Assert.Equal("ठमेल", edit.Value("CustomerAddressTextField"));
        Assert.Contains("नमुनाको विवरण सम्पादन गरिएको छ",
            browser.Post(edit, "SaveButton", values: new Dictionary<string, string> { ["FiscalYearsComboBox"] = "1", ["RemarksTextField"] = "धमिलो" }).Script);
        Assert.Equal("धमिलो", program.Scalar("SELECT Remarks FROM LabTestSamples WHERE LabTestSampleId=@Id;", ("@Id", id)));

        // A later year falls outside fiscal year 1, so resubmitting the add form must be refused
        // and no second row for this customer appear.
        sample["NepaliDateBSYear"] = "2085";
        Assert.Contains("कृपया मिति यसै आर्थिक वर्षको हाल्नुहोस्", browser.Post(form, "SaveButton", values: sample).Script);
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM LabTestSamples WHERE CustomerName=@C;", ("@C", customer)));
    }

    /// <summary>
    /// Seeds a station's own sample, a parameter and a method straight into the database. It then
    /// stages two results, removes one and saves the test. Last, it prints the report and confirms
    /// a tested sample cannot be edited or tested again.
    /// </summary>
    [Fact]
    public void StationSampleIsTestedThenPrintedAndNoLongerEdited()
    {
        var (source, type) = SourceAndType();
        int station = Station(), n = Unique();
        // IsOwnProductionSample 1 with a station id makes this a station sample; SCOPE_IDENTITY in
        // the same batch returns the new id as a decimal, which Convert.ToInt32 turns into an int.
        int sample = Convert.ToInt32(program.Scalar(
            "INSERT INTO LabTestSamples(FiscalYearId, SampleCollectionDateAD, SampleCollectionDateBS, SampleCodeNumber, IsOwnProductionSample, PumpingStationId, SampleProvidedBy, SampleSourceId, SampleTypeId) " +
            "SELECT 1, '2026-11-20', N'2083/08/04', @N, 1, @S, N'राम', @Src, @Typ; SELECT SCOPE_IDENTITY();", ("@N", n), ("@S", station), ("@Src", source), ("@Typ", type)));
        int parameter = Convert.ToInt32(program.Scalar("INSERT INTO LabParameters(CategoryId, ParameterName, ParameterNameNepali, WHOValue) SELECT 1, @P, @P, N'5'; SELECT SCOPE_IDENTITY();",
            ("@P", "Turbidity " + n)));
        int method = Convert.ToInt32(program.Scalar("INSERT INTO LabAnalyzeMethods(MethodName) SELECT @M; SELECT SCOPE_IDENTITY();", ("@M", "Nephelometry " + n)));
        var browser = program.SignIn();

        var list = browser.Get("/Sites/WaterLab/LabSamples/LabSamplesList.aspx");
        // TestStatusHiddenField false tells the list the selected sample is still untested.
        var pending = new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = sample.ToString(), ["TestStatusHiddenField"] = "false" };
        // Show is refused while the test is pending, but SampleTestButton answers with script that
        // opens the test page.
        Assert.Contains("परिक्षण बाँकी भएको नमुनाको रिपोर्ट हेर्न मिल्दैन", browser.Post(list, "ShowButton", values: pending).Script);
        Assert.Contains("LabTestAddModify.aspx", browser.Post(list, "SampleTestButton", values: pending).Script);

        var test = browser.Get($"/Sites/WaterLab/LabTest/LabTestAddModify.aspx?formType=LabTest&selectedId={sample}");
        // Saving with no results staged is refused as incomplete.
        Assert.Contains("पुर्ण छैन", browser.Post(test, "SaveButton").Script);
        // Two results for the same parameter and method are staged; each AddToTable returns the
        // page with its updated store, so test is reassigned to carry it forward.
        foreach (string result in new[] { "2.5", "9" })
        {
            test = browser.Post(test, "__DirectMethod", "AddToTable", new Dictionary<string, string>
                { ["ParameterComboBox"] = parameter.ToString(), ["LabAnalyzeMethodComboBox"] = method.ToString(), ["ResultTextField"] = result }, new object[0]);
        }
        var staged = JsonNode.Parse(test.Value("LabTestStore"))["r"].AsArray();
        Assert.Equal(2, staged.Count);
        // Remove takes the staged row's TempId as its only extra parameter; dropping the second
        // row leaves only the 2.5 result to save.
        test = browser.Post(test, "__DirectMethod", "Remove", extraParams: new object[] { staged[1]["TempId"].ToString() });
        var saved = browser.Post(test, "SaveButton", values: new Dictionary<string, string> { ["RemarksTextField"] = "पिउन योग्य " + n });

        Assert.Contains("नमुना परिक्षण दर्ता गरिएको छ", saved.Script);
        // Saving must flag the sample as tested.
        Assert.Equal(true, program.Scalar("SELECT IsTestDone FROM LabTestSamples WHERE LabTestSampleId=@Id;", ("@Id", sample)));
        // FT=LabReport on the print window renders the LabTestReport; its single data row must
        // hold the parameter, the method, the kept result and the remarks.
        var report = browser.Get($"/Sites/Reports/PrintWindow.aspx?FT=LabReport&ID={sample}");
        Assert.Equal("LabTestReport", report.Document.QuerySelector("h2.rv-name").TextContent);
        var rows = report.Document.QuerySelectorAll("table.rv-data[data-name='DataSet1'] tr").Skip(1).Select(r => r.TextContent).ToList();
        // Single confirms that the removed 9 never reached the saved results.
        Assert.Single(rows);
        Assert.Contains("Turbidity " + n, rows[0]);
        Assert.Contains("Nephelometry " + n, rows[0]);
        Assert.Contains("2.5", rows[0]);
        Assert.Contains("पिउन योग्य " + n, rows[0]);
        var tested = new Dictionary<string, string> { ["SelectedDataIdHiddenField"] = sample.ToString(), ["TestStatusHiddenField"] = "true" };
        // With the status posted as tested, edit is refused, and show now answers with script
        // naming the LabReport type.
        Assert.Contains("परिक्षण भईसकेको नमुनालाई सम्पादन गर्न मिल्दैन", browser.Post(list, "EditButton", values: tested).Script);
        Assert.Contains("FT: 'LabReport'", browser.Post(list, "ShowButton", values: tested).Script);

        // The test page opened from a list loaded before the test saves nothing more and says why.
        var again = browser.Get($"/Sites/WaterLab/LabTest/LabTestAddModify.aspx?formType=LabTest&selectedId={sample}");
        again = browser.Post(again, "__DirectMethod", "AddToTable", new Dictionary<string, string>
            { ["ParameterComboBox"] = parameter.ToString(), ["LabAnalyzeMethodComboBox"] = method.ToString(), ["ResultTextField"] = "3" }, new object[0]);
        Assert.Contains("पहिले नै दर्ता भइसकेको", browser.Post(again, "SaveButton").Script);
        // One row in LabTestReports for the sample means the refused save added nothing.
        Assert.Equal(1, program.Scalar("SELECT COUNT(*) FROM LabTestReports WHERE LabTestSampleId=@Id;", ("@Id", sample)));
    }

    /// <summary>
    /// Gives six-digit numbers from 100000 to 999999, since the upper bound is exclusive; repeats
    /// across runs are unlikely, not impossible.
    /// </summary>
    private static int Unique() => Random.Shared.Next(100000, 1000000);

    /// <summary>
    /// Inserts a station with only a name and address and returns the new id from SCOPE_IDENTITY in
    /// the same batch.
    /// </summary>
    private int Station() => Convert.ToInt32(program.Scalar(
        "INSERT INTO PumpingStations(StationName, StationAddress) SELECT @Name, N'बालाजु'; SELECT SCOPE_IDENTITY();", ("@Name", "स्टेशन " + Unique())));

    /// <summary>
    /// Writes one pump log directly for fiscal year 1, with fixed 06:00 to 08:00 times, bypassing
    /// the page's previous-reading check; callers supply both date forms and both readings.
    /// </summary>
    private void Log(int station, string source, string dateBS, string dateAD, int previous, int current) => program.Execute(
        "INSERT INTO PumpLogs(PumpingStationId, FiscalYearId, DateAD, DateBS, PowerSource, StartFrom, EndTo, ProductionPreviousUnit, ProductionCurrentUnit) " +
        "SELECT @S, 1, @AD, @BS, @P, '06:00', '08:00', @Prev, @Cur;",
        ("@S", station), ("@AD", dateAD), ("@BS", dateBS), ("@P", source), ("@Prev", previous), ("@Cur", current));

    /// <summary>
    /// Returns a fresh source (kind 1) and type (kind 2), which the sample tests pick in their
    /// combo boxes.
    /// </summary>
    private (int Source, int Type) SourceAndType()
    {
        // Inserts one entry of the given kind under a random name and returns its new id.
        int Add(int kind) => Convert.ToInt32(program.Scalar(
            "INSERT INTO LabSampleSourcesTypes(LabSampleSourceType, LabSampleSourceTypeName) SELECT @K, @Name; SELECT SCOPE_IDENTITY();", ("@K", kind), ("@Name", "श्रोत " + Unique())));
        // The source is added before the type, matching the (source, type) deconstruction at the
        // callers.
        return (Add(1), Add(2));
    }
}
