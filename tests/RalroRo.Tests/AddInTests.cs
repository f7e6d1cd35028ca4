/*
 * Tests the add-in inside its Excel-DNA host. The static constructor builds the settings database
 * once, with an ODBC connection, a SQL Server connection and their functions, and then runs
 * AutoOpen so the functions are registered. The tests compute results by invoking the registered
 * delegates, and they reach the add-in's private static state, such as the connection cache and
 * the substitution method, through reflection. All tests share that one loaded state, so any test
 * that changes registry values, busy flags or static fields puts them back in a finally block or
 * at its end. Parallel runs are switched off for the assembly.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExcelDBTools;
using ExcelDna.Integration;
using RalroRo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalroRo.Tests
{
    /// <summary>
    /// The add-in as Excel runs it: a settings database made from CleanDB in this run's HOME,
    /// an ODBC connection to the run's PostgreSQL (DSN "exceldbtools", see tests/run.sh) and
    /// the trial that the desktop tool granted at its first start (ExcelDBTools.Tests run first
    /// in the same HOME).
    /// </summary>
    public class AddInTests
    {
        /// <summary>
        /// global:: is needed because the class RalroRo sits in a namespace of the same name.
        /// </summary>
        static readonly Type addIn = typeof(global::RalroRo.RalroRo);

        /// <summary>
        /// Runs once before the first test, so every test finds the database built and the
        /// functions registered.
        /// </summary>
        static AddInTests()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seltevan,LLC");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "DraleTra.sdf");
            // Overwriting the file makes each run start from the clean copy, not from what an
            // earlier run left behind.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CleanDB.sdf"), file, true);
            using (var db = new DraleTraEntities("Data Source=" + file + ";"))
            {
                var pg = db.dataConnections.Add(new dataConnections { connectionType = "O", userid = "all", dsn = "exceldbtools", description = "pg" });
                db.SaveChanges();
                // Each parameter spec reads dataType:paramType with an optional value. PRODUCTNAME
                // takes two E parameters.
                addFunction(db, pg.connectionId, "PRODUCTNAME", "select name from products where region = ?1 and price > ?2", false, "text:E", "numeric:E");
                // The second parameter is of type C with the value 3, so only one E parameter
                // remains as an argument.
                addFunction(db, pg.connectionId, "CHEAPCOUNT", "select count(*) from products where region = ?1 and price < ?2", true, "text:E", "numeric:C:3");
                addFunction(db, pg.connectionId, "BADCOLUMN", "select nosuch from products where code = ?1", false, "text:E");
                // Eleven parameters are one more than AutoOpen registers, so ELEVEN must stay
                // unregistered.
                addFunction(db, pg.connectionId, "ELEVEN", "select 1", false, Enumerable.Repeat("text:E", 11).ToArray());
                // The SQL Server functions below quote their columns in brackets and read
                // public.products.
                var sqlServer = db.dataConnections.Add(new dataConnections { connectionType = "S", userid = "all", server = "127.0.0.1", sqlServerUserId = "postgres", password = "x", dbname = "exceldb", timeout = 15 });
                db.SaveChanges();
                addFunction(db, sqlServer.connectionId, "SSPRICE", "select [price] from public.products where code = ?1", false, "text:E");
                addFunction(db, sqlServer.connectionId, "SSBAD", "select [nosuch] from public.products where code = ?1", false, "text:E");
            }
            new global::RalroRo.RalroRo().AutoOpen();
        }

        static void addFunction(DraleTraEntities db, int connectionId, string name, string sql, bool multiple, params string[] parameters)
        {
            // Only specs that contain ":E" are counted. For example, "text:E" and "numeric:C:3"
            // give 1.
            var hdr = db.sqlHdr.Add(new sqlHdr { connectionId = connectionId, functionName = name, sqlCode = sql, multipleResultAllowed = multiple, numberOfParameters = (short)parameters.Count(p => p.Contains(":E")) });
            db.SaveChanges();
            for (int i = 0; i < parameters.Length; i++)
            {
                var part = parameters[i].Split(':');
                // Detail ids start at 1 to match the ?n placeholders, and a value is stored only
                // when the spec has a third part.
                db.sqlDtl.Add(new sqlDtl { SqlId = hdr.SqlId, SqlDtlId = i + 1, paramName = "p" + (i + 1), dataType = part[0], paramType = part[1], value = part.Length > 2 ? part[2] : null });
            }
            db.SaveChanges();
        }

        static string calculate(string name, params object[] args)
        {
            // The registered delegate is invoked with the given arguments, and its result is read
            // as a string.
            return (string)ExcelIntegration.RegisteredFunctions[name].DynamicInvoke(args);
        }

        static IList cachedConnections()
        {
            // The field is static, so it is read with a null target.
            return (IList)addIn.GetField("_myConnections", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static string substitute(string sql, string dataType, string value, int id)
        {
            // The arguments go in this order: SQL, data type, value and placeholder id.
            return (string)addIn.GetMethod("getSubstitutionValue", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { sql, dataType, value, id });
        }

        [Fact]
        public void AutoOpenRegistersOneFunctionPerStoredFunctionUpToTenArguments()
        {
            Assert.Equal(2, ExcelIntegration.RegisteredFunctions["PRODUCTNAME"].Method.GetParameters().Length);
            // CHEAPCOUNT has one argument, because its constant parameter is filled from the
            // stored value.
            Assert.Single(ExcelIntegration.RegisteredFunctions["CHEAPCOUNT"].Method.GetParameters());
            Assert.False(ExcelIntegration.RegisteredFunctions.ContainsKey("ELEVEN"));
            Assert.Contains(BelmeTo.errorlist, m => m.StartsWith("Welcome to Excel DB Tools. This is a TRIAL version"));
        }

        [Fact]
        public void CalculatingAFunctionReturnsTheValueForItsArguments()
        {
            Assert.Equal("Banana", calculate("PRODUCTNAME", "south", "0.1"));
            // For north, more than one row costs over 1.0, and PRODUCTNAME does not allow multiple
            // results, so this text is returned.
            Assert.Equal("MULTIPLE RESULTS DETECTED", calculate("PRODUCTNAME", "north", 1.0));
            // The stored 3 fills ?2, and one product in north is priced below it.
            Assert.Equal("1", calculate("CHEAPCOUNT", "north"));
        }

        [Fact]
        public void AFailingQueryGivesErrorAndTheReasonReachesTheMessageCenter()
        {
            // The missing column makes the query fail, so the cell gets ERROR, and the database's
            // message is added to the message center.
            Assert.Equal("ERROR", calculate("BADCOLUMN", "A1"));
            Assert.Contains(BelmeTo.errorlist, m => m.Contains("column \"nosuch\" does not exist"));
            // The failed calculation gives its connection back for the next one.
            Assert.DoesNotContain(cachedConnections().Cast<openedConnections>(), c => c.isBusy);
        }

        [Fact]
        public void AutoOpenOpensTheSharedDatabaseNamedInTheRegistry()
        {
            string shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shared", "DraleTra.sdf");
            Directory.CreateDirectory(Path.GetDirectoryName(shared));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CleanDB.sdf"), shared, true);
            using (var db = new DraleTraEntities("Data Source=" + shared + ";"))
            {
                var pg = db.dataConnections.Add(new dataConnections { connectionType = "O", userid = "all", dsn = "exceldbtools", description = "shared" });
                db.SaveChanges();
                addFunction(db, pg.connectionId, "SHAREDNAME", "select name from products where code = ?1", false, "text:E");
            }
            // A fresh load of the add-in, whose functions come from the shared database.
            var state = new[] { "_excelDb", "_sqlHdr", "_sqlDtl" }.Select(n => addIn.GetField(n, BindingFlags.NonPublic | BindingFlags.Static)).ToArray();
            var saved = state.Select(f => f.GetValue(null)).ToArray();
            state[1].SetValue(null, new System.Collections.Generic.List<sqlHdr>());
            state[2].SetValue(null, new System.Collections.Generic.List<sqlDtl>());
            // The shared path is written to this registry value for AutoOpen to use, and it is
            // emptied again in the finally block.
            registry.write_registry_value("", "_seltevan5", shared, true);
            try
            {
                new global::RalroRo.RalroRo().AutoOpen();
                // Cherry can only come from SHAREDNAME, which exists in the shared database alone.
                Assert.Equal("Cherry", calculate("SHAREDNAME", "C3"));
            }
            finally
            {
                registry.write_registry_value("", "_seltevan5", "", true);
                // Restores the saved values of all three fields, so later tests find the first
                // database's functions again.
                for (int i = 0; i < state.Length; i++) { state[i].SetValue(null, saved[i]); }
            }
        }

        [Fact]
        public void DataSourceNamesAreListedThroughOdbc()
        {
            Assert.Contains("exceldbtools", databases.GetUserSystemDSN());
        }

        [Fact]
        public void MySplitEndsWithAnEmptyPieceAfterATrailingDelimiter()
        {
            // The trailing delimiter after a qualified piece still adds an empty last piece.
            Assert.Equal(new[] { "a", "'b,c'", "" }, util.mySplit("a,'b,c',", ",", "'", false));
        }

        [Fact]
        public void SqlServerFunctionIsCalculatedThroughTheStandInAndItsErrorsReachTheMessageCenter()
        {
            // The value comes back as text in the database's own format, so the two decimals are
            // kept.
            Assert.Equal("4.00", calculate("SSPRICE", "C3"));
            Assert.Equal("ERROR", calculate("SSBAD", "C3"));
            Assert.Contains(BelmeTo.errorlist, m => m.Contains("column \"nosuch\" does not exist"));
        }

        [Fact]
        public void CachedConnectionIsReusedAndABusyOneIsNot()
        {
            // The first call makes sure a cached connection exists; the second call reuses it, so
            // the count stays the same.
            calculate("PRODUCTNAME", "south", "0.1");
            int cached = cachedConnections().Count;
            calculate("CHEAPCOUNT", "north");
            Assert.Equal(cached, cachedConnections().Count);
            // With every cached connection marked busy, the next call has to open and cache one
            // more.
            foreach (var c in cachedConnections().Cast<openedConnections>()) { c.isBusy = true; }
            Assert.Equal("Banana", calculate("PRODUCTNAME", "south", "0.1"));
            Assert.Equal(cached + 1, cachedConnections().Count);
            // The busy flags are cleared so that later tests can reuse these connections.
            foreach (var c in cachedConnections().Cast<openedConnections>()) { c.isBusy = false; }
        }

        [Fact]
        public void SubstitutionQuotesTextReadsNumbersInBothCulturesAndKeepsLongerPlaceholders()
        {
            // The apostrophe is doubled inside quotes, and ?12 is left alone while ?1 is replaced.
            Assert.Equal("a = 'O''Brien' and b = ?12", substitute("a = ?1 and b = ?12", "text", "O'Brien", 1));
            Assert.Equal("x > 1.5", substitute("x > ?2", "numeric", "1.5", 2));
            // A value that does not read as a number is written as NULL.
            Assert.Equal("x > NULL", substitute("x > ?2", "numeric", "abc", 2));
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Under de-DE, "1,5" is read as 1.5 and written with a dot for the SQL.
                Assert.Equal("x > 1.5", substitute("x > ?2", "numeric", "1,5", 2));
                // The date is read in the current culture and written back quoted as its short
                // date.
                Assert.Equal("d = '" + new DateTime(2026, 3, 4).ToShortDateString() + "'", substitute("d = ?3", "date", "04.03.2026", 3));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnExpiredTrialGivesProductExpired()
        {
            // The granted expiry is saved here and written back in the finally block. set_version
            // is run after each change so the add-in reads the new date.
            string granted = registry.read_registry_value("", "_seltevan3", "", true);
            registry.write_registry_value("", "_seltevan3", DateTime.Now.AddDays(-1).ToString(), true);
            try
            {
                new global::RalroRo.RalroRo().set_version();
                Assert.Equal("Product Expired.", calculate("PRODUCTNAME", "south", "0.1"));
            }
            finally
            {
                registry.write_registry_value("", "_seltevan3", granted, true);
                new global::RalroRo.RalroRo().set_version();
            }
        }

        [Fact]
        public void RibbonButtonShowsTheMessageCenter()
        {
            // This message is logged first, so the viewer has an entry the test can look for.
            BelmeTo.error_handler("ribbon check");
            new global::RalroRo.RalroRo.MyRibbon().OnShowCTP(null);
            var viewer = Application.OpenForms.OfType<ErrorViewer>().Single();
            Assert.Contains("ribbon check", viewer.LBOXerrors.Items.Cast<string>());
            viewer.Close();
        }

        [Fact]
        public void AutoCloseClosesTheCachedConnections()
        {
            calculate("PRODUCTNAME", "south", "0.1");
            var settings = addIn.GetField("_excelDb", BindingFlags.NonPublic | BindingFlags.Static);
            object db = settings.GetValue(null);
            // AutoClose is run while a cached connection exists from the call above.
            new global::RalroRo.RalroRo().AutoClose();
            foreach (var c in cachedConnections().Cast<openedConnections>()) { Assert.Equal(System.Data.ConnectionState.Closed, c.odbcCon.State); }
            // Excel loads the add-in again for later tests; AutoOpen runs once per load.
            settings.SetValue(null, db);
        }
    }
}
