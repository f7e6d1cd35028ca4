using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ExcelDBTools
{
    /// <summary>
    /// Edits the query builder's SQL by hand. OK checks it with isSqlValid; valid SQL is stored
    /// as a manual override and the builder's "manual SQL" box is enabled again.
    /// </summary>
    public class ModifySqlManually : Form
    {
        private readonly AddSql _addSql;
        public TextBox TBsql = new TextBox();
        public Button BTok = new Button();

        public ModifySqlManually(AddSql addSql)
        {
            _addSql = addSql;
            Text = "Modify SQL manually";
            Size = new Size(700, 400);
            TBsql.Multiline = true;
            TBsql.ScrollBars = ScrollBars.Both;
            TBsql.Dock = DockStyle.Fill;
            TBsql.Text = addSql.TBmultilineSql.Text;
            BTok.Text = "OK";
            BTok.Dock = DockStyle.Bottom;
            BTok.Click += BTok_Click;
            Controls.Add(TBsql);
            Controls.Add(BTok);
        }

        private void BTok_Click(object sender, System.EventArgs e)
        {
            DataTable check = _addSql.isSqlValid(TBsql.Text);
            if (check.TableName == "ERROR")
            {
                MessageBox.Show(string.Join("\n", check.Rows.Cast<DataRow>().Select(r => r[0].ToString())), "SQL is not valid");
                return;
            }
            _addSql._sqlHdr.sqlCode = TBsql.Text;
            _addSql._sqlHdr.manualOverride = true;
            _addSql.TBmultilineSql.Text = TBsql.Text;
            _addSql.CBmanualSql.Enabled = true;
            _addSql.CBmanualSql.Checked = true;
            Close();
        }
    }
}
