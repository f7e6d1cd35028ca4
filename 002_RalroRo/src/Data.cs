/*
 * Routes data requests by the one-letter connectionType of a dataConnections record ("S" SQL
 * Server, "O" ODBC, "E" Excel, "F" flat file) to the databases, excelInterop and flatFiles
 * helpers. Kinds a method does not handle get null or an empty table. The background helpers pass
 * counts and backgroundMessage objects to a BackgroundWorker and do nothing when no worker is
 * given, so the loaders run with or without a progress display. The compress and decompress pairs
 * turn a DataTable or List into BinaryFormatter bytes wrapped in gzip and back, and each
 * decompress call needs the byte count its compress call wrote to the ref parameter.
 */
using ExcelDBTools;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Windows.Forms;
using System.IO;
using ExcelDna.Integration;
using System.ComponentModel;
using System.Data.Common;

namespace RalroRo
{
    class Data
    {
        /// <summary>
        /// Only the server kinds open a connection. "S" yields the SqlConnection from databases, or
        /// null if opening failed, and "O" yields the OdbcConnection. Every other code, including
        /// "E" and "F", falls through to null. The caller owns whatever comes back and must close
        /// it.
        /// </summary>
        public static object getOpenedDataConnection(dataConnections dataConnectionsRec)
        {
            switch (dataConnectionsRec.connectionType)
            {

                case "S": //sql server
                    return databases.getOpenedSqlServerConnection(dataConnectionsRec);
                case "O": //odbc
                    return databases.getODBCOpenedConnection(dataConnectionsRec);
            }
            return(null);
        }
        
        /// <summary>
        /// The field of openedConnections that is used matches the type: oledbCon for "E", sqlCon
        /// for "S" and odbcCon for "O". Any other code leaves the result null. allowMultiple is
        /// passed on unchanged; in the server helpers true takes the first value and false returns
        /// a marker string when a second row appears.
        /// </summary>
        public static object getSingleValueResultFromOpenConnection(openedConnections openedConnections, string sql , Boolean allowMultiple)
        {
            object theResult = null;
            switch (openedConnections.connection.connectionType)
            {
                case "E": //excel,  access excel already tested 
                    theResult = excelInterop.copy_excelDatatolocalwithStatusOLEDB(openedConnections.oledbCon, sql, allowMultiple);
                    break;
                case "S": //sql server
                    theResult = databases.getSqlServerSingleData(openedConnections.sqlCon, sql, allowMultiple);
                    break;
                case "O": //odbc
                    theResult = databases.getODBCSingleData(openedConnections.odbcCon, sql, allowMultiple);
                    break;
            }
            return (theResult);
        }
        

        /// <summary>
        /// Has getData's exact signature so getDataBackground can run getData through BeginInvoke
        /// and EndInvoke.
        /// </summary>
        public delegate System.Data.DataTable getDataDelegate(dataConnections dataConnectionsRec, int numberOfRecords, Boolean testonly);

        /// <summary>
        /// No BackgroundWorker is passed, so no row-count query or progress reporting happens. For
        /// "S", numberOfRecords 0 reads every row and testonly only opens the connection. "E" and
        /// unknown codes return the empty table created first, while "O" returns null, so callers
        /// must handle both.
        /// </summary>
        public static System.Data.DataTable getData(dataConnections dataConnectionsRec, int numberOfRecords, Boolean testonly = false)
        {
            System.Data.DataTable resultTable = new System.Data.DataTable();
            switch (dataConnectionsRec.connectionType)
            {
                case "E": //excel,  access excel already tested 
                    break;
                case "F": //FILE
                    resultTable = flatFiles.return_ff_data(dataConnectionsRec, numberOfRecords, null);
                    break;
                case "S": //sql server
                    resultTable = databases.getSqlServerDataToLocalWithStatus(dataConnectionsRec, numberOfRecords, null, testonly);
                    break;
                case "O": //odbc
                    resultTable = null;
                    break;


            }
            return (resultTable);
        }

    
      

     

        public static List<string> getListOfProviders()
        {
            System.Data.DataTable table = DbProviderFactories.GetFactoryClasses();
            List<string> list = new List<string>();
            foreach (System.Data.DataRow row in table.Rows)
            {
                foreach (DataColumn col in table.Columns)
                {
                }
            }
            return list;
        }
        public static void getDataBackground(ref System.Data.DataTable resultTable, dataConnections dataConnectionsRec, int numberOfRecords, Boolean testonly )
        {

            getDataDelegate dataDelegate = new getDataDelegate(getData);
            System.IAsyncResult cookie = dataDelegate.BeginInvoke(dataConnectionsRec, numberOfRecords, testonly, null, null);
            // EndInvoke blocks until getData has finished on the thread-pool thread, so the caller
            // still waits for the table, and an exception thrown inside getData is rethrown here.
            resultTable = dataDelegate.EndInvoke(cookie);
            cookie.AsyncWaitHandle.Close();
             
        }

        /// <summary>
        /// Blocks the calling thread and checks every 150 ms. There is no timeout, so it returns
        /// only when the asynchronous call completes.
        /// </summary>
        public static void waitForFinish(ref System.IAsyncResult result, string message)
        {
            int counter = 0;
            while (result.IsCompleted == false)
            {
                System.Threading.Thread.Sleep(150);
                counter = counter + 1;
            }
        }

        /// <summary>
        /// With a null worker this does nothing, which lets loaders run without progress reporting.
        /// </summary>
        public static void setBackgroundProgress(BackgroundWorker backgroundworker, int progress)
        {
            if (backgroundworker != null)
            {
                backgroundworker.ReportProgress(progress);
            }
        }
       

