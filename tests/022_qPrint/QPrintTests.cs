using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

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
            // settings alternates value names and values, so its length must be even.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
                for (int i = 0; i < settings.Length; i += 2)
                    key.SetValue(settings[i], settings[i + 1]);
            try
            {
                QuickPrint quickPrint = new QuickPrint(subkey);
                // EncryptText is private, so reflection reaches it; the path goes to Print in the
                // form the profile's callers pass.
                MethodInfo encrypt = typeof(QuickPrint).GetMethod("EncryptText", BindingFlags.Instance | BindingFlags.NonPublic);
                string encrypted = (string)encrypt.Invoke(quickPrint, new object[] { filePath, "aofy54gbsu" });
                return quickPrint.Print(encrypted);
            }
            finally
            {
                // Removed in finally so a failing print leaves no profile behind for the next run.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sample Computer\" + subkey);
            }
        }

        [Fact]
        // Each server printer gets its own copy in the hot folder (the first under the file's name) and its .pcf line.
        public void PrintToTwoServerPrintersGivesEachItsFileAndControlLine()
        {
            string path = AdvancedEngineTests.WritePdf(1);
            string folder = Path.Combine(Path.GetTempPath(), "d22_server_" + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.Equal("", Print("qprint_two", new string[] { "server", "yes", "folder", folder, "server-printers", "PDF;Other" }, path));
                // The control file sits in the profile's subfolder of the folder and is named
                // after the document without its extension.
                string[][] lines = File.ReadAllLines(Path.Combine(folder, "qprint_two", Path.GetFileNameWithoutExtension(path) + ".pcf"))
                    .Select(line => line.Split('\t')).ToArray();
                // There is one line per server printer, in the order the profile lists them.
                Assert.Equal(new string[] { "PDF", "Other" }, lines.Select(line => line[1]));
                Assert.Equal(Path.Combine(folder, "qprint_two", Path.GetFileName(path)), lines[0][0]);
                // The second copy needs another name, or it would overwrite the first.
                Assert.NotEqual(lines[0][0], lines[1][0]);
                foreach (string[] line in lines)
                    Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(line[0]));
            }
            finally
            {
                File.Delete(path);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        // The settings panel that 015's profile window shows: every control placed apart, each label, check box and button with its text.
        [Fact]
        public void SettingsPanelGivesEachControlItsPlaceAndText()
        {
            using (Config config = new Config())
            {
                // Flattens one level only: each top control is followed by its own children.
                Control[] controls = config.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).ToArray();
                Assert.Equal(11, controls.Length);
                // A child's Location is relative to its parent, so the parent's is added to
                // compare in panel coordinates. Equal counts mean no two controls share a spot.
                Assert.Equal(controls.Length, controls.Select(c => c.Parent == config ? c.Location : c.Location + (Size)c.Parent.Location).Distinct().Count());
                Assert.All(controls.Where(c => c is Label || c is ButtonBase), c => Assert.NotEqual("", c.Text));
            }
        }

        [Fact]
        public void SettingsWithADriveRootAsFolderAreSaved()
        {
            // A drive root ends in a separator, which the saved folder must keep.
            string root = Path.GetPathRoot(Path.GetTempPath());
            using (Config config = new Config())
            {
                ((TextBox)config.Controls.Find("txtFolderPath", true).Single()).Text = root;
                try
                {
                    config.SaveSettings("qprint_root");
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Sample Computer\qprint_root"))
                        Assert.Equal(root, key.GetValue("folder"));
                }
                finally
                {
                    // false so cleanup does not throw when saving failed before the key existed.
                    Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sample Computer\qprint_root", false);
                }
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
