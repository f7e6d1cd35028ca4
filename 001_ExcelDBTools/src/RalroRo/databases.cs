/*
 * Reads metadata and rows from SQL Server through SqlClient and from ODBC data sources. A
 * dataConnections record drives every call: its connectionType, tableViewSql, tableName, viewName,
 * sql and credential fields decide what is run. Two private builders turn the record into a
 * SqlConnection or OdbcConnection, and each schema, row-count and data method opens its own
 * connection from them, so no connection is shared between calls. The data loaders first ask the
 * matching count method for a total when a BackgroundWorker is given, then stream rows into an
 * all-text DataTable while reporting progress. Failures come back as null, zero or a one-cell
 * ERROR table instead of being thrown, some after logging through BelmeTo.error_handler.
 */
namespace RalroRo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Odbc;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using ExcelDBTools;

    /// <summary>
    /// Holds only static helpers and no fields. Each database-facing method builds its own
    /// connection from the dataConnections record it is given, and all but
    /// getOpenedSqlServerConnection dispose it before returning.
    /// </summary>
    internal class databases
    {
        /// <summary>
        /// Runs getSqlServerDatabaseNames on a thread-pool thread through the delegate's
        /// BeginInvoke. Data.waitForFinish receives the IAsyncResult together with the status text
        /// and setStatus, and EndInvoke then yields the worker's table.
        /// </summary>
        public static DataTable getDatabaseNamesBackground(dataConnections dataconnection, MainForm.setStatusDelegate setStatus)
        {
            getSqlServerDatabaseNamesDelegate namesDelegate = new getSqlServerDatabaseNamesDelegate(getSqlServerDatabaseNames);
            IAsyncResult ar = namesDelegate.BeginInvoke(dataconnection, null, null);
            Data.waitForFinish(ref ar, "Please wait - trying to connect to server - this could take a minute or two", setStatus, null);
            ar.AsyncWaitHandle.Close();
            // EndInvoke would rethrow an exception from the worker, but getSqlServerDatabaseNames
            // catches all of its own, so the result is either the names table or null.
            return namesDelegate.EndInvoke(ar);
        }

        /// <summary>
        /// Pings the server before connecting, so an unreachable host is rejected after a 120 ms
        /// ping rather than after the SQL connection timeout. Returns a one-column table named
        /// "names" with one row per user database, or null after logging when the ping status is
        /// not Success or any step throws.
        /// </summary>
        public static DataTable getSqlServerDatabaseNames(dataConnections dataconnection)
        {
            DataTable dt = new DataTable("names");
            try
            {
                // Ping.Send throws for a host name it cannot resolve; that exception lands in the
                // catch below and also yields null.
                if (pingTest(dataconnection.server) != IPStatus.Success)
                {
                    BelmeTo.error_handler("Unable to ping server: " + dataconnection.server, null, null, null);
                    return null;
                }
                using SqlConnection sqlConnection = getSsConnection(dataconnection);
                sqlConnection.Open();
                // dbid > 4 skips the system databases (master, tempdb, model and msdb) so only
                // user databases are listed.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter("SELECT [name] FROM master.dbo.sysdatabases WHERE dbid > 4", sqlConnection))
                {
                    sqlDataAdapter.Fill(dt);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), null);
                return null;
            }
        }

        /// <summary>
        /// Sends one ICMP echo with a 32-byte payload and returns only the reply status.
        /// getSqlServerDatabaseNames treats every status other than Success, TimedOut included, as
        /// unreachable.
        /// </summary>
        public static IPStatus pingTest(string servername)
        {
            using Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            // Ping.Send takes this timeout in milliseconds, so a reply slower than 0.12 s reports
            // TimedOut.
            int timeout = 120;
            PingReply reply = pingSender.Send(servername, timeout, buffer, options);
            return reply.Status;
        }

        /// <summary>
        /// Returns an already-open SqlConnection typed as object, or null if Open throws for any
        /// reason. The exception is swallowed without logging. The caller owns a non-null result
        /// and must close or dispose it.
        /// </summary>
        internal static object getOpenedSqlServerConnection(dataConnections dataConnectionsRec)
        {
            SqlConnection sqlConnection = getSsConnection(dataConnectionsRec);
            try
            {
                sqlConnection.Open();
            }
            catch
            {
                sqlConnection = null;
            }
            return sqlConnection;
        }

        /// <summary>
        /// Builds, but does not open, a SqlConnection for the record. SQL authentication with
        /// uid/pwd is used when sqlServerIntegrated is null or false, and integrated security only
        /// when it is true. The timeout field becomes Connection Timeout in seconds.
        /// </summary>
        static SqlConnection getSsConnection(dataConnections dataconnection)
        {
            SqlConnection sqlConnection = new SqlConnection();
            // GetValueOrDefault returns false for null, so null and false both take this SQL-login
            // branch.
            if (dataconnection.sqlServerIntegrated.GetValueOrDefault() == false || !dataconnection.sqlServerIntegrated.HasValue)
            {
                // For server " srv ", user "u" and timeout 30 this yields Data
                // Source=srv;uid=u;pwd= followed by the password and ;Connection Timeout=30.
                sqlConnection.ConnectionString =
                    String.Format("Data Source={0};uid={1};pwd={2};Connection Timeout={3}", dataconnection.server.Trim(),
                        dataconnection.sqlServerUserId, dataconnection.password, dataconnection.timeout);
            }
            else
            {
                sqlConnection.ConnectionString = string.Format("Data Source={0};Persist Security Info=False;Integrated Security=true;Connection Timeout={1};",
                    dataconnection.server, dataconnection.timeout);
            }
            // Appended after either branch, so it applies to integrated and SQL logins alike.
            // Without a dbname the login's default database is used; getSqlServerDatabaseNames
            // still works because it names master.dbo explicitly.
            if (!string.IsNullOrEmpty(dataconnection.dbname))
                sqlConnection.ConnectionString = string.Format("{0};Initial Catalog={1}", sqlConnection.ConnectionString, dataconnection.dbname);

            return sqlConnection;
        }

        /// <summary>
        /// Builds an OdbcConnection only when connectionType is "O", from the trimmed DSN. Any
        /// other connectionType returns null, so the callers' Open or ConnectionTimeout call throws
        /// a NullReferenceException, which their catch blocks turn into an ERROR table or zero.
        /// </summary>
        static OdbcConnection getODBCConnections(dataConnections dataConnection)
        {
            OdbcConnection odbcConnection = null;
            switch (dataConnection.connectionType)
            {
                case "O":
                    odbcConnection = new OdbcConnection(string.Format("dsn={0}", dataConnection.dsn.Trim()));
                    // Credentials are appended only when both user id and password are non-empty.
                    // With just one of them set, neither is added and the DSN's stored settings
                    // decide the login.
                    if (!string.IsNullOrEmpty(dataConnection.sqlServerUserId) &&
                        !string.IsNullOrEmpty(dataConnection.password))
                    {
                        odbcConnection.ConnectionString = string.Format("{0};Uid={1};Pwd={2}", odbcConnection.ConnectionString,dataConnection.sqlServerUserId,dataConnection.password);
                    }
                    break;
            }
            return odbcConnection;
        }

        /// <summary>
        /// Returns SQL Server schema data chosen by tableViewSql: "T" lists all tables, "V" lists
        /// all views, "C" gives the columns of tableName with index flags added, and "I" gives the
        /// reader schema table of tableName. Any other value yields an empty table. Errors are
        /// logged and returned in-band as a table named ERROR, with one ERROR column whose single
        /// row holds the exception message.
        /// </summary>
        public static DataTable returnSSSchemaTables(dataConnections dataConnection)
        {
            DataTable dtTable = new DataTable();
            try
            {
                using (SqlConnection conn = getSsConnection(dataConnection))
                {
                    conn.Open();
                    switch (dataConnection.tableViewSql)
                    {
                        case "T":
                            dtTable = conn.GetSchema("Tables");
                            break;
                        case "V":
                            dtTable = conn.GetSchema("Views");
                            break;
                        case "C":
                            // tableName must contain a dot, as in "dbo.Orders". Only the part
                            // after the first dot ("Orders") fills the table-name slot of the
                            // Columns restrictions. A name without a dot makes tabname[1] throw,
                            // which ends in the ERROR table.
                            string[] tabname = dataConnection.tableName.Split('.');
                            string[] restr = { null, null, tabname[1], null };
                            dtTable = conn.GetSchema("Columns", restr);
                            DataTable dtIndexes = new DataTable();
                            using (SqlCommand sqlComm = new SqlCommand())
                            {
                                sqlComm.Connection = conn;
                                // sp_helpindex returns one row per index with index_name,
                                // index_description and index_keys. The IF EXISTS guard returns no
                                // result set for a name object_id cannot resolve, so dtIndexes
                                // stays empty and no column is flagged. Passing the name as a
                                // parameter keeps it out of the SQL text.
                                sqlComm.CommandText = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id (@tableName)) execute sp_helpindex @tableName";
                                sqlComm.Parameters.AddWithValue("@tableName", dataConnection.tableName);
                                using (SqlDataAdapter sqlAdapSS = new SqlDataAdapter(sqlComm))
                                {
                                    sqlAdapSS.Fill(dtIndexes);
                                }
                            }
                            // These three columns are added to the GetSchema result so each column
                            // row can carry index flags. A column named in no index keeps DBNull
                            // in all three.
                            dtTable.Columns.Add("IsKey", typeof(Boolean));
                            dtTable.Columns.Add("IsUnique", typeof(Boolean));
                            dtTable.Columns.Add("UNIQUE_KEY_FIELDS", typeof (string));
                            // A column named in an index's comma-separated index_keys gets IsKey
                            // true. IsUnique and UNIQUE_KEY_FIELDS are copied from that index only
                            // while IsUnique is still empty or False, so a unique index wins in
                            // either order. Example: id in non-unique "id, name", then unique
                            // "id". The first sets False and "id, name"; the second sees False and
                            // sets True and "id". In the reverse order the True is kept.
                            foreach (DataRow drindex in dtIndexes.Rows)
                            {
                                // A substring test on the description text sp_helpindex builds,
                                // which lists properties such as clustered, unique and primary
                                // key.
                                bool isunique = (drindex["index_description"].ToString().Contains("unique"));
                                var indexkeys = drindex["index_keys"].ToString().Split(',');
                                foreach (DataRow drCol in dtTable.Rows)
                                {
                                    foreach (var indexkey in indexkeys)
                                    {
                                        if (drCol["COLUMN_NAME"].ToString() == indexkey.Trim())
                                        {
                                            drCol["IsKey"] = true;
                                            // DBNull converts to an empty string, so the first
                                            // index that reaches a column always writes. After
                                            // that only a False value can be overwritten.
                                            if (drCol["IsUnique"].ToString() == "" || drCol["IsUnique"].ToString() == "False")
                                            {
                                                drCol["IsUnique"] = isunique;
                                                drCol["UNIQUE_KEY_FIELDS"] = drindex["index_keys"].ToString();
                                            }
                                            // Stops scanning this index's keys once the column has
                                            // matched; other columns and other indexes are still
                                            // visited.
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        case "I":
                            using (SqlCommand cmd = new SqlCommand())
                            {
                                cmd.Connection = conn;
                                cmd.CommandText = String.Format("SELECT * from {0}", dataConnection.tableName);
                                // CommandBehavior.KeyInfo makes the schema table include key and
                                // base-table details such as IsKey. Only the schema is taken, and
                                // the reader is disposed without reading any row.
                                using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.KeyInfo))
                                {
                                    dtTable = reader.GetSchemaTable();
                                }
                                // This early return still passes through the enclosing using
                                // blocks, so the command and connection are disposed just as on
                                // the shared return.
                                return dtTable;
                            }
                    }
                }
                return dtTable;
            }
            catch (Exception exception)
            {
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), null);
                DataTable dataTable = new DataTable("ERROR");
                DataColumn dataColumn = new DataColumn("ERROR");
                dataTable.Columns.Add(dataColumn);
                List<string> list = new List<string>();
                list.Add(exception.Message);
                dataTable.Rows.Add(list.ToArray());
                return dataTable;
            }
        }

        /// <summary>
        /// ODBC counterpart of returnSSSchemaTables with the same tableViewSql codes and the same
        /// logged ERROR-table convention. "T" queries INFORMATION_SCHEMA.TABLES and falls back to
        /// the driver's table list when that returns nothing. "C" restricts by both schema and
        /// table and replaces DATA_TYPE with type names.
        /// </summary>
        internal static DataTable returnODBCSchemaTables(dataConnections dataConnection)
        {
            DataTable dtTable = new DataTable();
            try
            {
                using (OdbcConnection conn = getODBCConnections(dataConnection))
                {
                    conn.Open();
                    switch (dataConnection.tableViewSql)
                    {
                        case "T":
                            using (OdbcDataAdapter odbcAdap = new OdbcDataAdapter(new OdbcCommand("SELECT * from INFORMATION_SCHEMA.TABLES", conn)))
                            {
                                odbcAdap.Fill(dtTable);
                            }
                            break;
                        case "V":
                            dtTable = conn.GetSchema("Views");
                            break;
                        case "C":
                            var tabname = dataConnection.tableName.Split('.');
                            // Both parts of the name restrict the query here. For "dbo.Orders" the
                            // array is {null, "dbo", "Orders", null}, in the ODBC restriction
                            // order of catalog, schema, table and column. A name without a dot
                            // throws and ends in the ERROR table.
                            var restr = new[] { null, tabname[0], tabname[1], null };
                            dtTable = conn.GetSchema("Columns", restr);
                            var dtIndexes = conn.GetSchema("Indexes", restr);
                            var dtColInfo = new DataTable();
                            // ODBC binds the ? markers by position, so the parameters must be
                            // added schema first, then table. The @schema and @table names play no
                            // part in binding.
                            using (OdbcCommand colInfoCommand = new OdbcCommand("SELECT table_catalog, table_schema,table_name,column_name, data_type FROM INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_SCHEMA = ? AND TABLE_NAME = ?", conn))
                            {
                                colInfoCommand.Parameters.AddWithValue("@schema", tabname[0]);
                                colInfoCommand.Parameters.AddWithValue("@table", tabname[1]);
                                using (OdbcDataAdapter odbcAdap = new OdbcDataAdapter(colInfoCommand))
                                {
                                    odbcAdap.Fill(dtColInfo);
                                }
                            }
                            // The ODBC Columns result holds a numeric type code in DATA_TYPE. It
                            // is dropped and re-added as a string so the loop below can fill it
                            // with the type name from INFORMATION_SCHEMA.COLUMNS.
                            dtTable.Columns.Remove("DATA_TYPE");
                            dtTable.Columns.Add("IsKey", typeof(Boolean));
                            dtTable.Columns.Add("IsUnique", typeof(Boolean));
                            dtTable.Columns.Add("TABLE_SCHEMA", typeof(string));
                            dtTable.Columns.Add("DATA_TYPE", typeof(string));
                            dtTable.Columns.Add("UNIQUE_KEY_FIELDS", typeof(string));
                            // For each column row this sets TABLE_SCHEMA to the schema part of
                            // tableName. The first index row naming the column sets IsKey and
                            // IsUnique, and the break keeps later index rows from being consulted
                            // for that column.
                            foreach (DataRow drComm in dtTable.Rows)
                            {
                                drComm["TABLE_SCHEMA"] = tabname[0];
                                foreach (DataRow drCol in dtIndexes.Rows)
                                {
                                    if (drCol["COLUMN_NAME"].ToString() == drComm["COLUMN_NAME"].ToString())
                                    {
                                        // Any non_unique value whose text contains 0 marks the
                                        // column unique. A null value converts to "" and counts as
                                        // not unique.
                                        bool isunique = (drCol["non_unique"].ToString().Contains("0"));
                                        drComm["IsKey"] = true;
                                        if (drComm["IsUnique"].ToString() == "" || drComm["IsUnique"].ToString() == "False")
                                        {
                                            drComm["IsUnique"] = isunique;
                                        }
                                        break;
                                    }
                                }
                                // There is no break here, so when several INFORMATION_SCHEMA rows
                                // share the column name the last one's type is kept. A column with
                                // no match keeps DBNull.
                                foreach (DataRow drCol in dtColInfo.Rows)
                                {
                                    if (drCol["COLUMN_NAME"].ToString() == drComm["COLUMN_NAME"].ToString())
                                    {
                                        drComm["DATA_TYPE"] = drCol["DATA_TYPE"];
                                    }
                                }
                            }
                            break;
                        case "I":
                            using (OdbcCommand cmd = new OdbcCommand())
                            {
                                cmd.Connection = conn;
                                cmd.CommandText = string.Format("SELECT * from {0}", dataConnection.tableName);
                                // As in the SQL Server branch, only the KeyInfo schema table is
                                // taken from the reader and no rows are read.
                                using (OdbcDataReader rdr = cmd.ExecuteReader(CommandBehavior.KeyInfo))
                                {
                                    dtTable = rdr.GetSchemaTable();
                                }
                            }
                            break;
                    }
                    // Applies only to "T". When the INFORMATION_SCHEMA.TABLES query yields no
                    // rows, GetSchema("Tables") supplies the list instead. A query that throws
                    // goes straight to the catch and is not retried this way.
                    if (dtTable.Rows.Count == 0 && dataConnection.tableViewSql == "T")
                    {
                        dtTable = conn.GetSchema("Tables");
                    }
                }
                return dtTable;
            }
            catch (Exception exception)
            {
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), null);
                DataTable dataTable = new DataTable("ERROR");
                DataColumn dataColumn = new DataColumn("ERROR");
                dataTable.Columns.Add(dataColumn);
                List<string> list = new List<string>();
                list.Add(exception.Message);
                dataTable.Rows.Add(list.ToArray());
                return dataTable;
            }
        }

        /// <summary>
        /// Counts rows of the configured SQL Server table, view or query inside a transaction, with
        /// no command timeout. Returns 0 both for an empty source and after logging any failure. An
        /// empty tableName or sql, or an unknown tableViewSql, leaves CommandText empty, so
        /// ExecuteScalar throws and 0 is returned.
        /// </summary>
        public static int getSSNumberOfRows(dataConnections dataConnection)
        {
            SqlTransaction trans = null;
            int numberRows = 0;
            try
            {
                using (SqlConnection sqlConnection = databases.getSsConnection(dataConnection))
                {
                    sqlConnection.Open();
                    trans = sqlConnection.BeginTransaction();

                    using (SqlCommand cmdSS = new SqlCommand())
                    {
                        cmdSS.CommandTimeout = 0;
                        switch (dataConnection.tableViewSql)
                        {
                            case "T":
                                // WITH (NOLOCK) reads without taking shared locks, so the count
                                // does not wait on writers but can include uncommitted rows.
                                cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.tableName) ? "" : string.Format("SELECT COUNT(*) from {0} WITH (NOLOCK)", dataConnection.tableName);
                                break;
                            case "V":
                                cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.tableName) ? "" : string.Format("SELECT COUNT(*) from {0}", dataConnection.tableName);
                                break;
                            case "S":
                                string newsql;
                                // SQL Server rejects ORDER BY inside a derived table without TOP,
                                // so the ORDER BY and everything after it is cut off. "SELECT a
                                // FROM t ORDER BY a" finds ORDER BY at index 16 and keeps the
                                // first 15 characters, "SELECT a FROM t". When ORDER BY is missing
                                // (index -1) or at index 0, the whole text is kept.
                                if (dataConnection.sql.ToUpper().IndexOf("ORDER BY", 0) <= 0)
                                    newsql = dataConnection.sql;
                                else
                                    newsql = dataConnection.sql.Substring(0, dataConnection.sql.ToUpper().IndexOf("ORDER BY", 0) - 1);

                                // SQL Server requires an alias on a derived table, hence "as me".
                                // The example above becomes SELECT COUNT(*) from (SELECT a FROM t)
                                // as me.
                                cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.sql) ? "" : string.Format("SELECT COUNT(*) from ({0}) as me", newsql);
                                break;
                        }
                        cmdSS.Transaction = trans;
                        cmdSS.Connection = sqlConnection;
                        // SQL Server's COUNT(*) returns an int, which the unboxing cast expects.
                        numberRows = (int) cmdSS.ExecuteScalar();
                        sqlConnection.Close();
                        return numberRows;
                    }
                }
            }
            catch (Exception exception)
            {
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), null);
                return 0;
            }
        }

        /// <summary>
        /// Builds the same count commands as getSSNumberOfRows, but the "S" query is wrapped
        /// without stripping ORDER BY. The transaction is rolled back explicitly after the count.
        /// Any failure, including a null connection from getODBCConnections or an empty
        /// CommandText, returns 0 without logging.
        /// </summary>
        public static int getODBCNumberOfRows(dataConnections dataConnection)
        {
            OdbcTransaction trans = null;
            int numberRows = 0;
            try
            {
                using (OdbcConnection sqlConnection = getODBCConnections(dataConnection))
                {
                    sqlConnection.Open();
                    trans = sqlConnection.BeginTransaction();

                    using (OdbcCommand cmdODBC = new OdbcCommand())
                    {
                        cmdODBC.CommandTimeout = 0;
                        switch (dataConnection.tableViewSql)
                        {
                            case "T":
                                cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.tableName) ? "" : string.Format("SELECT COUNT(*) from {0} WITH (NOLOCK)", dataConnection.tableName);
                                break;
                            case "V":
                                cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.tableName) ? "" : string.Format("SELECT COUNT(*) from {0}", dataConnection.tableName);
                                break;
                            case "S":
                                cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.sql) ? "" : string.Format("SELECT COUNT(*) from ({0}) as me", dataConnection.sql);
                                break;
                        }
                        cmdODBC.Connection = sqlConnection;
                        cmdODBC.Transaction = trans;
                        numberRows = (int) cmdODBC.ExecuteScalar();
                        // The rollback ends the read-only transaction before the connection
                        // closes.
                        trans.Rollback();
                        sqlConnection.Close();
                        return numberRows;
                    }
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Loads ODBC rows as text into a table named "sqlServer". With a worker, it first counts
        /// rows through getODBCNumberOfRows on a separate connection and reports that total. It
        /// returns null on cancellation, a SUCCESS table when nothing was loaded, and an unlogged
        /// ERROR table on failure. With testonly, it only opens the connection.
        /// </summary>
        internal static DataTable getODBCDataWithStatus(dataConnections dataConnection, int numberOfRecords, BackgroundWorker backgroundworker, bool testonly)
        {
            Data.setBackgroundReporting(backgroundworker, 'M', 0, "Loading ODBC Data");
            var dtTable = new DataTable("sqlServer");

            OdbcTransaction trans = null;
            int numberRows = 0;
            string colName;
            int colNumber;
            int recordCounter = 0;
            // Counting runs a second query over the whole source, so it happens only when there is
            // a worker to report to.
            if (backgroundworker != null)
            {
                numberRows = getODBCNumberOfRows(dataConnection);
                Data.setBackgroundReporting(backgroundworker, 'T', numberRows,
                    "");
            }
            try
            {
                using (OdbcConnection odbcConnection = getODBCConnections(dataConnection))
                {
                    // Must be set before Open, because OdbcConnection only accepts a
                    // ConnectionTimeout change while closed. The value is 99 seconds.
                    odbcConnection.ConnectionTimeout = 99;
                    odbcConnection.Open();
                    if (!testonly)
                    {
                        using (OdbcCommand cmdODBC = new OdbcCommand())
                        {
                            switch (dataConnection.tableViewSql)
                            {
                                case "T":
                                    cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.tableName)
                                        ? ""
                                        : string.Format("SELECT * from {0}", dataConnection.tableName,numberOfRecords==0 ? "*" : string.Format("TOP {0} * ",numberOfRecords) );
                                    break;
                                case "V":
                                    cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.viewName)
                                        ? ""
                                        : string.Format("SELECT * from {0}", dataConnection.viewName, numberOfRecords == 0 ? "*" : string.Format("TOP {0} * ", numberOfRecords));
                                    break;
                                case "S":
                                    // Every [ and ] is removed from the user's SQL before it
                                    // reaches the driver, so SELECT [id] FROM [t] is sent as
                                    // SELECT id FROM t.
                                    cmdODBC.CommandText = string.IsNullOrEmpty(dataConnection.sql)
                                        ? ""
                                        : dataConnection.sql.Replace("[", "").Replace("]", "");
                                    break;
                            }
                            // An empty CommandText skips the query, so control falls through to
                            // the SUCCESS table below. This happens for a blank name or sql, or an
                            // unrecognised tableViewSql.
                            if (!string.IsNullOrEmpty(cmdODBC.CommandText))
                            {
                                // The transaction only wraps the read and is rolled back once all
                                // rows are read.
                                trans = odbcConnection.BeginTransaction();
                                cmdODBC.Connection = odbcConnection;
                                cmdODBC.Transaction = trans;
                                using (OdbcDataReader loReader = cmdODBC.ExecuteReader())
                                {
                                    DataTable schemaTable = loReader.GetSchemaTable();
                                    // Repeated column names get suffixes, because DataTable column
                                    // names must be unique. Each retry appends to the
                                    // already-renamed name, so three columns named id become id,
                                    // id-1 and id-1-2. The search stops after 1000 tries.
                                    for (int columnCount = 0; columnCount < schemaTable.Rows.Count; columnCount++)
                                    {
                                        colName = schemaTable.Rows[columnCount].ItemArray[0].ToString();
                                        colNumber = 1;
                                        while (dtTable.Columns[colName] != null)
                                        {
                                            colName = string.Format("{0}-{1}", colName, colNumber);
                                            colNumber++;
                                            if (colNumber > 1000)
                                                break;
                                        }
                                        DataColumn schemacolumn = new DataColumn(colName);
                                        dtTable.Columns.Add(schemacolumn);
                                    }
                                    // With numberOfRecords 50, the 51st Read raises recordCounter
                                    // to 51 and breaks, so 50 rows are kept; 0 means no limit. In
                                    // this loader the limit exists only in this loop.
                                    while (loReader.Read())
                                    {
                                        recordCounter++;
                                        if (numberOfRecords != 0 && recordCounter > numberOfRecords)
                                            break;

                                        var items = new List<string>();
                                        for (int fieldCount = 0; fieldCount < loReader.FieldCount; fieldCount++)
                                        {
                                            // Each field is stored through ToString, so every
                                            // column of the result holds text whatever its source
                                            // type.
                                            items.Add(loReader.GetValue(fieldCount) != null ? loReader.GetValue(fieldCount).ToString() : "N/A");
                                        }
                                        dtTable.Rows.Add(items.ToArray());
                                        // Cancellation is checked, and progress reported, only on
                                        // every 100th row. A pending cancel returns null; the
                                        // using blocks still dispose the reader and connection.
                                        if (recordCounter%100 == 0 && backgroundworker != null)
                                        {
                                            if (backgroundworker.CancellationPending)
                                                return null;
                                            backgroundworker.ReportProgress(recordCounter);
                                        }
                                    }
                                    loReader.Close();
                                    trans.Rollback();
                                }
                            }
                            odbcConnection.Close();
                        }
                    }
                }
                // Both counts are zero only when no query ran or the result had no columns. A
                // query with columns but no rows keeps its empty columns instead of the SUCCESS
                // row.
                if (dtTable.Rows.Count == 0 && dtTable.Columns.Count == 0)
                {
                    DataColumn successColumn = new DataColumn("SUCCESS");
                    dtTable.Columns.Add(successColumn);
                    var items = new List<string>();
                    items.Add("Connection was successful!");
                    dtTable.Rows.Add(items.ToArray());
                }
                return dtTable;
            }
            catch (Exception exception)
            {
                // Failures here are not passed to BelmeTo.error_handler; the message reaches the
                // caller only through the single ERROR row.
                DataTable dataTable = new DataTable("ERROR");
                DataColumn dataColumn = new DataColumn("ERROR");
                dataTable.Columns.Add(dataColumn);
                List<string> list = new List<string>();
                list.Add(exception.Message);
                dataTable.Rows.Add(list.ToArray());
                return dataTable;
            }
        }

        /// <summary>
        /// return a datatable based on sql server/parameters/database/table/view
        /// </summary>
        /// <param name="dataConnection">connection - user created</param>
        /// <param name="numberOfRecords">records limit number</param>
        /// <param name="backgroundworker">background worker (if using thread)</param>
        /// <param name="testonly">true = test connection, but not return database</param>
        /// <returns>datatable of results</returns>
        public static DataTable getSqlServerDataToLocalWithStatus(dataConnections dataConnection, long numberOfRecords,
            BackgroundWorker backgroundworker, bool testonly)
        {
            // Same flow as the ODBC loader, with a no-timeout command and rows capped twice: by
            // TOP n in the generated SQL for tables and views, and by the reader loop. The loop is
            // the only cap for "S" queries. On failure it also rolls back any open transaction
            // before returning the ERROR table.
            Data.setBackgroundReporting(backgroundworker, 'M', 0, "Loading Microsoft Sql Server Data");
            const string internalTableName = "sqlServer";
            var dtTable = new DataTable(internalTableName);

            SqlTransaction trans = null;
            int numberRows = 0;
            string colName;
            int colNumber;
            int recordCounter = 0;
            if (backgroundworker != null)  // get number of records, but only with back ground
            {
                // A failed count is logged inside getSSNumberOfRows and arrives here as a total of
                // 0. Loading still goes ahead.
                numberRows = getSSNumberOfRows(dataConnection);
                Data.setBackgroundReporting(backgroundworker, 'T', numberRows,
                    "");
            }
            try
            {
                using (SqlConnection sqlConnection = getSsConnection(dataConnection))
                {
                    sqlConnection.Open();
                    if (!testonly)
                    {
                        // Only a real load opens a transaction; with testonly, trans stays null,
                        // which the catch block relies on.
                        trans = sqlConnection.BeginTransaction();
                        using (SqlCommand cmdSS = new SqlCommand())
                        {
                            cmdSS.CommandTimeout = 0; // do not time out
                            switch (dataConnection.tableViewSql)
                            {
                                case "T":
                                    // With numberOfRecords 10 and tableName "dbo.Orders" this
                                    // yields "SELECT TOP 10 *  from dbo.Orders WITH (NOLOCK)".
                                    // With 0 it yields "SELECT * from dbo.Orders WITH (NOLOCK)".
                                    cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.tableName)
                                        ? ""
                                        : String.Format("SELECT {1} from {0} WITH (NOLOCK)", dataConnection.tableName, numberOfRecords==0 ? "*" : String.Format("TOP {0} * ", numberOfRecords));
                                    break;
                                case "V":
                                    // The view name is read from tableName here, with the same TOP
                                    // rule as for tables but without the NOLOCK hint.
                                    cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.tableName)
                                        ? ""
                                        : String.Format("SELECT {1} from {0}",
                                            dataConnection.tableName, numberOfRecords == 0 ? "*" : String.Format("TOP {0} * ", numberOfRecords));
                                    break;
                                case "S":
                                    // The user's SQL runs unchanged, ORDER BY included, so the row
                                    // cap comes only from the reader loop.
                                    cmdSS.CommandText = string.IsNullOrEmpty(dataConnection.sql)
                                        ? ""
                                        : dataConnection.sql;
                                    break;
                            }
                            cmdSS.Transaction = trans;
                            cmdSS.Connection = sqlConnection;
                            using (SqlDataReader dataReader = cmdSS.ExecuteReader())
                            {
                                // get the column names first
                                DataTable schemaTable = dataReader.GetSchemaTable();
                                for (int columnCount = 0; columnCount < schemaTable.Rows.Count; columnCount++)
                                {
                                    colName = schemaTable.Rows[columnCount].ItemArray[0].ToString();
                                    // rename duplicate columns to be unique
                                    colNumber = 1;
                                    // Same renaming as in the ODBC loader: three columns named id
                                    // become id, id-1 and id-1-2.
                                    while (dtTable.Columns[colName] != null)
                                    {
                                        colName = string.Format("{0}-{1}", colName, colNumber);
                                        colNumber++;
                                        if (colNumber > 1000)
                                            break;
                                    }
                                    DataColumn schemacolumn = new DataColumn(colName);
                                    dtTable.Columns.Add(schemacolumn);
                                }

                                // get the rows - up to the first numbered rows
                                while (dataReader.Read())
                                {
                                    recordCounter++;
                                    // Example: with numberOfRecords 10 on a TOP 10 query, the
                                    // reader ends after ten rows before the break is reached. For
                                    // an "S" query the break on the 11th Read is what stops the
                                    // load.
                                    if (numberOfRecords != 0 && recordCounter > numberOfRecords)
                                        break;

                                    var items = new List<string>();
                                    for (int fieldCount = 0; fieldCount < dataReader.FieldCount; fieldCount++)
                                    {
                                        items.Add(dataReader.GetValue(fieldCount) != null ? dataReader.GetValue(fieldCount).ToString() : "N/A");
                                    }
                                    dtTable.Rows.Add(items.ToArray());
                                    if (recordCounter % 100 == 0 && backgroundworker != null)
                                    {
                                        // Checked only every 100 rows. Returning null here leaves
                                        // through the using blocks, so the reader and connection
                                        // are disposed without reaching the rollback below.
                                        if (backgroundworker.CancellationPending)
                                            return null;
                                        backgroundworker.ReportProgress(recordCounter);
                                    }
                                }
                                dataReader.Close();
                                trans.Rollback();
                                sqlConnection.Close();
                            }
                        }
                    }
                    // This final report covers totals that are not a multiple of 100. For 250 rows
                    // the loop last reports 200 and this line reports 250. In testonly mode it
                    // reports 0.
                    if (backgroundworker != null)
                        backgroundworker.ReportProgress(recordCounter);
                    // Reached with no rows and no columns only for testonly or an empty
                    // CommandText; both then return the single "Connection was successful!" row.
                    if (dtTable.Rows.Count == 0 && dtTable.Columns.Count == 0)
                    {
                        DataColumn successColumn = new DataColumn("SUCCESS");
                        dtTable.Columns.Add(successColumn);
                        var items = new List<string>();
                        items.Add("Connection was successful!");
                        dtTable.Rows.Add(items.ToArray());
                    }
                }
                    return dtTable;
            }
            catch (Exception exception)
            {
                // SqlTransaction.Connection becomes null once the transaction has been committed
                // or rolled back, so this only rolls back a transaction left open by the failure.
                // Errors from the rollback itself are swallowed so the ERROR table is still
                // returned.
                try
                {
                    // if we have a transaction and it has not completed - then we clean it up here
                    if (trans != null)
                        if (trans.Connection != null)
                            trans.Rollback();
                }
                catch { }

                DataTable dataTable = new DataTable("ERROR");
                DataColumn dataColumn = new DataColumn("ERROR");
                dataTable.Columns.Add(dataColumn);
                List<string> list = new List<string>();
                list.Add(exception.Message);
                dataTable.Rows.Add(list.ToArray());
                return dataTable;
            }
        }

        /// <summary>
        /// P/Invoke entry points into the ODBC driver manager, each declared with int and long
        /// handle types. GetUserSystemDSN uses the long forms in a 64-bit process and the int forms
        /// otherwise, or as a fallback when the long forms list nothing.
        /// </summary>
        [DllImport("odbc32.dll")]
        private static extern int SQLAllocEnv(ref int EnvHandle);
        [DllImport("odbc32.dll")]
        private static extern int SQLAllocEnv(ref long EnvHandle);
        [DllImport("odbc32.dll")]
        private static extern int SQLDataSources(int EnvHandle, int Direction, StringBuilder ServerName, int ServerNameBufferLenIn, ref int ServerNameBufferLenOut, StringBuilder Driver, int DriverBufferLenIn, ref int DriverBufferLenOut);
        [DllImport("odbc32.dll")]
        private static extern int SQLDataSources(long EnvHandle, long Direction, StringBuilder ServerName, long ServerNameBufferLenIn, ref long ServerNameBufferLenOut, StringBuilder Driver, long DriverBufferLenIn, ref long DriverBufferLenOut);
        [DllImport("odbc32.dll")]
        private static extern int SQLFreeEnv(int EnvHandle);
        [DllImport("odbc32.dll")]
        private static extern int SQLFreeEnv(long EnvHandle);

        /// <summary>
        /// Returns the data source names the ODBC driver manager enumerates for this process,
        /// trimmed and in the order returned. An empty list means nothing was found or the attempts
        /// failed; exceptions are logged and do not escape.
        /// </summary>
        public static List<string> GetUserSystemDSN()
        {
            OperatingSystem osInfo = Environment.OSVersion;
            List<string> databaseList = new List<string>();

            // A 64-bit process takes the 64-bit handle overloads. If they list nothing, the
            // 32-bit int overloads below are tried as a fallback.
            if (Environment.Is64BitProcess)
            {
                try
                {
                    long lngEnv = 0;
                    // A return of -1 from SQLAllocEnv skips enumeration, leaving the list empty
                    // for the fallback below.
                    if (SQLAllocEnv(ref lngEnv) != -1)
                    {
                        int retcode = 0;
                        StringBuilder dsn = new StringBuilder(1024);
                        StringBuilder desc = new StringBuilder(1024);
                        long dsnLength = 0;
                        long descLength = 0;
                        // Each call fills dsn with the next data source name. The loop continues
                        // while the return code is 0 and stops at the first other code.
                        while (retcode == 0)
                        {
                            retcode = SQLDataSources(lngEnv, 1, dsn, dsn.Capacity, ref dsnLength, desc, desc.Capacity, ref descLength);
                            // The buffer is reused across calls, so the retcode check keeps the
                            // name left from the previous call from being added again when the
                            // final call ends the loop.
                            if ((!string.IsNullOrEmpty(dsn.ToString())) && (retcode == 0))
                            {
                                databaseList.Add(dsn.ToString().Trim());
                            }
                        }
                        // Releases the environment handle allocated above once enumeration ends.
                        SQLFreeEnv(lngEnv);
                    }
                }
                catch (Exception ex)
                {
                    BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), null);
                }
            }
            // Runs in a 32-bit process, or when the 64-bit attempt found nothing or threw.
            if (databaseList.Count == 0)
            {
                try
                {
                    int intEnv = 0;
                    if (SQLAllocEnv(ref intEnv) != -1)
                    {
                        int retcode = 0;
                        StringBuilder dsn = new StringBuilder(1024);
                        StringBuilder desc = new StringBuilder(1024);
                        int dsnLength = 0;
                        int descLength = 0;
                        while (retcode == 0)
                        {
                            retcode = SQLDataSources(intEnv, 1, dsn, dsn.Capacity, ref dsnLength, desc, desc.Capacity, ref descLength);
                            if ((!string.IsNullOrEmpty(dsn.ToString())) && (retcode == 0))
                            {
                                databaseList.Add(dsn.ToString().Trim());
                            }
                        }
                        SQLFreeEnv(intEnv);
                    }
                }
                catch (Exception ex)
                {
                    BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), null);
                }
            }
            return databaseList;
        }

        /// <summary>
        /// Signature used by getDatabaseNamesBackground to run getSqlServerDatabaseNames
        /// asynchronously through BeginInvoke and EndInvoke.
        /// </summary>
        private delegate DataTable getSqlServerDatabaseNamesDelegate(dataConnections dataconnection);

    }
}
