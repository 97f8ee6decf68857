-- Office administration: the incoming (darta) and outgoing (chalani) letter registers, pumping
-- stations and their pump log book.

-- A letter received; RecordNumber is unique within a fiscal year. Its scan is a file IL-<RecordId>.jpg.
CREATE TABLE IncomingLetterRecords
(
    [RecordId] int IDENTITY(1,1) NOT NULL,
    [RecordNumber] int NOT NULL,
    [FiscalYearId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [NumberOfLetters] int NOT NULL DEFAULT (1),
    [LetterDateBS] nvarchar(10) NULL,
    [SenderName] nvarchar(255) NOT NULL,
    [SenderAddress] nvarchar(max) NULL,
    [Particulars] nvarchar(max) NULL,
    [ReceivedByStaffId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_IncomingLetterRecords PRIMARY KEY (RecordId),
    CONSTRAINT FK_IncomingLetterRecords_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX IncomingLetterRecords_FYID_RecordNumber_ui ON IncomingLetterRecords(FiscalYearId, RecordNumber);
GO

-- Incoming letters with their year and the staff member who received them.
CREATE VIEW IncomingLettersRecordsView
AS
SELECT l.RecordId, l.RecordNumber, l.FiscalYearId, f.FiscalYearName, l.DateAD, l.DateBS, l.NumberOfLetters, l.LetterDateBS,
    l.SenderName, l.SenderAddress, l.Particulars, l.ReceivedByStaffId, s.StaffName AS ReceivedByStaffName, l.Remarks,
    l.EntryByUserId, l.EntryDate
FROM IncomingLetterRecords l
    INNER JOIN FiscalYears f ON f.FiscalYearId = l.FiscalYearId
    LEFT JOIN StaffsInfo s ON s.StaffId = l.ReceivedByStaffId;
GO

-- A letter sent; RecordNumber (chalani number) is unique within a fiscal year. Its scan is OL-<RecordId>.jpg.
CREATE TABLE OutgoingLetterRecords
(
    [RecordId] int IDENTITY(1,1) NOT NULL,
    [RecordNumber] int NOT NULL,
    [FiscalYearId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [NumberOfLetters] int NOT NULL DEFAULT (1),
    [ReceiverName] nvarchar(255) NOT NULL,
    [ReceiverAddress] nvarchar(max) NULL,
    [Particulars] nvarchar(max) NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_OutgoingLetterRecords PRIMARY KEY (RecordId),
    CONSTRAINT FK_OutgoingLetterRecords_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX OutgoingLetterRecords_FYID_RecordNumber_ui ON OutgoingLetterRecords(FiscalYearId, RecordNumber);
GO

CREATE VIEW OutgoingLetterRecordsView
AS
SELECT l.RecordId, l.RecordNumber, l.FiscalYearId, f.FiscalYearName, l.DateAD, l.DateBS, l.NumberOfLetters,
    l.ReceiverName, l.ReceiverAddress, l.Particulars, l.Remarks, l.EntryByUserId, l.EntryDate
FROM OutgoingLetterRecords l
    INNER JOIN FiscalYears f ON f.FiscalYearId = l.FiscalYearId;
GO

-- A pumping station (also the source of the lab's own-production samples).
CREATE TABLE PumpingStations
(
    [PumpingStationId] int IDENTITY(1,1) NOT NULL,
    [StationName] nvarchar(255) NOT NULL,
    [StationAddress] nvarchar(max) NULL,
    [MachineType] nvarchar(255) NULL,
    [StarterType] nvarchar(255) NULL,
    [GeneratorType] nvarchar(255) NULL,
    [ElectricityMeterType] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_PumpingStations PRIMARY KEY (PumpingStationId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX PumpingStations_StationName_ui ON PumpingStations(StationName);
GO

-- One run of a station's pump: PowerSource 1 electricity, 2 generator (fuel in litres).
-- The production meter readings are whole units (the page compares them as integers).
CREATE TABLE PumpLogs
(
    [PumpLogId] int IDENTITY(1,1) NOT NULL,
    [PumpingStationId] int NOT NULL,
    [FiscalYearId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [PowerSource] nvarchar(50) NOT NULL,
    [StartFrom] time NULL,
    [EndTo] time NULL,
    [ProductionPreviousUnit] int NOT NULL DEFAULT (0),
    [ProductionCurrentUnit] int NOT NULL DEFAULT (0),
    [PumpOperatorId] int NULL,
    [FuelConsumption] float NOT NULL DEFAULT (0), -- '' (electricity) is 0
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PumpLogs PRIMARY KEY (PumpLogId),
    CONSTRAINT FK_PumpLogs_PumpingStations FOREIGN KEY (PumpingStationId) REFERENCES PumpingStations(PumpingStationId),
    CONSTRAINT FK_PumpLogs_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

-- Pump logs with station, power source and operator names, running minutes (a run past midnight
-- counts to the next day) and the units produced.
CREATE VIEW PumpLogsView
AS
SELECT p.PumpLogId, p.PumpingStationId, s.StationName, s.StationAddress, p.FiscalYearId, f.FiscalYearName, p.DateAD, p.DateBS,
    p.PowerSource,
    CASE p.PowerSource WHEN N'1' THEN N'बिजुली' WHEN N'2' THEN N'जेनेरेटर' ELSE p.PowerSource END AS PowerSourceName,
    p.StartFrom, p.EndTo, CONVERT(varchar(5), p.StartFrom, 108) AS StartTime, CONVERT(varchar(5), p.EndTo, 108) AS EndTime,
    CASE WHEN p.EndTo >= p.StartFrom THEN DATEDIFF(minute, p.StartFrom, p.EndTo)
        ELSE DATEDIFF(minute, p.StartFrom, p.EndTo) + 1440 END AS RunningMinutes,
    p.ProductionPreviousUnit, p.ProductionCurrentUnit, p.ProductionCurrentUnit - p.ProductionPreviousUnit AS ProductionUnit,
    p.FuelConsumption, p.PumpOperatorId, o.StaffName AS PumpOperatorName, p.Remarks, p.EntryByUserId, p.EntryDate
FROM PumpLogs p
    INNER JOIN PumpingStations s ON s.PumpingStationId = p.PumpingStationId
    INNER JOIN FiscalYears f ON f.FiscalYearId = p.FiscalYearId
    LEFT JOIN StaffsInfo o ON o.StaffId = p.PumpOperatorId;
GO
