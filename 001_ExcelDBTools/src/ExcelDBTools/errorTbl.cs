/*
 * Plain data class for one logged action record. It holds the login, action, command, success
 * flag, date and ip address, plus several messages and nullable line numbers.
 */
using System;

namespace ExcelDBTools
{
    public partial class errorTbl
    {
        /// <summary>
        /// Non-nullable long, so it reads 0 when unset.
        /// </summary>
        public long loginId { get; set; }
        public string action { get; set; }
        public Nullable<bool> success { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Fields suffixed 0 to 4 extend the unsuffixed message; lineNumber uses the same suffixes.
        /// </summary>
        public string message0 { get; set; }
        public string message1 { get; set; }
        public string message2 { get; set; }
        public string message3 { get; set; }
        public string message4 { get; set; }
        public Nullable<System.DateTime> actionDate { get; set; }
        public string ipaddress { get; set; }
        public Nullable<int> lineNumber { get; set; }
        public Nullable<int> lineNumber0 { get; set; }
        public Nullable<int> lineNumber1 { get; set; }
        public Nullable<int> lineNumber2 { get; set; }
        public Nullable<int> lineNumber3 { get; set; }
        public Nullable<int> lineNumber4 { get; set; }
        public string command { get; set; }
    }
}
