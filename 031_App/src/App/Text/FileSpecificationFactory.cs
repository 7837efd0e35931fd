/*
 * Turns a PDF object into a file specification node, reusing a node the document already holds for
 * an indirect reference and registering new ones. CreateNode ignores the parent and goes through
 * GetFileReferenceSpecification, which picks the URL, embedded-file or plain type.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    internal class FileSpecificationFactory : TreeNodeFactory
    {
        internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
        {
            return GetFileReferenceSpecification(document, basicObject);
        }

        internal static PdfFileReferenceSpecification GetFileReferenceSpecification(PdfDocument document, PdfBasicObject basicObject)
        {
            // Locking the appearance builder makes cache lookup and AddTreeNode one step, so
            // concurrent callers here don't register two nodes for one reference.
            lock (document.GetAppearanceBuilder())
            {
                PdfIndirectReference reference = basicObject as PdfIndirectReference;
                PdfTreeNodeBase node;
                if (reference != null && document.TryGetTreeNode(reference, out node))
                    return (PdfFileReferenceSpecification)node;

                PdfFileReferenceSpecification specification = new PdfFileReferenceSpecification(document, basicObject);
                // The plain specification is built only to read FileSystem and check for embedded
                // files; a match replaces it with a subtype over the same object.
                if (specification.FileSystem == StringTable.DecodeText287())
                    specification = new PdfUrlSpecification(document, basicObject);
                else if (specification.HasEmbeddedFiles())
                    specification = new PdfEmbeddedFileSpecification(document, basicObject);
                // Direct objects have no reference to key on, so they are rebuilt on every call.
                if (reference != null)
                    document.AddTreeNode(specification);
                return specification;
            }
        }

        internal static PdfEmbeddedFileSpecification GetEmbeddedFileSpecification(PdfDocument document, PdfBasicObject basicObject)
        {
            lock (document.GetAppearanceBuilder())
            {
                PdfIndirectReference reference = basicObject as PdfIndirectReference;
                PdfTreeNodeBase node;
                // A cached node of another type is skipped, and a new embedded specification is
                // registered instead.
                if (reference != null && document.TryGetTreeNode(reference, out node) && node is PdfEmbeddedFileSpecification)
                    return (PdfEmbeddedFileSpecification)node;

                PdfEmbeddedFileSpecification specification = new PdfEmbeddedFileSpecification(document, basicObject);
                if (reference != null)
                    document.AddTreeNode(specification);
                return specification;
            }
        }
    }
}
