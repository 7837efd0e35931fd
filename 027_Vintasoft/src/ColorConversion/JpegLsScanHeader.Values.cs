namespace ColorConversion
{
	internal partial class JpegLsScanHeader
	{
		internal byte Near()
		{
			return this.near;
		}

		/// <summary>
		/// NEAR 0 means exact reconstruction. Any other value allows each sample to differ by up to
		/// NEAR.
		/// </summary>
		internal bool IsLossless()
		{
			return this.near == 0;
		}

		internal FrameHeaderBlock FrameHeader()
		{
			return this.frameHeader;
		}

		internal PresetParametersBlock PresetParameters()
		{
			return this.presetParameters;
		}

		/// <summary>
		/// This overload sets the value that the parameterless one returns.
		/// </summary>
		internal void PresetParameters(PresetParametersBlock value)
		{
			this.presetParameters = value;
		}

		internal long DataEndOffset()
		{
			return this.dataEndOffset;
		}
	}
}
