using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Print;

namespace Vintasoft.Imaging.Pdf.Print
{
    /// <summary>
    /// A print document that prints images; images of PDF pages are rendered from the page
    /// content at the resolution of the printer, other images are printed as the
    /// <see cref="ImagePrintDocument"/> prints them.
    /// </summary>
    [DesignerCategory("Component")]
    public class PdfPrintDocument : ImagePrintDocument
    {

        #region Methods

        /// <summary>
        /// Draws a part of an image on the graphics of the printed page.
        /// </summary>
        /// <param name="image">Image that must be printed.</param>
        /// <param name="graphics">The graphics of the printed page.</param>
        /// <param name="sourceRect">Image rectangle that will be drawn (in 1/96 inch).</param>
        /// <param name="destRect">Page rectangle where the image will be drawn.</param>
        /// <param name="printerResolutionX">Horizontal resolution of printer.</param>
        /// <param name="printerResolutionY">Vertical resolution of printer.</param>
        protected override void DrawImage(VintasoftImage image, Graphics graphics,
            RectangleF sourceRect, RectangleF destRect, float printerResolutionX, float printerResolutionY)
        {
            Stream stream = image.SourceInfo.Stream;
            if (!(image.SourceInfo.Decoder is PdfDecoder) || stream == null || image.IsChanged)
            {
                base.DrawImage(image, graphics, sourceRect, destRect, printerResolutionX, printerResolutionY);
                return;
            }

            PdfDocument document = PdfDocumentController.OpenDocument(stream);
            try
            {
                PdfPage page = document.Pages[image.SourceInfo.PageIndex];
                Resolution resolution = image.Resolution;
                // the source rectangle in pixels of the image, then in page space
                float toPixelsX = resolution.Horizontal / 96f;
                float toPixelsY = resolution.Vertical / 96f;
                RectangleF pixels = new RectangleF(sourceRect.X * toPixelsX, sourceRect.Y * toPixelsY,
                    sourceRect.Width * toPixelsX, sourceRect.Height * toPixelsY);
                PointF[] points = new PointF[]
                {
                    new PointF(pixels.Left, pixels.Top), new PointF(pixels.Right, pixels.Top),
                    new PointF(pixels.Right, pixels.Bottom), new PointF(pixels.Left, pixels.Bottom)
                };
                page.PointsFromImageSpaceToPageSpace(points, resolution);
                float left = Math.Min(Math.Min(points[0].X, points[1].X), Math.Min(points[2].X, points[3].X));
                float right = Math.Max(Math.Max(points[0].X, points[1].X), Math.Max(points[2].X, points[3].X));
                float bottom = Math.Min(Math.Min(points[0].Y, points[1].Y), Math.Min(points[2].Y, points[3].Y));
                float top = Math.Max(Math.Max(points[0].Y, points[1].Y), Math.Max(points[2].Y, points[3].Y));
                RectangleF pageRect = RectangleF.FromLTRB(left, bottom, right, top);

                PdfRenderingSettings settings = new PdfRenderingSettings();
                settings.Resolution = resolution;
                if (!AntiAliasing)
                {
                    settings.SmoothingMode = SmoothingMode.None;
                    settings.InterpolationMode = InterpolationMode.NearestNeighbor;
                }
                // the scale that makes the rendered part as large as the destination in printer pixels
                float scale = pixels.Width > 0 ? destRect.Width / pixels.Width : 1;
                using (VintasoftImage rendered = page.Render(pageRect, scale, settings, null, null, null))
                    rendered.Draw(graphics, destRect);
            }
            finally
            {
                PdfDocumentController.CloseDocument(document);
            }
        }

        #endregion

    }
}
