/*
 * Registers Excel worksheet functions from SQL definitions kept in a settings database. Each
 * function fills the stored SQL with its arguments and returns one result as text. At load,
 * AutoOpen fixes the provider registration, reads licence state from the registry and opens the
 * settings database. create then caches each header row and its detail rows in static lists and
 * registers one delegate per header, for parameter counts 1 to 10. Every call runs
 * singleParameterSQLServer, which finds the header by function name, takes or opens a pooled
 * connection under a lock, fills the ?n placeholders in detail-id order and runs the query. All
 * state is static, so create and the evaluator depend on AutoOpen having set _excelDb and the
 * caches first.
 */
using ExcelDBTools;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Linq;
using System.Data.Common;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Data;

namespace RalroRo
{
    /// <summary>
    /// Excel-DNA calls AutoOpen when the add-in loads and AutoClose when it unloads, as the
    /// IExcelAddIn contract requires.
    /// </summary>
    public class RalroRo : IExcelAddIn
    {
        /// <summary>
        /// Location of a shared settings database, read from the registry in set_version and passed
        /// on when the settings database connection is opened; empty when the registry holds no
        /// value.
        /// </summary>
        private string _sharedDatabase = "";
        private const string CNSTkey = "YOUR_KEY_HERE";
        private const string CNSTregistrysubdir = "";
        /// <summary>
        /// Limit on the stored attempt count; set_version treats a count above it, that is 21 or
        /// more, as a registration that can't be verified.
        /// </summary>
        private const Int16 CNSTattemtsAllowed = 20;
        private string _PGexiskey = "";
        private const string CNSTprogname = "Excel DB Tools";
        private const string CNSTwebsite = "www.vendor.example";
        /// <summary>
        /// Settings database context shared by the static members; create and the evaluator query
        /// it, so it must be set before either runs, and AutoClose drops it.
        /// </summary>
        private static DraleTraEntities _excelDb;
        private string _connectionString;

        /// <summary>
        /// Header cache filled once by create; the evaluator finds a function's header here by its
        /// name instead of querying the database on each call.
        /// </summary>
        private static List<sqlHdr> _sqlHdr = new List<sqlHdr>();
        /// <summary>
        /// Cache of every detail row of the registered headers, of all parameter types, appended in
        /// SqlDtlId order per header; the evaluator's substitution loop reads it.
        /// </summary>
        private static List<sqlDtl> _sqlDtl = new List<sqlDtl>();
        /// <summary>
        /// Pool of opened connections shared by all calculations; entries are picked and marked
        /// busy under a lock on this list, and one entry serves one calculation at a time.
        /// </summary>
        private static List<openedConnections> _myConnections = new List<openedConnections>();
        private int _PGregistrationid;
        /// <summary>
        /// Static so the static evaluator can compare it with the clock; it starts at load time and
        /// set_version replaces it with the registry value.
        /// </summary>
        private static DateTime _PGexpirationDate = DateTime.Now;
        private Int16 _PGattempts;

        /// <summary>
        /// Order matters: the provider fix must come before the settings database opens, and
        /// set_version must come before both, because it reads the shared database location and
        /// sets the expiry date every function checks.
        /// </summary>
        public void AutoOpen()
        {
            setInvariantSqlServerCompactDataProvider();
            // Exceptions that escape a registered function reach ExcelErrorHandler, which turns
            // them into a cell result.
            ExcelIntegration.RegisterUnhandledExceptionHandler(ExcelErrorHandler);
            set_version();
            _excelDb = util.getSettingsDatabaseConnection(true, _sharedDatabase);
            _connectionString = util._connectionString;
            BelmeTo.error_handler(util._connectionString);
            // create needs _excelDb from the lines above, since it reads the headers and details
            // through it.
            create();
        }


