using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The font descriptor of the descendant CIDFont of a Type0 font.
    /// </summary>
    internal class EmbeddedFontFile : FontObject
    {
        internal EmbeddedFontFile(PdfDocument document, PdfBasicObject basicObject, PdfFont font)
            : base(document, basicObject, font)
        {
        }
    }
}
