using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.ImageFiles.Dib;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Bmp { 
    /// <summary>
    /// Represents a BMP image page.
    /// </summary>
    public class BmpPage : DibPage {

        internal BmpPage(ImageFileSource source, uint position)
            : base(source, position) { }


        /// <summary>
        /// Only RLE selects compressed output; any other compression value is saved uncompressed.
        /// </summary>
        internal BmpPage(ImageFileSource source, VintasoftImage image, BmpCompression compression)
            : base(source, image, compression == BmpCompression.RLE) { }


        #region Properties

        /// <summary>
        /// Gets a value indicating the type of compression, that is used to save image page.
        /// </summary>
        public BmpCompression Compression {
            get {
                // Compression is read from the page's info header, so it reflects the stored data,
                // not the settings used to create the file.
                switch (this.GetInfoHeader().GetCompression()) {
                    case ElementType.Rle8:
                    case ElementType.Rle4:
                        return BmpCompression.RLE;
                    // JPEG and PNG data are reported as Unsupported instead of None so callers can
                    // tell they cannot be decoded as plain pixels.
                    case ElementType.Jpeg:
                    case ElementType.Png:
                        return BmpCompression.Unsupported;
                    default:
                        return BmpCompression.None;
                }
            }
        }

        #endregion
    }
}
