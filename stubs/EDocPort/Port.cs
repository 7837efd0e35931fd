// Stand-in for the port class of the printer port's type library (namespace EDocPort, CLSID
// 34023581-E0C5-4605-B27E-7DDD5602342B), a COM server of the printer driver. An ordinary class: callers
// create it with `new Port()`. Its printers come from the port's settings file (PortSettings).
namespace EDocPort
{
	public class Port
	{
		public short GetPrintersCount()
		{
			return (short)PortSettings.Printers().Count;
		}

		/// <summary>
		/// Printers are numbered from 1.
		/// </summary>
		public string GetPrinterNameFromIndex(short index)
		{
			return PortSettings.Printers()[index - 1].GetAttribute("Name");
		}
	}
}
