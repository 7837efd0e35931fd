/*
 * Abstract glyph path with point access and index stepping. TransformPoints builds one affine
 * transform from the matrix, then reads, maps and writes back each point through GetPoint and
 * SetPoint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
	internal abstract class GlyphPathBase
	{
		private uint flags;

		internal GlyphPathBase()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal uint GetFlags()
		{
			return flags;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFlags(uint value)
		{
			flags = value;
		}

		internal abstract int GetPointCount();

		internal abstract int GetNextIndex(int index);

		internal abstract void AddToPath(GraphicsPath path);

		internal abstract void SetPoint(int index, float x, float y);

		internal abstract void GetPoint(int index, out float x, out float y);

		/// <summary>
		/// Starting from index 0, each step moves one past the result of GetNextIndex. Zero or
		/// negative steps return 0.
		/// </summary>
		internal int StepIndex(int steps)
		{
			int index = 0;
			for (; steps > 0; steps--)
			{
				index = GetNextIndex(index) + 1;
			}
			return index;
		}

		internal void TransformPoints(Vintasoft.Imaging.Utils.AffineMatrix matrix)
		{
			PointFTransform transform = PointFAffineTransform.FromMatrix(matrix);
			int count = GetPointCount();
			for (int i = 0; i < count; i++)
			{
				GetPoint(i, out float x, out float y);
				PointF point = transform.TransformPoint(new PointF(x, y));
				SetPoint(i, point.X, point.Y);
			}
		}
	}
}
