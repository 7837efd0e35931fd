using System;
using System.IO;
using System.Reflection;

namespace NETCommon.Shell
{
    /// <summary>
    /// Well-known folders of the user, the machine and the running process.
    /// </summary>
    public static class Folders
    {
        /// <summary>
        /// Folder of the program that was started (the entry assembly), or the application base
        /// folder when there is none.
        /// </summary>
        public static string GetCurrentProcessFolder()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null && !string.IsNullOrEmpty(entry.Location))
                return Path.GetDirectoryName(entry.Location);
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        public static string GetAppDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public static string GetCommonAppDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public static string GetMyDocumentsFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public static string GetDesktopFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        public static string GetTempFolder()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// The company's folder under the common application data folder, named after the
        /// company of the entry assembly.
        /// </summary>
        public static string GetMAYComputerFolder()
        {
            Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            object[] attribs = entry.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            string company = attribs.Length > 0 ? ((AssemblyCompanyAttribute)attribs[0]).Company : "";
            return Path.Combine(GetCommonAppDataFolder(), company);
        }
    }
}
