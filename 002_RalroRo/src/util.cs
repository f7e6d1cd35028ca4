/*
 * Static helpers that find the assembly's own .config file, choose and open the settings database,
 * check a drive path and split qualified text. getSettingsDatabaseConnection prefers a shared
 * database file, falls back to a local one, logs through BelmeTo and leaves the matching
 * connection string in _connectionString.
 */
using ExcelDBTools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Reflection;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Windows.Forms;

namespace RalroRo
{
    class util
    {

        /// <summary>
        /// Holds the unquoted form of the last connection built, and a failed open leaves the
        /// previous value in place.
        /// </summary>
        public static string _connectionString;

        public static Configuration GetDllConfiguration(Assembly targetAsm)
        {
            // All three levels map to one file, so C:\x\a.dll gives C:\x\a.dll.config and per-user
            // saves go there too.
            string filepath = targetAsm.Location + ".config";

            var configFile = new ExeConfigurationFileMap
            {
                ExeConfigFilename = filepath,
                LocalUserConfigFilename = filepath,
                RoamingUserConfigFilename = filepath,
            };

            return ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.PerUserRoamingAndLocal);
        }

        void UpdateAppSettings(string theKey, string theValue)
        {
            var currentConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Only existing keys change, and an unknown key is not added although Save still runs.
            // RefreshSection makes later AppSettings reads see the new value.
            if (ConfigurationManager.AppSettings.AllKeys.Contains(theKey))
            {
                currentConfig.AppSettings.Settings[theKey].Value = theValue;
            }
            currentConfig.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }


        /// <summary>
        /// Uses the shared file if it exists, else DraleTra.sdf under
        /// LocalApplicationData\Seltevan,LLC. Any exception is logged and gives null.
        /// </summary>
        public static DraleTraEntities getSettingsDatabaseConnection(bool writeLog, string sharedDatabase)
        {
            string connection = "";

            try
            {
                var connString = ConfigurationManager.ConnectionStrings["DraleTraEntities"];



                var config = GetDllConfiguration(Assembly.GetCallingAssembly());



                // determine LocalApplicationData path.
                string local_app_path = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                string local_data_directory = Path.Combine(local_app_path, "Seltevan,LLC");

                string workingdatabase = "";

                // A missing shared file is logged and cleared here, so the check below falls
                // through to the local path.
                if (!string.IsNullOrEmpty(sharedDatabase))
                {
                    if (!File.Exists(sharedDatabase))
                    {
                        BelmeTo.error_handler(string.Format("shared database does not exist {0}, reverting to local", sharedDatabase));
                        sharedDatabase = "";
                    }
                }

                if (!string.IsNullOrEmpty(sharedDatabase) && File.Exists(sharedDatabase))
                {
                    workingdatabase = sharedDatabase;
                }
                else
                {
                    workingdatabase = Path.Combine(local_data_directory, "DraleTra.sdf");
                }

                connection = workingdatabase;


                // The quotes keep the path a single value even if it holds spaces or semicolons.
                DraleTraEntities _excelDB = new DraleTraEntities("Data Source=\"" + connection + "\";");

                _connectionString = "Data Source=" + connection + ";";

                // This log call passes no exception, so it never starts the error timer.
                if (writeLog) { BelmeTo.error_handler(connection); }


                return _excelDB;
            }
            catch (Exception e)
            {
                // Callers must check for null. StackTrace(true) captures file and line data for
                // the log.
                BelmeTo.error_handler(e.Message, e, new StackTrace(true));

                return null;
            }
        }

        //
        // Verify a path is valid.
        //
        private bool IsValidPath(string path)
        {
            // The first three characters must be a drive root such as C:\, and a string shorter
            // than three throws in Substring. The rest may not hold invalid path characters, : / ?
            // * or a quote, so C:\data\a.sdf passes while C:\a?b fails.
            System.Text.RegularExpressions.Regex driveCheck = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z]:\\$");
            if (!driveCheck.IsMatch(path.Substring(0, 3))) return false;
            string strTheseAreInvalidFileNameChars = new string(Path.GetInvalidPathChars());
            strTheseAreInvalidFileNameChars += @":/?*" + "\"";
            System.Text.RegularExpressions.Regex containsABadCharacter = new System.Text.RegularExpressions.Regex("[" + System.Text.RegularExpressions.Regex.Escape(strTheseAreInvalidFileNameChars) + "]");
            if (containsABadCharacter.IsMatch(path.Substring(3, path.Length - 3)))
                return false;

            return true;
        }

        /// <summary>
        /// Splits on the delimiter except inside qualified sections and keeps the qualifiers in the
        /// pieces. For a,"b,c",d with comma and quote, the quote at index 2 sets res, the comma at
        /// 4 is skipped, the quote at 6 clears res, and the comma at 7 cuts "b,c" with its quotes.
        /// The result is a, "b,c" and d.
        /// </summary>
        public static String[] mySplit(string expression, string delimiter, string qualifier, bool ignoreCase)
        {
            bool res = false;
            int pos = 0, start = 0;
            ArrayList lst = new ArrayList();

            for (int i = 0; i < expression.Length; i++)
            {
                // A null qualifier turns off quoting. A null delimiter never splits, so the whole
                // string comes back as one piece. A match may not run past the end.
                if ((!Object.ReferenceEquals(qualifier, null)) &&
                          (String.Compare(expression, i,
                              qualifier, 0, qualifier.Length, ignoreCase) == 0))
                {
                    // The qualifier is checked first, so text matching both only toggles quoting.
                    // An unclosed qualifier stops every later delimiter from splitting.
                    res = !res;

                }
                else
                {
                    if (!res && (!Object.ReferenceEquals(delimiter, null)) &&
                        (String.Compare(expression, i, delimiter, 0, delimiter.Length, ignoreCase) == 0))
                    {
                        lst.Add(expression.Substring(start, i - start));
                        // The next piece starts one character past the match, so this expects a
                        // one-character delimiter.
                        start = i + 1;
                    }
                }
            }

            // A trailing delimiter leaves an empty last piece; an empty expression gives an empty
            // array.
            if (start < expression.Length || lst.Count > 0)
            {
                lst.Add(expression.Substring(start, expression.Length - start));
            }

            String[] retVal = new String[lst.Count];
            lst.CopyTo(retVal);

            return retVal;
        }
    }


}
