/*
 * Derives a color decoder whose constructor passes the TIFF tags, file format and demosaic context
 * to the base constructor and does nothing else.
 */
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
	internal class TiffImageDescriptor : ColorDecoder
	{
		private double[] values;

		internal TiffImageDescriptor(TiffTagCollection tags, TiffFileFormat fileFormat, DemosaicContext context) : base(tags, fileFormat, context)
		{
		}
	}
}
