// Stand-in for DevExpress.Pdf.PdfPrintScaleMode of the outside viewer suite: how a page is sized on the paper
// (fitted to the printable area, at its actual size, or at a custom percentage).
namespace DevExpress.Pdf
{
	public enum PdfPrintScaleMode
	{
		Fit,
		ActualSize,
		CustomScale
	}
}
