/*
 * Declares a ColorDecoder subtype that adds no members or behavior of its own.
 */
namespace RawInternal
{
	internal class TiffSubDirectory : ColorDecoder
	{
		/// <summary>
		/// All three arguments pass unchanged to the ColorDecoder constructor.
		/// </summary>
		internal TiffSubDirectory(Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagCollection tags, Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileFormat fileFormat, DemosaicContext context) : base(tags, fileFormat, context)
		{
		}
	}
}
