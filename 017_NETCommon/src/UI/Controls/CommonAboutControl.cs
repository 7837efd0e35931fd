/*
 * A user control for an about dialog showing a logo, the application title and version, two link
 * labels and an activation button. The Init overloads chain down to the one taking an assembly,
 * which fills the labels. Init has to be called after construction, since the designer defaults
 * stay in place until then. Clicking a link passes that label's current text to Process.Start. The
 * button starts an executable in the current process folder. Failures in either launch are caught
 * and ignored, so nothing is shown to the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using NETCommon.Shell;

namespace NETCommon.UI.Controls
{
    /// <summary>
    /// Standard Oberfläche für einen "Über dieses Programm" Dialog
    /// </summary>
    public class CommonAboutControl : System.Windows.Forms.UserControl
    {
        private PictureBox pictureLogo;
        private Label labelAppTitle;
        private Label labelAppVer;
        private LinkLabel lnkSupportPage;
        private LinkLabel lnkSupportEmail;
        private System.Windows.Forms.Button btnPAM;

        /// <summary>
        /// Should we start the x86 Version of the Program-Activation-Manager
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool Forcex86
        {
            // Plain auto property, false by default, hidden from the designer; read only by
            // PAMClick.
            get; set;
        }
        private void PAMClick()
        {
            // Any failure, for example a missing executable, is swallowed without feedback.
            try
            {
                // The executable is looked up next to the running process, in the folder returned
                // by Folders.GetCurrentProcessFolder.
                string sPath = System.IO.Path.Combine(Folders.GetCurrentProcessFolder(), "LicMan.exe");
                if (Forcex86)
                {
                    sPath = System.IO.Path.Combine(Folders.GetCurrentProcessFolder(), "LicMan.exe");
                }
                // The using disposes the returned Process object right away; the started program
                // keeps running on its own.
                using (Process.Start(sPath)) ;

            }
            catch
            { 
            }

            
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public CommonAboutControl()
            :base()
        {
            // Must run first, because the handlers below attach to controls created here.
            InitializeComponent(); 
            
            this.btnPAM.Click += delegate(object sender, EventArgs e)
            {
                PAMClick();
            };
            // Both links use Click rather than LinkClicked, so the whole label text is used as the
            // target regardless of where the link area lies.
            this.lnkSupportEmail.Click += delegate(object sender, EventArgs e)
            {
                ProcessLink(this.lnkSupportEmail);
            };
            this.lnkSupportPage.Click += delegate(object sender, EventArgs e)
            {
                ProcessLink(this.lnkSupportPage);
            };
        }

        void ProcessLink(LinkLabel link)
        {
            try
            {
                // The text goes straight to Process.Start, so it must be something the shell can
                // open, such as a web address or a mailto link; anything else fails silently.
                Process.Start(link.Text);
            }
            catch
            { 
            }
        }
        /// <summary>
        /// Initialisierung
        /// </summary>
        /// <param name="asm">Zu verwendendes Assembly</param>
        public void Init(System.Reflection.Assembly asm, string appTitle, string supportUrl, string supportEmail)
        {
            this.labelAppTitle.Text = appTitle;
            // ToString(3) keeps major.minor.build, e.g. version 2.1.5.1234 is shown as "v2.1.5".
            this.labelAppVer.Text = "v" + asm.GetName().Version.ToString(3);
            this.lnkSupportPage.Text = supportUrl;
            this.lnkSupportEmail.Text = supportEmail;
        }

        /// <summary>
        /// Initialisierung
        /// </summary>
        public void Init(string appTitle, string supportUrl, string supportEmail)
        {
            // Uses the entry assembly, i.e. the application's executable, not this library, so the
            // shown version is the application's.
            Init(System.Reflection.Assembly.GetEntryAssembly(), appTitle, supportUrl, supportEmail);
        }

        /// <summary>
        /// Initialisierung nur mit dem Namen der Anwendung
        /// </summary>
        public void Init(string appTitle)
        {
            // Supplies built-in support page and mail links for callers that only give a title.
            Init(appTitle, "http://support.vendor.example", "mailto:support@vendor.example");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Overrides the designer's TabStop = true at load time, so tabbing skips the two
            // links.
            this.lnkSupportEmail.TabStop = false;
            this.lnkSupportPage.TabStop = false;
        }
        /// <summary>
        /// Setzt das zu verwendende Image (Logo)
        /// </summary>
        public void SetLogo(Image image)
        {
            pictureLogo.Image = image;
        }

        /// <summary>
        /// Versteckt den ActivateButton
        /// </summary>
        public void HideActivateButton(bool disableOnly)
        {
            // true leaves the button visible but greyed out; false removes it from view entirely.
            if (disableOnly) btnPAM.Enabled = false;
            else btnPAM.Visible = false;
                
        }


        /// <summary>
        /// Liefert den Button, mit dem der Aktivierungsdialog aufgerufen wird
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public System.Windows.Forms.Button ActivateButton
        {
            get
            {
                return btnPAM;
            }
        }

          /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommonAboutControl));
            this.pictureLogo = new System.Windows.Forms.PictureBox();
            this.labelAppTitle = new System.Windows.Forms.Label();
            this.labelAppVer = new System.Windows.Forms.Label();
            this.lnkSupportPage = new System.Windows.Forms.LinkLabel();
            this.lnkSupportEmail = new System.Windows.Forms.LinkLabel();
            this.btnPAM = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureLogo
            // 
            this.pictureLogo.Image = global::NETCommon.Properties.Resources.maylogo;
            resources.ApplyResources(this.pictureLogo, "pictureLogo");
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.TabStop = false;
            // 
            // labelAppTitle
            // 
            resources.ApplyResources(this.labelAppTitle, "labelAppTitle");
            this.labelAppTitle.Name = "labelAppTitle";
            // 
            // labelAppVer
            // 
            resources.ApplyResources(this.labelAppVer, "labelAppVer");
            this.labelAppVer.Name = "labelAppVer";
            // 
            // lnkSupportPage
            // 
            resources.ApplyResources(this.lnkSupportPage, "lnkSupportPage");
            this.lnkSupportPage.Name = "lnkSupportPage";
            this.lnkSupportPage.TabStop = true;
            // 
            // lnkSupportEmail
            // 
            resources.ApplyResources(this.lnkSupportEmail, "lnkSupportEmail");
            this.lnkSupportEmail.Name = "lnkSupportEmail";
            this.lnkSupportEmail.TabStop = true;
            // 
            // btnPAM
            // 
            resources.ApplyResources(this.btnPAM, "btnPAM");
            this.btnPAM.Name = "btnPAM";
            this.btnPAM.UseVisualStyleBackColor = true;
            // 
            // CommonAboutControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnPAM);
            this.Controls.Add(this.lnkSupportEmail);
            this.Controls.Add(this.lnkSupportPage);
            this.Controls.Add(this.labelAppVer);
            this.Controls.Add(this.labelAppTitle);
            this.Controls.Add(this.pictureLogo);
            this.Name = "CommonAboutControl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
