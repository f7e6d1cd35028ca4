/*
 * Reads Excel workbooks as OleDb data. getExcelOledbConString picks the provider from the file's
 * extension, and getOpenedOledbConnection opens a connection for a dataConnections record with it.
 * copy_excelDatatolocalwithStatusOLEDB runs SQL on a connection that the caller opened and still
 * owns, and leaves it open. Both of the last two log a failure through BelmeTo.error_handler and
 * return null instead of throwing.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using ExcelDBTools;

namespace RalroRo
{
    /// <summary>
    /// Excel workbooks as a data source, through OleDb (Jet for .xls, ACE for .xlsx).
    /// </summary>
    class excelInterop
    {
        /// <summary>
        /// Returns null, after logging, when the workbook cannot be opened.
        /// </summary>
        public static OleDbConnection getOpenedOledbConnection(dataConnections connectionRec)
        {
            OleDbConnection conn = null;
            try
            {
                // A record whose title flag is null is read as having no title row (HDR=No).
                conn = new OleDbConnection(getExcelOledbConString(connectionRec.fileName, connectionRec.doesFirstRowContainTitles.GetValueOrDefault()));
                conn.Open();
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));
                conn = null;
            }
            return conn;
        }

        /// <summary>
        /// One value of the sql, by the same rules as databases.getODBCSingleData.
        /// </summary>
        public static object copy_excelDatatolocalwithStatusOLEDB(OleDbConnection conn, string sql, bool allowMultiple)
        {
            object theResult = null;
            try
            {
                using (OleDbCommand oCmd = conn.CreateCommand())
                {
                    oCmd.CommandText = sql;
                    if (allowMultiple)
                    {
                        // ExecuteScalar takes the first cell of the first row and ignores any
                        // further rows; it gives null when no row comes back, which is turned into
                        // "NO DATA".
                        theResult = oCmd.ExecuteScalar() ?? "NO DATA";
                    }
                    else
                    {
                        using (OleDbDataReader reader = oCmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                theResult = reader.FieldCount > 0 ? reader[0] : "NO DATA";
                                // A second row replaces the value with a marker: a query returning
                                // 3 and then 5 gives "MULTIPLE RESULTS DETECTED", not 3. With no
                                // row at all, theResult stays null.
                                if (reader.Read())
                                {
                                    theResult = "MULTIPLE RESULTS DETECTED";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));
            }
            return theResult;
        }

        public static string getExcelOledbConString(string excelFilename, bool headerHasTitles = false)
        {
            // A name with no extension, or with any other extension, falls to the default. Its
            // empty string makes Open fail, so getOpenedOledbConnection logs and returns null.
            switch (System.IO.Path.GetExtension(excelFilename)?.ToLowerInvariant())
            {
                case ".xls":
                    return string.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Mode=ReadWrite;Extended Properties=""Excel 8.0;HDR={1};IMEX=1""", excelFilename, headerHasTitles ? "Yes" : "No");
                case ".xlsx":
                    return string.Format(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=""Excel 12.0 Xml;HDR={1};IMEX=1""", excelFilename, headerHasTitles ? "YES" : "NO");
                default:
                    return "";
            }
        }
    }
}
