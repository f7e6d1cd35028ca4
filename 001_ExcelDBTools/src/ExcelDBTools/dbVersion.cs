/*
 * Holds one version number; the settings loader compares it between databases.
 */
namespace ExcelDBTools
{
    public partial class dbVersion
    {
        public long version { get; set; }
    }
}
