/*
 * Pairs a numeric function type with its description.
 */
namespace RalroRo
{
    public class functionTypes
    {
        public int type { get; set; }
        public string typeDescription { get; set; }


    }
}
