-- Account statements: trial balance, income and expenditure, balance sheet, receipt and payment,
-- monthly income-expense and parent-head schedules. Two views over the vouchers and the scratch
-- tables the statement pages fill (one set of rows per user, UserSessionId = UserId).

-- Voucher movement of each head in each fiscal year: Debit = debits - credits, Credit its negative
-- (the pages add the opening balance themselves).
CREATE VIEW TrialBalanceView
AS
SELECT d.AccountHeadId, v.FiscalYearId, SUM(d.DebitAmount) - SUM(d.CreditAmount) AS Debit,
    SUM(d.CreditAmount) - SUM(d.DebitAmount) AS Credit
FROM JournalVoucherDetails d
    INNER JOIN JournalVouchers v ON v.JournalVoucherId = d.JournalVoucherId
GROUP BY d.AccountHeadId, v.FiscalYearId;
GO

-- Income (3) and expense (4) of each head per voucher day, with its parent and master names.
-- NetAmount = credits - debits; TotalAmount is the amount on the head's own side (income: credits -
-- debits, expense: debits - credits).
CREATE VIEW FinalIncomeStatementView
AS
SELECT i.FiscalYearId, f.FiscalYearName, i.ValueDateAD, i.ValueDateBS, i.MasterAccountHeadId, m.MasterAccountName,
    i.ParentAccountHeadId, ISNULL(p.AccountHeadName, N'-') AS ParentAccountHeadName,
    ISNULL(p.AccountHeadNameEnglish, N'-') AS ParentAccountHeadNameEnglish, p.ReportSN AS ParentHeadReportSN,
    i.AccountHeadId, a.AccountHeadName, a.AccountHeadNameEnglish, a.ReportSN,
    SUM(i.DebitAmount) AS DebitAmount, SUM(i.CreditAmount) AS CreditAmount,
    CASE WHEN i.MasterAccountHeadId = 3 THEN SUM(i.CreditAmount) - SUM(i.DebitAmount)
        ELSE SUM(i.DebitAmount) - SUM(i.CreditAmount) END AS TotalAmount,
    SUM(i.CreditAmount) - SUM(i.DebitAmount) AS NetAmount
FROM IncomeStatementView i
    INNER JOIN AccountHeads a ON a.AccountHeadId = i.AccountHeadId
    INNER JOIN MasterAccountHeads m ON m.MasterAccountHeadId = i.MasterAccountHeadId
    INNER JOIN FiscalYears f ON f.FiscalYearId = i.FiscalYearId
    LEFT JOIN AccountHeads p ON p.AccountHeadId = i.ParentAccountHeadId
GROUP BY i.FiscalYearId, f.FiscalYearName, i.ValueDateAD, i.ValueDateBS, i.MasterAccountHeadId, m.MasterAccountName,
    i.ParentAccountHeadId, p.AccountHeadName, p.AccountHeadNameEnglish, p.ReportSN,
    i.AccountHeadId, a.AccountHeadName, a.AccountHeadNameEnglish, a.ReportSN;
GO

-- Trial balance, monthly income-expense and receipt-payment working rows. ValueDate holds a BS date
-- or ''; amounts are float because some are inserted as text.
CREATE TABLE TempTrialBalance
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [ValueDate] nvarchar(50) NULL,
    [Particulars] nvarchar(max) NULL,
    [ParticularsEnglish] nvarchar(255) NULL,
    [MasterAccountHeadId] int NULL,
    [AccountType] int NULL,
    [ParentAccountHeadName] nvarchar(255) NULL,
    [ParentAccountHeadNameEnglish] nvarchar(255) NULL,
    [ReportSN] int NULL,
    [ParentHeadReportSN] int NULL,
    [DebitAmount] float NULL,
    [CreditAmount] float NULL,
    [OpeningBalance] float NULL,
    [ClosingBalance] float NULL,
    [ShowInMonthlyPratibedan] int NULL,
    CONSTRAINT PK_TempTrialBalance PRIMARY KEY (TempId)
);
GO

-- Receipt and payment statement lines (IsReceivableAccount 1 receipts, 0 payments).
CREATE TABLE TempReceivePayment
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FullName] nvarchar(255) NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateFromBS] nvarchar(10) NULL,
    [DateToBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [ReceiveAmount] float NULL,
    [PaymentAmount] float NULL,
    [IsReceivableAccount] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempReceivePayment PRIMARY KEY (TempId)
);
GO

