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



        /// <summary>
        /// Creates the annotation of an Annots array entry.
        /// </summary>
        sealed class AnnotationNodeFactory : TreeNodeFactory
        {
            internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
            {
                return new PdfAnnotation(document, basicObject);
            }
        }
    }
}
