/*
 * Loads delimited text files into a DataTable of strings. return_ff_data first runs filecheck_ok
 * over the whole file, then reads it again line by line, growing the column set as wider lines
 * appear. It splits with util.mySplit when a text qualifier is set and on a single delimiter
 * character otherwise. When a BackgroundWorker is given, getFlatFileNumberOfRows makes another
 * pass to count lines. A failed check comes back as a one-row ERROR table, not as an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExcelDBTools;

namespace RalroRo
{
    class flatFiles
    {
        /// <summary>
        /// Returns false for an empty name or when any line has fewer fields than the first line
        /// with at least one field. Lines with more fields pass. A null qualifier counts as none.
        /// </summary>
        public static bool filecheck_ok(string filename, string delimiter, string textqualifier)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                int ctr = 0;
                string[] lineArray = null;

                using var reader = new StreamReader(filename);
                string line = null;

                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();

                    // Here a qualifier made only of whitespace counts as none, while
                    // return_ff_data treats only a single space that way. A tab qualifier is
                    // therefore split differently by the two methods.
                    if (!string.IsNullOrEmpty(textqualifier?.Trim()))
                    {
                        lineArray = util.mySplit(line, delimiter, textqualifier, true);
                    }
                    else
                    {
                        // Only the second character of delimiter is used for splitting, so
                        // delimiter must be at least two characters long or Substring throws.
                        lineArray = line.Split(delimiter.Substring(1, 1).ToCharArray());
                    }

                    // The first line that yields fields sets the expected count. Example: with a
                    // first line of 3 fields, a later line of 2 fails the check, while a line of 4
                    // passes.
                    if (lineArray.Count() > 0)
                    {
                        if (ctr == 0)
                        {
                            ctr = lineArray.Count();
                        }

                        if (ctr > lineArray.Count())
                        {
                            reader.Close();
                            return false;                         
                        }
                    }
                    else if (lineArray.Count() != ctr)
                    {
                        reader.Close();
                        return false;
                    }
                }

                reader.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts every line, including blank lines and any header. A missing or unreadable file is
        /// logged and counts as 0.
        /// </summary>
        public static int getFlatFileNumberOfRows(dataConnections dataConnection)
        {
            try
            {
                int ctr = 0;

                using var reader = new StreamReader(dataConnection.fileName);
                while (reader.ReadLine() != null)
                {
                    ctr++;
                }

                reader.Close();
                return ctr;
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true));
                return 0;
            }
        }

        /// <summary>
        /// A numberOfRecords of 0 means no limit; otherwise it caps the data rows kept. Every value
        /// is stored as trimmed text.
        /// </summary>
        public static DataTable return_ff_data(dataConnections dataConnection, long numberOfRecords, BackgroundWorker backgroundworker)
        {
            DataTable myDataTable = new DataTable();

            myDataTable.TableName = "flatfile";

            int totalRows = 0;
            int rowctr = 0;
            
            if (filecheck_ok(dataConnection.fileName, dataConnection.delimiter, dataConnection.textQualifier))
            {
                if(backgroundworker != null)
                {
                    // The line count is taken only when a worker is given, minus one for a title
                    // line.
                    totalRows = getFlatFileNumberOfRows(dataConnection);
                    if ((bool)dataConnection.doesFirstRowContainTitles)
                    {
                        totalRows--;
                    }
                }

                using var reader = new StreamReader(dataConnection.fileName);
                string line = null;

                string[] lineArray = null;
                int linectr = 0;
                int i = 0;

                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();

                    // Null, empty or a single space count as no qualifier; any other qualifier
                    // sends the line to util.mySplit.
                    if (dataConnection.textQualifier != null && !string.IsNullOrEmpty(dataConnection.textQualifier) && dataConnection.textQualifier != " ")
                    {
                        lineArray = util.mySplit(line, dataConnection.delimiter, dataConnection.textQualifier, true);
                    }
                    else {
                        lineArray = line.Split(dataConnection.delimiter.Substring(1,1).ToCharArray());
                    }

                    linectr++;
                    // New columns are added whenever a line has more fields than the table, so
                    // later wider lines still fit. With titles, columns added after the first line
                    // are named from that line's own values; a name already taken gets the
                    // table's default column name.
                    if (linectr == 1 || (lineArray.Count() > myDataTable.Columns.Count))
                    {
                        // Columns are appended from the current count up to the line's field
                        // count, so existing columns keep their names.
                        i = myDataTable.Columns.Count;
                        while (i < lineArray.Count())
                        {
                            if ((bool)dataConnection.doesFirstRowContainTitles)
                            {
                                myDataTable.Columns.Add(myDataTable.Columns.Contains(lineArray[i]) ? null : lineArray[i]);
                            }
                            else {
                                // Without titles, columns are named by position: "1", "2", and so
                                // on.
                                myDataTable.Columns.Add((i + 1).ToString().Trim());
                            }
                            i++;
                        }
                    }

                    // Without titles every line becomes a row; with titles the first line only
                    // names columns.
                    if ((!(bool)dataConnection.doesFirstRowContainTitles) | (linectr > 1))
                    {
                        rowctr++;

                        i = 0;
                        while (i <= (lineArray.Count() - 1))
                        {
                            lineArray[i] = lineArray[i].Trim();
                            i++;
                        }

                        // A line with fewer fields than the table leaves its remaining cells as
                        // DBNull.
                        myDataTable.Rows.Add(lineArray);
                    }

                    // The limit counts rows kept, so a header line is not counted.
                    if ((numberOfRecords != 0) & rowctr >= numberOfRecords)
                    {
                        // Example: with a limit of 100 and a title line, the loop stops after
                        // reading 101 lines.
                        break;
                    }

                    lineArray = null;
                    // The previous line's array is dropped first. Then, every 10,000 lines read, a
                    // full collection runs and waits for finalizers.
                    if ((linectr % 10000) == 0)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                }

                reader.Close();
            }
            else {
                // No line is loaded when the check fails. The same table is also returned for an
                // empty file name, which filecheck_ok rejects as well.
                DataTable err = new DataTable("ERROR");
                err.Columns.Add("ERROR");

                List<string> row = new List<string>();
                row.Add("ERROR: The number of columns in flat file is not the same.  Please check your delimiter and/or check your flat file.");
                err.Rows.Add(row.ToArray());

                return err;

            }
            return myDataTable;
        }
    }
}
