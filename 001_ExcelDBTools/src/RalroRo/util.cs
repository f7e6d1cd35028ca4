using System;
using System.Collections;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using RalroRo;
using ExcelDBTools;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace RalroRo
{
    /// <summary>
    /// Static helpers for the add-in: settings database setup, add-in file location, installed
    /// spreadsheet version and quote-aware splitting.
    /// </summary>
    class util
    {
        /// <summary>
        /// Set by getSettingsDatabaseConnection to "Data Source=&lt;path&gt;;" for the database it
        /// opened; stays unset if that method fails before that point.
        /// </summary>
        public static string _connectionString;

        private static System.Data.DataTable GetProviderFactoryClasses()
        {
            // Lists the ADO.NET providers registered on the machine and writes every cell to the
            // console, one value per line.
            System.Data.DataTable dataTable =System.Data.Common.DbProviderFactories.GetFactoryClasses();

            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                foreach (System.Data.DataColumn column in dataTable.Columns)
                {
                    Console.WriteLine(row[column]);
                }
            }
            return dataTable;
        }
        public static Configuration GetDllConfiguration(Assembly targetAsm)
        {
            // The config file sits next to the assembly, so an assembly at C:\x\a.dll is read from
            // C:\x\a.dll.configx.
            var currentDllPath = targetAsm.Location;
            var path = currentDllPath + ".configx";
            var configFilemap = new ExeConfigurationFileMap { ExeConfigFilename = path };
            return ConfigurationManager.OpenMappedExeConfiguration(
                configFilemap,
                ConfigurationUserLevel.None
                );
        }
        /// <summary>
        /// Returns null when any step throws, after logging the exception, so callers must check
        /// the result.
        /// </summary>
        public static DraleTraEntities getSettingsDatabaseConnection(
            bool forceDBOverwrite,
            bool writeLog,
            string sharedDatabase,            
            bool usePeopleSoftDefautls
            )
        {
            string path = "";
            DraleTraEntities entities = null;
            try
            {
                BelmeTo.error_handler(string.Format("Version : {0}", Environment.OSVersion.Version), null, null);
                BelmeTo.error_handler(string.Format("Plantform : {0}", Environment.OSVersion.Platform), null, null);
                string connection_string = "";
                // The template depends on the flag, either CleanDraleTrawithPS.sdf or
                // CleanDB.sdf in the startup folder.
                string startup_path = Path.Combine(Application.StartupPath, usePeopleSoftDefautls ? "CleanDraleTrawithPS.sdf" : "CleanDB.sdf");   //where to copy from
                string local_app_path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                string local_data_directory = Path.Combine(local_app_path, "Seltevan,LLC");
                if (!Directory.Exists(local_data_directory))
                {
                    Directory.CreateDirectory(local_data_directory);
                }
                connection_string = Path.Combine(local_data_directory, "DraleTra.sdf");
                // A shared path is used only when its folder exists; otherwise, or if the path
                // cannot be parsed, the per-user database is used.
                if (!string.IsNullOrEmpty(sharedDatabase))
                {
                    try
                    {
                        connection_string = sharedDatabase;
                        if (!Directory.Exists(Path.GetDirectoryName(sharedDatabase)))
                        {
                            connection_string = Path.Combine(local_data_directory, "DraleTra.sdf");
                        }
                    }
                    catch (Exception e)
                    {
                        connection_string = Path.Combine(local_data_directory, "DraleTra.sdf");
                    }
                }
                string local_Clean_copy = Path.Combine(local_data_directory, "CleanDB.sdf");

                Configuration config = util.GetDllConfiguration(Assembly.GetCallingAssembly());
                // Throws when the mapped config file has no connection strings, which lands in the
                // outer catch and returns null.
                ConnectionStringSettings dllConnection = config.ConnectionStrings.ConnectionStrings[0];
                ConnectionStringSettings machineConnection = ConfigurationManager.ConnectionStrings["DraleTraEntities"];
                BelmeTo.error_handler(local_data_directory, null, null);
                // Copies the template only when the database is missing or an overwrite is forced,
                // so existing data survives a normal start.
                if (!File.Exists(connection_string) || forceDBOverwrite)
                {
                    if (File.Exists(connection_string))
                    {
                        if (forceDBOverwrite)
                        {
                            // Backup name built from hour, minute and millisecond without padding,
                            // for example 9:05:007 gives DraleTra957; seconds are not
                            // included, so two names can coincide and File.Move then throws.
                            string fileBack = Path.Combine(local_data_directory, string.Format("DraleTra{0}{1}{2}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Millisecond));
                            // Moving first frees the target path, so the following copy succeeds
                            // even when it does not overwrite.
                            File.Move(connection_string, fileBack);
                        }
                    }
                    // File doesn't exist, so let's copy the file
                    File.Copy(startup_path, connection_string, forceDBOverwrite);
                    BelmeTo.error_handler(string.Format("Database overwritten: {0}", connection_string), null, null);
                }
                //use shared database
                path = connection_string;
                entities = new DraleTraEntities(string.Format("Data Source={0};Persist Security Info=False;", path));
                _connectionString = "Data Source=" + path + ";";
                BelmeTo.error_handler(string.Format("Database opened: {0}", path), null, null);

                //check if we need to clean this data
                File.Copy(startup_path, local_Clean_copy, true);
                BelmeTo.error_handler(string.Format("Clean DB Database copied to local: {0}", local_Clean_copy), null, null);
                DraleTraEntities clean = new DraleTraEntities(string.Format("Data Source={0};Persist Security Info=False;", local_Clean_copy));
                BelmeTo.error_handler(string.Format("Clean Database opened: {0}", local_Clean_copy), null, null);
                // Each database needs at least one dbVersion row, since a null here makes the
                // comparison throw into the outer catch.
                dbVersion inUse = entities.dbVersion.FirstOrDefault<dbVersion>();
                dbVersion cleanVersion = clean.dbVersion.FirstOrDefault<dbVersion>();
                clean.Dispose();
                if (cleanVersion.version > inUse.version)
                {
                    clean = null;
                }
                // Removes the temporary template copy so it does not build up in the data folder.
                File.Delete(local_Clean_copy);
                BelmeTo.error_handler(string.Format("DB version checked, Local Clean DB Database removed: {0}", local_Clean_copy), null, null);
                if (writeLog)
                {
                    BelmeTo.error_handler(path, null, null);
                }
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new System.Diagnostics.StackTrace(true));
            }
            return entities;
        }
        /// <summary>
        /// Returns an empty string when the path cannot be built, after logging the error.
        /// </summary>
        public static string getExcelDNAlocation(
            bool writeLog,
            bool bitoffice32)
        {
            try
            {
                string path = "";
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Removing the build folder names makes a path like C:\proj\bin\Debug resolve to
                // C:\proj, where the .xll file is expected; only whole folder names are removed.
                path = Regex.Replace(path, @"\\bin(?=\\|$)", "");
                path = Regex.Replace(path, @"\\Debug(?=\\|$)", "");
                path = Regex.Replace(path, @"\\Release(?=\\|$)", "");
                // The flag picks the 32-bit or 64-bit add-in file.
                path = path + (bitoffice32 ? @"\RalroRo-AddIn.xll" : @"\RalroRo-AddIn64.xll");
                if (writeLog)
                {
                    BelmeTo.error_handler(path, null, null);
                }
                return path;

            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new System.Diagnostics.StackTrace(true));
                return "";
            }
        }
        /// <summary>
        /// Checks registry keys from newest to oldest and returns the first version found, or an
        /// empty string when none is found.
        /// </summary>
        public static string whichOffice()
        {
            string excelName = registry.read_any_registry_value(@"Software\Microsoft\Office\15.0\Excel\", "ExcelName", " ");
            if (string.IsNullOrEmpty(excelName))
            {
                excelName = registry.read_any_registry_value(@"Software\Microsoft\Office\14.0\Excel\", "ExcelName", " ");
                if (string.IsNullOrEmpty(excelName))
                {

                    excelName = registry.read_any_registry_value(@"Software\Microsoft\Office\12.0\Excel\", "ExcelName", " ");
                    if (string.IsNullOrEmpty(excelName))
                    {
                        excelName = registry.read_any_registry_value(@"Software\Microsoft\Office\11.0\Excel\", "ExcelName", " ");
                        if (string.IsNullOrEmpty(excelName))
                        {
                            return "";
                        }
                        return "2003";
                    }
                    return "2007";
                }
                return "2010";
            }
            return "2013";
        }

        /// <summary>
        /// Split string into an array under the splitting condition that ignoring the 
        /// delimiter if it resides between "qualifier"
        /// </summary>
        /// <param name="expression">Expression to split</param>
        /// <param name="delimiter">Delimiter of an expression</param>
        /// <param name="qualifier">Strings with delimiter in between will be ignored.</param>
        /// <param name="ignoreCase">True if you are to compare irrespective of case; otherwise False</param>
        /// <returns>Array of strings splitted</returns>
        /// <remarks>Note that the result doesn't contain the “qualifier strings” which is quite reasonable.</remarks>
        public static string[] mySplit(string expression, string delimiter, string qualifier, bool ignoreCase)
        {
            bool isescaped = false;
            int lastindex = 0;
            ArrayList resultList = new ArrayList();

            // Every character is looked at, so a trailing delimiter ends the last field and leaves
            // an empty one after it.
            for (int i = 0; i < expression.Length; i++)
            {
                // A qualifier or delimiter that would run past the end does not match.
                if ((qualifier != null) && (string.Compare(expression, i, qualifier, 0, qualifier.Length, ignoreCase) == 0))
                {
                    // Every qualifier match toggles quoting, so unbalanced qualifiers leave the
                    // rest of the text unsplit.
                    isescaped = !isescaped;
                }

                else if (!isescaped && (delimiter != null) && (string.Compare(expression, i, delimiter, 0, delimiter.Length, ignoreCase) == 0))
                {
                    resultList.Add(expression.Substring(lastindex, i - lastindex));
                    // Skips exactly one character, which assumes a one-character delimiter.
                    lastindex = i + 1;
                }
            }

            // Adds the remaining text as the last element, empty after a trailing delimiter; an
            // empty expression therefore gives an empty array.
            if (lastindex < expression.Length || resultList.Count > 0)
            {
                resultList.Add(expression.Substring(lastindex, expression.Length - lastindex));
            }

            string[] Splitted = new string[resultList.Count];
            resultList.CopyTo(Splitted);

            return Splitted;
        }

    }
}
