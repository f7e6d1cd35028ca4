/*
 * Pairs a parameter type code with its description text.
 */
namespace RalroRo
{
    public class paramTypes
    {
        public string paramType { get; set; }
        public string paramTypeDescription { get; set; }
    }
}
