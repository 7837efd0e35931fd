using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfResources
    {
        /// <summary>
        /// Returns the font of the resource name, or null.
        /// </summary>
        internal PdfFont GetFont(string name)
        {
            return Fonts[name];
        }

        /// <summary>
        /// Returns the resource name of the font, adding the font when the resources lack it.
        /// </summary>
        internal string GetFontResourceName(PdfFont font)
        {
            return AddResource("Font", font, "F");
        }
    }
}
