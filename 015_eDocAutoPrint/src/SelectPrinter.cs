using System.Windows.Forms;
using Microsoft.Win32;

namespace eDocAutoPrint
{
	public partial class SelectPrinter : Form
	{
		/// <summary>
		/// A fixed, centred dialog with no controls of its own.
		/// </summary>
		public SelectPrinter()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
	}
}
