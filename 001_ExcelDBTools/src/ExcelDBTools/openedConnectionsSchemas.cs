using System.Data;

namespace ExcelDBTools
{
    /// <summary>
    /// The tables and views of one data connection, loaded once and kept for the editors.
    /// </summary>
    public class openedConnectionsSchemas
    {
        public int connectionId { get; set; }
        public DataTable schemaTables { get; set; }
    }
}
