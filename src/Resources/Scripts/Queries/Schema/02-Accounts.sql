-- Accounts: master heads, account heads with their opening balances, journal vouchers and their
-- views, suppliers, and the scratch tables of the accounts reports brought in so far.
-- The Accounts module extends this file.

-- 1 assets, 2 liabilities, 3 income, 4 expense.
CREATE TABLE MasterAccountHeads
(
    [MasterAccountHeadId] int NOT NULL,
    [MasterAccountName] nvarchar(255) NOT NULL,
    [MasterAccountNameEnglish] nvarchar(255) NOT NULL,
    CONSTRAINT PK_MasterAccountHeads PRIMARY KEY (MasterAccountHeadId)
);
GO

-- A head with ParentAccountHeadId NULL is a top group of its master head.
CREATE TABLE AccountHeads
(
    [AccountHeadId] int IDENTITY(1,1) NOT NULL,
    [MasterAccountHeadId] int NOT NULL,
    [ParentAccountHeadId] int NULL,
    [AccountHeadName] nvarchar(255) NOT NULL,
    [AccountHeadNameEnglish] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [Address] nvarchar(max) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [Remarks] nvarchar(max) NULL,
    [AccountType] int NULL,
    [TariffSettingsId] int NULL,
    [PayrollParticularsId] int NULL,
    [AllowDepreciation] bit NOT NULL DEFAULT (0),
    [DepreciationRate] decimal(18,2) NOT NULL DEFAULT (0),
    [BudgetMasterAccountHeadId] int NULL,
    [ReportSN] int NULL,
    [ShowInMonthlyPratibedan] int NOT NULL DEFAULT (0), -- 0 not shown, 1 income section, 2 expense section
    [IsActive] bit NOT NULL DEFAULT (1),
    [IsSystem] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AccountHeads PRIMARY KEY (AccountHeadId),
    CONSTRAINT FK_AccountHeads_MasterAccountHeads FOREIGN KEY (MasterAccountHeadId) REFERENCES MasterAccountHeads(MasterAccountHeadId)
);
GO

