/*
 * Moves or reshapes a free text annotation when its figure's reference points change: points 0 and
 * 1 are opposite rectangle corners, and with four points, 2 is the callout knee and 3 its end.
 */
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
	internal class FreeTextPointsEditor : AnnotationPointsEditor
	{
		internal FreeTextPointsEditor(PdfFreeTextAnnotationGraphicsFigure figure)
			: base(figure)
		{
		}

		public override void SetPoint(int index, PointF newValue)
		{
			PointF[] points = Figure.ReferencePoints.ToArray();
			points[index] = newValue;
			// False skips the translation check, so dragging one point always reshapes.
			SetPoints(points, false);
		}

		public override void SetPoints(PointF[] points, bool checkTranslateTransform)
		{
			PdfFreeTextAnnotation annotation = (PdfFreeTextAnnotation)Annotation;
			PointF shiftPoint;

			// When every point moved by one offset, the rectangle and callout line shift together.
			if (checkTranslateTransform &&
				PdfAnnotationGraphicsFigure.GetIsTranslateTransform(
					Figure.ReferencePoints.ToArray(), points, out shiftPoint))
			{
				PointF[] points2 = annotation.CalloutLinePoints;

				if (points2 != null)
				{
					GeometryHelper.TranslatePoints(points2, shiftPoint);

					annotation.CalloutLinePoints = points2;
				}

				RectangleF rect = annotation.Rectangle;
				rect.Offset(shiftPoint);

				annotation.Rectangle = rect;
			}
			else
			{
				RectangleF rectangle = GeometryHelper.CreateRectangle(points[0], points[1]);

				if (points.Length == 4) // if there is callout line with 2 rectangles
				{
					RectangleF calloutRectangle = RectangleF.Union(
						GeometryHelper.CreateRectangleFromCenter(rectangle, points[2]), rectangle);

					// The knee snaps to the border of the union of the text rectangle and a
					// rectangle placed at points[2]; the line then runs end, knee, nearest text
					// rectangle border point.
					points[2] = GeometryHelper.GetNearestBorderPoint(calloutRectangle, points[3]);

					PointF[] calloutPointF = new PointF[3];

					calloutPointF[0] = points[3];
					calloutPointF[1] = points[2];
					calloutPointF[2] = GeometryHelper.GetNearestBorderPoint(rectangle, calloutPointF[1]);

					annotation.CalloutLinePoints = calloutPointF;
				}
				else
				{
					// Two or three points remove the callout.
					annotation.CalloutLinePoints = null;
				}

				ApplyPointsToAnnotation(false, points);
			}

			Figure.ReferencePoints.ClearAndAddRange(points);
		}
	}
}
