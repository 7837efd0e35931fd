using System;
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
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfLinkAnnotation.
    /// </summary>
    internal class LinkAnnotationWrapper : AnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The PDF annotation.
        /// </summary>
        PdfLinkAnnotation hyperlink;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="page">The page.</param>
        internal LinkAnnotationWrapper(LinkAnnotationData sourceAnnotation, PdfPage page)
            : base(sourceAnnotation, new PdfLinkAnnotation(page))
        {
            // The cast always holds because the base constructor receives a new PdfLinkAnnotation.
            hyperlink = (PdfLinkAnnotation)Annotation;

            // An empty or null hyperlink leaves the link with no action.
            if (sourceAnnotation.HyperLink != null && sourceAnnotation.HyperLink != "")
            {
                hyperlink.Action = new PdfLaunchAction(page.Document, sourceAnnotation.HyperLink);
            }

        }

        #endregion

        internal override PointF[] GetOutlinePoints()
        {
            // The unrotated corners are built relative to the origin, and the rectangle offset is
            // applied afterwards.
            float x = base.Rectangle.X;
            float y = base.Rectangle.Y;
            // create the vertices
            PointF[] quadPoints = new PointF[5];
            quadPoints[0].X = 0;
            quadPoints[0].Y = 0;
            quadPoints[1].X = 0;
            quadPoints[1].Y = base.Rectangle.Height;
            quadPoints[2].X = base.Rectangle.Width;
            quadPoints[2].Y = base.Rectangle.Height;
            quadPoints[3].X = base.Rectangle.Width;
            quadPoints[3].Y = 0;
            // A fifth point, the center, is rotated along with the corners, but only the corners
            // are kept for QuadPoints.
            quadPoints[4].X = base.Rectangle.Width / 2;
            quadPoints[4].Y = base.Rectangle.Height / 2;
            // rotate the vertices
            quadPoints = RotatePoints(quadPoints);

            // reduce to 4 points
            PointF[] result = new PointF[4];
            Array.Copy(quadPoints, result, 4);
            // set the left upper corner to zero coordinate
            GeometryHelper.FixQuadPointsLocation(result, x, y);

            // The quad points go on the PDF link, and the caller receives the same four corners.
            hyperlink.QuadPoints = result;

            return result;
        }
    }
}
