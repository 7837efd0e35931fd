/*
 * Draws an angle measurement onto a PDF annotation appearance. The inherited ruler rendering runs
 * first. Then an arc is drawn at the vertex formed by the first three line points, and the angle
 * text is filled as a glyph path. The two angles that CalcAngle returns for the arms set the arc's
 * start angle and pick the quadrant around the vertex that neither arm falls in, where the text
 * goes. Drawing coordinates are shifted by the appearance box origin, so everything is placed
 * relative to that box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the angle ruler annotation to the PDF page.
	/// </summary>
    internal partial class AngleAppearance : RulersAppearance
    {

        #region Fields

        /// <summary>
        /// The divisor of the angle arc pen width.
        /// </summary>
        const float ArcAngleDefaultSize = 3.0f;

        /// <summary>
        /// Holds the constructor's argument with its concrete type, so Angle and GetAngleText can
        /// be read without a cast.
        /// </summary>
        AngleAnnotationData angleAnnotationData;

        #endregion

        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="AngleAppearance"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="AngleAppearance"/> class.
        ///</summary>
        ///<param name="annotationData">Source annotation data.</param>
        ///<param name="page">The PDF page to which annotation belongs to.</param>
        internal AngleAppearance(AngleAnnotationData annotationData, PdfPage page)
            : base(annotationData, page)
        {
            this.angleAnnotationData = annotationData;
        }

        #endregion


        #region Methods

        /// <summary>
        /// The base lines are drawn first, so the arc and text painted here appear on top of them.
        /// </summary>
        protected override void RenderPdfAppearance(PdfGraphics graphics)
        {
            base.RenderPdfAppearance(graphics);



            // get angle
            float angle = angleAnnotationData.Angle;

            // get the points
            PointF[] _points = angleAnnotationData.GetLinePointsInImageSpace();

            // With fewer than three points there is no vertex: the lines from the base call stay,
            // but no arc or text is added.
            if (_points.Length < 3)
                return;

            // Index 1 is the vertex and indexes 0 and 2 are the ends of the two arms; any further
            // points are ignored here.
            PointF pointStart = _points[0];
            PointF pointMiddle = _points[1];
            PointF pointEnd = _points[2];



            // transform the angle to the target coordinate system
            float angleStartCorrected = CalcAngle(pointStart, pointMiddle,
                 SourceAnnotation.VerticalMirrored);
            float angleEndCorrected = CalcAngle(pointEnd, pointMiddle,
                SourceAnnotation.VerticalMirrored);
            float angleMax = Math.Max(angleStartCorrected, angleEndCorrected);
            float angleMin = Math.Min(angleStartCorrected, angleEndCorrected);

            

            // Example: arm angles 10 and 300 differ by 290, more than 180, so the arc starts at
            // 300; arm angles 40 and 120 make it start at 40.
            float startAngle = 0;
            // if the difference between the angles is bigger than 180 degrees
            // use max angle
            if (angleMax - angleMin > 180.0f)

                startAngle = angleMax;
            // use min angle
            else
                startAngle = angleMin;
            // The start is offset by -90, plus 180 when mirrored: 300 becomes 210 unmirrored and
            // 390 mirrored, and 390 is not wrapped back below 360.
            startAngle -= 90;
            startAngle += SourceAnnotation.VerticalMirrored ? 180 : 0;


            PointF arcOriginPoint = pointMiddle;
	
            // calculate sizes of sides
            float leftSideSize = GeometryHelper.CalculateDistance(pointStart, pointMiddle);
            float rightSideSize = GeometryHelper.CalculateDistance(pointMiddle, pointEnd);


            // The arc diameter is capped at 50, or is 90% of the shorter arm when that arm is 50
            // or less: arms 30 and 80 give 27, arms 100 and 120 keep 50.
            float arcMaxSize = 50.0f;
            float minSideSize = Math.Min(leftSideSize, rightSideSize);
            if (minSideSize <= arcMaxSize)
                arcMaxSize = minSideSize * 0.9f;
            // A zero-length arm gives size 0, and an angle of 1 degree or less gives no arc; in
            // both cases only the text is drawn.
            if (arcMaxSize > 0 && angle > 1)
            {
                // This is a square with side arcMaxSize, centred on the vertex, in image space.
                RectangleF arcRectangle = new RectangleF(arcOriginPoint.X - arcMaxSize / 2.0f,
                arcOriginPoint.Y - arcMaxSize / 2.0f,
                arcMaxSize, arcMaxSize);
                // just draw an arc

                arcRectangle = Vintasoft.Imaging.Annotation.Pdf.AnnotationConverter.ConvertRectangle(this.Annotation.Page,
                 arcRectangle);
                // After conversion to page space, the appearance box origin is subtracted because
                // the graphics draw relative to that box.
                arcRectangle.X -= this.AppearanceObject.X;
                arcRectangle.Y -= this.AppearanceObject.Y;
                PdfPen penAngleArc =
                    DrawingHelper.GetPdfPen(this.Annotation.Color,
                    AppearanceObject, GraphicsStateBlendMode.Normal);

                // The arc pen is a third of the line pen's width, so a width of 3 becomes 1.
                penAngleArc.Width = (float)(penAngleArc.Width / ArcAngleDefaultSize);
                // Sweeps the measured angle, starting from startAngle.
                graphics.DrawArc(penAngleArc, arcRectangle, startAngle, angle);
            }

            PointF textPoint = pointMiddle;
            // Calculate point for drawing angle text.
            String angleText = angleAnnotationData.GetAngleText();

            // calculate text size.
            SizeF textSize;
            using (GraphicsPath path = new GraphicsPath())
            {
                SizeF textOffset;
                float fontSize = DistanceFont.Size;
                // The text becomes a glyph path at the origin, so its real bounds can be measured
                // and it can then be moved with a matrix.
                path.AddString(angleText, DistanceFont.FontFamily, (int)DistanceFont.Style, fontSize, PointF.Empty,
                           StringFormat.GenericDefault);
                RectangleF rectangle = path.GetBounds();
                textSize = rectangle.Size;
                // Adding twice the bounds origin leaves a margin on both sides: bounds at (2, 3)
                // sized 40x12 give a text size of 44x18.
                textOffset = new SizeF(rectangle.X * 2, rectangle.Y * 2);
                textSize.Width += textOffset.Width;
                textSize.Height += textOffset.Height;

                int leftStartTextAnglePart = 0;
                int rightStartTextAnglePart = 0;

                // When mirrored, the arm angles get the same 180-degree turn as the arc start,
                // with one wrap past 360; a value of exactly 360 is not wrapped.
                angleStartCorrected += 180 * (SourceAnnotation.VerticalMirrored ? 1 : 0);
                angleEndCorrected += 180 * (SourceAnnotation.VerticalMirrored ? 1 : 0);

                angleStartCorrected = (angleStartCorrected > 360) ?
                   (angleStartCorrected - 360) : angleStartCorrected;
                angleEndCorrected = (angleEndCorrected > 360) ?
                   (angleEndCorrected - 360) : angleEndCorrected;

                // Each arm is sorted into quadrant 1 to 4 by 90-degree ranges; a value outside 0
                // to 360 leaves the quadrant at 0.
                if (angleStartCorrected >= 0 && angleStartCorrected < 90)
                    leftStartTextAnglePart = 1;
                if (angleStartCorrected >= 90 && angleStartCorrected < 180)
                    leftStartTextAnglePart = 2;
                if (angleStartCorrected >= 180 && angleStartCorrected < 270)
                    leftStartTextAnglePart = 3;
                if (angleStartCorrected >= 270 && angleStartCorrected < 360)
                    leftStartTextAnglePart = 4;

                if (angleEndCorrected >= 0 && angleEndCorrected < 90)
                    rightStartTextAnglePart = 1;
                if (angleEndCorrected >= 90 && angleEndCorrected < 180)
                    rightStartTextAnglePart = 2;
                if (angleEndCorrected >= 180 && angleEndCorrected < 270)
                    rightStartTextAnglePart = 3;
                if (angleEndCorrected >= 270 && angleEndCorrected < 360)
                    rightStartTextAnglePart = 4;



                int textStartFreeAnglePart = 1;

                // Picks the first quadrant that neither arm lies in: arms in 1 and 2 pick 3, and
                // both arms in 1 pick 2.
                for (int i = 1; i < 5; i++)
                {
                    if (i != leftStartTextAnglePart && i !=
                        rightStartTextAnglePart)
                    {

                        textStartFreeAnglePart = i;
                        break;
                    }
                }


                // offset the text
                if (textStartFreeAnglePart == 1)
                    textPoint.Y -= textSize.Height;

                // Quadrant 2 leaves the text at the vertex, 1 moves it up by its height, 3 moves
                // it left by its width and 4 does both, so the text box lies on the side of the
                // chosen quadrant.
                if (textStartFreeAnglePart == 3)
                    textPoint.X -= textSize.Width;

                if (textStartFreeAnglePart == 4)
                {
                    textPoint.X -= textSize.Width;
                    textPoint.Y -= textSize.Height;
                }

                using (Matrix matrixOriginal = new Matrix())
                {
                    // Moves the path to the text point with Y negated and lowered by the text
                    // height. The appended Scale shrinks this translation by 0.75 as well. The
                    // last translation is not scaled; it subtracts the appearance origin and adds
                    // the MediaBox height.
                    matrixOriginal.Translate(textPoint.X, -textPoint.Y - textSize.Height);
                    matrixOriginal.Scale(0.75f, 0.75f, MatrixOrder.Append);
                    matrixOriginal.Translate(-this.AppearanceObject.X,
                        -this.AppearanceObject.Y + Annotation.Page.MediaBox.Height, MatrixOrder.Append);
                    path.Transform(matrixOriginal);
                }

                // The text is filled as a path in DistanceColor rather than drawn as a string.
                graphics.FillPath(new PdfBrush(DistanceColor), path);


            }



        }
        #endregion
    }
}
