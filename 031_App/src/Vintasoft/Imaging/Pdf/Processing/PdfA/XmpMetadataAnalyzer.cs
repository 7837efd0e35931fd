using App.Text;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Reads the XMP metadata of a metadata stream.
    /// </summary>
    internal class XmpMetadataAnalyzer : PropertyGetter<PdfMetadataResource, PdfXmpMetadata>
    {
        internal XmpMetadataAnalyzer(XmpVerifierOptions options)
            : base(null)
        {
        }

        public override bool TryGetPropertyValue(PdfMetadataResource target, out PdfXmpMetadata value)
        {
            // Always succeeds. A new PdfXmpMetadata is created over the target, so callers never
            // get false from this getter.
            value = new PdfXmpMetadata(target);
            return true;
        }
    }
}
