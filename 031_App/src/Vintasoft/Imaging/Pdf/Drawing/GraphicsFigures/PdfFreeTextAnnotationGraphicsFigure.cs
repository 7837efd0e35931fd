using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Graphics figure that represents free text annotation.
	/// </summary>
	public class PdfFreeTextAnnotationGraphicsFigure : PdfAnnotationGraphicsFigure
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFreeTextAnnotationGraphicsFigure"/> class.
		/// </summary>
		/// <param name="annotation">The free text annotation.</param>
		public PdfFreeTextAnnotationGraphicsFigure(PdfFreeTextAnnotation annotation)
			: base(annotation, VisiblePointType.ControlPoint, true)
		{
		}

		#endregion


		#region Methods

		/// <summary>
		/// Returns the set of references points that is source for <see cref="GraphicsFigure.ReferencePoints"/>.
		/// </summary>
		/// <returns>
		/// The set of references points.
		/// </returns>
		public override PointF[] GetSourceReferencePoints()
		{
			// The rectangle is reduced by the text padding, so the corner points outline the text
			// area, not the annotation rectangle.
			PdfFreeTextAnnotation annotation = (PdfFreeTextAnnotation)Annotation;
			RectangleF rectangle = annotation.TextPadding.ApplyTo(annotation.Rectangle);

			PointF[] calloutLinePoints = annotation.CalloutLinePoints;
			// The last callout point is left out, so three callout points give 2 + 3 - 1 = 4
			// reference points.
			PointF[] referencePoints = new PointF[calloutLinePoints == null ? 2 : 2 + calloutLinePoints.Length - 1];

			referencePoints[0] = rectangle.Location;
			referencePoints[1] = new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);

			if (calloutLinePoints != null)
			{
				// Callout points are copied in reverse, skipping the last one: callout [A, B, C]
				// gives reference points [B, A] at indices 2 and 3.
				for (int i = calloutLinePoints.Length - 2, j = 2; i >= 0; i--, j++)
				{
					referencePoints[j] = calloutLinePoints[i];
				}
			}

			return referencePoints;
		}

		/// <summary>
		/// Creates the editor of reference points for annotation.
		/// </summary>
		/// <returns>
		/// The editor of reference points for annotation.
		/// </returns>
		public override GraphicsFigurePointsEditor CreatePointsEditor()
		{
			// The editor relies on this point layout: two corners, then the reversed callout
			// points.
			return new FreeTextPointsEditor(this);
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>
		/// Copy of this object.
		/// </returns>
		public override object Clone()
		{
			PdfFreeTextAnnotationGraphicsFigure result = new PdfFreeTextAnnotationGraphicsFigure(
				(PdfFreeTextAnnotation)Annotation);
			// The new figure shares the same annotation object; CopyTo carries the figure state
			// over.
			CopyTo(result);
			return result;
		}

		#endregion

	}
}
