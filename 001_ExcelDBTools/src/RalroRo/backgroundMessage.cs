/*
 * Holds the directive, record count and text sent through progress reports.
 */
namespace RalroRo
{
    class backgroundMessage
    {
        public char directive { get; set; }

        public int maximumRecs { get; set; }

        public string message { get; set; }
    }
}
