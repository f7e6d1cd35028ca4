// Stand-in for Excel-DNA's ExcelDna.Integration: Excel is the host and is not rebuilt. It holds
// only the members the RalroRo add-in uses. RegisterDelegates keeps each delegate under its
// function name so a host (examples/ExcelHost) can calculate it; XlCall refuses, as Excel-DNA
// does outside Excel.
using System;
using System.Collections.Generic;

namespace ExcelDna.Integration
{
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }

    public delegate object UnhandledExceptionHandler(object exceptionObject);

    public static class ExcelIntegration
    {
        /// <summary>Registered worksheet functions by name, as Excel would hold them.</summary>
        public static readonly Dictionary<string, Delegate> RegisteredFunctions = new Dictionary<string, Delegate>(StringComparer.OrdinalIgnoreCase);

        public static UnhandledExceptionHandler UnhandledExceptionHandler { get; private set; }

        public static void RegisterUnhandledExceptionHandler(UnhandledExceptionHandler exceptionHandler)
        {
            UnhandledExceptionHandler = exceptionHandler;
        }

        public static void RegisterDelegates(List<Delegate> delegates, List<object> methodAttributes, List<List<object>> argumentAttributes)
        {
            // Unlike Excel-DNA, nothing is registered with Excel and argumentAttributes are
            // ignored. Each delegate is only kept under its ExcelFunctionAttribute's Name, and a
            // later delegate with the same name, in any letter case, replaces the earlier one.
            for (int i = 0; i < delegates.Count; i++)
            {
                RegisteredFunctions[((ExcelFunctionAttribute)methodAttributes[i]).Name] = delegates[i];
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name;
        public string Description;
        public bool IsThreadSafe;
        public bool IsExceptionSafe;
        public bool IsMacroType;
        public bool IsClusterSafe;
        public bool IsVolatile;
        public bool IsHidden;
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Name;
        public string Description;
        public bool AllowReference;
    }

    public enum ExcelError
    {
        ExcelErrorNull = 0,
        ExcelErrorDiv0 = 7,
        ExcelErrorValue = 15,
        ExcelErrorRef = 23,
        ExcelErrorName = 29,
        ExcelErrorNum = 36,
        ExcelErrorNA = 42,
    }

    public class XlCallException : Exception
    {
        public XlCallException(string message) : base(message) { }
    }

    public static class XlCall
    {
        public const int xlfCaller = 89;
        public const int xlfGetCell = 185;
        public const int xlfGetDef = 145;
        public const int xlfGetName = 107;
        public const int xlfReftext = 146;
        public const int xlfSetName = 88;

        /// <summary>Outside Excel there is no C API to call.</summary>
        public static object Excel(int xlFunction, params object[] parameters)
        {
            // Every call throws here, whereas Excel-DNA running inside Excel hands the call to
            // Excel's C API.
            throw new XlCallException("XlCall.Excel is only available inside Excel.");
        }
    }

    public class ExcelReference
    {
        public List<ExcelReference> InnerReferences
        {
            get { return new List<ExcelReference> { this }; }
        }

        public object GetValue()
        {
            return XlCall.Excel(XlCall.xlfGetCell, 5, this);
        }
    }
}

namespace ExcelDna.Integration.CustomUI
{
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public class ExcelRibbon
    {
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4,
    }

    public class CustomTaskPane
    {
        public bool Visible { get; set; }
        public MsoCTPDockPosition DockPosition { get; set; }
        public object ContentControl { get; set; }

        public void Delete()
        {
            // Only hides the pane, whereas Excel-DNA's Delete removes it from Excel.
            Visible = false;
        }
    }
}
