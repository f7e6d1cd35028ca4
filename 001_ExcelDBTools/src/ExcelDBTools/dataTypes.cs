/*
 * Plain data class holding a single data type name string.
 */
namespace ExcelDBTools
{
    public partial class dataTypes
    {
        public string dataType { get; set; }
    }
}
