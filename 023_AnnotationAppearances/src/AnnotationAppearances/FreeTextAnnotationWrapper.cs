using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Pdf;

namespace AnnotationAppearances
{
    /// <summary>
    /// Represents the wrapper around PdfFreeTextAnnotation and PdfRectangleAnnotation.
    /// </summary>
    internal partial class FreeTextAnnotationWrapper : SimpleAnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The PDF annotation.
        /// </summary>
        PdfFreeTextAnnotation freeTextAnnotation;

        /// <summary>
        /// Text of the annotation.
        /// </summary>
        string text;

        /// <summary>
        /// Font of the annotation text.
        /// </summary>
        Font font;

        /// <summary>
        /// Determines whether the text is drawn as an outline.
        /// </summary>
        bool transparent;

        /// <summary>
        /// Color of text.
        /// </summary>
        Color textColor = Color.Empty;

        /// <summary>
        /// Alignment of the annotation content.
        /// </summary>
        ContentAlignment alignment = ContentAlignment.TopLeft;

        /// <summary>
        /// Determines whether there is extra space between the border and text.
        /// </summary>
        bool padding = true;
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="page">The page.</param>
        internal FreeTextAnnotationWrapper(RectangleAnnotationData sourceAnnotation, PdfPage page)
            :
            base(sourceAnnotation, new PdfFreeTextAnnotation(page))
        {
            // The page constructor always creates a free-text annotation, so this cast cannot
            // fail; the other constructor leaves this field null.
            freeTextAnnotation = (PdfFreeTextAnnotation)Annotation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="annotation">The PDF annotation.</param>
        internal FreeTextAnnotationWrapper(RectangleAnnotationData sourceAnnotation, PdfSimpleAnnotation annotation)
            :
            base(sourceAnnotation, annotation)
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
            PdfPen pen = DrawingHelper.CreatePdfPen(Annotation.Color, Annotation.BorderStyle, GraphicsStateBlendMode.Normal);
            PdfBrush brush = new PdfBrush(FillColor, GraphicsStateBlendMode.Normal);

            // draw the annotation background
            graphics.Rectangle(pen, brush, new RectangleF(PointF.Empty, Rectangle.Size));

            // With null text, only the background and border are drawn.
            if (Text == null)
                return;

            // create text brush
            brush = new PdfBrush(this.TextColor);

            // draw the text
            float thick = Border != null ? Border.Width : 0;
            // extra space between the border and text
            float margin2 = HasPadding ? 2 : 0;
            // The left and top edges are inset by margin plus border, but the width subtracts only
            // the border twice, while the height subtracts both border and margin twice. With a 1
            // pt border and padding, a 100 × 50 box gives text bounds of 98 × 44 starting at (3,
            // 3).
            RectangleF textBounds = new RectangleF(
                margin2 + thick, margin2 + thick, Rectangle.Width - 2 * thick, Rectangle.Height - 2 * (thick + margin2));

            StringFormat stringFormat = new StringFormat();
            // Alignment values not listed keep the default StringFormat alignment, which is
            // near/near.
            switch (Alignment)
            {
                case ContentAlignment.BottomCenter:
                    stringFormat.LineAlignment = StringAlignment.Far;
                    stringFormat.Alignment = StringAlignment.Center;
                    break;

                case ContentAlignment.BottomLeft:
                    stringFormat.LineAlignment = StringAlignment.Far;
                    stringFormat.Alignment = StringAlignment.Near;
                    break;

                case ContentAlignment.BottomRight:
                    stringFormat.LineAlignment = StringAlignment.Far;
                    stringFormat.Alignment = StringAlignment.Far;
                    break;

                case ContentAlignment.MiddleCenter:
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleLeft:
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Near;
                    break;

                case ContentAlignment.MiddleRight:
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Far;
                    break;

                case ContentAlignment.TopCenter:
                    stringFormat.LineAlignment = StringAlignment.Near;
                    stringFormat.Alignment = StringAlignment.Center;
                    break;

                case ContentAlignment.TopLeft:
                    stringFormat.LineAlignment = StringAlignment.Near;
                    stringFormat.Alignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopRight:
                    stringFormat.LineAlignment = StringAlignment.Near;
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
            }
            // Transparent text is stroked as an outline with a pen width of 0.75 instead of being
            // filled.
            if (IsTransparent)
                graphics.DrawString(Text, Font, new PdfPen(brush.Color, AnnotationConverter.PointsPerPixel), textBounds, stringFormat);
            else
                graphics.DrawString(Text, Font, brush, textBounds, stringFormat);
        }
        #endregion
        #endregion
    }
}
