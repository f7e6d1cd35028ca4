using System.Collections.Generic;

namespace ExcelDBTools
{
    /// <summary>
    /// A table of the query builder's SQL: its name as written, its parts, its alias, its
    /// columns and the tables it is joined with.
    /// </summary>
    public class sqlTables
    {
        public string tableNameFromSql { get; set; }
        public string justTableName { get; set; }
        public string schema { get; set; }
        public string schemaAndTableName { get; set; }
        public string dbName { get; set; }
        public string tableAlias { get; set; }
        public List<string> completeFieldList { get; set; }
        public List<string> pairedWithTableList { get; set; }
    }
}
