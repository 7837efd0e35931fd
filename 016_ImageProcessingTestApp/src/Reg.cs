using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ImageProcessingTestApp
{
    /// <summary>
    /// Stores settings as registry values under SOFTWARE\CompanyName\AppName in HKCU, or HKLM when
    /// IsHKLM is set. Every read and write swallows errors.
    /// </summary>
    public static class Reg
    {
        public static string CompanyName { get; set; } = "Example Software";

        public static string AppName { get; set; } = "ImageProcessing";

        public static bool IsHKLM { get; set; } = false;

        public static bool IsInitialized()
        {
            return !string.IsNullOrEmpty(CompanyName) && !string.IsNullOrEmpty(AppName);
        }

        /// <summary>
        /// Because both names have non-empty defaults, this returns true at once; the path is only
        /// derived from the entry assembly when one of them was cleared.
        /// </summary>
        public static bool Initialize()
        {
            if (IsInitialized())
            {
                return true;
            }

            var ass = Assembly.GetEntryAssembly();
            string codeBase = new Uri(ass.GetName().CodeBase).LocalPath;

            // auto initialize
            AppName = Path.GetFileNameWithoutExtension(codeBase);
            var attrs = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            if (attrs.Length > 0)
            {
                CompanyName = ((AssemblyCompanyAttribute)attrs[0]).Company;
            }

            return IsInitialized();
        }

        private static string FormatPath()
        {
            if (IsHKLM)
            {
                // Registry.SetValue creates the key if needed; GetValue returns null if the key is
                // missing.
                return "HKEY_LOCAL_MACHINE\\SOFTWARE\\" + CompanyName + @"\" + AppName + "";
            }
            else
            {
                return "HKEY_CURRENT_USER\\SOFTWARE\\" + CompanyName + @"\" + AppName + "";
            }
        }

        /// <summary>
        /// Failures are ignored, so a denied or failed write leaves the old value with no notice.
        /// </summary>
        public static void WriteValue(string name, object value)
        {
            try
            {
                if (!Initialize())
                {
                    return;
                }

                Registry.SetValue(FormatPath(), name, value);
            }
            catch { }
        }

        public static void WriteRect(string name, Rectangle rect)
        {
            // Stored as "X,Y,Width,Height"; for example a 800x600 window at 100,50 becomes
            // "100,50,800,600".
            WriteValue(name, string.Format("{0},{1},{2},{3}", rect.X, rect.Y, rect.Width, rect.Height));
        }

        public static void WriteBool(string name, bool value)
        {
            // Stored as lowercase text rather than DWORD; ReadBool compares case-insensitively
            // with "true".
            WriteValue(name, value ? "true" : "false");
        }

        public static void WriteInt32(string name, int value)
        {
            WriteValue(name, value);
        }

        public static void WriteString(string name, string value)
        {
            WriteValue(name, value);
        }

        public static bool ReadBool(string name, bool defValue = false)
        {
            if (!Initialize())
                return defValue;

            string s = ReadString(name, defValue.ToString().ToLower());
            // Any stored text other than "true" (ignoring case) reads as false.
            return s.ToLower() == "true";
        }

        public static int ReadInt32(string name, int defValue = 0)
        {
            try
            {
                if (!Initialize())
                    return defValue;

                var o = Registry.GetValue(FormatPath(), name, defValue);
                if (o == null)
                    return defValue;
                // A non-numeric string value throws in Convert and yields defValue.
                return Convert.ToInt32(o);
            }
            catch
            {
                return defValue;
            }
        }

        public static Rectangle ReadRect(string name)
        {
            if (!Initialize())
                return Rectangle.Empty;

            string v = ReadString(name);
            if (string.IsNullOrEmpty(v))
                return Rectangle.Empty;

            string[] tks = v.Split(',');
            // Anything other than exactly four comma-separated parts, or a part that fails to
            // parse, yields Rectangle.Empty, which callers treat as "nothing saved".
            if (tks.Length != 4)
                return Rectangle.Empty;

            try
            {
                return new Rectangle(int.Parse(tks[0]),
                    int.Parse(tks[1]), int.Parse(tks[2]), int.Parse(tks[3]));
            }
            catch
            {
                return Rectangle.Empty;
            }
        }

        public static string ReadString(string name, string defValue="")
        {
            try
            {
                if (!Initialize())
                {
                    return defValue;
                }
            
                // A value stored with a non-string type makes the cast throw and returns defValue.
                string s = (string)Registry.GetValue(FormatPath(), name, defValue);
                if (s == null) 
                    s = defValue;
                return s;
            }
            catch
            {
                return defValue;
            }
        }
    }
}
