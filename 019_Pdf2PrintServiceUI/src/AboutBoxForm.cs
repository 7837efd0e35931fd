using System.Windows.Forms;
using NETCommon.UI.Controls;

namespace Pdf2PrintServiceUI
{
    /// <summary>
    /// The about box: the common about control with the program's name and version.
    /// </summary>
    public class AboutBoxForm : System.Windows.Forms.Form
    {
        private CommonAboutControl aboutControl;
        private System.Windows.Forms.Button btnOK;

        public AboutBoxForm()
        {
            InitializeComponent();
            aboutControl.Init("PDF2Printer");
        }

        private void InitializeComponent()
        {
            this.aboutControl = new CommonAboutControl();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // aboutControl
            // 
            this.aboutControl.Location = new System.Drawing.Point(0, 0);
            this.aboutControl.Size = new System.Drawing.Size(384, 152);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(297, 158);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // AboutBoxForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(384, 193);
            this.Controls.Add(this.aboutControl);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PDF2Printer";
            this.ResumeLayout(false);
        }
    }
}
