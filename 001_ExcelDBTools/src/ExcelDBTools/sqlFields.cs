namespace ExcelDBTools
{
    /// <summary>
    /// A result column or filter of the query builder's SQL; a filter carries the n of its ?n.
    /// </summary>
    public class sqlFields
    {
        public string tableNameFromSql { get; set; }
        public string justFieldName { get; set; }
        public string realTableName { get; set; }
        public int sqlDtlId { get; set; }
    }
}
