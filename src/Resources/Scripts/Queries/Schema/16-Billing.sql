-- Billing: tariffs and other charges, fine/discount and advance-deposit slabs, reading dates, meter
-- readings (the monthly bills), credit sales, cash receipts (customer ledgers), additional receipts,
-- fine clearances, advance transfers, the billing views and the Temp tables of the billing reports.
-- Amount columns are float: the code passes text ('' for a missing value).

-- How the unit tariff is applied (TapTypes.TariffCalculationMethodId); the active one is the default.
CREATE TABLE TariffCalculationMethods
(
    [TariffCalculationMethodId] int NOT NULL,
    [MethodName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TariffCalculationMethods PRIMARY KEY (TariffCalculationMethodId)
);
GO

-- Unit tariff slabs per fiscal year, tap type and pipe size (OrderId 1 = the minimum charge slab).
CREATE TABLE UnitTariffSettings
(
    [UnitTariffSettingId] int IDENTITY(1,1) NOT NULL,
    [OrderId] int NOT NULL,
    [FiscalYearId] int NOT NULL,
    [TapTypeId] int NOT NULL,
    [PipeSizeId] int NOT NULL,
    [ChargeType] nvarchar(255) NOT NULL,
    [StartingUnit] float NOT NULL DEFAULT (0),
    [EndingUnit] float NOT NULL DEFAULT (0),
    [RatePerUnit] float NOT NULL DEFAULT (0),
    [OldRatePerUnit] float NOT NULL DEFAULT (0),
    [ServiceCharge] float NOT NULL DEFAULT (0),
    [DiscountPercent] float NOT NULL DEFAULT (0),
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_UnitTariffSettings PRIMARY KEY (UnitTariffSettingId)
);
GO

CREATE VIEW UnitTariffSettingView
AS
SELECT u.UnitTariffSettingId, u.OrderId, u.FiscalYearId, u.TapTypeId, tt.Name AS TapTypeName, u.PipeSizeId,
    ps.Name AS PipeSizeName, u.ChargeType, u.StartingUnit, u.EndingUnit, u.RatePerUnit, u.OldRatePerUnit,
    u.ServiceCharge, u.DiscountPercent, u.IsLastRecord
FROM UnitTariffSettings u
    INNER JOIN TapTypes tt ON tt.Id = u.TapTypeId
    INNER JOIN PipeSizes ps ON ps.Id = u.PipeSizeId;
GO

-- Other charges (particulars). Ids 1-4 are fixed: 1 monthly water bill, 2 advance deposit,
-- 3 old outstanding, 4 meter-reading related charge. The receipt voucher also reads the discount
-- and fine particulars by name.
CREATE TABLE OtherTariffSettings
(
    [OtherTariffSettingId] int IDENTITY(1,1) NOT NULL,
    [TariffName] nvarchar(255) NOT NULL,
    [Rate] float NOT NULL DEFAULT (0),
    [IsMonthlyRecurring] bit NOT NULL DEFAULT (0),
    [IsFlexibleRate] bit NOT NULL DEFAULT (0),
    [IsNewTapInstallationItem] bit NOT NULL DEFAULT (0),
    [IsInstallmentwise] bit NOT NULL DEFAULT (0),
    [IsYearlyRecurring] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_OtherTariffSettings PRIMARY KEY (OtherTariffSettingId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX OtherTariffSettings_TariffName_ui ON OtherTariffSettings(TariffName);
GO

-- Fine or discount by days after the reading; the last slab applies beyond its end.
CREATE TABLE FineDiscountSettings
(
    [SettingId] int IDENTITY(1,1) NOT NULL,
    [DayFrom] int NOT NULL,
    [DayTo] int NOT NULL,
    [FinePercent] float NOT NULL DEFAULT (0),
    [DiscountPercent] float NOT NULL DEFAULT (0),
    [ParticularsId] int NULL,
    [NoDiscountForMinUnit] bit NOT NULL DEFAULT (0),
    [SkipDiscountInMinUnit] bit NOT NULL DEFAULT (0),
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_FineDiscountSettings PRIMARY KEY (SettingId)
);
GO

CREATE VIEW FineDiscountSettingsView
AS
SELECT f.SettingId, f.DayFrom, f.DayTo, f.FinePercent, f.DiscountPercent, f.ParticularsId, o.TariffName, o.Rate,
    f.NoDiscountForMinUnit, f.SkipDiscountInMinUnit, f.IsLastRecord
FROM FineDiscountSettings f
    LEFT JOIN OtherTariffSettings o ON o.OtherTariffSettingId = f.ParticularsId;
GO

CREATE TABLE AdvanceDepositDiscountSettings
(
    [AdvanceDepositDiscountSettingsId] int IDENTITY(1,1) NOT NULL,
    [AmountFrom] float NOT NULL,
    [AmountTo] float NOT NULL,
    [DiscountPercent] float NOT NULL DEFAULT (0),
    [NoDiscountForMinUnit] bit NOT NULL DEFAULT (0),
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AdvanceDepositDiscountSettings PRIMARY KEY (AdvanceDepositDiscountSettingsId)
);
GO

-- Day of the month on which a ward (IsArea=0) or an area (IsArea=1) is read.
CREATE TABLE MeterReadingDate
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Number] int NULL,
    [ReadingDate] int NOT NULL DEFAULT (0),
    [IsArea] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_MeterReadingDate PRIMARY KEY (Id)
);
GO

-- The monthly reading, the bill. PaymentStatus: 0 unpaid, 1 paid, 2 partly paid, 3 paid from advance.
CREATE TABLE MeterReadingEntries
(
    [MeterReadingEntryId] int IDENTITY(1,1) NOT NULL,
    [MeterReadingDateAD] datetime NOT NULL,
    [MeterReadingDateBS] nvarchar(10) NOT NULL,
    [MeterReaderId] int NULL,
    [FiscalYearId] int NOT NULL,
    [MonthId] int NOT NULL,
    [CustomerId] int NOT NULL,
    [TapStatusId] int NOT NULL DEFAULT (1),
    [PreviousUnit] float NOT NULL DEFAULT (0),
    [CurrentUnit] float NOT NULL DEFAULT (0),
    [TotalAmount] float NOT NULL DEFAULT (0),
    [PaidAmountFromAdvance] float NOT NULL DEFAULT (0),
    [Discount] float NOT NULL DEFAULT (0),
    [AddedOutstandingAmount] float NOT NULL DEFAULT (0),
    [Fine] float NOT NULL DEFAULT (0),
    [RemarksId] int NULL,
    [PaymentStatus] int NOT NULL DEFAULT (0),
    [PartialPaidAmount] float NOT NULL DEFAULT (0),
    [PartialPaidAmountDate] datetime NULL,
    [ReceiptFYID] int NOT NULL DEFAULT (0),
    [ReceiptNumber] int NOT NULL DEFAULT (0),
    [NumberOfPrint] int NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    [TotalAmountToPay] AS (TotalAmount + AddedOutstandingAmount - PaidAmountFromAdvance),
    CONSTRAINT PK_MeterReadingEntries PRIMARY KEY (MeterReadingEntryId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX MeterReadingEntries_CustomerId_FiscalYearId_MonthId_ui ON MeterReadingEntries(CustomerId, FiscalYearId, MonthId);
GO

CREATE VIEW MeterReadingEntryView
AS
SELECT m.MeterReadingEntryId, m.MeterReadingDateAD, m.MeterReadingDateBS, m.MeterReadingDateBS AS DateBS, m.MeterReaderId,
    u.FullName, m.FiscalYearId, fy.FiscalYearName, fy.FiscalYearRank, m.MonthId, CAST(nm.MonthSN AS int) AS MonthSN,
    nm.MonthName, m.CustomerId, c.CustomerCode, c.CustomerName, c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    c.MobileNumber, c.WardNumber, c.AreaNumber, c.MeterReadingSN, c.TapTypeId, c.PipeSizeId, tt.TariffCalculationMethodId,
    c.IsDiscountFromMinUnit, c.DiscountUnit, m.TapStatusId, ts.TapStatusName, ts.AllowDiscount, ts.AllowFine,
    m.PreviousUnit, m.CurrentUnit, m.CurrentUnit - m.PreviousUnit AS TotalUnit, m.TotalAmount, m.PaidAmountFromAdvance,
    m.Discount, m.AddedOutstandingAmount, m.Fine, m.TotalAmount + m.AddedOutstandingAmount - m.PaidAmountFromAdvance AS TotalAmountToPay,
    m.RemarksId, ISNULL(r.Remarks, N'') AS Remarks, m.PaymentStatus, m.PartialPaidAmount, m.ReceiptFYID, m.ReceiptNumber,
    m.NumberOfPrint, m.EntryByUserId, m.EntryDate
FROM MeterReadingEntries m
    INNER JOIN CustomersInfo c ON c.CustomerId = m.CustomerId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = m.FiscalYearId
    INNER JOIN NepaliMonths nm ON nm.MonthId = m.MonthId
    LEFT JOIN TapTypes tt ON tt.Id = c.TapTypeId
    LEFT JOIN TapStatus ts ON ts.TapStatusId = m.TapStatusId
    LEFT JOIN Users u ON u.UserId = m.MeterReaderId
    LEFT JOIN MeterReadingRemarks r ON r.RemarksId = m.RemarksId;
GO

-- Each reading's payment status and date with the customer's mobile number, as the bulk SMS to
-- customers overdue by N days reads it (IXVOTIA.DBO.PaymentDueView).
CREATE VIEW PaymentDueView
AS
SELECT m.MeterReadingEntryId, m.CustomerId, c.MobileNumber AS ContactNumber, m.PaymentStatus, m.MeterReadingDateAD AS MeterReadingDate
FROM MeterReadingEntries m
    INNER JOIN CustomersInfo c ON c.CustomerId = m.CustomerId;
GO

-- Check-in/out logs of the readers' app (LogMode 1 in, 2 out; CustomerNumber = readings so far).
CREATE TABLE MeterReadingLogs
(
    [LogId] int IDENTITY(1,1) NOT NULL,
    [MeterReaderId] int NOT NULL,
    [ReadingDateAD] datetime NOT NULL,
    [ReadingDateBS] nvarchar(10) NOT NULL,
    [LogTime] datetime NOT NULL DEFAULT (GETDATE()),
    [LogMode] int NOT NULL DEFAULT (1),
    [CustomerNumber] int NULL,
    CONSTRAINT PK_MeterReadingLogs PRIMARY KEY (LogId)
);
GO

CREATE VIEW MeterReadingLogsView
AS
SELECT l.LogId, l.MeterReaderId, u.FullName, l.ReadingDateAD, l.ReadingDateBS, l.LogTime, l.LogMode, l.CustomerNumber
FROM MeterReadingLogs l
    INNER JOIN Users u ON u.UserId = l.MeterReaderId;
GO

-- Charges put on a customer (other tariffs, monthly recurring ones with the reading, the advance).
-- Status: 0 unpaid, 1 paid.
CREATE TABLE CreditSales
(
    [CreditSalesId] int IDENTITY(1,1) NOT NULL,
    [CreditSalesDateAD] datetime NULL,
    [CreditSalesDateBS] nvarchar(10) NULL,
    [FiscalYearId] int NOT NULL,
    [CustomerId] int NOT NULL,
    [ParticularsId] int NOT NULL,
    [Amount] float NOT NULL DEFAULT (0),
    [MonthId] int NULL,
    [MonthSN] int NULL,
    [MeterReadingEntryId] int NULL,
    [PaidAmountFromAdvance] float NOT NULL DEFAULT (0),
    [IsInstallmentwise] bit NOT NULL DEFAULT (0),
    [InstallmentPaidAmount] float NOT NULL DEFAULT (0),
    [Status] bit NOT NULL DEFAULT (0),
    [ReceiptFYID] int NOT NULL DEFAULT (0),
    [ReceiptNumber] int NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    [UpdateByUserId] int NULL,
    [UpdatedDate] datetime NULL,
    CONSTRAINT PK_CreditSales PRIMARY KEY (CreditSalesId)
);
GO

CREATE VIEW CreditSalesView
AS
SELECT cs.CreditSalesId, cs.CreditSalesDateAD, cs.CreditSalesDateBS, cs.FiscalYearId, fy.FiscalYearName, fy.FiscalYearRank,
    cs.CustomerId, c.CustomerCode, c.CustomerName, c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    cs.ParticularsId, o.TariffName, o.IsMonthlyRecurring, cs.IsInstallmentwise, cs.Amount, cs.InstallmentPaidAmount,
    ISNULL(cs.MonthId, nm.MonthId) AS MonthId, cs.MonthSN, nm.MonthName, cs.MeterReadingEntryId, m.MeterReadingDateBS,
    cs.PaidAmountFromAdvance, cs.Status, cs.ReceiptFYID, cs.ReceiptNumber, cs.EntryByUserId, cs.EntryDate
FROM CreditSales cs
    INNER JOIN CustomersInfo c ON c.CustomerId = cs.CustomerId
    INNER JOIN OtherTariffSettings o ON o.OtherTariffSettingId = cs.ParticularsId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = cs.FiscalYearId
    LEFT JOIN NepaliMonths nm ON CAST(nm.MonthSN AS int) = cs.MonthSN
    LEFT JOIN MeterReadingEntries m ON m.MeterReadingEntryId = cs.MeterReadingEntryId;
GO

CREATE VIEW COARView
AS
SELECT a.RecordId, a.CustomerId, c.CustomerCode, c.CustomerName,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    a.FiscalYearId, fy.FiscalYearName, a.ReceiptNumber, a.AdvanceAmount, a.OutstandingAmount, a.IsClear, a.IsOpening, a.EntryDate
FROM COAR a
    INNER JOIN CustomersInfo c ON c.CustomerId = a.CustomerId
    LEFT JOIN FiscalYears fy ON fy.FiscalYearId = a.FiscalYearId;
GO

-- Cash receipts: the header (one receipt number per fiscal year) and its lines.
CREATE TABLE CustomerLedgers
(
    [CustomerLedgerId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [ReceiptNumber] int NOT NULL,
    [CustomerId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [GrandTotalAmount] float NOT NULL DEFAULT (0),
    [PaidAmount] float NOT NULL DEFAULT (0),
    [ReturnAmount] float NOT NULL DEFAULT (0),
    [TotalAmountInWords] nvarchar(max) NULL,
    [LastConsumedUnit] float NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    [OnlinePaymentTranId] nvarchar(100) NOT NULL DEFAULT (N''),
    [PaymentGatewayId] nvarchar(50) NOT NULL DEFAULT (N''),
    [IsCancelled] bit NOT NULL DEFAULT (0),
    [CancelledDateAD] datetime NULL,
    [CancelledDateBS] nvarchar(10) NULL,
    [CancelRemarks] nvarchar(max) NULL,
    [CancelledByUserId] int NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_CustomerLedgers PRIMARY KEY (CustomerLedgerId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX CustomerLedgers_FiscalYearId_ReceiptNumber_ui ON CustomerLedgers(FiscalYearId, ReceiptNumber);
GO

CREATE TABLE CustomerLedgerDetails
(
    [CustomerLedgerDetailId] int IDENTITY(1,1) NOT NULL,
    [CustomerLedgerId] int NOT NULL,
    [ParticularsId] int NOT NULL,
    [MeterReadingFiscalYearId] int NULL,
    [MonthSN] int NULL,
    [TotalUnits] int NOT NULL DEFAULT (0),
    [TotalAmount] float NOT NULL DEFAULT (0),
    [Fine] float NOT NULL DEFAULT (0),
    [Discount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_CustomerLedgerDetails PRIMARY KEY (CustomerLedgerDetailId)
);
GO

-- One row per receipt line. Amount = the line's total with fine less discount; ReceivedAmount = the
-- receipt's cash.
CREATE VIEW CustomerLedgerView
AS
SELECT l.CustomerLedgerId, l.FiscalYearId, fy.FiscalYearName, l.ReceiptNumber, l.CustomerId, c.CustomerCode, c.CustomerName,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address, c.MobileNumber,
    l.DateAD, l.DateBS, l.GrandTotalAmount, l.PaidAmount, l.PaidAmount AS ReceivedAmount, l.ReturnAmount,
    l.TotalAmountInWords, l.LastConsumedUnit, l.Remarks, l.OnlinePaymentTranId, l.PaymentGatewayId, l.IsCancelled,
    l.CancelledDateAD, l.CancelledDateBS, l.CancelRemarks, l.CancelledByUserId, cu.FullName AS CancelledByUser,
    l.EntryByUserId, eu.FullName AS EntryByUser, l.EntryDate,
    d.CustomerLedgerDetailId, d.ParticularsId, o.TariffName, o.IsMonthlyRecurring, d.MeterReadingFiscalYearId,
    mfy.FiscalYearName AS MeterReadingFiscalYearName, mfy.FiscalYearRank AS MeterReadingFiscalYearRank,
    d.MonthSN, nm.MonthId, nm.MonthName, d.TotalUnits, d.TotalAmount, d.Fine, d.Discount,
    d.TotalAmount + d.Fine - d.Discount AS Amount,
    m.MeterReadingDateAD, m.MeterReadingDateBS, ISNULL(m.AddedOutstandingAmount, 0) AS AddedOutstandingAmount,
    ISNULL(m.PaidAmountFromAdvance, 0) AS PaidAmountFromAdvance,
    ISNULL(m.AddedOutstandingAmount, 0) - ISNULL(m.PaidAmountFromAdvance, 0) AS AdvanceOSAmount,
    (SELECT MAX(cs.CreditSalesDateBS) FROM CreditSales cs WHERE cs.ReceiptFYID = l.FiscalYearId AND cs.ReceiptNumber = l.ReceiptNumber
        AND cs.ParticularsId = d.ParticularsId AND cs.CustomerId = l.CustomerId) AS CreditSalesDateBS
FROM CustomerLedgers l
    INNER JOIN CustomerLedgerDetails d ON d.CustomerLedgerId = l.CustomerLedgerId
    INNER JOIN CustomersInfo c ON c.CustomerId = l.CustomerId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = l.FiscalYearId
    LEFT JOIN OtherTariffSettings o ON o.OtherTariffSettingId = d.ParticularsId
    LEFT JOIN FiscalYears mfy ON mfy.FiscalYearId = d.MeterReadingFiscalYearId
    LEFT JOIN NepaliMonths nm ON CAST(nm.MonthSN AS int) = d.MonthSN
    LEFT JOIN MeterReadingEntries m ON m.CustomerId = l.CustomerId AND m.FiscalYearId = d.MeterReadingFiscalYearId
        AND m.MonthId = nm.MonthId AND d.ParticularsId = 1
    LEFT JOIN Users cu ON cu.UserId = l.CancelledByUserId
    LEFT JOIN Users eu ON eu.UserId = l.EntryByUserId;
GO

CREATE VIEW CancelledReceiptView
AS
SELECT l.CustomerLedgerId, l.FiscalYearId, fy.FiscalYearName, l.ReceiptNumber, l.CustomerId, c.CustomerCode, c.CustomerName,
    l.DateAD, l.DateBS, l.GrandTotalAmount, l.PaidAmount, l.PaidAmount AS ReceivedAmount, l.IsCancelled,
    l.CancelledDateAD, l.CancelledDateBS, l.CancelRemarks, l.CancelledByUserId, u.FullName AS CancelledByUser
FROM CustomerLedgers l
    INNER JOIN CustomersInfo c ON c.CustomerId = l.CustomerId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = l.FiscalYearId
    LEFT JOIN Users u ON u.UserId = l.CancelledByUserId
WHERE l.IsCancelled = 1;
GO

CREATE VIEW OnlinePaymentTransactionView
AS
SELECT l.CustomerLedgerId, l.FiscalYearId, l.ReceiptNumber, l.CustomerId, c.CustomerCode, c.CustomerName,
    c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address, ts.TapStatusName,
    l.DateAD, l.DateBS, l.PaidAmount AS ReceivedAmount, l.OnlinePaymentTranId, l.PaymentGatewayId, l.IsCancelled
FROM CustomerLedgers l
    INNER JOIN CustomersInfo c ON c.CustomerId = l.CustomerId
    LEFT JOIN TapStatus ts ON ts.TapStatusId = c.TapStatusId
WHERE l.OnlinePaymentTranId <> N'';
GO

-- Receipts for other charges, outside the bills.
CREATE TABLE AdditionalCashReceipt
(
    [AdditionalCashReceiptId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [ReceiptNumber] int NOT NULL,
    [MonthSN] int NULL,
    [CustomerId] int NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerAddress] nvarchar(max) NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [GrandTotalAmount] float NOT NULL DEFAULT (0),
    [PaidAmount] float NOT NULL DEFAULT (0),
    [ReturnAmount] float NOT NULL DEFAULT (0),
    [TotalAmountInWords] nvarchar(max) NULL,
    [Remarks] nvarchar(max) NULL,
    [IsCancelled] bit NOT NULL DEFAULT (0),
    [CancelledDateAD] datetime NULL,
    [CancelledDateBS] nvarchar(10) NULL,
    [CancelRemarks] nvarchar(max) NULL,
    [CancelledByUserId] int NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AdditionalCashReceipt PRIMARY KEY (AdditionalCashReceiptId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX AdditionalCashReceipt_FiscalYearId_ReceiptNumber_ui ON AdditionalCashReceipt(FiscalYearId, ReceiptNumber);
GO

CREATE TABLE AdditionalCashReceiptDetails
(
    [AdditionalCashReceiptDetailId] int IDENTITY(1,1) NOT NULL,
    [AdditionalCashReceiptId] int NOT NULL,
    [ParticularsId] int NOT NULL,
    [TotalAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_AdditionalCashReceiptDetails PRIMARY KEY (AdditionalCashReceiptDetailId)
);
GO

CREATE VIEW AdditionalCashReceiptView
AS
SELECT a.AdditionalCashReceiptId, a.FiscalYearId, fy.FiscalYearName, a.ReceiptNumber, a.MonthSN, nm.MonthId, nm.MonthName,
    a.CustomerId, c.CustomerCode, ISNULL(c.CustomerName, a.CustomerName) AS CustomerName, a.CustomerAddress AS Address,
    a.DateAD, a.DateBS, a.GrandTotalAmount, a.PaidAmount, a.PaidAmount AS ReceivedAmount, a.ReturnAmount,
    a.TotalAmountInWords, a.Remarks, a.IsCancelled, a.CancelledDateAD, a.CancelledDateBS, a.CancelRemarks, a.CancelledByUserId,
    a.EntryByUserId, u.FullName AS EntryByUser, a.EntryDate, d.ParticularsId, o.TariffName, d.TotalAmount, d.TotalAmount AS Amount,
    0 AS Fine, 0 AS Discount, CAST(NULL AS nvarchar(10)) AS MeterReadingDateBS, CAST(NULL AS nvarchar(10)) AS CreditSalesDateBS
FROM AdditionalCashReceipt a
    INNER JOIN AdditionalCashReceiptDetails d ON d.AdditionalCashReceiptId = a.AdditionalCashReceiptId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = a.FiscalYearId
    LEFT JOIN OtherTariffSettings o ON o.OtherTariffSettingId = d.ParticularsId
    LEFT JOIN CustomersInfo c ON c.CustomerId = a.CustomerId
    LEFT JOIN NepaliMonths nm ON CAST(nm.MonthSN AS int) = a.MonthSN
    LEFT JOIN Users u ON u.UserId = a.EntryByUserId;
GO

CREATE VIEW CancelledAdditionalReceiptView
AS
SELECT a.AdditionalCashReceiptId, a.FiscalYearId, fy.FiscalYearName, a.ReceiptNumber, c.CustomerCode,
    ISNULL(c.CustomerName, a.CustomerName) AS CustomerName, a.DateAD, a.DateBS, a.GrandTotalAmount, a.PaidAmount,
    a.PaidAmount AS ReceivedAmount, a.IsCancelled, a.CancelledDateAD, a.CancelledDateBS, a.CancelRemarks,
    a.CancelledByUserId, u.FullName AS CancelledByUser
FROM AdditionalCashReceipt a
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = a.FiscalYearId
    LEFT JOIN CustomersInfo c ON c.CustomerId = a.CustomerId
    LEFT JOIN Users u ON u.UserId = a.CancelledByUserId
WHERE a.IsCancelled = 1;
GO

-- Fines waived or discounts given per customer and month (FineClearType 1 = percent, 2 = amount).
CREATE TABLE FineClearRecords
(
    [RecordId] int IDENTITY(1,1) NOT NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [FiscalYearId] int NOT NULL,
    [MonthSN] int NOT NULL,
    [CustomerId] int NOT NULL,
    [ParticularsId] int NULL,
    [FineClearType] nvarchar(255) NULL,
    [TariffRate] float NOT NULL DEFAULT (0),
    [DiscountAmount] float NOT NULL DEFAULT (0),
    [IsDiscountInFineOnly] bit NOT NULL DEFAULT (0),
    [IsDiscountInItemsOnly] bit NOT NULL DEFAULT (0),
    [IsTariffClearWithFullFine] bit NOT NULL DEFAULT (0),
    [IsClear] bit NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_FineClearRecords PRIMARY KEY (RecordId)
);
GO

CREATE VIEW FineClearRecordsView
AS
SELECT f.RecordId, f.DateAD, f.DateBS, f.FiscalYearId, fy.FiscalYearName, f.MonthSN, nm.MonthId, nm.MonthName, f.CustomerId,
    c.CustomerCode, c.CustomerName, c.VDC_MunicipalityName + '-' + CAST(c.WardNumber AS nvarchar(10)) + ', ' + c.ToleName AS Address,
    f.ParticularsId, o.TariffName, f.FineClearType, f.TariffRate, f.DiscountAmount, f.IsDiscountInFineOnly, f.IsDiscountInItemsOnly,
    f.IsTariffClearWithFullFine, f.IsClear, f.Remarks, f.EntryByUserId, u.FullName AS EntryByUser, f.EntryDate
FROM FineClearRecords f
    INNER JOIN CustomersInfo c ON c.CustomerId = f.CustomerId
    INNER JOIN FiscalYears fy ON fy.FiscalYearId = f.FiscalYearId
    LEFT JOIN NepaliMonths nm ON CAST(nm.MonthSN AS int) = f.MonthSN
    LEFT JOIN OtherTariffSettings o ON o.OtherTariffSettingId = f.ParticularsId
    LEFT JOIN Users u ON u.UserId = f.EntryByUserId;
GO

CREATE TABLE AdvanceTransferRecords
(
    [RecordId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NULL,
    [CustomerIdFrom] int NOT NULL,
    [CustomerIdTo] int NOT NULL,
    [Amount] float NOT NULL DEFAULT (0),
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AdvanceTransferRecords PRIMARY KEY (RecordId)
);
GO

-- Report layouts the print window looks up by name.
CREATE TABLE Reports
(
    [ReportId] int IDENTITY(1,1) NOT NULL,
    [ReportName] nvarchar(255) NOT NULL,
    [ReportPath] nvarchar(255) NOT NULL,
    CONSTRAINT PK_Reports PRIMARY KEY (ReportId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX Reports_ReportName_ui ON Reports(ReportName);
GO

-- Report scratch rows ------------------------------------------------------------------------------

CREATE TABLE TempAdditionalBilling
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ParticularsId] int NULL,
    [Particulars] nvarchar(max) NULL,
    [TotalAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempAdditionalBilling PRIMARY KEY (TempId)
);
GO

-- The customer's recent bills and receipts shown beside the cash receipt.
CREATE TABLE TempLedgerPreview
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [MonthName] nvarchar(255) NULL,
    [DateBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [CurrentUnit] float NOT NULL DEFAULT (0),
    [TotalUnit] int NOT NULL DEFAULT (0),
    [TotalAmount] float NOT NULL DEFAULT (0),
    [Fine] float NOT NULL DEFAULT (0),
    [Discount] float NOT NULL DEFAULT (0),
    [PaidAmount] float NOT NULL DEFAULT (0)
);
GO

CREATE TABLE TempCashCollectionReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [ReceiptNumber] int NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [MonthId] int NULL,
    [MonthSN] int NULL,
    [MonthName] nvarchar(255) NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [ParticularsId] int NULL,
    [Particulars] nvarchar(max) NULL,
    [TotalAmount] float NOT NULL DEFAULT (0),
    [Fine] float NOT NULL DEFAULT (0),
    [Discount] float NOT NULL DEFAULT (0),
    [AdvanceAmount] float NOT NULL DEFAULT (0),
    [OutstandingAmount] float NOT NULL DEFAULT (0),
    [OnlinePaymentTranId] nvarchar(100) NOT NULL DEFAULT (N''),
    [PaymentGatewayId] nvarchar(50) NULL,
    [Remarks] nvarchar(max) NULL,
    [ReportPreparedBy] nvarchar(255) NULL,
    CONSTRAINT PK_TempCashCollectionReport PRIMARY KEY (TempId)
);
GO

CREATE VIEW TempCashCollectionReportView
AS
SELECT * FROM TempCashCollectionReport WHERE OnlinePaymentTranId = N'';
GO

CREATE VIEW TempOnlineCashCollectionReportView
AS
SELECT * FROM TempCashCollectionReport WHERE OnlinePaymentTranId <> N'';
GO

CREATE TABLE TempCancelledReceiptReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [ReceiptNumber] int NULL,
    [MonthId] int NULL,
    [MonthSN] int NULL,
    [MonthName] nvarchar(255) NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [TotalAmount] float NOT NULL DEFAULT (0),
    [CancelledDateAD] datetime NULL,
    [CancelledDateBS] nvarchar(10) NULL,
    [CancelRemarks] nvarchar(max) NULL,
    [CancelledByUser] nvarchar(255) NULL,
    [ReportPreparedBy] nvarchar(255) NULL,
    CONSTRAINT PK_TempCancelledReceiptReport PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempAdvanceDeposit
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerAddress] nvarchar(max) NULL,
    [AdvanceAmount] float NOT NULL DEFAULT (0)
);
GO

CREATE TABLE TempOutstanding
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [MeterReadingHouseSN] bigint NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerAddress] nvarchar(max) NULL,
    [MobileNumber] nvarchar(50) NULL,
    [TapStatus] nvarchar(255) NULL,
    [DateBS] nvarchar(10) NULL,
    [LapsedDays] int NOT NULL DEFAULT (0),
    [FiscalYearFrom] nvarchar(255) NULL,
    [FiscalYearTo] nvarchar(255) NULL,
    [MonthFrom] nvarchar(255) NULL,
    [MonthTo] nvarchar(255) NULL,
    [DueAmount] float NOT NULL DEFAULT (0),
    [AmountInWords] nvarchar(max) NULL
);
GO

CREATE TABLE TempMeterReadingLogs
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [MeterReaderId] int NULL,
    [MeterReaderName] nvarchar(255) NULL,
    [ReadingDateAD] datetime NULL,
    [ReadingDateBS] nvarchar(10) NULL,
    [CheckIn] time NULL,
    [CheckOut] time NULL,
    [CheckInCustomerNumber] float NULL,
    [CheckOutCustomerNumber] float NULL,
    CONSTRAINT PK_TempMeterReadingLogs PRIMARY KEY (TempId)
);
GO

-- Seed ------------------------------------------------------------------------------------------

INSERT INTO TariffCalculationMethods (TariffCalculationMethodId, MethodName, IsActive) VALUES (1, N'Add', 1);
INSERT INTO TariffCalculationMethods (TariffCalculationMethodId, MethodName, IsActive) VALUES (2, N'Multiplication', 0);
INSERT INTO TariffCalculationMethods (TariffCalculationMethodId, MethodName, IsActive) VALUES (3, N'Multiplication2', 0);
INSERT INTO TariffCalculationMethods (TariffCalculationMethodId, MethodName, IsActive) VALUES (4, N'Zallevia2', 0);
GO

INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'मासिक पानी महशुल', 0, 0);
INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'अग्रिम जम्मा', 0, 0);
INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'बक्यौता', 0, 0);
INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'मिटर भाडा', 0, 0);
INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'छुट', 0, 0);
INSERT INTO OtherTariffSettings (TariffName, Rate, IsMonthlyRecurring) VALUES (N'हर्जाना', 0, 0);
GO

INSERT INTO Reports (ReportName, ReportPath) VALUES (N'ReadingBill', N'Sites/Reports/Billing/ReadingBill.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'CashReceipt', N'Sites/Reports/Billing/CashReceipt.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'CashReceiptWithoutHeader', N'Sites/Reports/Billing/CashReceiptWithoutHeader.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'CashReceiptCopy', N'Sites/Reports/Billing/CashReceiptCopy.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'CashReceiptCopyWithoutHeader', N'Sites/Reports/Billing/CashReceiptCopyWithoutHeader.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'AdditionalCashReceipt', N'Sites/Reports/Billing/AdditionalCashReceipt.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'AdditionalCashReceiptWithoutHeader', N'Sites/Reports/Billing/AdditionalCashReceiptWithoutHeader.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'AdditionalCashReceiptCopy', N'Sites/Reports/Billing/AdditionalCashReceiptCopy.rdlc');
INSERT INTO Reports (ReportName, ReportPath) VALUES (N'AdditionalCashReceiptCopyWithoutHeader', N'Sites/Reports/Billing/AdditionalCashReceiptCopyWithoutHeader.rdlc');
GO
