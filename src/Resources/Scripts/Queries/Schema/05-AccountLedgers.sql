-- Accounts ledgers and small reports: the scratch rows that the ledger, supplier ledger, loan,
-- individual fund, depreciation and Char Khata pages stage per user (UserSessionId = UserId) and
-- their report viewers read back.

-- Lines of one head's ledger with the running balance; the first row may be the opening balance
-- (VoucherNumber 0). ValueDate is the BS date.
CREATE TABLE TempAccountLedgers
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [AccountHeadId] int NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [Address] nvarchar(max) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [Remarks] nvarchar(max) NULL,
    [ValueDate] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [VoucherNumber] int NULL,
    [VoucherType] nvarchar(50) NULL,
    [DrCrId] int NULL,
    [DebitAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CreditAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [CumulativeBalanceAmount] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempAccountLedgers PRIMARY KEY (TempId)
);
GO

-- Voucher lines naming a supplier, with bill, VAT, deposited VAT, net and TDS amounts.
CREATE TABLE TempSuppliersReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [SupplierName] nvarchar(255) NULL,
    [SupplierAddress] nvarchar(max) NULL,
    [PanVATNumber] nvarchar(50) NULL,
    [VoucherDateAD] datetime NULL,
    [VoucherDateBS] nvarchar(10) NULL,
    [VoucherNumber] int NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [Particulars] nvarchar(max) NULL,
    [BillAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [VatAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [DepositedVatAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [NetAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [TDSAmount] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempSuppliersReport PRIMARY KEY (TempId)
);
GO

-- One summary row of the loan head (AccountType 5) and the interest head (AccountType 6).
CREATE TABLE TempLoanAccounts
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [OpeningPrincipal] decimal(18,2) NOT NULL DEFAULT (0),
    [CurrentYearInterest] decimal(18,2) NOT NULL DEFAULT (0),
    [AdditionalLoanAdded] decimal(18,2) NOT NULL DEFAULT (0),
    [PrincipalAmountPaid] decimal(18,2) NOT NULL DEFAULT (0),
    [InterestAmountPaid] decimal(18,2) NOT NULL DEFAULT (0),
    [PrincipalAmountDue] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempLoanAccounts PRIMARY KEY (TempId)
);
GO

-- Each child head of a fund with its opening and added balance and its share of the interest.
CREATE TABLE TempIndividualFundStatements
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [Particulars] nvarchar(max) NULL,
    [OpeningBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [AddedBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [NetBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [AddedInterest] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempIndividualFundStatements PRIMARY KEY (TempId)
);
GO

-- Each depreciable head with its opening, added and total balance and its rate.
CREATE TABLE TempDepreciationReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [Particulars] nvarchar(max) NULL,
    [OpeningBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [AddedBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalBalance] decimal(18,2) NOT NULL DEFAULT (0),
    [DepreciationRate] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempDepreciationReport PRIMARY KEY (TempId)
);
GO

-- Voucher lines of one master head with a signed amount.
CREATE TABLE TempCharKhata
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(50) NULL,
    [MasterAccountHeadName] nvarchar(255) NULL,
    [VoucherNumber] int NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [Amount] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempCharKhata PRIMARY KEY (TempId)
);
GO
