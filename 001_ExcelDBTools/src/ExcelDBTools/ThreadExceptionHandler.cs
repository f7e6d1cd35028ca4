using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using RalroRo;

namespace ExcelDBTools
{
    /// <summary>
    /// Catches exceptions escaping the UI thread: logs them to the message center and tells the
    /// user, so the tool keeps running.
    /// </summary>
    internal class ThreadExceptionHandler
    {
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            BelmeTo.error_handler(e.Exception.Message, e.Exception, new StackTrace(e.Exception, true));
            MessageBox.Show("An unexpected error occurred: " + e.Exception.Message + "\nSee the message center for details.", "Excel DB Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
