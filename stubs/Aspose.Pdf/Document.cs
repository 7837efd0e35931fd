// Stand-in for Aspose.Pdf.Document of the Aspose.Pdf library. BarcodeOCR.Contracts names it only as the
// `ref Document` parameter of its plug-in contracts (IAutoRotatePages, ITextOcr, IWhitePageRemove); no member
// of it is called, so it has none.
namespace Aspose.Pdf
{
    public class Document
    {
    }
}
