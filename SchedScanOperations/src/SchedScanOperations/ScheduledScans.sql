-- The tables and columns that the page's queries read. Flags are integers (0 or 1); CreatedOn is a
-- Julian day number, so that CreatedOn > Now()-7 means the last 7 days.
CREATE TABLE Scans (
    ScansID INTEGER PRIMARY KEY AUTOINCREMENT,
    Session INTEGER NOT NULL,
    ScanTarget TEXT,
    Profile TEXT,
    CreatedOn DATETIME,
    ScansEnded INTEGER DEFAULT 0,
    ScheduledScan INTEGER DEFAULT 0,
    AutoremediationEnabled_MissingPatches INTEGER DEFAULT 0,
    AutoremediationEnabled_MissingServicePacks INTEGER DEFAULT 0,
    AutoremediationEnabled_UninstallApplications INTEGER DEFAULT 0
);
CREATE TABLE Scan (
    ScanID INTEGER PRIMARY KEY AUTOINCREMENT,
    ScansID INTEGER REFERENCES Scans(ScansID)
);
CREATE TABLE Errors (
    ErrorID INTEGER PRIMARY KEY AUTOINCREMENT,
    ScanID INTEGER REFERENCES Scan(ScanID)
);
CREATE TABLE Cache (
    ScansID INTEGER REFERENCES Scans(ScansID),
    Name TEXT
);
