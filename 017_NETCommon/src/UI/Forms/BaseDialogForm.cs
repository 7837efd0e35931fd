using System;
using System.Drawing;
using System.Windows.Forms;

namespace NETCommon.UI.Forms
{
    /// <summary>
    /// Dialog with OK and Cancel buttons at the bottom right. OK calls OnOK, which closes the
    /// dialog with DialogResult.OK; a subclass overrides OnOK to check its input first.
    /// </summary>
    public class BaseDialogForm : BaseForm
    {
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;

        public BaseDialogForm()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += delegate(object sender, EventArgs e)
            {
                OnOK();
            };
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Puts the buttons at the bottom right of the final client area.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.btnCancel.Location = new Point(this.ClientSize.Width - this.btnCancel.Width - 12, this.ClientSize.Height - this.btnCancel.Height - 12);
            this.btnOK.Location = new Point(this.btnCancel.Left - this.btnOK.Width - 6, this.btnCancel.Top);
            base.OnLoad(e);
        }

        protected virtual void OnOK()
        {
            this.DialogResult = DialogResult.OK;
        }
    }
}
