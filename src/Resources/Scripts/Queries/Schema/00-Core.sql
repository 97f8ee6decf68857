-- Core: licence, organisation, database version, fiscal years, scheduled tasks, photos, backups,
-- shared lookups (districts, genders, relations, Nepali months) and the start's seed rows.

CREATE TABLE RegInfo
(
    [RegId] int IDENTITY(1,1) NOT NULL,
    [CVI] nvarchar(255) NOT NULL DEFAULT (N''),
    [LicenseKey] nvarchar(255) NOT NULL DEFAULT (N''),
    [Type] nvarchar(20) NOT NULL DEFAULT (N''),
    [Status] bit NOT NULL DEFAULT (0),
    [RegDate] nvarchar(255) NULL,
    [CRMLabCustomerId] nvarchar(255) NOT NULL DEFAULT (N''),
    [RenraRelCustomerId] nvarchar(255) NOT NULL DEFAULT (N''),
    [IXVOTIALabLicenseKey] nvarchar(255) NOT NULL DEFAULT (N''),
    CONSTRAINT PK_RegInfo PRIMARY KEY (RegId)
);
GO

CREATE TABLE OrganizationInfo
(
    [OrganizationInfoId] int IDENTITY(1,1) NOT NULL,
    [OrganizationName] nvarchar(255) NOT NULL DEFAULT (N''),
    [OrganizationNameEnglish] nvarchar(255) NULL,
    [OrganizationAddress] nvarchar(max) NULL,
    [OrganizationAddressEnglish] nvarchar(255) NULL,
    [OrganizationAppName] nvarchar(255) NULL,
    [Title] nvarchar(255) NULL,
    [EstablishedDate] nvarchar(10) NULL,
    [RegistrationNumber] nvarchar(50) NULL,
    [PANNumber] nvarchar(50) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [ContactNumberEnglish] nvarchar(255) NULL,
    [FaxNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [URL] nvarchar(255) NULL,
    [Logo] varbinary(max) NULL,
    [BankName] nvarchar(255) NULL,
    [BankAddress] nvarchar(max) NULL,
    [BankAccountNumber] nvarchar(50) NULL,
    [Date] nvarchar(20) NULL,
    [LanguagePackage] nvarchar(10) NOT NULL DEFAULT (N'NP'),
    [IsLockedForUpdate] bit NOT NULL DEFAULT (0),
    [IsReadingPostByLockdownMethod] bit NOT NULL DEFAULT (0),
    [OnlineBackupStatus] bit NOT NULL DEFAULT (0),
    [AvgCalculationMonths] int NOT NULL DEFAULT (3),
    [ApiURL] nvarchar(255) NOT NULL DEFAULT (N''), -- the meter-reading API (seeded: its stand-in at ./start's port)
    [FirebaseNoticeTopics] nvarchar(255) NOT NULL DEFAULT (N''), -- the push topic of the notices
    CONSTRAINT PK_OrganizationInfo PRIMARY KEY (OrganizationInfoId)
);
GO

CREATE TABLE DBUpdateHistory
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [VersionNumber] nvarchar(20) NOT NULL,
    [UpdateDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_DBUpdateHistory PRIMARY KEY (Id)
);
GO

-- The dashboard's backup keeps one row and writes BackupId itself ('1'), so no IDENTITY here.
CREATE TABLE DBBackupDate
(
    [BackupId] int NOT NULL,
    [BackupDate] datetime NULL,
    CONSTRAINT PK_DBBackupDate PRIMARY KEY (BackupId)
);
GO

CREATE TABLE ScheduleTasks
(
    [ScheduleTaskId] int IDENTITY(1,1) NOT NULL,
    [TaskName] nvarchar(100) NOT NULL,
    [LastExecuteDate] datetime NULL,
    CONSTRAINT PK_ScheduleTasks PRIMARY KEY (ScheduleTaskId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX ScheduleTasks_TaskName_ui ON ScheduleTasks(TaskName);
GO

-- BS dates are text 'yyyy/mm/dd'. Exactly one row has IsActive = 1.
CREATE TABLE FiscalYears
(
    [FiscalYearId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearName] nvarchar(50) NOT NULL,
    [StartDateNep] nvarchar(10) NOT NULL,
    [EndDateNep] nvarchar(10) NOT NULL,
    [FiscalYearRank] int NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsClosed] bit NOT NULL DEFAULT (0),
    [IsStoreClosed] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    [StoreCloseEntryByUserId] int NULL,
    [StoreCloseEntryDate] datetime NULL,
    [FiscalYearCloseEntryByUserId] int NULL,
    [FiscalYearCloseEntryDate] datetime NULL,
    CONSTRAINT PK_FiscalYears PRIMARY KEY (FiscalYearId)
);
GO

-- MonthId runs in fiscal order (1 = Shrawan); MonthSN is the calendar month (1 = Baisakh) as in BS dates.
CREATE TABLE NepaliMonths
(
    [MonthId] int NOT NULL,
    [MonthSN] int NOT NULL,
    [MonthName] nvarchar(50) NOT NULL,
    [MonthNameEnglish] nvarchar(50) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_NepaliMonths PRIMARY KEY (MonthId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX NepaliMonths_MonthSN_ui ON NepaliMonths(MonthSN);
GO

CREATE TABLE Districts
(
    [DistrictId] int NOT NULL,
    [DistrictName] nvarchar(100) NOT NULL,
    [DistrictNameEnglish] nvarchar(100) NOT NULL,
    [IsMyDistrict] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_Districts PRIMARY KEY (DistrictId)
);
GO

CREATE TABLE Genders
(
    [GenderId] int NOT NULL,
    [GenderName] nvarchar(50) NOT NULL,
    [GenderNameEnglish] nvarchar(50) NOT NULL,
    CONSTRAINT PK_Genders PRIMARY KEY (GenderId)
);
GO

CREATE TABLE Relations
(
    [RelationId] int NOT NULL,
    [RelationName] nvarchar(50) NOT NULL,
    [RelationNameEnglish] nvarchar(50) NOT NULL,
    CONSTRAINT PK_Relations PRIMARY KEY (RelationId)
);
GO

-- Photos of users, customers and members (ImageLoad.aspx?PhotoStorageId=).
CREATE TABLE PhotoStorages
(
    [PhotoStorageId] int IDENTITY(1,1) NOT NULL,
    [Photo] varbinary(max) NULL,
    [PhotoLocation] nvarchar(255) NOT NULL DEFAULT (N''),
    CONSTRAINT PK_PhotoStorages PRIMARY KEY (PhotoStorageId)
);
GO

CREATE TABLE HolidaySetups
(
    [HolidaySetupId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [HolidayName] nvarchar(255) NOT NULL DEFAULT (N''),
    [AllowGracePeriod] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_HolidaySetups PRIMARY KEY (HolidaySetupId),
    CONSTRAINT FK_HolidaySetups_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX HolidaySetups_FYID_DateBS_ui ON HolidaySetups(FiscalYearId, DateBS);
GO

CREATE VIEW HolidaySetupView
AS
SELECT h.HolidaySetupId, h.FiscalYearId, f.FiscalYearName, h.DateAD, h.DateBS, h.HolidayName,
    h.AllowGracePeriod, h.EntryByUserId, h.EntryDate
FROM HolidaySetups h
    INNER JOIN FiscalYears f ON f.FiscalYearId = h.FiscalYearId;
GO

-- Signature lines printed at the foot of reports; edited in place by ReportSignatureSettings.
CREATE TABLE ReportFooters
(
    [ReportFooterId] int IDENTITY(1,1) NOT NULL,
    [Designation] nvarchar(255) NOT NULL DEFAULT (N''),
    [Name] nvarchar(255) NOT NULL DEFAULT (N''),
    [ShowInAccount] bit NOT NULL DEFAULT (1),
    [ShowInVoucher] bit NOT NULL DEFAULT (1),
    [ShowInStore] bit NOT NULL DEFAULT (1),
    [ShowInOther] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_ReportFooters PRIMARY KEY (ReportFooterId)
);
GO

-- Per-user scratch rows of the cash receipt; cleared at every logout (UserSessionId = UserId).
-- Amounts are float: the receipt puts '' into CurrentUnit for credit-sales lines (SQL Server takes it as 0).
CREATE TABLE TempBilling
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [CustomerId] int NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [MonthId] int NULL,
    [MonthSN] int NULL,
    [MonthName] nvarchar(255) NULL,
    [ParticularsId] int NULL,
    [Particulars] nvarchar(max) NULL,
    [CurrentUnit] float NULL,
    [TotalUnit] int NULL,
    [Amount] float NULL,
    [Fine] float NULL,
    [Discount] float NULL,
    [TotalAmount] float NULL,
    [CreditSalesId] int NULL,
    [FineClearRecordId] int NULL,
    [IsAdjustableTopic] bit NOT NULL DEFAULT (0),
    [IsAdjustedFromFineClearRecord] bit NOT NULL DEFAULT (0),
    [IsClear] bit NOT NULL DEFAULT (0),
    [IsCreditSalesItem] bit NOT NULL DEFAULT (0),
    [IsInstallmentwise] bit NOT NULL DEFAULT (0),
    [IsLastRecord] bit NOT NULL DEFAULT (0),
    [IsMonthlyRecurring] bit NOT NULL DEFAULT (0),
    [IsMonthlyWaterPayment] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempBilling PRIMARY KEY (TempId)
);
GO

-- Readings waiting to be posted to the remote meter-reading API (PostReadingFromApi).
CREATE TABLE TempReadingPostFromApi
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [CustomerCode] nvarchar(50) NOT NULL,
    [ReadingUnit] decimal(18,2) NOT NULL DEFAULT (0),
    [IsPosted] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempReadingPostFromApi PRIMARY KEY (TempId)
);
GO

-- Seed ------------------------------------------------------------------------------------------

-- Unregistered: no key. Status 0 as LicenseForm leaves it before a key is accepted (it sets 1).
SET IDENTITY_INSERT RegInfo ON;
INSERT INTO RegInfo (RegId, CVI, LicenseKey, Type, Status, RegDate, CRMLabCustomerId, RenraRelCustomerId, IXVOTIALabLicenseKey)
VALUES (1, N'', N'', N'H2OF', 0, NULL, N'', N'', N'');
SET IDENTITY_INSERT RegInfo OFF;
GO

SET IDENTITY_INSERT OrganizationInfo ON;
INSERT INTO OrganizationInfo (OrganizationInfoId, OrganizationName, OrganizationNameEnglish, OrganizationAddress,
    OrganizationAddressEnglish, OrganizationAppName, Title, EstablishedDate, RegistrationNumber, PANNumber,
    ContactNumber, ContactNumberEnglish, FaxNumber, EmailAddress, URL, Logo, BankName, BankAddress, BankAccountNumber,
    LanguagePackage, IsLockedForUpdate, IsReadingPostByLockdownMethod, OnlineBackupStatus, AvgCalculationMonths,
    ApiURL, FirebaseNoticeTopics)
VALUES (1, N'नमुना खानेपानी तथा सरसफाई उपभोक्ता संस्था', N'Sample Water Supply And Sanitation Users Committee',
    N'नमुना नगरपालिका-१, काठमाडौं', N'Sample Municipality-1, Kathmandu', N'SWSUC', N'स्वच्छ खानेपानी, स्वस्थ जीवन',
    N'2060', N'101', N'300000001', N'01-4000000', N'01-4000000', N'', N'info@example.org', N'www.example.org', NULL,
    N'', N'', N'', N'NP', 0, 0, 0, 3, N'http://127.0.0.1:8090', N'notices');
SET IDENTITY_INSERT OrganizationInfo OFF;
GO

INSERT INTO DBUpdateHistory (VersionNumber) VALUES (N'40');
GO

-- Today 2026-12-13 AD = 2083/08/27 BS.
SET IDENTITY_INSERT FiscalYears ON;
INSERT INTO FiscalYears (FiscalYearId, FiscalYearName, StartDateNep, EndDateNep, FiscalYearRank, IsActive, IsClosed, IsStoreClosed)
VALUES (1, N'2083/84', N'2083/04/01', N'2084/03/31', 1, 1, 0, 0);
SET IDENTITY_INSERT FiscalYears OFF;
GO

INSERT INTO ScheduleTasks (TaskName, LastExecuteDate) VALUES (N'PaymentCheck', GETDATE());
GO

INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (1, '04', N'साउन', N'Shrawan', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (2, '05', N'भदौ', N'Bhadra', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (3, '06', N'असोज', N'Asoj', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (4, '07', N'कार्तिक', N'Kartik', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (5, '08', N'मंसिर', N'Mangsir', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (6, '09', N'पुस', N'Poush', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (7, '10', N'माघ', N'Magh', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (8, '11', N'फागुन', N'Falgun', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (9, '12', N'चैत', N'Chaitra', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (10, '01', N'बैशाख', N'Baisakh', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (11, '02', N'जेठ', N'Jestha', 1);
INSERT INTO NepaliMonths (MonthId, MonthSN, MonthName, MonthNameEnglish, IsActive) VALUES (12, '03', N'असार', N'Asar', 1);
GO

INSERT INTO Genders (GenderId, GenderName, GenderNameEnglish) VALUES (1, N'पुरुष', N'Male');
INSERT INTO Genders (GenderId, GenderName, GenderNameEnglish) VALUES (2, N'महिला', N'Female');
INSERT INTO Genders (GenderId, GenderName, GenderNameEnglish) VALUES (3, N'अन्य', N'Other');
GO

INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (1, N'बुबा', N'Father');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (2, N'आमा', N'Mother');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (3, N'पति', N'Husband');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (4, N'पत्नी', N'Wife');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (5, N'छोरा', N'Son');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (6, N'छोरी', N'Daughter');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (7, N'दाजुभाइ', N'Brother');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (8, N'दिदीबहिनी', N'Sister');
INSERT INTO Relations (RelationId, RelationName, RelationNameEnglish) VALUES (9, N'अन्य', N'Other');
GO

INSERT INTO ReportFooters (Designation, Name) VALUES (N'तयार गर्ने', N'');
INSERT INTO ReportFooters (Designation, Name) VALUES (N'जाँच गर्ने', N'');
INSERT INTO ReportFooters (Designation, Name) VALUES (N'स्वीकृत गर्ने', N'');
GO

INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (1, N'ताप्लेजुङ', N'Taplejung', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (2, N'पाँचथर', N'Panchthar', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (3, N'इलाम', N'Ilam', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (4, N'झापा', N'Jhapa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (5, N'मोरङ', N'Morang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (6, N'सुनसरी', N'Sunsari', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (7, N'धनकुटा', N'Dhankuta', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (8, N'तेह्रथुम', N'Terhathum', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (9, N'संखुवासभा', N'Sankhuwasabha', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (10, N'भोजपुर', N'Bhojpur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (11, N'सोलुखुम्बु', N'Solukhumbu', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (12, N'ओखलढुंगा', N'Okhaldhunga', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (13, N'खोटाङ', N'Khotang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (14, N'उदयपुर', N'Udayapur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (15, N'सप्तरी', N'Saptari', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (16, N'सिराहा', N'Siraha', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (17, N'धनुषा', N'Dhanusha', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (18, N'महोत्तरी', N'Mahottari', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (19, N'सर्लाही', N'Sarlahi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (20, N'रौतहट', N'Rautahat', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (21, N'बारा', N'Bara', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (22, N'पर्सा', N'Parsa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (23, N'सिन्धुली', N'Sindhuli', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (24, N'रामेछाप', N'Ramechhap', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (25, N'दोलखा', N'Dolakha', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (26, N'सिन्धुपाल्चोक', N'Sindhupalchok', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (27, N'काभ्रेपलाञ्चोक', N'Kavrepalanchok', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (28, N'ललितपुर', N'Lalitpur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (29, N'भक्तपुर', N'Bhaktapur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (30, N'काठमाडौं', N'Kathmandu', 1);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (31, N'नुवाकोट', N'Nuwakot', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (32, N'रसुवा', N'Rasuwa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (33, N'धादिङ', N'Dhading', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (34, N'मकवानपुर', N'Makwanpur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (35, N'चितवन', N'Chitwan', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (36, N'गोरखा', N'Gorkha', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (37, N'लमजुङ', N'Lamjung', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (38, N'तनहुँ', N'Tanahun', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (39, N'स्याङ्जा', N'Syangja', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (40, N'कास्की', N'Kaski', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (41, N'मनाङ', N'Manang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (42, N'मुस्ताङ', N'Mustang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (43, N'म्याग्दी', N'Myagdi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (44, N'पर्वत', N'Parbat', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (45, N'बागलुङ', N'Baglung', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (46, N'नवलपरासी (बर्दघाट सुस्ता पूर्व)', N'Nawalparasi East', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (47, N'नवलपरासी (बर्दघाट सुस्ता पश्चिम)', N'Nawalparasi West', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (48, N'रुपन्देही', N'Rupandehi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (49, N'कपिलवस्तु', N'Kapilvastu', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (50, N'पाल्पा', N'Palpa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (51, N'अर्घाखाँची', N'Arghakhanchi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (52, N'गुल्मी', N'Gulmi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (53, N'रुकुम (पूर्वी भाग)', N'Rukum East', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (54, N'रोल्पा', N'Rolpa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (55, N'प्युठान', N'Pyuthan', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (56, N'दाङ', N'Dang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (57, N'बाँके', N'Banke', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (58, N'बर्दिया', N'Bardiya', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (59, N'रुकुम (पश्चिम भाग)', N'Rukum West', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (60, N'सल्यान', N'Salyan', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (61, N'डोल्पा', N'Dolpa', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (62, N'हुम्ला', N'Humla', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (63, N'जुम्ला', N'Jumla', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (64, N'कालिकोट', N'Kalikot', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (65, N'मुगु', N'Mugu', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (66, N'सुर्खेत', N'Surkhet', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (67, N'दैलेख', N'Dailekh', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (68, N'जाजरकोट', N'Jajarkot', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (69, N'कैलाली', N'Kailali', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (70, N'अछाम', N'Achham', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (71, N'डोटी', N'Doti', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (72, N'बझाङ', N'Bajhang', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (73, N'बाजुरा', N'Bajura', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (74, N'कञ्चनपुर', N'Kanchanpur', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (75, N'डडेल्धुरा', N'Dadeldhura', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (76, N'बैतडी', N'Baitadi', 0);
INSERT INTO Districts (DistrictId, DistrictName, DistrictNameEnglish, IsMyDistrict) VALUES (77, N'दार्चुला', N'Darchula', 0);
GO
