-- Users: roles, users and their menu rights, job roles, staff records and their lookups; the admin seed.

-- Roles (posts). IsSystem marks rows RolesList will not let anyone edit.
CREATE TABLE Roles
(
    [RoleId] int IDENTITY(1,1) NOT NULL,
    [RoleName] nvarchar(255) NOT NULL,
    [RoleNameEnglish] nvarchar(255) NULL,
    [Status] bit NOT NULL DEFAULT (1),
    [IsSystem] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_Roles PRIMARY KEY (RoleId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX Roles_RoleName_ui ON Roles(RoleName);
GO

-- Password: upper-case hex MD5 of the UTF-16LE password (SecurityClass.GetMd5Sum).
CREATE TABLE Users
(
    [UserId] int IDENTITY(1,1) NOT NULL,
    [RoleId] int NOT NULL,
    [UserName] nvarchar(100) NOT NULL,
    [Password] nvarchar(100) NOT NULL,
    [FullName] nvarchar(255) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [EmailAddress] nvarchar(255) NULL,
    [PhotoStorageId] int NULL,
    [SignatureImage] varbinary(max) NULL,
    [Status] bit NOT NULL DEFAULT (1),
    [IsOnline] bit NOT NULL DEFAULT (0),
    [LastActivity] datetime NULL,
    [ShowNews] bit NOT NULL DEFAULT (0),
    [ShowWhatsNew] bit NOT NULL DEFAULT (0),
    [ShowHeaderInReport] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_Users PRIMARY KEY (UserId),
    CONSTRAINT FK_Users_Roles FOREIGN KEY (RoleId) REFERENCES Roles(RoleId)
);
GO

CREATE VIEW UsersView
AS
SELECT u.UserId, u.UserName, u.FullName, u.ContactNumber, u.EmailAddress, u.PhotoStorageId, u.Status,
    u.IsOnline, u.LastActivity, u.RoleId, r.RoleName, r.RoleNameEnglish
FROM Users u
    INNER JOIN Roles r ON r.RoleId = u.RoleId;
GO

-- One row per side-menu grant read by Explorer.ascx (MenuId 0 = administration and all panels of the
-- edition, 1 = settings, 2 accounts, 3 SMS, 4 store, 5 customers, 6 billing, 7 cash collection,
-- 8 meter reading, 9 payroll, 10 mobile apps, 11 attendance, 12 office, 14 election, 15 water lab).
CREATE TABLE MenuAccessPermissions
(
    [MenuAccessPermissionId] int IDENTITY(1,1) NOT NULL,
    [UserId] int NOT NULL,
    [MenuId] int NOT NULL,
    CONSTRAINT PK_MenuAccessPermissions PRIMARY KEY (MenuAccessPermissionId),
    CONSTRAINT FK_MenuAccessPermissions_Users FOREIGN KEY (UserId) REFERENCES Users(UserId)
);
GO

-- Job roles (ranks) with the pay they carry.
CREATE TABLE JobRoles
(
    [JobRoleId] int IDENTITY(1,1) NOT NULL,
    [JobRoleName] nvarchar(255) NOT NULL,
    [BaseSalary] decimal(18,2) NOT NULL DEFAULT (0),
    [GradeRate] decimal(18,2) NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_JobRoles PRIMARY KEY (JobRoleId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX JobRoles_JobRoleName_ui ON JobRoles(JobRoleName);
GO

-- Staff type (payroll treats 1 and 4 as fund members) and staff status (1 = working).
CREATE TABLE StaffTypes
(
    [StaffTypeId] int NOT NULL,
    [StaffTypeName] nvarchar(100) NOT NULL,
    [StaffTypeNameEnglish] nvarchar(100) NOT NULL,
    CONSTRAINT PK_StaffTypes PRIMARY KEY (StaffTypeId)
);
GO

CREATE TABLE StaffStatus
(
    [StatusId] int NOT NULL,
    [StatusName] nvarchar(100) NOT NULL,
    [StatusNameEnglish] nvarchar(100) NOT NULL,
    CONSTRAINT PK_StaffStatus PRIMARY KEY (StatusId)
);
GO

-- BS dates (DateOfBirth, DateOfJoin, ...) are text 'yyyy/mm/dd'. The photo is a file (ImagePath).
CREATE TABLE StaffsInfo
(
    [StaffId] int IDENTITY(1,1) NOT NULL,
    [JobRoleId] int NULL,
    [RoleId] int NULL,
    [RankOrder] int NOT NULL DEFAULT (0),
    [StaffName] nvarchar(255) NOT NULL,
    [StaffNameEnglish] nvarchar(255) NULL,
    [Address] nvarchar(max) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [GenderId] int NULL,
    [DateOfBirth] nvarchar(10) NULL,
    [FatherName] nvarchar(255) NULL,
    [NomineeName] nvarchar(255) NULL,
    [RelationId] int NULL,
    [DateOfJoin] nvarchar(10) NULL,
    [DateOfRetire] nvarchar(10) NULL,
    [DateOfResign] nvarchar(10) NULL,
    [CitizenshipNumber] nvarchar(50) NULL,
    [CitizenshipIssueDistrictId] int NULL,
    [CitizenshipIssueDate] nvarchar(10) NULL,
    [BankName] nvarchar(255) NULL,
    [AccountNumber] nvarchar(50) NULL,
    [BankName2] nvarchar(255) NULL,
    [AccountNumber2] nvarchar(50) NULL,
    [Grade] int NOT NULL DEFAULT (0),
    [StaffTypeId] int NULL,
    [StatusId] int NOT NULL DEFAULT (1),
    [ProvidentFundNumber] nvarchar(50) NULL,
    [NagarikLaganiFundNumber] nvarchar(50) NULL,
    [PANNumber] nvarchar(50) NULL,
    [Remarks] nvarchar(max) NULL,
    [ImagePath] nvarchar(255) NOT NULL DEFAULT (N''),
    [AllowKarmachariSanchyeKosh] bit NOT NULL DEFAULT (0),
    [AllowSaSuKosh] bit NOT NULL DEFAULT (0),
    [AllowBima] bit NOT NULL DEFAULT (0),
    [AllowNagarikLaganiKosh] bit NOT NULL DEFAULT (0),
    [AllowKalyanKosh] bit NOT NULL DEFAULT (0),
    [AllowSasuKar] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_StaffsInfo PRIMARY KEY (StaffId),
    CONSTRAINT FK_StaffsInfo_JobRoles FOREIGN KEY (JobRoleId) REFERENCES JobRoles(JobRoleId),
    CONSTRAINT FK_StaffsInfo_Roles FOREIGN KEY (RoleId) REFERENCES Roles(RoleId)
);
GO

CREATE VIEW StaffsInfoView
AS
SELECT s.StaffId, s.JobRoleId, j.JobRoleName, ISNULL(j.BaseSalary, 0) AS BaseSalary, ISNULL(j.GradeRate, 0) AS GradeRate,
    s.RoleId, r.RoleName, r.RoleNameEnglish, s.RankOrder, s.StaffName, s.StaffNameEnglish, s.Address, s.ContactNumber,
    s.GenderId, g.GenderName, s.DateOfBirth, s.FatherName, s.NomineeName, s.RelationId, s.DateOfJoin, s.DateOfRetire,
    s.DateOfResign, s.CitizenshipNumber, s.CitizenshipIssueDistrictId, d.DistrictName AS CitizenshipIssueDistrictName,
    s.CitizenshipIssueDate, s.BankName, s.AccountNumber, s.BankName2, s.AccountNumber2, s.Grade, s.StaffTypeId,
    t.StaffTypeName, s.StatusId, st.StatusName, s.ProvidentFundNumber, s.NagarikLaganiFundNumber, s.PANNumber,
    s.Remarks, s.ImagePath, s.AllowKarmachariSanchyeKosh, s.AllowSaSuKosh, s.AllowBima, s.AllowNagarikLaganiKosh,
    s.AllowKalyanKosh, s.AllowSasuKar
FROM StaffsInfo s
    LEFT JOIN JobRoles j ON j.JobRoleId = s.JobRoleId
    LEFT JOIN Roles r ON r.RoleId = s.RoleId
    LEFT JOIN Genders g ON g.GenderId = s.GenderId
    LEFT JOIN Districts d ON d.DistrictId = s.CitizenshipIssueDistrictId
    LEFT JOIN StaffTypes t ON t.StaffTypeId = s.StaffTypeId
    LEFT JOIN StaffStatus st ON st.StatusId = s.StatusId;
GO

-- Seed ------------------------------------------------------------------------------------------

SET IDENTITY_INSERT Roles ON;
INSERT INTO Roles (RoleId, RoleName, RoleNameEnglish, Status, IsSystem) VALUES (1, N'प्रशासक', N'Administrator', 1, 1);
SET IDENTITY_INSERT Roles OFF;
GO

-- admin / admin
SET IDENTITY_INSERT Users ON;
INSERT INTO Users (UserId, RoleId, UserName, Password, FullName, ContactNumber, EmailAddress, PhotoStorageId,
    Status, IsOnline, LastActivity, ShowNews, ShowWhatsNew, ShowHeaderInReport)
VALUES (1, 1, N'admin', N'19A2854144B63A8F7617A6F225019B12', N'Administrator', N'', N'', NULL, 1, 0, NULL, 0, 0, 1);
SET IDENTITY_INSERT Users OFF;
GO

-- 0 shows every panel of the edition except cash collection (7) and meter reading (8).
INSERT INTO MenuAccessPermissions (UserId, MenuId) VALUES (1, 0);
INSERT INTO MenuAccessPermissions (UserId, MenuId) VALUES (1, 7);
INSERT INTO MenuAccessPermissions (UserId, MenuId) VALUES (1, 8);
GO

INSERT INTO StaffTypes (StaffTypeId, StaffTypeName, StaffTypeNameEnglish) VALUES (1, N'स्थायी', N'Permanent');
INSERT INTO StaffTypes (StaffTypeId, StaffTypeName, StaffTypeNameEnglish) VALUES (2, N'अस्थायी', N'Temporary');
INSERT INTO StaffTypes (StaffTypeId, StaffTypeName, StaffTypeNameEnglish) VALUES (3, N'ज्यालादारी', N'Daily Wage');
INSERT INTO StaffTypes (StaffTypeId, StaffTypeName, StaffTypeNameEnglish) VALUES (4, N'करार', N'Contract');
GO

INSERT INTO StaffStatus (StatusId, StatusName, StatusNameEnglish) VALUES (1, N'कार्यरत', N'Working');
INSERT INTO StaffStatus (StatusId, StatusName, StatusNameEnglish) VALUES (2, N'राजीनामा', N'Resigned');
INSERT INTO StaffStatus (StatusId, StatusName, StatusNameEnglish) VALUES (3, N'अवकाश', N'Retired');
GO
