/*
 * Glyph outline stored as parallel x and y float arrays, with point flags and contour end indices.
 * Transform applies a six-value affine matrix to every point in place.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Text
{
	internal partial class GlyphOutline : GlyphPathBase
	{
		private float[] xCoordinates;

		private float[] yCoordinates;

		private GlyphPointFlag[] pointFlags;

		private ushort[] contourEndPoints;

		internal GlyphOutline(int pointCount)
		{
			xCoordinates = new float[pointCount];
			yCoordinates = new float[pointCount];
		}

		/// <summary>
		/// Integer coordinates are widened to float. The length of xs sets the point count, so ys
		/// must be at least as long.
		/// </summary>
		internal GlyphOutline(int[] xs, int[] ys, GlyphPointFlag[] flags, ushort[] contourEnds)
		{
			xCoordinates = new float[xs.Length];
			yCoordinates = new float[ys.Length];
			for (int i = 0; i < xs.Length; i++)
			{
				xCoordinates[i] = xs[i];
				yCoordinates[i] = ys[i];
			}
			pointFlags = flags;
			contourEndPoints = contourEnds;
		}

		internal void Transform(float[] matrix)
		{
			// When the linear part is the identity, points are shifted directly without building a
			// matrix; [1, 0, 0, 1, 5, -3] adds 5 to each x and -3 to each y.
			if (matrix[0] == 1f && matrix[1] == 0f && matrix[2] == 0f && matrix[3] == 1f)
			{
				float offsetX = matrix[4];
				float offsetY = matrix[5];
				for (int i = 0; i < xCoordinates.Length; i++)
				{
					xCoordinates[i] += offsetX;
					yCoordinates[i] += offsetY;
				}
				return;
			}
			PointF[] points = new PointF[xCoordinates.Length];
			for (int j = 0; j < points.Length; j++)
			{
				points[j].X = xCoordinates[j];
				points[j].Y = yCoordinates[j];
			}
			using (Matrix transform = new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]))
			{
				transform.TransformPoints(points);
			}
			for (int k = 0; k < points.Length; k++)
			{
				xCoordinates[k] = points[k].X;
				yCoordinates[k] = points[k].Y;
			}
		}
	}
}
