using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace ImageProcessingLibrary
{
    /// <summary>
    /// Chooses the processing profile (an .ipx file in <see cref="ProfilesFolder"/>) and shows its
    /// steps; also offers the about line and the language choice of the hosting program.
    /// </summary>
    public class IPBatchControl : UserControl
    {
        const string ProfileExtension = ".ipx";

        readonly Label lblAbout = new Label();
        readonly ComboBox cbLang = new ComboBox();
        readonly SplitContainer split = new SplitContainer();
        readonly ListBox lbProfiles = new ListBox();
        readonly ListBox lbSteps = new ListBox();

        /// <summary>The current profile as read from its file.</summary>
        XmlDocument profile;

        public IPBatchControl()
        {
            lblAbout.Dock = DockStyle.Top;
            lblAbout.Visible = false;
            AssemblyName name = GetType().Assembly.GetName();
            lblAbout.Text = name.Name + " " + name.Version;

            cbLang.Dock = DockStyle.Top;
            cbLang.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLang.Items.AddRange(new object[] { "Auto", "English", "Deutsch" });
            cbLang.Visible = false;
            cbLang.SelectedIndexChanged += (s, e) => LangChanged?.Invoke(this, new LangEventArgs(cbLang.SelectedIndex));

            split.Dock = DockStyle.Fill;
            lbProfiles.Dock = DockStyle.Fill;
            lbProfiles.SelectedIndexChanged += (s, e) => LoadProfile();
            lbSteps.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(lbProfiles);
            split.Panel2.Controls.Add(lbSteps);

            Controls.Add(split);
            Controls.Add(cbLang);
            Controls.Add(lblAbout);
        }

        /// <summary>Raised when the user picks another language.</summary>
        public event EventHandler<LangEventArgs> LangChanged;

        /// <summary>While set, <see cref="SaveCurrentProfile"/> writes nothing.</summary>
        public bool SaveProfileSuspended { get; set; }

        string profilesFolder;

        /// <summary>The folder that holds the profile files.</summary>
        public string ProfilesFolder
        {
            get { return profilesFolder; }
            set
            {
                profilesFolder = value;
                ListProfiles();
            }
        }

        /// <summary>The name of the chosen profile (its file name without extension).</summary>
        public string CurrentProfile
        {
            get { return lbProfiles.SelectedItem as string; }
            set { lbProfiles.SelectedItem = value; }
        }

        /// <summary>
        /// Writes the profile "default" (deskew, then despeckle) unless it exists.
        /// </summary>
        public void CreateDefaultProfile()
        {
            string file = GetProfileFile("default");
            if (!File.Exists(file))
            {
                File.WriteAllText(file,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
                    "<Profile>\r\n" +
                    "  <Step Name=\"Deskew\" />\r\n" +
                    "  <Step Name=\"Despeckle\" />\r\n" +
                    "</Profile>\r\n");
            }
            ListProfiles();
        }

        /// <summary>
        /// Writes the current profile back to its file.
        /// </summary>
        public void SaveCurrentProfile()
        {
            if (SaveProfileSuspended || profile == null || CurrentProfile == null)
                return;
            profile.Save(GetProfileFile(CurrentProfile));
        }

        public void ShowAbout(bool show)
        {
            lblAbout.Visible = show;
        }

        /// <summary>
        /// Shows the language choice with <paramref name="lang"/> chosen (0 auto, 1 English, 2 German).
        /// </summary>
        public void ShowLang(int lang)
        {
            cbLang.SelectedIndex = lang >= 0 && lang < cbLang.Items.Count ? lang : 0;
            cbLang.Visible = true;
        }

        /// <summary>
        /// The layout of the profile view (the width of the profile list).
        /// </summary>
        public string GetViewerState()
        {
            return split.SplitterDistance.ToString(CultureInfo.InvariantCulture);
        }

        public void RestoreViewerState(string state)
        {
            int distance;
            if (int.TryParse(state, NumberStyles.Integer, CultureInfo.InvariantCulture, out distance) &&
                distance > 0 && distance < split.Width)
                split.SplitterDistance = distance;
        }

        string GetProfileFile(string name)
        {
            return Path.Combine(ProfilesFolder, name + ProfileExtension);
        }

        void ListProfiles()
        {
            string current = CurrentProfile;
            lbProfiles.Items.Clear();
            if (Directory.Exists(ProfilesFolder))
                foreach (string file in Directory.GetFiles(ProfilesFolder, "*" + ProfileExtension))
                    lbProfiles.Items.Add(Path.GetFileNameWithoutExtension(file));
            if (current != null)
                CurrentProfile = current;
        }

        void LoadProfile()
        {
            profile = null;
            lbSteps.Items.Clear();
            if (CurrentProfile == null)
                return;
            profile = new XmlDocument();
            profile.Load(GetProfileFile(CurrentProfile));
            foreach (XmlElement step in profile.DocumentElement.SelectNodes("Step"))
                lbSteps.Items.Add(step.GetAttribute("Name"));
        }
    }
}
