using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents polygonal annotation.
	/// </summary>
	public class PdfPolygonalAnnotationGraphicsFigure : PdfAnnotationGraphicsFigure
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPolygonalAnnotationGraphicsFigure"/> class.
		/// </summary>
		/// <param name="annotation">The polygonal annotation.</param>
		public PdfPolygonalAnnotationGraphicsFigure(PdfPolygonalAnnotation annotation)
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
			PdfPolygonalAnnotation annotation = (PdfPolygonalAnnotation)Annotation;
			PointF[] points = annotation.Points;

			// A missing Points entry gives an empty array, so the editor never sees null.
			if (points == null)
				return new PointF[0];

			return points;
		}

		/// <summary>
		/// Creates the editor of reference points for annotation.
		/// </summary>
		/// <returns>Editor of reference points for annotation.</returns>
		public override GraphicsFigurePointsEditor CreatePointsEditor()
		{
			return new PolygonalPointsEditor(this);
		}
		#endregion

	}
}
