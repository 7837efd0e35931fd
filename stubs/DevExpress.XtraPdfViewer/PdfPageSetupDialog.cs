// Stand-in for DevExpress.XtraPdfViewer.Forms.PdfPageSetupDialog of the outside viewer suite: the dialog shown
// before printing where the scale mode, the custom scale ("teCustomScale"), the page orientation and the number
// of copies are chosen. On OK, PrinterSettings holds the choices.
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Pdf;
using DevExpress.XtraPdfViewer.Native;

namespace DevExpress.XtraPdfViewer.Forms
{
	public class PdfPageSetupDialog : Form
	{
		readonly ComboBox scaleMode = new ComboBox();
		readonly PdfPrintScaleEdit customScale = new PdfPrintScaleEdit();
		readonly ComboBox orientation = new ComboBox();
		readonly NumericUpDown copies = new NumericUpDown();
		PdfPrinterSettings printerSettings;

		public PdfPageSetupDialog()
		{
			Text = "Page Setup";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ClientSize = new Size(300, 170);
			scaleMode.DropDownStyle = ComboBoxStyle.DropDownList;
			scaleMode.Items.AddRange(new object[] { PdfPrintScaleMode.Fit, PdfPrintScaleMode.ActualSize, PdfPrintScaleMode.CustomScale });
			customScale.Name = "teCustomScale";
			customScale.EditValueChanging += (sender, e) => scaleMode.SelectedItem = PdfPrintScaleMode.CustomScale;
			orientation.DropDownStyle = ComboBoxStyle.DropDownList;
			orientation.Items.AddRange(new object[] { PdfPrintPageOrientation.Auto, PdfPrintPageOrientation.Portrait, PdfPrintPageOrientation.Landscape });
			copies.Minimum = 1;
			copies.Maximum = short.MaxValue;
			Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 135) };
			Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 135) };
			AcceptButton = ok;
			CancelButton = cancel;
			AddRow("Scale:", scaleMode, 10);
			AddRow("Custom scale (%):", customScale, 40);
			AddRow("Orientation:", orientation, 70);
			AddRow("Copies:", copies, 100);
			Controls.Add(ok);
			Controls.Add(cancel);
		}

		void AddRow(string label, Control control, int top)
		{
			Controls.Add(new Label() { Text = label, Location = new Point(10, top + 3), AutoSize = true });
			control.Location = new Point(130, top);
			control.Width = 160;
			Controls.Add(control);
		}

		public void Initialize(PdfViewer viewer, PdfPrinterSettings printerSettings)
		{
			this.printerSettings = printerSettings;
			// the scale is shown first: showing it selects CustomScale, which the mode then replaces
			customScale.EditValue = (int)printerSettings.Scale;
			scaleMode.SelectedItem = printerSettings.ScaleMode;
			orientation.SelectedItem = printerSettings.PageOrientation;
			copies.Value = Math.Max(printerSettings.Settings.Copies, (short)1);
		}

		public PdfPrinterSettings PrinterSettings
		{
			get { return printerSettings; }
		}

		protected override void OnClosed(EventArgs e)
		{
			if (DialogResult == DialogResult.OK && printerSettings != null)
			{
				customScale.DoValidate();
				printerSettings.ScaleMode = (PdfPrintScaleMode)scaleMode.SelectedItem;
				printerSettings.Scale = Convert.ToSingle(customScale.EditValue);
				printerSettings.PageOrientation = (PdfPrintPageOrientation)orientation.SelectedItem;
				printerSettings.Settings.Copies = (short)copies.Value;
			}
			base.OnClosed(e);
		}
	}
}
