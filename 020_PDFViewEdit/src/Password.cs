using System.Windows.Forms;

namespace PDFViewEdit
{
    /// <summary>
    /// Asks for the password of a protected document.
    /// </summary>
    public class Password : Form
    {
        private TextBox textBoxPw;

        public Password()
        {
            textBoxPw = new TextBox();
            textBoxPw.UseSystemPasswordChar = true;
            textBoxPw.Dock = DockStyle.Top;
            Button buttonOk = new Button();
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Dock = DockStyle.Bottom;
            buttonOk.Text = "OK";
            this.Controls.Add(textBoxPw);
            this.Controls.Add(buttonOk);
            this.AcceptButton = buttonOk;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new System.Drawing.Size(240, 52);
        }

        /// <summary>
        /// Gets the password typed in.
        /// </summary>
        public string Pw
        {
            get { return textBoxPw.Text; }
        }
    }
}
