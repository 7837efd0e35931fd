/*
 * A printer picker with two modes, chosen by setting toAdd before the form loads. In add mode, a
 * plain list lets the user pick one printer by OK or double-click. Otherwise a checked list shows
 * every name already checked, and OK returns those still checked. Callers set prnNames before
 * showing the form and read selNames after it closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace eDocAutoPrint
{
	public partial class SelectPrinters : Form
	{
        public List<string> selNames = new List<string>();
        public string[] prnNames;

		/// <summary>
		/// Any exception while reading the parent handle is ignored, and the form is then shown
		/// without that parent.
		/// </summary>
		public SelectPrinters(IWin32Window pparent)
		{
            try
            {
                if (pparent.Handle != IntPtr.Zero)
                    this.Parent = Control.FromHandle(pparent.Handle);
            }
            catch { ; }
            
			InitializeComponent();

            WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        public bool toAdd = false; // SelectPrinters is called for add feature
        
        private void SelectPrinters_Load(object sender, EventArgs e)
        {
            if (toAdd)
            {
                listPrinterso.Visible = true;
                listPrinters.Visible = false;
            }
            else
            {
                listPrinterso.Visible = false;
                listPrinters.Visible = true;
            }

            // printers list
            if (prnNames.Length > 0)
            {
                for (int i = 0; i < prnNames.Length; i++)
                {
                    if (toAdd)
                        listPrinterso.Items.Add(prnNames[i]);
                    else
                        listPrinters.Items.Add(prnNames[i], true);
                }
            }

            WindowState = FormWindowState.Normal;
            this.BringToFront();
        }
        
        void bOK_Click(object sender, EventArgs e)
        {
            if (toAdd)
            {
                if (listPrinterso.SelectedItem != null)
                    selNames.Add(listPrinterso.SelectedItem.ToString());
            }
            else
            {
                // Every item starts checked, so OK without changes returns all printers in
                // prnNames order.
                for (int i = 0; i < listPrinters.Items.Count; i++)
                {
                    if (listPrinters.GetItemChecked(i))
                    {
                        selNames.Add(listPrinters.Items[i].ToString());
                    }
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only the plain list is wired to this handler. In add mode, a double-click picks the
        /// selected item and closes the form; with nothing selected it does nothing.
        /// </summary>
        private void listPrinters_DoubleClick(object sender, EventArgs e)
        {
            if (toAdd)
            {
                if (listPrinterso.SelectedItem == null)
                    return;

                selNames.Add(listPrinterso.SelectedItem.ToString());
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
