/*
 * Holds one stored SQL definition: its code, function name, description, connection id and
 * parameter counts. Most numbers and flags are nullable, so a missing value reads as null rather
 * than zero or false. SqlId is the key that sqlDtl and sqlTableNames also carry.
 */
using System;

namespace RalroRo
{
    public class sqlHdr
    {


        public int SqlId { get; set; }

        public Nullable<int> connectionId { get; set; }

        public string functionType { get; set; }

        public string sqlCode { get; set; }

        public string functionName { get; set; }

        public Nullable<short> numberOfParameters { get; set; }

        public string functionDescr { get; set; }

        public string action1 { get; set; }

        public Nullable<int> type { get; set; }

        public Nullable<short> totalNumberOfParameters { get; set; }

        public Nullable<short> numberOfConstantParameters { get; set; }

        public Nullable<bool> systemGenerated { get; set; }

        public Nullable<bool> manualOverride { get; set; }

        public Nullable<bool> multipleResultAllowed { get; set; }

        public string action2 { get; set; }

    }
}