-- Opening balance of a head in a fiscal year (DrCrId 1 debit, 2 credit).
CREATE TABLE AccountHeadsOB
(
    [AccountHeadOBId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [AccountHeadId] int NOT NULL,
    [OpeningBalance] money NOT NULL DEFAULT (0), -- the ledger compares it with "0.0000"; '' (no balance) is 0
    [DrCrId] int NOT NULL DEFAULT (1),
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AccountHeadsOB PRIMARY KEY (AccountHeadOBId),
    CONSTRAINT FK_AccountHeadsOB_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_AccountHeadsOB_AccountHeads FOREIGN KEY (AccountHeadId) REFERENCES AccountHeads(AccountHeadId)
);
GO

CREATE TABLE JournalVouchers
(
    [JournalVoucherId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [VoucherNumber] int NOT NULL,
    [VoucherType] nvarchar(50) NULL,
    [ValueDateAD] datetime NOT NULL,
    [ValueDateBS] nvarchar(10) NOT NULL,
    [Narration] nvarchar(max) NULL,
    [AmountInWords] nvarchar(max) NULL,
    [VoucherPreparedBy] int NULL,
    [ChequeNumber] nvarchar(50) NOT NULL DEFAULT (N''),
    [ChequeAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [IsAcPayee] bit NOT NULL DEFAULT (0),
    [IsChequeCleared] bit NOT NULL DEFAULT (0),
    [PaymentReceivedBy] nvarchar(255) NOT NULL DEFAULT (N''),
    [ReceivedAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    [EntryDate1] datetime NULL,
    CONSTRAINT PK_JournalVouchers PRIMARY KEY (JournalVoucherId),
    CONSTRAINT FK_JournalVouchers_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

-- One debit or credit line of a voucher (DrCrId 1 debit, 2 credit).
CREATE TABLE JournalVoucherDetails
(
    [JournalVoucherDetailId] int IDENTITY(1,1) NOT NULL,
    [JournalVoucherId] int NOT NULL,
    [AccountHeadId] int NOT NULL,
    [DrCrId] int NOT NULL,
    [DebitAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CreditAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [StatementReference] nvarchar(255) NULL,
    [SupplierId] int NULL,
    [IsTDSCalculated] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_JournalVoucherDetails PRIMARY KEY (JournalVoucherDetailId),
    CONSTRAINT FK_JournalVoucherDetails_JournalVouchers FOREIGN KEY (JournalVoucherId) REFERENCES JournalVouchers(JournalVoucherId),
    CONSTRAINT FK_JournalVoucherDetails_AccountHeads FOREIGN KEY (AccountHeadId) REFERENCES AccountHeads(AccountHeadId)
);
GO

-- Each head with its master head and its parent's names and report order ('-' for a top head).
CREATE VIEW AccountHeadView
AS
SELECT a.AccountHeadId, a.MasterAccountHeadId, m.MasterAccountName, m.MasterAccountNameEnglish, a.ParentAccountHeadId,
    ISNULL(p.AccountHeadName, N'-') AS ParentAccountHeadName, ISNULL(p.AccountHeadNameEnglish, N'-') AS ParentAccountHeadNameEnglish,
    p.ReportSN AS ParentHeadReportSN, a.AccountHeadName, a.AccountHeadNameEnglish, a.Name, a.Address, a.ContactNumber,
    ISNULL(a.Remarks, N'') AS Remarks, a.AccountType, a.TariffSettingsId, a.PayrollParticularsId, a.AllowDepreciation,
    a.DepreciationRate, a.BudgetMasterAccountHeadId, a.ReportSN, a.ShowInMonthlyPratibedan, a.IsActive, a.IsSystem
FROM AccountHeads a
    INNER JOIN MasterAccountHeads m ON m.MasterAccountHeadId = a.MasterAccountHeadId
    LEFT JOIN AccountHeads p ON p.AccountHeadId = a.ParentAccountHeadId;
GO

-- Each head with its opening balance row of each fiscal year.
CREATE VIEW AccountHeadOBView
AS
SELECT a.AccountHeadId, a.MasterAccountHeadId, a.ParentAccountHeadId, ISNULL(p.AccountHeadName, N'-') AS ParentAccountHeadName,
    a.AccountHeadName, a.AccountHeadNameEnglish, a.Name, a.Address, a.ContactNumber, a.Remarks, a.AccountType,
    a.TariffSettingsId, a.PayrollParticularsId, a.AllowDepreciation, a.DepreciationRate, a.BudgetMasterAccountHeadId,
    a.ReportSN, a.ShowInMonthlyPratibedan, a.IsActive, a.IsSystem,
    ob.FiscalYearId, ob.OpeningBalance, ob.DrCrId
FROM AccountHeads a
    INNER JOIN AccountHeadsOB ob ON ob.AccountHeadId = a.AccountHeadId
    LEFT JOIN AccountHeads p ON p.AccountHeadId = a.ParentAccountHeadId;
GO

-- Voucher lines on income (3) and expense (4) heads: credits are income, debits expense.
CREATE VIEW IncomeStatementView
AS
SELECT d.JournalVoucherDetailId, v.JournalVoucherId, v.FiscalYearId, v.VoucherNumber, v.VoucherType,
    v.ValueDateAD, v.ValueDateBS, d.AccountHeadId, a.AccountHeadName, a.MasterAccountHeadId, a.ParentAccountHeadId,
    d.DrCrId, d.DebitAmount, d.CreditAmount
FROM JournalVoucherDetails d
    INNER JOIN JournalVouchers v ON v.JournalVoucherId = d.JournalVoucherId
    INNER JOIN AccountHeads a ON a.AccountHeadId = d.AccountHeadId
WHERE a.MasterAccountHeadId IN (3, 4);
GO

-- Suppliers that voucher lines may name (SupplierId); the store pages keep them.
CREATE TABLE SuppliersInfo
(
    [SupplierId] int IDENTITY(1,1) NOT NULL,
    [SupplierCode] nvarchar(50) NULL,
    [SupplierName] nvarchar(255) NOT NULL,
    [SupplierAddress1] nvarchar(max) NULL,
    [SupplierAddress2] nvarchar(max) NULL,
    [City] nvarchar(255) NULL,
    [State] nvarchar(255) NULL,
    [Country] nvarchar(255) NULL,
    [ContactName] nvarchar(255) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [URL] nvarchar(255) NULL,
    [PanVATNumber] nvarchar(50) NULL,
    [Description] nvarchar(max) NULL,
    [IsVATTransactions] bit NOT NULL DEFAULT (0),
    [IsDepositHalfVATAmount] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_SuppliersInfo PRIMARY KEY (SupplierId)
);
GO

-- One row per voucher line with its voucher, head, master head, fiscal year, supplier and the
-- name of the user who prepared the voucher.
CREATE VIEW JournalVoucherView
AS
SELECT d.JournalVoucherDetailId, v.JournalVoucherId, v.FiscalYearId, f.FiscalYearName, v.VoucherNumber, v.VoucherType,
    v.ValueDateAD, v.ValueDateBS, v.Narration, v.AmountInWords, v.VoucherPreparedBy, u.FullName,
    v.ChequeNumber, v.ChequeAmount, v.IsAcPayee, v.IsChequeCleared, v.PaymentReceivedBy, v.ReceivedAmount,
    d.AccountHeadId, a.AccountHeadName, a.AccountType, a.MasterAccountHeadId, m.MasterAccountName, a.ParentAccountHeadId,
    d.DrCrId, d.DebitAmount, d.CreditAmount, d.StatementReference, d.IsTDSCalculated,
    d.SupplierId, s.SupplierName, s.SupplierAddress1, s.PanVATNumber, s.IsVATTransactions, s.IsDepositHalfVATAmount
FROM JournalVoucherDetails d
    INNER JOIN JournalVouchers v ON v.JournalVoucherId = d.JournalVoucherId
    INNER JOIN AccountHeads a ON a.AccountHeadId = d.AccountHeadId
    INNER JOIN MasterAccountHeads m ON m.MasterAccountHeadId = a.MasterAccountHeadId
    INNER JOIN FiscalYears f ON f.FiscalYearId = v.FiscalYearId
    LEFT JOIN SuppliersInfo s ON s.SupplierId = d.SupplierId
    LEFT JOIN Users u ON u.UserId = v.VoucherPreparedBy;
GO

-- Report scratch rows, one set per user (UserSessionId = UserId). The amounts are float: the page
-- inserts them as text, and a head without an opening balance or voucher lines gives '' (0).
CREATE TABLE TempAccountReceivePayable
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [Particulars] nvarchar(max) NULL,
    [OpeningBalance] float NULL,
    [CurrentYearBalance] float NULL,
    [ReceivedPaidAmount] float NULL,
    [ReportSN] int NULL,
    CONSTRAINT PK_TempAccountReceivePayable PRIMARY KEY (TempId)
);
GO

-- Seed ------------------------------------------------------------------------------------------

INSERT INTO MasterAccountHeads (MasterAccountHeadId, MasterAccountName, MasterAccountNameEnglish) VALUES (1, N'सम्पत्ति', N'Assets');
INSERT INTO MasterAccountHeads (MasterAccountHeadId, MasterAccountName, MasterAccountNameEnglish) VALUES (2, N'दायित्व', N'Liabilities');
INSERT INTO MasterAccountHeads (MasterAccountHeadId, MasterAccountName, MasterAccountNameEnglish) VALUES (3, N'आम्दानी', N'Income');
INSERT INTO MasterAccountHeads (MasterAccountHeadId, MasterAccountName, MasterAccountNameEnglish) VALUES (4, N'खर्च', N'Expense');
GO

-- The root head of each master head (AccountHeadId = MasterAccountHeadId): the head form lists as
-- parents the heads whose parent is that number, and a new fiscal year puts its capital fund under 2.
SET IDENTITY_INSERT AccountHeads ON;
INSERT INTO AccountHeads (AccountHeadId, MasterAccountHeadId, ParentAccountHeadId, AccountHeadName, AccountHeadNameEnglish, IsActive, IsSystem)
SELECT MasterAccountHeadId, MasterAccountHeadId, NULL, MasterAccountName, MasterAccountNameEnglish, 1, 1 FROM MasterAccountHeads;
SET IDENTITY_INSERT AccountHeads OFF;
GO
