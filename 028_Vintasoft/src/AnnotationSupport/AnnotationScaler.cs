using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation;

namespace AnnotationSupport
{
    /// <summary>
    /// Converts an annotation read in image pixels into device-independent pixels (1/96 inch).
    /// </summary>
    internal static class AnnotationScaler
    {

        /// <summary>
        /// Scales the coordinates, sizes, line width and font of <paramref name="annotation"/>
        /// from pixels of an image of <paramref name="resolution"/> to device-independent pixels.
        /// </summary>
        internal static void SetImageResolution(AnnotationData annotation, Resolution resolution)
        {
            // Each axis has its own factor, because the horizontal and vertical resolution can
            // differ. At 200 dpi, 100 image pixels become 48 device-independent pixels.
            float scaleX = Tools.ConvertPixelsToDips(1, resolution.Horizontal);
            float scaleY = Tools.ConvertPixelsToDips(1, resolution.Vertical);
            annotation.Location = new PointF(annotation.Location.X * scaleX, annotation.Location.Y * scaleY);
            LineAnnotationDataBase line = annotation as LineAnnotationDataBase;
            if (line != null)
            {
                // Line annotations are placed by their points, so the points are scaled and Size
                // is left unchanged.
                for (int i = 0; i < line.Points.Count; i++)
                    line.Points[i] = new PointF(line.Points[i].X * scaleX, line.Points[i].Y * scaleY);
            }
            else
            {
                annotation.Size = new SizeF(annotation.Size.Width * scaleX, annotation.Size.Height * scaleY);
            }
            if (annotation.Outline != null)
                annotation.Outline.Width *= scaleX;
            TextAnnotationData text = annotation as TextAnnotationData;
            if (text != null && text.Font != null)
                text.Font = Tools.CloneFont(text.Font, text.Font.Size * scaleY);
            LinkAnnotationData link = annotation as LinkAnnotationData;
            if (link != null)
            {
                // All three link states are scaled, so the text keeps the same size when the link
                // is hovered or clicked.
                foreach (LinkAppearance appearance in new LinkAppearance[] { link.LinkAppearance, link.HoveredLinkAppearance, link.ClickedLinkAppearance })
                {
                    if (appearance.Font != null)
                        appearance.Font = Tools.CloneFont(appearance.Font, appearance.Font.Size * scaleY);
                }
            }
        }

    }
}
