using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eDocPrintProCloneSettings;
using Microsoft.Win32;
using Xunit;

namespace Tests.CloneSettings {
    // Runs the settings tool's own Main and main window against a port (stand-in) with one printer of
    // the test's own, and the printer's stores in Mono's registry.
    public class CloneSettingsTests : IDisposable {
        const string User = @"Software\MAY Computer\eDocPrintPro\";
        const string Def = @"SOFTWARE\GalviVel\eDocPrintPro\Def\";
        const string Man = @"SOFTWARE\GalviVel\eDocPrintPro\Man\";
        /// <summary>
        /// GUID names keep these keys apart from real printers and from other tests.
        /// </summary>
        readonly string printer = "P" + Guid.NewGuid().ToString("N");
        readonly string plugin = "Plugin" + Guid.NewGuid().ToString("N");
        readonly string portFile = Path.GetTempFileName();

        public CloneSettingsTests() {
            // The port lists only the test's printer, so "every port printer" means just this one.
            File.WriteAllText(portFile, "<Port><Printer Name=\"" + printer + "\" /></Port>");
            Environment.SetEnvironmentVariable("EDOCPORT_SETTINGS", portFile);
        }

        public void Dispose() {
            Environment.SetEnvironmentVariable("EDOCPORT_SETTINGS", null);
            File.Delete(portFile);
            // Passing false lets Dispose run even when a test never created the key.
            Registry.CurrentUser.DeleteSubKeyTree(User + printer, false);
            Registry.CurrentUser.DeleteSubKeyTree(User + @"Plugins\" + plugin, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\GalviVel\eDocPrintPro\Plugins\" + plugin, false);
            Registry.LocalMachine.DeleteSubKeyTree(Def + printer, false);
            Registry.LocalMachine.DeleteSubKeyTree(Man + printer, false);
            // CreateSubKey makes sure the key exists before the value is removed.
            using(var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
                k.DeleteValue("UI_disabled", false);
        }

        static void Run(params string[] args) {
            // Main takes a single string[] parameter, so args is wrapped in a one-element object
            // array.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        static void Set(RegistryKey root, string key, string name, object value) {
            using(var k = root.CreateSubKey(key))
                k.SetValue(name, value);
        }

        static T Field<T>(object o, string name) {
            // The field names must match the form's private fields, or GetField returns null.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void ClearUserEmptiesTheStoreOfEveryPortPrinter() {
            Set(Registry.CurrentUser, User + printer, "Esf", "a.esf");
            Set(Registry.CurrentUser, User + printer + @"\PDF", "Compatibility", 4);
            Run("/action=clear", "user");
            using(var k = Registry.CurrentUser.OpenSubKey(User + printer)) {
                // The printer's key must remain but end up with no values and no subkeys.
                Assert.Empty(k.GetValueNames());
                Assert.Empty(k.GetSubKeyNames());
            }
        }

        [Fact]
        public void CopyUserToDefaultReplacesTheDefaultStore() {
            Set(Registry.CurrentUser, User + printer + @"\PDF", "Compatibility", 4);
            // The stale subkey must vanish, showing that copy replaces the store rather than
            // merging into it.
            Set(Registry.LocalMachine, Def + printer + @"\Old", "Stale", 1);
            Run("/action=copy", "user", "def");
            using(var k = Registry.LocalMachine.OpenSubKey(Def + printer)) {
                // Registry names are case-insensitive, so they are compared in lower case.
                Assert.Equal(new[] { "pdf" }, k.GetSubKeyNames().Select(s => s.ToLowerInvariant()));
                using(var pdf = k.OpenSubKey("PDF"))
                    Assert.Equal(4, pdf.GetValue("Compatibility"));
            }
        }

        [Fact]
        public void DisableTurnsTheSettingsWindowOff() {
            Run("/action=disable");
            using(var k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
                Assert.Equal("yes", k.GetValue("UI_disabled"));
        }

        [Fact]
        public void EnableTurnsTheSettingsWindowOn() {
            Run("/action=enable");
            using(var k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GalviVel\eDocPrintPro"))
                Assert.Equal("no", k.GetValue("UI_disabled"));
        }

        // Plug-in data of the printer is cleared only when /plugins is given.
        [Fact]
        public void ClearKeepsPluginDataUnlessPluginsIsGiven() {
            string key = User + @"Plugins\" + plugin + @"\" + printer;
            Set(Registry.CurrentUser, key, "Path", "p.exe");
            Run("/printer=\"" + printer + "\"", "/action=clear", "user");
            using(var k = Registry.CurrentUser.OpenSubKey(key))
                Assert.Equal("p.exe", k.GetValue("Path"));
            Run("/printer=\"" + printer + "\"", "/action=clear", "user", "/plugins");
            using(var k = Registry.CurrentUser.OpenSubKey(key))
                Assert.Empty(k.GetValueNames());
        }

        // Performs the window's checked choice with chosen settings (not raw) for the test's printer,
        // choosing Pdf/Compatibility in the settings tree; returns the tree's pages.
        string[] PerformWithPdfCompatibility(string choice) {
            string[] pages = null;
            using(var form = new MainForm()) {
                // Showing the form and pumping messages lets the form load and fill the printer
                // list.
                form.Show();
                Application.DoEvents();
                var printers = Field<ComboBox>(form, "comboBoxPrinters");
                // "All printers" comes first, so index 1 is the test's printer.
                Assert.Equal(new[] { "All printers", printer }, printers.Items.Cast<object>().Select(o => o.ToString()));
                printers.SelectedIndex = 1;
                Field<RadioButton>(form, choice).Checked = true;
                Field<CheckBox>(form, "checkBoxRaw").Checked = false;
                // The tree and the confirmation are modal: they are answered when the UI is idle.
                EventHandler answer = (s, e) => {
                    // The list is snapshotted because closing a form changes OpenForms.
                    foreach(Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) {
                        var tree = open as SettingsTree;
                        if(tree == null) {
                            // MessageBox windows are of a type nested in MessageBox.
                            if(open.GetType().DeclaringType == typeof(MessageBox))
                                open.Close();
                            continue;
                        }
                        // Idle fires repeatedly, so the tree is answered only once.
                        if(pages != null)
                            continue;
                        var view = Field<TreeView>(tree, "triStateTreeViewSelection");
                        pages = view.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                        view.Nodes.Cast<TreeNode>().First(n => n.Text == "Pdf").Nodes.Cast<TreeNode>().First(n => n.Text == "Compatibility").Checked = true;
                        Field<Button>(tree, "buttonOk").PerformClick();
                    }
                };
                // Idle keeps firing inside the modal loops that PerformClick enters.
                Application.Idle += answer;
                try {
                    Field<Button>(form, "buttonPerform").PerformClick();
                }
                finally {
                    // The handler is removed in finally so it does not outlive this form.
                    Application.Idle -= answer;
                }
            }
            return pages;
        }

        [Fact]
        public void MainWindowListsThePortPrintersAndClearsWhatTheSettingsTreeSelects() {
            Set(Registry.CurrentUser, User + printer + @"\PDF", "Compatibility", 4);
            Set(Registry.CurrentUser, User + printer + @"\PDF", "Linearize", 1);
            // Only Compatibility is checked in the tree, so Linearize must survive the clear.
            string[] pages = PerformWithPdfCompatibility("radioButtonClearUser");
            Assert.Contains("Pdf", pages);
            Assert.Contains("Paper/Layout", pages);
            using(var k = Registry.CurrentUser.OpenSubKey(User + printer + @"\PDF"))
                Assert.Equal(new[] { "Linearize" }, k.GetValueNames());
        }

        [Fact]
        public void MainWindowCopiesChosenDefaultSettingsToTheUser() {
            Set(Registry.LocalMachine, Def + printer + @"\PDF", "Compatibility", 5);
            Set(Registry.LocalMachine, Def + printer + @"\PDF", "Linearize", 1);
            // Linearize is not selected, so only Compatibility:5 may reach the user store.
            PerformWithPdfCompatibility("radioButtonCopyDefaultToUser");
            using(var k = Registry.CurrentUser.OpenSubKey(User + printer + @"\PDF"))
                Assert.Equal(new[] { "Compatibility:5" }, k.GetValueNames().Select(n => n + ":" + k.GetValue(n)));
        }

        // Plug-in data lives in ...\eDocPrintPro\Plugins\<plug-in>\<printer> in either store.
        [Fact]
        public void PluginsCopyAndClearTheMachinePluginDataOfThePrinterOnly() {
            string machine = @"SOFTWARE\GalviVel\eDocPrintPro\Plugins\" + plugin + @"\";
            Set(Registry.CurrentUser, User + @"Plugins\" + plugin + @"\" + printer, "Path", "p.exe");
            // The other printer's plug-in data must not be copied.
            Set(Registry.CurrentUser, User + @"Plugins\" + plugin + @"\Other", "Path", "o.exe");
            Run("/printer=\"" + printer + "\"", "/action=copy", "user", "def", "/plugins");
            using(var k = Registry.LocalMachine.OpenSubKey(machine))
                Assert.Equal(new[] { printer.ToLowerInvariant() }, k.GetSubKeyNames().Select(n => n.ToLowerInvariant()));
            using(var k = Registry.LocalMachine.OpenSubKey(machine + printer))
                Assert.Equal("p.exe", k.GetValue("Path"));
            Run("/printer=\"" + printer + "\"", "/action=clear", "def", "/plugins");
            using(var k = Registry.LocalMachine.OpenSubKey(machine + printer))
                Assert.Empty(k.GetValueNames());
        }
    }
}
