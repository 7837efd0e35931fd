using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eDocAutoPrint;
using Microsoft.Win32;
using qPrint;
using Xunit;

namespace Tests
{
    // Runs the auto-print plug-in against a port (stand-in) with a printer of the test's own; the program
    // builds its paths with backslashes, so the tests look for files under the same names.
    public class AutoPrintTests : IDisposable
    {
        /// <summary>
        /// Printer settings keys are this path plus the printer name, as removed in Dispose.
        /// </summary>
        static readonly string Settings = MyUtils.regPath + "\\";
        /// <summary>
        /// A random printer name keeps one run's registry keys and folders away from another's.
        /// </summary>
        readonly string printer = "P" + Guid.NewGuid().ToString("N");
        readonly string root = Path.Combine(Path.GetTempPath(), "adp_" + Guid.NewGuid().ToString("N"));
        readonly List<string> messages = new List<string>();

        public AutoPrintTests()
        {
            Directory.CreateDirectory(root);
            // The two printers share one esf folder but have separate install folders, so
            // installing must write a plug-in file in each.
            File.WriteAllText(PortFile, "<Port><Printer Name=\"" + printer + "\" InstallFolder=\"" + root + "/inst\" EsfFolder=\"" + root + "/esf\" />" +
                "<Printer Name=\"" + printer + "b\" InstallFolder=\"" + root + "/instb\" EsfFolder=\"" + root + "/esf\" /></Port>");
            // The variable is set here as well, because Run calls the program's Main in this
            // process.
            Environment.SetEnvironmentVariable("EDOCPORT_SETTINGS", PortFile);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EDOCPORT_SETTINGS", null);
            Directory.Delete(root, true);
            // Passing false makes a missing key no error, since not every test creates these keys.
            Registry.CurrentUser.DeleteSubKeyTree(Settings + printer, false);
            foreach (string profile in new[] { "<Default>", "Office", "Bob's" })
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sample Computer\eDocAutoPrint_" + profile, false);
        }

        string PortFile
        {
            get { return Path.Combine(root, "port.xml"); }
        }

