// Stand-in for the paper/layout settings page of the printer port's 32-bit type library (namespace
// eDocPort32), of one printer. ReadSettings loads the page from the port's settings file (PortSettings).
using EDocPort;

namespace eDocPort32
{
	public class LayoutPage
	{
		private readonly string printerName;

		internal LayoutPage(string printerName)
		{
			this.printerName = printerName;
		}

		/// <summary>
		/// The folder of the printer's settings profiles; set by ReadSettings.
		/// </summary>
		public string esfFolder { get; private set; }

		public void ReadSettings()
		{
			esfFolder = PortSettings.Printer(printerName).GetAttribute("EsfFolder");
		}
	}
}
