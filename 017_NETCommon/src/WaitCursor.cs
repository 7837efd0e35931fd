/*
 * Shows a small always-on-top window with a marquee progress bar while long work runs. The window
 * closes when the WaitCursor wrapping it is disposed, as at the end of a using block. The window
 * cancels every close request until WaitCursor sets canClose just before closing it, so the user
 * cannot dismiss it early.
 */
using System;
using System.Windows.Forms;

namespace NETCommon
{
    public class WaitCursorFrm : Form
    {
        /// <summary>
        /// Internal, so only code in this assembly, here WaitCursor.Dispose, can permit closing.
        /// </summary>
        internal bool canClose = false;

        private System.ComponentModel.IContainer components = null;

        public WaitCursorFrm()
        {
            InitializeComponent();
        }

        System.Windows.Forms.ProgressBar prog;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!canClose)
                e.Cancel = true;
        }

        protected override bool ShowWithoutActivation // to prevent annoying (!!!) blinking of owner form
        {
            get { return true; }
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


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.prog = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // prog
            // 
            this.prog.Location = new System.Drawing.Point(12, 12);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(321, 23);
            this.prog.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.prog.TabIndex = 0;
            // 
            // WaitCursorFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 52);
            this.Controls.Add(this.prog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitCursorFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion
    }

    public class WaitCursor: IDisposable 
    {
        WaitCursorFrm frm;
        public WaitCursor(string file): this(file, true)
        {  }

        /// <summary>
        /// With show false, the window stays hidden until the first SetStatus call.
        /// </summary>
        public WaitCursor(string title, bool show)
        {
            frm = new WaitCursorFrm();
            frm.Text = title;
            if(show)
                frm.Show();
        }

        public void Dispose()
        {
            if (frm != null)
            {
                frm.canClose = true;
                frm.Close();
                frm.Dispose();
            }
        }

        public void SetStatus(string status)
        {
            if (!frm.Visible)
            {
                frm.Show();
            }

            // The status replaces the window title that was given to the constructor.
            frm.Text = status;
        }
    }

}
