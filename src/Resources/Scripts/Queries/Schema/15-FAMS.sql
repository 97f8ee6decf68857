-- FAMS: store and fixed assets. Units, locations, usages, stock and asset items with their yearly
-- openings, demand/estimate/purchase-order forms, purchases, issues, maintenance, pujikaran and
-- apalekhan, the views the pages and print forms read, and the scratch tables of the store reports.
-- Quantities and amounts are float: the pages pass typed text ('' for none).

-- Units of measure (Kg, Pcs, ...).
CREATE TABLE Units
(
    [UnitId] int IDENTITY(1,1) NOT NULL,
    [UnitShortName] nvarchar(255) NOT NULL,
    [UnitFullName] nvarchar(255) NULL,
    CONSTRAINT PK_Units PRIMARY KEY (UnitId)
);
GO

-- A conversion: Value compare units make one base unit.
CREATE TABLE UnitSettings
(
    [UnitSettingId] int IDENTITY(1,1) NOT NULL,
    [UnitSettingName] nvarchar(255) NOT NULL,
    [BaseUnitId] int NOT NULL,
    [CompareUnitId] int NOT NULL,
    [Value] float NOT NULL DEFAULT (1),
    CONSTRAINT PK_UnitSettings PRIMARY KEY (UnitSettingId),
    CONSTRAINT FK_UnitSettings_BaseUnit FOREIGN KEY (BaseUnitId) REFERENCES Units(UnitId),
    CONSTRAINT FK_UnitSettings_CompareUnit FOREIGN KEY (CompareUnitId) REFERENCES Units(UnitId)
);
GO

