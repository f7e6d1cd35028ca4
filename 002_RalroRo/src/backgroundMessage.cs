/*
 * Carries a directive letter, record total and text through ReportProgress.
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
