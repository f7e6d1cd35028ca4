using System.Drawing;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// Tells the user that the licence server offers a newer version.
    /// </summary>
    public class NewVersionAvailable : Form
    {
        public NewVersionAvailable(string version)
        {
            Text = "New version available";
            Size = new Size(400, 150);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = string.Format("Version {0} of Excel DB Tools is available.", version), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
