namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// The Exif data of a JPEG file: the TIFF structure stored in the APP1 Exif segment.
    /// </summary>
    public class ExifData
    {
        byte[] _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifData"/> class with no tags.
        /// </summary>
        public ExifData()
            : this(new byte[0])
        {
        }

        internal ExifData(byte[] data)
        {
            _data = data;
        }

        internal byte[] GetData() =>
            _data;
    }
}
