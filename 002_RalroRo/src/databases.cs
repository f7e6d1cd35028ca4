/*
 * Opens SQL Server and ODBC connections from a dataConnections record and runs the queries behind
 * the Data dispatcher: single values, database and table listings, row counts and full loads into
 * string-column DataTables. Every SQL Server connection string comes from getSsConnection, which
 * only builds the connection. Each caller opens it, and all but getOpenedSqlServerConnection
 * dispose it in a using block. The row counter and the full loader pick their statement from
 * tableViewSql ("T" table, "V" view, "S" custom sql) and read inside a local transaction that is
 * never committed. Long loads report through a BackgroundWorker via Data's helpers and check for
 * cancellation every 100 rows.
 */
using ExcelDBTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Windows.Forms;
using ExcelDna.Integration;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading;

namespace RalroRo
{
    /// <summary>
    /// SQL Server and ODBC access; errors go to BelmeTo.error_handler and the caller receives
    /// null, 0 or an error table instead of an exception.
    /// </summary>
    class databases
    {
        private delegate System.Data.DataTable getSqlServerDatabaseNamesDelegate(dataConnections dataconnection);
        /// <summary>
        /// The lookup runs on a pool thread, but waitForFinish blocks the caller until it ends.
        /// EndInvoke then returns the table, or null when the ping or query failed.
        /// </summary>
        public static System.Data.DataTable getDatabaseNamesBackground(dataConnections dataconnection)
        {

            getSqlServerDatabaseNamesDelegate namesDelegate = new getSqlServerDatabaseNamesDelegate(getSqlServerDatabaseNames);
            System.IAsyncResult cookie = namesDelegate.BeginInvoke(dataconnection, null, null);
            Data.waitForFinish(ref cookie, "Please wait - trying to connect to server - this could take a minute or two");
            cookie.AsyncWaitHandle.Close();
            return (namesDelegate.EndInvoke(cookie));

        }

        /// <summary>
        /// On failure the error is reported and null returned, so callers test for null. An opened
        /// connection belongs to the caller, who must close it.
        /// </summary>
        internal static object getOpenedSqlServerConnection(dataConnections dataConnectionsRec)
        {
            
                SqlConnection con = getSsConnection(dataConnectionsRec);
                try
                {
                    con.Open();
                }
                catch (Exception x)
                {
                    BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
                    con = null;
                }
                return con;
            
        }



