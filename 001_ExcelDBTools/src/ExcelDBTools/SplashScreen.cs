using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// The start-up window: shown on its own thread while the main window loads, with a status
    /// line that any thread may set.
    /// </summary>
    public class SplashScreen : Form
    {
        private static SplashScreen _splash;
        private static string _status = "";
        private readonly Label LBstatus = new Label();

        public static string assemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        private SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(420, 160);
            BackColor = Color.White;
            Controls.Add(new Label { Text = "Excel DB Tools " + assemblyVersion, Font = new Font(Font.FontFamily, 14), Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter });
            LBstatus.Dock = DockStyle.Bottom;
            LBstatus.TextAlign = ContentAlignment.MiddleCenter;
            LBstatus.Text = _status;
            Controls.Add(LBstatus);
        }

        /// <summary>Runs the splash window's message loop; started on its own thread.</summary>
        public static void ShowSplashScreen()
        {
            if (_splash != null) { return; }
            _splash = new SplashScreen();
            Application.Run(_splash);
        }

        /// <summary>Safe from any thread, and before the window exists (the text is kept).</summary>
        public static void UdpateStatusText(string status)
        {
            _status = status;
            SplashScreen splash = _splash;
            if (splash != null && splash.IsHandleCreated && !splash.IsDisposed)
            {
                splash.BeginInvoke((MethodInvoker)(() => splash.LBstatus.Text = status));
            }
        }

        public static void CloseSplashScreen()
        {
            SplashScreen splash = _splash;
            if (splash != null && splash.IsHandleCreated && !splash.IsDisposed)
            {
                splash.BeginInvoke((MethodInvoker)(() => splash.Close()));
            }
        }
    }
}
