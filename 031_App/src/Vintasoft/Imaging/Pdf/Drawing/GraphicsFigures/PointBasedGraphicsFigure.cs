namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Base class of the figures that are given point by point (their view builds them by clicks and
	/// moves each point by its own handle).
	/// </summary>
	public abstract class PointBasedGraphicsFigure : GraphicsFigure
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PointBasedGraphicsFigure"/> class.
		/// </summary>
		/// <param name="referencePointCount">The count of reference points the figure starts with.</param>
		/// <param name="isPointCountFixed">Whether the figure keeps its count of reference points.</param>
		protected PointBasedGraphicsFigure(int referencePointCount, bool isPointCountFixed)
			: base(referencePointCount, isPointCountFixed)
		{
		}
	}
}
