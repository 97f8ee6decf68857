-- Billing analysis: meter-reading and billing reports, fiscal-year helpers, water production.

-- Customers with a running tap (not closed 6 / removed 7) that have no reading for the fiscal year and month.
CREATE PROCEDURE GetMeterReadingLeftCustomers
    @FiscalYearId int,
    @MonthSN int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT c.CustomerId, c.CustomerCode, c.CustomerName, c.Address, c.MobileNumber, c.WardNumber, c.AreaNumber,
        c.ToleName, c.MeterReadingSN, c.TapStatusName, c.TapTypeName, c.PipeSizeName
    FROM CustomerInfoView c
    WHERE c.TapStatusId <> 6 AND c.TapStatusId <> 7
        AND c.CustomerId NOT IN (SELECT CustomerId FROM MeterReadingEntryView WHERE FiscalYearId = @FiscalYearId AND MonthSN = @MonthSN)
    ORDER BY c.MeterReadingSN;
END
GO

-- Good customers report: customers who paid at least the amount in a year without a fine.
CREATE TABLE TempGoodCustomers
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [CustomerCode] bigint NULL,
    [CustomerName] nvarchar(255) NULL,
    [Amount] float NULL,
    CONSTRAINT PK_TempGoodCustomers PRIMARY KEY (TempId)
);
GO

-- Unit consumption and water production: billed units per month (and ward/area), the pumped units set later.
CREATE TABLE TempUnitConsumption
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [MonthId] int NULL,
    [MonthSN] int NULL,
    [MonthName] nvarchar(50) NULL,
    [TotalUnit] float NULL,
    [TotalAmount] float NULL,
    [TotalCustomers] int NULL,
    [WardAreaNumber] int NULL,
    [TotalProductionUnit] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempUnitConsumption PRIMARY KEY (TempId)
);
GO

-- Unit-wise consumption: customers, units and amounts per tariff slab (tap type, pipe size, unit range).
CREATE TABLE TempUnitwiseConsumption
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [MonthName] nvarchar(50) NULL,
    [TapTypeName] nvarchar(255) NULL,
    [PipeSizeName] nvarchar(255) NULL,
    [StartingUnit] float NULL,
    [EndingUnit] float NULL,
    [TotalCustomers] int NULL,
    [TotalUnit] float NULL,
    [TotalAmount] float NULL,
    [MonthSN] int NULL,
    [TotalDueAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempUnitwiseConsumption PRIMARY KEY (TempId)
);
GO

-- Election list with dues: each customer's bill of a month (PaymentStatus 0 = unpaid) with the voter's details.
CREATE VIEW CustomersElectionList
AS
SELECT m.MeterReadingEntryId, m.FiscalYearId, fy.FiscalYearName, m.MonthId, nm.MonthName, CAST(nm.MonthSN AS int) AS MonthSN,
    c.CustomerId, c.CustomerCode, c.TapTypeId, c.TapUsageId, c.PipeSizeId, c.CustomerName, c.GenderId, g.GenderName AS Name,
    c.MobileNumber, c.AreaNumber, c.WardNumber, c.ToleName, c.StreetName, c.GrandFatherName, c.FatherName, c.SpouseName,
    c.CitizenshipNumber, c.TapStatusId, ts.TapStatusName,
    m.TotalAmount + m.AddedOutstandingAmount - m.PaidAmountFromAdvance AS TotalAmountToPay, m.PaymentStatus
FROM MeterReadingEntries m
    INNER JOIN CustomersInfo c ON c.CustomerId = m.CustomerId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = m.FiscalYearId
    INNER JOIN NepaliMonths nm ON nm.MonthId = m.MonthId
    LEFT JOIN Genders g ON g.GenderId = c.GenderId
    LEFT JOIN TapStatus ts ON ts.TapStatusId = c.TapStatusId;
GO
