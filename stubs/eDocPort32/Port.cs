// Stand-in for the port class of the printer port's 32-bit type library (namespace eDocPort32, CLSID
// 34023581-E0C5-4605-B27E-8DDD5602342B). An ordinary class: callers create it with `new Port()`. It is the
// port of stubs/EDocPort with the members the 32-bit callers use; all read the port's settings file.
using EDocPort;

namespace eDocPort32
{
	public class Port : EDocPort.Port
	{
		public string GetInstallFolder(string printerName)
		{
			return PortSettings.Printer(printerName).GetAttribute("InstallFolder");
		}

		public LayoutPage GetLayoutPage(string printerName)
		{
			return new LayoutPage(printerName);
		}
	}
}
