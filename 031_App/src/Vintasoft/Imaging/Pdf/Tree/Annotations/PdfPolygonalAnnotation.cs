using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using App.Text;
// using Vintasoft.Imaging.Pdf.Tree.Interactive; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Polygonal annotation (<see cref="PdfMarkupAnnotation">PDF markup annotation</see>).
    /// </summary>
    public class PdfPolygonalAnnotation : PdfMarkupAnnotation
    {

        #region Fields

        /// <summary>
        /// Color.Empty acts as "not loaded yet"; the getter reads the PDF value lazily while the
        /// field still holds it.
        /// </summary>
        Color _interiorColor = System.Drawing.Color.Empty;

        #endregion



        #region Constructors

        internal PdfPolygonalAnnotation(PdfDocument document, PdfBasicObject pdfObject)
            : base(document, pdfObject)
        {
        }

        internal PdfPolygonalAnnotation(PdfPage page, string annotationSubtypeName)
            : base(page, annotationSubtypeName)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// RGB color specifying the interior color with which to fill the polygon annotation
        /// or fill the polyline annotation's line endings.
        /// </summary>
        [System.ComponentModel.Description("RGB color specifying the interior color with which to fill the polygon annotation or fill the polyline annotation's line endings.")]
        [System.ComponentModel.Category("Appearance")]
        public Color InteriorColor
        {
            get
            {
                // While the cached value is Empty the PDF entry is read again on every get,
                // including when it is absent.
                if (_interiorColor == System.Drawing.Color.Empty)
                    _interiorColor = App.Text.ColorConverter.ConvertFromPdfObjectToColor(PdfObject[PdfNameConstants.CachedPdfString221] as PdfArray);
                return _interiorColor;
            }
            set
            {
                // The cache and the PDF entry are updated together so later reads return the value
                // just set.
                _interiorColor = value;
                PdfObject[PdfNameConstants.CachedPdfString221] = App.Text.ColorConverter.ConvertFromColorToPdfObject(value);
            }
        }

        /// <summary>
        /// Gets or sets the array of points representing the coordinates of each vertex, in default user space.
        /// </summary>
        [System.ComponentModel.Category("Common")]
        [System.ComponentModel.Description("array of points representing the coordinates of each vertex, in default user space.")]
        [System.ComponentModel.DefaultValue(null)]
        public PointF[] Points
        {
            get
            {
                // A missing entry gives null, and the appearance generator then skips drawing.
                if (PdfObject.ContainsKey(PdfNameConstants.CachedPdfString226))
                    return ((PdfArray)PdfObject[PdfNameConstants.CachedPdfString226]).GetPoints();
                else
                    return null;
            }
            set
            {
                // Whatever array is passed is written to the PDF entry; nothing is cached, so each
                // get builds a fresh array.
                PdfObject[PdfNameConstants.CachedPdfString226] = PdfArray.Create(value);
            }
        }
        #endregion
        
        #region Methods

        #region INTERNAL

        /// <summary>
        /// Creates the PDF object by the specified reference.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="obj">The PDF object.</param>
        /// <returns></returns>
        internal override PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject obj)
        {
            return new PdfPolygonalAnnotation(document, obj);
        }

        #endregion

        #endregion

        /// <summary>
        /// Creates the graphics figure that represents this annotation in viewer.
        /// </summary>
        /// <returns>
        /// The over annotation graphics figure.
        /// </returns>
        public override Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures.PdfAnnotationGraphicsFigure CreateGraphicsFigure()
        {
            return new Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures.PdfPolygonalAnnotationGraphicsFigure(this);
        }

    }
}
