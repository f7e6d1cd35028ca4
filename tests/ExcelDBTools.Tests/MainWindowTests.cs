/*
 * Drives the tool's main form as a user would, reaching its private controls, fields and handlers
 * by name through Tool.Get and Tool.Call. Each test then checks the outcome in the grids, the
 * status label, BelmeTo.errorlist, the registry, or the tool's database read back through a new
 * DraleTraEntities. The private helpers build rows in a fixed order: add, fill the cells, open
 * properties, save. They return the bound entity, and later helpers find its row again by id
 * rather than by position. Both classes are in the xUnit collection "tool", so their tests do not
 * run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using RalroRo;
using Xunit;

namespace ExcelDBTools.Tests
{
    /// <summary>
    /// The desktop tool used through the main window's own controls and handlers, on the run's
    /// PostgreSQL data source (ODBC DSN "exceldbtools").
    /// </summary>
    [Collection("tool")]
    public class MainWindowTests
    {
        /// <summary>
        /// An ODBC connection made as a user makes it: type and description in the grid, the DSN
        /// on the page that the row's Properties button shows.
        /// </summary>
        static dataConnections addConnection(string description, string dsn)
        {
            MainForm form = Tool.Form;
            show("tabPage1");
            var grid = Tool.Get<DataGridView>("DGVconnections");
            Tool.Get<ToolStripButton>("bindingNavigatorAddNewItem").PerformClick();
            // The add-new button appends a row, so the last grid row is the new connection. The
            // same index is later read from the binding source to return the entity that row is
            // bound to.
            int row = grid.Rows.Count - 1;
            Ui.Pick(grid, row, "CMBconnectionType", "ODBC (DSN)");
            Ui.Type(grid, row, "TBconnectionDescription", description);
            // Type and description are set before the Properties button is clicked, and the DSN
            // only after it, because the DSN box sits on the page that button shows.
            Ui.Click(grid, row, "BTconnectionType");
            Tool.Get<ComboBox>("CMBdsn").Text = dsn;
            Tool.Get<ToolStripButton>("saveToolStripButton").PerformClick();
            return (dataConnections)Tool.Get<BindingSource>("DataConnectionsBindingSource").List[row];
        }

        static void show(string page)
        {
            Tool.Get<TabControl>("TabControlMain").SelectedTab = Tool.Get<TabPage>(page);
            // DoEvents runs the window messages the tab change queued, so the page's handlers have
            // run before the caller touches its controls.
            Application.DoEvents();
        }

        static void select(dataConnections connection)
        {
            show("tabPage1");
            Tool.Call("connectionsGridReset");
            var source = Tool.Get<BindingSource>("DataConnectionsBindingSource");
            var grid = Tool.Get<DataGridView>("DGVconnections");
            // The row is found by connectionId after the reset, so other rows already in the list
            // do not matter. A connection missing from the list gives -1 here, and Rows[-1] then
            // throws.
            int row = source.List.Cast<dataConnections>().ToList().FindIndex(c => c.connectionId == connection.connectionId);
            grid.ClearSelection();
            grid.CurrentCell = grid.Rows[row].Cells["TBconnectionDescription"];
            grid.Rows[row].Selected = true;
            // Setting both the current cell and the selection and then pumping messages lets the
            // selection handling run, which the first test relies on to find the properties group
            // visible.
            Application.DoEvents();
        }

        /// <summary>
        /// A function made in the grid: name, the connection picked by its description (none when
        /// null), and the description still being typed when Save is clicked.
        /// </summary>
        static sqlHdr addFunction(string name, dataConnections connection)
        {
            show("tabPage2");
            var grid = Tool.Get<DataGridView>("DGVexcelMacros");
            Tool.Get<ToolStripButton>("toolStripButton1").PerformClick();
            int row = grid.Rows.Count - 1;
            Ui.Type(grid, row, "TBfunctionName", name);
            if (connection != null)
            {
                Ui.Pick(grid, row, "CMBconnectionDescription", connection.description);
            }
            grid.CurrentCell = grid.Rows[row].Cells["functionDescrDataGridViewTextBoxColumn"];
            // The description is typed into the editing control and left uncommitted, so Save has
            // to take the pending edit. The builder test checks that it arrives as functionDescr.
            grid.BeginEdit(true);
            grid.EditingControl.Text = name;
            Tool.Get<ToolStripButton>("toolStripButton7").PerformClick();
            // As in addConnection, the new row's grid index doubles as its index in
            // ExcelMacrosBindingSource.
            return (sqlHdr)Tool.Get<BindingSource>("ExcelMacrosBindingSource").List[row];
        }

        internal static Form openEditor(sqlHdr function, string button)
        {
            Tool.Call("DGVexcelMacroRefresh");
            var grid = Tool.Get<DataGridView>("DGVexcelMacros");
            int row = Tool.Get<BindingSource>("ExcelMacrosBindingSource").List.Cast<sqlHdr>().ToList().FindIndex(h => h.SqlId == function.SqlId);
            // The handler is called directly with the button column's index and the row found by
            // SqlId, the same arguments a click on that cell would pass.
            Tool.Call("DGVexcelMacros_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns[button].Index, row));
            Application.DoEvents();
            // The editor is taken to be the form opened last, so no other form may open between
            // the click and this line.
            return Application.OpenForms.Cast<Form>().Last();
        }

        [Fact]
        public void ConnectionIsAddedSavedAndShowsItsDsnList()
        {
            var connection = addConnection("pg connection", "exceldbtools");
            // A new DraleTraEntities on the tool's database file reads what was saved to the file,
            // not what the form's own context holds.
            using (var db = new DraleTraEntities("Data Source=" + Tool.DatabaseFile + ";"))
            {
                var stored = db.dataConnections.Single(c => c.connectionId == connection.connectionId);
                // Picking "ODBC (DSN)" in the grid is stored as connection type O.
                Assert.Equal(new[] { "O", "pg connection", "exceldbtools" }, new[] { stored.connectionType, stored.description, stored.dsn });
                Assert.Equal("all", stored.userid);
                Assert.False(stored.systemGenerated.Value);
            }
            select(connection);
            Assert.True(Tool.Get<GroupBox>("GBconnectionproperties").Visible);
            Assert.Contains(Tool.Get<TabPage>("TBPodbc"), Tool.Get<TabControl>("TBconnectionproperties").TabPages.Cast<TabPage>());
            Assert.Contains("exceldbtools", Tool.Get<ComboBox>("CMBdsn").Items.Cast<string>());
        }

        [Fact]
        public void TestButtonReportsSuccessAndFailure()
        {
            select(addConnection("tested", "exceldbtools"));
            // The status label shows the outcome. A failed test also adds a message to
            // BelmeTo.errorlist that names the connection's description, here "broken".
            Tool.Get<Button>("BTtestOdbcConnection").PerformClick();
            Assert.Equal("Connection was successful!", Tool.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
            var broken = addConnection("broken", "nosuchdsn");
            // A DSN that does not exist is still saved exactly as typed.
            Assert.Equal("nosuchdsn", broken.dsn);
            select(broken);
            Tool.Get<Button>("BTtestOdbcConnection").PerformClick();
            Assert.StartsWith("Connection failed", Tool.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
            Assert.Contains(BelmeTo.errorlist, m => m.StartsWith("Connection broken failed"));
        }

        [Fact]
        public void FunctionIsAddedAndOpensInTheQueryBuilderWithTheConnectionsTables()
        {
            var connection = addConnection("builder source", "exceldbtools");
            var function = addFunction("BUILT", connection);
            Assert.Equal(connection.connectionId, function.connectionId);
            Assert.Equal("BUILT", function.functionDescr);
            Assert.False(function.manualOverride.Value);
            // Action1 opens a function made in the grid in the query builder, AddSql.
            var builder = (AddSql)openEditor(function, "Action1");
            var tables = Ui.Field<TreeView>(builder, "TVtablesAndViews");
            // Table names may be top-level nodes or one level down, so both levels are searched
            // for "products".
            Assert.Contains(tables.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())), n => n.Text.Contains("products"));
            builder.Close();
        }

        [Fact]
        public void FreeFormFunctionGetsItsTemplateAndItsSqlIsSavedAndTested()
        {
            var connection = addConnection("free source", "exceldbtools");
            var function = addFunction("FREEFORM", connection);
            // The answer is registered before the editor opens, because opening it asks for a
            // parameter count in a dialog with a single text box. Entering 10 gives ten
            // placeholders.
            Ui.AnswerNextDialog(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "10";
                dialog.AcceptButton.PerformClick();
            });
            var editor = (AddFreeFormSql)openEditor(function, "action2");
            var sql = Ui.Field<TextBox>(editor, "TBmultilineSql");
            // With 10 the template reads "SELECT <resultValue> FROM <tableName1> WHERE  " followed
            // by "<field1> = ?1 AND <field2> = ?2" and so on up to "<field10> = ?10". Note the two
            // spaces after WHERE.
            Assert.Equal("SELECT <resultValue> FROM <tableName1> WHERE  " + string.Join(" AND ", Enumerable.Range(1, 10).Select(i => string.Format("<field{0}> = ?{0}", i))), sql.Text);
            var parameters = Ui.Field<DataGridView>(editor, "DGVparameters");
            Assert.Equal(10, parameters.Rows.Count);
            Ui.Type(parameters, 0, "testValueDataGridViewTextBoxColumn", "north");
            // Grid row 9 is parameter ?10 and becomes a numeric constant of 2, while row 0 gives
            // ?1 the test value "north".
            Ui.Pick(parameters, 9, "CMBdataType", "numeric");
            Ui.Pick(parameters, 9, "CMBparamTypes", "Constant");
            Ui.Type(parameters, 9, "valueDataGridViewTextBoxColumn", "2");
            // ?1 is filled first and must leave ?10 alone.
            sql.Text = "SELECT name FROM products WHERE region = ?1 AND price > ?10";
            Ui.Field<Button>(editor, "BTtestSql").PerformClick();
            var shown = Application.OpenForms.OfType<ShowTable>().Last();
            Assert.Equal("Cherry", ((DataTable)shown.DGVdata.DataSource).Rows[0][0]);
            shown.Close();
            editor.Close();
            using (var db = new DraleTraEntities("Data Source=" + Tool.DatabaseFile + ";"))
            {
                var stored = db.sqlHdr.Single(h => h.SqlId == function.SqlId);
                Assert.Equal(sql.Text, stored.sqlCode);
                // Nine arguments from Excel and one constant: the add-in registers it with nine arguments.
                Assert.Equal(new short?[] { 9, 1, 10 }, new[] { stored.numberOfParameters, stored.numberOfConstantParameters, stored.totalNumberOfParameters });
                // SqlDtlId 10 is the parameter in grid row 9, stored with paramType C for the
                // Constant picked there.
                Assert.Equal("C", db.sqlDtl.Single(d => d.SqlId == function.SqlId && d.SqlDtlId == 10).paramType);
            }
        }

        [Fact]
        public void FreeFormTestWithoutAConnectionIsReportedInTheMessageCenter()
        {
            var function = addFunction("NOCONNECTION", null);
            Ui.AnswerNextDialog(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "1";
                dialog.AcceptButton.PerformClick();
            });
            var editor = (AddFreeFormSql)openEditor(function, "action2");
            // Messages are cleared only after the editor has opened, so only those raised by the
            // test click are looked at.
            BelmeTo.clear_errors(null);
            Ui.Field<Button>(editor, "BTtestSql").PerformClick();
            editor.Close();
            // Without a connection, the test click's failure shows up by its exception type name
            // in BelmeTo.errorlist.
            Assert.Contains(BelmeTo.errorlist, m => m.Contains(typeof(NullReferenceException).Name));
        }

        [Fact]
        public void TabbingOutOfANewRowAndReloadingPastItKeepTheGridsWorking()
        {
            show("tabPage1");
            var connections = Tool.Get<DataGridView>("DGVconnections");
            Tool.Get<ToolStripButton>("bindingNavigatorAddNewItem").PerformClick();
            connections.CurrentCell = connections.Rows[connections.Rows.Count - 1].Cells["TBconnectionDescription"];
            connections.BeginEdit(true);
            connections.EditingControl.Text = "tabbed";
            // ProcessDialogKey is protected, so it is invoked by reflection to have the grid
            // handle Tab as it would from the keyboard. From the new row's description cell, the
            // current cell must move to dispSystemGenerated.
            typeof(DataGridView).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(connections, new object[] { Keys.Tab });
            Assert.Equal("dispSystemGenerated", connections.CurrentCell.OwningColumn.Name);

            // A new function that is not saved is current when its grid is reloaded from the
            // database, where it is one row short.
            addFunction("KEPT", addConnection("reloaded", "exceldbtools"));
            var functions = Tool.Get<DataGridView>("DGVexcelMacros");
            Tool.Get<ToolStripButton>("toolStripButton1").PerformClick();
            functions.CurrentCell = functions.Rows[functions.Rows.Count - 1].Cells["TBfunctionName"];
            show("tabPage1");
            show("tabPage2");
            // Switching tabs away and back reloads the functions grid. Afterwards the grid must
            // hold exactly as many rows as the binding source.
            Assert.Equal(Tool.Get<BindingSource>("ExcelMacrosBindingSource").Count, functions.Rows.Count);
        }

        [Fact]
        public void MessageCenterListsFlashesClearsAndCopies()
        {
            BelmeTo.error_handler("message center check");
            show("tabPage1");
            var flashes = new List<bool>();
            for (int tick = 0; tick < 2; tick++)
            {
                // The timer handler is called twice directly. The flash label must be shown after
                // one tick and hidden after the other, in either order, which sorting the two
                // results checks.
                Tool.Call("TMErrorTimer_Tick", null, EventArgs.Empty);
                flashes.Add(Tool.Get<Label>("LBerrorFlash").Visible);
            }
            Assert.Contains("message center check", Tool.Get<ListBox>("LBOXerrors").Items.Cast<string>());
            Assert.Equal(new[] { true, false }, flashes.OrderByDescending(f => f));
            show("TABmessageCenter");
            // Copy puts the listed messages on the clipboard. Clear must then empty both the list
            // box and BelmeTo.errorlist.
            Tool.Get<Button>("BTcopyerrorstoclipboard").PerformClick();
            Assert.Contains("message center check", Clipboard.GetText());
            Tool.Get<Button>("BTclearErrors").PerformClick();
            Assert.Empty(Tool.Get<ListBox>("LBOXerrors").Items);
            Assert.Empty(BelmeTo.errorlist);
        }

        [Fact]
        public void ActivatingIsRefusedAndTheProductStaysATrial()
        {
            show("tabPage4");
            Tool.Get<Button>("BTregistrationProcess").PerformClick();
            // The refused activation leaves _PGregistrationid at 0, puts a status mentioning the
            // server, and leaves _seltevan1 reading "0".
            Assert.Equal(0, Tool.Get<int>("_PGregistrationid"));
            Assert.Contains("server", Tool.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
            Assert.Equal("0", registry.read_registry_value("", "_seltevan1", "0", false));
        }

        [Fact]
        public void AdvancedBitnessRemoveAndResetChangeTheRegistryAndDatabase()
        {
            show("TABadvanced");
            Tool.Get<RadioButton>("RB64bit").Checked = true;
            // Choosing 64-bit stores "False" under _seltevan7 and writes RalroRo-AddIn64.xll into
            // the OPEN value of the options key read below. Remove then deletes that value.
            Assert.Equal("False", registry.read_registry_value("", "_seltevan7", "", false));
            using (RegistryKey options = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\15.0\Excel\Options"))
            {
                Assert.Contains("RalroRo-AddIn64.xll", (string)options.GetValue("OPEN"));
            }
            Tool.Get<Button>("BTremovePlugin").PerformClick();
            using (RegistryKey options = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\15.0\Excel\Options"))
            {
                Assert.Null(options.GetValue("OPEN"));
            }
            Tool.Get<RadioButton>("RB32bit").Checked = true;
            // A connection is added first so the reset has something to clear. Afterwards the
            // connection list is empty and the change-location button is hidden.
            addConnection("before reset", "exceldbtools");
            show("TABadvanced");
            Tool.Get<Button>("BTresetDatabase").PerformClick();
            Assert.Empty(Tool.Get<BindingSource>("DataConnectionsBindingSource").List);
            Assert.False(Tool.Get<Button>("BTchangeDatabaseLocation").Visible);
        }
    }
}

namespace ExcelDBTools.Tests
{
    /// <summary>
    /// SQL Server connections, on the SQL Server stand-in (stubs/TdsServer) that tests/run.sh
    /// starts on 127.0.0.1:1433 in front of the run's PostgreSQL.
    /// </summary>
    [Collection("tool")]
    public class SqlServerTests
    {
        static dataConnections sqlServer(string database)
        {
            return new dataConnections { connectionType = "S", userid = "all", server = "127.0.0.1", sqlServerUserId = "postgres", password = "x", dbname = database, timeout = 15, description = "stand-in" };
        }

        [Fact]
        public void SelectedSqlServerConnectionListsTheServersDatabases()
        {
            MainForm form = Tool.Form;
            var db = Tool.Get<DraleTraEntities>("_db");
            var connection = db.dataConnections.Add(sqlServer(null));
            db.SaveChanges();
            // _selectedConnection is private, so it is set by reflection before setSelectedRow
            // fills the database combo box for that connection.
            typeof(MainForm).GetField("_selectedConnection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, connection);
            Tool.Call("setSelectedRow");
            Assert.Contains("exceldb", Tool.Get<ComboBox>("CMBconnectionSqlserverdatabasename").Items.Cast<object>().Select(o => o.ToString()));
        }

        [Fact]
        public void SchemaListsTablesAndColumnsWithTheirKeys()
        {
            var connection = sqlServer("exceldb");
            connection.tableViewSql = "T";
            Assert.Contains(((DataTable)Data.getSchema(connection)).Rows.Cast<DataRow>(), r => (string)r["TABLE_NAME"] == "products");
            // T asks getSchema for the tables. C with a schema-qualified tableName asks for that
            // table's columns. Their names are sorted before comparing, and the code column must
            // be marked IsKey.
            connection.tableViewSql = "C";
            connection.tableName = "public.products";
            var columns = (DataTable)Data.getSchema(connection);
            Assert.Equal(new[] { "code", "name", "price", "region" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).OrderBy(c => c));
            Assert.True((bool)columns.Rows.Cast<DataRow>().Single(r => (string)r["COLUMN_NAME"] == "code")["IsKey"]);
        }

        [Fact]
        public void DataIsReadWithARowLimit()
        {
            var connection = sqlServer("exceldb");
            connection.tableViewSql = "T";
            connection.tableName = "public.products";
            // Only two rows come back for a limit of 2, each with all four of products' columns.
            DataTable data = Data.getData(connection, 2, false);
            Assert.Equal(2, data.Rows.Count);
            Assert.Equal(4, data.Columns.Count);
        }
    }
}
