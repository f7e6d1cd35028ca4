using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace RalroRo
{
    /// <summary>
    /// The product's values under HKEY_CURRENT_USER\Software\Seltevan,LLC plus subdir, shared by
    /// the desktop tool and the add-in. A missing value gives the default; "NOREG" means the key
    /// could not be read. writeLog sends a failure to the message center.
    /// </summary>
    class registry
    {
        private const string CNSTcompanyKey = @"Software\Seltevan,LLC";

        public static string read_registry_value(string subdir, string valueName, string defaultValue, bool writeLog)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(CNSTcompanyKey + subdir))
                {
                    return key == null ? defaultValue : Convert.ToString(key.GetValue(valueName, defaultValue));
                }
            }
            catch (Exception ex)
            {
                if (writeLog) { BelmeTo.error_handler(ex.Message, ex, new StackTrace(true)); }
                return "NOREG";
            }
        }

        public static bool write_registry_value(string subdir, string valueName, string value, bool writeLog)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CNSTcompanyKey + subdir))
                {
                    key.SetValue(valueName, value);
                }
                return true;
            }
            catch (Exception ex)
            {
                if (writeLog) { BelmeTo.error_handler(ex.Message, ex, new StackTrace(true)); }
                return false;
            }
        }

        /// <summary>
        /// Any value under HKEY_CURRENT_USER; the default when it is missing.
        /// </summary>
        public static string read_any_registry_value(string keyPath, string valueName, string defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath.TrimEnd('\\')))
                {
                    return key == null ? defaultValue : Convert.ToString(key.GetValue(valueName, defaultValue));
                }
            }
            catch
            {
                return "NOREG";
            }
        }

        /// <summary>
        /// A value of Office's Outlook key for one Office version (e.g. "15.0"), where Office
        /// records its Bitness.
        /// </summary>
        public static string ReadMicrosoftRegistryValueOutlook(string officeVersion, string valueName, string defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Microsoft\Office\{0}\Outlook", officeVersion)))
                {
                    return key == null ? defaultValue : Convert.ToString(key.GetValue(valueName, defaultValue));
                }
            }
            catch
            {
                return "NOREG";
            }
        }

        /// <summary>
        /// The Office version ("16.0" to "11.0") of the newest Excel that has run for this user,
        /// or "" when none has; logged to the message center.
        /// </summary>
        public static string excelType()
        {
            foreach (string version in new[] { "16.0", "15.0", "14.0", "12.0", "11.0" })
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Office\{0}\Excel", version)))
                {
                    if (key != null)
                    {
                        BelmeTo.error_handler(string.Format("Excel {0} found.", version));
                        return version;
                    }
                }
            }
            BelmeTo.error_handler("No Excel installation found for this user.");
            return "";
        }

        /// <summary>
        /// The registration protocol's encoding: XML serialisation, AES keyed by the key string,
        /// base64.
        /// </summary>
        public static string serialize_encrypt_class<T>(T thisClass, string key)
        {
            using (var xml = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(xml, thisClass);
                using (Aes aes = createCipher(key))
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(xml.ToString());
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        public static T deserialize_decrypt_class<T>(string data, string key)
        {
            using (Aes aes = createCipher(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(data);
                string xml = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
            }
        }

        private static Aes createCipher(string key)
        {
            Aes aes = Aes.Create();
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            using (var md5 = MD5.Create())
            {
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
