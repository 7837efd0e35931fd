using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The annotations of a PDF page (the Annots array).
    /// </summary>
    public class PdfAnnotationList : PdfTreeNodeList<PdfAnnotation>
    {

        #region Fields

        PdfArray _array;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotationList"/> class with no annotations.
        /// </summary>
        /// <param name="document">Parent PDF document.</param>
        public PdfAnnotationList(PdfDocument document)
            : this(document, new PdfArray(document), null)
        {
        }

        /// <summary>
        /// _array holds the extracted object, or null when that object is not a PdfArray.
        /// </summary>
        internal PdfAnnotationList(PdfDocument document, PdfBasicObject array, PdfTreeNodeBase parent)
            : base(document, array, parent, new AnnotationNodeFactory())
        {
            _array = PdfBasicObject.Extract(array) as PdfArray;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the Annots array.
        /// </summary>
        internal PdfArray ArrayObject
        {
            get
            {
                return _array;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the annotation of a name (the NM entry), or null when no annotation has it.
        /// </summary>
        /// <param name="name">The annotation name.</param>
        public PdfAnnotation FindAnnotationByName(string name)
        {
            foreach (PdfAnnotation annotation in this)
            {
                // Annotations without a dictionary are skipped. The first match in list order
                // wins, so a later annotation with the same NM is never returned.
                if (annotation.GetDictionary() != null && annotation.GetDictionary().GetUnicodeString("NM") == name)
                    return annotation;
            }
            return null;
        }

        #endregion



        /// <summary>
        /// Creates the annotation of an Annots array entry.
        /// </summary>
        sealed class AnnotationNodeFactory : TreeNodeFactory
        {
            /// <summary>
            /// Builds the node for one Annots entry from its Subtype.
            /// </summary>
            internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
            {
                // an annotation made in this session keeps its class
                PdfTreeNodeBase node;
                PdfIndirectReference reference = basicObject as PdfIndirectReference;
                // A node already in the reference table is reused only if it is a PdfAnnotation.
                // Otherwise a new node is built from the entry.
                if (reference != null && document.TryGetFromReferenceTable(reference, out node) && node is PdfAnnotation)
                    return node;
                PdfDictionary dictionary = PdfBasicObject.Extract(basicObject) as PdfDictionary;
                // A missing dictionary, a missing Subtype or an unlisted subtype gives a plain
                // PdfAnnotation. Underline, Squiggly and StrikeOut share one class and differ only
                // by the type argument.
                switch (dictionary == null ? null : dictionary.GetName("Subtype"))
                {
                    case "Link":
                        return new PdfLinkAnnotation(document, basicObject);
                    case "Line":
                        return new PdfLineAnnotation(document, basicObject);
                    case "Ink":
                        return new PdfInkAnnotation(document, basicObject);
                    case "Square":
                        return new PdfRectangleAnnotation(document, basicObject);
                    case "Circle":
                        return new PdfCircleAnnotation(document, basicObject);
                    case "Stamp":
                        return new PdfRubberStampAnnotation(document, basicObject);
                    case "Polygon":
                        return new PdfPolygonAnnotation(document, basicObject);
                    case "PolyLine":
                        return new PdfPolylineAnnotation(document, basicObject);
                    case "Highlight":
                        return new PdfHighlightAnnotation(document, basicObject);
                    case "Underline":
                        return new PdfTextMarkupAnnotation(document, basicObject, PdfAnnotationType.Underline);
                    case "Squiggly":
                        return new PdfTextMarkupAnnotation(document, basicObject, PdfAnnotationType.Squiggly);
                    case "StrikeOut":
                        return new PdfTextMarkupAnnotation(document, basicObject, PdfAnnotationType.StrikeOut);
                    case "Widget":
                        return new PdfWidgetAnnotation(document, basicObject);
                    default:
                        return new PdfAnnotation(document, basicObject);
                }
            }
        }
    }
}
