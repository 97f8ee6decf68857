-- SMS: the gateway settings, the messages sent and the customer list of a bulk SMS.

-- One row, which the settings page updates (the token is stored encrypted).
CREATE TABLE SMSSettings
(
    [SMSSettingId] int IDENTITY(1,1) NOT NULL,
    [SenderId] nvarchar(50) NOT NULL DEFAULT (N''),
    [Token] nvarchar(500) NOT NULL DEFAULT (N''),
    [ApiUrl] nvarchar(255) NOT NULL DEFAULT (N''),
    [BalanceAvailable] decimal(18,2) NOT NULL DEFAULT (0),
    CONSTRAINT PK_SMSSettings PRIMARY KEY (SMSSettingId)
);
GO

-- Every message the gateway took.
CREATE TABLE SMSHistory
(
    [SMSHistoryId] int IDENTITY(1,1) NOT NULL,
    [SendByUserId] int NULL,
    [PhoneNumber] nvarchar(50) NOT NULL,
    [Message] nvarchar(max) NOT NULL DEFAULT (N''),
    [SendDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_SMSHistory PRIMARY KEY (SMSHistoryId)
);
GO

-- The customers a bulk SMS goes to (filled by the list of BulkSMSCustomer).
CREATE TABLE TempSMSCustomersList
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [CustomerId] int NOT NULL,
    [ContactNumber] nvarchar(50) NULL,
    CONSTRAINT PK_TempSMSCustomersList PRIMARY KEY (TempId)
);
GO

-- The customers' mobile numbers by ward, as BulkSMSCustomer reads them (IXVOTIA.DBO.CustomerInfo).
CREATE VIEW CustomerInfo
AS
SELECT CustomerId, MobileNumber AS ContactNumber, WardNumber
FROM CustomersInfo;
GO

INSERT INTO SMSSettings (SenderId, Token, ApiUrl) VALUES (N'', N'', N'');
GO
