using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The default colour spaces of resources (PDF Reference 1.7, 4.5.4).
    /// </summary>
    public partial class PdfResources
    {
        /// <summary>
        /// Returns the DefaultRGB colour space (null when missing).
        /// </summary>
        internal PdfColorSpace GetDefaultRgbColorSpace() { return GetDefaultColorSpace("DefaultRGB"); }

        /// <summary>
        /// Returns the DefaultGray colour space (null when missing).
        /// </summary>
        internal PdfColorSpace GetDefaultGrayColorSpace() { return GetDefaultColorSpace("DefaultGray"); }

        PdfColorSpace GetDefaultColorSpace(string name)
        {
            BasicTypes.PdfDictionary colorSpaces = App.Text.PdfAnalyzers.GetEntry(this, "ColorSpace") as BasicTypes.PdfDictionary;
            return colorSpaces == null || !colorSpaces.ContainsKey(name) ? null : PdfColorSpace.Create(Document, colorSpaces[name]);
        }
    }
}
