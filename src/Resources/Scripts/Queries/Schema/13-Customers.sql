-- Customers: tap lookups, the customer register (CustomersInfo) with its photos, signatures and
-- fingerprints, members, route groups, tap transfers/moves, status and meter changes, repairs,
-- the customer views and the Temp tables of the customer reports and the ledger.

-- Organisations register with gender 4 (the code then sets caste category 9).
INSERT INTO Genders (GenderId, GenderName, GenderNameEnglish) VALUES (4, N'संस्था', N'Organization');
GO

CREATE TABLE TapTypes
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [TariffCalculationMethodId] int NOT NULL DEFAULT (1),
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapTypes PRIMARY KEY (Id)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX TapTypes_Name_ui ON TapTypes(Name);
GO

CREATE TABLE TapUsages
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapUsages PRIMARY KEY (Id)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX TapUsages_Name_ui ON TapUsages(Name);
GO

CREATE TABLE PipeSizes
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PipeSizes PRIMARY KEY (Id)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX PipeSizes_Name_ui ON PipeSizes(Name);
GO

-- Fixed ids the code reads: 1 normal, 6 applied (new tap), 7 cancelled; 6 and 7 are not billed.
CREATE TABLE TapStatus
(
    [TapStatusId] int NOT NULL,
    [TapStatusName] nvarchar(100) NOT NULL,
    [TapStatusNameEnglish] nvarchar(100) NOT NULL,
    [ChargeAmount] float NOT NULL DEFAULT (0),
    [AllowDiscount] bit NOT NULL DEFAULT (1),
    [AllowFine] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_TapStatus PRIMARY KEY (TapStatusId)
);
GO

