-- Vouchers: the lines a voucher page stages per user before saving (UserSessionId = UserId), the
-- cheque print-out and cheque clearing scratch rows, the banks' cheque layouts, and the heads a
-- voucher line may name.

-- Lines of the voucher being entered or modified. The amounts are float: the code inserts and
-- updates them as text. Modify copies saved lines (JournalVoucherDetailId <> 0) and flags removed
-- ones; a new line has JournalVoucherDetailId 0. SupplierId 0 (or '') means none; the receipt
-- voucher's lines leave it to this default.
CREATE TABLE TempJournalVoucherDetails
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [JournalVoucherId] int NULL,
    [JournalVoucherDetailId] int NOT NULL DEFAULT (0),
    [AccountHeadId] int NULL,
    [AccountHeadName] nvarchar(255) NULL,
    [DrCrId] int NULL,
    [DebitAmount] float NOT NULL DEFAULT (0),
    [CreditAmount] float NOT NULL DEFAULT (0),
    [StatementReference] nvarchar(255) NULL,
    [SupplierId] int NULL DEFAULT (0),
    [SupplierName] nvarchar(255) NULL,
    [IsTDSCalculated] bit NOT NULL DEFAULT (0),
    [IsRecordRemoved] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempJournalVoucherDetails PRIMARY KEY (Id)
);
GO

-- The cheque of the last saved payment voucher (or the one chosen for reprint).
CREATE TABLE TempChequePrint
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ReceivedBy] nvarchar(255) NULL,
    [ValueDateBS] nvarchar(10) NULL,
    [ChequeAmount] float NULL,
    [AmountInWords] nvarchar(max) NULL,
    [IsAcPayee] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempChequePrint PRIMARY KEY (TempId)
);
GO

-- Cheques issued from one bank head in a fiscal year; the grid ticks IsCleared.
CREATE TABLE TempChequeTransactions
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [JournalVoucherId] int NOT NULL,
    [ValueDateBS] nvarchar(10) NULL,
    [VoucherNumber] int NULL,
    [BankName] nvarchar(255) NULL,
    [ChequeNumber] nvarchar(50) NULL,
    [ChequeAmount] float NULL,
    [PaymentReceivedBy] nvarchar(255) NULL,
    [IsAcPayee] bit NOT NULL DEFAULT (0),
    [IsCleared] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempChequeTransactions PRIMARY KEY (TempId)
);
GO

-- A bank's cheque layout (report path) for printing cheques.
CREATE TABLE Cheques
(
    [ChequeId] int IDENTITY(1,1) NOT NULL,
    [BankName] nvarchar(255) NOT NULL,
    [ChequePath] nvarchar(255) NOT NULL,
    CONSTRAINT PK_Cheques PRIMARY KEY (ChequeId)
);
GO

-- The active heads of a master head that have no child heads: the ones a voucher line may name.
CREATE PROCEDURE LowerLevelChildAccountHeadsAsPerMasterAccountHead
    @MasterAccountHeadId int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT a.AccountHeadId, a.AccountHeadName, a.AccountHeadNameEnglish, a.ParentAccountHeadId, a.AccountType
    FROM AccountHeads a
    WHERE a.MasterAccountHeadId = @MasterAccountHeadId AND a.IsActive = 1
        AND NOT EXISTS (SELECT 1 FROM AccountHeads c WHERE c.ParentAccountHeadId = a.AccountHeadId)
    ORDER BY a.AccountHeadName;
END
GO

-- Seed ------------------------------------------------------------------------------------------

-- The voucher list reprints cheques with layout 1.
INSERT INTO Cheques (BankName, ChequePath) VALUES (N'सामान्य चेक', N'Sites/Reports/Accounts/Cheque.rdlc');
GO
