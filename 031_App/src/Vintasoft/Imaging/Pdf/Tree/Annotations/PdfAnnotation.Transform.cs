using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    public partial class PdfAnnotation
    {
        /// <summary>
        /// Applies the transformation of the annotation to graphics that draw its appearance (in the
        /// space of its rectangle moved to the origin): on a page rotated by 180 degrees the
        /// appearance is turned about the middle of the rectangle, so that it stands upright as the
        /// page is shown; otherwise nothing.
        /// </summary>
        internal void TransformGraphics(PdfGraphics graphics)
        {
            if (Page == null || Page.Rotate != 180)
                return;
            RectangleF rect = Rectangle;
            graphics.MultiplyTransform(-1, 0, 0, -1, rect.Width, rect.Height);
        }
    }
}
