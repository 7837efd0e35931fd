using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NETCommon.App;
using NETCommon.FS;
using NETCommon.UI.Forms;
using NETCommon.Variables;
using Xunit;

namespace Tests
{
    // The company's common library: command line, variables, folder watching and its dialogs.
    public class NETCommonTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "netcommon_" + Guid.NewGuid().ToString("N"));

        public NETCommonTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void CommandLineReadsKeysWhateverTheirCase()
        {
            var cmd = new CommandLine(new[] { "/FilePath=\"a b.pdf\"", "/mode=2", "/preview=true", "/scale=x" });
            Assert.Equal("a b.pdf", cmd.GetString("filepath", ""));
            Assert.Equal(2, cmd.GetInt32("mode", 1));
            Assert.True(cmd.GetBool("preview", false));
            Assert.Equal(100, cmd.GetInt32("scale", 100));      // not a number: the default
            Assert.Equal(-1, cmd.GetInt32("papersourcekind", -1));
        }

        [Fact]
        public void SolverCleansFileNameValuesButKeepsFolderPaths()
        {
            var solver = new VariableSolver(false, true);
            solver["NAME"] = "a/b";
            string solved = solver.Solve("%TEMP_FOLDER%|%NAME%", "_", true);
            Assert.Equal(Path.GetTempPath() + "|a_b", solved);
            Assert.Equal("x--y", VariableSolver.ReplaceMissingVariables("x-%UNKNOWN%-y", ""));
        }

        static FSFile Take(FSFileQueue queue, int seconds)
        {
            for (int i = 0; i < seconds * 20; i++)
            {
                FSFile f = queue.Dequeue();
                if (f != null) return f;
                Thread.Sleep(50);
            }
            return null;
        }

        [Theory]
        [InlineData(TrackingType.FolderEvents)]
        [InlineData(TrackingType.TimerBased)]
        public void WatchedFolderQueuesItsNewFiles(TrackingType tracking)
        {
            var queue = new FSFileQueue { CheckFileInQueue = true };
            var folder = new FSFolder { FolderPath = dir, Filter = "pdf", TrackingType = tracking, Queue = queue, Tag = "t" };
            folder.StartTracking();
            try
            {
                Thread.Sleep(500);
                File.WriteAllText(Path.Combine(dir, "skip.txt"), "x");
                string pdf = Path.Combine(dir, "new.pdf");
                File.WriteAllText(pdf, "x");
                FSFile file = Take(queue, 10);
                Assert.NotNull(file);
                Assert.Equal(pdf, file.FilePath);
                Assert.Equal(dir, file.RootFolderPath);
                Assert.Equal("t", file.Tag);
                Thread.Sleep(1000);
                while ((file = queue.Dequeue()) != null)
                    Assert.Equal(pdf, file.FilePath);   // never the .txt file
            }
            finally
            {
                folder.StopTracking();
            }
        }

        [Fact]
        public void FullReadSkipsHiddenFilesAndQueuesAFileOnce()
        {
            File.WriteAllText(Path.Combine(dir, "a.pdf"), "x");
            File.WriteAllText(Path.Combine(dir, ".hidden.pdf"), "x");   // hidden under Mono
            var queue = new FSFileQueue { CheckFileInQueue = true };
            var folder = new FSFolder { FolderPath = dir, Queue = queue };
            for (int n = 0; n < 2; n++)
            {
                folder.ReadAllFiles();
                for (int i = 0; i < 100 && folder.IsReadingFiles; i++) Thread.Sleep(50);
                Assert.False(folder.IsReadingFiles);
            }
            Assert.Equal(1, queue.Count);
            Assert.Equal("a.pdf", Path.GetFileName(queue.Dequeue().FilePath));
        }

        [Fact]
        public void FullReadTakesExtensionsWrittenWithADot()
        {
            File.WriteAllText(Path.Combine(dir, "a.pdf"), "x");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "x");
            var queue = new FSFileQueue { CheckFileInQueue = true };
            var folder = new FSFolder { FolderPath = dir, Filter = ".pdf", Queue = queue };
            folder.ReadAllFiles();
            for (int i = 0; i < 100 && folder.IsReadingFiles; i++) Thread.Sleep(50);
            Assert.Equal(1, queue.Count);
            Assert.Equal("a.pdf", Path.GetFileName(queue.Dequeue().FilePath));
        }

        // Runs a dialog on its own UI thread; act is called once the dialog is shown.
        static void OnDialog<T>(Action show, Action<T> act) where T : Form
        {
            Exception error = null;
            // forms that other tests left open are not the dialog
            var before = Application.OpenForms.Cast<Form>().ToList();
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => !before.Contains(f));
                    if (form == null) return;
                    timer.Stop();
                    try { act(form); }
                    catch (Exception ex) { error = ex; form.Close(); }
                };
                timer.Start();
                try { show(); } catch (Exception ex) { error = ex; }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "dialog did not close");
            if (error != null) throw error;
        }

        static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void InputBoxReturnsTheTypedTextTrimmed()
        {
            string result = null;
            OnDialog<InputBox>(() => result = InputBox.Ask("Name", ""), box =>
            {
                Find(box, "txtInput").Text = "  report  ";
                ((Button)Find(box, "btnOK")).PerformClick();
            });
            Assert.Equal("report", result);
        }

        [Fact]
        public void InputBoxStaysOpenOnBlankText()
        {
            string result = null;
            bool stayedOpen = false;
            OnDialog<InputBox>(() => result = InputBox.Ask("Name", "   "), box =>
            {
                ((Button)Find(box, "btnOK")).PerformClick();
                stayedOpen = box.DialogResult == DialogResult.None;
                ((Button)Find(box, "btnCancel")).PerformClick();
            });
            Assert.True(stayedOpen);
            Assert.Equal("", result);
        }

        [Fact]
        public void ConfigFolderFormAcceptsOnlyAnExistingCustomFolder()
        {
            DialogResult first = DialogResult.None, last = DialogResult.None;
            string folder = null;
            OnDialog<ConfigFolderForm>(() =>
            {
                using (var form = new ConfigFolderForm(Path.Combine(dir, "missing")))
                {
                    last = form.ShowDialog();
                    folder = form.Folder;
                }
            }, form =>
            {
                var ok = (Button)Find(form, "btnOK");
                ok.PerformClick();
                first = form.DialogResult;
                Find(form, "txtFolder").Text = dir;
                ok.PerformClick();
            });
            Assert.Equal(DialogResult.None, first);
            Assert.Equal(DialogResult.OK, last);
            Assert.Equal(dir, folder);
        }

        [Fact]
        public void ButtonsCloseTheDialogWithTheirResult()
        {
            Assert.Equal(DialogResult.OK, ResultAfterClick(new NETCommon.UI.Controls.TouchScreen.TouchScreenButton { DialogResult = DialogResult.OK }));
            Assert.Equal(DialogResult.OK, ResultAfterClick(new NETCommon.UI.Controls.Button { DialogResult = DialogResult.OK }));
        }

        // Shows a dialog holding the button, clicks it and returns the dialog's result.
        static DialogResult ResultAfterClick(Control button)
        {
            DialogResult result = DialogResult.None;
            OnDialog<Form>(() =>
            {
                using (var form = new Form())
                {
                    form.Controls.Add(button);
                    result = form.ShowDialog();
                }
            }, form =>
            {
                ((IButtonControl)form.Controls[0]).PerformClick();
                if (form.DialogResult == DialogResult.None) form.Close();   // the click left it open
            });
            return result;
        }

        [Fact]
        public void OpenFolderBrowserOpensTheFolderDialog()
        {
            bool dialogSeen = false, selected = false;
            OnDialog<Form>(() =>
            {
                using (var form = new Form())
                {
                    var text = new TextBox { Text = dir };
                    var browse = new Button();
                    form.Controls.Add(text);
                    form.Controls.Add(browse);
                    var ext = new NETCommon.FileFolderBrowserExtension { Button = browse, TextBox = text, Type = NETCommon.FileFolderBrowserExtensionType.OpenFolder };
                    ext.FileFolderSelected += (s, e) => selected = true;
                    form.ShowDialog();
                }
            }, form =>
            {
                var open = Application.OpenForms.Cast<Form>().ToList();
                var closer = new System.Windows.Forms.Timer { Interval = 500 };
                closer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !open.Contains(f));
                    if (dialog == null) return;
                    closer.Stop();
                    dialogSeen = true;
                    dialog.Close();                      // cancelled: the text box keeps its text
                };
                closer.Start();
                ((Button)form.Controls[1]).PerformClick();
                closer.Dispose();
                form.Close();
            });
            Assert.True(dialogSeen);
            Assert.False(selected);
        }

        [Fact]
        public void AboutControlOpensWithTheAssemblyVersion()
        {
            OnDialog<Form>(() =>
            {
                using (var form = new Form())
                using (var about = new NETCommon.UI.Controls.CommonAboutControl())
                {
                    about.Init(typeof(NETCommonTests).Assembly, "App", "http://localhost/", "mailto:a@localhost");
                    form.Controls.Add(about);
                    form.ShowDialog();
                }
            }, form =>
            {
                string version = "v" + typeof(NETCommonTests).Assembly.GetName().Version.ToString(3);
                Assert.Contains(form.Controls[0].Controls.OfType<Label>(), l => l.Text == version);
                form.Close();
            });
        }
    }
}
