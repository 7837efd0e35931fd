// Stand-in for DevExpress.XtraPdfViewer.PdfViewer of the outside viewer suite: the control that loads a PDF
// document and prints it. It opens the document with the project's own PDF library (Vintasoft.Imaging.Pdf) and
// prints each page rendered by that library, sized by the scale mode and turned by the page orientation of the
// PdfPrinterSettings it is given.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using DevExpress.Pdf;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace DevExpress.XtraPdfViewer
{
	public class PdfViewer : Control
	{
		PdfDocument document;

		/// <summary>The file is kept open after loading (the callers set false).</summary>
		public bool DetachStreamAfterLoadComplete { get; set; }

		/// <summary>There is no DirectX here: pages are always rendered by the PDF library.</summary>
		public bool RenderPageContentWithDirectX { get; set; }

		/// <summary>No status dialog is shown (the callers set false).</summary>
		public bool ShowPrintStatusDialog { get; set; }

		public string DocumentFilePath { get; private set; }

		public event EventHandler DocumentChanged;

		public event PdfQueryPageSettingsEventHandler QueryPageSettings;

		public void LoadDocument(string filePath)
		{
			CloseDocument();
			document = new PdfDocument(filePath, true);
			DocumentFilePath = filePath;
			OnDocumentChanged();
		}

		public void CloseDocument()
		{
			if (document == null)
				return;
			document.Dispose();
			document = null;
			DocumentFilePath = null;
			OnDocumentChanged();
		}

		void OnDocumentChanged()
		{
			EventHandler handler = DocumentChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public void Print(PdfPrinterSettings printerSettings)
		{
			PrinterSettings settings = printerSettings.Settings;
			int last = document.Pages.Count - 1;
			using (PrintDocument printDocument = new PrintDocument())
			{
				printDocument.PrinterSettings = settings;
				printDocument.DefaultPageSettings = settings.DefaultPageSettings;
				// the print system takes the sheet's orientation from the document's default page settings
				printDocument.DefaultPageSettings.Landscape = IsLandscape(document.Pages[0], printerSettings.PageOrientation);
				printDocument.DocumentName = Path.GetFileName(DocumentFilePath ?? string.Empty);
				printDocument.PrintController = new StandardPrintController();
				int pageIndex = 0;
				printDocument.QueryPageSettings += (sender, e) =>
				{
					SizeF size = GetPageSize(document.Pages[pageIndex], 72);
					e.PageSettings.Landscape = IsLandscape(document.Pages[pageIndex], printerSettings.PageOrientation);
					PdfQueryPageSettingsEventHandler handler = QueryPageSettings;
					if (handler != null)
						handler(this, new PdfQueryPageSettingsEventArgs(e.PageSettings, size));
				};
				printDocument.PrintPage += (sender, e) =>
				{
					PrintPage(document.Pages[pageIndex], printerSettings, e);
					pageIndex++;
					e.HasMorePages = pageIndex <= last;
				};
				printDocument.Print();
			}
		}

		static bool IsLandscape(PdfPage page, PdfPrintPageOrientation orientation)
		{
			SizeF size = GetPageSize(page, 72);
			return orientation == PdfPrintPageOrientation.Auto ? size.Width > size.Height : orientation == PdfPrintPageOrientation.Landscape;
		}

		/// <summary>
		/// The size of a page after its rotation, at a resolution (72 gives points, 100 hundredths of an inch).
		/// </summary>
		static SizeF GetPageSize(PdfPage page, float resolution)
		{
			return page.GetPageSizeInPixels(new Resolution(resolution, resolution));
		}

		static void PrintPage(PdfPage page, PdfPrinterSettings printerSettings, PrintPageEventArgs e)
		{
			// the graphics of a printed page measure in hundredths of an inch
			SizeF size = GetPageSize(page, 100);
			RectangleF area = e.Graphics.VisibleClipBounds;
			// Mono's printing graphics report no clip: the whole page is the area then (Mono does not turn its bounds for landscape)
			if (area.Width <= 0 || area.Height <= 0)
				area = e.PageSettings.Landscape ? new RectangleF(0, 0, e.PageBounds.Height, e.PageBounds.Width) : e.PageBounds;
			float zoom;
			switch (printerSettings.ScaleMode)
			{
				case PdfPrintScaleMode.Fit:
					zoom = Math.Min(area.Width / size.Width, area.Height / size.Height);
					break;
				case PdfPrintScaleMode.ActualSize:
					zoom = 1;
					break;
				default:
					zoom = printerSettings.Scale / 100f;
					break;
			}
			SizeF destSize = new SizeF(size.Width * zoom, size.Height * zoom);
			RectangleF destRect = new RectangleF(area.X + (area.Width - destSize.Width) / 2,
				area.Y + (area.Height - destSize.Height) / 2, destSize.Width, destSize.Height);
			// rendered at the printer's resolution, kept between 150 and 300 dpi
			float dpi = Math.Min(Math.Max(e.Graphics.DpiX, 150), 300);
			int width = Math.Max(1, (int)Math.Round(destSize.Width / 100f * dpi));
			int height = Math.Max(1, (int)Math.Round(destSize.Height / 100f * dpi));
			using (VintasoftImage image = page.Render(width, height))
			using (Bitmap bitmap = image.GetAsBitmap())
				e.Graphics.DrawImage(bitmap, destRect);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				CloseDocument();
			base.Dispose(disposing);
		}
	}
}
