/*
 * Reads and writes Excel workbooks through the Jet and ACE OLE DB providers. Every connection
 * string comes from one of two builders, which pick the provider from the file extension and set
 * the header flag; an unknown extension yields an empty string. The schema, sheet-list and data
 * readers each open their own connection per call. On failure they log through
 * BelmeTo.error_handler and return a one-column ERROR table, or an error entry in the list,
 * instead of throwing. The writer creates one sheet per DataTable and fills it with generated SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using ExcelDBTools;

namespace RalroRo
{
    class excelInterop
    {
        //CUSTOM ROUTINES
        public static DataColumn getColumn(DataTable ds, string colname)
        {
            // Names are compared after trimming both sides, exactly and case-sensitively, so "
            // Name " matches "Name" but "name" does not. The first match wins, and null means no
            // column matched.
            foreach (DataColumn dc in ds.Columns)
            {
                if (dc.ColumnName.Trim() == colname.Trim())
                {
                    return dc;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps an OLE DB type code to a type name, using ColumnSize values set by the caller. A
        /// present CHARACTER_MAXIMUM_LENGTH gives 0 or a positive size; otherwise COLUMN_FLAGS
        /// gives -2, -1 or -3. Unlisted codes fall back to memo for -1 and varchar for anything
        /// else.
        /// </summary>
        private static string GetDataType(int OLEDataType, int ColumnSize, int NumericPrecision, int NumericScale)
        {
            switch (OLEDataType)
            {
                case (int)OleDbType.SmallInt:
                    return "integer";
                case (int)OleDbType.Integer:
                    // Both -1 and any other size give Long; only -2 gives counter(1,1).
                    switch (ColumnSize)
                    {
                        case -1:
                            return "Long";
                        case -2:
                            return "counter(1,1)";
                        default:
                            return "Long";
                    }
                case (int)OleDbType.Single:
                    return "single";
                case (int)OleDbType.Double:
                    return "double";
                case (int)OleDbType.Currency:
                    return "money";
                case (int)OleDbType.Date:
                    return "dateTime";
                case (int)OleDbType.Boolean:
                    return "bit";
                case (int)OleDbType.UnsignedTinyInt:
                    return "byte";
                case (int)OleDbType.Guid:
                    return "memo";
                // Example: a WChar column with no maximum length and flags 0x7a gets -1 and maps
                // to memo. With flags 0x5a it gets -2, which neither check catches, so it maps to
                // varchar.
                case (int)OleDbType.WChar:
                    if (ColumnSize == 0)
                    {
                        return "memo";
                    }
                    if (ColumnSize == -1)
                    {
                        return "memo";
                    }
                    return "varchar";
                case (int)OleDbType.Numeric:
                    return "decimal";
                // Binary checks in a different order from WChar: -1 gives memo, 0 gives OLE, and
                // every other size, including -2 and -3, gives varchar.
                case (int)OleDbType.Binary:
                    if (ColumnSize == -1)
                    {
                        return "memo";
                    }
                    if (ColumnSize == 0)
                    {
                        return "OLE";
                    }
                    return "varchar";
                default:
                    if (ColumnSize == -1)
                    {
                        return "memo";
                    }
                    return "varchar";
            }
        }

        public static DataTable returnExcelOledbSchema(dataConnections dataConnection)        
        {
            DataTable ds = new DataTable();

            try
            {
                // These checks throw inside the try, so a blank or absent file reaches the caller
                // as the ERROR table, not as an exception.
                if (string.IsNullOrEmpty(dataConnection.fileName))
                    throw new ArgumentException("No EXCEL file defined for this connection");

                if (!File.Exists(dataConnection.fileName))
                    throw new ArgumentException(String.Format("This file does not exist: {0}", dataConnection.fileName));

                using (OleDbConnection conn = new OleDbConnection(getExcelOledbConString(dataConnection.fileName, (bool)dataConnection.doesFirstRowContainTitles)))
                {                 
                    conn.Open();

                        switch (dataConnection.tableViewSql)
                        {
                            case "T":
                                ds = conn.GetSchema("Tables");
                                break;
                            case "V":
                                ds = conn.GetSchema("Views");
                                break;
                            case "C":    //Columns
                                string[] tableinfo; 
                                string[] restrictions;

                                // A dotted name splits into schema and table, so "dbo.Sheet1$"
                                // gives schema "dbo" and table "Sheet1$"; any parts after a second
                                // dot are ignored. Without a dot, the schema slot is null.
                                if (dataConnection.tableName.Contains("."))
                                {
                                    tableinfo = dataConnection.tableName.Split('.');
                                }
                                else
                                {
                                    tableinfo = new string[2] { null, dataConnection.tableName };
                                }

                                // The table name sits in the third restriction slot, and the same
                                // array is passed to both the Columns and the Indexes queries.
                                restrictions = new string[4] { null, null, tableinfo[1], null };

                                ds = conn.GetSchema("Columns", restrictions);

                                DataTable indexDT = conn.GetSchema("Indexes", restrictions);

                                DataTable Schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableinfo[1], null });

                                // DATA_TYPE is dropped and added again as a string column so it
                                // can hold mapped type names instead of the provider's numeric
                                // codes. It now sits after IsKey and IsUnique, near the end of the
                                // column list.
                                ds.Columns.Remove("DATA_TYPE");
                                ds.Columns.Add("IsKey", typeof(bool));                  //PK
                                ds.Columns.Add("IsUnique", typeof(bool));               //NN
                                ds.Columns.Add("DATA_TYPE", typeof(string));            //Data Type
                                ds.Columns.Add("UNIQUE_KEY_FIELDS", typeof(string));    //Unique Key

                                foreach (DataRow dr in ds.Rows)
                                 {
                                    dr["TABLE_SCHEMA"] = tableinfo[0];

                                    // Only the first index row naming this column counts. A
                                    // non_unique value containing "0" marks the column unique.
                                    foreach (DataRow drI in indexDT.Rows)
                                    {
                                        if (drI["COLUMN_NAME"].ToString() == dr["COLUMN_NAME"].ToString())
                                        {
                                            bool uniqueColumn = drI["non_unique"].ToString().Contains("0");

                                            if ((dr["IsUnique"].ToString() == "") || (dr["IsUnique"].ToString() == "False"))
                                            {
                                                dr["IsUnique"] = uniqueColumn;
                                            }
                                            break;
                                        }
                                    }

                                    // Every schema row with the same column name is applied, so a
                                    // later match overwrites DATA_TYPE.
                                    foreach (DataRow drSchema in Schema.Rows)
                                    {
                                        if (drSchema["COLUMN_NAME"].ToString() == dr["COLUMN_NAME"].ToString())
                                        {
                                            int columnSize;
                                            // A present maximum length is used as the size
                                            // directly; otherwise the size is a negative value
                                            // chosen from COLUMN_FLAGS for GetDataType.
                                            if (drSchema["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                            {
                                                columnSize = Convert.ToInt32(drSchema["CHARACTER_MAXIMUM_LENGTH"]);
                                            }
                                            else
                                            {
                                                switch (Convert.ToInt32(drSchema["COLUMN_FLAGS"]))
                                                {
                                                    case 0x5a:
                                                        columnSize = -2; // Indicate "MEMO"
                                                        break;
                                                    case 0x7a:
                                                        columnSize = -1; // Indicate "TEXT"
                                                        break;
                                                    default:
                                                        columnSize = -3;
                                                        break;
                                                }
                                            }

                                            int NumericPrecision;
                                            // A missing precision or scale becomes -1 before both
                                            // are passed to GetDataType.
                                            if (drSchema["NUMERIC_PRECISION"] == DBNull.Value)
                                            {
                                                NumericPrecision = -1;
                                            }
                                            else
                                            {
                                                NumericPrecision = System.Convert.ToInt32(drSchema["NUMERIC_PRECISION"]);
                                            }

                                            int NumericScale;
                                            if (drSchema["NUMERIC_SCALE"] == DBNull.Value)
                                            {
                                                NumericScale = -1;
                                            }
                                            else
                                            {
                                                NumericScale = System.Convert.ToInt32(drSchema["NUMERIC_SCALE"]);
                                            }

                                            // A null provider type code gives "general"; otherwise
                                            // the code is unboxed to int and mapped.
                                            if (drSchema["DATA_TYPE"] == DBNull.Value)
                                            {
                                                dr["DATA_TYPE"] = "general";
                                            }
                                            else
                                            {
                                                dr["DATA_TYPE"] = GetDataType((int)drSchema["DATA_TYPE"], columnSize, NumericPrecision, NumericScale);
                                            }
                                        }
                                    }
                                }

                                // Writes each cell with its column name to the console, one line
                                // per cell, pairing values and columns by position.
                                foreach (DataRow dr in ds.Rows)
                                {
                                    int x = 0;
                                    foreach(DataColumn col in ds.Columns)
                                    {
                                        Console.WriteLine(String.Format("{0}, {1}", dr.ItemArray[x], col.ColumnName));
                                        x++;
                                    }
                                }
                                break;

                            case "I":       //Inline SQL
                                // KeyInfo makes the reader add key and base-column information to
                                // its schema table. The reader is disposed right after the schema
                                // is taken, without reading any row.
                                using (OleDbCommand oCmd = new OleDbCommand())
                                {
                                    oCmd.Connection = conn;
                                    // tableName goes into the SQL text as it is, with no brackets
                                    // or $ suffix added.
                                    oCmd.CommandText = String.Format("SELECT * from {0}",dataConnection.tableName);
                                    using (OleDbDataReader oDtlReader = oCmd.ExecuteReader(CommandBehavior.KeyInfo))
                                    {
                                        ds = oDtlReader.GetSchemaTable();
                                    }
                                }
                                break;

                            default:
                                break;
                        }

                    conn.Close();
                }
                return ds;
            }
            catch (Exception ex)
            {
                // The error is logged with a stack trace that carries file and line information,
                // then returned as data.
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));

                DataTable dtError = new DataTable("ERROR");
                DataColumn dc = new DataColumn("ERROR");
                dtError.Columns.Add(dc);
                List<string> errRow = new List<string> {ex.Message};
                dtError.Rows.Add(errRow.ToArray());

                return dtError;
            }
        }

        public delegate List<string> returnExcelEworkbooksDelegage(string excelFilename, bool hdrhastitles);

        /// <summary>
        /// Lists the names the provider reports as tables. A name containing a quote or $ loses a
        /// leading quote, a trailing quote and then one trailing $, so "'My Sheet$'" becomes "My
        /// Sheet" and "Sheet1$" becomes "Sheet1". Names with neither character are kept unchanged.
        /// </summary>
        public static List<string> returnExcelWorkbooks(string excelFilename, bool hdrHasTitles = false)
        {
            List<string> sheets = new List<string>();

            try
            {
                using (OleDbConnection conn = new OleDbConnection(getExcelOledbConString(excelFilename, hdrHasTitles)))
                {
                    conn.Open();
                    DataTable excelSchema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,null);

                    foreach (DataRow row in excelSchema.Rows)
                    {
                        string WorksheetName = row["TABLE_NAME"].ToString();

                        if (WorksheetName.Contains("$") || WorksheetName.Contains("'"))
                        {
                            // The checks run in order, so "Sheet1$'" without a leading quote first
                            // loses its closing quote and then the $ now at its end.
                            if (WorksheetName[0] == '\'')
                            {
                                WorksheetName = WorksheetName.Substring(1, WorksheetName.Length - 1);
                            }

                            if (WorksheetName[WorksheetName.Length-1] == '\'')
                            {
                                WorksheetName = WorksheetName.Substring(0, WorksheetName.Length - 1);
                            }

                            if (WorksheetName[WorksheetName.Length - 1] == '$')
                            {
                                WorksheetName = WorksheetName.Substring(0, WorksheetName.Length - 1);
                            }
                        }

                        sheets.Add(WorksheetName);
                    }

                    conn.Close();
                }

                return sheets;
            }
            catch (Exception ex)
            {
                // On failure the list keeps any names already read and ends with an error entry,
                // so a failed call still returns a non-empty list.
                sheets.Add("ERROR reading excel (is this file in use by another process?) - see log");
                BelmeTo.error_handler(ex.Message);

                return sheets;
            }
        }
        /// <summary>
        /// Runs returnExcelWorkbooks through the delegate's BeginInvoke, always without header
        /// titles, and passes the IAsyncResult and status text to Data.waitForFinish. EndInvoke
        /// then yields the sheet list, which replaces the caller's list through the ref parameter.
        /// </summary>
        public static void returnExcelWorkbooksBackground(string excelFilename, ref List<string> workbooks, MainForm.setStatusDelegate setStatus)
        {
            returnExcelEworkbooksDelegage excelWorkbook = new returnExcelEworkbooksDelegage(excelInterop.returnExcelWorkbooks);

            IAsyncResult ar = excelWorkbook.BeginInvoke(excelFilename, false, null, null);
            Data.waitForFinish(ref ar, "Retrieving workbooks....", setStatus, null);

            workbooks = excelWorkbook.EndInvoke(ar);
            // The wait handle is closed only after EndInvoke has returned.
            ar.AsyncWaitHandle.Close();
        }

        //---------------- ExcelInterop getting connection string from XLS extension
        public static string getExcelOledbConStringForWriting(string excelFilename, bool headerHasTitles = false)
        {
            // These writing templates keep Mode=ReadWrite and leave out IMEX, unlike the reading
            // builder below.
            string xls = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=XLS;Mode=ReadWrite;Extended Properties=""Excel 8.0;HDR=Yes""";
            string xlsx = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=XLS;Mode=ReadWrite;Extended Properties=""Excel 12.0 Xml;HDR=YES""";
            string r = null;

            // GetExtension returns null for a null name, which falls to the default case. The
            // match ignores case, so "Book.XLSX" selects the ACE template, while ".xlsm" or ".csv"
            // yield an empty string.
            string excelFormat = System.IO.Path.GetExtension(excelFilename);

            switch (excelFormat?.ToLowerInvariant())
            {
                case (".xls"):
                    // The placeholder XLS is replaced by the whole path. The extension check
                    // ignores case, so ".XLS" reads as ".xls".
                    r = xls.Replace("XLS", excelFilename);
                    if (!headerHasTitles)
                    {
                        // Replaces the header flag only, so the path keeps its letters.
                        r = r.Replace("HDR=Yes", "HDR=No");
                    }
                    break;
                case (".xlsx"):
                    // The xlsx template spells the flag HDR=YES, so the switch below must match
                    // that spelling, unlike the xls branch.
                    r = xlsx.Replace("XLS", excelFilename);
                    if (!headerHasTitles)
                    {
                        r = r.Replace("HDR=YES", "HDR=NO");
                    }
                    break;
                default:
                    r = "";
                    break;
            }

            return r;
        }
        public static string getExcelOledbConString(string excelFilename, bool headerHasTitles = false)
        {
            // IMEX=1 asks the driver to read mixed-type columns as text. Unlike the xls template,
            // the xlsx one has no Mode setting.
            string xls = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=XLS;Mode=ReadWrite;Extended Properties=""Excel 8.0;HDR=Yes;IMEX=1""";
            string xlsx = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=XLS;Extended Properties=""Excel 12.0 Xml;HDR=YES;IMEX=1""";
            string r = null;

            string excelFormat = System.IO.Path.GetExtension(excelFilename);

            switch (excelFormat?.ToLowerInvariant())
            {
                case (".xls"):
                    r = xls.Replace("XLS", excelFilename);
                    if (!headerHasTitles)
                    {
                        r = r.Replace("HDR=Yes", "HDR=No");
                    }
                    break;
                case (".xlsx"):
                    r = xlsx.Replace("XLS", excelFilename);
                    if (!headerHasTitles)
                    {
                        r = r.Replace("HDR=YES", "HDR=NO");
                    }
                    break;
                default:
                    r = "";
                    break;
            }

            return r;
        }

        //EXCEL Management
        public static void releaseObject(object obj)
        {
            try
            {
                // FinalReleaseComObject drops every reference the runtime-callable wrapper holds
                // at once. A non-COM argument throws, and the error is logged rather than
                // rethrown.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(obj);
                obj = null;

            }
            catch (Exception ex)
            {
                obj = null;
                BelmeTo.error_handler(ex.Message);
            }
        }

        /// <summary>
        /// Creates one "&lt;table&gt;_Association" sheet per table and inserts every row as quoted
        /// text with single quotes removed. Header row is on. Errors are logged and false is
        /// returned.
        /// </summary>
        public static bool writeToExcelOleDb(DataSet ds, string excelFileName)
        {
            // Holds the type name chosen for the column currently being added to the CREATE TABLE
            // text.
            string accType;
            bool retCode = true;

            try
            {
                // Header titles on means the first sheet row holds the column names from CREATE
                // TABLE.
                using (OleDbConnection conn = new OleDbConnection(excelInterop.getExcelOledbConStringForWriting(excelFileName, true)))
                {
                    conn.Open();

                    foreach (DataTable dt in ds.Tables)
                    {
                        // Example: a table "Orders " with an Int32 column Id and a String column
                        // Name yields "CREATE TABLE Orders_Association ([Id] Double,[Name] memo)".
                        // The table name is trimmed, while column names are only bracketed.
                        string sqlCreateTable = "CREATE TABLE " + dt.TableName.Trim() + "_Association (";

                        foreach (DataColumn column in dt.Columns)
                        {
                            // Ordinal is the column's position, so a comma goes before every
                            // column except the first.
                            if (column.Ordinal > 0)
                            {
                                sqlCreateTable += ",";
                            }

                            sqlCreateTable += "[" + column.ColumnName + "]";

                            // Only String, Int32, UInt32 and Double are mapped by name. Every
                            // other .NET type, including DateTime and Decimal, gets the type text
                            // "string".
                            switch (column.DataType.Name)
                            {
                                case "String":
                                    accType = "memo";
                                    break;
                                case "Int32":
                                    accType = "Double";
                                    break;
                                case "UInt32":
                                    accType = "Double";
                                    break;
                                case "Double":
                                    accType = "Double";
                                    break;
                                default:
                                    accType = "string";
                                    break;
                            }

                            sqlCreateTable = sqlCreateTable + " " + accType;
                        }

                        sqlCreateTable += ")";

                        // One command object runs the CREATE TABLE and then each INSERT on the
                        // same connection.
                        using (OleDbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = sqlCreateTable;
                            cmd.ExecuteNonQuery();

                            string insertSql = "INSERT INTO " + dt.TableName.Trim() + "_Association VALUES(";


                            foreach (DataRow dr in dt.Rows)
                            {
                                // The statement is rebuilt from scratch for every row, so nothing
                                // carries over from the previous row. Example: a row (7, null)
                                // gives "INSERT INTO Orders_Association VALUES('7',NULL)".
                                insertSql = "INSERT INTO " + dt.TableName.Trim() + "_Association VALUES(";

                                for (int i = 0; i < dt.Columns.Count; i++)
                                {
                                    if (i > 0)
                                    {
                                        insertSql += ",";

                                    }
                                    // Every value is quoted text even for Double columns.
                                    // Apostrophes are removed, so "O'Neil" is written as "ONeil".
                                    // A null value is written as NULL.
                                    insertSql = insertSql + (dr.IsNull(i) ? "NULL" : "'" + dr[i].ToString().Trim().Replace("'", "") + "'");
                                }
                                insertSql += ")";
                                cmd.CommandText = insertSql;
                                // Each row is a separate statement, and no transaction wraps them,
                                // so nothing already executed is undone if a later statement
                                // fails.
                                cmd.ExecuteNonQuery();
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure skips all remaining rows and tables, is logged with a stack trace,
                // and makes the result false.
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));
                retCode = false;
            }


            return retCode;
        }

        //----------------------- BACKGROUND WORKER METHODS ---------------------
        // ReportProgress: progressIndicator = "M" mesg, "E" error, "P" percent, "T" total rows

        public static DataTable copy_excelDatatolocalwithStatusOLEDB(dataConnections connectionRec, string range,
            bool hdrhastitles, int number_of_rows, BackgroundWorker backgroundworker)
        {
            int i = 0;

            DataTable dt = new DataTable();
            dt.TableName = "EXCEL";

            try
            {
                // Progress codes follow the table above: M carries a message, T the total row
                // count and E an error.
                Data.setBackgroundReporting(backgroundworker, 'M', 0, "Initializing Excel....");
                using (OleDbConnection conn = new OleDbConnection(getExcelOledbConString(connectionRec.fileName, hdrhastitles)))
                {
                    conn.Open();

                    using (OleDbCommand oCmd = conn.CreateCommand())
                    {
                        // The row count runs only when a worker is given. It always counts the
                        // whole sheet, even when stored SQL is used below.
                        if (backgroundworker != null)
                        {
                            oCmd.CommandText = String.Format("SELECT  COUNT(*) from [{0}$]", connectionRec.worksheet);
                            int numberOfRows = Convert.ToInt32(oCmd.ExecuteScalar());

                            if (backgroundworker != null)
                                Data.setBackgroundReporting(backgroundworker, 'T', numberOfRows, "");
                        }

                        // S runs the connection's stored SQL as it is. Any other code reads the
                        // whole sheet, so worksheet "Sheet1" becomes "SELECT * from [Sheet1$]".
                        if (connectionRec.tableViewSql == "S")
                        {
                            oCmd.CommandText = connectionRec.sql;
                        }
                        else
                        {
                            oCmd.CommandText = String.Format("SELECT * from [{0}$]", connectionRec.worksheet);
                        }

                        using (OleDbDataAdapter oCmdAdapter = new OleDbDataAdapter())
                        {
                            oCmdAdapter.SelectCommand = oCmd;
                            // Fill loads every row the command returns into dt in one call.
                            oCmdAdapter.Fill(dt);
                            oCmdAdapter.Dispose();
                        }
                    }
                    conn.Dispose();
                }

                if (backgroundworker != null)
                    backgroundworker.ReportProgress(i);

                return dt;
            }
            catch (Exception ex)
            {
                // On failure the worker gets an E report, and the caller gets a table named ERROR
                // with one ERROR column and one message row.
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));
                Data.setBackgroundReporting(backgroundworker, 'E', 0, "Error!");

                DataTable err = new DataTable();
                err.TableName = "ERROR";
                DataColumn col = new DataColumn();
                col.ColumnName = "ERROR";
                err.Columns.Add(col);
                List<string> row = new List<string>();
                row.Add("There was an error loading your EXCEL spreadsheet. If this is 2003 saved format (xls) make sure it does not exceed maximum limit of approximately 60000 rows. I was able to load: " + i.ToString());
                err.Rows.Add(row.ToArray());

                return err;
            }
        }

        /// <summary>
        /// Null and DateTime are never numeric; Int16, Int32, Int64, Decimal, Single, Double and
        /// Boolean always are. Anything else counts when its text parses as a Double under the
        /// current culture, so the byte 5 and the string "12.5" pass, while "abc" fails.
        /// </summary>
        public static bool IsNumeric(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }
    }
}
