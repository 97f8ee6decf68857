-- Accounts: the mapping indexes of account heads, budgets and their transfers, the supplier
-- enlistment register (Suchidarta) and the scratch tables of the budget pages.

-- A tariff or payroll item maps to at most one head (the messages name these indexes).
CREATE UNIQUE NONCLUSTERED INDEX AccountHeads_TSID_ui ON AccountHeads(TariffSettingsId) WHERE TariffSettingsId IS NOT NULL;
GO
CREATE UNIQUE NONCLUSTERED INDEX AccountHeads_PPID_ui ON AccountHeads(PayrollParticularsId) WHERE PayrollParticularsId IS NOT NULL;
GO

-- Budget of a head in a fiscal year; ForceBudget: vouchers may not spend beyond it.
CREATE TABLE Budgets
(
    [BudgetId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [AccountHeadId] int NOT NULL,
    [BudgetAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [ForceBudget] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_Budgets PRIMARY KEY (BudgetId),
    CONSTRAINT FK_Budgets_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_Budgets_AccountHeads FOREIGN KEY (AccountHeadId) REFERENCES AccountHeads(AccountHeadId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX Budgets_FYID_AHID_ui ON Budgets(FiscalYearId, AccountHeadId);
GO

-- Each budget with its head's name and state.
CREATE VIEW BudgetView
AS
SELECT b.BudgetId, b.FiscalYearId, b.AccountHeadId, a.AccountHeadName, a.MasterAccountHeadId, a.BudgetMasterAccountHeadId,
    b.BudgetAmount, b.ForceBudget, a.IsActive
FROM Budgets b
    INNER JOIN AccountHeads a ON a.AccountHeadId = b.AccountHeadId;
GO

-- An amount moved from one head's budget to another's.
CREATE TABLE BudgetTransferRecords
(
    [BudgetTransferRecordId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [BudgetTransferFromAccountHeadId] int NOT NULL,
    [BudgetTransferToAccountHeadId] int NOT NULL,
    [Amount] decimal(18,2) NOT NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_BudgetTransferRecords PRIMARY KEY (BudgetTransferRecordId),
    CONSTRAINT FK_BudgetTransferRecords_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_BudgetTransferRecords_From FOREIGN KEY (BudgetTransferFromAccountHeadId) REFERENCES AccountHeads(AccountHeadId),
    CONSTRAINT FK_BudgetTransferRecords_To FOREIGN KEY (BudgetTransferToAccountHeadId) REFERENCES AccountHeads(AccountHeadId)
);
GO

-- Each transfer with its year, both heads' names and who entered it.
CREATE VIEW BudgetTransferRecordsView
AS
SELECT t.BudgetTransferRecordId, t.FiscalYearId, f.FiscalYearName, t.BudgetTransferFromAccountHeadId,
    fa.AccountHeadName AS FromAccountHeadName, t.BudgetTransferToAccountHeadId, ta.AccountHeadName AS ToAccountHeadName,
    t.Amount, t.EntryByUserId, u.FullName, t.EntryDate
FROM BudgetTransferRecords t
    INNER JOIN FiscalYears f ON f.FiscalYearId = t.FiscalYearId
    INNER JOIN AccountHeads fa ON fa.AccountHeadId = t.BudgetTransferFromAccountHeadId
    INNER JOIN AccountHeads ta ON ta.AccountHeadId = t.BudgetTransferToAccountHeadId
    LEFT JOIN Users u ON u.UserId = t.EntryByUserId;
GO

-- Supplier enlistment register; SuchiDartaDate is the BS date as typed.
CREATE TABLE SuchidartaInfo
(
    [SuchidartaId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [SuchiDartaDate] nvarchar(50) NULL,
    [SuchidartaCode] nvarchar(255) NULL,
    [OrganizationName] nvarchar(255) NULL,
    [ContactName] nvarchar(255) NULL,
    [Address1] nvarchar(max) NULL,
    [Address2] nvarchar(max) NULL,
    [City] nvarchar(255) NULL,
    [State] nvarchar(255) NULL,
    [Country] nvarchar(255) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [URL] nvarchar(255) NULL,
    [PanVATNumber] nvarchar(50) NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_SuchidartaInfo PRIMARY KEY (SuchidartaId),
    CONSTRAINT FK_SuchidartaInfo_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

-- Budget entry scratch rows, one set per user (UserSessionId = UserId). BudgetAmount is float: the
-- grid may post '' for an amount.
CREATE TABLE TempBudgets
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [AccountHeadId] int NOT NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [BudgetAmount] float NULL,
    [ForceBudget] bit NOT NULL DEFAULT (1),
    [IsNewRecord] bit NOT NULL DEFAULT (1),
    [MasterAccountHeadId] int NULL,
    [ParentAccountHeadName] nvarchar(255) NULL,
    [ParentHeadReportSN] int NULL,
    [ReportSN] int NULL,
    CONSTRAINT PK_TempBudgets PRIMARY KEY (TempId)
);
GO

-- Budget report scratch rows: budget and actual amount per head, one set per user.
CREATE TABLE TempBudgetReports
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [Particulars] nvarchar(max) NULL,
    [BudgetAmount] float NULL,
    [ActualAmount] float NULL,
    [MasterAccountHeadId] int NULL,
    [ParentAccountHeadName] nvarchar(255) NULL,
    [ParentHeadReportSN] int NULL,
    [ReportSN] int NULL,
    CONSTRAINT PK_TempBudgetReports PRIMARY KEY (TempId)
);
GO
