/*
 * Holds one parameter of a stored SQL entry, keyed by SqlId plus SqlDtlId. Its value, test value,
 * data types and flags are all kept as strings.
 */
namespace RalroRo
{
    public class sqlDtl
    {


        public int SqlId { get; set; }

        public int SqlDtlId { get; set; }

        public string paramDescr { get; set; }

        public string value { get; set; }

        public string paramName { get; set; }

        public string dataType { get; set; }

        public string paramType { get; set; }

        public string testValue { get; set; }

        public string action1 { get; set; }

        public string processedFlag { get; set; }

        public string sqlDBDataType { get; set; }

        public string effectiveDateLogic { get; set; }
    }
}
