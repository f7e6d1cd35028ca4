using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RalroRo
{
    /// <summary>
    /// Exposes odbc32 entry points for listing ODBC data sources: allocate an environment handle
    /// with SQLAllocEnv, call SQLDataSources repeatedly into caller-sized StringBuilders for names
    /// and drivers, then release the handle with SQLFreeEnv.
    /// </summary>
    public static class OdbcWrapper
    {
        [DllImport("odbc32.dll", EntryPoint = "SQLDataSources")]
        public static extern int SQLDataSources(IntPtr EnvHandle, Int32 Direction, StringBuilder ServerName, Int32 ServerNameBufferLenIn, ref Int32 ServerNameBufferLenOut, StringBuilder Driver, Int32 DriverBufferLenIn, ref Int32 DriverBufferLenOut);

        [DllImport("odbc32.dll", EntryPoint = "SQLAllocEnv")]
        public static extern int SQLAllocEnv(ref IntPtr EnvHandle);

        [DllImport("odbc32.dll", EntryPoint = "SQLFreeEnv")]
        public static extern int SQLFreeEnv(IntPtr EnvHandle);
    }
}
