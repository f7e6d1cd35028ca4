/*
 * Shows a DataTable read-only in a grid that fills an 800 by 450 window, titled by the caller.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// Shows a table of data in a grid.
    /// </summary>
    public class ShowTable : Form
    {
        public DataGridView DGVdata = new DataGridView();

        public ShowTable(DataTable table, string title)
        {
            Text = title;
            Size = new Size(800, 450);
            DGVdata.Dock = DockStyle.Fill;
            DGVdata.ReadOnly = true;
            // Bound as data source, so the grid builds its columns from the table's.
            DGVdata.DataSource = table;
            Controls.Add(DGVdata);
        }
    }
}
