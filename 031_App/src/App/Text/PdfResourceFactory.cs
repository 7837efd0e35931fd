using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Returns the resource tree node of a stream object: a form XObject, an image XObject or a plain stream resource.
    /// </summary>
    internal static class PdfResourceFactory
    {

        #region Methods

        /// <summary>
        /// Returns the resource of the reference (the node made before, when there is one); null for a null reference.
        /// </summary>
        internal static PdfResource GetResource(PdfDocument document, PdfIndirectReference reference)
        {
            if (reference == null)
                return null;
            lock (document.SyncRoot)
            {
                PdfTreeNodeBase node;
                if (document.TryGetFromReferenceTable(reference, out node) && node is PdfResource)
                    return (PdfResource)node;
                PdfStream stream = PdfBasicObject.Extract(reference) as PdfStream;
                string subtype = stream == null ? null : stream.GetName("Subtype");
                if (subtype == "Form")
                    return new PdfFormXObjectResource(document, reference);
                if (subtype == "Image")
                    return new PdfImageResource(document, reference);
                return new PdfResource(document, reference);
            }
        }

        #endregion

    }
}
