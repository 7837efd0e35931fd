namespace ColorConversion
{
	/// <summary>
	/// Converter that JpegDecoderFactory creates; it converts as BlockColorConverterBase.Convert.
	/// </summary>
	internal class GrayscaleAdobeDecoder : BlockColorConverterBase
	{
		internal GrayscaleAdobeDecoder(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}
	}
}
