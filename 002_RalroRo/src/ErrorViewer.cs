using System.Windows.Forms;

namespace RalroRo
{
    /// <summary>
    /// The add-in's message center: lists BelmeTo.errorlist as it stood when the window opened.
    /// </summary>
    class ErrorViewer : Form
    {
        public ListBox LBOXerrors = new ListBox();

        public ErrorViewer()
        {
            Text = "Excel DB Tools - Message Center";
            Width = 800;
            Height = 500;
            LBOXerrors.Dock = DockStyle.Fill;
            LBOXerrors.HorizontalScrollbar = true;
            LBOXerrors.Items.AddRange(BelmeTo.errorlist.ToArray());
            Controls.Add(LBOXerrors);
        }
    }
}
