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
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfRectangleAnnotation.
    /// </summary>
    internal partial class RectangleAnnotationWrapper : SimpleAnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// Image  resources for the rectangle.
        /// </summary>
        PdfImageResource fillImage;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="page">The page.</param>
        internal RectangleAnnotationWrapper(RectangleAnnotationData sourceAnnotation, PdfPage page)
            : base(sourceAnnotation, new PdfRectangleAnnotation(page))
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
            // The border always uses Normal blending, whatever the fill.
            PdfPen pen = DrawingHelper.CreatePdfPen(Annotation.Color, Annotation.BorderStyle, GraphicsStateBlendMode.Normal);

            if (fillImage != null)
            {
                // there is an image for the rectangle
                graphics.DrawImage(pen, fillImage, new RectangleF(PointF.Empty, Rectangle.Size));
            }
            else
            {
                // there is no an image for the rectangle
                PdfBrush brush = new PdfBrush(FillColor, GraphicsStateBlendMode.Normal);

                graphics.Rectangle(pen, brush, new RectangleF(PointF.Empty, Rectangle.Size));
            }
        }

        #endregion

        #endregion
    }
}
