-- Payroll: pay items and their rates, per-staff item values, monthly and additional (festival) pay slips.

-- Pay items. The pay-slip pages read them in this order (slot N = ParticularsId N) and the payroll
-- vouchers find their account heads by ParticularsId (AccountHeads.PayrollParticularsId).
-- IsManualAmount 1: a value per staff (TempPayrollParticularsValue); 0: one rate or amount for all.
CREATE TABLE PayrollSettings
(
    [ParticularsId] int NOT NULL,
    [ParticularsName] nvarchar(255) NOT NULL,
    [ParticularsNameEnglish] nvarchar(255) NOT NULL DEFAULT (N''),
    [AmountPercentage] float NOT NULL DEFAULT (0),
    [IsManualAmount] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_PayrollSettings PRIMARY KEY (ParticularsId)
);
GO

-- One pay item's value for each staff (working days, allowances, deductions); kept until deleted.
CREATE TABLE TempPayrollParticularsValue
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [ParticularsId] int NOT NULL,
    [StaffId] int NOT NULL,
    [RoleName] nvarchar(255) NULL,
    [StaffName] nvarchar(255) NULL,
    [Value] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempPayrollParticularsValue PRIMARY KEY (TempId)
);
GO

-- Monthly pay slips, one per active staff and month, computed and stored whole by PaySlipForm.
CREATE TABLE PaySlips
(
    [PaySlipId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [MonthId] int NOT NULL,
    [StaffId] int NOT NULL,
    [RankOrder] int NOT NULL DEFAULT (0),
    [RoleName] nvarchar(255) NULL,
    [RoleEnglishName] nvarchar(255) NULL,
    [StaffName] nvarchar(255) NULL,
    [StaffEnglishName] nvarchar(255) NULL,
    [BaseSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [Grade] int NOT NULL DEFAULT (0),
    [GradeRate] decimal(18,2) NOT NULL DEFAULT (0),
    [GradeAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [ProvidentFundAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [InsuranceAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [NetSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [MiscAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [SpecialAllowanceAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [FestivalAllowanceAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalSalaryAllowance] decimal(18,2) NOT NULL DEFAULT (0),
    [ProvidentFundDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [InsuranceDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [WellfareFundDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [MiscDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [TaxDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [AbsentDays] int NOT NULL DEFAULT (0),
    [AbsentDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalDeductAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [GrandTotalSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [BankName] nvarchar(255) NULL,
    [AccountNumber] nvarchar(50) NULL,
    [ProvidentFundNumber] nvarchar(50) NULL,
    [NagarikLaganiDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [NagarikLaganiFundNumber] nvarchar(50) NULL,
    [BankName2] nvarchar(255) NULL,
    [AccountNumber2] nvarchar(50) NULL,
    [IncomeTaxDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [PANNumber] nvarchar(50) NULL,
    [AdvanceDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [LoanDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [InterestDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalWorkingDays] int NOT NULL DEFAULT (0),
    [SaSuKoshAdd] decimal(18,2) NOT NULL DEFAULT (0),
    [SaSuKoshDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_PaySlips PRIMARY KEY (PaySlipId),
    CONSTRAINT FK_PaySlips_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_PaySlips_StaffsInfo FOREIGN KEY (StaffId) REFERENCES StaffsInfo(StaffId)
);
GO

-- Pay slips with the names of their fiscal year and month and the staff's type (reports, payroll vouchers).
CREATE VIEW PaySlipView
AS
SELECT p.*, f.FiscalYearName, m.MonthName, m.MonthNameEnglish, s.StaffTypeId, s.ContactNumber
FROM PaySlips p
    INNER JOIN FiscalYears f ON f.FiscalYearId = p.FiscalYearId
    INNER JOIN NepaliMonths m ON m.MonthId = p.MonthId
    LEFT JOIN StaffsInfo s ON s.StaffId = p.StaffId;
GO

-- Additional (festival) pay slips, one set per fiscal year.
CREATE TABLE AdditionalPaySlips
(
    [AdditionalPaySlipId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [StaffId] int NOT NULL,
    [RankOrder] int NOT NULL DEFAULT (0),
    [RoleName] nvarchar(255) NULL,
    [RoleEnglishName] nvarchar(255) NULL,
    [StaffName] nvarchar(255) NULL,
    [StaffEnglishName] nvarchar(255) NULL,
    [BaseSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [Grade] int NOT NULL DEFAULT (0),
    [GradeRate] decimal(18,2) NOT NULL DEFAULT (0),
    [GradeAmount] decimal(18,2) NOT NULL DEFAULT (0),
    [TotalSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [MedicalAllowance] decimal(18,2) NOT NULL DEFAULT (0),
    [MaintenanceAllowance] decimal(18,2) NOT NULL DEFAULT (0),
    [AdditionalAllownaceofMonth] float NOT NULL DEFAULT (0),
    [AdditionalAllowance] decimal(18,2) NOT NULL DEFAULT (0),
    [UniformAllowance] decimal(18,2) NOT NULL DEFAULT (0),
    [NetSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [TaxDeduct] decimal(18,2) NOT NULL DEFAULT (0),
    [GrandTotalSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [BankName] nvarchar(255) NULL,
    [AccountNumber] nvarchar(50) NULL,
    [ProvidentFundNumber] nvarchar(50) NULL,
    CONSTRAINT PK_AdditionalPaySlips PRIMARY KEY (AdditionalPaySlipId),
    CONSTRAINT FK_AdditionalPaySlips_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_AdditionalPaySlips_StaffsInfo FOREIGN KEY (StaffId) REFERENCES StaffsInfo(StaffId)
);
GO

CREATE VIEW AdditionalPaySlipView
AS
SELECT a.*, f.FiscalYearName
FROM AdditionalPaySlips a
    INNER JOIN FiscalYears f ON f.FiscalYearId = a.FiscalYearId;
GO

-- Seed: the pay items in the order the pay-slip code reads them.
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (1, N'कर्मचारी सञ्चय कोष थप (%)', N'Provident fund addition (%)', 10, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (2, N'बीमा थप (रकम)', N'Insurance addition (amount)', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (3, N'विशेष भत्ता', N'Special allowance', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (4, N'चाडपर्व भत्ता', N'Festival allowance', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (5, N'कर्मचारी सञ्चय कोष कट्टी (थपको गुणा)', N'Provident fund deduction (times the addition)', 2, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (6, N'बीमा कट्टी (रकम)', N'Insurance deduction (amount)', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (7, N'कल्याणकारी कोष कट्टी (%)', N'Welfare fund deduction (%)', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (8, N'विविध कट्टी', N'Other deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (9, N'सामाजिक सुरक्षा कर (%)', N'Social security tax (%)', 1, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (10, N'विविध थप', N'Other addition', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (11, N'गयल दिन', N'Absent days', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (12, N'औषधि उपचार भत्ता', N'Medical allowance', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (13, N'मर्मत भत्ता', N'Maintenance allowance', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (14, N'अन्य', N'Other', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (15, N'पोशाक भत्ता', N'Uniform allowance', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (16, N'अतिरिक्त भत्ता दर (तलबको गुणा)', N'Additional allowance rate (times the salary)', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (17, N'तलब', N'Salary', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (18, N'गयल कट्टी', N'Absence deduction', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (19, N'नागरिक लगानी कोष कट्टी', N'Citizen investment fund deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (20, N'आयकर कट्टी', N'Income tax deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (21, N'पेश्की कट्टी', N'Advance deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (22, N'ऋण कट्टी', N'Loan deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (23, N'ब्याज कट्टी', N'Interest deduction', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (24, N'काम गरेको दिन', N'Working days', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (25, N'थप ग्रेड रकम', N'Additional grade amount', 0, 1);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (26, N'सामाजिक सुरक्षा कोष थप (%)', N'Social security fund addition (%)', 0, 0);
INSERT INTO PayrollSettings (ParticularsId, ParticularsName, ParticularsNameEnglish, AmountPercentage, IsManualAmount) VALUES (27, N'सामाजिक सुरक्षा कोष कट्टी (%)', N'Social security fund deduction (%)', 0, 0);
GO
