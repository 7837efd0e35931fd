using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Base class of the figures that show a PDF annotation: the reference points of the figure are
	/// taken from the annotation, and a change of the points changes the annotation (through the points
	/// editor of the figure).
	/// </summary>
	public abstract class PdfAnnotationGraphicsFigure : PointBasedGraphicsFigure
	{
		#region Fields

		PdfAnnotation annotation;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationGraphicsFigure"/> class.
		/// </summary>
		/// <param name="annotation">The annotation.</param>
		/// <param name="visiblePoints">The points of the figure its view shows as handles (the figures pass it; nothing reads it).</param>
		/// <param name="isPointCountFixed">Whether the figure keeps its count of reference points.</param>
		protected PdfAnnotationGraphicsFigure(PdfAnnotation annotation, VisiblePointType visiblePoints, bool isPointCountFixed)
			: base(0, isPointCountFixed)
		{
			this.annotation = annotation;
			ReferencePoints.Reset(GetSourceReferencePoints());
			PointsEditor = CreatePointsEditor();
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the annotation.
		/// </summary>
		public PdfAnnotation Annotation
		{
			get
			{
				return annotation;
			}
		}
		#endregion


		#region Methods

		/// <summary>
		/// Returns the set of references points that is source for <see cref="GraphicsFigure.ReferencePoints"/>.
		/// </summary>
		public abstract PointF[] GetSourceReferencePoints();

		/// <summary>
		/// Creates the editor of reference points for annotation.
		/// </summary>
		public abstract GraphicsFigurePointsEditor CreatePointsEditor();

		/// <summary>
		/// Draws the normal appearance of the annotation in its rectangle (nothing when it has none).
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			PdfAnnotationAppearances appearances = annotation.Appearances;
			if (appearances == null)
				return;
			PdfFormXObjectResource form = appearances.GetForm(PdfAnnotationAppearanceStateType.Normal, null, false);
			if (form != null)
				graphics.DrawForm(form, annotation.Rectangle);
		}

		/// <summary>
		/// Returns the area of the figure: the rectangle of the annotation.
		/// </summary>
		public override RegionF GetRegion()
		{
			return new RegionF(annotation.Rectangle);
		}

		/// <summary>
		/// Creates a copy of this object, which shows the same annotation.
		/// </summary>
		public override object Clone()
		{
			PdfAnnotationGraphicsFigure result = annotation.CreateGraphicsFigure();
			CopyTo(result);
			return result;
		}

		/// <summary>
		/// Determines whether the new points are the old points moved by one offset.
		/// </summary>
		/// <param name="oldPoints">The old points.</param>
		/// <param name="newPoints">The new points.</param>
		/// <param name="offset">The offset (empty when the points are the same).</param>
		internal static bool GetIsTranslateTransform(PointF[] oldPoints, PointF[] newPoints, out PointF offset)
		{
			offset = PointF.Empty;
			if (oldPoints.Length != newPoints.Length || oldPoints.Length == 0)
				return false;
			float dx = newPoints[0].X - oldPoints[0].X;
			float dy = newPoints[0].Y - oldPoints[0].Y;
			const float epsilon = 0.001f;
			for (int i = 1; i < oldPoints.Length; i++)
			{
				if (Math.Abs(newPoints[i].X - oldPoints[i].X - dx) > epsilon || Math.Abs(newPoints[i].Y - oldPoints[i].Y - dy) > epsilon)
					return false;
			}
			offset = new PointF(dx, dy);
			return true;
		}
		#endregion
	}
}
