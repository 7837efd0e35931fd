// Stand-in for DevExpress.Pdf.PdfPrintPageOrientation of the outside viewer suite: the paper orientation a
// print job uses (Auto follows each page's shape).
namespace DevExpress.Pdf
{
	public enum PdfPrintPageOrientation
	{
		Auto,
		Portrait,
		Landscape
	}
}
