/*
 * A modal dialog that asks for a single line of text. Ask creates it, fills in the title and
 * default value, shows it and returns the trimmed input, or "" when cancelled. The OK button has
 * no DialogResult, so it never closes the dialog by itself; its click handler trims the text and
 * sets OK only when something is left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NETCommon.UI.Forms
{
    public class InputBox : System.Windows.Forms.Form
    {
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public InputBox()
        {
            InitializeComponent();

            this.CancelButton = btnCancel;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = btnOK;
            // None keeps Enter or an OK click from closing the dialog before btnOK_Click has
            // checked the input.
            this.btnOK.DialogResult = DialogResult.None;
            this.btnOK.Click += new EventHandler(btnOK_Click);
         
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            this.txtInput.Text = this.txtInput.Text.Trim();
            // Whitespace-only input is trimmed to empty and leaves the dialog open.
            if (String.IsNullOrEmpty(this.txtInput.Text)) return;
            this.DialogResult = DialogResult.OK;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        /// <summary>
        /// Zeigt ein Dialogfenster an, mit dem der User einen beliebigen Text eingeben kann
        /// </summary>
        static public string Ask(string title, string defVal)
        {
            // The using disposes the form once the text has been read.
            using (InputBox box = new InputBox())
            {
                box.txtInput.Text = defVal;
                box.Text = title;
                // Since OK needs non-empty text, "" from Ask always means the user cancelled or
                // closed the dialog.
                if (box.ShowDialog() != DialogResult.OK) return "";
                return box.txtInput.Text;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBox));
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtInput
            // 
            resources.ApplyResources(this.txtInput, "txtInput");
            this.txtInput.Name = "txtInput";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // InputBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtInput);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
