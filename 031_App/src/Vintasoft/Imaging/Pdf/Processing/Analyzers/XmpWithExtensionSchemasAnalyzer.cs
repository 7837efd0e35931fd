using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.ObjectModel;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    /// <summary>
    /// Returns the verifier params of XMP metadata: the metadata with the schemas its extension
    /// schemas define and the predefined schemas.
    /// </summary>
    internal class XmpWithExtensionSchemasAnalyzer : PdfGetter<PdfXmpMetadata, XmpWithExtensionSchemasVerifierParams>
    {
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out XmpWithExtensionSchemasVerifierParams value)
        {
            PdfDocumentContext context = new PdfDocumentContext(target.Document);
            context.GetXmpMetadata().Add(target);
            value = new XmpWithExtensionSchemasVerifierParams(context, target.GetVerifierOptions(), true, PdfAnalyzers.CreateAll());
            return true;
        }
    }

    /// <summary>
    /// The top level properties of the XMP metadata of verifier params.
    /// </summary>
    internal static class XmpVerifierParamsSupport
    {
        /// <summary>
        /// Returns the params of each top level property, checked against the schemas the
        /// metadata accepts (the predefined schemas of the XMP Specification 2004 and its
        /// extension schemas, which PDF/A-1 and PDF/A-2 both accept).
        /// </summary>
        internal static IEnumerable<XmpTopLevelPropertyVerifierParams> GetTopLevelProperties(this XmpWithExtensionSchemasVerifierParams target, PdfXmpMetadataStandard standard)
        {
            XmpVerifierOptions options = target.GetAllowExtensions() ? target.GetOptions() : target.GetFallbackOptions();
            foreach (PdfXmpMetadata metadata in target.GetDocumentContext().GetXmpMetadata())
                foreach (XmpPropertyDefinition property in metadata.TopLevelProperties)
                    yield return new XmpTopLevelPropertyVerifierParams(property, options, options, options);
        }
    }
}
