namespace ColorConversion
{
	/// <summary>
	/// Converter that JpegDecoderFactory creates; it converts as BlockColorConverterBase.Convert.
	/// </summary>
	internal class FourChannelDecoder : BlockColorConverterBase
	{
		internal FourChannelDecoder(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}
	}
}
