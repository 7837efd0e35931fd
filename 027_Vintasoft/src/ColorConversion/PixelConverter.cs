/*
 * Base for converters that turn a row of source bytes into destination pixels through ConvertRow.
 * It only keeps the pixel manipulator that subclasses may use.
 */
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal abstract class PixelConverter
	{
		internal PixelConverter(PixelManipulator pixelManipulator)
		{
			this.pixelManipulator = pixelManipulator;
		}

		internal abstract void ConvertRow(int stride, byte[] source, int sourceOffset, int sourceLength, byte[] destination, int destinationOffset, int destinationLength);

		internal PixelManipulator pixelManipulator;
	}
}
