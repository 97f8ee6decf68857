-- Attendance: devices, shifts and their assignment, punches read from the devices and their daily
-- analysis, leave types and leave records, the report's scratch rows and the AD/BS day list.

-- Attendance terminals; the rows are kept in the settings grid (edited in place). DeviceModel A/B/C
-- picks the device library; DeviceId is the terminal's machine number.
CREATE TABLE DeviceSettings
(
    [DeviceId] int NOT NULL,
    [LicenseNumber] int NOT NULL DEFAULT (0),
    [IPAddress] nvarchar(50) NOT NULL DEFAULT (N''),
    [PortNumber] int NOT NULL DEFAULT (0),
    [DevicePassword] int NOT NULL DEFAULT (0),
    [TimeOut] int NOT NULL DEFAULT (0),
    [DeviceModel] nvarchar(10) NOT NULL DEFAULT (N'A'),
    [Status] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_DeviceSettings PRIMARY KEY (DeviceId)
);
GO

-- Shifts; times are stored as typed (h:mm).
CREATE TABLE AttendanceShifts
(
    [AttendanceShiftId] int IDENTITY(1,1) NOT NULL,
    [ShiftName] nvarchar(255) NOT NULL,
    [EarliestIn] time NOT NULL,
    [CheckIn] time NOT NULL,
    [CheckOut] time NOT NULL,
    [LatestOut] time NOT NULL,
    [NeedCheckOut] bit NOT NULL DEFAULT (0),
    [Status] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_AttendanceShifts PRIMARY KEY (AttendanceShiftId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX AttendanceShifts_ShiftName_ui ON AttendanceShifts(ShiftName);
GO

-- A staff's shift for the days DateFrom..DateTo (day of the BS month); IsLastRecord marks the
-- staff's newest range.
CREATE TABLE ShiftsManagement
(
    [ShiftManagementId] int IDENTITY(1,1) NOT NULL,
    [StaffId] int NOT NULL,
    [ShiftId] int NOT NULL,
    [DateFrom] int NOT NULL,
    [DateTo] int NOT NULL,
    [IsLastRecord] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_ShiftsManagement PRIMARY KEY (ShiftManagementId),
    CONSTRAINT FK_ShiftsManagement_StaffsInfo FOREIGN KEY (StaffId) REFERENCES StaffsInfo(StaffId),
    CONSTRAINT FK_ShiftsManagement_AttendanceShifts FOREIGN KEY (ShiftId) REFERENCES AttendanceShifts(AttendanceShiftId)
);
GO

CREATE VIEW ShiftsManagementView
AS
SELECT m.ShiftManagementId, m.StaffId, s.StaffName, s.StaffNameEnglish, m.ShiftId, a.ShiftName, a.EarliestIn,
    a.CheckIn, a.CheckOut, a.LatestOut, a.NeedCheckOut, m.DateFrom, m.DateTo, m.IsLastRecord
FROM ShiftsManagement m
    INNER JOIN AttendanceShifts a ON a.AttendanceShiftId = m.ShiftId
    INNER JOIN StaffsInfo s ON s.StaffId = m.StaffId;
GO

-- Punches read from a device (StaffId = the enroll number on the device).
CREATE TABLE AttendanceLogRecords
(
    [AttendanceLogRecordId] int IDENTITY(1,1) NOT NULL,
    [StaffId] bigint NOT NULL,
    [VerifyMode] bigint NOT NULL DEFAULT (0),
    [InOutMode] bigint NOT NULL DEFAULT (0),
    [LogDateAD] datetime NOT NULL,
    [LogDateBS] nvarchar(10) NOT NULL,
    [LogTime] time NOT NULL,
    [IsAnalyzed] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_AttendanceLogRecords PRIMARY KEY (AttendanceLogRecordId)
);
GO

-- A staff's day: first and last punch against the shift. Remarks 0 none, 1 late in, 2 early out, 3 both.
CREATE TABLE AttendanceReports
(
    [AttendanceReportId] int IDENTITY(1,1) NOT NULL,
    [StaffId] int NOT NULL,
    [LogDateAD] datetime NOT NULL,
    [LogDateBS] nvarchar(10) NOT NULL,
    [ShiftName] nvarchar(255) NULL,
    [ShiftEarliestIn] time NULL,
    [ShiftCheckIn] time NULL,
    [ShiftCheckOut] time NULL,
    [ShiftLatestOut] time NULL,
    [ShiftNeedCheckOut] bit NOT NULL DEFAULT (0),
    [CheckIn] time NULL,
    [CheckOut] time NULL,
    [Remarks] nvarchar(max) NULL,
    CONSTRAINT PK_AttendanceReports PRIMARY KEY (AttendanceReportId)
);
GO

CREATE VIEW AttendanceReportsView
AS
SELECT r.AttendanceReportId, r.StaffId, s.StaffName, s.StaffNameEnglish, r.LogDateAD, r.LogDateBS, r.ShiftName,
    r.ShiftCheckIn, r.ShiftCheckOut, r.CheckIn, r.CheckOut, r.Remarks
FROM AttendanceReports r
    INNER JOIN StaffsInfo s ON s.StaffId = r.StaffId;
GO

-- Leave types (menu Admin).
CREATE TABLE LeaveHeadings
(
    [LeaveHeadingId] int IDENTITY(1,1) NOT NULL,
    [LeaveHeadingName] nvarchar(255) NOT NULL,
    [TotalLeaves] int NOT NULL DEFAULT (0),
    [IsCummulative] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LeaveHeadings PRIMARY KEY (LeaveHeadingId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX LeaveHeadings_LeaveHeadingName_ui ON LeaveHeadings(LeaveHeadingName);
GO

-- A staff's day of leave.
CREATE TABLE AttendanceLeaveRecords
(
    [AttendanceLeaveRecordId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [StaffId] int NOT NULL,
    [DateAD] datetime NOT NULL,
    [DateBS] nvarchar(10) NOT NULL,
    [LeaveName] nvarchar(255) NOT NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AttendanceLeaveRecords PRIMARY KEY (AttendanceLeaveRecordId),
    CONSTRAINT FK_AttendanceLeaveRecords_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_AttendanceLeaveRecords_StaffsInfo FOREIGN KEY (StaffId) REFERENCES StaffsInfo(StaffId)
);
GO

-- Scratch rows of the attendance report (staff days, holidays, leave, every day of the range).
CREATE TABLE TempAttendanceReports
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [StaffId] int NOT NULL DEFAULT (0),
    [StaffName] nvarchar(255) NULL,
    [StaffNameNepali] nvarchar(255) NULL,
    [LogDateAD] datetime NULL,
    [LogDateBS] nvarchar(10) NULL,
    [CheckIn] time NULL,
    [CheckOut] time NULL,
    [Remarks] nvarchar(max) NULL,
    [IsHoliday] bit NOT NULL DEFAULT (0),
    [DayName] nvarchar(255) NULL,
    [LeaveName] nvarchar(255) NULL,
    CONSTRAINT PK_TempAttendanceReports PRIMARY KEY (TempId)
);
GO

-- Staff staged for upload to a device (UploadData ticked in the grid).
CREATE TABLE TempAttendanceStaffsRecords
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NULL,
    [StaffId] int NOT NULL,
    [StaffName] nvarchar(255) NULL,
    [StaffNameNepali] nvarchar(255) NULL,
    [UploadData] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempAttendanceStaffsRecords PRIMARY KEY (TempId)
);
GO

-- Month lengths of each BS year (Baisakh..Chaitra); 2000/01/01 BS = 1943-04-14 AD.
CREATE TABLE BSCalendar
(
    [BSYear] int NOT NULL,
    [M01] int NOT NULL, [M02] int NOT NULL, [M03] int NOT NULL, [M04] int NOT NULL,
    [M05] int NOT NULL, [M06] int NOT NULL, [M07] int NOT NULL, [M08] int NOT NULL,
    [M09] int NOT NULL, [M10] int NOT NULL, [M11] int NOT NULL, [M12] int NOT NULL,
    CONSTRAINT PK_BSCalendar PRIMARY KEY (BSYear)
);
GO

-- Every day of the calendar: English (AD) and NepaliDate (BS 'yyyy/mm/dd').
CREATE VIEW DateConversionView
AS
WITH Months AS
(
    SELECT BSYear, 1 AS BSMonth, M01 AS Days FROM BSCalendar
    UNION ALL SELECT BSYear, 2, M02 FROM BSCalendar
    UNION ALL SELECT BSYear, 3, M03 FROM BSCalendar
    UNION ALL SELECT BSYear, 4, M04 FROM BSCalendar
    UNION ALL SELECT BSYear, 5, M05 FROM BSCalendar
    UNION ALL SELECT BSYear, 6, M06 FROM BSCalendar
    UNION ALL SELECT BSYear, 7, M07 FROM BSCalendar
    UNION ALL SELECT BSYear, 8, M08 FROM BSCalendar
    UNION ALL SELECT BSYear, 9, M09 FROM BSCalendar
    UNION ALL SELECT BSYear, 10, M10 FROM BSCalendar
    UNION ALL SELECT BSYear, 11, M11 FROM BSCalendar
    UNION ALL SELECT BSYear, 12, M12 FROM BSCalendar
),
MonthStarts AS
(
    SELECT BSYear, BSMonth, Days,
        SUM(Days) OVER (ORDER BY BSYear, BSMonth ROWS UNBOUNDED PRECEDING) - Days AS DayOffset
    FROM Months
),
DayNumbers AS
(
    SELECT TOP 32 ROW_NUMBER() OVER (ORDER BY BSYear) AS DayNumber FROM BSCalendar
)
SELECT DATEADD(day, ms.DayOffset + d.DayNumber - 1, CONVERT(datetime, '1943-04-14')) AS English,
    CAST(ms.BSYear AS nvarchar(4)) + N'/' + RIGHT(N'0' + CAST(ms.BSMonth AS nvarchar(2)), 2) + N'/'
        + RIGHT(N'0' + CAST(d.DayNumber AS nvarchar(2)), 2) AS NepaliDate
FROM MonthStarts ms
    INNER JOIN DayNumbers d ON d.DayNumber <= ms.Days;
GO

-- Seed ------------------------------------------------------------------------------------------

-- Three terminals, off until their address is filled in and they are ticked active.
INSERT INTO DeviceSettings (DeviceId, LicenseNumber, IPAddress, PortNumber, DevicePassword, TimeOut, DeviceModel, Status) VALUES (1, 0, N'', 5005, 0, 5000, N'A', 0);
INSERT INTO DeviceSettings (DeviceId, LicenseNumber, IPAddress, PortNumber, DevicePassword, TimeOut, DeviceModel, Status) VALUES (2, 0, N'', 5005, 0, 5000, N'A', 0);
INSERT INTO DeviceSettings (DeviceId, LicenseNumber, IPAddress, PortNumber, DevicePassword, TimeOut, DeviceModel, Status) VALUES (3, 0, N'', 5005, 0, 5000, N'A', 0);
GO

INSERT INTO BSCalendar VALUES (2000,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2001,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2002,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2003,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2004,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2005,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2006,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2007,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2008,31,31,31,32,31,31,29,30,30,29,29,31);
INSERT INTO BSCalendar VALUES (2009,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2010,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2011,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2012,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2013,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2014,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2015,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2016,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2017,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2018,31,32,31,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2019,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2020,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2021,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2022,31,32,31,32,31,30,30,30,29,29,30,30);
INSERT INTO BSCalendar VALUES (2023,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2024,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2025,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2026,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2027,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2028,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2029,31,31,32,31,32,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2030,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2031,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2032,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2033,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2034,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2035,30,32,31,32,31,31,29,30,30,29,29,31);
INSERT INTO BSCalendar VALUES (2036,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2037,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2038,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2039,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2040,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2041,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2042,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2043,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2044,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2045,31,32,31,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2046,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2047,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2048,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2049,31,32,31,32,31,30,30,30,29,29,30,30);
INSERT INTO BSCalendar VALUES (2050,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2051,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2052,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2053,31,32,31,32,31,30,30,30,29,29,30,30);
INSERT INTO BSCalendar VALUES (2054,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2055,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2056,31,31,32,31,32,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2057,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2058,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2059,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2060,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2061,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2062,30,32,31,32,31,31,29,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2063,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2064,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2065,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2066,31,31,31,32,31,31,29,30,30,29,29,31);
INSERT INTO BSCalendar VALUES (2067,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2068,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2069,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2070,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2071,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2072,31,32,31,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2073,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2074,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2075,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2076,31,32,31,32,31,30,30,30,29,29,30,30);
INSERT INTO BSCalendar VALUES (2077,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2078,31,31,31,32,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2079,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2080,31,32,31,32,31,30,30,30,29,29,30,30);
INSERT INTO BSCalendar VALUES (2081,31,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2082,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2083,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2084,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2085,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2086,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2087,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2088,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2089,30,32,31,32,31,30,30,30,29,30,29,31);
INSERT INTO BSCalendar VALUES (2090,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2091,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2092,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2093,31,31,31,32,31,31,29,30,30,29,29,31);
INSERT INTO BSCalendar VALUES (2094,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2095,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2096,31,32,31,32,31,30,30,30,29,29,30,31);
INSERT INTO BSCalendar VALUES (2097,31,31,31,32,31,31,29,30,30,29,30,30);
INSERT INTO BSCalendar VALUES (2098,31,31,32,31,31,31,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2099,31,31,32,32,31,30,30,29,30,29,30,30);
INSERT INTO BSCalendar VALUES (2100,31,32,31,32,30,31,30,29,30,29,30,30);
GO
