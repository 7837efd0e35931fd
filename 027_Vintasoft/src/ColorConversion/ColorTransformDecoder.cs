namespace ColorConversion
{
	/// <summary>
	/// Converter that JpegDecoderFactory creates; it converts as BlockColorConverterBase.Convert.
	/// </summary>
	internal class ColorTransformDecoder : BlockColorConverterBase
	{
		internal ColorTransformDecoder(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}
	}
}
