using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ExcelDBTools.Tests
{
    /// <summary>
    /// The desktop tool started once for the test run, as its users start it (Load path), in this
    /// run's HOME.
    /// </summary>
    static class Tool
    {
        public static readonly string DatabaseFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seltevan,LLC", "DraleTra.sdf");
        static MainForm form;

        /// <summary>The message center as it stood when the start had finished.</summary>
        public static System.Collections.Generic.List<string> StartMessages;

        public static MainForm Form
        {
            get
            {
                if (form == null)
                {
                    form = new MainForm();
                    form.Show();
                    Application.DoEvents();
                    StartMessages = new System.Collections.Generic.List<string>(RalroRo.BelmeTo.errorlist);
                }
                return form;
            }
        }

        public static T Get<T>(string name)
        {
            return Ui.Field<T>(Form, name);
        }

        public static object Call(string name, params object[] args)
        {
            return typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args);
        }
    }
}

namespace ExcelDBTools.Tests
{
    static class Ui
    {
        /// <summary>Answers the next modal dialog the tool opens, as a user would.</summary>
        public static void AnswerNextDialog(System.Action<System.Windows.Forms.Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var dialog = System.Linq.Enumerable.LastOrDefault(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms), f => f.Modal);
                if (dialog != null) { timer.Stop(); answer(dialog); }
            };
            timer.Start();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Picks the item shown as shown in a combo cell, through the cell's editing control.</summary>
        public static void Pick(DataGridView grid, int row, string column, string shown)
        {
            edit(grid, row, column, control => ((ComboBox)control).SelectedIndex = ((ComboBox)control).FindStringExact(shown));
        }

        /// <summary>Types text into a cell, through the cell's editing control.</summary>
        public static void Type(DataGridView grid, int row, string column, string text)
        {
            edit(grid, row, column, control => control.Text = text);
        }

        static void edit(DataGridView grid, int row, string column, System.Action<Control> change)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            change(grid.EditingControl);
            grid.NotifyCurrentCellDirty(true);
            grid.EndEdit();
            Application.DoEvents();
        }

        /// <summary>A left click on a cell, as the mouse gives it to the grid.</summary>
        public static void Click(DataGridView grid, int row, string column)
        {
            var cell = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false);
            var at = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
            {
                typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { at });
            }
            Application.DoEvents();
        }
    }
}

namespace ExcelDBTools.Tests
{
    /// <summary>All the tests share the one started tool; its windows are disposed at the end.</summary>
    [Xunit.CollectionDefinition("tool")]
    public class ToolCollection : Xunit.ICollectionFixture<ToolFixture> { }

    public class ToolFixture : System.IDisposable
    {
        public void Dispose()
        {
            foreach (var form in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms)))
            {
                form.Dispose();
            }
            // Windows closed during the run leave tool strip items to the finalizer, which needs
            // the display that is still open here.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
    }
}
