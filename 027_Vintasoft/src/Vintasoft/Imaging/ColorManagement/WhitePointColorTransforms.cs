/*
 * Two abstract transforms with fixed white points: one reports the D50 point as source and D65 as
 * destination, and the other reports the reverse. Both return these values unchanged through
 * SourceWhitePoint and DestWhitePoint.
 */
using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ColorManagement
{
	public abstract class ColorTransformD50ToD65 : ColorTransformWithWhitePoint
	{
		/// <summary>
		/// XYZ values scaled so Y is 1.0; the two classes use the same pair with source and
		/// destination swapped.
		/// </summary>
		private XyzColor sourceWhitePoint = new XyzColor(0.9642, 1.0, 0.8249);

		private XyzColor destWhitePoint = new XyzColor(0.9505, 1.0, 1.0891);

		protected ColorTransformD50ToD65(string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat) : base(description, sourceColorFormat, destColorFormat)
		{
		}

		public override XyzColor SourceWhitePoint
		{
			get
			{
				return this.sourceWhitePoint;
			}
		}

		public override XyzColor DestWhitePoint
		{
			get
			{
				return this.destWhitePoint;
			}
		}
	}

	public abstract class ColorTransformD65ToD50 : ColorTransformWithWhitePoint
	{
		private XyzColor sourceWhitePoint = new XyzColor(0.9505, 1.0, 1.0891);

		private XyzColor destWhitePoint = new XyzColor(0.9642, 1.0, 0.8249);

		protected ColorTransformD65ToD50(string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat) : base(description, sourceColorFormat, destColorFormat)
		{
		}

		public override XyzColor SourceWhitePoint
		{
			get
			{
				return this.sourceWhitePoint;
			}
		}

		public override XyzColor DestWhitePoint
		{
			get
			{
				return this.destWhitePoint;
			}
		}
	}
}
