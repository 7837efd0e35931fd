using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    internal partial class PdfResourceEntry
    {
        /// <summary>
        /// Gets the header of the ICC profile of the output intent (DestOutputProfile), or null.
        /// </summary>
        internal IccProfileProcessingParams IccHeader
        {
            get
            {
                PdfIccProfileResource profile = GetDestOutputProfile();
                PdfStream stream = profile == null ? null : profile.GetDictionary() as PdfStream;
                return stream == null ? null : new IccProfileProcessingParams(stream.GetDecodedData());
            }
        }
    }

    internal partial class PdfResourceLookup
    {
        /// <summary>
        /// Returns the output intent of the document catalog with the given subtype, or null.
        /// </summary>
        internal static PdfResourceEntry GetDefaultColorSpaceEntry(PdfDocumentCatalog catalog, string subtype)
        {
            return FindOutputIntent(catalog, subtype);
        }
    }
}
