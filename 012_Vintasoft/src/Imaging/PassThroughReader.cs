/*
 * Holds a pixel buffer and its row length for byte-level reading, with the position field starting
 * at zero.
 */
namespace Imaging
{
	internal sealed class PassThroughReader : BitPixelReader
	{
        #region Fields

        byte[] pixels;
        int stride;
        int position;

        #endregion

        #region Constructors

        internal PassThroughReader(byte[] pixelData, int rowLength)
		{
			pixels = pixelData;
			stride = rowLength;
		}

        #endregion
	}
}
