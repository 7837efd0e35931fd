/*
 * A dialog for choosing where configuration is stored: one of three placeholder path templates, or
 * a custom folder typed or browsed by the user. The constructor maps the incoming string to a
 * radio button, Folder maps the checked radio back to a string, and OnOK keeps the dialog open
 * while a custom folder is invalid. btnOK, btnCancel and OnOK come from BaseDialogForm.
 */
using System;
using System.IO;
using System.Windows.Forms;

using NETCommon.UI.Utils;

namespace NETCommon.UI.Forms
{
    public class ConfigFolderForm : BaseDialogForm
    {
        private RadioButton rAppData;
        private RadioButton rCommonAppData;
        private RadioButton rAppFolder;
        private RadioButton rCustom;
        private TextBox txtFolder;
        private Button btnBrowse;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigFolderForm(string folder) 
            :base()
        {
            InitializeComponent();

            this.btnBrowse.Click += delegate(object sender, EventArgs e)
            {
                string retVal = FileFolderSelection.SelectFolder();
                // An empty return from SelectFolder is taken as a cancelled browse and leaves the
                // text box unchanged.
                if (retVal != "") this.txtFolder.Text = retVal;
            };
  
            //-- Set active Radio Button
            if ((folder == null) || (folder == "")) this.rAppData.Checked = true;
            else
            {
                // Matching is exact and case-sensitive; any other string, even a template with
                // different casing, becomes a custom folder. Null or empty falls back to the user
                // application data choice.
                if (folder == "%USER_APPDATA_FOLDER%\\%APPNAME%") this.rAppData.Checked = true;
                else if (folder == "%COMMON_APPDATA_FOLDER%\\%APPNAME%") this.rCommonAppData.Checked = true;
                else if (folder == "%PROCESS_FOLDER%\\Configuration") this.rAppFolder.Checked = true;
                else
                {
                    this.rCustom.Checked = true;
                    this.txtFolder.Text = folder;

                }
            }
        }

        /// <summary>
        /// Die gewählte Ordnereinstellung
        /// </summary>
        public string Folder
        {
            get
            {
                // The text box is read only for the custom choice; text typed while another radio
                // is checked is ignored.
                if (this.rAppData.Checked) return ("%USER_APPDATA_FOLDER%\\%APPNAME%");
                else if (this.rCommonAppData.Checked) return ("%COMMON_APPDATA_FOLDER%\\%APPNAME%");
                else if (this.rAppFolder.Checked) return ("%PROCESS_FOLDER%\\Configuration");
                else return (this.txtFolder.Text);
            }
        }

        #region Buttons
        protected override void OnOK()
        {
            // A custom folder must be non-empty, contain no invalid path characters and already
            // exist. Example: an existing "C:\Temp" passes, while a missing folder returns here
            // without calling base, so the dialog stays open with no message.
            if ((this.rCustom.Checked) && (
                ((this.txtFolder.Text == "") || (this.txtFolder.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0))
                || !Directory.Exists(this.txtFolder.Text)
                ))
                return;
            base.OnOK();
        }
        #endregion

        #region Vom Windows Form Designer generierter Code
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigFolderForm));
            this.rAppData = new System.Windows.Forms.RadioButton();
            this.rCommonAppData = new System.Windows.Forms.RadioButton();
            this.rAppFolder = new System.Windows.Forms.RadioButton();
            this.rCustom = new System.Windows.Forms.RadioButton();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Font = null;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            // 
            // rAppData
            // 
            this.rAppData.AccessibleDescription = null;
            this.rAppData.AccessibleName = null;
            resources.ApplyResources(this.rAppData, "rAppData");
            this.rAppData.BackColor = System.Drawing.Color.Transparent;
            this.rAppData.BackgroundImage = null;
            this.rAppData.Font = null;
            this.rAppData.Name = "rAppData";
            this.rAppData.TabStop = true;
            this.rAppData.UseVisualStyleBackColor = false;
            // 
            // rCommonAppData
            // 
            this.rCommonAppData.AccessibleDescription = null;
            this.rCommonAppData.AccessibleName = null;
            resources.ApplyResources(this.rCommonAppData, "rCommonAppData");
            this.rCommonAppData.BackColor = System.Drawing.Color.Transparent;
            this.rCommonAppData.BackgroundImage = null;
            this.rCommonAppData.Font = null;
            this.rCommonAppData.Name = "rCommonAppData";
            this.rCommonAppData.TabStop = true;
            this.rCommonAppData.UseVisualStyleBackColor = false;
            // 
            // rAppFolder
            // 
            this.rAppFolder.AccessibleDescription = null;
            this.rAppFolder.AccessibleName = null;
            resources.ApplyResources(this.rAppFolder, "rAppFolder");
            this.rAppFolder.BackColor = System.Drawing.Color.Transparent;
            this.rAppFolder.BackgroundImage = null;
            this.rAppFolder.Font = null;
            this.rAppFolder.Name = "rAppFolder";
            this.rAppFolder.TabStop = true;
            this.rAppFolder.UseVisualStyleBackColor = false;
            // 
            // rCustom
            // 
            this.rCustom.AccessibleDescription = null;
            this.rCustom.AccessibleName = null;
            resources.ApplyResources(this.rCustom, "rCustom");
            this.rCustom.BackColor = System.Drawing.Color.Transparent;
            this.rCustom.BackgroundImage = null;
            this.rCustom.Font = null;
            this.rCustom.Name = "rCustom";
            this.rCustom.TabStop = true;
            this.rCustom.UseVisualStyleBackColor = false;
            // 
            // txtFolder
            // 
            this.txtFolder.AccessibleDescription = null;
            this.txtFolder.AccessibleName = null;
            resources.ApplyResources(this.txtFolder, "txtFolder");
            this.txtFolder.BackgroundImage = null;
            this.txtFolder.Font = null;
            this.txtFolder.Name = "txtFolder";
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleDescription = null;
            this.btnBrowse.AccessibleName = null;
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.BackgroundImage = null;
            this.btnBrowse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowse.Font = null;
            this.btnBrowse.Name = "btnBrowse";
            // 
            // ConfigFolderForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.rCustom);
            this.Controls.Add(this.rAppFolder);
            this.Controls.Add(this.rCommonAppData);
            this.Controls.Add(this.rAppData);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.Name = "ConfigFolderForm";
            this.Controls.SetChildIndex(this.rAppData, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.rCommonAppData, 0);
            this.Controls.SetChildIndex(this.rAppFolder, 0);
            this.Controls.SetChildIndex(this.rCustom, 0);
            this.Controls.SetChildIndex(this.txtFolder, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
