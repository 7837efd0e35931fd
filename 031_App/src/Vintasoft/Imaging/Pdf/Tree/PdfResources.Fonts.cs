using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfResources
    {
        /// <summary>
        /// Gets the fonts of these resources by their resource names (the Font entry).
        /// </summary>
        public PdfFontDictionary Fonts
        {
            get { return new PdfFontDictionary(this); }
        }

        /// <summary>
        /// Sets a font under a resource name.
        /// </summary>
        internal void jus(string name, PdfFont font)
        {
            Fonts[name] = font;
        }
    }
}
