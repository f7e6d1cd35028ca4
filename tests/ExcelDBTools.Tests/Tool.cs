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

        public static MainForm Form
        {
            get
            {
                if (form == null)
                {
                    form = new MainForm();
                    form.Show();
                    Application.DoEvents();
                }
                return form;
            }
        }

        public static T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Form);
        }

        public static object Call(string name, params object[] args)
        {
            return typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args);
        }
    }
}
