/*
 * Stores one frame component's id and splits its packed sampling byte into horizontal and vertical
 * factors.
 */
namespace ColorConversion
{
	internal class FrameComponent
	{
		private byte samplingFactors;

		private byte componentId;

		private byte horizontalSampling;

		private byte verticalSampling;

		internal byte HorizontalSampling()
		{
			return this.horizontalSampling;
		}

		internal FrameComponent(byte componentId, byte samplingFactors)
		{
			this.samplingFactors = samplingFactors;
			this.componentId = componentId;
			// The high nibble is horizontal and the low nibble vertical, so 0x21 gives 2 and 1.
			this.horizontalSampling = (byte)(samplingFactors >> 4);
			this.verticalSampling = (byte)(samplingFactors & 15);
		}
	}
}
