using System.Drawing;
using System.Windows.Forms;
using RalroRo;

namespace ExcelDBTools
{
    /// <summary>
    /// Reminds the user that Excel must be restarted to see changed functions; "don't show
    /// again" is stored in _seltevan9.
    /// </summary>
    public class ExcelCloseWarning : Form
    {
        public CheckBox CBdoNotShow = new CheckBox();

        public ExcelCloseWarning(AddSql addSql)
        {
            Text = "Restart Excel";
            Size = new Size(420, 160);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "Close and reopen Excel to use new or changed functions.", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            CBdoNotShow.Text = "Don't show this again";
            CBdoNotShow.Dock = DockStyle.Bottom;
            CBdoNotShow.CheckedChanged += (sender, e) => registry.write_registry_value("", "_seltevan9", CBdoNotShow.Checked ? "0" : "1", true);
            Controls.Add(CBdoNotShow);
        }
    }
}
