-- Customer reports and election lists: their scratch tables (the views they read are in 13-Customers.sql).

-- Customers on an election list; filled without a UserSessionId (the list is cleared whole each time).
CREATE TABLE TempCustomerICard
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [CustomerId] int NOT NULL,
    [CustomerCode] nvarchar(50) NULL,
    [WardNumber] int NULL,
    [AreaNumber] int NULL,
    [TapUsageId] int NULL,
    CONSTRAINT PK_TempCustomerICard PRIMARY KEY (TempId)
);
GO

-- Customers sharing a citizenship number, issuing district and issue date.
CREATE TABLE TempMultipleTapRegistered
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [CustomerId] int NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [Address] nvarchar(max) NULL,
    [CitizenshipNumber] nvarchar(50) NULL,
    [CitizenshipIssueDistrictId] int NULL,
    [CitizenshipIssueDistrictName] nvarchar(255) NULL,
    [CitizenshipIssueDate] nvarchar(10) NULL,
    CONSTRAINT PK_TempMultipleTapRegistered PRIMARY KEY (TempId)
);
GO
