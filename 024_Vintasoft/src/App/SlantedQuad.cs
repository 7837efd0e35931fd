using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App
{
	/// <summary>
	/// Object bounded by a top and a bottom split line.
	/// </summary>
	internal class SlantedQuad : ImageBounds
	{
		/// <summary>
		/// Copies the base bounds; the four corner points and the slope are set by the caller.
		/// </summary>
		internal SlantedQuad(ImageBounds bounds) : base(bounds)
		{
		}
		/// <summary>
		/// Gets or sets slope of the object's middle line.
		/// </summary>
		internal double Slope
		{
			get
			{
				return slope;
			}
			set
			{
				slope = value;
			}
		}
		/// <summary>
		/// Gets or sets top left position of top splitter.
		/// </summary>
		internal System.Drawing.Point TopLeft
		{
			get
			{
				return topLeft;
			}
			set
			{
				topLeft = value;
			}
		}
		/// <summary>
		/// Gets or sets top right position of top splitter.
		/// </summary>
		internal System.Drawing.Point TopRight
		{
			get
			{
				return topRight;
			}
			set
			{
				topRight = value;
			}
		}
		/// <summary>
		/// Gets or sets bottom right position of bottom splitter.
		/// </summary>
		internal System.Drawing.Point BottomRight
		{
			get
			{
				return bottomRight;
			}
			set
			{
				bottomRight = value;
			}
		}
		/// <summary>
		/// Gets or sets bottom left position of bottom splitter.
		/// </summary>
		internal System.Drawing.Point BottomLeft
		{
			get
			{
				return bottomLeft;
			}
			set
			{
				bottomLeft = value;
			}
		}
		/// <summary>
		/// The corners are image coordinates, and the rows of the top and bottom corners are the
		/// rows of the split lines.
		/// </summary>
		private double slope;
		private System.Drawing.Point topLeft;
		private System.Drawing.Point topRight;
		private System.Drawing.Point bottomRight;
		private System.Drawing.Point bottomLeft;
	}
}
