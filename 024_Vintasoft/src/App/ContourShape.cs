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
		/// ignoreTop and ignoreBottom receive completion flags, where true means that end was
		/// traced completely; percentage is not stored.
		/// </summary>
		internal ContourShape(Point[] points, Point[] points1, Point[] points2,
			bool ignoreTop, bool ignoreBottom, double percentage,
			int fl, int len2) : base(points)
		{
			this.sj = points1;
			this.sk = points2;
			this.sl = ignoreTop;
			this.sm = ignoreBottom;
			this.sh = fl;
			this.si = len2;
		}
		/// <summary>
		/// Gets average width of the object.
		/// </summary>
		internal int Thickness
		{
			get
			{
				return sh;
			}
		}
		/// <summary>
		/// Gets border points of the top splitter.
		/// </summary>
		internal System.Drawing.Point[] Outline
		{
			get
			{
				return sj;
			}
		}
		/// <summary>
		/// Gets border points of the bottom splitter.
		/// </summary>
		internal System.Drawing.Point[] Holes
		{
			get
			{
				return sk;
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
		internal override void Offset2(int x, int y)
		{
			// The split line points are moved along with the polygon, so both stay in the same
			// coordinates.
			base.Offset2(x, y);
			for (int i = 0; i < sj.Length; i++)
			{
				sj[i].Offset(x, y);
			}
			for (int i = 0; i < sk.Length; i++)
			{
				sk[i].Offset(x, y);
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
			for (int i = 0; i < sj.Length; i++)
			{
				Point point = sj[i];
				sj[i] = new Point(point.Y, point.X);
			}
			// swap coordinates of the bottom split-line points
			for (int i = 0; i < sk.Length; i++)
			{
				Point point = sk[i];
				sk[i] = new Point(point.Y, point.X);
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
			return CalcCenter(sj);
		}
		/// <summary>
		/// Returns center of <see cref="Holes"/> points.
		/// </summary>
		/// <returns>
		/// <see cref="PointF"/> object.
		/// </returns>
		internal PointF HolesCentroid()
		{
			return CalcCenter(sk);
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
				(float)sumX / (float)points.Length,
				(float)sumY / (float)points.Length);
		}
		private int sh;
		private int si;
		private Point[] sj;
		private Point[] sk;
		private bool sl;
		private bool sm;
	}
}
