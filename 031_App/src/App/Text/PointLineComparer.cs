using System;
using System.Collections.Generic;
using System.Drawing;


namespace App.Text
{
	/// <summary>
	/// Компаратор точек: точки, X-координаты которых отличаются не более чем на допуск,
	/// упорядочиваются по возрастанию Y, остальные - по убыванию X.
	/// </summary>
	internal class PointLineComparer : IComparer<PointF>
	{
		#region Fields

		float tolerance;

		#endregion

		internal PointLineComparer(float tolerance)
		{
			this.tolerance = tolerance;
		}

		/// <summary>
		/// A tolerance of zero makes only points with exactly equal X share a column.
		/// </summary>
		internal PointLineComparer()
			: this(0)
		{            
		}

		internal float GetTolerance()
		{
			return tolerance;
		}

		internal void SetTolerance(float tolerance)
		{
			this.tolerance = tolerance;
		}


		/// <summary>
		/// Points whose X values differ by at most the tolerance count as one column and sort by
		/// ascending Y. Otherwise the larger X sorts first. With tolerance 2, (10,5) comes before
		/// (11,3) is false: they share a column, so (11,3) comes first because 3 &lt; 5. Exact ties
		/// on Y fall back to descending X.
		/// </summary>
		public int Compare(PointF pt1, PointF pt2)
		{
			float dx = Math.Abs(pt1.X - pt2.X);
			// The boundary is inclusive, so a difference equal to the tolerance still counts as
			// the same column.
			if (dx <= tolerance)
			{
				if (pt1.Y == pt2.Y)
				{
					if (pt1.X == pt2.X)
						return 0;
					else if (pt1.X > pt2.X)
						return -1;
					else
						return 1;
				}
				else if (pt1.Y > pt2.Y)
					return 1;
				else
					return -1;
			}
			else if (pt1.X > pt2.X)
				return -1;
			else
				return 1;
		}

	}
}
