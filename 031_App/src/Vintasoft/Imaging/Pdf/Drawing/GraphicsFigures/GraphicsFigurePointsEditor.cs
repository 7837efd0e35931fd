using System.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Changes the reference points of a figure, keeping in step what the points stand for
	/// (for example the PDF annotation a figure shows).
	/// </summary>
	public class GraphicsFigurePointsEditor
	{
		#region Fields

		GraphicsFigure figure;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsFigurePointsEditor"/> class.
		/// </summary>
		/// <param name="figure">The figure whose points the editor changes.</param>
		protected GraphicsFigurePointsEditor(GraphicsFigure figure)
		{
			this.figure = figure;
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the figure whose points the editor changes.
		/// </summary>
		public GraphicsFigure Figure
		{
			get
			{
				return figure;
			}
		}
		#endregion


		#region Methods

		/// <summary>
		/// Sets the point at the specified index; an index equal to the point count adds a point.
		/// </summary>
		public virtual void SetPoint(int index, PointF newValue)
		{
			if (index == figure.ReferencePoints.Count)
				figure.ReferencePoints.Add(newValue);
			else
				figure.ReferencePoints[index] = newValue;
		}

		/// <summary>
		/// Replaces all points.
		/// </summary>
		/// <param name="points">The new points.</param>
		/// <param name="checkTranslateTransform">Whether to check if the new points only move the old points.</param>
		public virtual void SetPoints(PointF[] points, bool checkTranslateTransform)
		{
			figure.ReferencePoints.ClearAndAddRange(points);
		}
		#endregion
	}
}
