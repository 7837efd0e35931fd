using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pdf2PrintServiceUI;
using ProcessingFramework.Services;
using Xunit;
// 031 has a namespace App, which hides the server's class App.
using ServerApp = PrintServer.Core.App;

namespace Tests
{
    /// <summary>
    /// 019: the control window of the print service. It keeps its settings in 021's App.Settings and starts and
    /// stops the 018 service (mono-service) through ServiceStatusMon.
    /// </summary>
    public class Pdf2PrintServiceUITests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "019_" + Guid.NewGuid().ToString("N"));
        readonly string input, archive, error;

        // the window saves the server's own settings file and its backup (read when the file is missing): both are put
        // back after each test, as other parts' tests read them
        static readonly string[] configs = new[] { "config.xml", "config_back.xml" }
            .Select(name => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PDF2Printer", name)).ToArray();
        readonly byte[][] savedConfigs = configs.Select(path => File.Exists(path) ? File.ReadAllBytes(path) : null).ToArray();

        public Pdf2PrintServiceUITests()
        {
            input = Directory.CreateDirectory(Path.Combine(folder, "in")).FullName;
            archive = Directory.CreateDirectory(Path.Combine(folder, "archive")).FullName;
            error = Directory.CreateDirectory(Path.Combine(folder, "error")).FullName;
            // as the program's Main does before it opens the window
            ServerApp.Init();
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            for (int i = 0; i < configs.Length; i++)
            {
                if (savedConfigs[i] != null)
                    File.WriteAllBytes(configs[i], savedConfigs[i]);
                else
                    File.Delete(configs[i]);
            }
        }

        /// <summary>Opens the window and runs the test on it. The tray icon is hidden before the window goes, as its OnClosed
        /// does (closing asks the user first): Mono's finalizer of a visible tray icon crashes the process at exit.</summary>
        static void InWindow(Action<MainForm> test)
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();
                try
                {
                    test(form);
                }
                finally
                {
                    HideTray(form);
                }
            }
        }

        static void HideTray(MainForm form)
        {
            ((NotifyIcon)typeof(MainForm).GetField("nif", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Visible = false;
        }

        static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks a toolbar button once the window's idle pass has enabled it.</summary>
        static void Click(Form form, string name)
        {
            ToolStripItem button = Get<ToolStrip>(form, "mailToolStrip").Items[name];
            Stopwatch sw = Stopwatch.StartNew();
            while (!button.Enabled && sw.ElapsedMilliseconds < 10000)
                Application.DoEvents();
            Assert.True(button.Enabled, name + " stays disabled");
            button.PerformClick();
        }

        void FillFolders(MainForm form)
        {
            Get<ComboBox>(form, "cmbPrinters").SelectedItem = "PDF";
            Get<TextBox>(form, "txtRootFolder").Text = input;
            Get<TextBox>(form, "txtArchiveFolder").Text = archive;
            Get<TextBox>(form, "txtErrorFolder").Text = error;
        }

        [Fact]
        public void SavedSettingsAreShownWhenTheWindowOpensAgain()
        {
            InWindow(form =>
            {
                FillFolders(form);
                Get<ComboBox>(form, "cmbEngine").SelectedIndex = 1;
                Get<RadioButton>(form, "radioButtonScale").Checked = true;
                Get<NumericUpDown>(form, "numericUpDownScale").Value = 150;
                Get<RadioButton>(form, "radioButtonLandscape").Checked = true;
                Get<NumericUpDown>(form, "updCopies").Value = 3;
                Get<CheckBox>(form, "chkGrayscalePrinting").Checked = true;
                Get<TextBox>(form, "txtRange").Text = "2-3";
                Get<ComboBox>(form, "cmbSuccessAction").SelectedIndex = 1;
                Click(form, "btnSaveSettings");
            });
            // the settings come back from the file
            ServerApp.Init();
            InWindow(form =>
            {
                Assert.Equal("PDF", Get<ComboBox>(form, "cmbPrinters").Text);
                Assert.Equal(input, Get<TextBox>(form, "txtRootFolder").Text);
                Assert.Equal(archive, Get<TextBox>(form, "txtArchiveFolder").Text);
                Assert.Equal(error, Get<TextBox>(form, "txtErrorFolder").Text);
                Assert.Equal(1, Get<ComboBox>(form, "cmbEngine").SelectedIndex);
                Assert.True(Get<RadioButton>(form, "radioButtonScale").Checked);
                Assert.Equal(150, Get<NumericUpDown>(form, "numericUpDownScale").Value);
                Assert.True(Get<RadioButton>(form, "radioButtonLandscape").Checked);
                Assert.Equal(3, Get<NumericUpDown>(form, "updCopies").Value);
                Assert.True(Get<CheckBox>(form, "chkGrayscalePrinting").Checked);
                Assert.Equal("2-3", Get<TextBox>(form, "txtRange").Text);
                Assert.Equal(1, Get<ComboBox>(form, "cmbSuccessAction").SelectedIndex);
            });
        }

        [Fact]
        public void ATimeoutOutsideItsRangeStillShowsTheOtherSettings()
        {
            ServerApp.Settings.Timeout = 5000;
            ServerApp.Settings.PageRange = "2-3";
            InWindow(form =>
            {
                Assert.Equal(1800, Get<NumericUpDown>(form, "updTimeout").Value);
                Assert.Equal("2-3", Get<TextBox>(form, "txtRange").Text);
            });
        }

        [Fact]
        public void EditedPrintersListKeepsTheUsersOfTheNamesItKeeps()
        {
            ServerApp.Settings.Folders[0].Path = input;
            string list = Path.Combine(input, "printers.pnames");
            File.WriteAllLines(list, new[] { "PDF\tanna", "Other\tben" });
            // the list dialog is modal: it is edited when the UI is idle
            EventHandler edit = (s, e) =>
            {
                EditPrintersList dlg = Application.OpenForms.OfType<EditPrintersList>().FirstOrDefault();
                if (dlg == null)
                    return;
                Get<ListBox>(dlg, "lstPrinters").SelectedItem = "Other";
                Get<Button>(dlg, "btnRemove").PerformClick();
                Get<TextBox>(dlg, "txtName").Text = "New";
                Get<Button>(dlg, "btnAdd").PerformClick();
                Get<Button>(dlg, "btnOK").PerformClick();
            };
            InWindow(form =>
            {
                Get<CheckBox>(form, "checkBoxAuto").Checked = false;
                Application.Idle += edit;
                try
                {
                    Get<Button>(form, "buttonEditList").PerformClick();
                }
                finally
                {
                    Application.Idle -= edit;
                }
            });
            Assert.Equal(new[] { "PDF\tanna", "New\t" + Environment.MachineName }, File.ReadAllLines(list));
        }

        [Fact]
        public void TheAboutBoxGetsPainted()
        {
            bool asked = false;
            int paints = 0;
            Stopwatch sw = new Stopwatch();
            MainForm main = null;
            // the about box is modal: when the UI is idle, a second after it opened, it is asked to paint again; it is
            // closed once it has, or after 5 s (the tray icon hidden first: a message loop kept busy never closes it)
            EventHandler watch = (s, e) =>
            {
                AboutBoxForm about = Application.OpenForms.OfType<AboutBoxForm>().FirstOrDefault();
                if (about == null)
                    return;
                if (!sw.IsRunning)
                {
                    sw.Start();
                    about.Paint += (o, a) => paints++;
                }
                else if (!asked && sw.ElapsedMilliseconds > 1000)
                {
                    asked = true;
                    paints = 0;
                    about.Invalidate();
                }
                else if (asked && paints > 0 || sw.ElapsedMilliseconds > 5000)
                {
                    HideTray(main);
                    about.Close();
                }
            };
            InWindow(form =>
            {
                main = form;
                Application.Idle += watch;
                try
                {
                    Get<ToolStrip>(form, "mailToolStrip").Items["btnInfo"].PerformClick();
                }
                finally
                {
                    Application.Idle -= watch;
                }
            });
            Assert.True(paints > 0);
        }

        [Fact]
        public void StartAndStopButtonsStartAndStopTheService()
        {
            InWindow(form =>
            {
                FillFolders(form);
                Click(form, "btnStartService");
                Assert.True(ServiceStatusMon.IsStarted);
                Click(form, "btnStopService");
                Assert.True(ServiceStatusMon.IsStopped);
            });
        }

        [Fact]
        public void AMissingInputFolderGivesTheInputFolderErrorAndSavesNothing()
        {
            string saved = ServerApp.Settings.Folders[0].Path;
            string message = null;
            // the error box is modal: it is read and closed when the UI is idle
            EventHandler answer = (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().DeclaringType == typeof(MessageBox)).ToList())
                {
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.Close();
                }
            };
            InWindow(form =>
            {
                FillFolders(form);
                Get<TextBox>(form, "txtRootFolder").Text = Path.Combine(folder, "missing");
                Application.Idle += answer;
                try
                {
                    Click(form, "btnSaveSettings");
                }
                finally
                {
                    Application.Idle -= answer;
                }
            });
            string inputErr = (string)typeof(MainForm).Assembly.GetType("Pdf2PrintServiceUI.Properties.Resources")
                .GetProperty("inputErr", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(inputErr, message);
            ServerApp.Init();
            Assert.Equal(saved, ServerApp.Settings.Folders[0].Path);
        }
    }
}