        /// <summary>
        /// Rewrites the provider table read from the application configuration so the SQL Server
        /// Compact 4.0 invariant name has exactly one factory row: any existing row is removed
        /// before the new one is added. Any failure, such as a missing system.data section leaving
        /// the table null, goes to the error handler and loading continues.
        /// </summary>
        private void setInvariantSqlServerCompactDataProvider()
        {
            try
            {
                var providerFactoriesTable = System.Configuration.ConfigurationManager.GetSection("system.data") as DataSet;
                System.Configuration.ConfigurationManager.GetSection("entityFramework");
                foreach (DataRow row in providerFactoriesTable.Tables[0].Rows)
                {
                    if (row["InvariantName"] as string == "System.Data.SqlServerCe.4.0")
                    {
                        providerFactoriesTable.Tables[0].Rows.Remove(row);
                        // The break matters: removing a row while the foreach is still walking
                        // Rows would throw on its next step.
                        break;
                    }
                }
                providerFactoriesTable.Tables[0].Rows.Add("Microsoft SQL Server Compact Data Provider 4.0"
                                                           , ".NET Framework Data Provider for Microsoft SQL Server Compact"
                                                           , "System.Data.SqlServerCe.4.0", "System.Data.SqlServerCe.SqlCeProviderFactory, System.Data.SqlServerCe, Version=4.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");

            }
            catch (Exception err)
            {
                BelmeTo.error_handler(err.Message, err.InnerException, new StackTrace(true));
            }
        }

        /// <summary>
        /// Receives the exception that a worksheet function threw. When xlfCaller and xlfReftext
        /// succeed, the cell shows #VALUE!. When either throws, the catch passes on the same
        /// message and returns a text string instead.
        /// </summary>
        object ExcelErrorHandler(object exceptionObject)
        {
            try
            {
                ExcelDna.Integration.ExcelReference caller = (ExcelReference)XlCall.Excel(XlCall.xlfCaller);
                string callerAddress = (string)XlCall.Excel(XlCall.xlfReftext, caller, true);
                BelmeTo.error_handler("Excel error: " + exceptionObject.ToString());
                return ExcelError.ExcelErrorValue;
            }
            catch
            {
                BelmeTo.error_handler("Excel error: " + exceptionObject.ToString());
                return "ERROR: see message center";
            }
        }

        /// <summary>
        /// Closes and disposes each pooled connection by its type code: S holds a SqlConnection, O
        /// an ODBC connection, E an OLE DB connection. Each close has its own empty catch, so one
        /// failed close doesn't stop the rest.
        /// </summary>
        public void AutoClose()
        {
            _excelDb = null;

            foreach (var p in _myConnections)
            {
                switch (p.connection.connectionType)
                {
                    case "S":
                        try
                        {
                            p.sqlCon.Close();
                            p.sqlCon.Dispose();
                        }
                        catch { }
                        break;
                    case "O":
                        try
                        {
                            p.odbcCon.Close();
                            p.odbcCon.Dispose();
                        }
                        catch { }

                        break;
                    case "E":
                        try
                        {
                            p.oledbCon.Close();
                            p.oledbCon.Dispose();
                        }
                        catch { }
                        break;

                }
            }
        }