-- Asset locations, a tree through ParentLocationId.
CREATE TABLE Locations
(
    [LocationId] int IDENTITY(1,1) NOT NULL,
    [LocationName] nvarchar(255) NOT NULL,
    [ParentLocationId] int NULL,
    [Status] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_Locations PRIMARY KEY (LocationId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX Locations_LocationName_ui ON Locations(LocationName);
GO

-- Supplier names and codes are unique (02-Accounts.sql keeps the table; the supplier pages read these names).
CREATE UNIQUE NONCLUSTERED INDEX SuppliersInfo_SupplierCode_ui ON SuppliersInfo(SupplierCode) WHERE SupplierCode IS NOT NULL;
GO
CREATE UNIQUE NONCLUSTERED INDEX SuppliersInfo_SupplierName_ui ON SuppliersInfo(SupplierName);
GO

-- Purposes a demand form issues stock for. 2 = kept by the staff member (StockOfStaff),
-- 3 = for purchase (takes no stock, not an expense; purchase orders are raised from it).
CREATE TABLE ItemUsages
(
    [ItemUsageId] int IDENTITY(1,1) NOT NULL,
    [UsageName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_ItemUsages PRIMARY KEY (ItemUsageId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX ItemUsages_UsageName_ui ON ItemUsages(UsageName);
GO

-- Three yearly depreciation slabs (percent of the year's rate) by purchase month: Shrawan-Poush,
-- Magh-Chaitra, Baisakh-Asar; or daily calculation when IsDailyCalculationMethod = 1.
CREATE TABLE DepreciationMethodSlabs
(
    [SlabId] int IDENTITY(1,1) NOT NULL,
    [SlabName] nvarchar(255) NOT NULL,
    [Rate] float NOT NULL DEFAULT (0),
    [IsDailyCalculationMethod] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDateTime] datetime NULL,
    CONSTRAINT PK_DepreciationMethodSlabs PRIMARY KEY (SlabId)
);
GO

-- Stock items (ItemType 1) and assets (ItemType 2) in one tree; rows 1 and 2 are the two roots.
-- UnitId names a Units row. An asset not treated as an item is one row per piece (CodeNumber).
CREATE TABLE StockItems
(
    [StockItemId] int IDENTITY(1,1) NOT NULL,
    [StockItemName] nvarchar(255) NOT NULL,
    [ParentStockItemId] int NULL,
    [ItemType] int NOT NULL,
    [IsParentItem] bit NOT NULL DEFAULT (0),
    [TariffSettingsId] int NULL,
    [IncludeInEstimateForm] bit NOT NULL DEFAULT (0),
    [EstimateQuantity] float NOT NULL DEFAULT (0),
    [CodeNumber] int NOT NULL DEFAULT (0),
    [DepreciationRate] float NOT NULL DEFAULT (0),
    [LocationId] int NULL,
    [CompanyName] nvarchar(255) NULL,
    [Model] nvarchar(255) NULL,
    [SerialNumber] nvarchar(50) NULL,
    [AssetTreastAsItem] bit NOT NULL DEFAULT (0),
    [IsAssetsForPurchase] bit NOT NULL DEFAULT (0),
    [Status] bit NOT NULL DEFAULT (1),
    [UnitId] int NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_StockItems PRIMARY KEY (StockItemId),
    CONSTRAINT FK_StockItems_Parent FOREIGN KEY (ParentStockItemId) REFERENCES StockItems(StockItemId),
    CONSTRAINT FK_StockItems_Units FOREIGN KEY (UnitId) REFERENCES Units(UnitId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX StockItems_TSID_ui ON StockItems(TariffSettingsId) WHERE TariffSettingsId IS NOT NULL;
GO

-- An item's opening and current stock in a fiscal year. EntryDate holds the BS date text.
CREATE TABLE StockItemsOB
(
    [StockItemsOBId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [OpeningQuantity] float NOT NULL DEFAULT (0),
    [TotalAmount] float NOT NULL DEFAULT (0),
    [StockQuantity] float NOT NULL DEFAULT (0),
    [DepreciatedAmount] float NOT NULL DEFAULT (0),
    [IsNewAssets] bit NOT NULL DEFAULT (0),
    [EntryDate] nvarchar(30) NULL,
    [EntryDateAD] datetime NOT NULL DEFAULT (GETDATE()),
    [EntryByUserId] int NULL,
    CONSTRAINT PK_StockItemsOB PRIMARY KEY (StockItemsOBId),
    CONSTRAINT FK_StockItemsOB_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId),
    CONSTRAINT FK_StockItemsOB_FiscalYears FOREIGN KEY (FiscalYearId) REFERENCES FiscalYears(FiscalYearId)
);
GO

-- Stock lots by rate (FIFO issue): the opening lot and one lot per purchase.
CREATE TABLE StockItemsOBRateWise
(
    [StockItemsOBRateWiseId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [Rate] float NOT NULL DEFAULT (0),
    [StockQuantity] float NOT NULL DEFAULT (0),
    [DecimalAdjustmentRate] float NOT NULL DEFAULT (0),
    [IsManualOpening] bit NOT NULL DEFAULT (0),
    [IsFromAutoOpening] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_StockItemsOBRateWise PRIMARY KEY (StockItemsOBRateWiseId),
    CONSTRAINT FK_StockItemsOBRateWise_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Stock handed to a user at a location.
CREATE TABLE StockItemsIssue
(
    [StockItemsIssueId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [LocationId] int NULL,
    [IssueDateAD] datetime NULL,
    [IssueDateBS] nvarchar(10) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [IssuedToUserId] int NULL,
    [IssuedByUserId] int NULL,
    CONSTRAINT PK_StockItemsIssue PRIMARY KEY (StockItemsIssueId),
    CONSTRAINT FK_StockItemsIssue_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Quantities of an asset treated as an item kept at a location.
CREATE TABLE AssetsAsItemLocations
(
    [AssetsAsItemLocationId] int IDENTITY(1,1) NOT NULL,
    [StockItemId] int NOT NULL,
    [LocationId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AssetsAsItemLocations PRIMARY KEY (AssetsAsItemLocationId),
    CONSTRAINT FK_AssetsAsItemLocations_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId),
    CONSTRAINT FK_AssetsAsItemLocations_Locations FOREIGN KEY (LocationId) REFERENCES Locations(LocationId)
);
GO

-- Staff demand forms (indents) and their items.
CREATE TABLE DemandForms
(
    [DemandFormId] int IDENTITY(1,1) NOT NULL,
    [FormNumber] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [FiscalYearId] int NOT NULL,
    [StaffId] int NULL,
    [ItemUsageId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [DeletedByUserId] int NULL,
    [DeletedDate] datetime NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_DemandForms PRIMARY KEY (DemandFormId)
);
GO

CREATE TABLE DemandFormDetails
(
    [DemandFormDetailId] int IDENTITY(1,1) NOT NULL,
    [DemandFormId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [Amount] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [LocationId] int NULL,
    [StockOfStaff] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_DemandFormDetails PRIMARY KEY (DemandFormDetailId),
    CONSTRAINT FK_DemandFormDetails_DemandForms FOREIGN KEY (DemandFormId) REFERENCES DemandForms(DemandFormId),
    CONSTRAINT FK_DemandFormDetails_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Materials estimates for a customer.
CREATE TABLE EstimateForms
(
    [EstimateFormId] int IDENTITY(1,1) NOT NULL,
    [FormNumber] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [FiscalYearId] int NOT NULL,
    [CustomerId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_EstimateForms PRIMARY KEY (EstimateFormId)
);
GO

CREATE TABLE EstimateFormDetails
(
    [EstimateFormDetailId] int IDENTITY(1,1) NOT NULL,
    [EstimateFormId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [Amount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_EstimateFormDetails PRIMARY KEY (EstimateFormDetailId),
    CONSTRAINT FK_EstimateFormDetails_EstimateForms FOREIGN KEY (EstimateFormId) REFERENCES EstimateForms(EstimateFormId),
    CONSTRAINT FK_EstimateFormDetails_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Purchase orders, one per demand form number in a year.
CREATE TABLE PurchaseOrders
(
    [PurchaseOrderId] int IDENTITY(1,1) NOT NULL,
    [OrderNumber] int NOT NULL,
    [DemandFormNumber] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [FiscalYearId] int NOT NULL,
    [SupplierId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PurchaseOrders PRIMARY KEY (PurchaseOrderId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX PurchaseOrders_FY_DFN_ui ON PurchaseOrders(FiscalYearId, DemandFormNumber) WHERE IsDeleted = 0;
GO

CREATE TABLE PurchaseOrderDetails
(
    [PurchaseOrderDetailId] int IDENTITY(1,1) NOT NULL,
    [PurchaseOrderId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [PurchasedQuantity] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_PurchaseOrderDetails PRIMARY KEY (PurchaseOrderDetailId),
    CONSTRAINT FK_PurchaseOrderDetails_PurchaseOrders FOREIGN KEY (PurchaseOrderId) REFERENCES PurchaseOrders(PurchaseOrderId),
    CONSTRAINT FK_PurchaseOrderDetails_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Goods received. PurchaseType 1 by purchase order, 2 direct, 3 staff stock, 4/5 grants and others.
CREATE TABLE PurchaseRecords
(
    [PurchaseRecordId] int IDENTITY(1,1) NOT NULL,
    [PurchaseRecordNumber] int NOT NULL DEFAULT (0),
    [FiscalYearId] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [PurchaseType] int NOT NULL,
    [PurchaseNumber] int NULL,
    [BillNumber] nvarchar(50) NULL,
    [SupplierId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PurchaseRecords PRIMARY KEY (PurchaseRecordId)
);
GO

CREATE TABLE PurchaseRecordDetails
(
    [PurchaseRecordDetailId] int IDENTITY(1,1) NOT NULL,
    [PurchaseRecordId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [Rate] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_PurchaseRecordDetails PRIMARY KEY (PurchaseRecordDetailId),
    CONSTRAINT FK_PurchaseRecordDetails_PurchaseRecords FOREIGN KEY (PurchaseRecordId) REFERENCES PurchaseRecords(PurchaseRecordId),
    CONSTRAINT FK_PurchaseRecordDetails_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Maintenance added to an asset's value.
CREATE TABLE PujikaranRecords
(
    [PujikaranRecordId] int IDENTITY(1,1) NOT NULL,
    [PujikaranNumber] int NOT NULL,
    [PujikaranType] nvarchar(255) NULL,
    [FiscalYearId] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [StockItemId] int NOT NULL,
    [PujikaranAmount] float NOT NULL DEFAULT (0),
    [BillNumber] nvarchar(50) NULL,
    [SupplierId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PujikaranRecords PRIMARY KEY (PujikaranRecordId),
    CONSTRAINT FK_PujikaranRecords_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

-- Assets written off, once each.
CREATE TABLE ApalekhanRecords
(
    [ApalekhanRecordId] int IDENTITY(1,1) NOT NULL,
    [FiscalYearId] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [StockItemId] int NOT NULL,
    [ApalekhanAmount] float NOT NULL DEFAULT (0),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_ApalekhanRecords PRIMARY KEY (ApalekhanRecordId),
    CONSTRAINT FK_ApalekhanRecords_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX ApalekhanRecords_StockItemId_ui ON ApalekhanRecords(StockItemId);
GO

-- Maintenance topics (symptoms), demand forms, their assets, and the maintenance costs.
CREATE TABLE MaintenanceTopics
(
    [MaintenanceTopicId] int IDENTITY(1,1) NOT NULL,
    [MaintenanceTopicName] nvarchar(255) NOT NULL,
    [IsActive] bit NOT NULL DEFAULT (1),
    CONSTRAINT PK_MaintenanceTopics PRIMARY KEY (MaintenanceTopicId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX MaintenanceTopics_MaintenanceTopicName_ui ON MaintenanceTopics(MaintenanceTopicName);
GO

CREATE TABLE MaintenanceDemandForms
(
    [MaintenanceDemandFormId] int IDENTITY(1,1) NOT NULL,
    [FormNumber] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [FiscalYearId] int NOT NULL,
    [StaffId] int NULL,
    [MaintenanceTopicId] int NULL,
    [Remarks] nvarchar(max) NULL,
    [BillNumber] nvarchar(50) NULL,
    [TotalBillAmount] float NOT NULL DEFAULT (0),
    [TotalBillVATAmount] float NOT NULL DEFAULT (0),
    [IsMaintenanceDone] bit NOT NULL DEFAULT (0),
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [DeletedByUserId] int NULL,
    [DeletedDate] datetime NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_MaintenanceDemandForms PRIMARY KEY (MaintenanceDemandFormId),
    CONSTRAINT FK_MaintenanceDemandForms_Topics FOREIGN KEY (MaintenanceTopicId) REFERENCES MaintenanceTopics(MaintenanceTopicId)
);
GO

CREATE TABLE MaintenanceDemandFormDetails
(
    [MaintenanceDemandFormDetailId] int IDENTITY(1,1) NOT NULL,
    [MaintenanceDemandFormId] int NOT NULL,
    [StockItemId] int NOT NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    CONSTRAINT PK_MaintenanceDemandFormDetails PRIMARY KEY (MaintenanceDemandFormDetailId),
    CONSTRAINT FK_MaintenanceDemandFormDetails_Forms FOREIGN KEY (MaintenanceDemandFormId) REFERENCES MaintenanceDemandForms(MaintenanceDemandFormId),
    CONSTRAINT FK_MaintenanceDemandFormDetails_StockItems FOREIGN KEY (StockItemId) REFERENCES StockItems(StockItemId)
);
GO

CREATE TABLE MaintenanceRecords
(
    [MaintenanceRecordId] int IDENTITY(1,1) NOT NULL,
    [MaintenanceDemandFormId] int NOT NULL,
    [DateBS] nvarchar(10) NULL,
    [DateAD] datetime NULL,
    [FiscalYearId] int NOT NULL,
    [Particulars] nvarchar(max) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [Amount] float NOT NULL DEFAULT (0),
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [DeletedByUserId] int NULL,
    [DeletedDate] datetime NULL,
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_MaintenanceRecords PRIMARY KEY (MaintenanceRecordId),
    CONSTRAINT FK_MaintenanceRecords_Forms FOREIGN KEY (MaintenanceDemandFormId) REFERENCES MaintenanceDemandForms(MaintenanceDemandFormId)
);
GO

-- Items with their unit and location.
CREATE VIEW StockItemsView
AS
SELECT s.*, u.UnitShortName, u.UnitFullName, l.LocationName,
    ISNULL(p.StockItemName, '-') AS ParentStockItemName
FROM StockItems s
    LEFT JOIN Units u ON u.UnitId = s.UnitId
    LEFT JOIN Locations l ON l.LocationId = s.LocationId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId;
GO

-- Items with their opening/stock row of each fiscal year (roots and groups without one have
-- FiscalYearId NULL). The unit is the item's unit; UnitSettingName/CompareUnitName name it too.
CREATE VIEW StockItemsOBView
AS
SELECT s.StockItemId, s.StockItemName, s.ParentStockItemId, ISNULL(p.StockItemName, '-') AS ParentStockItemName,
    s.ItemType, s.IsParentItem, s.TariffSettingsId, s.IncludeInEstimateForm, s.EstimateQuantity, s.CodeNumber,
    s.DepreciationRate, s.LocationId, l.LocationName, s.CompanyName, s.Model, s.SerialNumber, s.AssetTreastAsItem,
    s.IsAssetsForPurchase, s.Status, s.IsActive, s.UnitId, s.UnitId AS UnitSettingId, u.UnitShortName, u.UnitFullName,
    u.UnitFullName AS UnitSettingName, u.UnitShortName AS CompareUnitName,
    ob.FiscalYearId, f.FiscalYearName, ISNULL(ob.OpeningQuantity, 0) AS OpeningQuantity, ISNULL(ob.TotalAmount, 0) AS TotalAmount,
    ISNULL(ob.StockQuantity, 0) AS StockQuantity, ob.DepreciatedAmount, ob.IsNewAssets, ob.EntryDate,
    (SELECT TOP 1 r.DecimalAdjustmentRate FROM StockItemsOBRateWise r
        WHERE r.StockItemId = s.StockItemId AND r.FiscalYearId = ob.FiscalYearId AND r.IsManualOpening = 1) AS DecimalAdjustmentRate
FROM StockItems s
    LEFT JOIN StockItemsOB ob ON ob.StockItemId = s.StockItemId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = ob.FiscalYearId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Units u ON u.UnitId = s.UnitId
    LEFT JOIN Locations l ON l.LocationId = s.LocationId;
GO

-- One row per demand form item.
CREATE VIEW DemandFormView
AS
SELECT d.DemandFormId, d.FormNumber, d.DateBS, d.DateAD, d.FiscalYearId, f.FiscalYearName, d.StaffId, st.StaffName,
    d.ItemUsageId, iu.UsageName, d.Remarks, d.IsDeleted, d.EntryByUserId, d.EntryDate,
    dd.DemandFormDetailId, dd.StockItemId, s.StockItemName, ISNULL(p.StockItemName, '-') AS ParentStockItemName, s.ItemType,
    s.TariffSettingsId, s.StockItemName AS TariffName, dd.Quantity, dd.Amount,
    CASE WHEN dd.Quantity = 0 THEN 0 ELSE ROUND(dd.Amount / dd.Quantity, 2) END AS Rate,
    dd.UnitId, u.UnitShortName, u.UnitFullName, dd.LocationId, l.LocationName, dd.StockOfStaff
FROM DemandForms d
    INNER JOIN DemandFormDetails dd ON dd.DemandFormId = d.DemandFormId
    INNER JOIN StockItems s ON s.StockItemId = dd.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Units u ON u.UnitId = dd.UnitId
    LEFT JOIN ItemUsages iu ON iu.ItemUsageId = d.ItemUsageId
    LEFT JOIN StaffsInfo st ON st.StaffId = d.StaffId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = d.FiscalYearId
    LEFT JOIN Locations l ON l.LocationId = dd.LocationId;
GO

-- One row per estimate form item, with the customer's code and name.
CREATE VIEW EstimateFormView
AS
SELECT e.EstimateFormId, e.FormNumber, e.DateBS, e.DateAD, e.FiscalYearId, f.FiscalYearName, e.CustomerId,
    c.CustomerCode, c.CustomerName, e.Remarks,
    e.EntryByUserId, e.EntryDate, ed.EstimateFormDetailId, ed.StockItemId, s.StockItemName,
    ISNULL(p.StockItemName, '-') AS ParentStockItemName, ed.Quantity, ed.Amount, ed.UnitId, u.UnitShortName, u.UnitFullName
FROM EstimateForms e
    INNER JOIN EstimateFormDetails ed ON ed.EstimateFormId = e.EstimateFormId
    INNER JOIN StockItems s ON s.StockItemId = ed.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Units u ON u.UnitId = ed.UnitId
    LEFT JOIN CustomersInfo c ON c.CustomerId = e.CustomerId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = e.FiscalYearId;
GO

-- One row per purchase order item; PurchasedQuantity is what purchases have received of it.
CREATE VIEW PurchaseOrderView
AS
SELECT po.PurchaseOrderId, po.OrderNumber, po.DemandFormNumber, po.DateBS, po.DateAD, po.FiscalYearId, f.FiscalYearName,
    po.SupplierId, si.SupplierName, si.SupplierAddress1, si.PanVATNumber, po.Remarks, po.IsDeleted, po.EntryDate,
    pd.PurchaseOrderDetailId, pd.StockItemId, s.StockItemName, s.ParentStockItemId, s.ItemType, s.DepreciationRate,
    s.AssetTreastAsItem, pd.Quantity, pd.PurchasedQuantity, pd.UnitId, u.UnitShortName, u.UnitFullName
FROM PurchaseOrders po
    INNER JOIN PurchaseOrderDetails pd ON pd.PurchaseOrderId = po.PurchaseOrderId
    INNER JOIN StockItems s ON s.StockItemId = pd.StockItemId
    LEFT JOIN Units u ON u.UnitId = pd.UnitId
    LEFT JOIN SuppliersInfo si ON si.SupplierId = po.SupplierId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = po.FiscalYearId;
GO

-- One row per purchased item.
CREATE VIEW PurchaseRecordsView
AS
SELECT pr.PurchaseRecordId, pr.PurchaseRecordNumber, pr.FiscalYearId, f.FiscalYearName, pr.DateBS, pr.DateAD, pr.PurchaseType,
    pr.PurchaseNumber, pr.BillNumber, pr.SupplierId, si.SupplierName, si.SupplierAddress1, si.PanVATNumber, pr.Remarks,
    pr.EntryByUserId, pr.EntryDate, pd.PurchaseRecordDetailId, pd.StockItemId, s.StockItemName,
    ISNULL(p.StockItemName, '-') AS ParentStockItemName, s.ItemType, s.CodeNumber, pd.Quantity, pd.Rate,
    pd.Quantity * pd.Rate AS Amount, pd.UnitId, u.UnitShortName, u.UnitFullName
FROM PurchaseRecords pr
    INNER JOIN PurchaseRecordDetails pd ON pd.PurchaseRecordId = pr.PurchaseRecordId
    INNER JOIN StockItems s ON s.StockItemId = pd.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Units u ON u.UnitId = pd.UnitId
    LEFT JOIN SuppliersInfo si ON si.SupplierId = pr.SupplierId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = pr.FiscalYearId;
GO

-- Maintenance demand forms with their topic and staff member.
CREATE VIEW MaintenanceDemandFormShortView
AS
SELECT m.MaintenanceDemandFormId, m.FormNumber, m.DateBS, m.DateAD, m.FiscalYearId, f.FiscalYearName, m.StaffId, st.StaffName,
    m.MaintenanceTopicId, t.MaintenanceTopicName, m.Remarks, m.BillNumber, m.TotalBillAmount, m.TotalBillVATAmount,
    m.IsMaintenanceDone, m.IsDeleted, m.EntryDate
FROM MaintenanceDemandForms m
    LEFT JOIN MaintenanceTopics t ON t.MaintenanceTopicId = m.MaintenanceTopicId
    LEFT JOIN StaffsInfo st ON st.StaffId = m.StaffId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = m.FiscalYearId;
GO

-- One row per asset of a maintenance demand form.
CREATE VIEW MaintenanceDemandFormFullView
AS
SELECT m.*, d.MaintenanceDemandFormDetailId, d.StockItemId, s.StockItemName, s.CodeNumber, s.ParentStockItemId,
    ISNULL(p.StockItemName, '-') AS ParentStockItemName, d.Quantity, d.UnitId, u.UnitShortName
FROM MaintenanceDemandFormShortView m
    INNER JOIN MaintenanceDemandFormDetails d ON d.MaintenanceDemandFormId = m.MaintenanceDemandFormId
    INNER JOIN StockItems s ON s.StockItemId = d.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Units u ON u.UnitId = d.UnitId;
GO

-- One row per maintenance cost line with its demand form.
CREATE VIEW MaintenanceRecordView
AS
SELECT r.MaintenanceRecordId, r.MaintenanceDemandFormId, m.FormNumber, r.FiscalYearId, f.FiscalYearName, r.DateBS, r.DateAD,
    m.StaffId, st.StaffName, m.MaintenanceTopicId, t.MaintenanceTopicName, m.BillNumber, r.Particulars, r.Quantity,
    r.UnitId, u.UnitShortName, r.Amount, r.IsDeleted, r.EntryDate
FROM MaintenanceRecords r
    INNER JOIN MaintenanceDemandForms m ON m.MaintenanceDemandFormId = r.MaintenanceDemandFormId
    LEFT JOIN MaintenanceTopics t ON t.MaintenanceTopicId = m.MaintenanceTopicId
    LEFT JOIN StaffsInfo st ON st.StaffId = m.StaffId
    LEFT JOIN Units u ON u.UnitId = r.UnitId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = r.FiscalYearId;
GO

-- Pujikaran records with their asset and supplier.
CREATE VIEW PujikaranRecordView
AS
SELECT pr.*, f.FiscalYearName, s.StockItemName, s.CodeNumber, s.ParentStockItemId,
    ISNULL(p.StockItemName, '-') AS ParentStockItemName, si.SupplierName
FROM PujikaranRecords pr
    INNER JOIN StockItems s ON s.StockItemId = pr.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN SuppliersInfo si ON si.SupplierId = pr.SupplierId
    LEFT JOIN FiscalYears f ON f.FiscalYearId = pr.FiscalYearId;
GO

-- Quantities of assets treated as items, by location.
CREATE VIEW AssetsAsItemLocationsView
AS
SELECT a.AssetsAsItemLocationId, a.StockItemId, s.StockItemName, ISNULL(p.StockItemName, '-') AS ParentStockItemName,
    a.LocationId, l.LocationName, a.Quantity, a.UnitId, u.UnitShortName, u.UnitFullName, a.EntryDate
FROM AssetsAsItemLocations a
    INNER JOIN StockItems s ON s.StockItemId = a.StockItemId
    LEFT JOIN StockItems p ON p.StockItemId = s.ParentStockItemId
    LEFT JOIN Locations l ON l.LocationId = a.LocationId
    LEFT JOIN Units u ON u.UnitId = a.UnitId;
GO

-- Scratch rows of the demand, estimate, purchase-order, purchase and maintenance forms.
CREATE TABLE TempDemandForms
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ItemId] int NOT NULL,
    [ItemName] nvarchar(255) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    [LocationId] int NULL,
    CONSTRAINT PK_TempDemandForms PRIMARY KEY (TempId)
);
GO
CREATE UNIQUE NONCLUSTERED INDEX TempDemandForms_USID_ItemId_ui ON TempDemandForms(UserSessionId, ItemId);
GO

CREATE TABLE TempEstimateForms
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ItemId] int NOT NULL,
    [ItemName] nvarchar(255) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    CONSTRAINT PK_TempEstimateForms PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempPurchaseOrders
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [ItemId] int NOT NULL,
    [ItemName] nvarchar(255) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    CONSTRAINT PK_TempPurchaseOrders PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempPurchaseRecords
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [PurchaseOrderDetailId] int NULL,
    [DemandFormDetailId] int NULL,
    [ItemId] int NOT NULL,
    [ItemName] nvarchar(255) NULL,
    [ItemType] int NULL,
    [ParentStockItemId] int NULL,
    [DepreciationRate] float NOT NULL DEFAULT (0),
    [AssetTreastAsItem] bit NOT NULL DEFAULT (0),
    [IsStaffStock] bit NOT NULL DEFAULT (0),
    [Quantity] float NOT NULL DEFAULT (0),
    [ActualQuantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    [Rate] float NOT NULL DEFAULT (0),
    [RateWithoutVAT] float NOT NULL DEFAULT (0),
    [VATPercent] float NOT NULL DEFAULT (0),
    [TotalAmount] AS (Quantity * Rate),
    [IsRecentGridChange] bit NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempPurchaseRecords PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempMaintenanceDemandFormDetails
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [StockItemId] int NOT NULL,
    [Particulars] nvarchar(max) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    CONSTRAINT PK_TempMaintenanceDemandFormDetails PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempMaintenanceRecords
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [Particulars] nvarchar(max) NULL,
    [Quantity] float NOT NULL DEFAULT (0),
    [UnitId] int NULL,
    [UnitName] nvarchar(255) NULL,
    [Amount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempMaintenanceRecords PRIMARY KEY (TempId)
);
GO

-- The stock ledger of one item for a user, and the same rows with running balances (printed by
-- Accounts/LedgerAccountsPreview.aspx?RT=IL).
CREATE TABLE TempStockLedgers
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateAD] datetime NULL,
    [DateBS] nvarchar(10) NULL,
    [ParentStockItemName] nvarchar(255) NULL,
    [StockItemName] nvarchar(255) NULL,
    [Particulars] nvarchar(max) NULL,
    [UnitName] nvarchar(255) NULL,
    [OpeningQuantity] float NOT NULL DEFAULT (0),
    [OpeningAmount] float NOT NULL DEFAULT (0),
    [PurchasedQuantity] float NOT NULL DEFAULT (0),
    [PurchasedAmount] float NOT NULL DEFAULT (0),
    [ExpensesQuantity] float NOT NULL DEFAULT (0),
    [ExpensesAmount] float NOT NULL DEFAULT (0),
    [EntryDateSort] datetime NULL,
    CONSTRAINT PK_TempStockLedgers PRIMARY KEY (TempId)
);
GO

-- TempStockLedgers numbered per user in date order.
CREATE VIEW TempStockLedgerView
AS
SELECT t.*, ROW_NUMBER() OVER (PARTITION BY t.UserSessionId ORDER BY t.DateAD, t.EntryDateSort, t.TempId) AS SN
FROM TempStockLedgers t;
GO

CREATE TABLE TempStockLedgerWithCumulative
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [SN] int NULL,
    [DateBS] nvarchar(10) NULL,
    [Particulars] nvarchar(max) NULL,
    [UnitName] nvarchar(255) NULL,
    [PurchasedQuantity] float NOT NULL DEFAULT (0),
    [PurchasedAmount] float NOT NULL DEFAULT (0),
    [ExpensesQuantity] float NOT NULL DEFAULT (0),
    [ExpensesAmount] float NOT NULL DEFAULT (0),
    [CumulativeBalanceQuantity] float NOT NULL DEFAULT (0),
    [CumulativeBalanceAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempStockLedgerWithCumulative PRIMARY KEY (TempId)
);
GO

-- Rows of the store reports (Reports/ReportPreview.aspx), per user. Balances are computed:
-- stock = opening + purchased + grants/others - issued; assets = the same + pujikaran - depreciation -
-- written off (the quantity drops by the written-off piece).
CREATE TABLE TempStockItemsReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateBSFrom] nvarchar(10) NULL,
    [DateBSTo] nvarchar(10) NULL,
    [ParentStockItemName] nvarchar(255) NULL,
    [StockItemId] int NULL,
    [StockItemName] nvarchar(255) NULL,
    [UnitSettingId] int NULL,
    [UnitName] nvarchar(255) NULL,
    [OpeningQuantity] float NOT NULL DEFAULT (0),
    [OpeningAmount] float NOT NULL DEFAULT (0),
    [PurchasedQuantity] float NOT NULL DEFAULT (0),
    [PurchasedAmount] float NOT NULL DEFAULT (0),
    [AnudanAnyeQuantity] float NOT NULL DEFAULT (0),
    [AnudanAnyeAmount] float NOT NULL DEFAULT (0),
    [ExpensesQuantity] float NOT NULL DEFAULT (0),
    [ExpensesAmount] float NOT NULL DEFAULT (0),
    [BalanceQuantity] AS (OpeningQuantity + PurchasedQuantity + AnudanAnyeQuantity - ExpensesQuantity),
    [BalanceAmount] AS (OpeningAmount + PurchasedAmount + AnudanAnyeAmount - ExpensesAmount),
    CONSTRAINT PK_TempStockItemsReport PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempAssetsReport
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [DateBSFrom] nvarchar(10) NULL,
    [DateBSTo] nvarchar(10) NULL,
    [ParentStockItemName] nvarchar(255) NULL,
    [StockItemId] int NULL,
    [StockItemName] nvarchar(255) NULL,
    [UnitSettingId] int NULL,
    [UnitName] nvarchar(255) NULL,
    [LocationName] nvarchar(255) NULL,
    [DepreciationRate] float NOT NULL DEFAULT (0),
    [OpeningQuantity] float NOT NULL DEFAULT (0),
    [OpeningAmount] float NOT NULL DEFAULT (0),
    [PurchasedQuantity] float NOT NULL DEFAULT (0),
    [PurchasedAmount] float NOT NULL DEFAULT (0),
    [AnudanAnyeQuantity] float NOT NULL DEFAULT (0),
    [AnudanAnyeAmount] float NOT NULL DEFAULT (0),
    [PujikaranAmount] float NOT NULL DEFAULT (0),
    [DepreciationQuantity] float NOT NULL DEFAULT (0),
    [DepreciationAmount] float NOT NULL DEFAULT (0),
    [Depreciation1stSlab] float NOT NULL DEFAULT (0),
    [Depreciation2ndSlab] float NOT NULL DEFAULT (0),
    [Depreciation3rdSlab] float NOT NULL DEFAULT (0),
    [Apalekhan] float NOT NULL DEFAULT (0),
    [ApalekhanQuantity] float NOT NULL DEFAULT (0),
    [BalanceQuantity] AS (OpeningQuantity + PurchasedQuantity + AnudanAnyeQuantity - ApalekhanQuantity),
    [BalanceAmount] AS (OpeningAmount + PurchasedAmount + AnudanAnyeAmount + PujikaranAmount - DepreciationAmount - Apalekhan),
    CONSTRAINT PK_TempAssetsReport PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempStockItemsSummary
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearId] int NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [StockItemId] int NULL,
    [StockItemName] nvarchar(255) NULL,
    [ParentStockItemName] nvarchar(255) NULL,
    [UnitSettingId] int NULL,
    [CompareUnitName] nvarchar(255) NULL,
    [PurchasedQty] float NOT NULL DEFAULT (0),
    [PurchasedAmount] float NOT NULL DEFAULT (0),
    [IssuedQty] float NOT NULL DEFAULT (0),
    [IssuedAmount] float NOT NULL DEFAULT (0),
    [BalanceQty] float NOT NULL DEFAULT (0),
    [BalanceAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempStockItemsSummary PRIMARY KEY (TempId)
);
GO

CREATE TABLE TempStockItemsExpenses
(
    [TempId] int IDENTITY(1,1) NOT NULL,
    [UserSessionId] nvarchar(50) NOT NULL,
    [FiscalYearName] nvarchar(255) NULL,
    [ParentStockItemName] nvarchar(255) NULL,
    [StockItemName] nvarchar(255) NULL,
    [ShrawanQuantity] float NOT NULL DEFAULT (0), [ShrawanAmount] float NOT NULL DEFAULT (0),
    [BhadraQuantity] float NOT NULL DEFAULT (0), [BhadraAmount] float NOT NULL DEFAULT (0),
    [AsojQuantity] float NOT NULL DEFAULT (0), [AsojAmount] float NOT NULL DEFAULT (0),
    [KartikQuantity] float NOT NULL DEFAULT (0), [KartikAmount] float NOT NULL DEFAULT (0),
    [MangsirQuantity] float NOT NULL DEFAULT (0), [MangsirAmount] float NOT NULL DEFAULT (0),
    [PoushQuantity] float NOT NULL DEFAULT (0), [PoushAmount] float NOT NULL DEFAULT (0),
    [MaghQuantity] float NOT NULL DEFAULT (0), [MaghAmount] float NOT NULL DEFAULT (0),
    [FalgunQuantity] float NOT NULL DEFAULT (0), [FalgunAmount] float NOT NULL DEFAULT (0),
    [ChaitraQuantity] float NOT NULL DEFAULT (0), [ChaitraAmount] float NOT NULL DEFAULT (0),
    [BaisakhQuantity] float NOT NULL DEFAULT (0), [BaisakhAmount] float NOT NULL DEFAULT (0),
    [JesthaQuantity] float NOT NULL DEFAULT (0), [JesthaAmount] float NOT NULL DEFAULT (0),
    [AsadQuantity] float NOT NULL DEFAULT (0), [AsadAmount] float NOT NULL DEFAULT (0),
    [BalanceQuantity] float NOT NULL DEFAULT (0), [BalanceAmount] float NOT NULL DEFAULT (0),
    CONSTRAINT PK_TempStockItemsExpenses PRIMARY KEY (TempId)
);
GO

-- Seed: the two roots of the item tree, the usages the code names by id, the depreciation slabs.
SET IDENTITY_INSERT StockItems ON;
INSERT INTO StockItems (StockItemId, StockItemName, ParentStockItemId, ItemType, IsParentItem) VALUES (1, N'सामाग्री', NULL, 1, 1);
INSERT INTO StockItems (StockItemId, StockItemName, ParentStockItemId, ItemType, IsParentItem) VALUES (2, N'सम्पत्ति', NULL, 2, 1);
SET IDENTITY_INSERT StockItems OFF;
GO
INSERT INTO ItemUsages (UsageName) VALUES (N'कार्यालय प्रयोग');
INSERT INTO ItemUsages (UsageName) VALUES (N'कर्मचारीको जिम्मा');
INSERT INTO ItemUsages (UsageName) VALUES (N'खरिद प्रयोजन');
GO
INSERT INTO DepreciationMethodSlabs (SlabName, Rate) VALUES (N'साउन - पुस', 100);
INSERT INTO DepreciationMethodSlabs (SlabName, Rate) VALUES (N'माघ - चैत', 66.67);
INSERT INTO DepreciationMethodSlabs (SlabName, Rate) VALUES (N'वैशाख - असार', 33.33);
GO
