using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace App
{
	/// <summary>
	/// Outline of an object bounded by a top and a bottom split line.
	/// </summary>
	internal class ContourShape : PolygonShape
	{
		/// <summary>
		/// topComplete and bottomComplete receive completion flags, where true means that end was
		/// traced completely; percentage is not stored.
		/// </summary>
		internal ContourShape(Point[] points, Point[] topPoints, Point[] bottomPoints,
			bool topComplete, bool bottomComplete, double percentage,
			int thickness, int squaredLength) : base(points)
		{
			this.topPoints = topPoints;
			this.bottomPoints = bottomPoints;
			this.topComplete = topComplete;
			this.bottomComplete = bottomComplete;
			this.thickness = thickness;
			this.squaredLength = squaredLength;
		}
		/// <summary>
		/// Gets average width of the object.
		/// </summary>
		internal int Thickness
		{
			get
			{
				return thickness;
			}
		}
		/// <summary>
		/// Gets border points of the top splitter.
		/// </summary>
		internal System.Drawing.Point[] Outline
		{
			get
			{
				return topPoints;
			}
		}
		/// <summary>
		/// Gets border points of the bottom splitter.
		/// </summary>
		internal System.Drawing.Point[] Holes
		{
			get
			{
				return bottomPoints;
			}
		}
		/// <summary>
		/// Changes location of the object.
		/// </summary>
		/// <param name="x">
		/// Horizontal offset.
		/// </param>
		/// <param name="y">
		/// Vertical offset.
		/// </param>
		internal override void Offset(int x, int y)
		{
			// The split line points are moved along with the polygon, so both stay in the same
			// coordinates.
			base.Offset(x, y);
			for (int i = 0; i < topPoints.Length; i++)
			{
				topPoints[i].Offset(x, y);
			}
			for (int i = 0; i < bottomPoints.Length; i++)
			{
				bottomPoints[i].Offset(x, y);
			}
		}
		/// <summary>
		/// Swaps X and Y coordinates of all points of the object,
		/// including <see cref="Outline"/> and <see cref="Holes"/>.
		/// </summary>
		internal override void Normalize()
		{
			// Swapping X and Y turns the shape for work on the other axis; applying it twice
			// restores it.
			base.Normalize();
			// swap coordinates of the top split-line points
			for (int i = 0; i < topPoints.Length; i++)
			{
				Point point = topPoints[i];
				topPoints[i] = new Point(point.Y, point.X);
			}
			// swap coordinates of the bottom split-line points
			for (int i = 0; i < bottomPoints.Length; i++)
			{
				Point point = bottomPoints[i];
				bottomPoints[i] = new Point(point.Y, point.X);
			}
		}
		/// <summary>
		/// Returns center of <see cref="Outline"/> points.
		/// </summary>
		/// <returns>
		/// <see cref="PointF"/> object.
		/// </returns>
		internal PointF OutlineCentroid()
		{
			return CalcCenter(topPoints);
		}
		/// <summary>
		/// Returns center of <see cref="Holes"/> points.
		/// </summary>
		/// <returns>
		/// <see cref="PointF"/> object.
		/// </returns>
		internal PointF HolesCentroid()
		{
			return CalcCenter(bottomPoints);
		}
		/// <summary>
		/// Throws on an empty array; sums use long, so large point counts cannot overflow int.
		/// </summary>
		private static PointF CalcCenter(Point[] points)
		{
			if (points.Length == 0)
				throw new ArgumentOutOfRangeException();
			if (points.Length == 1)
				return points[0];
			// calc. mass center of points
			long sumX = 0, sumY = 0;
			for (int i = 0; i < points.Length; i++)
			{
				Point p = points[i];
				sumX += p.X;
				sumY += p.Y;
			}
			return new PointF(
                sumX / (float)points.Length,
                sumY / (float)points.Length);
		}
		private int thickness;
		private int squaredLength;
		private Point[] topPoints;
		private Point[] bottomPoints;
		private bool topComplete;
		private bool bottomComplete;
	}
}