        /// <summary>
        /// With allowMultiple, ExecuteScalar takes the first column of the first row and ignores
        /// the rest, and no rows gives "NO DATA". Otherwise the first row's first column is kept,
        /// and a second row replaces it with "MULTIPLE RESULTS DETECTED". For rows 5 and 7, the
        /// result is 5 after the first read and the marker after the second. No rows leaves null.
        /// After an exception, whatever was already read is returned.
        /// </summary>
        public static Object getSqlServerSingleData(SqlConnection con, string sql, Boolean allowMultiple)
        {
            Object theResult = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = con; //Assign the connection  
                    cmd.CommandText = sql;
                    if (allowMultiple)
                    {
                        theResult = cmd.ExecuteScalar();
                        if (theResult == null)
                        {
                            theResult = "NO DATA";
                        }
                    }
                    else
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            int resultCounter = 0;
                            while (reader.Read())
                            {
                                if (resultCounter > 0)
                                {
                                    theResult = "MULTIPLE RESULTS DETECTED";
                                    break;
                                }
                                else
                                {
                                    if (reader.FieldCount > 0)
                                    {
                                        theResult = reader[0];
                                        resultCounter++;
                                    }
                                    else
                                    {
                                        theResult = "NO DATA";
                                    }
                                }
                            }
                        }

                    }
                }
            }


            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
            }
            return theResult;
        }

        /// <summary>
        /// Uses the same rules, marker strings and null cases as getSqlServerSingleData, on an ODBC
        /// connection.
        /// </summary>
        internal static Object getODBCSingleData(OdbcConnection con, string sql, Boolean allowMultiple)
        {
            Object theResult = null;

            try
            {
                using (OdbcCommand cmd = new OdbcCommand())
                {
                    cmd.Connection = con; //Assign the connection  
                    cmd.CommandText = sql;
                    if (allowMultiple)
                    {
                        theResult = cmd.ExecuteScalar();
                        if (theResult == null)
                        {
                            theResult = "NO DATA";
                        }
                    }
                    else
                    {
                        using (OdbcDataReader reader = cmd.ExecuteReader())
                        {
                            int resultCounter = 0;
                            while (reader.Read())
                            {
                                if (resultCounter > 0)
                                {
                                    theResult = "MULTIPLE RESULTS DETECTED";
                                    break;
                                }
                                else
                                {
                                    if (reader.FieldCount > 0)
                                    {
                                        theResult = reader[0];
                                        resultCounter++;
                                    }
                                    else
                                    {
                                        theResult = "NO DATA";
                                    }
                                }
                            }
                        }

                    }
                }
            }


            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
            }
            return theResult;
        }
        /// <summary>
        /// The server must answer pingTest before any connection attempt; otherwise the error is
        /// reported and null returned. An unresolvable name throws inside pingTest, and the catch
        /// also returns null. The using declaration disposes the connection on both return paths.
        /// </summary>
        public static System.Data.DataTable  getSqlServerDatabaseNames(dataConnections dataconnection)
        {
            System.Data.DataTable resultTable = new System.Data.DataTable("names");

            try
            {
                if (pingTest(dataconnection.server) != System.Net.NetworkInformation.IPStatus.Success)
                {
                    BelmeTo.error_handler("Unable to ping server: " + dataconnection.server);
                    return null;
                }
                using SqlConnection dbCon = getSsConnection(dataconnection);
                dbCon.Open();

                // dbid > 4 leaves out the system databases.
                using (SqlDataAdapter da = new SqlDataAdapter("SELECT [name] FROM master.dbo.sysdatabases WHERE dbid > 4", dbCon))
                {
                    da.Fill(resultTable);

                    return resultTable;

                }
            }
            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
                return null;
            }
        }
        /// <summary>
        /// Sends one ICMP echo with a 120 ms timeout and returns its status. For an unresolvable
        /// name, Ping.Send throws PingException instead of returning a status, so callers need
        /// their own catch.
        /// </summary>
        public static System.Net.NetworkInformation.IPStatus pingTest(string servername)
        {
            using System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
            PingOptions options = new PingOptions();
            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            int timeout = 120;

            PingReply reply = ping.Send(servername, timeout, buffer, options);

            return reply.Status;
        }
        /// <summary>
        /// The SQL-login form trims the server name and passes uid, pwd and timeout. For server
        /// "db01 ", timeout 30 and dbname "Sales", it becomes Data
        /// Source=db01;uid=…;pwd=…;Connection Timeout=30;Initial Catalog=Sales.
        /// </summary>
        private static SqlConnection getSsConnection(dataConnections dataconnection)
        {
            SqlConnection dbCon = new SqlConnection();
            // A null sqlServerIntegrated counts as false, so only an explicit true selects Windows
            // authentication.
            if (!dataconnection.sqlServerIntegrated.GetValueOrDefault() || dataconnection.sqlServerIntegrated == null)
            {
                dbCon.ConnectionString = string.Format("Data Source={0};uid={1};pwd={2};Connection Timeout={3}", dataconnection.server.Trim(), dataconnection.sqlServerUserId, dataconnection.password, dataconnection.timeout);
            }
            else
            {
                dbCon.ConnectionString = string.Format("Data Source={0};Persist Security Info=False;Integrated Security=true;Connection Timeout={1};", dataconnection.server, dataconnection.timeout);
            }


            // Without dbname, no Initial Catalog is set and the server uses the login's default
            // database.
            if (!string.IsNullOrEmpty(dataconnection.dbname))
            {
                dbCon.ConnectionString = string.Format("{0};Initial Catalog={1}", dbCon.ConnectionString, dataconnection.dbname);
            }
            return dbCon;

        }


        /// <summary>
        /// If Open fails, the error is reported but the built, closed connection is still returned,
        /// unlike the SQL Server path, which returns null. retVal is null only when building the
        /// connection itself threw.
        /// </summary>
        public static OdbcConnection getODBCOpenedConnection(dataConnections dataConnection)
        {
            OdbcConnection retVal = null;
            try
            {
                retVal = new OdbcConnection(string.Format("dsn={0}", dataConnection.dsn.Trim()));
                // Credentials are appended only when both user id and password are non-empty;
                // otherwise the DSN's own settings supply the login.
                if (!string.IsNullOrEmpty(dataConnection.sqlServerUserId) && !string.IsNullOrEmpty(dataConnection.password))
                {
                    retVal.ConnectionString = string.Format("{0};Uid={1};Pwd={2}", retVal.ConnectionString, dataConnection.sqlServerUserId, dataConnection.password);
                }
                retVal.Open();

            }

            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
            }

            return retVal;
        }

        
        /// <summary>
        /// Any tableViewSql other than "T", including "S", lists views. A CommandTimeout of 0 means
        /// no time limit. Null is returned on failure.
        /// </summary>
        internal static System.Data.DataTable returnSSSchemaTables(dataConnections dataConnection)
        {
            System.Data.DataTable returnTable = new System.Data.DataTable();
            try
            {
                using (SqlConnection conn = getSsConnection(dataConnection))
                {
                    string tableType = dataConnection.tableViewSql == "T" ? "BASE TABLE" : "VIEW";
                    conn.Open();
                    using (SqlDataAdapter da = new SqlDataAdapter($"select * from INFORMATION_SCHEMA.TABLES WITH (NOLOCK) WHERE TABLE_TYPE = '{tableType}'", conn))
                    {
                        da.SelectCommand.CommandTimeout = 0;
                        da.Fill(returnTable);
                        conn.Close();
                        return returnTable;
                    }
                }
            }
            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
                return null;
            }
        }

        /// <summary>
        /// Counts the rows the loader would read, so a worker can show a total. "T" counts a table
        /// with NOLOCK, "V" a view, and "S" wraps the custom query in a derived table.
        /// </summary>
        public static int getSSNumberOfRows(dataConnections dataConnection)
        {
            SqlTransaction t = null;

            int tableRows = 0;
            try
            {
                using (SqlConnection con = getSsConnection(dataConnection))
                {
                    con.Open();
                    // SqlClient rejects commands that are not bound to a pending local transaction
                    // on their connection, hence cmd.Transaction below. The transaction is never
                    // committed and ends when the connection is disposed.
                    t = con.BeginTransaction();
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.CommandTimeout = 0;
                        switch (dataConnection.tableViewSql)
                        {
                            case "T":
                                cmd.CommandText = !string.IsNullOrEmpty(dataConnection.tableName) ?
                                    string.Format("SELECT COUNT(*) from {0} WITH (NOLOCK)", dataConnection.tableName) :
                                    "";
                                break;
                            case "V":
                                cmd.CommandText = !string.IsNullOrEmpty(dataConnection.tableName) ?
                                    string.Format("SELECT COUNT(*) from {0}", dataConnection.tableName) :
                                    "";
                                break;
                            case "S":
                                // SQL Server rejects ORDER BY in a derived table without TOP, so
                                // the clause is cut off. For "select a from t order by a", IndexOf
                                // returns 16, so Substring(0, 15) keeps "select a from t". A match
                                // at 0, or none, keeps the text whole. A null sql throws at
                                // ToUpper, and the catch returns 0.
                                string queryText = dataConnection.sql.ToUpper().IndexOf("ORDER BY", 0) <= 0
                                            ? dataConnection.sql
                                            : dataConnection.sql.Substring(0, dataConnection.sql.ToUpper().IndexOf("ORDER BY", 0) - 1);
                                cmd.CommandText = !string.IsNullOrEmpty(dataConnection.sql) ?
                                    string.Format("SELECT COUNT(*) from ({0}) as me", queryText) :
                                    "";

                                break;
                        }
                        cmd.Transaction = t;
                        cmd.Connection = con;
                        // A missing name or sql, or an unknown tableViewSql, leaves CommandText
                        // empty, so ExecuteScalar throws and 0 is returned. COUNT(*) comes back as
                        // int, matching the cast.
                        tableRows = (int)cmd.ExecuteScalar();
                        con.Close();
                        return tableRows;
                    }
                }
            }
            catch (Exception x)
            {
                BelmeTo.error_handler(x.Message, x, new System.Diagnostics.StackTrace(true));
                return 0;
            }
        }


        /// <summary>
        /// All columns are strings. numberOfRecords 0 reads every row. testonly only opens the
        /// connection and returns a one-row SUCCESS table. Failures return a table named ERROR
        /// holding the message, and cancellation returns null.
        /// </summary>
        public static System.Data.DataTable getSqlServerDataToLocalWithStatus(dataConnections dataConnection, long numberOfRecords, BackgroundWorker backgroundworker, Boolean testonly)
        {
            Data.setBackgroundReporting(backgroundworker, 'M', 0, "Loading Microsoft Sql Server Data");
            System.Data.DataTable dt = new System.Data.DataTable("sqlServer");
            SqlTransaction t = null;
            string colname; int colNamecount;
            int iRowCount = 0;
            int totalrows = 0;
            // The count costs a second query, so it runs only when a worker can show the total.
            if (backgroundworker != null)
            {  
                totalrows = getSSNumberOfRows(dataConnection); 
                Data.setBackgroundReporting(backgroundworker, 'T', totalrows, "");
            }
            
            try
            {
                using (SqlConnection theSqlConnection= getSsConnection(dataConnection))
                {
                    theSqlConnection.Open();
                    if (!testonly) //only occurs when setting up the connection - will not create a cursor
                    {
                        t = theSqlConnection.BeginTransaction();
                        using (SqlCommand cmd = new SqlCommand())
                        {
                            cmd.CommandTimeout = 0;
                            switch (dataConnection.tableViewSql)
                            {
                                case "T":
                                    cmd.CommandText = !string.IsNullOrEmpty(dataConnection.tableName) ?
                                        string.Format("SELECT * from {0} WITH (NOLOCK)", dataConnection.tableName) :
                                        "";
                                    break;
                                case "V":
                                    cmd.CommandText = !string.IsNullOrEmpty(dataConnection.tableName) ?
                                        string.Format("SELECT * from {0}", dataConnection.tableName) :
                                        "";
                                    break;
                                case "S":
                                    cmd.CommandText = !string.IsNullOrEmpty(dataConnection.sql) ?
                                        dataConnection.sql :
                                        "";
                                    break;
                            }
                            
                            cmd.Transaction = t;
                            cmd.Connection = theSqlConnection;
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                var schemaTable = reader.GetSchemaTable();

                                for (int i = 0; i < schemaTable.Rows.Count; i++)
                                {
                                    #region guarantee unique column name
                                    // The schema table's first column holds the column name. A
                                    // duplicate gets a counter appended to the last name tried, so
                                    // three columns named id become id, id-1 and id-1-2.
                                    colname = schemaTable.Rows[i].ItemArray[0].ToString();
                                        colNamecount = 1;
                                        
                                    while (dt.Columns[colname] != null)
                                    {
                                        colname = String.Format("{0}-{1}", colname, colNamecount);
                                        colNamecount++;
                                        // After 1000 tries the loop gives up. If the name is still
                                        // taken, Add throws DuplicateNameException and the ERROR
                                        // table is returned.
                                        if (colNamecount>1000)
                                        {
                                           break;
                                        }
                                    }
                                    #endregion guarantee unique column name
                                   
                                        dt.Columns.Add(new System.Data.DataColumn(colname ));
                                    

                                }



                                while (reader.Read())
                                {
                                    iRowCount++;
                                    // iRowCount rises before the test, so with numberOfRecords 50,
                                    // row 51 is read and dropped: the table holds 50 rows and the
                                    // final progress report says 51.
                                    if (numberOfRecords != 0)
                                    {
                                        if (iRowCount > numberOfRecords)
                                        {
                                            break;
                                        }
                                    }
                                
                                    List<string> result = new List<string>();
                                    for (int f = 0; f < reader.FieldCount; f++)
                                    {
                                        // SQL NULL arrives as DBNull, whose ToString() is empty,
                                        // so NULL columns are stored as empty strings.
                                        if (reader.GetValue(f) != null)
                                        {
                                            result.Add(reader.GetValue(f).ToString());
                                        }
                                        else
                                        {
                                            result.Add("N/A");
                                        }
                                    }
                                    dt.Rows.Add(result.ToArray());
                                    if (iRowCount % 100 == 0 && backgroundworker != null)  // only update on rows 100, 200, 300 etc
                                    {
                                        // Returning null leaves the using block, and disposing the
                                        // connection also ends the open transaction.
                                        if (backgroundworker.CancellationPending == true)
                                        {
                                            return null;
                                        }
                                        backgroundworker.ReportProgress(iRowCount);
                                     }
                                }
                                reader.Close();
                                t.Rollback();
                                theSqlConnection.Close();
                            }
                        }
                         
                    }
                    if(backgroundworker!=null)
                    {
                        backgroundworker.ReportProgress(iRowCount);
                    }
                    if (dt.Rows.Count==0 && dt.Columns.Count == 0)
                    {
                        dt.Columns.Add(new System.Data.DataColumn("SUCCESS"));
                        List<string> result = new List<string>();
                        result.Add("Connection was successful!");
                        dt.Rows.Add(result.ToArray());
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Rollback can itself throw, for example once the transaction has completed, so it
                // is guarded so that the original message still reaches the ERROR table.
                try
                {
                    if (t != null)
                    {
                        t.Rollback();
                    }
                }
                catch
                {
                }
                // Callers can tell a failure from data by the ERROR table name or column. The
                // error handler is not called on this path.
                System.Data.DataTable errorDt = new System.Data.DataTable("ERROR");
                errorDt.Columns.Add(new System.Data.DataColumn("ERROR"));
                
                    List<string> result = new List<string>();
                    result.Add(ex.Message);
                    errorDt.Rows.Add(result.ToArray());

                    return errorDt;
                

            }
        }

        /// <summary>
        /// Names are trimmed and empty ones are skipped.
        /// </summary>
        public static List<string> GetUserSystemDSN()
        {
            int rc = 0;
            IntPtr envHandle = IntPtr.Zero;

            List<string> result = new List<string>();

            // -1 is ODBC's SQL_ERROR; without an environment handle, the empty list is returned.
            rc = OdbcWrapper.SQLAllocEnv(ref envHandle);
            if (rc == -1)
            {
                return (result);
            }
            int retcode = 0;

            System.Text.StringBuilder sDSN = new System.Text.StringBuilder(1024);
            System.Text.StringBuilder sDSNDesc = new System.Text.StringBuilder(1024);



            int dsnLength = 0;
            int descLength = 0;
            // Direction 1 is SQL_FETCH_NEXT, so each call returns the next source. The loop runs
            // only while the code is 0 (SQL_SUCCESS), and any other code, including the
            // end-of-list code, stops it.
            while (retcode == 0)
            {
                retcode = OdbcWrapper.SQLDataSources(envHandle, 1, sDSN, sDSN.Capacity, ref dsnLength, sDSNDesc, sDSNDesc.Capacity, ref descLength);
                if (retcode == 0 && !string.IsNullOrEmpty(sDSN.ToString()))
                {
                    result.Add(sDSN.ToString().Trim());
                }
            }
            OdbcWrapper.SQLFreeEnv(envHandle);

            return result;
        }

    }

     
}
