using System;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using NETCommon;
using ImageProcessingLibrary;
using NETCommon.UI.Utils;

namespace ImageProcessingTestApp
{
    /// <summary>
    /// Reads the language choice from the registry and applies it to the UI thread before any form
    /// is created, so resources load in that culture.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string lang = "en-US";
            int iLang = Reg.ReadInt32("Lang");

            // Registry value 1 forces English, 2 forces German, 0 (the default when unset) follows
            // the OS culture; any other value keeps en-US.
            if (iLang == 1)
                lang = "en-US";
            else if (iLang == 2)
                lang = "de-DE";
            else if (iLang == 0)
            {
                string name = Thread.CurrentThread.CurrentCulture.Name;
                if (name.StartsWith("de-"))
                {
                    lang = "de-DE";
                }
                else
                {
                    lang = "en-US";
                }
            }

            // Both cultures are set so number formatting and resource lookups agree; this must
            // happen before MainForm is constructed.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The raw registry value is passed on so the control can show the stored choice,
            // including 0 for automatic.
            Application.Run(new MainForm() { Lang = iLang });
        }
    }

    public class MainForm : Form
    {
        internal int Lang { get; set; }

        /// <summary>
        /// Returns the shared profile folder under CommonApplicationData, creating it if needed; a
        /// creation failure is ignored and the path is still returned.
        /// </summary>
        private string GetProfilesFolder()
        {
            string commonAppData = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData);

            string s = Path.Combine(commonAppData, "ImageProcessing");

            try
            {
                Directory.CreateDirectory(s);
            }
            catch { }

            return s;
        }

        /// <summary>
        /// The default output folder lives inside the profiles folder, so both get created by this
        /// call.
        /// </summary>
        private string GetDefaultOutputFolder()
        {
            string s = Path.Combine(GetProfilesFolder(), "Output");

            try
            {
                Directory.CreateDirectory(s);
            }
            catch { }

            return s;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The profiles folder must be set before the default profile is created and selected.
            ipBatchControl.ProfilesFolder = GetProfilesFolder();

            ipBatchControl.CreateDefaultProfile();
            ipBatchControl.CurrentProfile = "default";

            // Registry values fall back to the defaults here on first run; AddSuffix defaults to
            // true so exactly one radio button starts checked.
            txtOutputFolder.Text = Reg.ReadString("OutputFolder", GetDefaultOutputFolder());
            txtSuffix.Text = Reg.ReadString("Suffix", "_processed");
            rOverwrite.Checked = Reg.ReadBool("Overwrite", false);
            rAddSuffix.Checked = Reg.ReadBool("AddSuffix", true);
            rOutFolder.Checked = Reg.ReadBool("UseOutputFolder", false);
            // Runs after the radio states are restored so the suffix and folder inputs match the
            // restored choice.
            EnableButtons();

            ipBatchControl.ShowAbout(true);
            ipBatchControl.ShowLang(Lang);
            // Subscribed after ShowLang so setting the initial language does not trigger a save
            // and restart.
            ipBatchControl.LangChanged += IpBatchControl_LangChanged;

            // restore size...
            bool isMaximized = Reg.ReadBool("Maximized", false);
            if (isMaximized)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                Rectangle rcMainFormBounds = Reg.ReadRect("MainFormSize");
                if (!rcMainFormBounds.IsEmpty)
                {
                    // Saved bounds are only applied when their top-left corner lies on the primary
                    // screen's working area, so a window saved on a disconnected monitor stays at
                    // its default position.
                    if (Screen.PrimaryScreen.WorkingArea.Contains(rcMainFormBounds.Location))
                    {
                        // it's on screen
                        this.Bounds = rcMainFormBounds;
                    }
                }
            }

            // restore viewer state...
            string viewerState = Reg.ReadString("ViewerState");
            ipBatchControl.RestoreViewerState(viewerState);
        }

        /// <summary>
        /// Persists everything OnClosed would save, then restarts so Main re-reads the new language
        /// and applies it to the new UI.
        /// </summary>
        private void IpBatchControl_LangChanged(object sender, LangEventArgs e)
        {
            // Written first so the restarted process picks up the new language in Main.
            Reg.WriteInt32("Lang", e.Lang);
            Reg.WriteString("OutputFolder", txtOutputFolder.Text);
            Reg.WriteString("Suffix", txtSuffix.Text);
            Reg.WriteBool("Overwrite", rOverwrite.Checked);
            Reg.WriteBool("AddSuffix", rAddSuffix.Checked);
            Reg.WriteBool("UseOutputFolder", rOutFolder.Checked);

            // save in case it's modified...
            ipBatchControl.SaveCurrentProfile();

            // save main form size
            if (WindowState == FormWindowState.Maximized)
            {
                Reg.WriteBool("Maximized", true);
            }
            else
            {
                Reg.WriteBool("Maximized", false);
                // Bounds are stored only when not maximized, so the restored size is the normal
                // window size.
                Reg.WriteRect("MainFormSize", this.Bounds);
            }

            // save viewer state
            string viewerState = ipBatchControl.GetViewerState();
            Reg.WriteString("ViewerState", viewerState);

            // Restart closes the form, so OnClosed writes the same values again.
            Application.Restart();            
        }

        /// <summary>
        /// Only top-level controls are toggled; children follow their parent's Enabled state.
        /// </summary>
        private void EnableAllControls(bool enable)
        {
            foreach (Control c in Controls)
            {
                c.Enabled = enable;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Reg.WriteString("OutputFolder", txtOutputFolder.Text);
            Reg.WriteString("Suffix", txtSuffix.Text);
            Reg.WriteBool("Overwrite", rOverwrite.Checked);
            Reg.WriteBool("AddSuffix", rAddSuffix.Checked);
            Reg.WriteBool("UseOutputFolder", rOutFolder.Checked);

            // save in case it's modified...
            ipBatchControl.SaveCurrentProfile();

            // save main form size
            if (WindowState == FormWindowState.Maximized)
            {
                Reg.WriteBool("Maximized", true);
            }
            else
            {
                Reg.WriteBool("Maximized", false);
                Reg.WriteRect("MainFormSize", this.Bounds);
            }

            // save viewer state
            string viewerState = ipBatchControl.GetViewerState();
            Reg.WriteString("ViewerState", viewerState);

            base.OnClosed(e);
        }

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the drop as allowed if at least one file has a supported extension; the rest are
        /// filtered on drop.
        /// </summary>
        private void panelDrop_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] droppedFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
                    // A FileDrop payload that is not a string array makes droppedFiles null; the
                    // resulting exception is swallowed and the effect stays None.
                    if (droppedFiles.Length > 0)
                    {
                        foreach (string file in droppedFiles)
                        {
                            string ext = Path.GetExtension(file).ToLower();
                            if (ext == ".pdf" || ext == ".tif" || ext == ".tif" || ext == ".jpg" || ext == ".png")
                            {
                                e.Effect = DragDropEffects.All;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void panelDrop_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] droppedFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (droppedFiles.Length > 0)
                    {
                        foreach (string file in droppedFiles)
                        {
                            string ext = Path.GetExtension(file).ToLower();
                            if (ext == ".pdf" || ext == ".tif" || ext == ".tif" || ext == ".jpg" || ext == ".png")
                            {
                                e.Effect = DragDropEffects.All;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Only files with supported extensions are kept; unsupported ones in the same drop are
        /// silently ignored.
        /// </summary>
        private void panelDrop_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] droppedFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
                    if (droppedFiles.Length > 0)
                    {
                        List<string> resultFiles = new List<string>();
                        foreach (string file in droppedFiles)
                        {
                            string ext = Path.GetExtension(file).ToLower();
                            if (ext == ".pdf" || ext == ".tif" || ext == ".tif" || ext == ".jpg" || ext == ".png")
                            {
                                resultFiles.Add(file);
                            }
                        }

                        if (resultFiles.Count > 0)
                        {
                            e.Effect = DragDropEffects.All;

                            // Processing is deferred by 500 ms through a UI timer so the drag
                            // source is released before the long synchronous run starts.
                            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                            timer.Interval = 500;
                            timer.Tick += (i, arg) =>
                            {
                                // Stopped first so the tick fires only once.
                                timer.Stop();
                                ProcessFiles(resultFiles.ToArray());
                            };
                            timer.Start();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Processes files one by one on the UI thread with all controls disabled; a failure on one
        /// file is logged and the loop continues.
        /// </summary>
        private void ProcessFiles(string[] files)
        {
            EnableAllControls(false);

            try
            {
                // save in case it's modified...
                ipBatchControl.SaveCurrentProfile();

                // read in the profile...
                var pdfi = new VSImageProcessing();
                // The profile file is named after the current profile with a .ipx extension in the
                // profiles folder.
                string pf = Path.Combine(GetProfilesFolder(), ipBatchControl.CurrentProfile + ".ipx");
                pdfi.FromXmlFile(pf);

                txtLog.Clear();

                foreach (string file in files)
                {
                    try
                    {
                        string outFile = "";
                        // The last argument to ProcessFile is true for overwrite and output-folder
                        // modes and false for suffix mode.
                        bool bToPDF = rOverwrite.Checked;

                        if (rOverwrite.Checked)
                        {
                            outFile = file;
                        }
                        else if (rOutFolder.Checked)
                        {
                            string outputFolder = txtOutputFolder.Text;
                            if (string.IsNullOrEmpty(outputFolder) || !Directory.Exists(outputFolder))
                            {
                                // empty or unavaiable folder, use default folder
                                outputFolder = GetDefaultOutputFolder();
                            }

                            //make the file in the output folder
                            outFile = Path.Combine(outputFolder, Path.GetFileName(file));
                            // Files with the same name in different source folders end up at the
                            // same target and overwrite each other.
                            bToPDF = true;
                        }
                        else if (rAddSuffix.Checked)
                        {
                            //add the suffix after the file name
                            outFile = Path.Combine(Path.GetDirectoryName(file),
                                Path.GetFileNameWithoutExtension(file) + txtSuffix.Text +
                                Path.GetExtension(file));
                        }

                        // force extension to newly bitmap, otherwise output fails!!
                        string tmpFile = Path.GetTempFileName();
                        string inFile = Path.ChangeExtension(tmpFile, Path.GetExtension(file));
                        try
                        {
                            // Processing works on a temporary copy, so the source can also be the
                            // output when overwriting.
                            File.Copy(file, inFile, true);

                            // process the file
                            int[] pagesProcessed;
                            float[] skewAngles;
                            pdfi.ProcessFile(inFile, outFile, out pagesProcessed, out skewAngles, bToPDF);
                        }
                        finally
                        {
                            try
                            {
                                File.Delete(tmpFile);
                                File.Delete(inFile);
                            }
                            catch { }
                        }

                        // The log shows the output path on success and the input path on failure.
                        txtLog.AppendText(Properties.Resources.strSuccess + ": " + outFile + "\r\n");
                    }
                    catch (Exception)
                    {
                        txtLog.AppendText(Properties.Resources.strFail + ":  " + file + "\r\n");
                    }
                }
            }
            finally
            {
                // Runs even if loading the profile throws; EnableButtons must come after
                // re-enabling so the disabled inputs again match the radio states.
                EnableAllControls(true);
                EnableButtons();
            }
        }


        #region Misc UI events
        private void btnOutputFolder_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog fbDlg = new FolderBrowserDialog())
                {
                    // An empty or missing folder starts the dialog in the default output folder,
                    // which gets created then.
                    string folder = txtOutputFolder.Text.Trim();
                    if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    {
                        // empty or unavaiable folder, use default folder
                        folder = GetDefaultOutputFolder();
                    }

                    fbDlg.SelectedPath = folder;
                    if (fbDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    txtOutputFolder.Text = fbDlg.SelectedPath;
                }
            }
            catch { }
        }

        /// <summary>
        /// Only the input belonging to the checked mode is editable.
        /// </summary>
        private void EnableButtons()
        {
            txtSuffix.Enabled = rAddSuffix.Checked;
            txtOutputFolder.Enabled = btnOutputFolder.Enabled =
                rOutFolder.Checked;
        }

        private void rOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void rAddSuffix_CheckedChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }

        private void rOutFolder_CheckedChanged(object sender, EventArgs e)
        {
            EnableButtons();
        }
        #endregion

        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clicking the drop area opens a file picker for a single file that runs immediately,
        /// without the timer delay.
        /// </summary>
        private void panelDrop_Click(object sender, EventArgs e)
        {
            // import file...
            string file = FileFolderSelection.GetOpenFileName("All supported formats|*.pdf;*.tif;*.jpg");
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            // process the file...
            ProcessFiles(new string[] { file });
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ipBatchControl = new ImageProcessingLibrary.IPBatchControl();
            this.panelDrop = new System.Windows.Forms.Label();
            this.rOverwrite = new System.Windows.Forms.RadioButton();
            this.rAddSuffix = new System.Windows.Forms.RadioButton();
            this.txtSuffix = new System.Windows.Forms.TextBox();
            this.rOutFolder = new System.Windows.Forms.RadioButton();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnOutputFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ipBatchControl
            // 
            resources.ApplyResources(this.ipBatchControl, "ipBatchControl");
            this.ipBatchControl.Name = "ipBatchControl";
            this.ipBatchControl.SaveProfileSuspended = false;
            // 
            // panelDrop
            // 
            this.panelDrop.AllowDrop = true;
            resources.ApplyResources(this.panelDrop, "panelDrop");
            this.panelDrop.BackColor = System.Drawing.SystemColors.Info;
            this.panelDrop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDrop.Name = "panelDrop";
            this.panelDrop.Click += new System.EventHandler(this.panelDrop_Click);
            this.panelDrop.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelDrop_DragDrop);
            this.panelDrop.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelDrop_DragEnter);
            this.panelDrop.DragOver += new System.Windows.Forms.DragEventHandler(this.panelDrop_DragOver);
            // 
            // rOverwrite
            // 
            resources.ApplyResources(this.rOverwrite, "rOverwrite");
            this.rOverwrite.Name = "rOverwrite";
            this.rOverwrite.TabStop = true;
            this.rOverwrite.UseVisualStyleBackColor = true;
            this.rOverwrite.CheckedChanged += new System.EventHandler(this.rOverwrite_CheckedChanged);
            // 
            // rAddSuffix
            // 
            resources.ApplyResources(this.rAddSuffix, "rAddSuffix");
            this.rAddSuffix.Name = "rAddSuffix";
            this.rAddSuffix.TabStop = true;
            this.rAddSuffix.UseVisualStyleBackColor = true;
            this.rAddSuffix.CheckedChanged += new System.EventHandler(this.rAddSuffix_CheckedChanged);
            // 
            // txtSuffix
            // 
            resources.ApplyResources(this.txtSuffix, "txtSuffix");
            this.txtSuffix.Name = "txtSuffix";
            // 
            // rOutFolder
            // 
            resources.ApplyResources(this.rOutFolder, "rOutFolder");
            this.rOutFolder.Name = "rOutFolder";
            this.rOutFolder.TabStop = true;
            this.rOutFolder.UseVisualStyleBackColor = true;
            this.rOutFolder.CheckedChanged += new System.EventHandler(this.rOutFolder_CheckedChanged);
            // 
            // txtOutputFolder
            // 
            resources.ApplyResources(this.txtOutputFolder, "txtOutputFolder");
            this.txtOutputFolder.Name = "txtOutputFolder";
            // 
            // txtLog
            // 
            resources.ApplyResources(this.txtLog, "txtLog");
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            // 
            // btnOutputFolder
            // 
            resources.ApplyResources(this.btnOutputFolder, "btnOutputFolder");
            this.btnOutputFolder.Image = global::ImageProcessingTestApp.Properties.Resources.folder;
            this.btnOutputFolder.Name = "btnOutputFolder";
            this.btnOutputFolder.UseVisualStyleBackColor = true;
            this.btnOutputFolder.Click += new System.EventHandler(this.btnOutputFolder_Click);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnOutputFolder);
            this.Controls.Add(this.txtOutputFolder);
            this.Controls.Add(this.rOutFolder);
            this.Controls.Add(this.txtSuffix);
            this.Controls.Add(this.rAddSuffix);
            this.Controls.Add(this.rOverwrite);
            this.Controls.Add(this.panelDrop);
            this.Controls.Add(this.ipBatchControl);
            this.Name = "MainForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private IPBatchControl ipBatchControl;
        private Label panelDrop;
        private RadioButton rOverwrite;
        private RadioButton rAddSuffix;
        private TextBox txtSuffix;
        private RadioButton rOutFolder;
        private TextBox txtOutputFolder;
        private Button btnOutputFolder;
        private TextBox txtLog;
        #endregion
    }
}