        /// <summary>
        /// The message travels as ReportProgress's userState with percentage 0. This lets a
        /// ProgressChanged handler tell it apart from the plain row counts sent by
        /// setBackgroundProgress. The SQL Server loader sends 'M' for a status text and 'T' for the
        /// total.
        /// </summary>
        public static void setBackgroundReporting(BackgroundWorker backgroundworker, char directive, long numberOfRecords, string message)
        {
            try
            {
                if (backgroundworker != null)
                {
                    backgroundMessage newBackgroundMessage = new backgroundMessage();
                    newBackgroundMessage.directive = directive; // 'T' total
                    newBackgroundMessage.maximumRecs = (int) numberOfRecords;
                    newBackgroundMessage.message = message;
                    backgroundworker.ReportProgress(0, newBackgroundMessage);
                }
            }
            catch( Exception ex)
            {
                // ReportProgress throws InvalidOperationException when the worker does not report
                // progress. That and any other failure go to the error handler instead of stopping
                // the load.
                BelmeTo.error_handler(ex.Message, ex, new System.Diagnostics.StackTrace(true));
            }
        }


        /// <summary>
        /// totalByteCount gets the length of the serialization stream's internal buffer, not
        /// ms.Length. The caller must keep that number and pass it to decompressTable as
        /// originalLength, which sizes the output buffer from it.
        /// </summary>
        public static byte[] compressTable(System.Data.DataTable inTable, ref int totalByteCount)
        {
            //serialize the object
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                //I like to create a binary representation of this object, so I'll 
                //borrow a .NET's mechanism for serializing.. bf.Serialize() takes 
                //the object I want to serialize, and a stream to write the serialized
                //representation to.
                bf.Serialize(ms, inTable);
                totalByteCount = ms.GetBuffer().Length;
                //now that I've actually conducted the serialization of the list,
                //I'm going to create another MemoryStream, establish a gzip
                //config... and actually conduct an IO copy of the stream to the
                //compression function.
                using (MemoryStream rs = new MemoryStream())
                {
                    using (System.IO.Compression.GZipStream csStream =
                        new System.IO.Compression.GZipStream(rs, System.IO.Compression.CompressionMode.Compress))
                    {
                        csStream.Write(ms.GetBuffer(), 0, totalByteCount);
                        // Closing the gzip stream before reading rs flushes its last block and
                        // footer; read earlier, the compressed bytes would be incomplete.
                        csStream.Close();
                        return rs.GetBuffer();
                    }
                }
            }
        }


        /// <summary>
        /// Reverses compressTable. Its output buffer is exactly originalLength bytes, so the count
        /// compressTable returned must come along with the bytes.
        /// </summary>
        public static System.Data.DataTable decompressTable(byte[] byteStream, int originalLength)
        {
            using (MemoryStream ms = new MemoryStream(byteStream))
            {
                using (System.IO.Compression.GZipStream csStream =
                        new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    byte[] cBuffer = new byte[originalLength];
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // Read is repeated until the stream ends or the buffer is full, as one Read
                    // may return fewer bytes; the deserialiser then reads the table from the start.
                    int offset = 0, count;
                    while ((count = csStream.Read(cBuffer, offset, cBuffer.Length - offset)) > 0)
                    {
                        offset += count;
                    }

                    using (MemoryStream outStream = new MemoryStream(cBuffer))
                    {
                        return (System.Data.DataTable)bf.Deserialize(outStream);
                    }
                }
            }
        }

        public static byte[] compressList<T>(List<T> inputList, ref int totalByteCount)
        {
            //serialize the object
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The Simple assembly format writes type names without full version and key
                // details, so the list can be read back when the assembly version has changed.
                bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                //I like to create a binary representation of this object, so I'll 
                //borrow a .NET's mechanism for serializing.. bf.Serialize() takes 
                //the object I want to serialize, and a stream to write the serialized
                //representation to.
                bf.Serialize(ms, inputList);
                totalByteCount = ms.GetBuffer().Length;
                //now that I've actually conducted the serialization of the list,
                //I'm going to create another MemoryStream, establish a gzip
                //config... and actually conduct an IO copy of the stream to the
                //compression function.
                using (MemoryStream rs = new MemoryStream())
                {
                    using (System.IO.Compression.GZipStream csStream =
                        new System.IO.Compression.GZipStream(rs, System.IO.Compression.CompressionMode.Compress))
                    {
                        csStream.Write(ms.GetBuffer(), 0, totalByteCount);
                        csStream.Close();
                        return rs.GetBuffer();
                    }
                }
            }
        }
        /// <summary>
        /// originalLength must be the totalByteCount from compressList, and T must match the
        /// element type that was serialised, otherwise the cast throws InvalidCastException.
        /// </summary>
        public static List<T> decompressList<T>(byte[] byteStream, int originalLength)
        {
            using (MemoryStream ms = new MemoryStream(byteStream))
            {
                using (System.IO.Compression.GZipStream csStream =
                        new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    byte[] cBuffer = new byte[originalLength];
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    int offset = 0, count;
                    while ((count = csStream.Read(cBuffer, offset, cBuffer.Length - offset)) > 0)
                    {
                        offset += count;
                    }

                    using (MemoryStream outStream = new MemoryStream(cBuffer))
                    {
                        return (List<T>)bf.Deserialize(outStream);
                    }
                }
            }
        }

    }
}
