using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App
{
	/// <summary>
	/// Detected object.
	/// </summary>
	internal class ShapeGeometry : IDisposable
	{
		internal ShapeGeometry(PairKind shape) : this()
		{
			this.kind = shape;
		}
		/// <summary>
		/// Private constructor, used only for the ellipse form with its bounding rectangle.
		/// </summary>
		private ShapeGeometry(Rectangle bounds) : this()
		{
			this.kind = PairKind.Ellipse;
			this.bounds = bounds;
		}
		private PairKind kind;
		private Rectangle bounds = Rectangle.Empty;
		private List<Point> points = new List<Point>();
		private ShapeGeometry()
		{
		}
		/// <summary>
		/// <see cref="List{T}"/> of <see cref="Point"/> in the object.
		/// </summary>
		internal List<Point> Points
		{
			get
			{
				return points;
			}
		}
		/// <summary>
		/// Gets shape of the object.
		/// </summary>
		internal PairKind Kind
		{
			get
			{
				return kind;
			}
		}
		/// <summary>
		/// Clears the points of the object.
		/// </summary>
		public void Dispose()
		{
			// Only clears the point list; no unmanaged resources are held.
			points.Clear();
		}
		/// <summary>
		/// Returns a <see cref="GraphicsPath"/> corresponding
		/// to the region of the object.
		/// </summary>
		/// <returns></returns>
		internal GraphicsPath ToPath()
		{
			GraphicsPath result = new GraphicsPath();
			switch (Kind)
			{
				case PairKind.Ellipse:
					result.AddEllipse(bounds);
					break;
				case PairKind.Polygon:
					// translate shape to path
					result.AddPolygon(points.ToArray());
					break;
				default:
					// Kinds other than Ellipse and Polygon have no path.
					throw new NotImplementedException();
			}
			return result;
		}
	}
}
