using System;
using System.Security.Cryptography;
using System.Text;

namespace ExcelDBTools.Security
{
    /// <summary>
    /// A stable id of this machine: a hash of what .NET tells of it (machine name, processor
    /// count, operating system, system folder), as XXXX-XXXX-XXXX-XXXX.
    /// </summary>
    public static class FingerPrint
    {
        public static string Value()
        {
            string facts = string.Join("|", Environment.MachineName, Environment.ProcessorCount, Environment.OSVersion.Platform, Environment.Is64BitOperatingSystem, Environment.SystemDirectory);
            using (var md5 = MD5.Create())
            {
                string hex = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(facts))).Replace("-", "");
                return string.Format("{0}-{1}-{2}-{3}", hex.Substring(0, 4), hex.Substring(4, 4), hex.Substring(8, 4), hex.Substring(12, 4));
            }
        }
    }
}
