using System.Drawing;
using Licensing;
using Vintasoft.Imaging.Pdf;

namespace WatcherService.Common.UI
{
    /// <summary>
    /// Page images of PDF files for the area chooser.
    /// </summary>
    internal static class Pdfhelpers
    {
        internal static Bitmap GetPageImage(string fileName, int pageNumber, out int pageTotal, out bool isSquare)
        {
            // The document is opened only to count pages and is closed before the page is
            // rendered.
            using (var document = new PdfDocument(fileName))
                pageTotal = document.Pages.Count;
            // The rendered page is copied into a new Bitmap, which the caller owns and must
            // dispose.
            var bitmap = new Bitmap(PageLayout.RenderPage(fileName, pageNumber));
            // Only exact equality counts as square.
            isSquare = bitmap.Width == bitmap.Height;
            return bitmap;
        }
    }
}
