using System.Drawing;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the multi-segments measuring ruler annotation to the PDF page.
	/// </summary>
    internal partial class RulersAppearance : PolylineAppearance
    {

        #region Fields

        string _distanceText;
        Font _distanceFont;
        Color _distanceColor = Color.Empty;

        #endregion


        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="RulersAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="RulersAppearance"/> class.
        ///</summary>
        ///<param name="annotationData">Source annotation data.</param>
        ///<param name="page">The PDF page to which annotation belongs to.</param>
        internal RulersAppearance(RulersAnnotationData annotationData, PdfPage page)
            : base(annotationData, page)
        {

        }

        #endregion

        #region Methods

        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            base.RenderPdfAppearance(graphics);

            SizeF trueTextSize = DrawingHelper.GetTextSizeWithoutSpaces(DistanceFont, DistanceText);
            // The label is placed using only the last segment of the polyline; this needs at least
            // two points.
            PointF startPoint = LinePoints[LinePoints.Length - 2];
            PointF endPoint = LinePoints[LinePoints.Length - 1];
            // calculate new point for drawing the text.
            float textX;
            // The label is placed on the side of the last point away from the segment, as for a
            // single ruler.
            if (startPoint.X > endPoint.X && startPoint.Y < endPoint.Y ||
                 startPoint.X < endPoint.X && startPoint.Y > endPoint.Y)

                textX = endPoint.X;
            else
                textX = endPoint.X - trueTextSize.Width;

            graphics.DrawString(DistanceText, DistanceFont, new PdfBrush(DistanceColor), new PointF(textX - this.AppearanceObject.X, endPoint.Y - this.AppearanceObject.Y));


        }

        #endregion

    }
}
