using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    public sealed partial class PdfGraphics
    {

        /// <summary>
        /// Draws an image into a rectangle and the outline of the rectangle with the pen (null: no outline).
        /// </summary>
        public void DrawImage(PdfPen pen, PdfImageResource image, RectangleF rect)
        {
            DrawImage(image, rect);
            Rectangle(pen, null, rect);
        }

    }
}
