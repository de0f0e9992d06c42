-- Tabelle, in die DBLogging.Log schreibt (SQL Server)
CREATE TABLE Log (
    LogMessage NVARCHAR(MAX),
    LogLevel INT,
    LogTimestamp DATETIME
);
