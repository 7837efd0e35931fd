// Stand-in for DevExpress.Pdf.PdfPrinterSettings of the outside viewer suite: the print options of one job
// around the System.Drawing printer settings it wraps.
using System.Drawing.Printing;

namespace DevExpress.Pdf
{
	public class PdfPrinterSettings
	{
		public PdfPrinterSettings(PrinterSettings settings)
		{
			Settings = settings;
		}

		public PrinterSettings Settings { get; private set; }

		public bool EnableLegacyPrinting { get; set; }

		public PdfPrintScaleMode ScaleMode { get; set; }

		/// <summary>Percentage used when ScaleMode is CustomScale.</summary>
		public float Scale { get; set; } = 100;

		public PdfPrintPageOrientation PageOrientation { get; set; }
	}
}
