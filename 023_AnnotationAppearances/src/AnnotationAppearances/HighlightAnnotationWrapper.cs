using System.Drawing;
using System.Drawing.Imaging;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Annotation;

namespace AnnotationAppearances
{
    /// <summary>
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfHighlightAnnotation.
    /// </summary>
    internal partial class HighlightAnnotationWrapper : TextMarkupAnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// Determines how the source color is mixed with the target color already there.
        /// </summary>
        GraphicsStateBlendMode blendingMode;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="page">The page.</param>
        internal HighlightAnnotationWrapper(HighlightAnnotationData sourceAnnotation, PdfPage page)
            : base(sourceAnnotation, new PdfHighlightAnnotation(page))
        {
        }

        #endregion

        #region Methods

        #region PROTECTED

        /// <summary>
        /// Renders the Pdf appearance of the annotation.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            // Only the fill uses the source blending mode, so the border stays opaque over the
            // page.
            PdfPen pen = DrawingHelper.CreatePdfPen(Annotation.Color, Annotation.BorderStyle, GraphicsStateBlendMode.Normal);
            PdfBrush brush = new PdfBrush(FillColor, BlendingMode);
            graphics.Rectangle(pen, brush, new RectangleF(PointF.Empty, Rectangle.Size));
        }

        #endregion

        #endregion
    }
}
