/*
 * Shows a fixed three-step introduction in a centred window, with a tick box docked under the
 * text; the form passed to the constructor is used only by the tick box's handler.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// The intro screen shown on start until the user ticks "don't show again".
    /// </summary>
    public class GettingStarted : Form
    {
        public CheckBox CBdoNotShow = new CheckBox();

        public GettingStarted(MainForm mainForm)
        {
            Text = "Getting started with Excel DB Tools";
            Size = new Size(520, 260);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label
            {
                Text = "1. On the Connections tab, add a connection to your data and test it.\n" +
                       "2. On the Functions tab, add a function, pick its connection and build its SQL in the query builder or the free-form editor.\n" +
                       "3. Open Excel: each function is a worksheet function, and its arguments fill the SQL's ?n placeholders.",
                Dock = DockStyle.Fill,
                Padding = new Padding(10)
            });
            CBdoNotShow.Text = "Don't show this again";
            CBdoNotShow.Dock = DockStyle.Bottom;
            // Only ticking the box reaches the main form; unticking it afterwards calls nothing,
            // so the choice cannot be taken back from this window.
            CBdoNotShow.CheckedChanged += (sender, e) => { if (CBdoNotShow.Checked) { mainForm.update_do_not_show(false, "_seltevan8"); } };
            Controls.Add(CBdoNotShow);
        }
    }
}
