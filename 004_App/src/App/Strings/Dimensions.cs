/*
 * Mutable holder for an integer width and height plus a floating-point depth. The two-argument
 * constructor sets width and height through the properties and leaves depth at its default of 0.
 */
namespace App.Strings
{
	internal class Dimensions
	{
		private int width;

		private int height;

		private double depth;

		internal Dimensions(int width, int height, double depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		internal Dimensions(int width, int height)
		{
			this.Width = width;
			this.Height = height;
		}

		internal int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		internal int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		internal double Depth
		{
			get
			{
				return this.depth;
			}
			set
			{
				this.depth = value;
			}
		}
	}
}
