using System;
using System.Reflection;
using Microsoft.Win32;
using System.Drawing;
using System.IO;

namespace NETCommon
{
    /// <summary>
    /// A wrapper class to expose .NET built-in registry reading and writing capabilities
    /// </summary>
    public static class Reg
    {
        #region Properties

        /// <summary>
        /// Gets/Sets this application's Company name for the entry point assembly
        /// </summary>
        public static String CompanyName { get; set; } = string.Empty;
        /// <summary>
        /// Gets/Sets this application's name (which is the executable name)
        /// </summary>
        public static String AppName { get; set; } = string.Empty;
        /// <summary>
        /// Gets/Sets whether to store registry file under HKLM (true) instead of HKCU (false).  Only use this
        /// if you've elevated your privileges or are in need of global settings for all users.
        /// </summary>
        public static Boolean LocalMachine { get; set; } = false;

        #endregion
        //-------------------------------
        #region Methods

        /// <summary>
        /// Determines if the Company Name and App Name are both initialized
        /// </summary>
        public static Boolean IsInitialized()
        {
            // Both names are needed because together they form the registry key path.
            return !String.IsNullOrEmpty(CompanyName) && !String.IsNullOrEmpty(AppName);
        }

        /// <summary>
        /// Initializes the CompanyName and AppName. This will execute automatically, if necessary, 
        /// lazily at first read or write and can be overridden manually if needed.
        /// </summary>
        /// <returns>Returns true if CompanyName and AppName are set, else false.</returns>
        public static Boolean Initialize()
        {
            if (Reg.IsInitialized())
            {
                return true;
            }

            Assembly entry = Assembly.GetEntryAssembly();
            // CodeBase is a file URI; LocalPath turns it into a file path. GetEntryAssembly is
            // null when the entry point is unmanaged, which makes this throw.
            string AssemblyPath = new Uri(entry.GetName().CodeBase).LocalPath;
            AppName = Path.GetFileNameWithoutExtension(AssemblyPath);
            object[] attribs = entry.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            // Without a company attribute CompanyName stays empty and initialization reports
            // false, so every read returns its default and every write is skipped.
            if (attribs.Length != 0)
            {
                CompanyName = ((AssemblyCompanyAttribute)attribs[0]).Company;
            }
            
            return IsInitialized();                       
        }

        /// <summary>
        /// Driven off the AppName and CompanyName properties: "HKCU\\SOFTWARE\\{CompanyName}\\{ApplicationName}" or
        /// "HKLM\\SOFTWARE\\{CompanyName}\\{ApplicationName}" if LocalMachine is true.
        /// </summary>
        private static string FormatPath()
        {
            if (LocalMachine)
            {
                return "HKEY_LOCAL_MACHINE\\SOFTWARE\\" + CompanyName + "\\" + AppName;
            }
            else
                return "HKEY_CURRENT_USER\\SOFTWARE\\" + CompanyName + "\\" + AppName;
        }

