/*
 * Writes a polygonal annotation's vertices from its figure's reference points, letting one edit
 * replace or append a vertex.
 */
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
	internal class PolygonalPointsEditor : AnnotationPointsEditor
	{
		internal PolygonalPointsEditor(PdfPolygonalAnnotationGraphicsFigure figure)
			: base(figure)
		{
		}

		public override void SetPoint(int index, PointF newValue)
		{
			PointF[] points;

			// Index equal to Count appends: three points with index 3 gives four; a larger index
			// throws.
			if (index < Figure.ReferencePoints.Count)
				points = Figure.ReferencePoints.ToArray();
			else
			{
				points = new PointF[Figure.ReferencePoints.Count + 1];
				Figure.ReferencePoints.CopyTo(points, 0);
			}

			points[index] = newValue;

			PdfPolygonalAnnotation annotation = (PdfPolygonalAnnotation)Annotation;
			annotation.Points = points;
			ApplyPointsToAnnotation(false, points);

			// Only the append case adds, keeping the figure's list equal to the annotation's
			// array.
			if (index == Figure.ReferencePoints.Count)
				Figure.ReferencePoints.Add(newValue);
			else
				Figure.ReferencePoints[index] = newValue;
		}

		public override void SetPoints(PointF[] points, bool checkTranslateTransform)
		{
			PdfPolygonalAnnotation annotation = (PdfPolygonalAnnotation)Annotation;
			annotation.Points = points;
			base.SetPoints(points, checkTranslateTransform);
		}
	}
}
