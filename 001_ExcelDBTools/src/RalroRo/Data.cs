/*
 * Sends requests for connections, schema and row data to the excelInterop, flatFiles or databases
 * helpers according to a one-letter connectionType code. getDataBackground runs getData through an
 * asynchronous delegate while waitForFinish polls it and keeps MainForm or AddSql status text
 * updated. The BackgroundWorker helpers forward progress values and backgroundMessage records to a
 * worker's progress handlers. The compress and decompress pairs turn a DataTable or List into
 * BinaryFormatter bytes wrapped in GZip and back; the byte count from compression must be passed
 * to the matching decompression. getDataType folds SQL type names into four coarse categories.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Data.Common;
using System.IO.Compression;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using ExcelDBTools;

namespace RalroRo
{
    class Data
    {
        /// <summary>
        /// Has the same parameters as getData, but without the default on testonly, so
        /// getDataBackground can start getData on a thread-pool thread through BeginInvoke.
        /// </summary>
        public delegate DataTable getDataDelegate(dataConnections dataConnectionsRec,
            int numberOfRecords, bool testonly);

        public static object getDataConnection(dataConnections dataConnectionsRec)
        {
            // Only code "S" yields a connection, opened by the databases helper; every other code
            // returns null, so callers must check the result for null.
            switch (dataConnectionsRec.connectionType)
            {
                case "S":
                    return databases.getOpenedSqlServerConnection(dataConnectionsRec);
                    
                default:
                    return null;
            }
        }
        public static object getSchema(dataConnections dataConnectionsRec)
        {
            // Codes "S" and "O" read table lists through databases and "E" through excelInterop;
            // "F" and unknown codes return null.
            switch (dataConnectionsRec.connectionType)
            {
                case "S":
                    {
                        return databases.returnSSSchemaTables(dataConnectionsRec);
                    }
                case "O": return databases.returnODBCSchemaTables(dataConnectionsRec);
                case "E":
                    return excelInterop.returnExcelOledbSchema(dataConnectionsRec);
                default: return null;
            }
        }
        public static DataTable getData(dataConnections dataConnectionsRec, int numberOfRecords,
            bool testonly = false)
        {
            // Starts as an empty table so that a connectionType matching no case returns an empty
            // DataTable rather than null.
            DataTable resultTable = new DataTable();
            switch (dataConnectionsRec.connectionType)
            {
                case "E":
                {
                        // doesFirstRowContainTitles is nullable and read through Value, so it must
                        // be set for "E" connections or this throws InvalidOperationException.
                        resultTable = excelInterop.copy_excelDatatolocalwithStatusOLEDB(dataConnectionsRec,
                            " ", dataConnectionsRec.doesFirstRowContainTitles.Value, numberOfRecords, null);
                        break;
                }
                case "F":
                    {
                        resultTable = flatFiles.return_ff_data(dataConnectionsRec, numberOfRecords, null);
                        break;
                    }
                case "S":
                    {
                        // testonly is forwarded only to the databases readers; the "E" and "F"
                        // paths do not receive it.
                        resultTable =  databases.getSqlServerDataToLocalWithStatus(dataConnectionsRec, numberOfRecords, null, testonly);
                        break;
                    }
                case "O":
                    {
                        resultTable = databases.getODBCDataWithStatus(dataConnectionsRec, numberOfRecords, null, testonly);
                        break;
                    }
            }
            return resultTable;
        }
        public static List<string> getListOfProviders()
        {
            DataTable table = DbProviderFactories.GetFactoryClasses();
            List<string> list = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                }
            }
            return list;
        }
        public static void getDataBackground(ref DataTable resultTable,
            dataConnections dataConnectionsRec, int numberOfRecords,
            bool testonly, MainForm.setStatusDelegate setStatusMainForm,
            AddSql.setStatusDelegate setStatusAddSql)
        {
            // Blocks the calling thread until the read finishes: getData runs on a thread-pool
            // thread while this thread polls in waitForFinish, so the table is ready in the ref
            // parameter when the method returns.
            getDataDelegate dataDelegate = new getDataDelegate(Data.getData);
            IAsyncResult result = dataDelegate.BeginInvoke(dataConnectionsRec,
                numberOfRecords, testonly, null, null);
            waitForFinish(ref result, "Attempting to read data from source....", setStatusMainForm, setStatusAddSql);
            // EndInvoke returns getData's table and rethrows on this thread any exception raised
            // during the read.
            resultTable = dataDelegate.EndInvoke(result);
            // Releases the wait handle created by BeginInvoke once the result has been taken.
            result.AsyncWaitHandle.Close();
        }

        /// <summary>
        /// Polls the asynchronous call every 150 ms and re-sends the same message to each non-null
        /// status delegate on every pass. Once IsCompleted turns true, it clears them with a single
        /// space and true. It returns only after completion, so a read that never finishes keeps
        /// the caller here.
        /// </summary>
        public static void waitForFinish(ref IAsyncResult result, string message, MainForm.setStatusDelegate setStatus, AddSql.setStatusDelegate setStatusAddSql)
        {
            if (setStatus != null) setStatus(message, false);
            if (setStatusAddSql != null) setStatusAddSql(message, false);
            int elapsedWaitingPeriod = 0;
            while (!result.IsCompleted)
            {
                if (setStatus != null) setStatus(message, false);
                if (setStatusAddSql != null) setStatusAddSql(message, false);
                Thread.Sleep(150);
                elapsedWaitingPeriod++;
            }

            if (setStatus != null) setStatus(" ", true);
            if (setStatusAddSql != null) setStatusAddSql(" ", true);
        }
        /// <summary>
        /// A null worker is allowed and means no reporting, so the same code can run with or
        /// without a BackgroundWorker.
        /// </summary>
        public static void setBackgroundProgress(BackgroundWorker backgroundworker, int progress)
        {
            if (backgroundworker != null)
                backgroundworker.ReportProgress(progress);
        }
        /// <summary>
        /// Sends a backgroundMessage as the UserState of a progress report with percentage 0, so a
        /// ProgressChanged handler must read directive, maximumRecs and message from UserState. Any
        /// exception, such as ReportProgress on a worker not set to report progress, goes to
        /// BelmeTo.error_handler instead of propagating.
        /// </summary>
        public static void setBackgroundReporting(BackgroundWorker backgroundworker, char directive, long numberOfRecords, string message)
        {
            try
            {
                if (backgroundworker != null)
                {
                    backgroundMessage newBackgroundMessage = new backgroundMessage();
                    newBackgroundMessage.directive = directive;
                    // The long count is narrowed to int; in the default unchecked context
                    // 3000000000 arrives as -1294967296.
                    newBackgroundMessage.maximumRecs = (int)numberOfRecords;
                    newBackgroundMessage.message = message;
                    backgroundworker.ReportProgress(0, newBackgroundMessage);
                }
            }
            catch (Exception e) { BelmeTo.error_handler(e.Message, e, new StackTrace(true)); }
        }
        /// <summary>
        /// Serializes the table with BinaryFormatter into memory and then GZip-compresses those
        /// bytes; totalByteCount receives the uncompressed length so decompressTable can size its
        /// output.
        /// </summary>
        public static byte[] compressTable(DataTable inTable, ref int totalByteCount)
        {
            using (MemoryStream originalMemoryStream = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(originalMemoryStream, inTable);
    
                // GetBuffer returns the stream's whole internal array, so this count and the
                // compressed data include any unused tail of that array.
                totalByteCount = originalMemoryStream.GetBuffer().Length;
                using (MemoryStream compressedMemoryStream = new MemoryStream())
                {
                    using (GZipStream gStream = new GZipStream(compressedMemoryStream,  System.IO.Compression.CompressionMode.Compress))
                    {
                        gStream.Write(originalMemoryStream.GetBuffer(), 0, totalByteCount);
                        // Closing the GZip stream writes its final compressed block into
                        // compressedMemoryStream, so the buffer is read only afterwards; the
                        // returned array is also the whole internal buffer.
                        gStream.Close();
                        return compressedMemoryStream.GetBuffer();
                    }
                }
            }
        }
        public static DataTable decompressTable(byte[] byteStream, int originalLength)
        {
            using (MemoryStream compressedMemoryStream = new MemoryStream(byteStream))
            {
                    using (GZipStream decompressStream = new GZipStream(compressedMemoryStream,
                        System.IO.Compression.CompressionMode.Decompress))
                    {
                        // originalLength must be the totalByteCount that compressTable produced;
                        // bytes beyond it are never read into this buffer.
                        byte[] newByteStream = new byte[originalLength];
                        BinaryFormatter bf = new BinaryFormatter();
                        // A single Read may return fewer bytes than requested, so it is repeated
                        // until the stream ends or the buffer is full.
                        int offset = 0, count;
                        while ((count = decompressStream.Read(newByteStream, offset, newByteStream.Length - offset)) > 0)
                        {
                            offset += count;
                        }
                        using (MemoryStream newStream = new MemoryStream(newByteStream))
                        {
                            return (DataTable)bf.Deserialize(newStream);
                        }
                    }
            }
        }
        /// <summary>
        /// Uses the same serialize-then-GZip steps as compressTable for a generic list, with the
        /// same meaning for totalByteCount.
        /// </summary>
        public static byte[] compressList<T>(List<T> inputList, ref int totalByteCount)
        {
            using (MemoryStream originalMemoryStream = new MemoryStream())
            {
                new BinaryFormatter
                {
                    // Simple assembly style writes type names without full assembly version
                    // details, so the list can still be read back when the assembly version
                    // differs.
                    AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                }.Serialize(originalMemoryStream, inputList);
                totalByteCount = originalMemoryStream.GetBuffer().Length;
                using (MemoryStream compressedMemoryStream = new MemoryStream())
                {
                    using (GZipStream gStream = new GZipStream(compressedMemoryStream,
                        System.IO.Compression.CompressionMode.Compress))
                    {
                        gStream.Write(originalMemoryStream.GetBuffer(), 0, totalByteCount);
                        gStream.Close();
                        return compressedMemoryStream.GetBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// Takes method of compression and returns it as a list object.
        /// </summary>
        public static List<T> decompressList<T>(byte[] byteStream, int originalLength)
        {
            using (MemoryStream compressedMemoryStream = new MemoryStream(byteStream))
            {
                using (GZipStream decompressStream = new GZipStream(compressedMemoryStream,
                       System.IO.Compression.CompressionMode.Decompress))
                {
                    // As in decompressTable, originalLength must be the count compressList
                    // returned, and the Read loop continues until the buffer is full or the stream
                    // ends; the formatter uses default settings.
                    byte[] newByteStream = new byte[originalLength];
                    BinaryFormatter bf = new BinaryFormatter();
                    int offset = 0, count;
                    while ((count = decompressStream.Read(newByteStream, offset, newByteStream.Length - offset)) > 0)
                    {
                        offset += count;
                    }
                    using (MemoryStream newStream = new MemoryStream(newByteStream))
                    {
                        return (List<T>)bf.Deserialize(newStream);
                    }
                }
            }
        }
        /// <summary>
        /// Maps a lower-case SQL type name to "numeric", "date", "dateTime" or "text". Matching is
        /// exact and case-sensitive, so "datetime2" gives "dateTime" while "INT" or "varchar(50)"
        /// falls to the default "text".
        /// </summary>
        public static string getDataType(string inSqlType)
        {
            string returnDataType = "text";
            switch (inSqlType)
            {
                case "double": returnDataType = "numeric";
                    break;
                case "general": returnDataType = "numeric";
                    break;
                case "smallint": returnDataType = "numeric";
                    break;
                case "tinyint": returnDataType = "numeric";
                    break;
                case "int": returnDataType = "numeric";
                    break;
                case "numeric": returnDataType = "numeric";
                    break;
                case "integer": returnDataType = "numeric";
                    break;
                case "bigint": returnDataType = "numeric";
                    break;
                case "bit": returnDataType = "numeric";
                    break;
                case "decimal": returnDataType = "numeric";
                    break;
                case "money": returnDataType = "numeric";
                    break;
                case "float": returnDataType = "numeric";
                    break;
                case "date": returnDataType = "date";
                    break;
                case "datetime2": returnDataType = "dateTime";
                    break;
                case "datetime": returnDataType = "dateTime";
                    break;
                case "char": returnDataType = "text";
                    break;
                case "text": returnDataType = "text";
                    break;
                case "nchar": returnDataType = "text";
                    break;
                case "varchar": returnDataType = "text";
                    break;
                case "nvarchar": returnDataType = "text";
                    break;
                case "ntext": returnDataType = "text";
                    break;
                // binary, image and cursor are grouped with the numeric types here.
                case "binary": returnDataType = "numeric";
                    break;
                case "image": returnDataType = "numeric";
                    break;
                case "cursor": returnDataType = "numeric";
                    break;
                default: returnDataType = "text";
                    break;
            }
            return returnDataType;
        }
    }
}
