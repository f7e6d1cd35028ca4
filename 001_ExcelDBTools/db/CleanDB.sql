-- CleanDB: the empty settings database that the tool copies to DraleTra.sdf on its first start.
-- Built into CleanDB.sdf (a SQLite file, see stubs/System.Data.SqlServerCe) by the build.
CREATE TABLE [connectionTypes] (
  [connectionType] nvarchar(4000) COLLATE RTRIM NOT NULL,
  [connectionTypeDescription] nvarchar(4000) COLLATE RTRIM,
  PRIMARY KEY ([connectionType])
);
CREATE TABLE [dataConnections] (
  [action] nvarchar(4000) COLLATE RTRIM,
  [connectionType] nvarchar(4000) COLLATE RTRIM,
  [userid] nvarchar(4000) COLLATE RTRIM,
  [dateAdded] datetime,
  [description] nvarchar(4000) COLLATE RTRIM,
  [fileName] nvarchar(4000) COLLATE RTRIM,
  [doesFirstRowContainTitles] bit,
  [worksheet] nvarchar(4000) COLLATE RTRIM,
  [delimiter] nvarchar(4000) COLLATE RTRIM,
  [textQualifier] nvarchar(4000) COLLATE RTRIM,
  [sqlServerIntegrated] bit,
  [sqlServerUserId] nvarchar(4000) COLLATE RTRIM,
  [password] nvarchar(4000) COLLATE RTRIM,
  [server] nvarchar(4000) COLLATE RTRIM,
  [dbname] nvarchar(4000) COLLATE RTRIM,
  [tableViewSql] nvarchar(4000) COLLATE RTRIM,
  [tableName] nvarchar(4000) COLLATE RTRIM,
  [viewName] nvarchar(4000) COLLATE RTRIM,
  [sql] nvarchar(4000) COLLATE RTRIM,
  [tableQualifierLeft] nvarchar(4000) COLLATE RTRIM,
  [tableQualifierRight] nvarchar(4000) COLLATE RTRIM,
  [dsn] nvarchar(4000) COLLATE RTRIM,
  [systemGenerated] bit,
  [connectionId] INTEGER PRIMARY KEY,
  [timeout] smallint
);
CREATE TABLE [dataTypes] (
  [dataType] nvarchar(4000) COLLATE RTRIM NOT NULL,
  PRIMARY KEY ([dataType])
);
CREATE TABLE [dbVersion] (
  [version] bigint NOT NULL,
  PRIMARY KEY ([version])
);
CREATE TABLE [errorTbl] (
  [loginId] INTEGER PRIMARY KEY,
  [action] nvarchar(4000) COLLATE RTRIM,
  [success] bit,
  [message] nvarchar(4000) COLLATE RTRIM,
  [message0] nvarchar(4000) COLLATE RTRIM,
  [message1] nvarchar(4000) COLLATE RTRIM,
  [message2] nvarchar(4000) COLLATE RTRIM,
  [message3] nvarchar(4000) COLLATE RTRIM,
  [message4] nvarchar(4000) COLLATE RTRIM,
  [actionDate] datetime,
  [ipaddress] nvarchar(4000) COLLATE RTRIM,
  [lineNumber] int,
  [lineNumber0] int,
  [lineNumber1] int,
  [lineNumber2] int,
  [lineNumber3] int,
  [lineNumber4] int,
  [command] nvarchar(4000) COLLATE RTRIM
);
CREATE TABLE [functionTypes] (
  [type] int NOT NULL,
  [typeDescription] nvarchar(4000) COLLATE RTRIM,
  PRIMARY KEY ([type])
);
CREATE TABLE [paramTypes] (
  [paramType] nvarchar(4000) COLLATE RTRIM NOT NULL,
  [paramTypeDescription] nvarchar(4000) COLLATE RTRIM,
  PRIMARY KEY ([paramType])
);
CREATE TABLE [sqlDtl] (
  [SqlId] int NOT NULL,
  [SqlDtlId] int NOT NULL,
  [paramDescr] nvarchar(4000) COLLATE RTRIM,
  [value] nvarchar(4000) COLLATE RTRIM,
  [paramName] nvarchar(4000) COLLATE RTRIM,
  [dataType] nvarchar(4000) COLLATE RTRIM,
  [paramType] nvarchar(4000) COLLATE RTRIM,
  [testValue] nvarchar(4000) COLLATE RTRIM,
  [action1] nvarchar(4000) COLLATE RTRIM,
  [processedFlag] nvarchar(4000) COLLATE RTRIM,
  [sqlDBDataType] nvarchar(4000) COLLATE RTRIM,
  [effectiveDateLogic] nvarchar(4000) COLLATE RTRIM,
  PRIMARY KEY ([SqlId], [SqlDtlId])
);
CREATE TABLE [sqlHdr] (
  [SqlId] INTEGER PRIMARY KEY,
  [connectionId] int,
  [functionType] nvarchar(4000) COLLATE RTRIM,
  [sqlCode] nvarchar(4000) COLLATE RTRIM,
  [functionName] nvarchar(4000) COLLATE RTRIM,
  [numberOfParameters] smallint,
  [functionDescr] nvarchar(4000) COLLATE RTRIM,
  [action1] nvarchar(4000) COLLATE RTRIM,
  [type] int,
  [totalNumberOfParameters] smallint,
  [numberOfConstantParameters] smallint,
  [systemGenerated] bit,
  [manualOverride] bit,
  [multipleResultAllowed] bit,
  [action2] nvarchar(4000) COLLATE RTRIM
);
CREATE TABLE [sqlTableNames] (
  [SqlId] int NOT NULL,
  [sqlTableName] nvarchar(4000) COLLATE RTRIM,
  [SqlTbaleId] INTEGER PRIMARY KEY
);
INSERT INTO [connectionTypes] VALUES ('S', 'Microsoft SQL Server'), ('O', 'ODBC (DSN)'), ('E', 'Excel Workbook'), ('F', 'Flat File');
INSERT INTO [dataTypes] VALUES ('text'), ('numeric'), ('dateTime'), ('date');
INSERT INTO [paramTypes] VALUES ('E', 'Excel argument'), ('C', 'Constant'), ('N', 'Null'), ('D', 'Date logic');
INSERT INTO [functionTypes] VALUES (1, 'Query builder'), (2, 'Free form SQL');
INSERT INTO [dbVersion] VALUES (1);