        /// <summary>
        /// Reads every header with fewer than 18 parameters, caches it and its detail rows, and
        /// registers it as a worksheet function. Only detail rows of type E become the function's
        /// visible arguments, in SqlDtlId order. Headers whose count matches no case of the switch,
        /// 0 or 11 to 17, are cached but get no delegate. An exception ends the whole loop, so
        /// headers after it are neither cached nor registered.
        /// </summary>
        public static void create()
        {
            try
            {
                var exceldbHeaders = from p in _excelDb.sqlHdr
                                     where p.numberOfParameters < 18
                                     select new { exceldbt = p };
                int index = 1;
                foreach (var e in exceldbHeaders)
                {
                    // The evaluator looks headers up here by functionName with FirstOrDefault, so
                    // if two headers share a name, calls resolve to the one added first.
                    _sqlHdr.Add(e.exceldbt);//I saved them so that I don't have to look at the server more than once
                    var opts = new object[(Int16)e.exceldbt.numberOfParameters];//storage for the function parameter values
                    // Thread-safe registration lets Excel run these functions on several
                    // calculation threads at once, which is why the connection pool is locked in
                    // the evaluator.
                    var registeringFunction = new ExcelFunctionAttribute()//register each of the functions in SQL
                    {
                        Name = e.exceldbt.functionName,
                        Description = e.exceldbt.functionDescr,
                        IsThreadSafe = true,
                        IsExceptionSafe = true,
                        IsMacroType = false,
                        IsClusterSafe = false,
                        IsVolatile = false,
                        IsHidden = false,
                    };

                    index = 0;
                    var excelInputsList = new List<List<object>>();//list of lists to store the argument descriptors
                    var oneExcelInputList = new List<object>();//contains the the property dscriptors for the arguments
                    // The evaluator's substitution loop uses the same SqlDtlId ordering; changing
                    // either one breaks the pairing of worksheet arguments with placeholders.
                    var parameters = from p in _excelDb.sqlDtl
                                     where p.SqlId == e.exceldbt.SqlId
                                     orderby p.SqlDtlId
                                     select p;
                    //Excelprep stuff - for each function 
                    foreach (var q in parameters)
                    {
                        // Only E rows are supplied from the worksheet; rows of the other types are
                        // filled from stored values at call time.
                        if (q.paramType == "E")
                        {
                            ExcelArgumentAttribute exceldbpt = getExcelArgumentAttribute(e.exceldbt.SqlId, q.SqlDtlId);//these are the property descriptors for the function arguments
                            oneExcelInputList.Add(exceldbpt);

                            if (index < opts.Count())//count is number of params for a function i.e. dynamic parameters
                            {
                                opts[index] = "test";
                            }
                            index++;
                        }
                        // Rows of every type are cached, because the evaluator substitutes all of
                        // them, not just the worksheet arguments.
                        _sqlDtl.Add(q); //save the detail properties for later so that we don't have to look it up every time
                    }
                    // RegisterDelegates takes one argument-descriptor list per delegate, so the
                    // single function gets a list holding one list.
                    excelInputsList.Add(oneExcelInputList);// all the exceldb arguments required for the function
                    //end excelprep stuff - for each function 

                    switch (e.exceldbt.numberOfParameters)
                    {
                        // The delegate's arity is the argument count Excel shows: a header with
                        // numberOfParameters 3 gets a three-argument function, and each argument
                        // becomes one array element in the evaluator.
                        case 1:
                            List<Delegate> funcs1 = new List<Delegate> { Make1ParameterSqlServer(opts[0], e.exceldbt.functionName) };
                            List<object> registeringFunctions1 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs1, registeringFunctions1, excelInputsList);
                            break;
                        case 2:
                            List<Delegate> funcs2 = new List<Delegate> { Make2ParameterSqlServer(opts[0], opts[1], e.exceldbt.functionName) };
                            List<object> registeringFunctions2 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs2, registeringFunctions2, excelInputsList);
                            break;
                        case 3:
                            List<Delegate> funcs3 = new List<Delegate> { Make3ParameterSqlServer(opts[0], opts[1], opts[2], e.exceldbt.functionName) };
                            List<object> registeringFunctions3 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs3, registeringFunctions3, excelInputsList);
                            break;
                        case 4:
                            List<Delegate> funcs4 = new List<Delegate> { Make4ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], e.exceldbt.functionName) };
                            List<object> registeringFunctions4 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs4, registeringFunctions4, excelInputsList);
                            break;
                        case 5:
                            List<Delegate> funcs5 = new List<Delegate> { Make5ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], e.exceldbt.functionName) };
                            List<object> registeringFunctions5 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs5, registeringFunctions5, excelInputsList);
                            break;
                        case 6:
                            List<Delegate> funcs6 = new List<Delegate> { Make6ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], opts[5], e.exceldbt.functionName) };
                            List<object> registeringFunctions6 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs6, registeringFunctions6, excelInputsList);
                            break;
                        case 7:
                            List<Delegate> funcs7 = new List<Delegate> { Make7ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], opts[5], opts[6], e.exceldbt.functionName) };
                            List<object> registeringFunctions7 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs7, registeringFunctions7, excelInputsList);
                            break;
                        case 8:
                            List<Delegate> funcs8 = new List<Delegate> { Make8ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], opts[5], opts[6], opts[7], e.exceldbt.functionName) };
                            List<object> registeringFunctions8 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs8, registeringFunctions8, excelInputsList);
                            break;
                        case 9:
                            List<Delegate> funcs9 = new List<Delegate> { Make9ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], opts[5], opts[6], opts[7], opts[8], e.exceldbt.functionName) };
                            List<object> registeringFunctions9 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs9, registeringFunctions9, excelInputsList);
                            break;
                        case 10:
                            List<Delegate> funcs10 = new List<Delegate> { Make10ParameterSqlServer(opts[0], opts[1], opts[2], opts[3], opts[4], opts[5], opts[6], opts[7], opts[8], opts[9], e.exceldbt.functionName) };
                            List<object> registeringFunctions10 = new List<object> { registeringFunction };
                            ExcelIntegration.RegisterDelegates(funcs10, registeringFunctions10, excelInputsList);
                            break;
                    }

                }
                return;
            }
            catch (Exception ex) { BelmeTo.error_handler(ex.Message, ex.InnerException, new StackTrace(true)); }
        }

        /// <summary>
        /// Builds Excel's name and description for one argument from its detail row, or returns
        /// null when no row has that header and detail id. AllowReference makes Excel pass a range
        /// argument as an ExcelReference rather than its value, which is why the evaluator checks
        /// for one.
        /// </summary>
        private static ExcelArgumentAttribute getExcelArgumentAttribute(int inSqlId, int inSqlDetId)
        {
            var result = _excelDb.sqlDtl.FirstOrDefault(p => p.SqlId == inSqlId && p.SqlDtlId == inSqlDetId);
            if (result != null)
            {
                return new ExcelArgumentAttribute()
                {
                    Name = result.paramName,
                    Description = result.paramDescr,
                    AllowReference = true
                };
            }
            return null;
        }

        private static Func<string, object> MDoneParameterSqlServer2(object inputreference)
        {
            return delegate (string x)
            {
                try
                {
                    ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfGetName, "Name");
                    return "ok";
                }
                catch (Exception ex)
                {
                    BelmeTo.error_handler(ex.Message, ex.InnerException, new StackTrace(true));
                    return "error";
                }

            };

        }

        /// <summary>
        /// Defines the workbook name given as the argument so that it refers to the calling cell:
        /// xlfCaller yields the cell's reference and xlfSetName binds the name to it, returning
        /// Excel's result of that call.
        /// </summary>
        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        public static object SetCallerName(string name)
        {
            object rCall = XlCall.Excel(XlCall.xlfCaller);
            return XlCall.Excel(XlCall.xlfSetName, name, rCall);
        }

        /// <summary>
        /// Returns the name defined for the calling cell: xlfReftext turns the caller's reference
        /// into text, and xlfGetDef looks up the name defined for that reference text.
        /// </summary>
        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        public static object GetCallerName()
        {
            ExcelReference activeCell = (ExcelReference)ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfCaller);
            ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfGetCell, 6, activeCell);
            var cellRef = ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfCaller);
            var name_of_node = ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfReftext, cellRef);
            var s = ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfGetDef, name_of_node);

            return s;
        }

        /// <summary>
        /// Builds the two-argument worksheet function for functName. The closure keeps the name so
        /// each call can find its header, and the arguments are passed on in Excel's order. The
        /// other Make builders differ only in arity.
        /// </summary>
        [ExcelFunction(IsMacroType = true)]
        private static Func<object, object, string> Make2ParameterSqlServer(object inval1, object inval2, string functName)
        {
            Func<object, object, string> result = delegate (object inputArg1, object inputArg2)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2
                 },functName);

            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, string> Make3ParameterSqlServer(object inval1, object inval2, object inval3, string functName)
        {
            Func<object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3
                 },functName);

            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, string> Make4ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, string functName)
        {
            Func<object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4
                 },functName);

            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, string> Make5ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, string functName)
        {
            Func<object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5
                 },functName);
            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, object, string> Make6ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, object inval6, string functName)
        {
            Func<object, object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5, object inputArg6)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5,
                        inputArg6
                 },functName);
            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, object, object, string> Make7ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, object inval6, object inval7, string functName)
        {
            Func<object, object, object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5, object inputArg6, object inputArg7)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5,
                        inputArg6,
                        inputArg7
                 },functName);
            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, object, object, object, string> Make8ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, object inval6, object inval7, object inval8, string functName)
        {
            Func<object, object, object, object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5, object inputArg6, object inputArg7, object inputArg8)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5,
                        inputArg6,
                        inputArg7,
                        inputArg8
                 },functName);
            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, object, object, object, object, string> Make9ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, object inval6, object inval7, object inval8, object inval9, string functName)
        {
            Func<object, object, object, object, object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5, object inputArg6, object inputArg7, object inputArg8, object inputArg9)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5,
                        inputArg6,
                        inputArg7,
                        inputArg8,
                        inputArg9
                 },functName);
            };
            return result;
        }

        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, object, object, object, object, object, object, object, object, object, string> Make10ParameterSqlServer(object inval1, object inval2, object inval3, object inval4, object inval5, object inval6, object inval7, object inval8, object inval9, object inval10, string functName)
        {
            Func<object, object, object, object, object, object, object, object, object, object, string> result = delegate (object inputArg1, object inputArg2, object inputArg3, object inputArg4, object inputArg5, object inputArg6, object inputArg7, object inputArg8, object inputArg9, object inputArg10)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1 ,
                        inputArg2,
                        inputArg3,
                        inputArg4,
                        inputArg5,
                        inputArg6,
                        inputArg7,
                        inputArg8,
                        inputArg9,
                        inputArg10
                 },functName);
            };
            return result;
        }

        /// <summary>
        /// Single-argument variant: the array holds one element, which is consumed by the first E
        /// detail row.
        /// </summary>
        [ExcelFunction(IsMacroType = true, IsThreadSafe = true, IsExceptionSafe = true)]
        private static Func<object, string> Make1ParameterSqlServer(object inval1, string functName)
        {
            Func<object, string> result = delegate (object inputArg1)
            {
                return singleParameterSQLServer(new object[]{
                        inputArg1

                 }, functName);


            };
            return result;
        }


        [ExcelFunction(IsMacroType = true)]
        private static Func<int, string, string> MDtwoParameterSqlServer(int sqlid, string inpar)
        {
            Func<int, string, string> result = delegate (int i, string s)
            {
                ExcelDna.Integration.ExcelReference activeCell = (ExcelReference)ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfCaller);
                object pr = ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfGetCell, 6, activeCell);

                return pr.ToString();
            };
            return result;
        }

        private static string oneParameterSqlServer(int sqlid, string val1)
        {
            return "success";
        }


        /// <summary>
        /// Evaluates one registered function: checks expiry, resolves the header by name, takes a
        /// free pooled connection or opens a new one, substitutes every detail row into the
        /// header's SQL and returns the single result as text. Failures come back as strings rather
        /// than exceptions: "Product Expired.", a connection message, or "ERROR" once the exception
        /// has been passed to the error handler.
        /// </summary>
        private static string singleParameterSQLServer(object[] inputArg, string functionName)
        {
            var result = "";
            var subRes2 = "";
            var argno = 0;
            openedConnections thisFunctionConnection = null;

            try
            {
                // When the registry holds no expiry, set_version sets it to midnight today, which
                // is already past, so every call returns here.
                if (_PGexpirationDate < DateTime.Now)
                {
                    return "Product Expired.";
                }
                // A name with no cached header leaves this null; the next dereference inside the
                // lock throws, and the call ends in "ERROR".
                var thisFunctionHdr = _sqlHdr.FirstOrDefault(p => p.functionName == functionName);//Function detail should already have been loaded in create above
                // The lock makes finding a free entry and marking it busy a single step, so two
                // calculation threads can't take the same connection.
                lock (_myConnections) //check to see if I have this connection already
                {

                    // Only an idle entry for the same connection id is reused. When all are busy,
                    // a new connection is opened, so the pool grows to the peak number of
                    // concurrent calculations per connection.
                    thisFunctionConnection = _myConnections.FirstOrDefault(p => p.connectionId == thisFunctionHdr.connectionId && !p.isBusy);
                    if (thisFunctionConnection == null)//if not create it
                    {
                        thisFunctionConnection = new openedConnections();
                        thisFunctionConnection.connectionId = (int)thisFunctionHdr.connectionId;
                        thisFunctionConnection.connection = _excelDb.dataConnections.SingleOrDefault(p => p.connectionId == thisFunctionHdr.connectionId);
                        switch (thisFunctionConnection.connection.connectionType)
                        {
                            case "S":
                                thisFunctionConnection.sqlCon = (SqlConnection)Data.getOpenedDataConnection(thisFunctionConnection.connection);
                                // Returning here comes before the entry is added to the pool, so a
                                // connection that didn't open is never cached.
                                if (thisFunctionConnection.sqlCon == null)
                                {
                                    return "Connection to SS failure.  Check message center for more info.";
                                }
                                break;
                            case "O":
                                thisFunctionConnection.odbcCon = (System.Data.Odbc.OdbcConnection)Data.getOpenedDataConnection(thisFunctionConnection.connection);
                                if (thisFunctionConnection.odbcCon == null)
                                {
                                    return "Connection to ODBC failure.  Check message center for more info.";
                                }
                                break;
                            case "E":
                                thisFunctionConnection.oledbCon = excelInterop.getOpenedOledbConnection(thisFunctionConnection.connection);
                                if (thisFunctionConnection.oledbCon == null)
                                {
                                    return "Connection Excel failure.  Check message center for more info.";

                                }
                                break;
                        }

                        thisFunctionConnection.numberOfCalculations = 0;
                        // Marked busy before it joins the list, so once the lock is released no
                        // other thread can take it during this calculation.
                        thisFunctionConnection.isBusy = true;
                        _myConnections.Add(thisFunctionConnection);//only opened connections are cached	
                    }
                    else//check to see if connection is dead
                    {
                        // Marked busy first, then reopened if its cached connection is missing or
                        // closed. An entry whose reopen fails stays in the pool and is tried again
                        // on its next use.
                        thisFunctionConnection.isBusy = true;
                        switch (thisFunctionConnection.connection.connectionType)
                        {
                            case "S":
                                if (thisFunctionConnection.sqlCon == null || thisFunctionConnection.sqlCon.State == ConnectionState.Closed)
                                {
                                    thisFunctionConnection.sqlCon = (SqlConnection)Data.getOpenedDataConnection(thisFunctionConnection.connection);
                                    if (thisFunctionConnection.sqlCon == null)
                                    {
                                        return "Connection to SS failure.  Check message center for more info.";
                                    }
                                }
                                break;
                            case "O":
                                if (thisFunctionConnection.odbcCon == null || thisFunctionConnection.odbcCon.State == ConnectionState.Closed)
                                {
                                    thisFunctionConnection.odbcCon = (System.Data.Odbc.OdbcConnection)Data.getOpenedDataConnection(thisFunctionConnection.connection);
                                    if (thisFunctionConnection.odbcCon == null)
                                    {
                                        return "Connection to ODBC failure.  Check message center for more info.";
                                    }

                                }
                                break;
                            case "E":
                                if (thisFunctionConnection.oledbCon == null || thisFunctionConnection.oledbCon.State == ConnectionState.Closed)
                                {
                                    thisFunctionConnection.oledbCon = excelInterop.getOpenedOledbConnection(thisFunctionConnection.connection);
                                    if (thisFunctionConnection.oledbCon == null)
                                    {
                                        return "Connection Excel failure.  Check message center for more info.";
                                    }
                                }
                                break;
                        }
                    }
                }

                // Counts the calculations run on this pooled connection.
                thisFunctionConnection.numberOfCalculations = thisFunctionConnection.numberOfCalculations + 1;
                subRes2 = thisFunctionHdr.sqlCode;
                argno = 0;
                // Detail rows come in SqlDtlId order, the order create used to build the Excel
                // argument list, so the nth E row gets the nth worksheet argument.
                foreach (var substitutionParameter in _sqlDtl.Where(p => p.SqlId == thisFunctionHdr.SqlId).OrderBy(p => p.SqlDtlId))
                {
                    switch (substitutionParameter.paramType)
                    {
                        case "C":
                            subRes2 = getSubstitutionValue(subRes2, substitutionParameter.dataType, substitutionParameter.value, substitutionParameter.SqlDtlId);
                            break;
                        case "N":
                            // N turns an equality into a null test: "WHERE region = ?4" becomes
                            // "WHERE region IS NULL". It matches only when exactly "= " comes
                            // before the placeholder.
                            subRes2 = replacePlaceholder(subRes2, string.Format("= ?{0}", substitutionParameter.SqlDtlId), "IS NULL");
                            break;
                        case "D":
                            // D inserts the stored effectiveDateLogic text as it stands, without
                            // quoting.
                            subRes2 = replacePlaceholder(subRes2, string.Format("?{0}", substitutionParameter.SqlDtlId), substitutionParameter.effectiveDateLogic);
                            break;
                        case "E":
                            // Because of AllowReference, a range argument arrives as an
                            // ExcelReference; its first area is read with GetValue and converted
                            // to text.
                            if (inputArg[argno] is ExcelReference)
                            {
                                ExcelReference cellRef = (ExcelReference)inputArg[argno];
                                subRes2 = getSubstitutionValue(subRes2, substitutionParameter.dataType, cellRef.InnerReferences[0].GetValue().ToString(), substitutionParameter.SqlDtlId);
                            }
                            else
                            {
                                subRes2 = getSubstitutionValue(subRes2, substitutionParameter.dataType, inputArg[argno].ToString(), substitutionParameter.SqlDtlId);
                            }
                            // argno advances only on E rows. If there are more E rows than the
                            // function has arguments, inputArg[argno] throws and the call returns
                            // "ERROR".
                            argno++;
                            break;
                        default:
                            // Any other type is filled from the stored testValue.
                            subRes2 = getSubstitutionValue(subRes2, substitutionParameter.dataType, substitutionParameter.testValue, substitutionParameter.SqlDtlId);
                            break;

                    }
                }
                // multipleResultAllowed is passed through to the query helper; its result is
                // converted to text, so every registered function returns a string.
                result = Data.getSingleValueResultFromOpenConnection(thisFunctionConnection, subRes2, Convert.ToBoolean(thisFunctionHdr.multipleResultAllowed)).ToString();
                return result;

            }

            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex.InnerException, new StackTrace(true));
                return "ERROR";


            }
            finally
            {
                // Every way out, a failure or an early return included, frees the connection for
                // the next calculation.
                if (thisFunctionConnection != null) thisFunctionConnection.isBusy = false;
            }
        }

        /// <summary>
        /// Replaces "?sqlDtlId" with a literal of the given type; "?1" leaves "?12" alone.
        /// </summary>
        private static string getSubstitutionValue(string sql, string dataType, string whichValue, int sqlDtlId)
        {
            // An unknown dataType leaves the SQL unchanged, so its placeholder stays in the text
            // sent to the server.
            switch (dataType)
            {
                case "text":
                    // Single quotes are doubled and the text is wrapped in quotes: O'Brien becomes
                    // 'O''Brien'. A null value gives ''.
                    sql = replacePlaceholder(sql, string.Format("?{0}", sqlDtlId), string.Format("'{0}'", whichValue == null ? null : whichValue.Replace("'", "''")));
                    break;
                case "numeric":
                    double valNumeric;
                    // Invariant culture is tried first, then the current one. "1.5" parses either
                    // way. "1,5" fails invariant parsing, since Float style allows no group
                    // separator, but parses as 1.5 in a comma-decimal culture. The invariant "R"
                    // output always writes "1.5"; text that is no number becomes NULL.
                    var numericText = double.TryParse(whichValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valNumeric)
                                      || double.TryParse(whichValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out valNumeric)
                                      ? valNumeric.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : "NULL";
                    sql = replacePlaceholder(sql, string.Format("?{0}", sqlDtlId), string.Format("{0}", numericText));
                    break;
                case "dateTime":
                    DateTime valDateTime;
                    // The value is formatted in the current culture; text that is no date becomes
                    // NULL, as for numbers.
                    sql = replacePlaceholder(sql, string.Format("?{0}", sqlDtlId), DateTime.TryParse(whichValue, out valDateTime) ? string.Format("'{0}'", valDateTime.ToString()) : "NULL");
                    break;
                case "date":
                    DateTime valDate;
                    // The date is written in the current culture's short date pattern, and the
                    // time of day is dropped.
                    sql = replacePlaceholder(sql, string.Format("?{0}", sqlDtlId), DateTime.TryParse(whichValue, out valDate) ? string.Format("'{0}'", valDate.ToShortDateString()) : "NULL");
                    break;
            }
            return sql;
        }

        /// <summary>
        /// Replaces each placeholder that no digit follows, so "?1" does not match inside "?12".
        /// </summary>
        private static string replacePlaceholder(string sql, string placeholder, string value)
        {
            // Regex.Escape is needed because "?" is a regex quantifier. The evaluator lambda
            // inserts the value literally, so a "$" in cell text isn't read as a group reference,
            // and a null value inserts nothing.
            return System.Text.RegularExpressions.Regex.Replace(sql, System.Text.RegularExpressions.Regex.Escape(placeholder) + @"(?!\d)", m => value ?? "");
        }

        /// <summary>
        /// Loads licence state and the shared database location from five registry values, each
        /// with a default when absent. It then adjusts that state and passes a welcome or warning
        /// message to the error handler.
        /// </summary>
        public void set_version()
        {
            _PGregistrationid = Convert.ToInt32(registry.read_registry_value(CNSTregistrysubdir, "_seltevan1", "0", true));
            _PGexiskey = registry.read_registry_value(CNSTregistrysubdir, "_seltevan2", "", true);
            // A missing value defaults to today's date written in short form and read back, that
            // is midnight today.
            _PGexpirationDate = Convert.ToDateTime(registry.read_registry_value(CNSTregistrysubdir, "_seltevan3", DateTime.Now.ToShortDateString(), true));
            _PGattempts = Convert.ToInt16(registry.read_registry_value(CNSTregistrysubdir, "_seltevan4", "0", true));
            _sharedDatabase = registry.read_registry_value(CNSTregistrysubdir, "_seltevan5", "", true);


            // A registration with a future expiry but more than 20 attempts is marked
            // unverifiable: the id becomes -1 and the expiry yesterday, so the evaluator returns
            // "Product Expired." on every call.
            if (_PGregistrationid != 0 && Convert.ToDateTime(_PGexpirationDate) > DateTime.Now && _PGattempts > CNSTattemtsAllowed)
            {
                _PGregistrationid = -1;
                _PGexpirationDate = DateTime.Now.AddDays(-1);
                BelmeTo.error_handler(string.Format("Unable to verify software.  Please use SeltevanDBTools main program to rectify.  Contact Seltevan for help at {0}", CNSTwebsite));
            }

            // Example: id 7 with an expiry of yesterday passes on the expiry message and becomes
            // 0, then also gets the trial welcome below showing that past date.
            if (_PGregistrationid > 0 && DateTime.Now > Convert.ToDateTime(_PGexpirationDate))
            {
                BelmeTo.error_handler("This product has expired");
                _PGregistrationid = 0;
            }
            // An id of -1 returns here without a welcome; its warning was already passed on above.
            if (_PGregistrationid == -1)//this means the registration can't be verified
            {
                return;
            }
            if (_PGregistrationid == 0)//trial version
            {
                BelmeTo.error_handler(string.Format("Welcome to {0}. This is a TRIAL version expires on: {2}.  To purchase go to: {1}", CNSTprogname, CNSTwebsite, _PGexpirationDate.ToShortDateString()));
            }
            else//full version
            {
                BelmeTo.error_handler(string.Format("Welcome to {0}. This is an activated version. For more info see: {1}", CNSTprogname, CNSTwebsite));
            }

        }

        /// <summary>
        /// Excel calls ribbon callbacks through COM, so the class must be COM-visible; each button
        /// handler forwards to CTPManager.
        /// </summary>
        [ComVisible(true)]
        public class MyRibbon : ExcelRibbon
        {
            public void OnShowCTP(IRibbonControl control)
            {
                CTPManager.ShowCTP();
            }

            public void OnDeleteCTP(IRibbonControl control)
            {
                CTPManager.DeleteCTP();
            }
        }
    }
}
