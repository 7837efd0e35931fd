// Stand-in for DevExpress.XtraPdfViewer.Native.PdfPrintScaleEdit of the outside viewer suite: the box of the
// page-setup dialog where the custom print scale (a whole percentage) is typed. Every value typed or set is
// announced by EditValueChanging first; DoValidate shows the value the editor holds.
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraPdfViewer.Native
{
	public class PdfPrintScaleEdit : TextBox
	{
		object editValue;
		bool updating;

		public event ChangingEventHandler EditValueChanging;

		public object EditValue
		{
			get { return editValue; }
			set
			{
				Change(value);
				ShowValue();
			}
		}

		/// <summary>Shows the value the editor holds, dropping text that is no whole number.</summary>
		public bool DoValidate()
		{
			ShowValue();
			return true;
		}

		void Change(object value)
		{
			ChangingEventHandler handler = EditValueChanging;
			if (handler != null)
				handler(this, new ChangingEventArgs());
			editValue = value;
		}

		void ShowValue()
		{
			updating = true;
			try
			{
				Text = editValue == null ? string.Empty : editValue.ToString();
			}
			finally
			{
				updating = false;
			}
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			int value;
			if (!updating && int.TryParse(Text, out value))
				Change(value);
		}
	}
}
