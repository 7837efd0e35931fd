using System.Drawing;
using System.Drawing.Drawing2D;

using App.Text;

using Vintasoft.Imaging.Pdf.Content;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Renders the content of a canvas drawn for a page onto a graphics context, over the image
    /// of the page (as a viewer shows it).
    /// </summary>
    internal sealed class PdfCanvasRenderer
    {
        /// <summary>
        /// Renders the canvas on the graphics context.
        /// </summary>
        /// <param name="document">The document of the page.</param>
        /// <param name="drawingSurface">The surface that shows the image of the page (its resolution maps page space to image pixels).</param>
        /// <param name="g">The graphics context.</param>
        /// <param name="page">The page the canvas was drawn for (its resources name what the canvas uses).</param>
        /// <param name="canvas">The canvas.</param>
        /// <param name="graphicsState">The graphics state the canvas starts from.</param>
        /// <param name="finalTransform">The transform from the image of the page to the graphics context.</param>
        internal void RenderPdfCanvasOnGraphicsContext(
            PdfDocument document, DrawingSurface drawingSurface, Graphics g, PdfPage page,
            PdfCanvas canvas, PdfGraphicsState graphicsState, AffineMatrix finalTransform)
        {
            Resolution resolution = drawingSurface.Image.Resolution;
            // page space (y up, points) to image pixels (y down), as the figure views map points
            AffineMatrix transform = new AffineMatrix();
            transform.Scale(1, -1);
            transform.Translate(0, (double)page.MediaBox.Height);
            transform.Scale(resolution.Horizontal / 72.0, resolution.Vertical / 72.0);
            transform.Multiply(finalTransform);
            using (Matrix device = new Matrix(
                (float)transform.M11, (float)transform.M12, (float)transform.M21, (float)transform.M22,
                (float)transform.OffsetX, (float)transform.OffsetY))
            {
                ContentRenderer renderer = new ContentRenderer(g, device);
                renderer.Document = graphicsState.Document;
                PdfResources resources = page.Resources;
                renderer.Execute(canvas.GetContentData(), resources == null ? null : resources.GetDictionary());
            }
        }
    }
}
