using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Graphics figure that represents line annotation.
	/// </summary>
	public class PdfLineAnnotationGraphicsFigure : PdfAnnotationGraphicsFigure
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLineAnnotationGraphicsFigure"/> class.
		/// </summary>
		/// <param name="annotation">The line annotation.</param>
		public PdfLineAnnotationGraphicsFigure(PdfLineAnnotation annotation)
			: base(annotation, VisiblePointType.ControlPoint, true)
		{
		}

		#endregion


		#region Methods

		/// <summary>
		/// Returns the set of references points that is source for <see cref="GraphicsFigure.ReferencePoints"/>.
		/// </summary>
		/// <returns>
		/// The start and end points of the line.
		/// </returns>
		public override PointF[] GetSourceReferencePoints()
		{
			// Reference points are always exactly start and end, in that order, matching
			// LinePointsEditor.
			PdfLineAnnotation annotation = (PdfLineAnnotation)Annotation;
			PointF[] referencePoints = new PointF[2];
			referencePoints[0] = annotation.StartPoint;
			referencePoints[1] = annotation.EndPoint;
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
			return new LinePointsEditor(this);
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>
		/// Copy of this object.
		/// </returns>
		public override object Clone()
		{
			PdfLineAnnotationGraphicsFigure result = new PdfLineAnnotationGraphicsFigure(
				(PdfLineAnnotation)Annotation);
			// The copy refers to the same annotation as this figure.
			CopyTo(result);
			return result;
		}

		#endregion

	}
}
