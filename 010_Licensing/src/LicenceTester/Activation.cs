/*
 * Presents a licence activation window whose pages are panels on one form, switched by ShowPage,
 * which moves a panel into place, sets panel visibility from configured flags and records the page
 * reached. The constructor stores whether a problem occurred and an optional message. The Load
 * handler translates the captions and picks the first page from that flag, the message and
 * LicenceManager's trial state. Online activation passes the typed key to LicenceManager. The
 * offline page either writes a request file with hardware and machine details or imports a chosen
 * licence file and revalidates it. Both a successful key activation and a successful import are
 * followed by a restart of a Windows service through ServiceController.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using Licensing;

namespace LicenceTester
{
    /// <summary>
    /// Activation form.
    /// </summary>
    public class Activation : Form
    {
        /// <summary>
        /// Chooses between the problem path and the normal trial-or-licensed path in
        /// Activation_Load.
        /// </summary>
        bool problemOccured;
        bool demoExpired;
        int currentPage;
        /// <summary>
        /// Set by ShowPage's first two cases and compared by errorBackButton_Click to decide which
        /// page the Back button returns to.
        /// </summary>
        string nextActivationInfo = "";
        /// <summary>
        /// Problem text passed to the constructor; Activation_Load may swap it for a translated
        /// message before putting it on the problem page.
        /// </summary>
        string message = "";

        private IContainer components;
        private Panel keyPanel;
        private LinkLabel keyLinkLabel;
        private Label keyHintLabel;
        private Button keyCloseButton;
        private Label keyNoteLabel;
        private Button activateButton;
        private TextBox licenceKeyTextBox;
        private Label keyLabel;
        private Label keyDescriptionLabel;
        private Label titleLabel;
        private Label statusDetailLabel;
        private Label validationMessageLabel;
        private Panel offlinePanel;
        private Label offlineNoteLabel;
        private Button saveRequestButton;
        private TextBox requestInfoTextBox;
        private Label offlineLabel;
        private Button loadLicenceButton;
        private Button offlineCloseButton;
        private LinkLabel offlineLinkLabel;
        private Label offlineDescriptionLabel;
        private Label offlineTitleLabel;
        private Panel statusPanel;
        private PictureBox statusPictureBox;
        private Button statusCloseButton;
        private Label statusTitleLabel;
        private Label statusHeadingLabel;
        private LinkLabel statusLinkLabel;
        private Panel errorPanel;
        private LinkLabel errorWebsiteLinkLabel;
        private Button errorCloseButton;
        private Label errorInfoLabel;
        private Label errorHeadingLabel;
        private LinkLabel errorSupportLinkLabel;
        private Label errorTitleLabel;
        private Button errorBackButton;
        private Label errorMessageLabel;
        private LinkLabel errorLinkLabel;
        private Panel headerPanel;
        private Panel headerLinePanel;
        private Panel problemPanel;
        private LinkLabel problemWebsiteLinkLabel;
        private LinkLabel deactivateLinkLabel;
        private LinkLabel reactivateLinkLabel;
        private Label problemInfoLabel;
        private Button problemExitButton;
        private Label problemHeadingLabel;
        private Label problemTitleLabel;
        private Label problemMessageLabel;
        private LinkLabel problemLinkLabel;
        private Panel optionsPanel;
        private Button optionsActivateButton;
        private Label optionsDescriptionLabel;
        private LinkLabel optionsWebsiteLinkLabel;
        private LinkLabel optionsContactLinkLabel;
        private Label optionsInfoLabel;
        private Button optionsExitButton;
        private LinkLabel optionsSupportLinkLabel;
        private Label optionsSpacerLabel;
        private Label optionsHeadingLabel;
        private Label optionsTitleLabel;
        private LinkLabel optionsLinkLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Activation"/> class.
        /// </summary>
        /// <param name="problemOccured">if set to <c>true</c> [problem occured].</param>
        /// <param name="demoExpired">if set to <c>true</c> [demo expired].</param>
        public Activation(bool problemOccured, bool demoExpired, string message)
        {
            InitializeComponent();
            this.problemOccured = problemOccured;
            this.message = message;
            this.demoExpired = demoExpired;
            // Set after InitializeComponent so these configured sizes override the designer's
            // ClientSize; MinimumSize and MaximumSize then bound user resizing.
            Size = new Size(ConfigNumbers.GetInt(2656), ConfigNumbers.GetInt(2660));
            MinimumSize = new Size(ConfigNumbers.GetInt(2664), ConfigNumbers.GetInt(2668));
            MaximumSize = new Size(ConfigNumbers.GetInt(2672), ConfigNumbers.GetInt(2676));
        }

        /// <summary>
        /// Maps a page index onto one of six cases by subtracting a configured base, so only
        /// indexes from base to base+5 do anything; any other value leaves every panel and field
        /// unchanged. Each case moves its own panel to a configured location, sets Visible flags
        /// from configured values (nonzero means visible) and stores a configured currentPage
        /// value. For example, with a base of 10, ShowPage(13) runs case 3.
        /// </summary>
        private void ShowPage(int pageIndex)
        {
            switch (pageIndex - ConfigNumbers.GetInt(588))
            {
                case 0:
                    keyPanel.Location = new Point(ConfigNumbers.GetInt(592), ConfigNumbers.GetInt(596));
                    keyPanel.Visible = ConfigNumbers.GetInt(600) != 0;
                    offlinePanel.Visible = ConfigNumbers.GetInt(604) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(608) != 0;
                    problemPanel.Visible = ConfigNumbers.GetInt(612) != 0;
                    keyPanel.Visible = ConfigNumbers.GetInt(616) != 0;
                    statusPanel.Visible = ConfigNumbers.GetInt(620) != 0;
                    optionsPanel.Visible = ConfigNumbers.GetInt(624) != 0;
                    // Marker that errorBackButton_Click looks for to send Back to its first
                    // branch.
                    nextActivationInfo = StringTable.Get(50);
                    currentPage = ConfigNumbers.GetInt(628);
                    break;
                case 1:
                    offlinePanel.Location = new Point(ConfigNumbers.GetInt(632), ConfigNumbers.GetInt(636));
                    keyPanel.Visible = ConfigNumbers.GetInt(640) != 0;
                    offlinePanel.Visible = ConfigNumbers.GetInt(644) != 0;
                    problemPanel.Visible = ConfigNumbers.GetInt(648) != 0;
                    // Replaces case 0's marker, so errorBackButton_Click takes its second branch
                    // unless this table entry equals case 0's.
                    nextActivationInfo = StringTable.Get(63);
                    errorPanel.Visible = ConfigNumbers.GetInt(652) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(656) != 0;
                    statusPanel.Visible = ConfigNumbers.GetInt(660) != 0;
                    optionsPanel.Visible = ConfigNumbers.GetInt(664) != 0;
                    currentPage = ConfigNumbers.GetInt(668);
                    break;
                // Leaves nextActivationInfo as the last key or offline case set it, so Back still
                // knows where to go after a status page.
                case 2:
                    statusPanel.Location = new Point(ConfigNumbers.GetInt(672), ConfigNumbers.GetInt(676));
                    keyPanel.Visible = ConfigNumbers.GetInt(680) != 0;
                    offlinePanel.Visible = ConfigNumbers.GetInt(684) != 0;
                    problemPanel.Visible = ConfigNumbers.GetInt(688) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(692) != 0;
                    statusPanel.Visible = ConfigNumbers.GetInt(696) != 0;
                    optionsPanel.Visible = ConfigNumbers.GetInt(700) != 0;
                    currentPage = ConfigNumbers.GetInt(704);
                    break;
                // Sets only three panels' visibility, so keyPanel, offlinePanel and statusPanel
                // keep whatever state the previous page left them in.
                case 3:
                    errorPanel.Location = new Point(ConfigNumbers.GetInt(708), ConfigNumbers.GetInt(712));
                    errorPanel.Visible = ConfigNumbers.GetInt(716) != 0;
                    problemPanel.Visible = ConfigNumbers.GetInt(720) != 0;
                    optionsPanel.Visible = ConfigNumbers.GetInt(724) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(728) != 0;
                    currentPage = ConfigNumbers.GetInt(732);
                    break;
                case 4:
                    problemPanel.Visible = ConfigNumbers.GetInt(736) != 0;
                    problemPanel.Location = new Point(ConfigNumbers.GetInt(740), ConfigNumbers.GetInt(744));
                    keyPanel.Visible = ConfigNumbers.GetInt(748) != 0;
                    offlinePanel.Visible = ConfigNumbers.GetInt(752) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(756) != 0;
                    keyPanel.Visible = ConfigNumbers.GetInt(760) != 0;
                    statusPanel.Visible = ConfigNumbers.GetInt(764) != 0;
                    optionsPanel.Visible = ConfigNumbers.GetInt(768) != 0;
                    currentPage = ConfigNumbers.GetInt(772);
                    break;
                case 5:
                    optionsPanel.Location = new Point(ConfigNumbers.GetInt(776), ConfigNumbers.GetInt(780));
                    optionsPanel.Visible = ConfigNumbers.GetInt(784) != 0;
                    problemPanel.Visible = ConfigNumbers.GetInt(788) != 0;
                    keyPanel.Visible = ConfigNumbers.GetInt(792) != 0;
                    offlinePanel.Visible = ConfigNumbers.GetInt(796) != 0;
                    errorPanel.Visible = ConfigNumbers.GetInt(800) != 0;
                    keyPanel.Visible = ConfigNumbers.GetInt(804) != 0;
                    statusPanel.Visible = ConfigNumbers.GetInt(808) != 0;
                    currentPage = ConfigNumbers.GetInt(812);
                    break;
            }
        }

        /// <summary>
        /// Runs once when the form loads: each caption is replaced with Localizer.Translate of a
        /// table entry, overwriting the designer text, and then the starting page is chosen.
        /// </summary>
        private void Activation_Load(object sender, EventArgs e)
        {
            Text = Localizer.Translate(StringTable.Get(78));
            titleLabel.Text = Localizer.Translate(StringTable.Get(107));
            keyDescriptionLabel.Text = Localizer.Translate(StringTable.Get(150));
            keyLabel.Text = Localizer.Translate(StringTable.Get(211));
            activateButton.Text = Localizer.Translate(StringTable.Get(270));
            keyNoteLabel.Text = Localizer.Translate(StringTable.Get(327));
            keyHintLabel.Text = Localizer.Translate(StringTable.Get(390));
            keyLinkLabel.Text = Localizer.Translate(StringTable.Get(467));
            keyCloseButton.Text = Localizer.Translate(StringTable.Get(542));
            statusHeadingLabel.Text = Localizer.Translate(StringTable.Get(601));
            statusTitleLabel.Text = Localizer.Translate(StringTable.Get(654));
            statusCloseButton.Text = Localizer.Translate(StringTable.Get(743));
            offlineTitleLabel.Text = Localizer.Translate(StringTable.Get(780));
            offlineLabel.Text = Localizer.Translate(StringTable.Get(211));
            offlineNoteLabel.Text = Localizer.Translate(StringTable.Get(327));
            offlineDescriptionLabel.Text = Localizer.Translate(StringTable.Get(841));
            loadLicenceButton.Text = Localizer.Translate(StringTable.Get(900));
            offlineCloseButton.Text = Localizer.Translate(StringTable.Get(542));
            offlineLinkLabel.Text = Localizer.Translate(StringTable.Get(967));
            saveRequestButton.Text = Localizer.Translate(StringTable.Get(1024));
            problemHeadingLabel.Text = Localizer.Translate(StringTable.Get(1105));
            errorHeadingLabel.Text = Localizer.Translate(StringTable.Get(1105));
            problemTitleLabel.Text = Localizer.Translate(StringTable.Get(1154));
            problemInfoLabel.Text = Localizer.Translate(StringTable.Get(1217));
            reactivateLinkLabel.Text = Localizer.Translate(StringTable.Get(1278));
            deactivateLinkLabel.Text = Localizer.Translate(StringTable.Get(1351));
            problemWebsiteLinkLabel.Text = Localizer.Translate(StringTable.Get(1410));
            problemExitButton.Text = Localizer.Translate(StringTable.Get(1465));
            errorTitleLabel.Text = Localizer.Translate(StringTable.Get(1522));
            errorInfoLabel.Text = Localizer.Translate(StringTable.Get(1217));
            errorSupportLinkLabel.Text = Localizer.Translate(StringTable.Get(1595));
            problemWebsiteLinkLabel.Text = Localizer.Translate(StringTable.Get(1410));
            errorBackButton.Text = Localizer.Translate(StringTable.Get(1650));
            offlineCloseButton.Text = Localizer.Translate(StringTable.Get(542));
            optionsHeadingLabel.Text = Localizer.Translate(StringTable.Get(1105));
            optionsTitleLabel.Text = Localizer.Translate(StringTable.Get(1685));
            optionsDescriptionLabel.Text = Localizer.Translate(StringTable.Get(1730));
            optionsInfoLabel.Text = Localizer.Translate(StringTable.Get(1217));
            optionsSupportLinkLabel.Text = Localizer.Translate(StringTable.Get(1595));
            optionsContactLinkLabel.Text = Localizer.Translate(StringTable.Get(1797));
            optionsWebsiteLinkLabel.Text = Localizer.Translate(StringTable.Get(1410));
            optionsExitButton.Text = Localizer.Translate(StringTable.Get(1848));
            optionsActivateButton.Text = Localizer.Translate(StringTable.Get(1903));
            errorCloseButton.Text = Localizer.Translate(StringTable.Get(542));
            errorWebsiteLinkLabel.Text = Localizer.Translate(StringTable.Get(1410));
            // Problem path: one recognised message skips the message label entirely, two others
            // are replaced by translated texts, and anything else is shown as given.
            if (problemOccured)
            {
                // Returns early, so problemMessageLabel keeps its designer text and a different
                // configured page is shown than for other problem messages.
                if (message == StringTable.Get(1970))
                {
                    ShowPage(ConfigNumbers.GetInt(816));
                    return;
                }
                if (message == StringTable.Get(1999))
                {
                    message = Localizer.Translate(StringTable.Get(2042));
                }
                // Tests the possibly already replaced message from the previous check, so the two
                // substitutions run in sequence rather than as alternatives.
                if (message == StringTable.Get(2095))
                {
                    message = Localizer.Translate(StringTable.Get(2146));
                }
                problemMessageLabel.Text = message;
                ShowPage(ConfigNumbers.GetInt(820));
            }
            else
            {
                // Without a problem, LicenceManager.IsTrial picks between two configured pages,
                // and the validation text then goes onto validationMessageLabel, which sits on
                // statusPanel.
                ShowPage(!LicenceManager.IsTrial ? ConfigNumbers.GetInt(828) : ConfigNumbers.GetInt(824));
                validationMessageLabel.Text = LicenceManager.validationMessage;
            }
        }

        private void offlineLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPage(ConfigNumbers.GetInt(832));
        }

        /// <summary>
        /// Sends the raw text box contents to LicenceManager.ActivateLicense; its result decides
        /// between the success path and the error page.
        /// </summary>
        private void activateButton_Click(object sender, EventArgs e)
        {
            if (LicenceManager.ActivateLicense(licenceKeyTextBox.Text))
            {
                validationMessageLabel.Text = LicenceManager.validationMessage;
                // The label and page are updated before cleaning and the service restart, which
                // run on the UI thread and hold it until RestartService returns.
                ShowPage(ConfigNumbers.GetInt(836));
                ActivationCleaner.Clean();
                RestartService(StringTable.Get(2207), ConfigNumbers.GetInt(840));
            }
            else
            {
                // The readable error is put on errorPanel's message label; Back on that page then
                // uses nextActivationInfo to return.
                errorMessageLabel.Text = LicenceManager.LastErrorInReadableForm;
                ShowPage(ConfigNumbers.GetInt(844));
            }
        }

        /// <summary>
        /// Returns to one of two configured pages depending on whether nextActivationInfo still
        /// holds the marker stored by ShowPage's first case.
        /// </summary>
        private void errorBackButton_Click(object sender, EventArgs e)
        {
            if (nextActivationInfo == StringTable.Get(50))
            {
                ShowPage(ConfigNumbers.GetInt(848));
            }
            else
            {
                ShowPage(ConfigNumbers.GetInt(852));
            }
        }

        private void errorCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void keyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPage(ConfigNumbers.GetInt(856));
        }

        private void keyCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets the user pick a licence file, places a copy where the licence code reads it, then
        /// revalidates. A cancelled dialog leaves FileName empty and nothing happens.
        /// </summary>
        private void loadLicenceButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog o = new OpenFileDialog();
            o.Filter = StringTable.Get(2228);
            o.ShowDialog();
            if (o.FileName != "")
            {
                File.ReadAllLines(o.FileName);
                // Path.GetExtension includes the leading dot and == compares case-sensitively, so
                // an extension differing only in letter case falls to the second branch.
                if (Path.GetExtension(o.FileName) == StringTable.Get(2301))
                {
                    // File.Copy without overwrite throws when the target exists, so any existing
                    // file is deleted first.
                    if (File.Exists(LicenseChecker.LicenseFilePath))
                    {
                        File.Delete(LicenseChecker.LicenseFilePath);
                    }
                    File.Copy(o.FileName, LicenseChecker.LicenseFilePath);
                }
                else
                {
                    // Other files go into a special folder chosen by a configured enum value, with
                    // a table suffix appended by plain concatenation, so the suffix must carry its
                    // own path separator.
                    string s = Environment.GetFolderPath((Environment.SpecialFolder)ConfigNumbers.GetInt(860)) + StringTable.Get(2312);
                    if (File.Exists(s))
                    {
                        File.Delete(s);
                    }
                    File.Copy(o.FileName, s);
                }
                // Revalidates with a configured flag; success shows a configured page and restarts
                // the same service as key activation, failure shows the readable error.
                if (LicenceManager.ValidateCurrentLicence(ConfigNumbers.GetInt(864) != 0))
                {
                    validationMessageLabel.Text = LicenceManager.validationMessage;
                    ShowPage(ConfigNumbers.GetInt(868));
                    RestartService(StringTable.Get(2207), ConfigNumbers.GetInt(872));
                }
                else
                {
                    errorMessageLabel.Text = LicenceManager.LastErrorInReadableForm;
                    ShowPage(ConfigNumbers.GetInt(876));
                }
            }
        }

        /// <summary>
        /// Wired to keyHintLabel.Click in InitializeComponent; clicking the hint has no effect.
        /// </summary>
        private void keyHintLabel_Click(object sender, EventArgs e)
        {
        }

        private void offlineCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void statusCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Restart service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="timeoutMilliseconds">The timeout milliseconds.</param>
        public static void RestartService(string serviceName, int timeoutMilliseconds)
        {
            // Stops and then starts the named service, sharing one timeout budget between the two
            // waits. Any exception, such as an unknown service name, missing rights or a wait
            // running out, is caught and discarded, so callers get no signal of failure.
            ServiceController service = new ServiceController(serviceName);
            try
            {
                // Environment.TickCount counts milliseconds, so the difference taken after the
                // stop is the time the stop took.
                int millisec1 = Environment.TickCount;
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Stop();
                // WaitForStatus throws System.ServiceProcess.TimeoutException if the configured
                // status is not reached in time, which skips the start step.
                service.WaitForStatus((ServiceControllerStatus)ConfigNumbers.GetInt(880), timeout);

                int millisec2 = Environment.TickCount;
                // Subtracts the time spent stopping: with a 5000 ms budget and a stop taking 1200
                // ms, the start wait gets 3800 ms.
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - (millisec2 - millisec1));

                service.Start();
                service.WaitForStatus((ServiceControllerStatus)ConfigNumbers.GetInt(884), timeout);
            }
            catch
            {
            }
        }

        private void optionsActivateButton_Click(object sender, EventArgs e)
        {
            ShowPage(ConfigNumbers.GetInt(888));
        }

        /// <summary>
        /// Reactivates through LicenceManager, then Application.Restart closes this instance and
        /// launches a new one.
        /// </summary>
        private void reactivateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LicenceManager.ReactivateLicense();
            Application.Restart();
        }

        /// <summary>
        /// Same pattern as reactivation: deactivate first, then restart the application.
        /// </summary>
        private void deactivateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LicenceManager.DeactivateLicense();
            Application.Restart();
        }

        private void problemWebsiteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each website link opens this same table entry; the support and contact links share a
            // different one.
            Process.Start(StringTable.Get(2575));
        }

        private void optionsSupportLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(StringTable.Get(2644));
        }

        private void optionsContactLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(StringTable.Get(2644));
        }

        private void optionsWebsiteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(StringTable.Get(2575));
        }

        /// <summary>
        /// Application.Exit ends the whole application, not only this form as the Close buttons do.
        /// </summary>
        private void optionsExitButton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void problemExitButton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Builds a plain-text activation request and saves it where the user chooses. After a
        /// header it writes the entry assembly version, the current UTC time, a separator entry,
        /// the user's text, two hardware IDs from LicenseChecker and SystemInfo, and the machine
        /// and domain names passed through SecretDecryptor.Encrypt, closed by the same separator
        /// entry.
        /// </summary>
        private void saveRequestButton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(StringTable.Get(2711));

            // The null-conditional Version leaves only the prefix on this line if the entry
            // assembly reports no version.
            sb.AppendLine(StringTable.Get(2796) + Assembly.GetEntryAssembly().GetName().Version?.ToString());

            // ToString uses the current culture's format, so the time text differs between
            // machines with different regional settings.
            sb.AppendLine(StringTable.Get(2831) + DateTime.Now.ToUniversalTime().ToString());

            sb.AppendLine(StringTable.Get(2866));

            sb.AppendLine(StringTable.Get(2951) + requestInfoTextBox.Text);

            sb.AppendLine(StringTable.Get(2986) + LicenseChecker.GetHardwareId());
            sb.AppendLine(StringTable.Get(3021) + SystemInfo.GetHardwareId());
            sb.AppendLine(StringTable.Get(3056) + SecretDecryptor.Encrypt(System.Environment.MachineName));
            sb.AppendLine(StringTable.Get(3091) + SecretDecryptor.Encrypt(System.Environment.UserDomainName));

            sb.AppendLine(StringTable.Get(2866));

            // Suggests the machine name as the file name and opens in a special folder chosen by a
            // configured value.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = StringTable.Get(3126),
                FileName = Environment.MachineName,
                InitialDirectory = Environment.GetFolderPath((Environment.SpecialFolder)ConfigNumbers.GetInt(892)),
                RestoreDirectory = ConfigNumbers.GetInt(896) != 0
            };

            DialogResult result = saveFileDialog.ShowDialog();

            // Writes only when the dialog returns OK with a file name; WriteAllText with
            // Encoding.UTF8 overwrites any existing file and prepends a byte order mark.
            if (result == DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                File.WriteAllText(saveFileDialog.FileName, sb.ToString(), Encoding.UTF8);
            }
        }

        private void errorSupportLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(StringTable.Get(2644));
        }

        private void errorWebsiteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(StringTable.Get(2575));
        }

        /// <summary>
        /// Releases the components container when disposing, then lets Form release the controls
        /// themselves.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates each control, suspends layout while properties are set, and adds seven panels to
        /// the form. Six of them each hold one page's controls, and headerPanel holds titleLabel
        /// and headerLinePanel. Positions, sizes, tab order, fonts and flags come from
        /// ConfigNumbers, names and default texts from StringTable, and the picture, icon and
        /// options description from the form's resources. Event handlers, including Load, are wired
        /// here, and layout is resumed panel by panel before the form's own.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Activation));
            keyPanel = new Panel();
            keyLinkLabel = new LinkLabel();
            keyHintLabel = new Label();
            keyCloseButton = new Button();
            keyNoteLabel = new Label();
            activateButton = new Button();
            licenceKeyTextBox = new TextBox();
            keyLabel = new Label();
            keyDescriptionLabel = new Label();
            titleLabel = new Label();
            statusDetailLabel = new Label();
            validationMessageLabel = new Label();
            offlinePanel = new Panel();
            offlineNoteLabel = new Label();
            saveRequestButton = new Button();
            requestInfoTextBox = new TextBox();
            offlineLabel = new Label();
            loadLicenceButton = new Button();
            offlineCloseButton = new Button();
            offlineLinkLabel = new LinkLabel();
            offlineDescriptionLabel = new Label();
            offlineTitleLabel = new Label();
            statusPanel = new Panel();
            statusPictureBox = new PictureBox();
            statusCloseButton = new Button();
            statusTitleLabel = new Label();
            statusHeadingLabel = new Label();
            statusLinkLabel = new LinkLabel();
            errorPanel = new Panel();
            errorWebsiteLinkLabel = new LinkLabel();
            errorCloseButton = new Button();
            errorInfoLabel = new Label();
            errorHeadingLabel = new Label();
            errorSupportLinkLabel = new LinkLabel();
            errorTitleLabel = new Label();
            errorBackButton = new Button();
            errorMessageLabel = new Label();
            errorLinkLabel = new LinkLabel();
            headerPanel = new Panel();
            headerLinePanel = new Panel();
            problemPanel = new Panel();
            problemWebsiteLinkLabel = new LinkLabel();
            deactivateLinkLabel = new LinkLabel();
            reactivateLinkLabel = new LinkLabel();
            problemInfoLabel = new Label();
            problemExitButton = new Button();
            problemHeadingLabel = new Label();
            problemTitleLabel = new Label();
            problemMessageLabel = new Label();
            problemLinkLabel = new LinkLabel();
            optionsPanel = new Panel();
            optionsActivateButton = new Button();
            optionsDescriptionLabel = new Label();
            optionsWebsiteLinkLabel = new LinkLabel();
            optionsContactLinkLabel = new LinkLabel();
            optionsInfoLabel = new Label();
            optionsExitButton = new Button();
            optionsSupportLinkLabel = new LinkLabel();
            optionsSpacerLabel = new Label();
            optionsHeadingLabel = new Label();
            optionsTitleLabel = new Label();
            optionsLinkLabel = new LinkLabel();
            keyPanel.SuspendLayout();
            offlinePanel.SuspendLayout();
            statusPanel.SuspendLayout();
            ((ISupportInitialize)statusPictureBox).BeginInit();
            errorPanel.SuspendLayout();
            headerPanel.SuspendLayout();
            problemPanel.SuspendLayout();
            optionsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // keyPanel
            // 
            keyPanel.Controls.Add(keyLinkLabel);
            keyPanel.Controls.Add(keyHintLabel);
            keyPanel.Controls.Add(keyCloseButton);
            keyPanel.Controls.Add(keyNoteLabel);
            keyPanel.Controls.Add(activateButton);
            keyPanel.Controls.Add(licenceKeyTextBox);
            keyPanel.Controls.Add(keyLabel);
            keyPanel.Controls.Add(keyDescriptionLabel);
            keyPanel.Location = new Point(ConfigNumbers.GetInt(900), ConfigNumbers.GetInt(904));
            keyPanel.Name = StringTable.Get(3209);
            keyPanel.Size = new Size(ConfigNumbers.GetInt(908), ConfigNumbers.GetInt(912));
            keyPanel.TabIndex = ConfigNumbers.GetInt(916);
            // 
            // keyLinkLabel
            // 
            keyLinkLabel.AutoSize = ConfigNumbers.GetInt(920) != 0;
            keyLinkLabel.Location = new Point(ConfigNumbers.GetInt(924), ConfigNumbers.GetInt(928));
            keyLinkLabel.Name = StringTable.Get(3232);
            keyLinkLabel.Size = new Size(ConfigNumbers.GetInt(932), ConfigNumbers.GetInt(936));
            keyLinkLabel.TabIndex = ConfigNumbers.GetInt(940);
            keyLinkLabel.TabStop = ConfigNumbers.GetInt(944) != 0;
            keyLinkLabel.Text = StringTable.Get(3287);
            keyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(keyLinkLabel_LinkClicked);
            // 
            // keyHintLabel
            // 
            keyHintLabel.AutoSize = ConfigNumbers.GetInt(948) != 0;
            keyHintLabel.Location = new Point(ConfigNumbers.GetInt(952), ConfigNumbers.GetInt(956));
            keyHintLabel.Name = StringTable.Get(3334);
            keyHintLabel.Size = new Size(ConfigNumbers.GetInt(960), ConfigNumbers.GetInt(964));
            keyHintLabel.TabIndex = ConfigNumbers.GetInt(968);
            keyHintLabel.Text = StringTable.Get(3391);
            keyHintLabel.Click += new EventHandler(keyHintLabel_Click);
            // 
            // keyCloseButton
            // 
            keyCloseButton.Location = new Point(ConfigNumbers.GetInt(972), ConfigNumbers.GetInt(976));
            keyCloseButton.Name = StringTable.Get(3490);
            keyCloseButton.Size = new Size(ConfigNumbers.GetInt(980), ConfigNumbers.GetInt(984));
            keyCloseButton.TabIndex = ConfigNumbers.GetInt(988);
            keyCloseButton.Text = StringTable.Get(3529);
            keyCloseButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(992) != 0;
            keyCloseButton.Click += new EventHandler(keyCloseButton_Click);
            // 
            // keyNoteLabel
            // 
            keyNoteLabel.AutoSize = ConfigNumbers.GetInt(996) != 0;
            keyNoteLabel.ForeColor = SystemColors.ButtonShadow;
            keyNoteLabel.Location = new Point(ConfigNumbers.GetInt(1000), ConfigNumbers.GetInt(1004));
            keyNoteLabel.Name = StringTable.Get(3574);
            keyNoteLabel.Size = new Size(ConfigNumbers.GetInt(1008), ConfigNumbers.GetInt(1012));
            keyNoteLabel.TabIndex = ConfigNumbers.GetInt(1016);
            keyNoteLabel.Text = StringTable.Get(3617);
            // 
            // activateButton
            // 
            activateButton.Location = new Point(ConfigNumbers.GetInt(1020), ConfigNumbers.GetInt(1024));
            activateButton.Name = StringTable.Get(3696);
            activateButton.Size = new Size(ConfigNumbers.GetInt(1028), ConfigNumbers.GetInt(1032));
            activateButton.TabIndex = ConfigNumbers.GetInt(1036);
            activateButton.Text = StringTable.Get(3733);
            activateButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1040) != 0;
            activateButton.Click += new EventHandler(activateButton_Click);
            // 
            // licenceKeyTextBox
            // 
            licenceKeyTextBox.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1044), (FontStyle)ConfigNumbers.GetInt(1048), (GraphicsUnit)ConfigNumbers.GetInt(1052), (byte)ConfigNumbers.GetInt(1056));
            licenceKeyTextBox.Location = new Point(ConfigNumbers.GetInt(1060), ConfigNumbers.GetInt(1064));
            licenceKeyTextBox.Name = StringTable.Get(3791);
            licenceKeyTextBox.Size = new Size(ConfigNumbers.GetInt(1068), ConfigNumbers.GetInt(1072));
            licenceKeyTextBox.TabIndex = ConfigNumbers.GetInt(1076);
            // 
            // keyLabel
            // 
            keyLabel.AutoSize = ConfigNumbers.GetInt(1080) != 0;
            keyLabel.Location = new Point(ConfigNumbers.GetInt(1084), ConfigNumbers.GetInt(1088));
            keyLabel.Name = StringTable.Get(3822);
            keyLabel.Size = new Size(ConfigNumbers.GetInt(1092), ConfigNumbers.GetInt(1096));
            keyLabel.TabIndex = ConfigNumbers.GetInt(1100);
            keyLabel.Text = StringTable.Get(3861);
            // 
            // keyDescriptionLabel
            // 
            keyDescriptionLabel.Location = new Point(ConfigNumbers.GetInt(1104), ConfigNumbers.GetInt(1108));
            keyDescriptionLabel.Name = StringTable.Get(3888);
            keyDescriptionLabel.Size = new Size(ConfigNumbers.GetInt(1112), ConfigNumbers.GetInt(1116));
            keyDescriptionLabel.TabIndex = ConfigNumbers.GetInt(1120);
            keyDescriptionLabel.Text = StringTable.Get(3929);
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = ConfigNumbers.GetInt(1124) != 0;
            titleLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1128), (FontStyle)ConfigNumbers.GetInt(1132), (GraphicsUnit)ConfigNumbers.GetInt(1136), (byte)ConfigNumbers.GetInt(1140));
            titleLabel.Location = new Point(ConfigNumbers.GetInt(1144), ConfigNumbers.GetInt(1148));
            titleLabel.Name = StringTable.Get(4223);
            titleLabel.Size = new Size(ConfigNumbers.GetInt(1152), ConfigNumbers.GetInt(1156));
            titleLabel.TabIndex = ConfigNumbers.GetInt(1160);
            titleLabel.Text = StringTable.Get(4246);
            // 
            // statusDetailLabel
            // 
            statusDetailLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1164), (FontStyle)ConfigNumbers.GetInt(1168), (GraphicsUnit)ConfigNumbers.GetInt(1172), (byte)ConfigNumbers.GetInt(1176));
            statusDetailLabel.Location = new Point(ConfigNumbers.GetInt(1180), ConfigNumbers.GetInt(1184));
            statusDetailLabel.Name = StringTable.Get(4291);
            statusDetailLabel.Size = new Size(ConfigNumbers.GetInt(1188), ConfigNumbers.GetInt(1192));
            statusDetailLabel.TabIndex = ConfigNumbers.GetInt(1196);
            // 
            // validationMessageLabel
            // 
            validationMessageLabel.Location = new Point(ConfigNumbers.GetInt(1200), ConfigNumbers.GetInt(1204));
            validationMessageLabel.Name = StringTable.Get(4346);
            validationMessageLabel.Size = new Size(ConfigNumbers.GetInt(1208), ConfigNumbers.GetInt(1212));
            validationMessageLabel.TabIndex = ConfigNumbers.GetInt(1216);
            validationMessageLabel.Text = StringTable.Get(4367);
            validationMessageLabel.TextAlign = (ContentAlignment)ConfigNumbers.GetInt(1220);
            validationMessageLabel.UseMnemonic = ConfigNumbers.GetInt(1224) != 0;
            // 
            // offlinePanel
            // 
            offlinePanel.Controls.Add(offlineNoteLabel);
            offlinePanel.Controls.Add(saveRequestButton);
            offlinePanel.Controls.Add(requestInfoTextBox);
            offlinePanel.Controls.Add(offlineLabel);
            offlinePanel.Controls.Add(loadLicenceButton);
            offlinePanel.Controls.Add(offlineCloseButton);
            offlinePanel.Controls.Add(offlineLinkLabel);
            offlinePanel.Controls.Add(offlineDescriptionLabel);
            offlinePanel.Controls.Add(offlineTitleLabel);
            offlinePanel.Location = new Point(ConfigNumbers.GetInt(1228), ConfigNumbers.GetInt(1232));
            offlinePanel.Name = StringTable.Get(4589);
            offlinePanel.Size = new Size(ConfigNumbers.GetInt(1236), ConfigNumbers.GetInt(1240));
            offlinePanel.TabIndex = ConfigNumbers.GetInt(1244);
            // 
            // offlineNoteLabel
            // 
            offlineNoteLabel.AutoSize = ConfigNumbers.GetInt(1248) != 0;
            offlineNoteLabel.ForeColor = SystemColors.ButtonShadow;
            offlineNoteLabel.Location = new Point(ConfigNumbers.GetInt(1252), ConfigNumbers.GetInt(1256));
            offlineNoteLabel.Name = StringTable.Get(4614);
            offlineNoteLabel.Size = new Size(ConfigNumbers.GetInt(1260), ConfigNumbers.GetInt(1264));
            offlineNoteLabel.TabIndex = ConfigNumbers.GetInt(1268);
            offlineNoteLabel.Text = StringTable.Get(3617);
            // 
            // saveRequestButton
            // 
            saveRequestButton.Location = new Point(ConfigNumbers.GetInt(1272), ConfigNumbers.GetInt(1276));
            saveRequestButton.Name = StringTable.Get(4659);
            saveRequestButton.Size = new Size(ConfigNumbers.GetInt(1280), ConfigNumbers.GetInt(1284));
            saveRequestButton.TabIndex = ConfigNumbers.GetInt(1288);
            saveRequestButton.Text = StringTable.Get(4720);
            saveRequestButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1292) != 0;
            saveRequestButton.Click += new EventHandler(saveRequestButton_Click);
            // 
            // requestInfoTextBox
            // 
            requestInfoTextBox.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1296), (FontStyle)ConfigNumbers.GetInt(1300), (GraphicsUnit)ConfigNumbers.GetInt(1304), (byte)ConfigNumbers.GetInt(1308));
            requestInfoTextBox.Location = new Point(ConfigNumbers.GetInt(1312), ConfigNumbers.GetInt(1316));
            requestInfoTextBox.Name = StringTable.Get(4757);
            requestInfoTextBox.Size = new Size(ConfigNumbers.GetInt(1320), ConfigNumbers.GetInt(1324));
            requestInfoTextBox.TabIndex = ConfigNumbers.GetInt(1328);
            // 
            // offlineLabel
            // 
            offlineLabel.AutoSize = ConfigNumbers.GetInt(1332) != 0;
            offlineLabel.Location = new Point(ConfigNumbers.GetInt(1336), ConfigNumbers.GetInt(1340));
            offlineLabel.Name = StringTable.Get(4790);
            offlineLabel.Size = new Size(ConfigNumbers.GetInt(1344), ConfigNumbers.GetInt(1348));
            offlineLabel.TabIndex = ConfigNumbers.GetInt(1352);
            offlineLabel.Text = StringTable.Get(3861);
            // 
            // loadLicenceButton
            // 
            loadLicenceButton.Location = new Point(ConfigNumbers.GetInt(1356), ConfigNumbers.GetInt(1360));
            loadLicenceButton.Name = StringTable.Get(4829);
            loadLicenceButton.Size = new Size(ConfigNumbers.GetInt(1364), ConfigNumbers.GetInt(1368));
            loadLicenceButton.TabIndex = ConfigNumbers.GetInt(1372);
            loadLicenceButton.Text = StringTable.Get(4876);
            loadLicenceButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1376) != 0;
            loadLicenceButton.Click += new EventHandler(loadLicenceButton_Click);
            // 
            // offlineCloseButton
            // 
            offlineCloseButton.Location = new Point(ConfigNumbers.GetInt(1380), ConfigNumbers.GetInt(1384));
            offlineCloseButton.Name = StringTable.Get(4915);
            offlineCloseButton.Size = new Size(ConfigNumbers.GetInt(1388), ConfigNumbers.GetInt(1392));
            offlineCloseButton.TabIndex = ConfigNumbers.GetInt(1396);
            offlineCloseButton.Text = StringTable.Get(3529);
            offlineCloseButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1400) != 0;
            offlineCloseButton.Click += new EventHandler(offlineCloseButton_Click);
            // 
            // offlineLinkLabel
            // 
            offlineLinkLabel.AutoSize = ConfigNumbers.GetInt(1404) != 0;
            offlineLinkLabel.Location = new Point(ConfigNumbers.GetInt(1408), ConfigNumbers.GetInt(1412));
            offlineLinkLabel.Name = StringTable.Get(4956);
            offlineLinkLabel.Size = new Size(ConfigNumbers.GetInt(1416), ConfigNumbers.GetInt(1420));
            offlineLinkLabel.TabIndex = ConfigNumbers.GetInt(1424);
            offlineLinkLabel.TabStop = ConfigNumbers.GetInt(1428) != 0;
            offlineLinkLabel.Text = StringTable.Get(4993);
            offlineLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(offlineLinkLabel_LinkClicked);
            // 
            // offlineDescriptionLabel
            // 
            offlineDescriptionLabel.Location = new Point(ConfigNumbers.GetInt(1432), ConfigNumbers.GetInt(1436));
            offlineDescriptionLabel.Name = StringTable.Get(5038);
            offlineDescriptionLabel.Size = new Size(ConfigNumbers.GetInt(1440), ConfigNumbers.GetInt(1444));
            offlineDescriptionLabel.TabIndex = ConfigNumbers.GetInt(1448);
            offlineDescriptionLabel.Text = StringTable.Get(5077);
            // 
            // offlineTitleLabel
            // 
            offlineTitleLabel.Location = new Point(ConfigNumbers.GetInt(1452), ConfigNumbers.GetInt(1456));
            offlineTitleLabel.Name = StringTable.Get(5202);
            offlineTitleLabel.Size = new Size(ConfigNumbers.GetInt(1460), ConfigNumbers.GetInt(1464));
            offlineTitleLabel.TabIndex = ConfigNumbers.GetInt(1468);
            offlineTitleLabel.Text = StringTable.Get(5245);
            // 
            // statusPanel
            // 
            statusPanel.Controls.Add(statusPictureBox);
            statusPanel.Controls.Add(statusCloseButton);
            statusPanel.Controls.Add(statusTitleLabel);
            statusPanel.Controls.Add(statusHeadingLabel);
            statusPanel.Controls.Add(statusDetailLabel);
            statusPanel.Controls.Add(validationMessageLabel);
            statusPanel.Controls.Add(statusLinkLabel);
            statusPanel.Location = new Point(ConfigNumbers.GetInt(1472), ConfigNumbers.GetInt(1476));
            statusPanel.Name = StringTable.Get(5619);
            statusPanel.Size = new Size(ConfigNumbers.GetInt(1480), ConfigNumbers.GetInt(1484));
            statusPanel.TabIndex = ConfigNumbers.GetInt(1488);
            // 
            // statusPictureBox
            // 
            statusPictureBox.Image = (Image)resources.GetObject(StringTable.Get(5638));
            statusPictureBox.Location = new Point(ConfigNumbers.GetInt(1492), ConfigNumbers.GetInt(1496));
            statusPictureBox.Name = StringTable.Get(5673);
            statusPictureBox.Size = new Size(ConfigNumbers.GetInt(1500), ConfigNumbers.GetInt(1504));
            statusPictureBox.SizeMode = (PictureBoxSizeMode)ConfigNumbers.GetInt(1508);
            statusPictureBox.TabIndex = ConfigNumbers.GetInt(1512);
            statusPictureBox.TabStop = ConfigNumbers.GetInt(1516) != 0;
            // 
            // statusCloseButton
            // 
            statusCloseButton.Location = new Point(ConfigNumbers.GetInt(1520), ConfigNumbers.GetInt(1524));
            statusCloseButton.Name = StringTable.Get(5696);
            statusCloseButton.Size = new Size(ConfigNumbers.GetInt(1528), ConfigNumbers.GetInt(1532));
            statusCloseButton.TabIndex = ConfigNumbers.GetInt(1536);
            statusCloseButton.Text = StringTable.Get(5713);
            statusCloseButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1540) != 0;
            statusCloseButton.Click += new EventHandler(statusCloseButton_Click);
            // 
            // statusTitleLabel
            // 
            statusTitleLabel.AutoSize = ConfigNumbers.GetInt(1544) != 0;
            statusTitleLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1548), (FontStyle)ConfigNumbers.GetInt(1552), (GraphicsUnit)ConfigNumbers.GetInt(1556), (byte)ConfigNumbers.GetInt(1560));
            statusTitleLabel.Location = new Point(ConfigNumbers.GetInt(1564), ConfigNumbers.GetInt(1568));
            statusTitleLabel.Name = StringTable.Get(5734);
            statusTitleLabel.Size = new Size(ConfigNumbers.GetInt(1572), ConfigNumbers.GetInt(1576));
            statusTitleLabel.TabIndex = ConfigNumbers.GetInt(1580);
            statusTitleLabel.Text = StringTable.Get(5803);
            // 
            // statusHeadingLabel
            // 
            statusHeadingLabel.AutoSize = ConfigNumbers.GetInt(1584) != 0;
            statusHeadingLabel.Font = new Font(StringTable.Get(5920), ConfigNumbers.GetFloat(1588), (FontStyle)ConfigNumbers.GetInt(1592), (GraphicsUnit)ConfigNumbers.GetInt(1596), (byte)ConfigNumbers.GetInt(1600));
            statusHeadingLabel.Location = new Point(ConfigNumbers.GetInt(1604), ConfigNumbers.GetInt(1608));
            statusHeadingLabel.Name = StringTable.Get(5949);
            statusHeadingLabel.Size = new Size(ConfigNumbers.GetInt(1612), ConfigNumbers.GetInt(1616));
            statusHeadingLabel.TabIndex = ConfigNumbers.GetInt(1620);
            statusHeadingLabel.Text = StringTable.Get(5982);
            // 
            // statusLinkLabel
            // 
            statusLinkLabel.AutoSize = ConfigNumbers.GetInt(1624) != 0;
            statusLinkLabel.Location = new Point(ConfigNumbers.GetInt(1628), ConfigNumbers.GetInt(1632));
            statusLinkLabel.Name = StringTable.Get(6013);
            statusLinkLabel.Size = new Size(ConfigNumbers.GetInt(1636), ConfigNumbers.GetInt(1640));
            statusLinkLabel.TabIndex = ConfigNumbers.GetInt(1644);
            // 
            // errorPanel
            // 
            errorPanel.Controls.Add(errorWebsiteLinkLabel);
            errorPanel.Controls.Add(errorCloseButton);
            errorPanel.Controls.Add(errorInfoLabel);
            errorPanel.Controls.Add(errorHeadingLabel);
            errorPanel.Controls.Add(errorSupportLinkLabel);
            errorPanel.Controls.Add(errorTitleLabel);
            errorPanel.Controls.Add(errorBackButton);
            errorPanel.Controls.Add(errorMessageLabel);
            errorPanel.Controls.Add(errorLinkLabel);
            errorPanel.Location = new Point(ConfigNumbers.GetInt(1648), ConfigNumbers.GetInt(1652));
            errorPanel.Name = StringTable.Get(6034);
            errorPanel.Size = new Size(ConfigNumbers.GetInt(1656), ConfigNumbers.GetInt(1660));
            errorPanel.TabIndex = ConfigNumbers.GetInt(1664);
            // 
            // errorWebsiteLinkLabel
            // 
            errorWebsiteLinkLabel.AutoSize = ConfigNumbers.GetInt(1668) != 0;
            errorWebsiteLinkLabel.Location = new Point(ConfigNumbers.GetInt(1672), ConfigNumbers.GetInt(1676));
            errorWebsiteLinkLabel.Name = StringTable.Get(6055);
            errorWebsiteLinkLabel.Size = new Size(ConfigNumbers.GetInt(1680), ConfigNumbers.GetInt(1684));
            errorWebsiteLinkLabel.TabIndex = ConfigNumbers.GetInt(1688);
            errorWebsiteLinkLabel.TabStop = ConfigNumbers.GetInt(1692) != 0;
            errorWebsiteLinkLabel.Text = StringTable.Get(6092);
            errorWebsiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(errorWebsiteLinkLabel_LinkClicked);
            // 
            // errorCloseButton
            // 
            errorCloseButton.Location = new Point(ConfigNumbers.GetInt(1696), ConfigNumbers.GetInt(1700));
            errorCloseButton.Name = StringTable.Get(6141);
            errorCloseButton.Size = new Size(ConfigNumbers.GetInt(1704), ConfigNumbers.GetInt(1708));
            errorCloseButton.TabIndex = ConfigNumbers.GetInt(1712);
            errorCloseButton.Text = StringTable.Get(3529);
            errorCloseButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1716) != 0;
            errorCloseButton.Click += new EventHandler(errorCloseButton_Click);
            // 
            // errorInfoLabel
            // 
            errorInfoLabel.AutoSize = ConfigNumbers.GetInt(1720) != 0;
            errorInfoLabel.Location = new Point(ConfigNumbers.GetInt(1724), ConfigNumbers.GetInt(1728));
            errorInfoLabel.Name = StringTable.Get(6182);
            errorInfoLabel.Size = new Size(ConfigNumbers.GetInt(1732), ConfigNumbers.GetInt(1736));
            errorInfoLabel.TabIndex = ConfigNumbers.GetInt(1740);
            errorInfoLabel.Text = StringTable.Get(6225);
            // 
            // errorHeadingLabel
            // 
            errorHeadingLabel.AutoSize = ConfigNumbers.GetInt(1744) != 0;
            errorHeadingLabel.Font = new Font(StringTable.Get(5920), ConfigNumbers.GetFloat(1748), (FontStyle)ConfigNumbers.GetInt(1752), (GraphicsUnit)ConfigNumbers.GetInt(1756), (byte)ConfigNumbers.GetInt(1760));
            errorHeadingLabel.Location = new Point(ConfigNumbers.GetInt(1764), ConfigNumbers.GetInt(1768));
            errorHeadingLabel.Name = StringTable.Get(6262);
            errorHeadingLabel.Size = new Size(ConfigNumbers.GetInt(1772), ConfigNumbers.GetInt(1776));
            errorHeadingLabel.TabIndex = ConfigNumbers.GetInt(1780);
            errorHeadingLabel.Text = StringTable.Get(6293);
            // 
            // errorSupportLinkLabel
            // 
            errorSupportLinkLabel.AutoSize = ConfigNumbers.GetInt(1784) != 0;
            errorSupportLinkLabel.Location = new Point(ConfigNumbers.GetInt(1788), ConfigNumbers.GetInt(1792));
            errorSupportLinkLabel.Name = StringTable.Get(6310);
            errorSupportLinkLabel.Size = new Size(ConfigNumbers.GetInt(1796), ConfigNumbers.GetInt(1800));
            errorSupportLinkLabel.TabIndex = ConfigNumbers.GetInt(1804);
            errorSupportLinkLabel.TabStop = ConfigNumbers.GetInt(1808) != 0;
            errorSupportLinkLabel.Text = StringTable.Get(6347);
            errorSupportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(errorSupportLinkLabel_LinkClicked);
            // 
            // errorTitleLabel
            // 
            errorTitleLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(1812), (FontStyle)ConfigNumbers.GetInt(1816), (GraphicsUnit)ConfigNumbers.GetInt(1820), (byte)ConfigNumbers.GetInt(1824));
            errorTitleLabel.Location = new Point(ConfigNumbers.GetInt(1828), ConfigNumbers.GetInt(1832));
            errorTitleLabel.Name = StringTable.Get(6434);
            errorTitleLabel.Size = new Size(ConfigNumbers.GetInt(1836), ConfigNumbers.GetInt(1840));
            errorTitleLabel.TabIndex = ConfigNumbers.GetInt(1844);
            errorTitleLabel.Text = StringTable.Get(6487);
            // 
            // errorBackButton
            // 
            errorBackButton.Location = new Point(ConfigNumbers.GetInt(1848), ConfigNumbers.GetInt(1852));
            errorBackButton.Name = StringTable.Get(6612);
            errorBackButton.Size = new Size(ConfigNumbers.GetInt(1856), ConfigNumbers.GetInt(1860));
            errorBackButton.TabIndex = ConfigNumbers.GetInt(1864);
            errorBackButton.Text = StringTable.Get(6627);
            errorBackButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(1868) != 0;
            errorBackButton.Click += new EventHandler(errorBackButton_Click);
            // 
            // errorMessageLabel
            // 
            errorMessageLabel.Location = new Point(ConfigNumbers.GetInt(1872), ConfigNumbers.GetInt(1876));
            errorMessageLabel.Name = StringTable.Get(6644);
            errorMessageLabel.Size = new Size(ConfigNumbers.GetInt(1880), ConfigNumbers.GetInt(1884));
            errorMessageLabel.TabIndex = ConfigNumbers.GetInt(1888);
            errorMessageLabel.Text = StringTable.Get(6675);
            // 
            // errorLinkLabel
            // 
            errorLinkLabel.AutoSize = ConfigNumbers.GetInt(1892) != 0;
            errorLinkLabel.Location = new Point(ConfigNumbers.GetInt(1896), ConfigNumbers.GetInt(1900));
            errorLinkLabel.Name = StringTable.Get(6738);
            errorLinkLabel.Size = new Size(ConfigNumbers.GetInt(1904), ConfigNumbers.GetInt(1908));
            errorLinkLabel.TabIndex = ConfigNumbers.GetInt(1912);
            // 
            // headerPanel
            // 
            headerPanel.BackColor = Color.White;
            headerPanel.Controls.Add(headerLinePanel);
            headerPanel.Controls.Add(titleLabel);
            headerPanel.Dock = (DockStyle)ConfigNumbers.GetInt(1916);
            headerPanel.Location = new Point(ConfigNumbers.GetInt(1920), ConfigNumbers.GetInt(1924));
            headerPanel.Name = StringTable.Get(6759);
            headerPanel.Size = new Size(ConfigNumbers.GetInt(1928), ConfigNumbers.GetInt(1932));
            headerPanel.TabIndex = ConfigNumbers.GetInt(1936);
            // 
            // headerLinePanel
            // 
            headerLinePanel.BackColor = SystemColors.ControlDark;
            headerLinePanel.Dock = (DockStyle)ConfigNumbers.GetInt(1940);
            headerLinePanel.Location = new Point(ConfigNumbers.GetInt(1944), ConfigNumbers.GetInt(1948));
            headerLinePanel.Name = StringTable.Get(6770);
            headerLinePanel.Size = new Size(ConfigNumbers.GetInt(1952), ConfigNumbers.GetInt(1956));
            headerLinePanel.TabIndex = ConfigNumbers.GetInt(1960);
            // 
            // problemPanel
            // 
            problemPanel.Controls.Add(problemWebsiteLinkLabel);
            problemPanel.Controls.Add(deactivateLinkLabel);
            problemPanel.Controls.Add(reactivateLinkLabel);
            problemPanel.Controls.Add(problemInfoLabel);
            problemPanel.Controls.Add(problemExitButton);
            problemPanel.Controls.Add(problemHeadingLabel);
            problemPanel.Controls.Add(problemTitleLabel);
            problemPanel.Controls.Add(problemMessageLabel);
            problemPanel.Controls.Add(problemLinkLabel);
            problemPanel.Location = new Point(ConfigNumbers.GetInt(1964), ConfigNumbers.GetInt(1968));
            problemPanel.Name = StringTable.Get(6783);
            problemPanel.Size = new Size(ConfigNumbers.GetInt(1972), ConfigNumbers.GetInt(1976));
            problemPanel.TabIndex = ConfigNumbers.GetInt(1980);
            // 
            // problemWebsiteLinkLabel
            // 
            problemWebsiteLinkLabel.AutoSize = ConfigNumbers.GetInt(1984) != 0;
            problemWebsiteLinkLabel.Location = new Point(ConfigNumbers.GetInt(1988), ConfigNumbers.GetInt(1992));
            problemWebsiteLinkLabel.Name = StringTable.Get(6822);
            problemWebsiteLinkLabel.Size = new Size(ConfigNumbers.GetInt(1996), ConfigNumbers.GetInt(2000));
            problemWebsiteLinkLabel.TabIndex = ConfigNumbers.GetInt(2004);
            problemWebsiteLinkLabel.TabStop = ConfigNumbers.GetInt(2008) != 0;
            problemWebsiteLinkLabel.Text = StringTable.Get(6092);
            problemWebsiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(problemWebsiteLinkLabel_LinkClicked);
            // 
            // deactivateLinkLabel
            // 
            deactivateLinkLabel.AutoSize = ConfigNumbers.GetInt(2012) != 0;
            deactivateLinkLabel.Location = new Point(ConfigNumbers.GetInt(2016), ConfigNumbers.GetInt(2020));
            deactivateLinkLabel.Name = StringTable.Get(6857);
            deactivateLinkLabel.Size = new Size(ConfigNumbers.GetInt(2024), ConfigNumbers.GetInt(2028));
            deactivateLinkLabel.TabIndex = ConfigNumbers.GetInt(2032);
            deactivateLinkLabel.TabStop = ConfigNumbers.GetInt(2036) != 0;
            deactivateLinkLabel.Text = StringTable.Get(6896);
            deactivateLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(deactivateLinkLabel_LinkClicked);
            // 
            // reactivateLinkLabel
            // 
            reactivateLinkLabel.AutoSize = ConfigNumbers.GetInt(2040) != 0;
            reactivateLinkLabel.Location = new Point(ConfigNumbers.GetInt(2044), ConfigNumbers.GetInt(2048));
            reactivateLinkLabel.Name = StringTable.Get(6983);
            reactivateLinkLabel.Size = new Size(ConfigNumbers.GetInt(2052), ConfigNumbers.GetInt(2056));
            reactivateLinkLabel.TabIndex = ConfigNumbers.GetInt(2060);
            reactivateLinkLabel.TabStop = ConfigNumbers.GetInt(2064) != 0;
            reactivateLinkLabel.Text = StringTable.Get(7036);
            reactivateLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(reactivateLinkLabel_LinkClicked);
            // 
            // problemInfoLabel
            // 
            problemInfoLabel.AutoSize = ConfigNumbers.GetInt(2068) != 0;
            problemInfoLabel.Location = new Point(ConfigNumbers.GetInt(2072), ConfigNumbers.GetInt(2076));
            problemInfoLabel.Name = StringTable.Get(7103);
            problemInfoLabel.Size = new Size(ConfigNumbers.GetInt(2080), ConfigNumbers.GetInt(2084));
            problemInfoLabel.TabIndex = ConfigNumbers.GetInt(2088);
            problemInfoLabel.Text = StringTable.Get(6225);
            // 
            // problemExitButton
            // 
            problemExitButton.Location = new Point(ConfigNumbers.GetInt(2092), ConfigNumbers.GetInt(2096));
            problemExitButton.Name = StringTable.Get(7144);
            problemExitButton.Size = new Size(ConfigNumbers.GetInt(2100), ConfigNumbers.GetInt(2104));
            problemExitButton.TabIndex = ConfigNumbers.GetInt(2108);
            problemExitButton.Text = StringTable.Get(7181);
            problemExitButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(2112) != 0;
            problemExitButton.Click += new EventHandler(problemExitButton_Click);
            // 
            // problemHeadingLabel
            // 
            problemHeadingLabel.AutoSize = ConfigNumbers.GetInt(2116) != 0;
            problemHeadingLabel.Font = new Font(StringTable.Get(5920), ConfigNumbers.GetFloat(2120), (FontStyle)ConfigNumbers.GetInt(2124), (GraphicsUnit)ConfigNumbers.GetInt(2128), (byte)ConfigNumbers.GetInt(2132));
            problemHeadingLabel.Location = new Point(ConfigNumbers.GetInt(2136), ConfigNumbers.GetInt(2140));
            problemHeadingLabel.Name = StringTable.Get(7220);
            problemHeadingLabel.Size = new Size(ConfigNumbers.GetInt(2144), ConfigNumbers.GetInt(2148));
            problemHeadingLabel.TabIndex = ConfigNumbers.GetInt(2152);
            problemHeadingLabel.Text = StringTable.Get(6293);
            // 
            // problemTitleLabel
            // 
            problemTitleLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(2156), (FontStyle)ConfigNumbers.GetInt(2160), (GraphicsUnit)ConfigNumbers.GetInt(2164), (byte)ConfigNumbers.GetInt(2168));
            problemTitleLabel.Location = new Point(ConfigNumbers.GetInt(2172), ConfigNumbers.GetInt(2176));
            problemTitleLabel.Name = StringTable.Get(7249);
            problemTitleLabel.Size = new Size(ConfigNumbers.GetInt(2180), ConfigNumbers.GetInt(2184));
            problemTitleLabel.TabIndex = ConfigNumbers.GetInt(2188);
            problemTitleLabel.Text = StringTable.Get(7292);
            // 
            // problemMessageLabel
            // 
            problemMessageLabel.Location = new Point(ConfigNumbers.GetInt(2192), ConfigNumbers.GetInt(2196));
            problemMessageLabel.Name = StringTable.Get(7381);
            problemMessageLabel.Size = new Size(ConfigNumbers.GetInt(2200), ConfigNumbers.GetInt(2204));
            problemMessageLabel.TabIndex = ConfigNumbers.GetInt(2208);
            problemMessageLabel.Text = StringTable.Get(6675);
            // 
            // problemLinkLabel
            // 
            problemLinkLabel.AutoSize = ConfigNumbers.GetInt(2212) != 0;
            problemLinkLabel.Location = new Point(ConfigNumbers.GetInt(2216), ConfigNumbers.GetInt(2220));
            problemLinkLabel.Name = StringTable.Get(7412);
            problemLinkLabel.Size = new Size(ConfigNumbers.GetInt(2224), ConfigNumbers.GetInt(2228));
            problemLinkLabel.TabIndex = ConfigNumbers.GetInt(2232);
            // 
            // optionsPanel
            // 
            optionsPanel.Controls.Add(optionsActivateButton);
            optionsPanel.Controls.Add(optionsDescriptionLabel);
            optionsPanel.Controls.Add(optionsWebsiteLinkLabel);
            optionsPanel.Controls.Add(optionsContactLinkLabel);
            optionsPanel.Controls.Add(optionsInfoLabel);
            optionsPanel.Controls.Add(optionsExitButton);
            optionsPanel.Controls.Add(optionsSupportLinkLabel);
            optionsPanel.Controls.Add(optionsSpacerLabel);
            optionsPanel.Controls.Add(optionsHeadingLabel);
            optionsPanel.Controls.Add(optionsTitleLabel);
            optionsPanel.Controls.Add(optionsLinkLabel);
            optionsPanel.Location = new Point(ConfigNumbers.GetInt(2236), ConfigNumbers.GetInt(2240));
            optionsPanel.Name = StringTable.Get(7433);
            optionsPanel.Size = new Size(ConfigNumbers.GetInt(2244), ConfigNumbers.GetInt(2248));
            optionsPanel.TabIndex = ConfigNumbers.GetInt(2252);
            // 
            // optionsActivateButton
            // 
            optionsActivateButton.ForeColor = SystemColors.ControlText;
            optionsActivateButton.Location = new Point(ConfigNumbers.GetInt(2256), ConfigNumbers.GetInt(2260));
            optionsActivateButton.Name = StringTable.Get(7466);
            optionsActivateButton.Size = new Size(ConfigNumbers.GetInt(2264), ConfigNumbers.GetInt(2268));
            optionsActivateButton.TabIndex = ConfigNumbers.GetInt(2272);
            optionsActivateButton.Text = StringTable.Get(3733);
            optionsActivateButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(2276) != 0;
            optionsActivateButton.Click += new EventHandler(optionsActivateButton_Click);
            // 
            // optionsDescriptionLabel
            // 
            optionsDescriptionLabel.Location = new Point(ConfigNumbers.GetInt(2280), ConfigNumbers.GetInt(2284));
            optionsDescriptionLabel.Name = StringTable.Get(7513);
            optionsDescriptionLabel.Size = new Size(ConfigNumbers.GetInt(2288), ConfigNumbers.GetInt(2292));
            optionsDescriptionLabel.TabIndex = ConfigNumbers.GetInt(2296);
            optionsDescriptionLabel.Text = resources.GetString(StringTable.Get(7560));
            // 
            // optionsWebsiteLinkLabel
            // 
            optionsWebsiteLinkLabel.AutoSize = ConfigNumbers.GetInt(2300) != 0;
            optionsWebsiteLinkLabel.Location = new Point(ConfigNumbers.GetInt(2304), ConfigNumbers.GetInt(2308));
            optionsWebsiteLinkLabel.Name = StringTable.Get(7617);
            optionsWebsiteLinkLabel.Size = new Size(ConfigNumbers.GetInt(2312), ConfigNumbers.GetInt(2316));
            optionsWebsiteLinkLabel.TabIndex = ConfigNumbers.GetInt(2320);
            optionsWebsiteLinkLabel.TabStop = ConfigNumbers.GetInt(2324) != 0;
            optionsWebsiteLinkLabel.Text = StringTable.Get(6092);
            optionsWebsiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(optionsWebsiteLinkLabel_LinkClicked);
            // 
            // optionsContactLinkLabel
            // 
            optionsContactLinkLabel.AutoSize = ConfigNumbers.GetInt(2328) != 0;
            optionsContactLinkLabel.Location = new Point(ConfigNumbers.GetInt(2332), ConfigNumbers.GetInt(2336));
            optionsContactLinkLabel.Name = StringTable.Get(7654);
            optionsContactLinkLabel.Size = new Size(ConfigNumbers.GetInt(2340), ConfigNumbers.GetInt(2344));
            optionsContactLinkLabel.TabIndex = ConfigNumbers.GetInt(2348);
            optionsContactLinkLabel.TabStop = ConfigNumbers.GetInt(2352) != 0;
            optionsContactLinkLabel.Text = StringTable.Get(7685);
            optionsContactLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(optionsContactLinkLabel_LinkClicked);
            // 
            // optionsInfoLabel
            // 
            optionsInfoLabel.AutoSize = ConfigNumbers.GetInt(2356) != 0;
            optionsInfoLabel.Location = new Point(ConfigNumbers.GetInt(2360), ConfigNumbers.GetInt(2364));
            optionsInfoLabel.Name = StringTable.Get(7720);
            optionsInfoLabel.Size = new Size(ConfigNumbers.GetInt(2368), ConfigNumbers.GetInt(2372));
            optionsInfoLabel.TabIndex = ConfigNumbers.GetInt(2376);
            optionsInfoLabel.Text = StringTable.Get(6225);
            // 
            // optionsExitButton
            // 
            optionsExitButton.Location = new Point(ConfigNumbers.GetInt(2380), ConfigNumbers.GetInt(2384));
            optionsExitButton.Name = StringTable.Get(7763);
            optionsExitButton.Size = new Size(ConfigNumbers.GetInt(2388), ConfigNumbers.GetInt(2392));
            optionsExitButton.TabIndex = ConfigNumbers.GetInt(2396);
            optionsExitButton.Text = StringTable.Get(7181);
            optionsExitButton.UseVisualStyleBackColor = ConfigNumbers.GetInt(2400) != 0;
            optionsExitButton.Click += new EventHandler(optionsExitButton_Click);
            // 
            // optionsSupportLinkLabel
            // 
            optionsSupportLinkLabel.AutoSize = ConfigNumbers.GetInt(2404) != 0;
            optionsSupportLinkLabel.Location = new Point(ConfigNumbers.GetInt(2408), ConfigNumbers.GetInt(2412));
            optionsSupportLinkLabel.Name = StringTable.Get(7798);
            optionsSupportLinkLabel.Size = new Size(ConfigNumbers.GetInt(2416), ConfigNumbers.GetInt(2420));
            optionsSupportLinkLabel.TabIndex = ConfigNumbers.GetInt(2424);
            optionsSupportLinkLabel.TabStop = ConfigNumbers.GetInt(2428) != 0;
            optionsSupportLinkLabel.Text = StringTable.Get(6347);
            optionsSupportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(optionsSupportLinkLabel_LinkClicked);
            // 
            // optionsSpacerLabel
            // 
            optionsSpacerLabel.AutoSize = ConfigNumbers.GetInt(2432) != 0;
            optionsSpacerLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(2436), (FontStyle)ConfigNumbers.GetInt(2440), (GraphicsUnit)ConfigNumbers.GetInt(2444), (byte)ConfigNumbers.GetInt(2448));
            optionsSpacerLabel.Location = new Point(ConfigNumbers.GetInt(2452), ConfigNumbers.GetInt(2456));
            optionsSpacerLabel.Name = StringTable.Get(7833);
            optionsSpacerLabel.Size = new Size(ConfigNumbers.GetInt(2460), ConfigNumbers.GetInt(2464));
            optionsSpacerLabel.TabIndex = ConfigNumbers.GetInt(2468);
            // 
            // optionsHeadingLabel
            // 
            optionsHeadingLabel.AutoSize = ConfigNumbers.GetInt(2472) != 0;
            optionsHeadingLabel.Font = new Font(StringTable.Get(5920), ConfigNumbers.GetFloat(2476), (FontStyle)ConfigNumbers.GetInt(2480), (GraphicsUnit)ConfigNumbers.GetInt(2484), (byte)ConfigNumbers.GetInt(2488));
            optionsHeadingLabel.Location = new Point(ConfigNumbers.GetInt(2492), ConfigNumbers.GetInt(2496));
            optionsHeadingLabel.Name = StringTable.Get(7848);
            optionsHeadingLabel.Size = new Size(ConfigNumbers.GetInt(2500), ConfigNumbers.GetInt(2504));
            optionsHeadingLabel.TabIndex = ConfigNumbers.GetInt(2508);
            optionsHeadingLabel.Text = StringTable.Get(6293);
            // 
            // optionsTitleLabel
            // 
            optionsTitleLabel.Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(2512), (FontStyle)ConfigNumbers.GetInt(2516), (GraphicsUnit)ConfigNumbers.GetInt(2520), (byte)ConfigNumbers.GetInt(2524));
            optionsTitleLabel.Location = new Point(ConfigNumbers.GetInt(2528), ConfigNumbers.GetInt(2532));
            optionsTitleLabel.Name = StringTable.Get(7879);
            optionsTitleLabel.Size = new Size(ConfigNumbers.GetInt(2536), ConfigNumbers.GetInt(2540));
            optionsTitleLabel.TabIndex = ConfigNumbers.GetInt(2544);
            optionsTitleLabel.Text = StringTable.Get(7904);
            // 
            // optionsLinkLabel
            // 
            optionsLinkLabel.AutoSize = ConfigNumbers.GetInt(2548) != 0;
            optionsLinkLabel.Location = new Point(ConfigNumbers.GetInt(2552), ConfigNumbers.GetInt(2556));
            optionsLinkLabel.Name = StringTable.Get(7997);
            optionsLinkLabel.Size = new Size(ConfigNumbers.GetInt(2560), ConfigNumbers.GetInt(2564));
            optionsLinkLabel.TabIndex = ConfigNumbers.GetInt(2568);
            // 
            // Activation
            // 
            AutoScaleDimensions = new SizeF(ConfigNumbers.GetFloat(2572), ConfigNumbers.GetFloat(2576));
            AutoScaleMode = (AutoScaleMode)ConfigNumbers.GetInt(2580);
            ClientSize = new Size(ConfigNumbers.GetInt(2584), ConfigNumbers.GetInt(2588));
            Controls.Add(statusPanel);
            Controls.Add(optionsPanel);
            Controls.Add(problemPanel);
            Controls.Add(errorPanel);
            Controls.Add(headerPanel);
            Controls.Add(offlinePanel);
            Controls.Add(keyPanel);
            Font = new Font(StringTable.Get(3774), ConfigNumbers.GetFloat(2592), (FontStyle)ConfigNumbers.GetInt(2596), (GraphicsUnit)ConfigNumbers.GetInt(2600), (byte)ConfigNumbers.GetInt(2604));
            FormBorderStyle = (FormBorderStyle)ConfigNumbers.GetInt(2608);
            Icon = (Icon)resources.GetObject(StringTable.Get(8020));
            MaximizeBox = ConfigNumbers.GetInt(2612) != 0;
            MinimizeBox = ConfigNumbers.GetInt(2616) != 0;
            Name = StringTable.Get(8041);
            StartPosition = (FormStartPosition)ConfigNumbers.GetInt(2620);
            Text = StringTable.Get(8062);
            Load += new EventHandler(Activation_Load);
            keyPanel.ResumeLayout(ConfigNumbers.GetInt(2624) != 0);
            keyPanel.PerformLayout();
            offlinePanel.ResumeLayout(ConfigNumbers.GetInt(2628) != 0);
            offlinePanel.PerformLayout();
            statusPanel.ResumeLayout(ConfigNumbers.GetInt(2632) != 0);
            statusPanel.PerformLayout();
            ((ISupportInitialize)statusPictureBox).EndInit();
            errorPanel.ResumeLayout(ConfigNumbers.GetInt(2636) != 0);
            errorPanel.PerformLayout();
            headerPanel.ResumeLayout(ConfigNumbers.GetInt(2640) != 0);
            headerPanel.PerformLayout();
            problemPanel.ResumeLayout(ConfigNumbers.GetInt(2644) != 0);
            problemPanel.PerformLayout();
            optionsPanel.ResumeLayout(ConfigNumbers.GetInt(2648) != 0);
            optionsPanel.PerformLayout();
            ResumeLayout(ConfigNumbers.GetInt(2652) != 0);
        }
    }
}
