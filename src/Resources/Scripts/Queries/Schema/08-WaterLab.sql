-- Water lab: units, parameter categories and monitoring frequencies, test parameters, analysis
-- methods, sample sources and types, samples, test reports and the scratch table of a report's
-- results. Own-production samples come from PumpingStations (07-OfficeAdministration.sql).

CREATE TABLE LabUnits
(
    [UnitId] int IDENTITY(1,1) NOT NULL,
    [UnitName] nvarchar(255) NOT NULL,
    [UnitNameNepali] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [IsSystem] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabUnits PRIMARY KEY (UnitId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX LabUnits_UnitName_ui ON LabUnits(UnitName);
GO

CREATE UNIQUE NONCLUSTERED INDEX LabUnits_UnitNameNepali_ui ON LabUnits(UnitNameNepali);
GO

CREATE TABLE LabParameterCategories
(
    [CategoryId] int NOT NULL,
    [CategoryName] nvarchar(255) NOT NULL,
    CONSTRAINT PK_LabParameterCategories PRIMARY KEY (CategoryId)
);
GO

CREATE TABLE LabMonitoringFrequencies
(
    [MonitoringFrequencyId] int NOT NULL,
    [MonitoringFrequencyName] nvarchar(255) NOT NULL,
    CONSTRAINT PK_LabMonitoringFrequencies PRIMARY KEY (MonitoringFrequencyId)
);
GO

-- A tested quantity with the WHO guideline and the national (NG) standard as written (e.g. '6.5-8.5').
CREATE TABLE LabParameters
(
    [ParameterId] int IDENTITY(1,1) NOT NULL,
    [CategoryId] int NOT NULL,
    [ParameterName] nvarchar(255) NOT NULL,
    [ParameterNameNepali] nvarchar(255) NOT NULL,
    [LabUnitId] int NULL,
    [WHOValue] nvarchar(50) NULL,
    [NGValue] nvarchar(50) NULL,
    [MinValue] float NOT NULL DEFAULT (0), -- '' is 0
    [MaxValue] float NOT NULL DEFAULT (0),
    [MonitoringFrequencyId] int NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [IsSystem] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabParameters PRIMARY KEY (ParameterId),
    CONSTRAINT FK_LabParameters_LabParameterCategories FOREIGN KEY (CategoryId) REFERENCES LabParameterCategories(CategoryId),
    CONSTRAINT FK_LabParameters_LabUnits FOREIGN KEY (LabUnitId) REFERENCES LabUnits(UnitId)
);
GO

CREATE UNIQUE NONCLUSTERED INDEX LabParameters_ParameterName_ui ON LabParameters(ParameterName);
GO

CREATE UNIQUE NONCLUSTERED INDEX LabParameters_ParameterNameNepali_ui ON LabParameters(ParameterNameNepali);
GO

-- Parameters with their category, unit and monitoring frequency names (the parameters list).
CREATE VIEW LabParametersView
AS
SELECT p.ParameterId, p.CategoryId, c.CategoryName, p.ParameterName, p.ParameterNameNepali, p.LabUnitId, u.UnitName, u.UnitNameNepali,
    p.WHOValue, p.NGValue, p.MinValue, p.MaxValue, p.MonitoringFrequencyId, m.MonitoringFrequencyName, p.IsActive, p.IsSystem
FROM LabParameters p
    INNER JOIN LabParameterCategories c ON c.CategoryId = p.CategoryId
    LEFT JOIN LabUnits u ON u.UnitId = p.LabUnitId
    LEFT JOIN LabMonitoringFrequencies m ON m.MonitoringFrequencyId = p.MonitoringFrequencyId;
GO

CREATE TABLE LabAnalyzeMethods
(
    [MethodId] int IDENTITY(1,1) NOT NULL,
    [MethodName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabAnalyzeMethods PRIMARY KEY (MethodId)
);
GO

-- LabSampleSourceType 1: a sample source (well, tap, reservoir...), 2: a sample type (raw, treated...).
CREATE TABLE LabSampleSourcesTypes
(
    [LabSampleSourceTypeId] int IDENTITY(1,1) NOT NULL,
    [LabSampleSourceType] int NOT NULL,
    [LabSampleSourceTypeName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabSampleSourcesTypes PRIMARY KEY (LabSampleSourceTypeId)
);
GO

-- A water sample: from a pumping station (IsOwnProductionSample) or brought by a customer.
-- SampleCodeNumber runs 1, 2, ... within a fiscal year.
CREATE TABLE LabTestSamples
(
    [LabTestSampleId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [SampleCollectionDateAD] datetime NOT NULL,
    [SampleCollectionDateBS] nvarchar(10) NOT NULL,
    [SampleCodeNumber] int NOT NULL,
    [IsOwnProductionSample] bit NOT NULL DEFAULT (0),
    [PumpingStationId] int NULL,
    [CustomerCode] nvarchar(50) NULL,
    [CustomerName] nvarchar(255) NULL,
    [CustomerAddress] nvarchar(max) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [SampleProvidedBy] nvarchar(255) NULL,
    [SampleSourceId] int NOT NULL,
    [SampleTypeId] int NOT NULL,
    [Remarks] nvarchar(max) NULL,
    [IsTestDone] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabTestSamples PRIMARY KEY (LabTestSampleId),
    CONSTRAINT FK_LabTestSamples_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId),
    CONSTRAINT FK_LabTestSamples_PumpingStations FOREIGN KEY (PumpingStationId) REFERENCES PumpingStations(PumpingStationId),
    CONSTRAINT FK_LabTestSamples_SampleSource FOREIGN KEY (SampleSourceId) REFERENCES LabSampleSourcesTypes(LabSampleSourceTypeId),
    CONSTRAINT FK_LabTestSamples_SampleType FOREIGN KEY (SampleTypeId) REFERENCES LabSampleSourcesTypes(LabSampleSourceTypeId)
);
GO

-- The test report of a sample; ReportCodeNumber runs 1, 2, ... within a fiscal year.
CREATE TABLE LabTestReports
(
    [LabTestReportId] int IDENTITY(1,1) NOT NULL,
    [LabTestSampleId] int NOT NULL,
    [FiscalYearId] int NOT NULL,
    [ReportCodeNumber] int NOT NULL,
    [ReportDateAD] datetime NOT NULL,
    [ReportDateBS] nvarchar(10) NOT NULL,
    [AnalysisDateAD] datetime NULL,
    [AnalysisDateBS] nvarchar(10) NULL,
    [CompletionDateAD] datetime NULL,
    [CompletionDateBS] nvarchar(10) NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_LabTestReports PRIMARY KEY (LabTestReportId),
    CONSTRAINT FK_LabTestReports_LabTestSamples FOREIGN KEY (LabTestSampleId) REFERENCES LabTestSamples(LabTestSampleId)
);
GO

-- One result of a report: the parameter, the method it was analysed by and the reading as written.
CREATE TABLE LabTestReportDetails
(
    [LabTestReportDetailId] int IDENTITY(1,1) NOT NULL,
    [LabTestReportId] int NOT NULL,
    [ParameterId] int NOT NULL,
    [MethodId] int NOT NULL,
    [Result] nvarchar(255) NOT NULL,
    CONSTRAINT PK_LabTestReportDetails PRIMARY KEY (LabTestReportDetailId),
    CONSTRAINT FK_LabTestReportDetails_LabTestReports FOREIGN KEY (LabTestReportId) REFERENCES LabTestReports(LabTestReportId),
    CONSTRAINT FK_LabTestReportDetails_LabParameters FOREIGN KEY (ParameterId) REFERENCES LabParameters(ParameterId),
    CONSTRAINT FK_LabTestReportDetails_LabAnalyzeMethods FOREIGN KEY (MethodId) REFERENCES LabAnalyzeMethods(MethodId)
);
GO

-- Results being entered for a report, per user.
CREATE TABLE TempLabTestReportDetails
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ParameterId] int NOT NULL,
    [ParameterName] nvarchar(255) NULL,
    [LabAnalyzeMethodId] int NOT NULL,
    [LabAnalyzeMethodName] nvarchar(255) NULL,
    [Result] nvarchar(255) NULL,
    CONSTRAINT PK_TempLabTestReportDetails PRIMARY KEY (TempId)
);
GO

-- Samples with their year, source and type names and where they came from (the samples list).
CREATE VIEW LabTestSampleView
AS
SELECT s.LabTestSampleId, s.FiscalYearId, f.FiscalYearName, s.SampleCodeNumber, s.SampleCollectionDateAD, s.SampleCollectionDateBS,
    s.IsOwnProductionSample, s.PumpingStationId, p.StationName, p.StationAddress, s.CustomerCode, s.CustomerName, s.CustomerAddress,
    s.ContactNumber, CASE WHEN s.IsOwnProductionSample = 1 THEN p.StationName ELSE s.CustomerName END AS CollectedFrom,
    s.SampleProvidedBy, s.SampleSourceId, src.LabSampleSourceTypeName AS LabSampleSourceName, s.SampleTypeId,
    typ.LabSampleSourceTypeName AS LabSampleTypeName, s.Remarks, s.IsTestDone, s.EntryByUserId, s.EntryDate
FROM LabTestSamples s
    INNER JOIN FiscalYears f ON f.FiscalYearId = s.FiscalYearId
    LEFT JOIN PumpingStations p ON p.PumpingStationId = s.PumpingStationId
    LEFT JOIN LabSampleSourcesTypes src ON src.LabSampleSourceTypeId = s.SampleSourceId
    LEFT JOIN LabSampleSourcesTypes typ ON typ.LabSampleSourceTypeId = s.SampleTypeId;
GO

-- A sample with its report and one row per result (parameter, unit, limits, method, reading);
-- a sample not yet tested gives one row with empty report columns. Read by the test entry page
-- (first row) and by the lab test report print-out.
CREATE VIEW LabTestSampleWithReportView
AS
SELECT s.LabTestSampleId, s.FiscalYearId, s.FiscalYearName, s.SampleCodeNumber, s.SampleCollectionDateBS, s.IsOwnProductionSample,
    s.StationName, s.StationAddress, s.CustomerCode, s.CustomerName, s.CustomerAddress, s.ContactNumber, s.SampleProvidedBy,
    s.LabSampleSourceName, s.LabSampleTypeName, s.Remarks AS SampleRemarks, s.IsTestDone,
    r.LabTestReportId, r.ReportCodeNumber, r.ReportDateBS, r.AnalysisDateBS, r.CompletionDateBS, r.Remarks AS LabTestReportRemarks,
    d.LabTestReportDetailId, d.ParameterId, p.ParameterName, p.ParameterNameNepali, c.CategoryName, u.UnitName, p.WHOValue, p.NGValue,
    d.MethodId, m.MethodName, d.Result
FROM LabTestSampleView s
    LEFT JOIN LabTestReports r ON r.LabTestSampleId = s.LabTestSampleId
    LEFT JOIN LabTestReportDetails d ON d.LabTestReportId = r.LabTestReportId
    LEFT JOIN LabParameters p ON p.ParameterId = d.ParameterId
    LEFT JOIN LabParameterCategories c ON c.CategoryId = p.CategoryId
    LEFT JOIN LabUnits u ON u.UnitId = p.LabUnitId
    LEFT JOIN LabAnalyzeMethods m ON m.MethodId = d.MethodId;
GO

INSERT INTO LabParameterCategories (CategoryId, CategoryName)
VALUES (1, N'भौतिक'), (2, N'रासायनिक'), (3, N'सूक्ष्म जैविक');
GO

INSERT INTO LabMonitoringFrequencies (MonitoringFrequencyId, MonitoringFrequencyName)
VALUES (1, N'दैनिक'), (2, N'साप्ताहिक'), (3, N'मासिक'), (4, N'त्रैमासिक'), (5, N'अर्धवार्षिक'), (6, N'वार्षिक');
GO
