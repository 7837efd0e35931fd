/*
 * A detected block made of any number of point polygons, all kept in one list that drawing, path
 * building, shifting and axis swapping walk in order. Both the constructor and AddPolygon drop
 * empty arrays, so every stored polygon has at least one point. The list holds the callers' arrays
 * themselves, so Offset and Normalize change those arrays too.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App
{
	internal class PolygonShape : DetectedBlock
	{
		private List<Point[]> polygons;
		
		internal PolygonShape(Point[] polygon)
		{
			polygons = new System.Collections.Generic.List<Point[]>();

			if (polygon.Length > 0)
			{
				polygons.Add(polygon);
			}
		}
		
		internal List<Point[]> Polygons
		{
			get
			{
				return polygons;
			}
		}

		internal override GraphicsPath ToGraphicsPath()
		{
			GraphicsPath path = new GraphicsPath();

			for (int index = 0; index < polygons.Count; index++)
			{
				path.AddPolygon(polygons[index]);
			}
			return path;
		}
		
		internal override void Draw(Graphics graphics, Brush brush)
		{
			for (int index = 0; index < polygons.Count; index++)
			{
				graphics.FillPolygon(brush, polygons[index]);
			}
		}
		
		internal override void Offset(int dx, int dy)
		{
			for (int polygonIndex = 0; polygonIndex < polygons.Count; polygonIndex++)
			{
				for (int pointIndex = 0; pointIndex < polygons[polygonIndex].Length; pointIndex++)
				{
					// Array elements are variables, so calling Offset on the Point struct changes
					// the stored point in place.
					polygons[polygonIndex][pointIndex].Offset(dx, dy);
				}
			}
		}
		
		internal override void Normalize()
		{
			for (int polygonIndex = 0; polygonIndex < polygons.Count; polygonIndex++)
			{
				for (int pointIndex = 0; pointIndex < polygons[polygonIndex].Length; pointIndex++)
				{
					Point point = polygons[polygonIndex][pointIndex];
					
					// Swaps each point's axes: (3, 7) becomes (7, 3).
					polygons[polygonIndex][pointIndex] = new Point(point.Y, point.X);
				}
			}
		}
		
		internal void AddPolygon(Point[] polygon)
		{
			if (polygon.Length > 0)
			{
				polygons.Add(polygon);
			}
		}
	}
}
