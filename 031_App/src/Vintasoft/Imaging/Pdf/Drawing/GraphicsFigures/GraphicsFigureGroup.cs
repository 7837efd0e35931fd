using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents a group of figures, drawn in their order.
	/// </summary>
	public class GraphicsFigureGroup : GraphicsFigure, IEnumerable<GraphicsFigure>
	{
		#region Fields

		List<GraphicsFigure> figures = new List<GraphicsFigure>();
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsFigureGroup"/> class.
		/// </summary>
		/// <param name="figures">The figures of the group.</param>
		public GraphicsFigureGroup(params GraphicsFigure[] figures)
			: base(0, true)
		{
			this.figures.AddRange(figures);
		}
		#endregion


		#region Methods

		/// <summary>
		/// Draws the figures of the group.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			foreach (GraphicsFigure figure in figures)
				figure.Draw(graphics);
		}

		/// <summary>
		/// Returns the area of the group: the box of the areas of its figures.
		/// </summary>
		public override RegionF GetRegion()
		{
			RectangleF bounds = RectangleF.Empty;
			foreach (GraphicsFigure figure in figures)
			{
				RectangleF figureBounds = figure.GetRegion().Bounds;
				bounds = bounds.IsEmpty ? figureBounds : RectangleF.Union(bounds, figureBounds);
			}
			return new RegionF(bounds);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance (the figures are copied too).
		/// </summary>
		public override object Clone()
		{
			GraphicsFigureGroup result = new GraphicsFigureGroup();
			CopyTo(result);
			foreach (GraphicsFigure figure in figures)
				result.figures.Add((GraphicsFigure)figure.Clone());
			return result;
		}

		/// <summary>
		/// Returns an enumerator that iterates through the figures of the group.
		/// </summary>
		public IEnumerator<GraphicsFigure> GetEnumerator()
		{
			return figures.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return figures.GetEnumerator();
		}
		#endregion
	}
}
