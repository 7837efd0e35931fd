/*
 * Numbers PDF resource kinds 0 to 16 without gaps, with Undefined as 0 so a default value names no
 * specific kind.
 */
namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available types of PDF resource.
    /// </summary>
    public enum PdfResourceType : int
    {
        Undefined = 0,
        /// <summary>
        /// Stream is the lowest named kind at 1, and each later kind is one above the one before
        /// it.
        /// </summary>
        Stream = 1,
        Image = 2,
        Form = 3,
        Metadata = 4,
        VirtualFontProgram = 5,
        FontProgram = 6,
        FontToUnicodeMapping = 7,
        FontDescriptorCIDSet = 8,
        ICCProfile = 9,
        PageContent = 10,
        Jbig2Globals = 11,
        SampledFunction = 12,
        PostScriptCalculatorFunction = 13,
        TilingPattern = 14,
        EmbeddedFile = 15,
        EmbeddedCMapFile = 16,
    }
}
