using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
	/// <summary>
	/// Points editor for ink annotations, whose reference points are all strokes flattened into one
	/// list.
	/// </summary>
	internal partial class InkPointsEditor : AnnotationPointsEditor
	{
		internal InkPointsEditor(PdfInkAnnotationGraphicsFigure figure)
			: base(figure)
		{
		}

		public override void SetPoint(int index, PointF newValue)
		{
			PointF[] points;

			// An index equal to the count appends one point; larger indices throw.
			if (index < Figure.ReferencePoints.Count)
				points = Figure.ReferencePoints.ToArray();
			else
			{
				points = new PointF[Figure.ReferencePoints.Count + 1];
				Figure.ReferencePoints.CopyTo(points, 0);
			}

			points[index] = newValue;

			PdfInkAnnotation annotation = (PdfInkAnnotation)Annotation;
			// The annotation is cast but unused here; the flat point array goes to WritePointsToStrokes.
			WritePointsToStrokes(points);

			ApplyPointsToAnnotation(false, points);

			if (index == Figure.ReferencePoints.Count)
				Figure.ReferencePoints.Add(newValue);
			else
				Figure.ReferencePoints[index] = newValue;
		}

		/// <summary>
		/// WritePointsToStrokes runs before the base editor so the annotation is updated first.
		/// </summary>
		public override void SetPoints(PointF[] points, bool checkTranslateTransform)
		{
			WritePointsToStrokes(points);
			base.SetPoints(points, checkTranslateTransform);
		}
	}
}
