/*
 * Represents an embedded CMap file as a PDF resource, either loaded from an existing indirect
 * reference or built from raw bytes stored with Zip compression, and reports its type as
 * EmbeddedCMapFile.
 */
namespace App.Text
{
    using Vintasoft.Imaging.Pdf;
    using Vintasoft.Imaging.Pdf.BasicTypes;
    using Vintasoft.Imaging.Pdf.Tree;

    internal class EmbeddedCMapFileResource : PdfResource
    {
        // Fields
        private CMapData cMapData;

        // Methods
        internal EmbeddedCMapFileResource(PdfDocument document, PdfIndirectReference reference)
            : base(document, reference)
        {
        }

        internal EmbeddedCMapFileResource(PdfDocument document, byte[] metadata)
            : base(document, metadata, PdfCompression.Zip)
        {
            this.iqi(PdfNameConstants.CachedPdfString154);
    	}

        // Properties
        public override PdfResourceType ResourceType
        {
            get
            {
                // Both constructors give the same type.
                return PdfResourceType.EmbeddedCMapFile;
            }
        }
    }
}
