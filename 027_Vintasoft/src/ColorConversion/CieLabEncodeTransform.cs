/*
 * A CieLab-to-CieLab transform that copies the first channel of each 3-channel colour unchanged
 * and passes the second and third channels through cue.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal partial class CieLabEncodeTransform : ColorTransform
	{
		#region Constructors

		internal CieLabEncodeTransform()
			: base(
            // description
            StringTable.lwz(),
            // source color format
            ColorSpaceFormats.CieLab,
            // destination color format
            ColorSpaceFormats.CieLab)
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
			// Colours are packed three doubles each, so for sourceIndex 6 and a count of 2 the
			// loop covers indexes 6 to 11, and destIndex advances by the same three per colour.
			int endIndex = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < endIndex)
			{
				destColorChannels[destIndex] = sourceColorChannels[sourceIndex];
				destColorChannels[destIndex + 1] = cue(sourceColorChannels[sourceIndex + 1]);
				destColorChannels[destIndex + 2] = cue(sourceColorChannels[sourceIndex + 2]);

				sourceIndex += 3;
				destIndex += 3;
			}
		}

		#endregion
	}
}
