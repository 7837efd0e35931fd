/*
 * Adds no fields or logic; the constructor forwards width, height, stride and components to the
 * base.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal class IdentityConverter : BlockColorConverterBase
	{
		internal IdentityConverter(int width, int height, int stride, ComponentList components) : base(width, height, stride, components)
		{
		}
	}
}
