namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// The names of metadata nodes. The EXIF and GPS directories are found by the name that their
    /// TIFF tag gives the node (TiffTag.Name: the name of the tag id); the code gives no value for
    /// the others, so they stay unset (null).
    /// </summary>
    internal static class MetadataName
    {

        internal static readonly string GifPageComment;

        internal static readonly string GifPageDelay;

        internal static readonly string JpegApp1Ifd0;

        internal static readonly string JpegApp1Ifd0ExifIfd = nameof(Codecs.ImageFiles.Tiff.TiffTagId.ExifIfd);

        internal static readonly string JpegApp1Ifd0GpsIfd = nameof(Codecs.ImageFiles.Tiff.TiffTagId.GpsIfd);

        internal static readonly string JpegApp1Ifd1;

        internal static readonly string JpegExifApp1Segment;

        internal static readonly string Thumbnail;

    }
}
