// Stand-in for the settings store of the printer port's COM server. The real port knows the printers
// attached to it; this one keeps them in an XML file, one element a printer:
//   <Port><Printer Name="eDocPrintPro" InstallFolder="..." EsfFolder="..." /></Port>
// The file is the one named by the environment variable EDOCPORT_SETTINGS, else
// <ApplicationData>/eDocPort/Port.xml. No file means a port without printers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace EDocPort
{
	public static class PortSettings
	{
		public static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("EDOCPORT_SETTINGS");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocPort"), "Port.xml");
				return path;
			}
		}

		/// <summary>
		/// The printers of the port, read from the file at every call, in the file's order.
		/// </summary>
		public static List<XmlElement> Printers()
		{
			List<XmlElement> printers = new List<XmlElement>();
			if (File.Exists(FilePath))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(FilePath);
				foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Printer"))
					printers.Add(e);
			}
			return printers;
		}

		public static XmlElement Printer(string printerName)
		{
			foreach (XmlElement e in Printers())
				if (string.Equals(e.GetAttribute("Name"), printerName, StringComparison.OrdinalIgnoreCase))
					return e;
			throw new ArgumentException("The port has no printer \"" + printerName + "\".", "printerName");
		}
	}
}