-- Caste categories of customers (CategoryId); 9 = organisation / non-resident.
CREATE TABLE Categorizations
(
    [CategoryId] int NOT NULL,
    [CategoryName] nvarchar(100) NOT NULL,
    [CategoryNameEnglish] nvarchar(100) NOT NULL DEFAULT (N''),
    CONSTRAINT PK_Categorizations PRIMARY KEY (CategoryId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX Categorizations_CategoryName_ui ON Categorizations(CategoryName);
GO

CREATE TABLE TapTransferTypes
(
    [TapTransferTypeId] int IDENTITY(1,1) NOT NULL,
    [TapTransferTypeName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapTransferTypes PRIMARY KEY (TapTransferTypeId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX TapTransferTypes_TapTransferTypeName_ui ON TapTransferTypes(TapTransferTypeName);
GO

-- The register. CustomerCode is the next number (MAX + 1); MeterReadingSN is the place on the
-- reading route (contiguous from 1, kept so by ReorderMeterReadingList). Amount columns take ''.
CREATE TABLE CustomersInfo
(
    [CustomerId] int IDENTITY(1,1) NOT NULL,
    [CustomerCode] bigint NOT NULL,
    [OldCustomerCode] nvarchar(50) NOT NULL DEFAULT (N''),
    [PhotoStorageId] int NULL,
    [TapInstallationDateAD] datetime NULL,
    [TapInstallationDateBS] nvarchar(10) NULL,
    [TapTypeId] int NULL,
    [TapUsageId] int NULL,
    [PipeSizeId] int NULL,
    [CustomerName] nvarchar(255) NOT NULL DEFAULT (N''),
    [CustomerEnglishName] nvarchar(255) NULL,
    [GenderId] int NULL,
    [MobileNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [OtherNumber] nvarchar(50) NULL,
    [HouseNumber] nvarchar(50) NULL,
    [AreaNumber] int NULL,
    [WardNumber] int NULL,
    [ToleName] nvarchar(255) NULL,
    [StreetName] nvarchar(255) NULL,
    [VDC_MunicipalityName] nvarchar(255) NULL,
    [DistrictId] int NULL,
    [FamilyNumber] int NULL,
    [GrandFatherName] nvarchar(255) NULL,
    [FatherName] nvarchar(255) NULL,
    [SpouseName] nvarchar(255) NULL,
    [DateOfBirth] nvarchar(10) NULL,
    [CitizenshipNumber] nvarchar(50) NOT NULL DEFAULT (N''),
    [CitizenshipIssueDistrictId] int NULL,
    [CitizenshipIssueDate] nvarchar(10) NULL,
    [NomineeName] nvarchar(255) NULL,
    [RelationId] int NULL,
    [MapNumber] nvarchar(50) NULL,
    [KittaNumber] nvarchar(50) NULL,
    [KittaArea] float NULL,
    [ENNeighbourCode] nvarchar(255) NULL,
    [WSNeighbourCode] nvarchar(255) NULL,
    [MeterReadingNeighbourCode] nvarchar(255) NOT NULL DEFAULT (N'0'),
    [MeterReadingSN] bigint NOT NULL,
    [AdvanceAmount] float NOT NULL DEFAULT (0),
    [OutstandingAmount] float NOT NULL DEFAULT (0),
    [LoanedAmount] float NOT NULL DEFAULT (0),
    [StartingUnit] float NOT NULL DEFAULT (0),
    [DiscountUnit] float NOT NULL DEFAULT (0),
    [DiscountPercent] float NOT NULL DEFAULT (0),
    [IsDiscountFromMinUnit] bit NOT NULL DEFAULT (0),
    [IsEligibleForAdvanceDepositDiscount] bit NOT NULL DEFAULT (0),
    [TapStatusId] int NOT NULL DEFAULT (6),
    [CategoryId] int NULL,
    [MeterDistanceInFeet] float NULL,
    [MeterDistanceInMeter] float NULL,
    [MeterSN] nvarchar(50) NOT NULL DEFAULT (N''),
    [SedalSize] nvarchar(255) NULL,
    [TapTransferDateAD] datetime NULL,
    [TapTransferDateBS] nvarchar(10) NULL,
    [Notes] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_CustomersInfo PRIMARY KEY (CustomerId),
    CONSTRAINT CustomersInfo_MeterReadingSN_ck CHECK (MeterReadingSN >= 1)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX CustomersInfo_CustomerCode_ui ON CustomersInfo(CustomerCode);
GO

CREATE UNIQUE NONCLUSTERED INDEX CustomersInfo_CitizenshipNumber_CitizenshipIssueDistrictId_ui
    ON CustomersInfo(CitizenshipNumber, CitizenshipIssueDistrictId) WHERE CitizenshipNumber <> N'';
GO

-- One customer follows a given neighbour on the route; '0' = none.
CREATE UNIQUE NONCLUSTERED INDEX CustomersInfo_MeterReadingNeighbourCode_ui
    ON CustomersInfo(MeterReadingNeighbourCode) WHERE MeterReadingNeighbourCode <> N'0' AND MeterReadingNeighbourCode <> N'';
GO

-- Type 0 = signature, other types = fingers.
CREATE TABLE CustomersFingerPrints
(
    [CustomersFingerPrintId] int IDENTITY(1,1) NOT NULL,
    [CustomerId] int NOT NULL,
    [Type] nvarchar(20) NOT NULL,
    [FPImage] varbinary(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_CustomersFingerPrints PRIMARY KEY (CustomersFingerPrintId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX CustomersFingerPrints_CID_Type_ui ON CustomersFingerPrints(CustomerId, Type);
GO

-- Moves @CustomerId to place @MeterReadingSN on the route, shifting the customers between.
CREATE PROCEDURE ReorderMeterReadingList
    @CustomerId int,
    @MeterReadingSN bigint
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @OldSN bigint;
    SELECT @OldSN = MeterReadingSN FROM CustomersInfo WHERE CustomerId = @CustomerId;
    IF @OldSN IS NULL RETURN;
    IF @MeterReadingSN < @OldSN
        UPDATE CustomersInfo SET MeterReadingSN = MeterReadingSN + 1
        WHERE MeterReadingSN >= @MeterReadingSN AND MeterReadingSN < @OldSN AND CustomerId <> @CustomerId;
    IF @MeterReadingSN > @OldSN
        UPDATE CustomersInfo SET MeterReadingSN = MeterReadingSN - 1
        WHERE MeterReadingSN > @OldSN AND MeterReadingSN <= @MeterReadingSN AND CustomerId <> @CustomerId;
    UPDATE CustomersInfo SET MeterReadingSN = @MeterReadingSN WHERE CustomerId = @CustomerId;
END
GO

CREATE VIEW CustomerInfoView
AS
SELECT c.CustomerId, c.CustomerCode, c.OldCustomerCode, c.PhotoStorageId, c.TapInstallationDateAD, c.TapInstallationDateBS,
    c.TapTypeId, tt.Name AS TapTypeName, tt.TariffCalculationMethodId, c.TapUsageId, tu.Name AS TapUsageName,
    c.PipeSizeId, ps.Name AS PipeSizeName, c.TapStatusId, ts.TapStatusName, ts.AllowDiscount, ts.AllowFine,
    c.CustomerName, c.CustomerEnglishName, c.GenderId, g.GenderName, c.MobileNumber, c.EmailAddress, c.OtherNumber,
    c.HouseNumber, c.AreaNumber, c.WardNumber, c.ToleName, c.StreetName, c.VDC_MunicipalityName, c.DistrictId,
    d.DistrictName, c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    c.FamilyNumber, c.GrandFatherName, c.FatherName, c.SpouseName, c.DateOfBirth, c.CitizenshipNumber,
    c.CitizenshipIssueDistrictId, cd.DistrictName AS CitizenshipIssueDistrictName, c.CitizenshipIssueDate,
    c.NomineeName, c.RelationId, r.RelationName, c.MapNumber, c.KittaNumber, c.KittaArea, c.ENNeighbourCode,
    c.WSNeighbourCode, c.MeterReadingNeighbourCode, c.MeterReadingSN, c.AdvanceAmount, c.OutstandingAmount,
    c.LoanedAmount, c.StartingUnit, c.DiscountUnit, c.DiscountPercent, c.IsDiscountFromMinUnit,
    c.IsEligibleForAdvanceDepositDiscount, c.CategoryId, cat.CategoryName, c.MeterDistanceInFeet,
    c.MeterDistanceInMeter, c.MeterSN, c.SedalSize, c.TapTransferDateAD, c.TapTransferDateBS, c.Notes,
    c.EntryByUserId, c.EntryDate
FROM CustomersInfo c
    LEFT JOIN TapTypes tt ON tt.Id = c.TapTypeId
    LEFT JOIN TapUsages tu ON tu.Id = c.TapUsageId
    LEFT JOIN PipeSizes ps ON ps.Id = c.PipeSizeId
    LEFT JOIN TapStatus ts ON ts.TapStatusId = c.TapStatusId
    LEFT JOIN Genders g ON g.GenderId = c.GenderId
    LEFT JOIN Districts d ON d.DistrictId = c.DistrictId
    LEFT JOIN Districts cd ON cd.DistrictId = c.CitizenshipIssueDistrictId
    LEFT JOIN Relations r ON r.RelationId = c.RelationId
    LEFT JOIN Categorizations cat ON cat.CategoryId = c.CategoryId;
GO

-- Identity cards and election lists: the customer with the photo.
CREATE VIEW CustomerICardView
AS
SELECT v.CustomerId, v.CustomerCode, v.CustomerName, v.CustomerEnglishName, v.Address, v.WardNumber, v.AreaNumber,
    v.ToleName, v.MobileNumber, v.FatherName, v.GrandFatherName, v.GenderName, v.TapUsageId, v.TapUsageName,
    v.TapTypeName, v.TapStatusId, v.TapStatusName, v.TapInstallationDateAD, v.TapInstallationDateBS,
    v.CitizenshipNumber, v.MeterReadingSN, v.PhotoStorageId, p.Photo
FROM CustomerInfoView v
    LEFT JOIN PhotoStorages p ON p.PhotoStorageId = v.PhotoStorageId;
GO

CREATE VIEW CustomerCasteCategoryView
AS
SELECT CustomerId, CustomerCode, CustomerName, Address, WardNumber, AreaNumber, MobileNumber, GenderName,
    TapStatusName, MeterReadingSN, CategoryId, CategoryName
FROM CustomerInfoView
WHERE TapStatusId <> 7;
GO

-- The tap installation form: the customer, the photo and the neighbours' names.
CREATE VIEW CustomerTapInstallationFormView
AS
SELECT v.*, p.Photo, en.CustomerName AS ENNeighbourName, ws.CustomerName AS WSNeighbourName,
    mr.CustomerName AS MeterReadingNeighbourName
FROM CustomerInfoView v
    LEFT JOIN PhotoStorages p ON p.PhotoStorageId = v.PhotoStorageId
    LEFT JOIN CustomersInfo en ON CAST(en.CustomerCode AS nvarchar(50)) = v.ENNeighbourCode
    LEFT JOIN CustomersInfo ws ON CAST(ws.CustomerCode AS nvarchar(50)) = v.WSNeighbourCode
    LEFT JOIN CustomersInfo mr ON CAST(mr.CustomerCode AS nvarchar(50)) = v.MeterReadingNeighbourCode;
GO

-- Applicants; MembersList turns one into a customer.
CREATE TABLE Members
(
    [MemberId] int IDENTITY(1,1) NOT NULL,
    [MemberCode] bigint NOT NULL,
    [PhotoStorageId] int NULL,
    [MembershipDateAD] datetime NULL,
    [MembershipDateBS] nvarchar(10) NULL,
    [TapTypeId] int NULL,
    [TapUsageId] int NULL,
    [PipeSizeId] int NULL,
    [CustomerName] nvarchar(255) NOT NULL DEFAULT (N''),
    [CustomerEnglishName] nvarchar(255) NULL,
    [GenderId] int NULL,
    [MobileNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [OtherNumber] nvarchar(50) NULL,
    [HouseNumber] nvarchar(50) NULL,
    [AreaNumber] int NULL,
    [WardNumber] int NULL,
    [ToleName] nvarchar(255) NULL,
    [StreetName] nvarchar(255) NULL,
    [VDC_MunicipalityName] nvarchar(255) NULL,
    [DistrictId] int NULL,
    [FamilyNumber] int NULL,
    [GrandFatherName] nvarchar(255) NULL,
    [FatherName] nvarchar(255) NULL,
    [SpouseName] nvarchar(255) NULL,
    [CitizenshipNumber] nvarchar(50) NULL,
    [CitizenshipIssueDistrictId] int NULL,
    [CitizenshipIssueDate] nvarchar(10) NULL,
    [NomineeName] nvarchar(255) NULL,
    [RelationId] int NULL,
    [MapNumber] nvarchar(50) NULL,
    [KittaNumber] nvarchar(50) NULL,
    [KittaArea] float NULL,
    [ENNeighbourCode] nvarchar(255) NULL,
    [WSNeighbourCode] nvarchar(255) NULL,
    [CategoryId] int NULL,
    [IsTransferedToCustomer] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_Members PRIMARY KEY (MemberId)
);
GO

CREATE VIEW MemberInfoView
AS
SELECT m.*, m.VDC_MunicipalityName + '-' + CAST(m.WardNumber AS nvarchar(10)) + ', ' + m.ToleName AS Address,
    g.GenderName, tt.Name AS TapTypeName, tu.Name AS TapUsageName, ps.Name AS PipeSizeName
FROM Members m
    LEFT JOIN Genders g ON g.GenderId = m.GenderId
    LEFT JOIN TapTypes tt ON tt.Id = m.TapTypeId
    LEFT JOIN TapUsages tu ON tu.Id = m.TapUsageId
    LEFT JOIN PipeSizes ps ON ps.Id = m.PipeSizeId;
GO

-- Reading-route groups: a customer belongs to one group, at place MeterReadingSN in it.
CREATE TABLE CustomerCategorizations
(
    [CustomerCategorizationId] int IDENTITY(1,1) NOT NULL,
    [CategorizationName] nvarchar(255) NOT NULL,
    [CustomerId] int NOT NULL,
    [MeterReadingSN] bigint NOT NULL,
    CONSTRAINT PK_CustomerCategorizations PRIMARY KEY (CustomerCategorizationId),
    CONSTRAINT FK_CustomerCategorizations_CustomersInfo FOREIGN KEY (CustomerId) REFERENCES CustomersInfo(CustomerId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX CustomerCategorizations_CustomerId_ui ON CustomerCategorizations(CustomerId);
GO

CREATE VIEW CustomerCategorizationView
AS
SELECT cc.CustomerCategorizationId, cc.CategorizationName, cc.CustomerId, cc.MeterReadingSN, v.CustomerCode,
    v.CustomerName, v.Address, v.MobileNumber, v.MeterReadingSN AS RouteSN
FROM CustomerCategorizations cc
    INNER JOIN CustomerInfoView v ON v.CustomerId = cc.CustomerId;
GO

-- As ReorderMeterReadingList, within one group.
CREATE PROCEDURE ReorderMeterReadingListByGroup
    @CategorizationName nvarchar(255),
    @CustomerId int,
    @MeterReadingSN bigint
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @OldSN bigint;
    SELECT @OldSN = MeterReadingSN FROM CustomerCategorizations WHERE CustomerId = @CustomerId AND CategorizationName = @CategorizationName;
    IF @OldSN IS NULL RETURN;
    IF @MeterReadingSN < @OldSN
        UPDATE CustomerCategorizations SET MeterReadingSN = MeterReadingSN + 1
        WHERE CategorizationName = @CategorizationName AND MeterReadingSN >= @MeterReadingSN AND MeterReadingSN < @OldSN
            AND CustomerId <> @CustomerId;
    IF @MeterReadingSN > @OldSN
        UPDATE CustomerCategorizations SET MeterReadingSN = MeterReadingSN - 1
        WHERE CategorizationName = @CategorizationName AND MeterReadingSN > @OldSN AND MeterReadingSN <= @MeterReadingSN
            AND CustomerId <> @CustomerId;
    UPDATE CustomerCategorizations SET MeterReadingSN = @MeterReadingSN
    WHERE CustomerId = @CustomerId AND CategorizationName = @CategorizationName;
END
GO

-- The previous owner's details, kept when a tap changes hands (same CustomerCode as the tap).
CREATE TABLE TapTransferRecords
(
    [TapTransferRecordId] int IDENTITY(1,1) NOT NULL,
    [TapTransferTypeId] int NULL,
    [PhotoStorageId] int NULL,
    [CustomerCode] bigint NOT NULL,
    [TapTypeId] int NULL,
    [TapUsageId] int NULL,
    [PipeSizeId] int NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerEnglishName] nvarchar(255) NULL,
    [GenderId] int NULL,
    [MobileNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [OtherNumber] nvarchar(50) NULL,
    [HouseNumber] nvarchar(50) NULL,
    [AreaNumber] int NULL,
    [WardNumber] int NULL,
    [ToleName] nvarchar(255) NULL,
    [StreetName] nvarchar(255) NULL,
    [VDC_MunicipalityName] nvarchar(255) NULL,
    [DistrictId] int NULL,
    [FamilyNumber] int NULL,
    [GrandFatherName] nvarchar(255) NULL,
    [FatherName] nvarchar(255) NULL,
    [SpouseName] nvarchar(255) NULL,
    [DateOfBirth] nvarchar(10) NULL,
    [CitizenshipNumber] nvarchar(50) NULL,
    [CitizenshipIssueDistrictId] int NULL,
    [CitizenshipIssueDate] nvarchar(10) NULL,
    [NomineeName] nvarchar(255) NULL,
    [RelationId] int NULL,
    [MapNumber] nvarchar(50) NULL,
    [KittaNumber] nvarchar(50) NULL,
    [KittaArea] float NULL,
    [ENNeighbourCode] nvarchar(255) NULL,
    [WSNeighbourCode] nvarchar(255) NULL,
    [MeterReadingNeighbourCode] nvarchar(255) NULL,
    [MeterReadingSN] bigint NULL,
    [AdvanceAmount] float NULL,
    [OutstandingAmount] float NULL,
    [StartingUnit] float NULL,
    [DiscountUnit] float NULL,
    [DiscountPercent] float NULL,
    [IsDiscountFromMinUnit] bit NULL,
    [IsEligibleForAdvanceDepositDiscount] bit NULL,
    [TapStatusId] int NULL,
    [CategoryId] int NULL,
    [MeterDistanceInFeet] float NULL,
    [MeterDistanceInMeter] float NULL,
    [MeterSN] nvarchar(50) NULL,
    [SedalSize] nvarchar(255) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapTransferRecords PRIMARY KEY (TapTransferRecordId)
);
GO

-- Each transfer: previous owner (TapTransferRecords) and the owner now (CustomersInfo).
CREATE VIEW TapTransferRecordView
AS
SELECT t.TapTransferRecordId, t.CustomerCode, t.CustomerName AS PreviousCustomerName, t.FatherName AS PreviousFatherName,
    t.CitizenshipNumber AS PreviousCitizenshipNumber, t.MobileNumber AS PreviousMobileNumber, t.TapTransferTypeId,
    tt.TapTransferTypeName, t.EntryDate, c.CustomerId, c.CustomerName, c.FatherName, c.MobileNumber,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    c.TapTransferDateAD, c.TapTransferDateBS
FROM TapTransferRecords t
    LEFT JOIN TapTransferTypes tt ON tt.TapTransferTypeId = t.TapTransferTypeId
    LEFT JOIN CustomersInfo c ON c.CustomerCode = t.CustomerCode;
GO

-- The latest transfer of each transferred tap, by its date.
CREATE VIEW TapTransferLinkView
AS
SELECT v.*
FROM TapTransferRecordView v
WHERE v.TapTransferRecordId = (SELECT MAX(t2.TapTransferRecordId) FROM TapTransferRecords t2 WHERE t2.CustomerCode = v.CustomerCode);
GO

-- The previous place of a tap moved to a new location.
CREATE TABLE TapLocationTransfers
(
    [TapLocationTransferId] int IDENTITY(1,1) NOT NULL,
    [LocationTransferDateAD] datetime NOT NULL,
    [CustomerCode] bigint NOT NULL,
    [HouseNumber] nvarchar(50) NULL,
    [AreaNumber] int NULL,
    [WardNumber] int NULL,
    [ToleName] nvarchar(255) NULL,
    [StreetName] nvarchar(255) NULL,
    [VDC_MunicipalityName] nvarchar(255) NULL,
    [DistrictId] int NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapLocationTransfers PRIMARY KEY (TapLocationTransferId)
);
GO

CREATE VIEW TapLocationTransferView
AS
SELECT l.TapLocationTransferId, l.LocationTransferDateAD, l.CustomerCode, c.CustomerId, c.CustomerName, c.MobileNumber,
    l.VDC_MunicipalityName + '-' + CAST(l.WardNumber AS nvarchar(10)) + ', ' + l.ToleName AS PreviousAddress,
    l.HouseNumber AS PreviousHouseNumber, l.WardNumber AS PreviousWardNumber, l.AreaNumber AS PreviousAreaNumber,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    c.HouseNumber, c.WardNumber, c.AreaNumber, l.EntryByUserId, l.EntryDate
FROM TapLocationTransfers l
    LEFT JOIN CustomersInfo c ON c.CustomerCode = l.CustomerCode;
GO

CREATE TABLE TapStatusChangeRecords
(
    [TapStatusChangeRecordId] int IDENTITY(1,1) NOT NULL,
    [StatusChangeDateAD] datetime NOT NULL,
    [StatusChangeDateBS] nvarchar(10) NOT NULL,
    [FiscalYearId] int NULL,
    [CustomerId] int NOT NULL,
    [TapStatusId] int NOT NULL,
    [Remarks] nvarchar(max) NULL,
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapStatusChangeRecords PRIMARY KEY (TapStatusChangeRecordId)
);
GO

CREATE VIEW TapStatusChangeRecordsView
AS
SELECT r.TapStatusChangeRecordId, r.StatusChangeDateAD, r.StatusChangeDateBS, r.FiscalYearId, r.CustomerId,
    c.CustomerCode, c.CustomerName, r.TapStatusId, s.TapStatusName, r.Remarks, r.IsLastRecord, r.EntryByUserId,
    u.FullName AS EntryByUserName, r.EntryDate
FROM TapStatusChangeRecords r
    INNER JOIN CustomersInfo c ON c.CustomerId = r.CustomerId
    LEFT JOIN TapStatus s ON s.TapStatusId = r.TapStatusId
    LEFT JOIN Users u ON u.UserId = r.EntryByUserId;
GO

CREATE TABLE MeterChangeRecords
(
    [MeterChangeRecordId] int IDENTITY(1,1) NOT NULL,
    [MeterChangeDateAD] datetime NOT NULL,
    [MeterChangeDateBS] nvarchar(10) NOT NULL,
    [FiscalYearId] int NULL,
    [CustomerId] int NOT NULL,
    [MeterSN] nvarchar(50) NOT NULL DEFAULT (N''),
    [MeterUnit] float NOT NULL DEFAULT (0),
    [NewMeterStartUnit] float NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    [IsRecentChange] bit NOT NULL DEFAULT (1),
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [DeleteByUserId] int NULL,
    [DeleteDate] datetime NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_MeterChangeRecords PRIMARY KEY (MeterChangeRecordId)
);
GO

CREATE VIEW MeterChangeRecordsView
AS
SELECT m.MeterChangeRecordId, m.MeterChangeDateAD, m.MeterChangeDateBS, m.FiscalYearId, m.CustomerId, c.CustomerCode,
    c.CustomerName, c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    m.MeterSN, m.MeterUnit, m.NewMeterStartUnit, m.Remarks, m.IsRecentChange, m.IsLastRecord, m.IsDeleted,
    m.EntryByUserId, u.FullName AS EntryByUserName, m.EntryDate
FROM MeterChangeRecords m
    INNER JOIN CustomersInfo c ON c.CustomerId = m.CustomerId
    LEFT JOIN Users u ON u.UserId = m.EntryByUserId;
GO

-- Reading remarks (Billing keeps them); those marked IsTapRepairTopic are the tap complaint types.
CREATE TABLE MeterReadingRemarks
(
    [RemarksId] int IDENTITY(1,1) NOT NULL,
    [Remarks] nvarchar(255) NOT NULL,
    [IsTapRepairTopic] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_MeterReadingRemarks PRIMARY KEY (RemarksId)
);
GO

-- Tap complaints and their repairs; "other" repairs are kept here too.
CREATE TABLE TapRepairs
(
    [TapRepairId] int IDENTITY(1,1) NOT NULL,
    [ComplainDateAD] datetime NULL,
    [ComplainDateBS] nvarchar(10) NULL,
    [FiscalYearId] int NULL,
    [CustomerId] int NULL,
    [ComplainTypeId] int NULL,
    [RepairDateAD] datetime NULL,
    [RepairDateBS] nvarchar(10) NULL,
    [RepairDescription] nvarchar(max) NULL,
    [RepairByUserId] int NULL,
    [RepairByStaffId] int NULL,
    [IsCompleted] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TapRepairs PRIMARY KEY (TapRepairId)
);
GO

CREATE VIEW TapRepairView
AS
SELECT r.TapRepairId, r.ComplainDateAD, r.ComplainDateBS, r.FiscalYearId, r.CustomerId, r.ComplainTypeId,
    r.RepairDateAD, r.RepairDateBS, r.RepairDescription, r.RepairByUserId, r.RepairByStaffId, s.StaffName,
    r.IsCompleted, r.EntryByUserId, r.EntryDate, mr.Remarks AS ComplainTypeName, c.CustomerCode, c.CustomerName, c.MobileNumber, c.MeterReadingSN,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address
FROM TapRepairs r
    LEFT JOIN CustomersInfo c ON c.CustomerId = r.CustomerId
    LEFT JOIN StaffsInfo s ON s.StaffId = r.RepairByStaffId
    LEFT JOIN MeterReadingRemarks mr ON mr.RemarksId = r.ComplainTypeId;
GO

CREATE TABLE TempTapRepairs
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [DemandFormDetailId] int NULL,
    [TariffSettingsId] int NULL,
    [TariffName] nvarchar(255) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [Rate] float NOT NULL DEFAULT (0),
    [UnitShortName] nvarchar(255) NULL,
    [AddToCreditSales] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempTapRepairs PRIMARY KEY (TempId)
);
GO

-- Meter readers' ranges of the route (Billing keeps them; the customer reports read the names).
CREATE TABLE MeterReadingRangeList
(
    [MeterReadingRangeListId] int IDENTITY(1,1) NOT NULL,
    [MeterReaderUserId] int NOT NULL,
    [SNFrom] int NOT NULL,
    [SNTo] int NOT NULL,
    [IsLastRecord] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_MeterReadingRangeList PRIMARY KEY (MeterReadingRangeListId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX MeterReadingRangeList_MeterReaderUserId_ui ON MeterReadingRangeList(MeterReaderUserId);
GO

CREATE UNIQUE NONCLUSTERED INDEX MeterReadingRangeList_SNFrom_ui ON MeterReadingRangeList(SNFrom);
GO

CREATE VIEW MeterReadingRangeListView
AS
SELECT m.MeterReadingRangeListId, m.MeterReaderUserId, u.FullName, m.SNFrom, m.SNTo, m.IsLastRecord
FROM MeterReadingRangeList m
    INNER JOIN Users u ON u.UserId = m.MeterReaderUserId;
GO

-- Customers' advance/outstanding records (Billing writes them; the profile reads the uncleared sums).
CREATE TABLE COAR
(
    [RecordId] int IDENTITY(1,1) NOT NULL,
    [CustomerId] int NOT NULL,
    [FiscalYearId] int NULL,
    [ReceiptNumber] int NOT NULL DEFAULT (0),
    [AdvanceAmount] float NOT NULL DEFAULT (0),
    [OutstandingAmount] float NOT NULL DEFAULT (0),
    [IsClear] bit NOT NULL DEFAULT (0),
    [IsOpening] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_COAR PRIMARY KEY (RecordId)
);
GO

-- Report scratch rows ------------------------------------------------------------------------------

CREATE TABLE TempCustomersListByTapInstallationDate
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [TapInstallationDateAD] datetime NULL,
    [TapInstallationDateBS] nvarchar(10) NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerAddress] nvarchar(max) NULL,
    [MobileNumber] nvarchar(50) NULL,
    [MeterReadingSN] bigint NULL,
    [MeterReaderName] nvarchar(255) NULL
);
GO

CREATE TABLE TempMeterReaderWiseWard
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [MeterReaderName] nvarchar(255) NULL,
    [Ward] nvarchar(255) NULL,
    [CustomerNumbers] int NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempMeterReaderWiseWard PRIMARY KEY (TempId)
);
GO

-- The customer ledger's rows (filled by CustomerLedger from the billing tables) and their running balance.
CREATE TABLE TempLedgerPrint
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [PayableAmount] float NOT NULL DEFAULT (0),
    [PaidAmount] float NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    CONSTRAINT PK_TempLedgerPrint PRIMARY KEY (TempId)
);
GO

CREATE VIEW TempLedgerPrintView
AS
SELECT t.*, ROW_NUMBER() OVER (PARTITION BY t.UserSessionId ORDER BY t.DateAD, t.TempId) AS SN
FROM TempLedgerPrint t;
GO

CREATE TABLE TempLedgerPrintWithCumulative
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [SN] int NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [PayableAmount] float NOT NULL DEFAULT (0),
    [PaidAmount] float NOT NULL DEFAULT (0),
    [CumulativeBalance] float NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    CONSTRAINT PK_TempLedgerPrintWithCumulative PRIMARY KEY (TempId)
);
GO

-- Seed ------------------------------------------------------------------------------------------

INSERT INTO TapTypes (Name, TariffCalculationMethodId) VALUES (N'निजी धारा', 1);
INSERT INTO TapTypes (Name, TariffCalculationMethodId) VALUES (N'सामुदायिक धारा', 1);
INSERT INTO TapUsages (Name) VALUES (N'घरायसी');
INSERT INTO TapUsages (Name) VALUES (N'व्यापारिक');
INSERT INTO TapUsages (Name) VALUES (N'संस्थागत');
INSERT INTO PipeSizes (Name) VALUES (N'आधा इन्च');
INSERT INTO PipeSizes (Name) VALUES (N'पौन इन्च');
INSERT INTO PipeSizes (Name) VALUES (N'एक इन्च');
GO

INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (1, N'नियमित', N'Normal', 1, 1);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (2, N'अस्थायी बन्द', N'Temporarily closed', 0, 0);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (3, N'स्थायी बन्द', N'Permanently closed', 0, 0);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (4, N'मिटर चालु', N'Running', 1, 1);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (5, N'मर्मतमा', N'Under repair', 0, 0);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (6, N'धारा आवेदन', N'Applied', 0, 0);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (7, N'धारा रद्द', N'Cancelled', 0, 0);
INSERT INTO TapStatus (TapStatusId, TapStatusName, TapStatusNameEnglish, AllowDiscount, AllowFine) VALUES (8, N'अछुतो', N'Untouched', 1, 1);
GO

INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (1, N'ब्राह्मण/क्षेत्री', N'Brahmin/Chhetri');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (2, N'जनजाति', N'Janajati');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (3, N'दलित', N'Dalit');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (4, N'मधेसी', N'Madhesi');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (5, N'मुस्लिम', N'Muslim');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (6, N'थारु', N'Tharu');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (7, N'नेवार', N'Newar');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (8, N'अन्य', N'Other');
INSERT INTO Categorizations (CategoryId, CategoryName, CategoryNameEnglish) VALUES (9, N'गैर आवासीय', N'Non resident');
GO

INSERT INTO MeterReadingRemarks (Remarks, IsTapRepairTopic) VALUES (N'धारा चुहिएको', 1);
INSERT INTO MeterReadingRemarks (Remarks, IsTapRepairTopic) VALUES (N'पानी नआएको', 1);
INSERT INTO MeterReadingRemarks (Remarks, IsTapRepairTopic) VALUES (N'मिटर बिग्रिएको', 1);
GO

INSERT INTO TapTransferTypes (TapTransferTypeName) VALUES (N'हक हस्तान्तरण');
INSERT INTO TapTransferTypes (TapTransferTypeName) VALUES (N'अंशबण्डा');
GO