        static string Exe
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(AutoPrintTests).Assembly.Location), "eDocAutoPrint.exe"); }
        }

        // The program as the printer port starts it: its own process, backslash paths mapped by Mono.
        void Start(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(Exe, arguments) { UseShellExecute = false };
            start.EnvironmentVariables["EDOCPORT_SETTINGS"] = PortFile;
            // MONO_IOMAP=all makes Mono map the program's backslash paths onto real files.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
                Assert.True(process.WaitForExit(60000));
        }

        // The program's Main in this process.
        void Run(Action<Form> onForm, params string[] args)
        {
            // Main runs in this process, so its windows appear in Application.OpenForms. An
            // exception from it arrives wrapped in a TargetInvocationException.
            WithWindows(onForm, () => typeof(PluginSettings).Assembly.EntryPoint.Invoke(null, new object[] { args }));
        }

        // Runs the action; the program's message boxes are read and closed, and its other windows are
        // handed to onForm while the UI is idle.
        void WithWindows(Action<Form> onForm, Action action)
        {
            EventHandler idle = (s, e) =>
            {
                // The list is copied because closing a form changes OpenForms during the loop.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open.GetType().DeclaringType == typeof(MessageBox))
                    {
                        // The box's text is read through the non-public field msgbox_text before
                        // it is closed.
                        messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                        open.Close();
                    }
                    else if (onForm != null)
                        onForm(open);
                }
            };
            Application.Idle += idle;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed even when the action throws, so it never runs during a
                // later test.
                Application.Idle -= idle;
            }
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static object Internal(string type, string member, params object[] args)
        {
            Type t = typeof(PluginSettings).Assembly.GetType(type);
            // No arguments means a static property; otherwise a static method is invoked with
            // them.
            if (args.Length == 0)
                return t.GetProperty(member, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return t.GetMethod(member, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        static string Resource(string name)
        {
            return (string)Internal("eDocAutoPrint.Properties.Resources", name);
        }

        [Fact]
        public void InstallWritesThePluginFileForEachPortPrinterAndRemoveDeletesIt()
        {
            // The paths match the install folders named in the port file.
            string[] files = { root + "/inst/Plugins/Auto.ini", root + "/instb/Plugins/Auto.ini" };
            Start("/INSTALL /NAME=Auto /SILENTPLUGIN=1");
            foreach (string file in files)
            {
                string[] lines = File.ReadAllLines(file);
                Assert.Equal("[Params]", lines[0]);
                Assert.Contains("Path=" + Exe, lines);
                Assert.Contains("Extensions=pdf", lines);
            }
            Start("/REMOVE /NAME=Auto");
            // Removing must delete the file under both printers.
            Assert.False(files.Any(File.Exists));
        }

        [Fact]
        public void InstallWithoutThePortSettingsFileShowsTheProgramsMessage()
        {
            File.Delete(PortFile);
            Run(null, "/INSTALL", "/LANG=en");
            // Without the port file the one message must be missingEDoc.
            Assert.Equal(new[] { Resource("missingEDoc") }, messages);
        }

        [Theory]
        [InlineData("Office")]
        [InlineData("Bob's")]    // a name that is not XML-safe
        public void ConfigOpensAndSavesANewProfile(string profile)
        {
            // adding stops later idle passes from clicking New again. added is set only once
            // PerformClick has returned.
            bool adding = false, added = false;
            Run(form =>
            {
                SaveProfile name = form as SaveProfile;
                if (name != null)
                {
                    Field<TextBox>(name, "textBoxName").Text = profile;
                    Field<Button>(name, "buttonOK").PerformClick();
                }
                else if (form is PluginSettings && !adding)
                {
                    // The click returns when the name dialog has closed and the profile is saved.
                    adding = true;
                    Field<Button>(form, "btNew").PerformClick();
                    added = true;
                }
                else if (form is PluginSettings && added)
                    Field<Button>(form, "btOK").PerformClick();
            }, "/CONFIG", "/PRINTER=" + printer, "/LANG=en");
            Assert.Empty(messages);
            // The path joins root's separators with the backslashes the program adds.
            Assert.True(File.Exists(root + "/esf\\AutoPrint\\" + printer + "\\" + profile + ".xml"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Settings + printer))
                Assert.Equal(profile, key.GetValue("current-profile"));
            // A new profile's key is pluginTitle + "_" + name, with "local" set to "no".
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Sample Computer\" + Resource("pluginTitle") + "_" + profile))
                Assert.Equal("no", key.GetValue("local"));
        }

        // Printing comes after the licence check, which the licence module refuses: the test makes the
        // calls that follow it, for each file of /FILES, with the profile's quick-print settings.
        [Fact]
        public void PrintModePrintsTwoPdfFilesToThePdfPrinter()
        {
            TestLicence.Use();
            string subkey = Resource("pluginTitle") + "_Office";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
            {
                // The profile prints locally to the default printer.
                key.SetValue("local", "yes");
                key.SetValue("local-printers", new PrinterSettings().PrinterName);
            }
            foreach (int pages in new[] { 1, 2 })
            {
                string path = AdvancedEngineTests.WritePdf(pages);
                try
                {
                    string result = null;
                    Assert.Equal(pages, AdvancedEngineTests.CountPrintedPages(() =>
                        result = new QuickPrint(subkey).Print((string)Internal("eDocAutoPrint.Program", "EncryptText", path, "aofy54gbsu"))));
                    Assert.Equal("", result);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        [Fact]
        public void PrintModeWithoutLicenceShowsTheRefusal()
        {
            // Without TestLicence.Use the licence check refuses, and the only message is
            // LicInvalid.
            Run(null, "/PRINTER=" + printer, "/FOLDER=" + root, "/FILES=a.pdf", "/LANG=en");
            Assert.Equal(new[] { Resource("LicInvalid") }, messages);
        }

        // The port knows no such printer: the program stops before the licence check, and its handler of
        // unhandled exceptions (called here as the runtime calls it) shows what went wrong.
        [Fact]
        public void AnUnknownPrinterGivesTheProgramsMessage()
        {
            TargetInvocationException failure = Assert.Throws<TargetInvocationException>(() =>
                Run(null, "/PRINTER=Nope" + printer, "/FOLDER=" + root, "/FILES=a.pdf", "/LANG=en"));
            // Nothing is shown before the handler runs, so the message can only come from the
            // handler.
            Assert.Empty(messages);
            // The handler is called with isTerminating true, as the runtime calls it for an
            // unhandled exception.
            WithWindows(null, () => Internal("eDocAutoPrint.Program", "CurrentDomain_UnhandledException", null,
                new UnhandledExceptionEventArgs(failure.InnerException, true)));
            Assert.Contains(failure.InnerException.Message, Assert.Single(messages));
        }
    }
}
