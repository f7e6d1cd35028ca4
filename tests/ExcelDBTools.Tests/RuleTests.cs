/*
 * Tests for the editors' rules, all run on the one tool that the shared "tool" collection starts.
 * The UI tests save a connection and a function header through storeFunction and open the query
 * builder on them. They then check the tables, fields and filters parsed from the stored SQL, the
 * SQL rebuilt from them, and the parameter rows synced into the settings database. The other tests
 * call static helpers directly: flat file reading, the Excel OLE DB connection string, SQL
 * validation, splitting and type mapping.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalroRo;
using Xunit;

namespace ExcelDBTools.Tests
{
    /// <summary>
    /// The rules the editors rest on: SQL parsing and building, validation, parameter sync,
    /// splitting and type mapping.
    /// </summary>
    [Collection("tool")]
    public class RuleTests
    {
        /// <summary>
        /// A function on the SQL Server stand-in, where the builder also loads the tables' columns.
        /// </summary>
        static sqlHdr storeFunction(DraleTraEntities db, string name, bool manualOverride, string sql)
        {
            // Each call adds a new connection row described by the function name, so every
            // function stored here gets its own connection.
            var connection = db.dataConnections.Add(new dataConnections { connectionType = "S", userid = "all", server = "127.0.0.1", sqlServerUserId = "postgres", password = "x", dbname = "exceldb", timeout = 15, description = name });
            // Saving first assigns connectionId, which the header row below needs as its key.
            db.SaveChanges();
            var function = db.sqlHdr.Add(new sqlHdr { functionName = name, connectionId = connection.connectionId, manualOverride = manualOverride, multipleResultAllowed = false, systemGenerated = false, sqlCode = sql });
            db.SaveChanges();
            return function;
        }

        [Fact]
        public void QueryBuilderParsesBuildsSyncsParametersAndShowsData()
        {
            MainForm form = Tool.Form;
            var db = Tool.Get<DraleTraEntities>("_db");
            // The SQL uses the alias p and the placeholders ?1 and ?2, so opening the builder has
            // to resolve the alias and find two filters.
            var function = storeFunction(db, "RULES", false, "SELECT p.name FROM public.products p WHERE p.region = ?1 AND p.code = ?2");
            // Detail row 1 matches ?1 and carries a test value; row 3 below matches no placeholder
            // in the SQL.
            db.sqlDtl.Add(new sqlDtl { SqlId = function.SqlId, SqlDtlId = 1, paramName = "region", dataType = "text", paramType = "E", testValue = "north" });
            db.sqlDtl.Add(new sqlDtl { SqlId = function.SqlId, SqlDtlId = 3, paramName = "gone", dataType = "text", paramType = "E" });
            db.SaveChanges();

            var builder = (AddSql)MainWindowTests.openEditor(function, "Action1");
            Assert.Equal("public.products/p", string.Join("|", builder._tablesSelected.Select(t => t.schemaAndTableName + "/" + t.tableAlias)));
            Assert.Equal("public.products.name", string.Join("|", builder._fieldsSelected.Select(f => f.realTableName + "." + f.justFieldName)));
            // Each filter is shown as field?detail id, so region is tied to ?1 and code to ?2.
            Assert.Equal("region?1|code?2", string.Join("|", builder._filtersSelected.Select(f => f.justFieldName + "?" + f.sqlDtlId)));
            // The builder rebuilds the SQL with the full table name in place of the alias. The
            // text is compared exactly, including its doubled spaces.
            Assert.Equal("SELECT  public.products.name  FROM public.products WHERE  public.products.region = ?1 AND  public.products.code = ?2", builder.TBmultilineSql.Text);
            // Rows read as id:name:processedFlag:sqlDBDataType. After opening, row 3 is gone, row
            // 1 keeps its name, and row 2 for ?2 has been added, typed from the table's code
            // column as character varying.
            Assert.Equal("1:region:X:|2:code:X:character varying", string.Join("|", db.sqlDtl.Where(d => d.SqlId == function.SqlId).OrderBy(d => d.SqlDtlId).ToList().Select(d => d.SqlDtlId + ":" + d.paramName + ":" + d.processedFlag + ":" + d.sqlDBDataType)));

            // The value is set on the entity tracked by the form's context, with no SaveChanges
            // before the test query runs.
            db.sqlDtl.Single(d => d.SqlId == function.SqlId && d.SqlDtlId == 2).testValue = "C3";
            Ui.Field<ToolStripButton>(builder, "TSBtestSql").PerformClick();
            // Last picks the newest ShowTable window, which is the one this click opened.
            var shown = Application.OpenForms.OfType<ShowTable>().Last();
            // Region north and code C3 select exactly the row whose first column is Cherry.
            Assert.Equal("Cherry", ((DataTable)shown.DGVdata.DataSource).Rows[0][0]);
            shown.Close();
            builder.Close();
        }

        [Fact]
        public void QueryBuilderReadsEveryJoinedTableQualifiesComputedFieldsAndKeepsManualSqlOnNo()
        {
            MainForm form = Tool.Form;
            // The override is stored as on. The SQL has a column alias, a computed column and two
            // joins of the same table under the aliases q and r.
            var function = storeFunction(Tool.Get<DraleTraEntities>("_db"), "JOINS", true, "SELECT p.name AS label, p.price * 2 FROM public.products p INNER JOIN public.products q ON p.code = q.code INNER JOIN public.products r ON q.code = r.code WHERE p.region = ?1");
            var builder = (AddSql)MainWindowTests.openEditor(function, "Action1");
            Assert.Equal("public.products/p|public.products/q|public.products/r", string.Join("|", builder._tablesSelected.Select(t => t.schemaAndTableName + "/" + t.tableAlias)));
            // Both the aliased name and the computed price * 2 resolve to plain columns of the
            // real table.
            Assert.Equal("public.products.name|public.products.price", string.Join("|", builder._fieldsSelected.Select(f => f.realTableName + "." + f.justFieldName)));

            // Unticking the manual override and answering No keeps the manual SQL.
            Ui.AnswerNextDialog(dialog => dialog.Controls.OfType<Button>().Single(b => b.Text.Contains("No")).PerformClick());
            // OnClick is protected, so it is invoked through reflection. It raises the click just
            // as a user would, and the handler's question is then answered by the timer that was
            // armed before the modal dialog blocks.
            typeof(CheckBox).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(builder.CBmanualSql, new object[] { EventArgs.Empty });
            // Answering No leaves both the checkbox and the stored header on manual.
            Assert.True(builder.CBmanualSql.Checked);
            Assert.True(builder._sqlHdr.manualOverride.Value);
            builder.Close();
        }

        [Fact]
        public void FlatFileIsReadWithRepeatedTitlesTrailingEmptyFieldsAndNoQualifier()
        {
            // A unique file name keeps repeated runs from reading each other's files.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // The title row repeats name, and the last data row ends in an empty field.
            File.WriteAllLines(file, new[] { "name,name,price", "Apple,Red,1.5", "Cherry,Dark," });
            var connection = new dataConnections { connectionType = "F", fileName = file, delimiter = ",", textQualifier = "\"", doesFirstRowContainTitles = true };
            DataTable data = Data.getData(connection, 0);
            // The repeated title still yields three columns.
            Assert.Equal(3, data.Columns.Count);
            Assert.Equal(new object[] { "Cherry", "Dark", "" }, data.Rows[1].ItemArray);
            // Without a qualifier the split character is the delimiter's second character.
            connection.textQualifier = null;
            // The second character of " ," is the comma, so the rows still split on commas.
            connection.delimiter = " ,";
            Assert.Equal("Apple", Data.getData(connection, 0).Rows[0][0]);
        }

        [Fact]
        public void ExcelConnectionStringReadsTheExtensionInAnyCaseAndKeepsThePath()
        {
            // The upper-case .XLSX still selects the Excel 12.0 Xml properties, and the path is
            // kept exactly as given.
            Assert.Equal(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=C:\YES\Book.XLSX;Extended Properties=""Excel 12.0 Xml;HDR=NO;IMEX=1""", excelInterop.getExcelOledbConString(@"C:\YES\Book.XLSX"));
        }

        [Fact]
        public void IsSqlValidAcceptsASelectAndRefusesChangesAndBadSyntax()
        {
            // The builder is built with nulls and zeros and never shown; only isSqlValid is used,
            // and its result's TableName carries SUCCESS or ERROR.
            var builder = new AddSql(null, 0, null, 0);
            Assert.Equal("SUCCESS", builder.isSqlValid("SELECT name FROM products WHERE code = ?1").TableName);
            // The DELETE is well formed but still refused, because only a select is accepted.
            Assert.Equal("ERROR", builder.isSqlValid("DELETE FROM products WHERE code = ?1").TableName);
            Assert.Equal("ERROR", builder.isSqlValid("SELECT name FROM WHERE").TableName);
        }

        [Fact]
        public void MySplitKeepsQualifiedDelimiters()
        {
            // The qualified piece keeps its quotes and its inner comma.
            Assert.Equal(new[] { "a", "'b,c'", "d" }, util.mySplit("a,'b,c',d", ",", "'", false));
            // A trailing delimiter yields an empty last piece, and empty input below yields no
            // pieces at all.
            Assert.Equal(new[] { "a", "b", "" }, util.mySplit("a,b,", ",", "'", false));
            Assert.Empty(util.mySplit("", ",", "'", false));
        }

        [Fact]
        public void GetDataTypeMapsSqlTypesToParameterTypes()
        {
            Assert.Equal("numeric", Data.getDataType("int"));
            // The mapping is case sensitive: "int" maps to numeric, but "INT" falls through to
            // text.
            Assert.Equal("text", Data.getDataType("INT"));
            Assert.Equal("text", Data.getDataType("varchar"));
            Assert.Equal("dateTime", Data.getDataType("datetime"));
        }
    }
}
