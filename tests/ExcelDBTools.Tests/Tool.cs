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
