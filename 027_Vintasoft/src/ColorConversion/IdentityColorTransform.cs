/*
 * A transform whose source and destination formats are the same and which copies channel values
 * unchanged; its overrides let the optimizer drop it or fold it into a neighbouring transform.
 */
using System;

using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class IdentityColorTransform : ColorTransform
	{
		#region Constructors

		internal IdentityColorTransform(ColorSpaceType colorSpace, ColorChannelsOrder channelsOrder)
			: this(new ColorSpaceFormat(colorSpace, channelsOrder))
		{
		}

		internal IdentityColorTransform(ColorSpaceFormat cspace)
			: base(StringTable.lxa(), cspace, cspace)
		{
		}

		#endregion



		#region Properties

		public override bool IsThreadSafe
		{
			get { return true; }
		}

		#endregion



		#region Methods

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// Copies count times channel count values, so 4 colours of 3 channels copy 12 doubles.
			Array.Copy(sourceColorChannels, sourceIndex, destColorChannels, destIndex, sourceColorCount * this.SourceColorFormat.ColorChannelCount);
		}

		public override bool IsIdentity()
		{
			return true;
		}

		public override bool IsInverseTransform(ColorTransform transform)
		{
			return transform.IsIdentity() && transform.SourceColorFormat.Equals(this.DestColorFormat);
		}

		public override ColorTransform CreateOptimizedWith(ColorTransform transform)
		{
			// Returning the next transform makes the optimizer replace the pair with that
			// transform alone.
			return transform;
		}

		#endregion
	}
}
