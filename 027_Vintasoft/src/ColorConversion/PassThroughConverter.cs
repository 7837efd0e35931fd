/*
 * Holds no state of its own; the constructor forwards width, height, stride and components to the
 * base unchanged.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class PassThroughConverter : BlockColorConverterBase
	{
		internal PassThroughConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}
	}
}
