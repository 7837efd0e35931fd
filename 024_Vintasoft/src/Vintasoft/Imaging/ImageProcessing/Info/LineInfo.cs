/*
 * Holds a line as a list of point arrays, one per polygon. The internal constructor clones each
 * polygon array of a ContourShape, so later edits to the contour's arrays do not reach this line.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
	public class LineInfo
	{
		private List<Point[]> points;
		
		public LineInfo()
		{
			points = new System.Collections.Generic.List<Point[]>();
		}
		
		internal LineInfo(App.ContourShape contour)
		{
			points = new List<System.Drawing.Point[]>();
			
			for (int index = 0; index < contour.Polygons.Count; index++)
			{
				points.Add((Point[]) contour.Polygons[index].Clone());
			}
		}
		
		public System.Collections.Generic.List<Point[]> Points
		{
			get
			{
				return points;
			}
		}
	}
}
