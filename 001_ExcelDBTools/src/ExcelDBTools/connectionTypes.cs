/*
 * Plain data class pairing a connection type with its description text.
 */
namespace ExcelDBTools
{
    public partial class connectionTypes
    {
        public string connectionType { get; set; }
        public string connectionTypeDescription { get; set; }
    }
}
