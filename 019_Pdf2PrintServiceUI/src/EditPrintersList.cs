using System;
using System.Linq;
using System.Windows.Forms;

namespace Pdf2PrintServiceUI
{
    /// <summary>
    /// Edits the names of the printers list: names are added from the text box and removed from
    /// the list. Printers gives the list as it stands when the dialog closes with OK.
    /// </summary>
    public class EditPrintersList : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListBox lstPrinters;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public EditPrintersList()
        {
            InitializeComponent();
        }

        public string[] Printers
        {
            get { return lstPrinters.Items.Cast<string>().ToArray(); }
            set
            {
                lstPrinters.Items.Clear();
                lstPrinters.Items.AddRange(value);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (!String.IsNullOrEmpty(name))
            {
                lstPrinters.Items.Add(name);
                txtName.Clear();
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstPrinters.SelectedIndex >= 0)
            {
                lstPrinters.Items.RemoveAt(lstPrinters.SelectedIndex);
            }
        }

        private void InitializeComponent()
        {
            this.lstPrinters = new System.Windows.Forms.ListBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstPrinters
            // 
            this.lstPrinters.Name = "lstPrinters";
            this.lstPrinters.Location = new System.Drawing.Point(12, 12);
            this.lstPrinters.Size = new System.Drawing.Size(280, 199);
            // 
            // txtName
            // 
            this.txtName.Name = "txtName";
            this.txtName.Location = new System.Drawing.Point(12, 220);
            this.txtName.Size = new System.Drawing.Size(280, 20);
            // 
            // btnAdd
            // 
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Location = new System.Drawing.Point(298, 218);
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Location = new System.Drawing.Point(298, 12);
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(217, 252);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new System.Drawing.Point(298, 252);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // EditPrintersList
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(385, 287);
            this.Controls.Add(this.lstPrinters);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Name = "EditPrintersList";
            this.Text = "Printers list";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
