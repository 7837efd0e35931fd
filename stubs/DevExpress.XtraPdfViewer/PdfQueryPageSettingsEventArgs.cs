// Stand-in for DevExpress.XtraPdfViewer.PdfQueryPageSettingsEventHandler and its event arguments, of the outside
// viewer suite: raised before each page is printed with the page settings the page will print with and the size
// of the PDF page (in points, after the page's rotation), so a handler can change the settings of that page.
using System.Drawing;
using System.Drawing.Printing;

namespace DevExpress.XtraPdfViewer
{
	public delegate void PdfQueryPageSettingsEventHandler(object sender, PdfQueryPageSettingsEventArgs e);

	public class PdfQueryPageSettingsEventArgs : QueryPageSettingsEventArgs
	{
		public PdfQueryPageSettingsEventArgs(PageSettings pageSettings, SizeF pageSize)
			: base(pageSettings)
		{
			PageSize = pageSize;
		}

		public SizeF PageSize { get; private set; }
	}
}
