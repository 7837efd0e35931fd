using System;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;

using Microsoft.Win32;
using qPrint;
using Xunit;

namespace Tests
{
    public class QPrintTests
    {
        public QPrintTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// Writes a profile of quick print, starts it and returns its print of the file (the path
        /// encrypted by the profile's own method, as its callers pass it).
        /// </summary>
        static string Print(string subkey, string[] settings, string filePath)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
                for (int i = 0; i < settings.Length; i += 2)
                    key.SetValue(settings[i], settings[i + 1]);
            try
            {
                QuickPrint quickPrint = new QuickPrint(subkey);
                MethodInfo encrypt = typeof(QuickPrint).GetMethod("GetText1", BindingFlags.Instance | BindingFlags.NonPublic);
                string encrypted = (string)encrypt.Invoke(quickPrint, new object[] { filePath, "aofy54gbsu" });
                return quickPrint.Print(encrypted);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sample Computer\" + subkey);
            }
        }

        [Fact]
        public void PrintToAFolderCopiesTheFileAndWritesItsControlFile()
        {
            string path = AdvancedEngineTests.WritePdf(1);
            string folder = Path.Combine(Path.GetTempPath(), "d22_server_" + Guid.NewGuid().ToString("N"));
            try
            {
                string result = Print("qprint_folder", new string[] { "server", "yes", "folder", folder, "server-printers", "Office" }, path);
                Assert.Equal("", result);
                string copy = Path.Combine(folder, "qprint_folder", Path.GetFileName(path));
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(copy));
                Assert.Equal(copy + "\tOffice", File.ReadAllText(Path.ChangeExtension(copy, ".pcf")));
            }
            finally
            {
                File.Delete(path);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PrintToALocalPrinterPrintsTheDocument()
        {
            string path = AdvancedEngineTests.WritePdf(2);
            try
            {
                string result = null;
                int pages = AdvancedEngineTests.CountPrintedPages(() =>
                    result = Print("qprint_local", new string[] { "local", "yes", "local-printers", new PrinterSettings().PrinterName }, path));
                Assert.Equal("", result);
                Assert.Equal(2, pages);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
