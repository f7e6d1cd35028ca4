using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using ExcelDBTools;

namespace RalroRo
{
    /// <summary>
    /// A data connection the add-in keeps open between calculations; only the member of the
    /// connection's type is set. isBusy marks it taken by a calculation.
    /// </summary>
    class openedConnections
    {
        public int connectionId { get; set; }
        public dataConnections connection { get; set; }
        public SqlConnection sqlCon { get; set; }
        public OdbcConnection odbcCon { get; set; }
        public OleDbConnection oledbCon { get; set; }
        public bool isBusy { get; set; }
        public int numberOfCalculations { get; set; }
    }
}