        /// <summary>
        /// Wrapper method for writing a basic key value into the Windows Registry. If the application does not have the
        /// permissions to add the key and value, or there is an error while doing so, the application will silently fail.
        /// </summary>        
        public static void WriteValue(String name, object value)
        {
            try
            {
                if (!Reg.Initialize())
                {
                    // silently fail -- nobody is listening.
                    return;
                }

                // Registry.SetValue creates the key if it does not exist. An int is stored as
                // DWORD and a string as REG_SZ.
                Registry.SetValue(FormatPath(), name, value);
            }
            catch
            {
                // still silently fail, but this may not be a programmatic error and may only be a permissions
                // issue
            }
        }
        /// <summary>
        /// Writes a rectangular registry value with a specified name
        /// </summary>
        /// <param name="name">The name of the registry value</param>
        /// <param name="rect">The rectangle to store</param>
        public static void WriteRect(string name, Rectangle rect)
        {
            //Always store as x,y,width,height (for layout under regedt32.exe)
            WriteValue(name, string.Format("{0},{1},{2},{3}", rect.X, rect.Y, rect.Width, rect.Height));
        }
        /// <summary>
        /// Wrapper method for writing a bool value into the Windows Registry. If the application does not have the
        /// permissions to add the key and value, or there is an error while doing so, the application will silently fail.
        /// </summary>  
        public static void WriteBool(string name, Boolean value)
        {
            // Stored as text, not DWORD; ReadBool compares it against "true" ignoring case.
            WriteValue(name, value ? "true" : "false");
        }
        /// <summary>
        /// Wrapper method for writing an int value into the Windows Registry. If the application does not have the
        /// permissions to add the key and value, or there is an error while doing so, the application will silently fail.
        /// </summary> 
        public static void WriteInt32(string name, int value)
        {
            WriteValue(name, value);
        }
        /// <summary>
        /// Wrapper method for writing a string value into the Windows Registry. If the application does not have the
        /// permissions to add the key and value, or there is an error while doing so, the application will silently fail.
        /// </summary>
        public static void WriteString(string name, string value)
        {
            WriteValue(name, value);
        }
        /// <summary>
        /// Wrapper method for reading a Boolean registry value
        /// </summary>
        /// <param name="name">Name of the registry value</param>
        /// <param name="defValue">The default value to use if the registry item does not exist or an exception occurs</param>
        /// <returns>Returns the boolean registry value</returns>
        public static Boolean ReadBool(String name, Boolean defValue = false)
        {
            if (!Reg.Initialize()) return defValue;

            // The default goes in as "true"/"false" text so that a missing value converts back to
            // defValue.
            String result = ReadString(name, defValue.ToString().ToLower());

            return result.ToLower() == "true";
        }
        /// <summary>
        /// Wrapper method for reading an Int32 registry value
        /// </summary>
        /// <param name="name">Name of the registry value</param>
        /// <param name="defValue">The default value to use if the registry item does not exist or an exception occurs</param>
        /// <returns></returns>
        public static int ReadInt32(string name, int defValue = 0)
        {
            try
            {
                if (!Reg.Initialize()) return defValue;

                // GetValue returns null when the key itself is missing and defValue when only the
                // value is missing.
                Object value = Registry.GetValue(FormatPath(),
                    name, defValue);

                if (value == null) return defValue;

                // Works for a DWORD and for numeric text. Non-numeric text throws and yields the
                // default.
                return Convert.ToInt32(value);
            }
            catch
            {
                return defValue;
            }
        }
        /// <summary>
        /// Reads a rectangular format of the registry
        /// </summary>
        /// <param name="name">Name of the registry value</param>
        /// <returns>Returns a Rectangle object in the format of x,y,w,h</returns>
        public static Rectangle ReadRect(string name)
        {
            if (!Reg.Initialize()) return Rectangle.Empty;

            string rect = ReadString(name, "");

            if (String.IsNullOrEmpty(rect)) return Rectangle.Empty;

            string[] sz = rect.Split(new char[] { ',' });

            //Must be x,y,w,h format
            if (sz.Length != 4) return Rectangle.Empty;

            try
            {
                //this can throw exceptions
                return new Rectangle(
                    int.Parse(sz[0]),
                    int.Parse(sz[1]),
                    int.Parse(sz[2]),
                    int.Parse(sz[3]));
            }
            catch
            {
                return Rectangle.Empty;
            }
        }
        /// <summary>
        /// Wrapper method for reading a string registry value
        /// </summary>
        /// <param name="name">Name of the registry value</param>
        /// <param name="defValue">The default value to use if the registry item does not exist or an exception occurs</param>
        /// <returns>Returns the Registry value</returns>
        public static string ReadString(string name, string defValue = "")
        {
            try
            {
                if (!Reg.Initialize())
                {
                    return defValue;
                }

                // A non-string value such as a DWORD fails this cast and returns the default
                // through the catch.
                string value = (string)Registry.GetValue(FormatPath(), name, defValue);

                // A stored empty string is treated as missing.
                if (String.IsNullOrEmpty(value))
                    value = defValue;
                return value;
            }
            catch
            {
                return defValue;
            }
        }
        #endregion
        //-------------------------------
    }
}
