// Example host for the RalroRo add-in: does Excel's part and no more. It opens the add-in
// (AutoOpen), calculates each function named on the command line with the arguments after it,
// prints each value, can press the ribbon's message-center button, then closes the add-in.
//   mono ExcelHost.exe FUNCTION [ARG ...] [/ FUNCTION [ARG ...]] ... [--ribbon]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ExcelDna.Integration;

class Program
{
    static int Main(string[] args)
    {
        var addIn = new RalroRo.RalroRo();
        addIn.AutoOpen();
        var calls = new List<List<string>> { new List<string>() };
        foreach (var arg in args.Where(a => a != "--ribbon"))
        {
            if (arg == "/") { calls.Add(new List<string>()); } else { calls.Last().Add(arg); }
        }
        foreach (var call in calls.Where(c => c.Count > 0))
        {
            Delegate function;
            var inputs = call.Skip(1).Cast<object>().ToList();
            object value = "#NAME?";
            if (ExcelIntegration.RegisteredFunctions.TryGetValue(call[0], out function))
            {
                // Excel passes an empty value for each argument the cell leaves out.
                while (inputs.Count < function.Method.GetParameters().Length) { inputs.Add(""); }
                value = function.DynamicInvoke(inputs.Take(function.Method.GetParameters().Length).ToArray());
            }
            Console.WriteLine("{0}({1}) = {2}", call[0], string.Join(", ", call.Skip(1)), value);
        }
        if (args.Contains("--ribbon"))
        {
            new RalroRo.RalroRo.MyRibbon().OnShowCTP(null);
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                Console.WriteLine("[{0}]", form.Text);
                foreach (var line in form.Controls.OfType<ListBox>().SelectMany(l => l.Items.Cast<object>())) { Console.WriteLine(line); }
                form.Close();
            }
        }
        addIn.AutoClose();
        return 0;
    }
}
