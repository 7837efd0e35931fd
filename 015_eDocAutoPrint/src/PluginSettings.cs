/*
 * Dialog for managing the auto-print profiles of one printer: a drop-down of profile names,
 * buttons to create, copy, rename and delete them, and an embedded qPrint.Config control holding
 * the profile's settings. Each profile is stored as an XML file in MyUtils.profilesFolder and as
 * config1 settings saved under pluginTitle + "_" + profile name. The RegGenParams passed in keeps
 * the current profile and the allow-select flag in the registry. Edits to the check box or to
 * config1 set isDirty, and SaveDirty flushes the flag, asks whether to keep the edits and writes
 * the XML. The Load handler reads the current profile and the names from printParams, so the
 * constructor that stores it must be used.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using qPrint;

using System.Xml; //Used to create the XML docs where profiles are saved.
using System.Diagnostics;
using System.Reflection;

using System.ComponentModel;
using System.Drawing;

namespace eDocAutoPrint
{
    public class PluginSettings : Form
    {
        RegGenParams printParams;
        /// <summary>
        /// Records which button closed the form; it stays btClose unless OK, or Cancel in
        /// configuration mode, was used.
        /// </summary>
        public int lastButton = (int)ButtonClick.btClose;
        /// <summary>
        /// Set by the check box and by config1 changes, and cleared after saves, loads and profile
        /// switches, so the save prompt covers only edits made since then.
        /// </summary>
        bool isDirty;

        /// <summary>
        /// Configuration mode: Cancel is hidden, OK is labelled Close, and closing through Cancel
        /// still saves.
        /// </summary>
        bool bIsConfig;

        private IContainer components;
        private GroupBox groupBox4;
        private CheckBox cbSelectProfile;
        private Button btNew;
        private Button btRename;
        private Button btDelete;
        private Button btCopy;
        private ComboBox cbProfiles;
        private Label label10;
        private Button btOK;
        private Button btCancel;
        private Button bActivate;
        private qPrint.Config config1;

        public PluginSettings() {
            InitializeComponent();
        }
        /// <summary>
        /// The handle of pparent becomes the Parent control before the layout is built.
        /// Control.FromHandle gives null for a window that is not a control of this process, and
        /// any exception, such as one from a null pparent, is ignored so the form still opens.
        /// </summary>
        public PluginSettings(IWin32Window pparent, RegGenParams pParams, bool bConfig) {
            try {
                if (pparent.Handle != System.IntPtr.Zero)  this.Parent = Control.FromHandle(pparent.Handle);
            } catch { }
            this.InitializeComponent();
            this.WindowState = FormWindowState.Normal;			
			this.BringToFront();
            this.printParams = pParams;            
            this.bIsConfig = bConfig;
        }

        void SaveDirty(bool bShowMessage)
        {
            // The check box value and the registry are written on every call, even when nothing is
            // dirty; only the XML write depends on isDirty and, when bShowMessage is true, on the
            // user answering Yes.
            this.SavePrintParamsValues();
            this.printParams.SaveReg();

            if (!this.isDirty) return;

            DialogResult result = DialogResult.Yes;
            if (bShowMessage) 
                result = MessageBox.Show(Properties.Resources.saveTextProfile, Properties.Resources.messageBoxTitle, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes) SaveXml();
            this.isDirty = false;
        }

        void SavePrintParamsValues() {
            this.printParams.bAllowSelectProfile = this.cbSelectProfile.Checked;
            if (this.printParams.currentProfile == "") return;
        }

        bool LoadXml( string xmlPath )
        {
            // A missing file is not an error: the caller gets false and the form keeps what it
            // shows.
            if (!File.Exists(xmlPath)) return false;

            XmlDocument xd = new XmlDocument();
            xd.Load(xmlPath);

            XmlElement doc = xd.DocumentElement;
            // Each child of the root must be an element, since the foreach casts every node to
            // XmlElement.
            foreach (XmlElement elem in doc.ChildNodes)
            {
                PrinterXMLNode node = new PrinterXMLNode();
                string name = "";

                if (elem.HasAttribute("Name"))
                {
                    if (elem.Attributes["Name"].Value != null)
                        name = elem.Attributes["Name"].Value;
                }
            }
            return true;
        }
        void AppendAttribute(XmlDocument xmlDoc, XmlElement elem, string name, string value)
        {
            try
            {
                // An attribute name that is not a valid XML name makes CreateAttribute throw; the
                // catch drops that attribute and leaves the element unchanged.
                XmlAttribute attr = xmlDoc.CreateAttribute(name);
                attr.Value = value;
                elem.Attributes.Append(attr);
            }
            catch { }
        }

        public void SaveXml()
        {
            // Trim removes the invalid profile characters only from the two ends of the name, so
            // any such characters inside it stay in the file name.
            string xmlPath = MyUtils.profilesFolder + "\\" + this.printParams.currentProfile.Trim(MyUtils.invalidProfileChars) + ".xml";

            XmlDocument xd = new XmlDocument();
            xd.AppendChild(xd.CreateElement("eDocAutoPrint"));
            xd.DocumentElement.SetAttribute("Profile", this.printParams.currentProfile.Trim(MyUtils.invalidProfileChars));
            XmlElement doc = xd.DocumentElement;

            // The XML file is written before the config1 settings, so a failure writing the file
            // throws before the settings are saved.
            xd.Save(xmlPath);

            // save params
            this.config1.SaveSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);
        }

        void FillProfileParams(string profileName)
        {
            // set params
            this.cbSelectProfile.Checked = this.printParams.bAllowSelectProfile;

            // load params
            LoadXml(MyUtils.GetProfileXmlPath(profileName, false));

            // Setting the check box above raises CheckedChanged, which marks the form dirty; this
            // undoes that.
            this.isDirty = false;

            // Settings are loaded for printParams.currentProfile, not for profileName, so callers
            // must have set currentProfile for the form to show a single profile.
            this.config1.LoadSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);
        }

        private void btNew_Click(object sender, EventArgs e)
        {
            // Edits to the profile being left are offered for saving before the dialog opens.
            if (this.isDirty) {
                this.SaveDirty(true);
                this.isDirty = false;
            }
            
            SaveProfile dg = new SaveProfile();
            dg.Text = Properties.Resources.TitleNewProfile;
            for (int i = 0; i < this.cbProfiles.Items.Count; i++)
                 dg.AddProfile(this.cbProfiles.Items[i].ToString());
            if (dg.ShowDialog() == DialogResult.OK )
            {
                // currentProfile still names the old profile here, so config1 gets the old
                // profile's settings until the reload after currentProfile changes.
                FillProfileParams(dg.ProfileName);
                this.isDirty = false;
                this.printParams.currentProfile = dg.ProfileName;
                // Selecting the new item raises SelectedIndexChanged, which finds currentProfile
                // already equal to the new name, so it only saves the registry and enables Rename
                // and Delete.
                this.cbProfiles.SelectedIndex = this.cbProfiles.Items.Add(dg.ProfileName);  
                // Reloads config1 now that currentProfile names the new profile, replacing the
                // settings of the previous one.
                this.config1.LoadSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);
                // Writes the file and settings of the new profile.
                this.SaveXml();
            }
        }

        private void PrintSettings_Load(object sender, EventArgs e)
        {
            this.bActivate.Visible = true;

            this.config1.LoadSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);

            // In configuration mode OK takes Cancel's place and is labelled Close.
            if (this.bIsConfig)
            {
                this.btCancel.Visible = false;
                this.btOK.Left = this.btCancel.Left;
                this.btOK.Text = Properties.Resources.TitleBtClose;
            }

            this.WindowState = FormWindowState.Normal;
            this.BringToFront();
      
            // Loads the check box, the XML and config1 for the current profile before the
            // drop-down is filled.
            FillProfileParams(this.printParams.currentProfile);
            this.isDirty = false;

            // Setting SelectedIndex below raises SelectedIndexChanged, which saves the registry
            // and sets Rename and Delete for the matched profile; if no name matches, nothing is
            // selected and both buttons keep their designer state.
            foreach (string profileName in this.printParams.profilesNames)
            {
                int indx = this.cbProfiles.Items.Add(profileName);
                if (MyUtils.StringsAreEquals(profileName, this.printParams.currentProfile))
                        this.cbProfiles.SelectedIndex = indx;
            }

            this.isDirty = false;
            // The printer name is appended to the title, so "Settings" becomes "Settings -
            // Printer1".
            Text += " - " + MyUtils.argPrinter; 
        }

        private void btCopy_Click(object sender, EventArgs e)
        {
            if (this.isDirty) {
                this.SaveDirty(true);
                this.isDirty = false;
            }

            if (this.cbProfiles.SelectedIndex < 0) return;
            string profName = this.cbProfiles.SelectedItem.ToString();

            string xmlOrigPath = MyUtils.GetProfileXmlPath(profName, true);
            // An empty path from GetProfileXmlPath means there is no file to copy, so the copy
            // stops here.
            if (xmlOrigPath == "") return;

            SaveProfile dg = new SaveProfile();
            dg.Text = Properties.Resources.TitleCopyProfile;
            for (int i = 0; i < this.cbProfiles.Items.Count; i++)
                 dg.AddProfile(this.cbProfiles.Items[i].ToString());
            // File.Copy is called without overwrite, so it throws when the target file already
            // exists and nothing after it runs.
            if (dg.ShowDialog() == DialogResult.OK )
            {
                // Copy file and change profile
                System.IO.File.Copy(xmlOrigPath, MyUtils.GetProfileXmlPath(dg.ProfileName, false));
                profName = dg.ProfileName;
                // config1 still holds the source profile's settings, so saving them under the new
                // name copies them.
                this.config1.SaveSettings(Properties.Resources.pluginTitle + "_" + profName);

                FillProfileParams(dg.ProfileName);
                // Selecting the new item raises SelectedIndexChanged, which makes the copy current
                // and reloads it.
                this.cbProfiles.SelectedIndex = this.cbProfiles.Items.Add(dg.ProfileName);
                this.printParams.currentProfile = profName;
                this.printParams.SaveReg();
                this.isDirty = false;
            }
        }
        
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.lastButton = (int)ButtonClick.btOK;
            // Saves without asking; the config1 save that follows writes the settings even when
            // nothing was marked dirty.
            this.SaveDirty(false);
            this.config1.SaveSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);

            this.DialogResult = DialogResult.OK;
            Close();
        }
        private void cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before currentProfile changes, so the prompt and the XML write concern the
            // profile being left.
            this.SaveDirty(true);

            if (!MyUtils.StringsAreEquals(this.printParams.currentProfile, this.cbProfiles.SelectedItem.ToString()))
            {
                this.printParams.currentProfile = this.cbProfiles.SelectedItem.ToString();
                FillProfileParams(this.printParams.currentProfile);
            }

            // The default profile can be neither renamed nor deleted.
            if (MyUtils.StringsAreEquals(this.printParams.currentProfile, MyUtils.defaultProfileName))
            {
                this.btRename.Enabled = false;
                this.btDelete.Enabled = false;
            }
            else
            {
                this.btRename.Enabled = true;
                this.btDelete.Enabled = true;
            }
            this.isDirty = false;
        }

        private void btRename_Click(object sender, EventArgs e)
        {
            if (this.isDirty) {
                this.SaveDirty(true);
                this.isDirty = false;
            }

            if (this.cbProfiles.SelectedIndex < 0) return;

            SaveProfile dg = new SaveProfile();
            dg.Text = Properties.Resources.TitleRenameProfile;
            for (int i = 0; i < this.cbProfiles.Items.Count; i++)
                 dg.AddProfile(this.cbProfiles.Items[i].ToString());

            // The old name and file path are read before the dialog, so they refer to the profile
            // selected when Rename was clicked.
            string oldProfName = this.cbProfiles.SelectedItem.ToString();
            string xmlOrigPath = MyUtils.GetProfileXmlPath( oldProfName, true);

            if (dg.ShowDialog() == DialogResult.OK )
            {
                // Delete Reg
                try
                {
                    // Removes the registry entry of the old name. A missing regPath key gives a
                    // null prnKey, and DeleteSubKey throws for a missing subkey; both errors are
                    // ignored.
                    using (RegistryKey prnKey = Registry.CurrentUser.OpenSubKey(MyUtils.regPath, true))
                    {
                        prnKey.DeleteSubKey(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);
                    }
                }
                catch { }

                // currentProfile changes before config1 is saved, so the settings end up under the
                // new name.
                this.printParams.currentProfile = dg.ProfileName;
                // move old file
                if (xmlOrigPath != "")
                    System.IO.File.Move(xmlOrigPath, MyUtils.GetProfileXmlPath(dg.ProfileName, false));

                // config1 still holds the old profile's settings, which are saved here under the
                // new name; the file above is moved only when the old path is non-empty.
                this.config1.SaveSettings(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);

                // The first item equal to the old name under MyUtils.StringsAreEquals is replaced
                // in place, so it keeps its position in the list.
                for (int i = 0; i < this.cbProfiles.Items.Count; i++)
                    if (MyUtils.StringsAreEquals(this.cbProfiles.Items[i].ToString(), oldProfName))
                        {
                            this.cbProfiles.Items[i] = dg.ProfileName;
                            break;
                        }

                this.printParams.currentProfile = dg.ProfileName;

                this.printParams.SaveReg();
            }
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            // Nothing is deleted without a selection, and the default profile is never deleted.
            if (this.cbProfiles.SelectedIndex < 0) return;
            if (MyUtils.StringsAreEquals(this.printParams.currentProfile, MyUtils.defaultProfileName)) return;

            // Button2 makes No the default answer.
            if (MessageBox.Show(Properties.Resources.deleteProfile + " \"" + this.printParams.currentProfile + "\"", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {

                string fileName = MyUtils.profilesFolder + "\\" + this.printParams.currentProfile.Trim(MyUtils.invalidProfileChars) + ".xml";
                if (File.Exists(fileName))
                {
                    try
                    {
                        // The registry subkey is deleted only after the file delete succeeds; a
                        // failed file delete is shown to the user and leaves both in place.
                        File.Delete(fileName);
                        // Delete Reg
                        try
                        {
                            using (RegistryKey prnKey = Registry.CurrentUser.OpenSubKey(MyUtils.regPath, true))
                            {
                                prnKey.DeleteSubKey(Properties.Resources.pluginTitle + "_" + this.printParams.currentProfile);
                            }
                        }
                        catch { }
                    }
                    catch ( Exception exc) {
                        MessageBox.Show( exc.Message );
                    }
                }
                this.isDirty = false;
                // The item leaves the list even when no file existed or the delete failed.
                this.cbProfiles.Items.RemoveAt(this.cbProfiles.SelectedIndex);
                if ( this.cbProfiles.Items.Count > 0)
                {   
                    // Selecting the first remaining profile raises SelectedIndexChanged, which
                    // makes it current and loads it; with an empty list, currentProfile keeps the
                    // deleted name.
                    this.cbProfiles.SelectedIndex = 0;
                    this.printParams.currentProfile = this.cbProfiles.SelectedItem.ToString();
                }
                // currentProfile is written to the registry whichever branch ran.
                this.printParams.SaveReg();
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // In configuration mode Cancel counts as OK and saves without asking; otherwise
            // nothing is saved.
            if (this.bIsConfig)
            {
                this.lastButton = (int)ButtonClick.btOK;
                this.SaveDirty(false);
                this.DialogResult = DialogResult.OK;
            }
            else 
                this.DialogResult = DialogResult.Cancel;

            Close();
        }

        private void btAddPrinter_Click(object sender, EventArgs e)
        {
        }

        private void cbSelectProfile_CheckedChanged(object sender, EventArgs e)
        {
            this.isDirty = true;
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            // Saves without asking and closes, leaving DialogResult as it is.
            this.SaveDirty(false);
            Close();
        }

        private void PrintSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void bActivate_Click(object sender, EventArgs e)
        {
            try
            {
                // LicMan.exe is looked for in the folder of the process's entry assembly, not in
                // the folder of this assembly.
                string aDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location).TrimEnd('\\');

                string path = aDir + "\\LicMan.exe";
                if (!File.Exists(path))
                {
                    string msg = Properties.Resources.LicManMissing;
                    MessageBox.Show(this.Parent, msg );
                    return;
                }
                // Any failure, including a failed launch, is ignored.
                Process.Start(path);
            }
            catch { }
        }

        private void config1_ConfigChanged()
        {
            // Any change in config1 marks the profile dirty, so the next switch or save can offer
            // to keep it.
            this.isDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PluginSettings));
            this.groupBox4 = new GroupBox();
            this.cbSelectProfile = new CheckBox();
            this.btNew = new Button();
            this.btRename = new Button();
            this.btDelete = new Button();
            this.btCopy = new Button();
            this.cbProfiles = new ComboBox();
            this.label10 = new Label();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.bActivate = new Button();
            this.config1 = new qPrint.Config();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = Color.Transparent;
            this.groupBox4.Controls.Add(this.cbSelectProfile);
            this.groupBox4.Controls.Add(this.btNew);
            this.groupBox4.Controls.Add(this.btRename);
            this.groupBox4.Controls.Add(this.btDelete);
            this.groupBox4.Controls.Add(this.btCopy);
            this.groupBox4.Controls.Add(this.cbProfiles);
            this.groupBox4.Controls.Add(this.label10);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // cbSelectProfile
            // 
            resources.ApplyResources(this.cbSelectProfile, "cbSelectProfile");
            this.cbSelectProfile.BackColor = Color.Transparent;
            this.cbSelectProfile.Name = "cbSelectProfile";
            this.cbSelectProfile.UseVisualStyleBackColor = false;
            this.cbSelectProfile.CheckedChanged += new EventHandler(this.cbSelectProfile_CheckedChanged);
            // 
            // btNew
            // 
            this.btNew.BackColor = Color.Transparent;
            resources.ApplyResources(this.btNew, "btNew");
            this.btNew.Name = "btNew";
            this.btNew.UseVisualStyleBackColor = false;
            this.btNew.Click += new EventHandler(this.btNew_Click);
            // 
            // btRename
            // 
            this.btRename.BackColor = Color.Transparent;
            resources.ApplyResources(this.btRename, "btRename");
            this.btRename.Name = "btRename";
            this.btRename.UseVisualStyleBackColor = false;
            this.btRename.Click += new EventHandler(this.btRename_Click);
            // 
            // btDelete
            // 
            this.btDelete.BackColor = Color.Transparent;
            resources.ApplyResources(this.btDelete, "btDelete");
            this.btDelete.Name = "btDelete";
            this.btDelete.UseVisualStyleBackColor = false;
            this.btDelete.Click += new EventHandler(this.btDelete_Click);
            // 
            // btCopy
            // 
            this.btCopy.BackColor = Color.Transparent;
            resources.ApplyResources(this.btCopy, "btCopy");
            this.btCopy.Name = "btCopy";
            this.btCopy.UseVisualStyleBackColor = false;
            this.btCopy.Click += new EventHandler(this.btCopy_Click);
            // 
            // cbProfiles
            // 
            this.cbProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProfiles.FormattingEnabled = true;
            resources.ApplyResources(this.cbProfiles, "cbProfiles");
            this.cbProfiles.Name = "cbProfiles";
            this.cbProfiles.SelectedIndexChanged += new EventHandler(this.cbProfiles_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // btOK
            // 
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.BackColor = Color.Transparent;
            this.btOK.Name = "btOK";
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.BackColor = Color.Transparent;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = false;
            this.btCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // bActivate
            // 
            resources.ApplyResources(this.bActivate, "bActivate");
            this.bActivate.Name = "bActivate";
            this.bActivate.UseVisualStyleBackColor = true;
            this.bActivate.Click += new EventHandler(this.bActivate_Click);
            // 
            // config1
            // 
            resources.ApplyResources(this.config1, "config1");
            this.config1.Name = "config1";
            this.config1.ConfigChanged += new qPrint.Config.ConfigChangedDelegate(this.config1_ConfigChanged);
            // 
            // PluginSettings
            // 
            this.AcceptButton = this.btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.config1);
            this.Controls.Add(this.bActivate);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PluginSettings";
            this.FormClosing += new FormClosingEventHandler(this.PrintSettings_FormClosing);
            this.Load += new EventHandler(this.PrintSettings_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
