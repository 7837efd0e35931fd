/*
 * Keeps a line annotation's start and end points in step with its figure's first two reference
 * points before the base editor runs.
 */
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
	/// <summary>
	/// Editor of points for graphics figure, that represents line PDF annotation.
	/// </summary>
	internal class LinePointsEditor : AnnotationPointsEditor
	{
		internal LinePointsEditor(PdfLineAnnotationGraphicsFigure figure)
			: base(figure)
		{
		}

		public override void SetPoint(int index, PointF newValue)
		{
			PdfLineAnnotation annotation = (PdfLineAnnotation)Annotation;
			// Indices other than 0 and 1 change no endpoint and only reach the base editor.
			if (index == 0)
			{
				annotation.StartPoint = newValue;
			}
			if (index == 1)
			{
				annotation.EndPoint = newValue;
			}
			base.SetPoint(index, newValue);
		}

		public override void SetPoints(PointF[] points, bool checkTranslateTransform)
		{
			PdfLineAnnotation annotation = (PdfLineAnnotation)Annotation;
			// The array needs at least two entries.
			annotation.StartPoint = points[0];
			annotation.EndPoint = points[1];
			base.SetPoints(points, checkTranslateTransform);
		}
	}
}
