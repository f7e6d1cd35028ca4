/*
 * Ties one table name to an SqlId under its own SqlTbaleId.
 */
namespace RalroRo
{
    public class sqlTableNames
    {


        public int SqlId { get; set; }

        public string sqlTableName { get; set; }

        public int SqlTbaleId { get; set; }
    }
}
