using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Text
{
	/// <summary>
	/// The points of a simple TrueType glyph: quadratic B-spline contours
	/// (OpenType specification, "glyf - Glyph Data", simple glyph description).
	/// </summary>
	internal partial class GlyphOutline
	{
		internal override int GetPointCount()
		{
			return xCoordinates.Length;
		}

		/// <summary>Returns the last point of the contour of a point.</summary>
		internal override int GetNextIndex(int index)
		{
			if (contourEndPoints != null)
			{
				for (int i = 0; i < contourEndPoints.Length; i++)
				{
					if (contourEndPoints[i] >= index)
						return contourEndPoints[i];
				}
			}
			return xCoordinates.Length - 1;
		}

		internal override void SetPoint(int index, float x, float y)
		{
			xCoordinates[index] = x;
			yCoordinates[index] = y;
		}

		internal override void GetPoint(int index, out float x, out float y)
		{
			x = xCoordinates[index];
			y = yCoordinates[index];
		}

		/// <summary>Adds the contours to a path; quadratic segments become cubic Bezier curves.</summary>
		internal override void AddToPath(GraphicsPath path)
		{
			if (contourEndPoints == null)
				return;
			int start = 0;
			for (int c = 0; c < contourEndPoints.Length; c++)
			{
				int end = contourEndPoints[c];
				int count = end - start + 1;
				if (count >= 2)
					AddContour(path, start, count);
				start = end + 1;
			}
		}

		private bool IsOnCurve(int index)
		{
			// Without flags every point counts as on-curve.
			return pointFlags == null || (pointFlags[index] & GlyphPointFlag.OnCurve) != 0;
		}

		private void AddContour(GraphicsPath path, int start, int count)
		{
			int first = -1;
			for (int i = 0; i < count; i++)
			{
				if (IsOnCurve(start + i))
				{
					first = i;
					break;
				}
			}
			PointF startPoint;
			if (first < 0)
			{
				// With no on-curve point the contour starts at the implied point between its first
				// two points, which needs count >= 2.
				startPoint = Middle(Point(start), Point(start + 1));
				first = 0;
			}
			else
			{
				startPoint = Point(start + first);
				first++;
			}
			List<PointF> points = new List<PointF>();
			points.Add(startPoint);
			PointF current = startPoint;
			PointF? control = null;
			for (int n = 0; n < count; n++)
			{
				// Starting after the first on-curve point and wrapping modulo count, the last step
				// reaches that point again and closes the contour with it.
				int index = start + (first + n) % count;
				PointF point = Point(index);
				if (IsOnCurve(index))
				{
					// A straight segment is a cubic whose control points equal its end points.
					if (control == null)
						points.AddRange(new PointF[] { current, point, point });
					else
						points.AddRange(Cubic(current, control.Value, point));
					current = point;
					control = null;
				}
				else
				{
					if (control != null)
					{
						// Two off-curve points in a row imply an on-curve point midway between
						// them.
						PointF middle = Middle(control.Value, point);
						points.AddRange(Cubic(current, control.Value, middle));
						current = middle;
					}
					control = point;
				}
			}
			if (control != null)
				points.AddRange(Cubic(current, control.Value, startPoint));
			else if (current != startPoint)
				points.AddRange(new PointF[] { current, startPoint, startPoint });
			path.StartFigure();
			// Each segment adds three points after the start point, so the list holds 1 + 3n
			// points as AddBeziers requires.
			if (points.Count >= 4)
				path.AddBeziers(points.ToArray());
			path.CloseFigure();
		}

		private PointF Point(int index)
		{
			return new PointF(xCoordinates[index], yCoordinates[index]);
		}

		private static PointF Middle(PointF a, PointF b)
		{
			return new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2);
		}

		/// <summary>
		/// Degree elevation: each cubic control point lies two thirds of the way from an end point
		/// to the quadratic control; (0,0), (3,3), (6,0) give (2,2), (4,2), (6,0).
		/// </summary>
		private static PointF[] Cubic(PointF from, PointF control, PointF to)
		{
			return new PointF[]
			{
				new PointF(from.X + 2f / 3f * (control.X - from.X), from.Y + 2f / 3f * (control.Y - from.Y)),
				new PointF(to.X + 2f / 3f * (control.X - to.X), to.Y + 2f / 3f * (control.Y - to.Y)),
				to
			};
		}
	}
}