-- Income statement of a year beside the year before: one row per head and day and year.
CREATE TABLE TempJointIncomeStatement
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ValueDateAD] datetime NULL,
    [ValueDateBS] nvarchar(10) NULL,
    [CurrentFiscalYearId] int NULL,
    [CurrentFiscalYearName] nvarchar(255) NULL,
    [PreviousFiscalYearId] int NULL,
    [PreviousFiscalYearName] nvarchar(255) NULL,
    [MasterAccountHeadId] int NULL,
    [MasterAccountName] nvarchar(255) NULL,
    [ParentAccountHeadId] int NULL,
    [ParentAccountName] nvarchar(255) NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [CurrentDebitAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CurrentCreditAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CurrentTotalAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CurrentNetAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [PreviousDebitAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [PreviousCreditAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [PreviousTotalAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [PreviousNetAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [ReportSN] int NULL,
    [ParentHeadReportSN] int NULL,
    CONSTRAINT PK_TempJointIncomeStatement PRIMARY KEY (TempId)
);
GO

-- Balance sheet rows. The pages number TempId themselves (2 is the surplus/deficit row, which
-- GetSurplusDeficitAmount reads; the fiscal closing repeats ids), so it is no identity and no key.
-- ValueDateAD holds a BS date.
CREATE TABLE TempBalanceSheet
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ValueDateAD] nvarchar(50) NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [AccountHeadId] int NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [DrCrId] int NULL,
    [DebitAmount] float NOT NULL DEFAULT (0),
    [CreditAmount] float NOT NULL DEFAULT (0),
    [TotalAmount] float NOT NULL DEFAULT (0),
    [NetAmount] float NOT NULL DEFAULT (0),
    [MasterAccountHeadId] int NULL,
    [MasterAccountName] nvarchar(255) NULL,
    [ParentAccountHeadId] int NULL,
    [ParentAccountName] nvarchar(255) NULL,
    [ReportSN] int NULL,
    [ParentHeadReportSN] int NULL
);
GO

-- Balance sheet of a year beside the year before (TempId numbered by the page as above).
CREATE TABLE TempJointBalanceSheet
(
    [TempId] int NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ValueDateAD] nvarchar(50) NULL,
    [CurrentFiscalYearId] int NULL,
    [CurrentFiscalYearName] nvarchar(255) NULL,
    [PreviousFiscalYearId] int NULL,
    [PreviousFiscalYearName] nvarchar(255) NULL,
    [MasterAccountHeadId] int NULL,
    [MasterAccountName] nvarchar(255) NULL,
    [ParentAccountHeadId] int NULL,
    [ParentAccountName] nvarchar(255) NULL,
    [AccountHeadId] int NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [DrCrId] int NULL,
    [CurrentDebitAmount] float NOT NULL DEFAULT (0),
    [CurrentCreditAmount] float NOT NULL DEFAULT (0),
    [CurrentTotalAmount] float NOT NULL DEFAULT (0),
    [CurrentNetAmount] float NOT NULL DEFAULT (0),
    [PreviousDebitAmount] float NOT NULL DEFAULT (0),
    [PreviousCreditAmount] float NOT NULL DEFAULT (0),
    [PreviousTotalAmount] float NOT NULL DEFAULT (0),
    [PreviousNetAmount] float NOT NULL DEFAULT (0),
    [ReportSN] int NULL,
    [ParentHeadReportSN] int NULL
);
GO

-- Schedule of one parent head: its child heads with their amounts.
CREATE TABLE TempAppendixReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [ParentAccountHeadName] nvarchar(255) NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [Amount] float NULL,
    [ReportSN] int NULL,
    [ValueDate] nvarchar(50) NULL,
    CONSTRAINT PK_TempAppendixReport PRIMARY KEY (TempId)
);
GO

-- Uncleared cheques per bank head, shown under a bank schedule.
CREATE TABLE TempUnclearedCheques
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [Particulars] nvarchar(max) NULL,
    [Amount] float NULL,
    CONSTRAINT PK_TempUnclearedCheques PRIMARY KEY (TempId)
);
GO
