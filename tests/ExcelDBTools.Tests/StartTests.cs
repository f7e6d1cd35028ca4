/*
 * Tests the tool's first start. Reading Tool.Form starts MainForm once and shows it. The test then
 * checks the settings database file, a trial that ends 14 days from today in both the welcome
 * label and the registry, the open GettingStarted window, the start messages, and the add-in entry
 * in Excel 15.0's OPEN option.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using RalroRo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExcelDBTools.Tests
{
    [Collection("tool")]
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheDatabaseGrantsTheTrialAndRegistersTheAddIn()
        {
            MainForm form = Tool.Form;
            Assert.True(File.Exists(Tool.DatabaseFile));
            string expiry = DateTime.Now.AddDays(14).ToShortDateString();
            Assert.Contains("TRIAL version. Expires on " + expiry, Tool.Get<Label>("LBwelcomemessage").Text);
            // The stored value is converted to a date, so only the day is compared, not its text
            // format.
            Assert.Equal(expiry, Convert.ToDateTime(registry.read_registry_value("", "_seltevan3", "", false)).ToShortDateString());
            Assert.Equal("1", Tool.Get<Label>("LBdbdescription").Text);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is GettingStarted);
            Assert.Contains(Tool.StartMessages, m => m.StartsWith("Internet connection could not be verified."));
            Assert.Contains("Database opened: " + Tool.DatabaseFile, Tool.StartMessages);
            using (RegistryKey options = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\15.0\Excel\Options"))
            {
                Assert.Contains("RalroRo-AddIn", (string)options.GetValue("OPEN"));
            }
        }
    }
}
