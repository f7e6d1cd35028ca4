/*
 * Plain data class pairing an integer type code with its description.
 */
namespace ExcelDBTools
{
    public partial class functionTypes
    {
        public int type { get; set; }
        public string typeDescription { get; set; }
    }
}
