/*
 * Edits the settings of a PDF printing service, and starts, stops and monitors that service from a
 * window and a notification-area icon. OnLoad copies App.Settings into the controls. SaveSettings
 * validates the controls and writes them back, both when saving and before a service start. An
 * Application.Idle handler polls ServiceStatusMon to enable the start, stop and save buttons and
 * to switch the tray icon, and the tray menu items forward to the toolbar buttons. Minimizing
 * hides the window, double-clicking the tray icon restores it, and closing asks for confirmation
 * and offers to save pending edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NETCommon;
using NETCommon.Shell;
using NETCommon.UI.Controls;
using NETCommon.UI.Utils;
using Pdf2PrintServiceUI.Properties;
using PrintServer.Core;
using ProcessingFramework.Services;

namespace Pdf2PrintServiceUI
{
    /// <summary>
    /// Every settings access in this form goes through App.Settings.Folders[0], so that list needs
    /// at least one entry before the form loads or its list buttons are used.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set to true as the last step of OnLoad, after the controls have been filled.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// Last tray state drawn by Application_Idle, coded 0 to 2. The starting value -1 matches
        /// none of them, so the first idle pass always sets the icon and text.
        /// </summary>
        private int trayState = -1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip mailToolStrip;
        private System.Windows.Forms.ToolStripButton btnStartService;
        private System.Windows.Forms.ToolStripButton btnStopService;
        /// <summary>
        /// Exit button. Its click closes the form through the confirmation in OnClosing, and the
        /// tray menu's exit item is routed here.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnSaveSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnInfo;
        private NETCommon.UI.Controls.GroupHeaderControl groupHeaderControl1;
        private System.Windows.Forms.TextBox txtRootFolder;
        private System.Windows.Forms.Button btnRootFolder;
        private NETCommon.FileFolderBrowserExtension fileFolderBrowserExtension1;
        private NETCommon.UI.Controls.GroupHeaderControl groupHeaderControl2;
        private System.Windows.Forms.Button btnServiceAccount;
        private NETCommon.UI.Controls.GroupHeaderControl groupHeaderControl3;
        private System.Windows.Forms.ComboBox cmbPrinters;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnArchiveFolder;
        private System.Windows.Forms.TextBox txtArchiveFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnErrorFolder;
        private System.Windows.Forms.TextBox txtErrorFolder;
        private NETCommon.FileFolderBrowserExtension fileFolderBrowserExtension2;
        private NETCommon.FileFolderBrowserExtension fileFolderBrowserExtension3;
        private System.Windows.Forms.ToolStripButton btnLog;
        /// <summary>
        /// Notification-area icon whose image and tooltip follow the service state. It and its
        /// context menu are created with the components container.
        /// </summary>
        private System.Windows.Forms.NotifyIcon nif;
        private System.Windows.Forms.Button btnOpenErr;
        private System.Windows.Forms.Button btnOpenArch;
        private System.Windows.Forms.Button btnOpenInput;
        private NETCommon.UI.Controls.GroupHeaderControl groupHeaderControl4;
        private System.Windows.Forms.ComboBox cmbSuccessAction;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbErrorAction;
        private System.Windows.Forms.ContextMenuStrip ctxTray;
        private System.Windows.Forms.ToolStripMenuItem mnuStartService;
        private System.Windows.Forms.ToolStripMenuItem mnuStopService;
        private System.Windows.Forms.ToolStripMenuItem mnuViewLog;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripSeparator aToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator aToolStripMenuItem1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBoxAuto;
        private System.Windows.Forms.Button buttonEditList;
        private System.Windows.Forms.Button buttonCreateList;
        private System.Windows.Forms.RadioButton radioButtonFit;
        private System.Windows.Forms.RadioButton radioButtonActual;
        private System.Windows.Forms.RadioButton radioButtonShrink;
        private System.Windows.Forms.RadioButton radioButtonScale;
        private System.Windows.Forms.NumericUpDown numericUpDownScale;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RadioButton radioButtonLandscape;
        private System.Windows.Forms.RadioButton radioButtonPortrait;
        private System.Windows.Forms.RadioButton radioButtonAuto;
        /// <summary>
        /// Holds the orientation radio buttons, which puts them in their own exclusive group, apart
        /// from the print-mode radio buttons placed directly on the form.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxLog;
        private System.Windows.Forms.Label labelMaxDPI;
        private System.Windows.Forms.NumericUpDown updMaxDPI;
        private System.Windows.Forms.NumericUpDown updTimeout;
        private System.Windows.Forms.Label labelTimeout;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// Index 0, 1 or 2 selects the print engine, and cmbEngine_SelectedIndexChanged treats 1
        /// and 2 differently for scaling and maximum DPI.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbEngine;
        private System.Windows.Forms.ComboBox cmbTray;
        private System.Windows.Forms.Label labelPaperTry;
        private System.Windows.Forms.NumericUpDown updCopies;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox chkGrayscalePrinting;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtRange;
        /// <summary>
        /// Tracks the controls registered in the constructor. AreChanges decides whether the save
        /// button is enabled and whether closing offers to save. Nochanges is called after the form
        /// is filled and after each successful save.
        /// </summary>
        private WatchControlChange changeWatcher = new WatchControlChange();

        #region constructor
        public MainForm()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            AppMessageBox.Caption = "PDF2Printer";
            // The service name is assigned before Init, and btnServiceAccount_Click reuses it when
            // configuring the account.
            ServiceStatusMon.SvcName = "Pdf2PrintSvc";
            ServiceStatusMon.Init();
            // Keeps the tray menu's start and stop items enabled exactly when the matching toolbar
            // buttons are, which Application_Idle decides.
            btnStartService.EnabledChanged += (e, h) =>
            {
                mnuStartService.Enabled = btnStartService.Enabled;
            };
            btnStopService.EnabledChanged += (e, h) =>
            {
                mnuStopService.Enabled = btnStopService.Enabled;
            };
            // Tray clicks go through PerformClick, so they run the same handlers as the toolbar,
            // including the save before a start.
            mnuStartService.Click += (e, h) =>
            {
                if (btnStartService.Enabled)
                {
                    btnStartService.PerformClick();
                }
            };
            mnuStopService.Click += (e, h) =>
            {
                if (btnStopService.Enabled)
                {
                    btnStopService.PerformClick();
                }
            };
            mnuViewLog.Click += (e, h) =>
            {
                btnLog.PerformClick();
            };
            mnuExit.Click += (e, h) =>
            {
                toolStripButton3.PerformClick();
            };
            // Service status is polled whenever the message loop goes idle.
            Application.Idle += Application_Idle;

            // Registers the form's direct children with the change watcher; the second loop adds
            // panel1's children, the orientation radio buttons.
            foreach (Control c in this.Controls)
            {
                changeWatcher.AddControl(c);
            }
            foreach (Control c in panel1.Controls)
            {
                changeWatcher.AddControl(c);
            }
        }
        #endregion

        #region event handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // The list is filled before any saved value is looked up, since FindStringExact
                // can only match existing items.
                foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    cmbPrinters.Items.Add(printerName);
                }
                // A saved printer that is no longer installed leaves the selection at -1, which
                // the default-printer fallback further down handles.
                int iprn = cmbPrinters.FindStringExact(App.Settings.Folders[0].PrintPrinterName);
                if (iprn >= 0)
                    cmbPrinters.SelectedIndex = iprn;
                else
                    cmbPrinters.SelectedIndex = -1;
                txtRootFolder.Text = App.Settings.Folders[0].Path;
                txtArchiveFolder.Text = App.Settings.ArchiveFolder;
                txtErrorFolder.Text = App.Settings.ErrorFolder;
                checkBoxLog.Checked = App.Settings.WriteLog;
                cmbEngine.SelectedIndex = App.Settings.PrintEngine;
                // Stored values are clamped into the control's range, because a NumericUpDown
                // throws on a value outside Minimum..Maximum. For example, a stored timeout of
                // 5000 becomes the designer maximum of 1800.
                updTimeout.Value = Math.Min(updTimeout.Maximum, Math.Max(updTimeout.Minimum, App.Settings.Timeout));
                updMaxDPI.Value = Math.Min(updMaxDPI.Maximum, Math.Max(updMaxDPI.Minimum, App.Settings.MaxDPI));
                // Copies outside 1 to 250 fall back to 1 rather than being clamped, so a stored
                // 300 shows as 1, not 250.
                if (App.Settings.NrCopies >= 1 && App.Settings.NrCopies <= 250)
                {
                    updCopies.Value = App.Settings.NrCopies;
                }
                else
                {
                    updCopies.Value = 1;
                }
                chkGrayscalePrinting.Checked = App.Settings.GrayscalePrinting;
                txtRange.Text = App.Settings.PageRange;
                checkBoxAuto.Checked = App.Settings.CreatePrintersListAtStart;
                int printMode = App.Settings.PrintMode;
                // Print mode codes are 1 actual size, 2 shrink, 3 custom scale, and anything else
                // fit; SaveSettings writes the same codes back.
                switch(printMode)
                {
                    case 1:
                        radioButtonActual.Checked = true;
                        break;
                    case 2:
                        radioButtonShrink.Checked = true;
                        break;
                    case 3:
                        radioButtonScale.Checked = true;
                        break;
                    default:
                        radioButtonFit.Checked = true;
                        break;
                }
                numericUpDownScale.Value = Math.Min(numericUpDownScale.Maximum, Math.Max(numericUpDownScale.Minimum, App.Settings.Scale));
                int orientation = App.Settings.Orientation;
                // Orientation codes are 1 portrait, 2 landscape, and anything else automatic.
                switch(orientation)
                {
                    case 1:
                        radioButtonPortrait.Checked = true;
                        break;
                    case 2:
                        radioButtonLandscape.Checked = true;
                        break;
                    default:
                        radioButtonAuto.Checked = true;
                        break;
                }
                // Each of these combo boxes holds two items, so a stored index other than -1, 0 or
                // 1 throws. The catch below then skips every step after it, including the engine
                // and tray refresh.
                cmbSuccessAction.SelectedIndex = App.Settings.Folders[0].SuccessAction;
                cmbErrorAction.SelectedIndex = App.Settings.Folders[0].ErrorAction;
                // If no saved printer matched, the system default printer is selected when it is
                // in the list. Otherwise the selection stays empty, and SaveSettings will refuse
                // to save.
                if(cmbPrinters.SelectedIndex == -1)
                {
                    string defaultPrinter = PdfPrint.GetDefaultPrinterName();
                    iprn = cmbPrinters.FindStringExact(defaultPrinter);
                    if (iprn >= 0)
                        cmbPrinters.SelectedIndex = iprn;
                }
                // Called directly because SelectedIndexChanged is raised only when the index
                // actually changes. The printer handler must run before the tray lookup below,
                // because it rebuilds cmbTray.
                cmbEngine_SelectedIndexChanged(cmbEngine, EventArgs.Empty);
                cmbPrinters_SelectedIndexChanged(cmbPrinters, EventArgs.Empty);
                // A negative kind or an empty name means no tray was saved, which is what
                // SaveSettings writes when nothing is selected. In that case the printer's default
                // tray, picked by cmbPrinters_SelectedIndexChanged, stays selected.
                if(App.Settings.PaperSourceKind >= 0 && !String.IsNullOrEmpty(App.Settings.PaperSourceName))
                {
                    for (int i = 0; i < cmbTray.Items.Count; ++i)
                    {
                        PS ips = cmbTray.Items[i] as PS;
                        // A tray matches on its raw kind and on its name, ignoring case. The loop
                        // does not stop at a match, so the last matching item wins.
                        if (ips.Kind == App.Settings.PaperSourceKind && StringComparer.InvariantCultureIgnoreCase.Compare(ips.Name, App.Settings.PaperSourceName) == 0)
                        {
                            cmbTray.SelectedIndex = i;
                        }
                    }
                }
            }
            catch
            {
            }
            // Runs outside the try, so the values on screen become the baseline even after a
            // partial load and are not reported as unsaved edits.
            changeWatcher.Nochanges();
            loaded = true;
        }
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // Start is enabled only when the service reports stopped and not started, and stop
                // only in the opposite case. Any other reported state disables both.
                btnStartService.Enabled = ServiceStatusMon.IsStopped && !ServiceStatusMon.IsStarted;
                btnStopService.Enabled = ServiceStatusMon.IsStarted && !ServiceStatusMon.IsStopped;
                btnSaveSettings.Enabled = changeWatcher.AreChanges();
                // The tray's icon and text change only with the state: a new icon on every pass keeps Mono's
                // message loop busy, and the other windows are then never painted.
                int state = (btnStartService.Enabled ? 1 : 0) + (btnStopService.Enabled ? 2 : 0);
                // The state is start 1 plus stop 2: stopped gives 1, running gives 2, and neither
                // gives 0. An unchanged value returns before the icon is touched.
                if (state == trayState)
                    return;
                trayState = state;
                // The previous icon is kept so the finally block can dispose it after the new one
                // is assigned.
                Icon icon = nif.Icon;
                try
                {
                    // Stopped shows the stopped icon with msgStop, and running shows the started
                    // icon with msgStart. Any other combination shows the unknown icon with the
                    // plain caption.
                    if (btnStartService.Enabled && !btnStopService.Enabled)
                    {
                        nif.Icon = Resources.stopped;
                        nif.Text = Resources.msgStop;
                    }
                    else if (!btnStartService.Enabled && btnStopService.Enabled)
                    {
                        nif.Icon = Resources.started;
                        nif.Text = Resources.msgStart;
                    }
                    else
                    {
                        nif.Icon = Resources.unknown_status;
                        nif.Text = "PDF2Printer";
                    }
                }
                finally
                {
                    icon.Dispose();
                }
            }
            catch { }
        }

        #endregion

        #region toolbar events

        /// <summary>
        /// Saves first, so the service starts with the settings on screen. A validation failure
        /// aborts before the service is touched.
        /// </summary>
        private void btnStartService_Click(object sender, EventArgs e)
        {
            if (!SaveSettings()) return;
            // The outcome appears as a balloon shown for 2000 milliseconds; the button states
            // update on the next idle pass.
            if (!ServiceStatusMon.StartService())
            {
                this.nif.ShowBalloonTip(2000, "PDF2Printer", Resources.startErr, ToolTipIcon.Error);
                return;
            }
            this.nif.ShowBalloonTip(2000, "PDF2Printer", Resources.msgStarted, ToolTipIcon.Info);
        }

        private void btnStopService_Click(object sender, EventArgs e)
        {
            if (!ServiceStatusMon.StopService())
            {
                this.nif.ShowBalloonTip(2000, "PDF2Printer", Resources.stopErr, ToolTipIcon.Error);
                return;
            }
            this.nif.ShowBalloonTip(2000, "PDF2Printer", Resources.msgStopped, ToolTipIcon.Info);
        }

        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }
        #endregion

        /// <summary>
        /// Checks the printer, then the input, archive and error folders, and stops at the first
        /// failure with its message and false, leaving App.Settings untouched. On success it copies
        /// the controls into App.Settings, persists them, resets the change baseline and returns
        /// true.
        /// </summary>
        bool SaveSettings()
        {
            // cmbPrinters is a drop-down list, so its text is empty exactly when no printer is
            // selected.
            if(String.IsNullOrEmpty(cmbPrinters.Text))
            {
                AppMessageBox.DisplayError(Resources.prnSel);
                return false;
            }
            // Each folder must already exist; the form does not create it.
            if(!FileName.SafeFolderExists(txtRootFolder.Text))
            {
                AppMessageBox.DisplayError(Resources.inputErr);
                return false;
            }
            if(!FileName.SafeFolderExists(txtArchiveFolder.Text))
            {
                AppMessageBox.DisplayError(Resources.archErr);
                return false;
            }
            if(!FileName.SafeFolderExists(txtErrorFolder.Text))
            {
                AppMessageBox.DisplayError(Resources.errorErr);
                return false;
            }
            App.Settings.Folders[0].PrintPrinterName = cmbPrinters.Text;
            App.Settings.Folders[0].Path = txtRootFolder.Text;
            App.Settings.Folders[0].SuccessAction = cmbSuccessAction.SelectedIndex;
            App.Settings.Folders[0].ErrorAction = cmbErrorAction.SelectedIndex;
            App.Settings.ArchiveFolder = txtArchiveFolder.Text;
            App.Settings.ErrorFolder = txtErrorFolder.Text;
            App.Settings.WriteLog = checkBoxLog.Checked;
            App.Settings.CreatePrintersListAtStart = checkBoxAuto.Checked;
            App.Settings.PrintEngine = cmbEngine.SelectedIndex;
            App.Settings.Timeout = (int)updTimeout.Value;
            App.Settings.MaxDPI = (int)updMaxDPI.Value;
            App.Settings.PageRange = txtRange.Text;
            // The four print-mode radio buttons share one container and so are exclusive, meaning
            // at most one test below succeeds. With none checked, the mode stays 0, fit.
            int printMode = 0;
            if (radioButtonActual.Checked)
                printMode = 1;
            if (radioButtonShrink.Checked)
                printMode = 2;
            if (radioButtonScale.Checked)
                printMode = 3;
            App.Settings.PrintMode = printMode;
            App.Settings.Scale = (int)numericUpDownScale.Value;
            int orientation = 0;
            if (radioButtonPortrait.Checked)
                orientation = 1;
            if (radioButtonLandscape.Checked)
                orientation = 2;
            App.Settings.Orientation = orientation;
            // With no tray selected, kind -1 and an empty name are stored, which OnLoad reads as
            // no saved tray.
            PS pss = cmbTray.SelectedItem as PS;
            if(pss != null)
            {
                App.Settings.PaperSourceKind = pss.Kind;
                App.Settings.PaperSourceName = pss.Name;
            }
            else
            {
                App.Settings.PaperSourceKind = -1;
                App.Settings.PaperSourceName = "";
            }
            App.Settings.NrCopies = (int)updCopies.Value;
            App.Settings.GrayscalePrinting = chkGrayscalePrinting.Checked;
            App.SaveSettings();
            // Reached only after App.SaveSettings returns, so the save button stays enabled if
            // persisting throws.
            changeWatcher.Nochanges();
            return true;
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            using (AboutBoxForm dlg = new AboutBoxForm())
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Passes the service name set in the constructor to SCM.ConfigureServiceAccount.
        /// </summary>
        private void btnServiceAccount_Click(object sender, EventArgs e)
        {
            SCM.ConfigureServiceAccount(ServiceStatusMon.SvcName);
        }

        /// <summary>
        /// Opens the log file through the shell. A missing file shows the logEmpty message instead,
        /// and start errors are ignored.
        /// </summary>
        private void btnLog_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(App.Settings.LogFilePath))
                {
                    AppMessageBox.DisplayMessage(Resources.logEmpty);
                    return;
                }
                Process.Start(App.Settings.LogFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exit needs a Yes. After that, pending edits bring a save prompt: Yes with failed
        /// validation cancels the close so the values can be corrected, and No closes without
        /// saving. Cancel is settled before base.OnClosing raises the Closing event.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (AppMessageBox.AskYesNo(Resources.msgExit) != System.Windows.Forms.DialogResult.Yes)
            {
                e.Cancel = true;
            }
            else
            {
                if (changeWatcher.AreChanges())
                {
                    if (AppMessageBox.AskYesNo(Resources.msgSave) == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (!SaveSettings())
                            e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = false;
                }
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Minimizing hides the window, so a left double-click on the tray icon shows it again,
        /// restores its size and activates it.
        /// </summary>
        private void nif_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Visible = true;
                this.WindowState = FormWindowState.Normal;
                this.Activate();
            }
        }

        /// <summary>
        /// A minimized window is hidden, leaving the tray icon in view.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                this.Visible = false;
            }
        }

        /// <summary>
        /// Hides and disposes the tray icon as the window closes, so it leaves the notification
        /// area.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.nif.Visible = false;
            this.nif.Dispose();
        }

        /// <summary>
        /// Opens the folder in the shell only when the trimmed path names an existing directory. An
        /// empty or missing path, or a shell error, does nothing.
        /// </summary>
        private void btnOpenInput_Click(object sender, EventArgs e)
        {
            try
            {
                string folderPath = txtRootFolder.Text.Trim();
                if (!String.IsNullOrEmpty(folderPath))
                {
                    if(Directory.Exists(folderPath))
                    {
                        Process.Start(folderPath);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same steps as btnOpenInput_Click, for the archive folder.
        /// </summary>
        private void btnOpenArch_Click(object sender, EventArgs e)
        {
            try
            {
                string folderPath = txtArchiveFolder.Text.Trim();
                if (!String.IsNullOrEmpty(folderPath))
                {
                    if(Directory.Exists(folderPath))
                    {
                        Process.Start(folderPath);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same steps as btnOpenInput_Click, for the error folder.
        /// </summary>
        private void btnOpenErr_Click(object sender, EventArgs e)
        {
            try
            {
                string folderPath = txtErrorFolder.Text.Trim();
                if (!String.IsNullOrEmpty(folderPath))
                {
                    if(Directory.Exists(folderPath))
                    {
                        Process.Start(folderPath);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// With automatic list creation at start checked, the manual create and edit buttons are
        /// disabled. OnLoad's assignment raises this handler whenever it changes the checked state.
        /// </summary>
        private void checkBoxAuto_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonCreateList.Enabled = !checkBoxAuto.Checked;
            this.buttonEditList.Enabled = !checkBoxAuto.Checked;
        }

        /// <summary>
        /// Uses the saved input folder from App.Settings, not the text box, so an unsaved folder
        /// edit has no effect here.
        /// </summary>
        private void buttonCreateList_Click(object sender, EventArgs e)
        {
            string printersListPath = Path.Combine(App.Settings.Folders[0].Path, "printers.pnames");
            // An existing list is overwritten only after a warning whose default button is No.
            if(File.Exists(printersListPath))
            {
                if(MessageBox.Show(this, Resources.msgList, Resources.warn, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }
            App.WriteInstalledPrintersToFolder(App.Settings.Folders[0].Path, App.GetInstalledPrinters());
        }

        /// <summary>
        /// Each line of printers.pnames holds a printer name and a user field split at the first
        /// tab. For example, HP1, tab, PC01 gives name HP1 and user PC01. Lines with no tab, or
        /// with a tab first, are skipped.
        /// </summary>
        private void buttonEditList_Click(object sender, EventArgs e)
        {
            try
            {
                string printersListPath = Path.Combine(App.Settings.Folders[0].Path, "printers.pnames");
                List<string> nameList = new List<string>();
                Dictionary<string, string> userDict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                string[] lines = File.ReadAllLines(printersListPath);
                foreach (string line in lines)
                {
                    int index = line.IndexOf('\t');
                    if (index > 0)
                    {
                        nameList.Add(line.Substring(0, index));
                        // line.Remove(index) gives the same name as the substring above. A name
                        // listed twice stays twice in nameList, while the case-insensitive
                        // dictionary keeps the later user.
                        userDict[line.Remove(index)] = line.Substring(index + 1);
                    }
                }
                using (EditPrintersList dlg = new EditPrintersList())
                {
                    dlg.Printers = nameList.ToArray();
                    // On OK the file is rewritten from the edited names: known names keep their
                    // user field, and new names get the local machine name. Cancel leaves the file
                    // untouched, and a missing file or I/O error ends in the catch.
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        List<string> lstNew = new List<string>();
                        foreach (string nm in dlg.Printers)
                        {
                            string userName;
                            if (userDict.TryGetValue(nm, out userName))
                            {
                                lstNew.Add(nm + "\t" + userName);
                            }
                            else
                            {
                                lstNew.Add(nm + "\t" + Environment.MachineName);
                            }
                        }
                        File.WriteAllLines(printersListPath, lstNew.ToArray());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The custom scale value can be edited only while its radio button is checked.
        /// </summary>
        private void radioButtonScale_CheckedChanged(object sender, EventArgs e)
        {
            this.numericUpDownScale.Enabled = radioButtonScale.Checked;
        }

        /// <summary>
        /// Engine 1 enables custom scale and maximum DPI, engine 2 enables custom scale only, and
        /// any other index enables neither. Under another engine, a checked custom scale switches
        /// to fit. The last line overrides the chained assignment, so the scale box is enabled only
        /// when custom scale is checked.
        /// </summary>
        private void cmbEngine_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool isPPL = cmbEngine.SelectedIndex == 1;
            bool isMuPDF = cmbEngine.SelectedIndex == 2;
            this.radioButtonScale.Enabled = this.numericUpDownScale.Enabled = isPPL | isMuPDF;
            this.labelMaxDPI.Enabled = this.updMaxDPI.Enabled = isPPL;
            if(!isPPL && !isMuPDF)
            {
                if(this.radioButtonScale.Checked)
                {
                    radioButtonFit.Checked = true;
                    radioButtonScale.Checked = false;
                }
            }
            this.numericUpDownScale.Enabled = radioButtonScale.Checked;
        }

        /// <summary>
        /// Rebuilds cmbTray from the selected printer's paper sources and selects the one whose raw
        /// kind equals the printer's default source, or else the first. The finally block enables
        /// the list and its label only for more than one tray, so a single tray, or an empty list
        /// after an error, leaves them disabled.
        /// </summary>
        private void cmbPrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.cmbTray.Items.Clear();
                System.Drawing.Printing.PrinterSettings prnSet = new System.Drawing.Printing.PrinterSettings();
                prnSet.PrinterName = cmbPrinters.Text;
                foreach(System.Drawing.Printing.PaperSource ps in prnSet.PaperSources)
                {
                    PS item = new PS() { Name = ps.SourceName, Kind = ps.RawKind };
                    int index = cmbTray.Items.Add(item);
                    if(ps.RawKind == prnSet.DefaultPageSettings.PaperSource.RawKind)
                    {
                        cmbTray.SelectedIndex = index;
                    }
                }
                if (cmbTray.SelectedIndex < 0 && cmbTray.Items.Count > 0)
                    cmbTray.SelectedIndex = 0;
            }
            catch
            {
            }
            finally
            {
                cmbTray.Enabled = labelPaperTry.Enabled = cmbTray.Items.Count > 1;
            }
        }
        
        #region Auto generated code
        /// <summary>
        /// Paper source entry for cmbTray that pairs the source name with its raw kind;
        /// SaveSettings stores both and OnLoad matches on both.
        /// </summary>
        class PS
        {
            public string Name { get; set; }
            public int Kind { get; set; }

            public PS()
            {
            }

            /// <summary>
            /// The combo box displays items by ToString, so the tray name is the visible text.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the tray icon and its context menu, which InitializeComponent
            // created with it.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mailToolStrip = new System.Windows.Forms.ToolStrip();
            this.btnStartService = new System.Windows.Forms.ToolStripButton();
            this.btnStopService = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSaveSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnInfo = new System.Windows.Forms.ToolStripButton();
            this.btnLog = new System.Windows.Forms.ToolStripButton();
            this.groupHeaderControl1 = new NETCommon.UI.Controls.GroupHeaderControl();
            this.txtRootFolder = new System.Windows.Forms.TextBox();
            this.btnRootFolder = new System.Windows.Forms.Button();
            this.fileFolderBrowserExtension1 = new NETCommon.FileFolderBrowserExtension();
            this.groupHeaderControl2 = new NETCommon.UI.Controls.GroupHeaderControl();
            this.btnServiceAccount = new System.Windows.Forms.Button();
            this.groupHeaderControl3 = new NETCommon.UI.Controls.GroupHeaderControl();
            this.cmbPrinters = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnArchiveFolder = new System.Windows.Forms.Button();
            this.txtArchiveFolder = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnErrorFolder = new System.Windows.Forms.Button();
            this.txtErrorFolder = new System.Windows.Forms.TextBox();
            this.fileFolderBrowserExtension2 = new NETCommon.FileFolderBrowserExtension();
            this.fileFolderBrowserExtension3 = new NETCommon.FileFolderBrowserExtension();
            this.nif = new System.Windows.Forms.NotifyIcon(this.components);
            this.ctxTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuStartService = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStopService = new System.Windows.Forms.ToolStripMenuItem();
            this.aToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.aToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOpenErr = new System.Windows.Forms.Button();
            this.btnOpenArch = new System.Windows.Forms.Button();
            this.btnOpenInput = new System.Windows.Forms.Button();
            this.groupHeaderControl4 = new NETCommon.UI.Controls.GroupHeaderControl();
            this.cmbSuccessAction = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbErrorAction = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxAuto = new System.Windows.Forms.CheckBox();
            this.buttonEditList = new System.Windows.Forms.Button();
            this.buttonCreateList = new System.Windows.Forms.Button();
            this.radioButtonFit = new System.Windows.Forms.RadioButton();
            this.radioButtonActual = new System.Windows.Forms.RadioButton();
            this.radioButtonShrink = new System.Windows.Forms.RadioButton();
            this.radioButtonScale = new System.Windows.Forms.RadioButton();
            this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.radioButtonAuto = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxLog = new System.Windows.Forms.CheckBox();
            this.labelMaxDPI = new System.Windows.Forms.Label();
            this.updMaxDPI = new System.Windows.Forms.NumericUpDown();
            this.updTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbEngine = new System.Windows.Forms.ComboBox();
            this.cmbTray = new System.Windows.Forms.ComboBox();
            this.labelPaperTry = new System.Windows.Forms.Label();
            this.updCopies = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.chkGrayscalePrinting = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.mailToolStrip.SuspendLayout();
            this.ctxTray.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updMaxDPI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // mailToolStrip
            // 
            resources.ApplyResources(this.mailToolStrip, "mailToolStrip");
            this.mailToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mailToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mailToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnStartService,
            this.btnStopService,
            this.toolStripButton3,
            this.toolStripSeparator1,
            this.btnSaveSettings,
            this.toolStripSeparator2,
            this.btnInfo,
            this.btnLog});
            this.mailToolStrip.Name = "mailToolStrip";
            // 
            // btnStartService
            // 
            resources.ApplyResources(this.btnStartService, "btnStartService");
            this.btnStartService.Image = global::Pdf2PrintServiceUI.Properties.Resources.media_play;
            this.btnStartService.Name = "btnStartService";
            this.btnStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // btnStopService
            // 
            resources.ApplyResources(this.btnStopService, "btnStopService");
            this.btnStopService.Image = global::Pdf2PrintServiceUI.Properties.Resources.media_stop;
            this.btnStopService.Name = "btnStopService";
            this.btnStopService.Click += new System.EventHandler(this.btnStopService_Click);
            // 
            // toolStripButton3
            // 
            resources.ApplyResources(this.toolStripButton3, "toolStripButton3");
            this.toolStripButton3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton3.Image = global::Pdf2PrintServiceUI.Properties.Resources.close;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // btnSaveSettings
            // 
            resources.ApplyResources(this.btnSaveSettings, "btnSaveSettings");
            this.btnSaveSettings.Image = global::Pdf2PrintServiceUI.Properties.Resources.floppy_disk;
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // btnInfo
            // 
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnInfo.Image = global::Pdf2PrintServiceUI.Properties.Resources.about;
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // btnLog
            // 
            resources.ApplyResources(this.btnLog, "btnLog");
            this.btnLog.Image = global::Pdf2PrintServiceUI.Properties.Resources.scroll_view;
            this.btnLog.Name = "btnLog";
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
            // 
            // groupHeaderControl1
            // 
            resources.ApplyResources(this.groupHeaderControl1, "groupHeaderControl1");
            this.groupHeaderControl1.Name = "groupHeaderControl1";
            // 
            // txtRootFolder
            // 
            resources.ApplyResources(this.txtRootFolder, "txtRootFolder");
            this.txtRootFolder.Name = "txtRootFolder";
            // 
            // btnRootFolder
            // 
            resources.ApplyResources(this.btnRootFolder, "btnRootFolder");
            this.btnRootFolder.Name = "btnRootFolder";
            this.btnRootFolder.UseVisualStyleBackColor = true;
            // 
            // fileFolderBrowserExtension1
            // 
            this.fileFolderBrowserExtension1.Button = this.btnRootFolder;
            this.fileFolderBrowserExtension1.Filter = "";
            this.fileFolderBrowserExtension1.TextBox = this.txtRootFolder;
            this.fileFolderBrowserExtension1.Type = NETCommon.FileFolderBrowserExtensionType.OpenFolder;
            // 
            // groupHeaderControl2
            // 
            resources.ApplyResources(this.groupHeaderControl2, "groupHeaderControl2");
            this.groupHeaderControl2.Name = "groupHeaderControl2";
            // 
            // btnServiceAccount
            // 
            resources.ApplyResources(this.btnServiceAccount, "btnServiceAccount");
            this.btnServiceAccount.Name = "btnServiceAccount";
            this.btnServiceAccount.UseVisualStyleBackColor = true;
            this.btnServiceAccount.Click += new System.EventHandler(this.btnServiceAccount_Click);
            // 
            // groupHeaderControl3
            // 
            resources.ApplyResources(this.groupHeaderControl3, "groupHeaderControl3");
            this.groupHeaderControl3.Name = "groupHeaderControl3";
            // 
            // cmbPrinters
            // 
            resources.ApplyResources(this.cmbPrinters, "cmbPrinters");
            this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinters.FormattingEnabled = true;
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.SelectedIndexChanged += new System.EventHandler(this.cmbPrinters_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnArchiveFolder
            // 
            resources.ApplyResources(this.btnArchiveFolder, "btnArchiveFolder");
            this.btnArchiveFolder.Name = "btnArchiveFolder";
            this.btnArchiveFolder.UseVisualStyleBackColor = true;
            // 
            // txtArchiveFolder
            // 
            resources.ApplyResources(this.txtArchiveFolder, "txtArchiveFolder");
            this.txtArchiveFolder.Name = "txtArchiveFolder";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnErrorFolder
            // 
            resources.ApplyResources(this.btnErrorFolder, "btnErrorFolder");
            this.btnErrorFolder.Name = "btnErrorFolder";
            this.btnErrorFolder.UseVisualStyleBackColor = true;
            // 
            // txtErrorFolder
            // 
            resources.ApplyResources(this.txtErrorFolder, "txtErrorFolder");
            this.txtErrorFolder.Name = "txtErrorFolder";
            // 
            // fileFolderBrowserExtension2
            // 
            this.fileFolderBrowserExtension2.Button = this.btnArchiveFolder;
            this.fileFolderBrowserExtension2.Filter = "";
            this.fileFolderBrowserExtension2.TextBox = this.txtArchiveFolder;
            this.fileFolderBrowserExtension2.Type = NETCommon.FileFolderBrowserExtensionType.OpenFolder;
            // 
            // fileFolderBrowserExtension3
            // 
            this.fileFolderBrowserExtension3.Button = this.btnErrorFolder;
            this.fileFolderBrowserExtension3.Filter = "";
            this.fileFolderBrowserExtension3.TextBox = this.txtErrorFolder;
            this.fileFolderBrowserExtension3.Type = NETCommon.FileFolderBrowserExtensionType.OpenFolder;
            // 
            // nif
            // 
            resources.ApplyResources(this.nif, "nif");
            this.nif.ContextMenuStrip = this.ctxTray;
            this.nif.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.nif_MouseDoubleClick);
            // 
            // ctxTray
            // 
            resources.ApplyResources(this.ctxTray, "ctxTray");
            this.ctxTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuStartService,
            this.mnuStopService,
            this.aToolStripMenuItem,
            this.mnuViewLog,
            this.aToolStripMenuItem1,
            this.mnuExit});
            this.ctxTray.Name = "ctxTray";
            // 
            // mnuStartService
            // 
            resources.ApplyResources(this.mnuStartService, "mnuStartService");
            this.mnuStartService.Name = "mnuStartService";
            // 
            // mnuStopService
            // 
            resources.ApplyResources(this.mnuStopService, "mnuStopService");
            this.mnuStopService.Name = "mnuStopService";
            // 
            // aToolStripMenuItem
            // 
            resources.ApplyResources(this.aToolStripMenuItem, "aToolStripMenuItem");
            this.aToolStripMenuItem.Name = "aToolStripMenuItem";
            // 
            // mnuViewLog
            // 
            resources.ApplyResources(this.mnuViewLog, "mnuViewLog");
            this.mnuViewLog.Name = "mnuViewLog";
            // 
            // aToolStripMenuItem1
            // 
            resources.ApplyResources(this.aToolStripMenuItem1, "aToolStripMenuItem1");
            this.aToolStripMenuItem1.Name = "aToolStripMenuItem1";
            // 
            // mnuExit
            // 
            resources.ApplyResources(this.mnuExit, "mnuExit");
            this.mnuExit.Name = "mnuExit";
            // 
            // btnOpenErr
            // 
            resources.ApplyResources(this.btnOpenErr, "btnOpenErr");
            this.btnOpenErr.Name = "btnOpenErr";
            this.btnOpenErr.UseVisualStyleBackColor = true;
            this.btnOpenErr.Click += new System.EventHandler(this.btnOpenErr_Click);
            // 
            // btnOpenArch
            // 
            resources.ApplyResources(this.btnOpenArch, "btnOpenArch");
            this.btnOpenArch.Name = "btnOpenArch";
            this.btnOpenArch.UseVisualStyleBackColor = true;
            this.btnOpenArch.Click += new System.EventHandler(this.btnOpenArch_Click);
            // 
            // btnOpenInput
            // 
            resources.ApplyResources(this.btnOpenInput, "btnOpenInput");
            this.btnOpenInput.Name = "btnOpenInput";
            this.btnOpenInput.UseVisualStyleBackColor = true;
            this.btnOpenInput.Click += new System.EventHandler(this.btnOpenInput_Click);
            // 
            // groupHeaderControl4
            // 
            resources.ApplyResources(this.groupHeaderControl4, "groupHeaderControl4");
            this.groupHeaderControl4.Name = "groupHeaderControl4";
            // 
            // cmbSuccessAction
            // 
            resources.ApplyResources(this.cmbSuccessAction, "cmbSuccessAction");
            this.cmbSuccessAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSuccessAction.FormattingEnabled = true;
            this.cmbSuccessAction.Items.AddRange(new object[] {
            resources.GetString("cmbSuccessAction.Items"),
            resources.GetString("cmbSuccessAction.Items1")});
            this.cmbSuccessAction.Name = "cmbSuccessAction";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cmbErrorAction
            // 
            resources.ApplyResources(this.cmbErrorAction, "cmbErrorAction");
            this.cmbErrorAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbErrorAction.FormattingEnabled = true;
            this.cmbErrorAction.Items.AddRange(new object[] {
            resources.GetString("cmbErrorAction.Items"),
            resources.GetString("cmbErrorAction.Items1")});
            this.cmbErrorAction.Name = "cmbErrorAction";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // checkBoxAuto
            // 
            resources.ApplyResources(this.checkBoxAuto, "checkBoxAuto");
            this.checkBoxAuto.Name = "checkBoxAuto";
            this.checkBoxAuto.UseVisualStyleBackColor = true;
            this.checkBoxAuto.CheckedChanged += new System.EventHandler(this.checkBoxAuto_CheckedChanged);
            // 
            // buttonEditList
            // 
            resources.ApplyResources(this.buttonEditList, "buttonEditList");
            this.buttonEditList.Name = "buttonEditList";
            this.buttonEditList.UseVisualStyleBackColor = true;
            this.buttonEditList.Click += new System.EventHandler(this.buttonEditList_Click);
            // 
            // buttonCreateList
            // 
            resources.ApplyResources(this.buttonCreateList, "buttonCreateList");
            this.buttonCreateList.Name = "buttonCreateList";
            this.buttonCreateList.UseVisualStyleBackColor = true;
            this.buttonCreateList.Click += new System.EventHandler(this.buttonCreateList_Click);
            // 
            // radioButtonFit
            // 
            resources.ApplyResources(this.radioButtonFit, "radioButtonFit");
            this.radioButtonFit.Name = "radioButtonFit";
            this.radioButtonFit.TabStop = true;
            this.radioButtonFit.UseVisualStyleBackColor = true;
            // 
            // radioButtonActual
            // 
            resources.ApplyResources(this.radioButtonActual, "radioButtonActual");
            this.radioButtonActual.Name = "radioButtonActual";
            this.radioButtonActual.TabStop = true;
            this.radioButtonActual.UseVisualStyleBackColor = true;
            // 
            // radioButtonShrink
            // 
            resources.ApplyResources(this.radioButtonShrink, "radioButtonShrink");
            this.radioButtonShrink.Name = "radioButtonShrink";
            this.radioButtonShrink.TabStop = true;
            this.radioButtonShrink.UseVisualStyleBackColor = true;
            // 
            // radioButtonScale
            // 
            resources.ApplyResources(this.radioButtonScale, "radioButtonScale");
            this.radioButtonScale.Name = "radioButtonScale";
            this.radioButtonScale.TabStop = true;
            this.radioButtonScale.UseVisualStyleBackColor = true;
            this.radioButtonScale.CheckedChanged += new System.EventHandler(this.radioButtonScale_CheckedChanged);
            // 
            // numericUpDownScale
            // 
            resources.ApplyResources(this.numericUpDownScale, "numericUpDownScale");
            this.numericUpDownScale.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownScale.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownScale.Name = "numericUpDownScale";
            this.numericUpDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            this.radioButtonLandscape.TabStop = true;
            this.radioButtonLandscape.UseVisualStyleBackColor = true;
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            this.radioButtonPortrait.TabStop = true;
            this.radioButtonPortrait.UseVisualStyleBackColor = true;
            // 
            // radioButtonAuto
            // 
            resources.ApplyResources(this.radioButtonAuto, "radioButtonAuto");
            this.radioButtonAuto.Name = "radioButtonAuto";
            this.radioButtonAuto.TabStop = true;
            this.radioButtonAuto.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.radioButtonAuto);
            this.panel1.Controls.Add(this.radioButtonLandscape);
            this.panel1.Controls.Add(this.radioButtonPortrait);
            this.panel1.Name = "panel1";
            // 
            // checkBoxLog
            // 
            resources.ApplyResources(this.checkBoxLog, "checkBoxLog");
            this.checkBoxLog.Name = "checkBoxLog";
            this.checkBoxLog.UseVisualStyleBackColor = true;
            // 
            // labelMaxDPI
            // 
            resources.ApplyResources(this.labelMaxDPI, "labelMaxDPI");
            this.labelMaxDPI.Name = "labelMaxDPI";
            // 
            // updMaxDPI
            // 
            resources.ApplyResources(this.updMaxDPI, "updMaxDPI");
            this.updMaxDPI.Maximum = new decimal(new int[] {
            1200,
            0,
            0,
            0});
            this.updMaxDPI.Name = "updMaxDPI";
            // 
            // updTimeout
            // 
            resources.ApplyResources(this.updTimeout, "updTimeout");
            this.updTimeout.Maximum = new decimal(new int[] {
            1800,
            0,
            0,
            0});
            this.updTimeout.Name = "updTimeout";
            // 
            // labelTimeout
            // 
            resources.ApplyResources(this.labelTimeout, "labelTimeout");
            this.labelTimeout.Name = "labelTimeout";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // cmbEngine
            // 
            resources.ApplyResources(this.cmbEngine, "cmbEngine");
            this.cmbEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEngine.FormattingEnabled = true;
            this.cmbEngine.Items.AddRange(new object[] {
            resources.GetString("cmbEngine.Items"),
            resources.GetString("cmbEngine.Items1"),
            resources.GetString("cmbEngine.Items2")});
            this.cmbEngine.Name = "cmbEngine";
            this.cmbEngine.SelectedIndexChanged += new System.EventHandler(this.cmbEngine_SelectedIndexChanged);
            // 
            // cmbTray
            // 
            resources.ApplyResources(this.cmbTray, "cmbTray");
            this.cmbTray.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTray.FormattingEnabled = true;
            this.cmbTray.Name = "cmbTray";
            // 
            // labelPaperTry
            // 
            resources.ApplyResources(this.labelPaperTry, "labelPaperTry");
            this.labelPaperTry.Name = "labelPaperTry";
            // 
            // updCopies
            // 
            resources.ApplyResources(this.updCopies, "updCopies");
            this.updCopies.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.updCopies.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.updCopies.Name = "updCopies";
            this.updCopies.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // chkGrayscalePrinting
            // 
            resources.ApplyResources(this.chkGrayscalePrinting, "chkGrayscalePrinting");
            this.chkGrayscalePrinting.Name = "chkGrayscalePrinting";
            this.chkGrayscalePrinting.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // txtRange
            // 
            resources.ApplyResources(this.txtRange, "txtRange");
            this.txtRange.Name = "txtRange";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtRange);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.chkGrayscalePrinting);
            this.Controls.Add(this.updCopies);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.labelPaperTry);
            this.Controls.Add(this.cmbTray);
            this.Controls.Add(this.cmbEngine);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.updTimeout);
            this.Controls.Add(this.labelTimeout);
            this.Controls.Add(this.updMaxDPI);
            this.Controls.Add(this.labelMaxDPI);
            this.Controls.Add(this.checkBoxLog);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.numericUpDownScale);
            this.Controls.Add(this.radioButtonScale);
            this.Controls.Add(this.radioButtonShrink);
            this.Controls.Add(this.radioButtonActual);
            this.Controls.Add(this.radioButtonFit);
            this.Controls.Add(this.buttonEditList);
            this.Controls.Add(this.buttonCreateList);
            this.Controls.Add(this.checkBoxAuto);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbErrorAction);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbSuccessAction);
            this.Controls.Add(this.groupHeaderControl4);
            this.Controls.Add(this.btnOpenErr);
            this.Controls.Add(this.btnOpenArch);
            this.Controls.Add(this.btnOpenInput);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnErrorFolder);
            this.Controls.Add(this.txtErrorFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnArchiveFolder);
            this.Controls.Add(this.txtArchiveFolder);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbPrinters);
            this.Controls.Add(this.groupHeaderControl3);
            this.Controls.Add(this.btnServiceAccount);
            this.Controls.Add(this.groupHeaderControl2);
            this.Controls.Add(this.btnRootFolder);
            this.Controls.Add(this.txtRootFolder);
            this.Controls.Add(this.groupHeaderControl1);
            this.Controls.Add(this.mailToolStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.mailToolStrip.ResumeLayout(false);
            this.mailToolStrip.PerformLayout();
            this.ctxTray.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updMaxDPI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updCopies)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
#endregion
}
