using System.Collections.Generic;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents PDF ink annotation.
	/// </summary>
	public class PdfInkAnnotationGraphicsFigure : PdfAnnotationGraphicsFigure
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfInkAnnotationGraphicsFigure"/> class.
		/// </summary>
		/// <param name="annotation">Annotation.</param>
		public PdfInkAnnotationGraphicsFigure(PdfInkAnnotation annotation)
			: base(annotation, VisiblePointType.ControlPoint, false)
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
			// Strokes are concatenated in order, so stroke boundaries are not kept in the
			// reference points.
			PdfInkAnnotation annotation = (PdfInkAnnotation)Annotation;
			PointF[][] points = annotation.InkPoints;
			List<PointF> referencePoints = new List<PointF>();

			// No ink points give an empty array rather than null.
			if (points != null)
			{
				for (int i = 0; i < points.Length; i++)
				{
					referencePoints.AddRange(points[i]);
				}
			}

			// Two strokes of 3 and 2 points give 5 reference points.
			return referencePoints.ToArray();
		}

		/// <summary>
		/// Creates the editor of reference points for annotation.
		/// </summary>
		/// <returns>
		/// Editor of reference points for annotation.
		/// </returns>
		public override GraphicsFigurePointsEditor CreatePointsEditor()
		{
			return new InkPointsEditor(this);
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>Copy of this object.</returns>
		public override object Clone()
		{
			PdfInkAnnotationGraphicsFigure result = new PdfInkAnnotationGraphicsFigure(
				(PdfInkAnnotation)Annotation);
			// The clone shares the annotation with this figure.
			CopyTo(result);
			return result;
		}
		#endregion
	}
}
