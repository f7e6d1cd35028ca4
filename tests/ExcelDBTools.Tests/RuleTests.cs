using System;
using System.Data;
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
        [Fact]
        public void QueryBuilderParsesBuildsSyncsParametersAndShowsData()
        {
            MainForm form = Tool.Form;
            var db = Tool.Get<DraleTraEntities>("_db");
            // On the SQL Server stand-in, where the builder also loads the tables' columns.
            var connection = db.dataConnections.Add(new dataConnections { connectionType = "S", userid = "all", server = "127.0.0.1", sqlServerUserId = "postgres", password = "x", dbname = "exceldb", timeout = 15, description = "rules" });
            db.SaveChanges();
            var function = db.sqlHdr.Add(new sqlHdr { functionName = "RULES", connectionId = connection.connectionId, manualOverride = false, multipleResultAllowed = false, systemGenerated = false, sqlCode = "SELECT p.name FROM public.products p WHERE p.region = ?1 AND p.code = ?2" });
            db.SaveChanges();
            db.sqlDtl.Add(new sqlDtl { SqlId = function.SqlId, SqlDtlId = 1, paramName = "region", dataType = "text", paramType = "E", testValue = "north" });
            db.sqlDtl.Add(new sqlDtl { SqlId = function.SqlId, SqlDtlId = 3, paramName = "gone", dataType = "text", paramType = "E" });
            db.SaveChanges();

            var builder = (AddSql)JobTests.openEditor(function, "Action1");
            Assert.Equal("public.products/p", string.Join("|", builder._tablesSelected.Select(t => t.schemaAndTableName + "/" + t.tableAlias)));
            Assert.Equal("public.products.name", string.Join("|", builder._fieldsSelected.Select(f => f.realTableName + "." + f.justFieldName)));
            Assert.Equal("region?1|code?2", string.Join("|", builder._filtersSelected.Select(f => f.justFieldName + "?" + f.sqlDtlId)));
            Assert.Equal("SELECT  public.products.name  FROM public.products WHERE  public.products.region = ?1 AND  public.products.code = ?2", builder.TBmultilineSql.Text);
            Assert.Equal("1:region:X:|2:code:X:character varying", string.Join("|", db.sqlDtl.Where(d => d.SqlId == function.SqlId).OrderBy(d => d.SqlDtlId).ToList().Select(d => d.SqlDtlId + ":" + d.paramName + ":" + d.processedFlag + ":" + d.sqlDBDataType)));

            db.sqlDtl.Single(d => d.SqlId == function.SqlId && d.SqlDtlId == 2).testValue = "C3";
            Ui.Field<ToolStripButton>(builder, "TSBtestSql").PerformClick();
            var shown = Application.OpenForms.OfType<ShowTable>().Last();
            Assert.Equal("Cherry", ((DataTable)shown.DGVdata.DataSource).Rows[0][0]);
            shown.Close();
            builder.Close();
        }

        [Fact]
        public void IsSqlValidAcceptsASelectAndRefusesChangesAndBadSyntax()
        {
            var builder = new AddSql(null, 0, null, 0);
            Assert.Equal("SUCCESS", builder.isSqlValid("SELECT name FROM products WHERE code = ?1").TableName);
            Assert.Equal("ERROR", builder.isSqlValid("DELETE FROM products WHERE code = ?1").TableName);
            Assert.Equal("ERROR", builder.isSqlValid("SELECT name FROM WHERE").TableName);
        }

        [Fact]
        public void MySplitKeepsQualifiedDelimiters()
        {
            Assert.Equal(new[] { "a", "'b,c'", "d" }, util.mySplit("a,'b,c',d", ",", "'", false));
            Assert.Empty(util.mySplit("", ",", "'", false));
        }

        [Fact]
        public void GetDataTypeMapsSqlTypesToParameterTypes()
        {
            Assert.Equal("numeric", Data.getDataType("int"));
            Assert.Equal("text", Data.getDataType("INT"));
            Assert.Equal("text", Data.getDataType("varchar"));
            Assert.Equal("dateTime", Data.getDataType("datetime"));
        }
    }
}
