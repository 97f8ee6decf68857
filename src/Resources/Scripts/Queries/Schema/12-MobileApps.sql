-- MobileApps: the content the customers' phone app shows (about us, salient features, past
-- committee, tariff details, board members, sliding images) and its notices.

-- One text each; the pages edit the first row.
CREATE TABLE AboutUs
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(max) NOT NULL DEFAULT (N''),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_AboutUs PRIMARY KEY (Id)
);
GO

CREATE TABLE SalientFeatures
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(max) NOT NULL DEFAULT (N''),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_SalientFeatures PRIMARY KEY (Id)
);
GO

CREATE TABLE PastCommittee
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(max) NOT NULL DEFAULT (N''),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_PastCommittee PRIMARY KEY (Id)
);
GO

CREATE TABLE TariffDetails
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(max) NOT NULL DEFAULT (N''),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_TariffDetails PRIMARY KEY (Id)
);
GO

-- ImagePath: /Resources/AppsUpload/BM-<Id>.jpg, or '' without a photo.
CREATE TABLE BoardMembers
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [Post] nvarchar(255) NOT NULL,
    [ContactNumber] nvarchar(50) NOT NULL DEFAULT (N''),
    [ImagePath] nvarchar(255) NOT NULL DEFAULT (N''),
    CONSTRAINT PK_BoardMembers PRIMARY KEY (Id)
);
GO

-- The app's slides: fixed rows, each with its image (/Resources/AppsUpload/SI-<n>.jpg) or ''.
CREATE TABLE SlidingImages
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [SlideNumber] int NOT NULL,
    [ImagePath] nvarchar(255) NOT NULL DEFAULT (N''),
    CONSTRAINT PK_SlidingImages PRIMARY KEY (Id)
);
GO

CREATE UNIQUE INDEX IX_SlidingImages_SlideNumber ON SlidingImages (SlideNumber);
GO

-- News and notices; a new one is pushed to the app's topic.
CREATE TABLE Notices
(
    [Id] int IDENTITY(1,1) NOT NULL,
    [NoticeDate] nvarchar(10) NOT NULL,
    [Title] nvarchar(255) NOT NULL,
    [Description] nvarchar(max) NOT NULL DEFAULT (N''),
    [IsActive] bit NOT NULL DEFAULT (1),
    [EntryByUserId] int NULL,
    [EntryDate] datetime NOT NULL DEFAULT (GETDATE()),
    CONSTRAINT PK_Notices PRIMARY KEY (Id)
);
GO

INSERT INTO SlidingImages (SlideNumber) VALUES (1), (2), (3), (4), (5);
GO
