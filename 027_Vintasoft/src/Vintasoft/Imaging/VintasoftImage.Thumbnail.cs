using System.Drawing;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.UI;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// The thumbnail of a <see cref="VintasoftImage"/>.
    /// </summary>
    public partial class VintasoftImage
    {

        /// <summary>
        /// The thumbnail of the image, created on first use.
        /// </summary>
        Thumbnail _thumbnail;

        /// <summary>
        /// Returns a thumbnail of this image of the specified size.
        /// </summary>
        /// <param name="size">Size of the thumbnail.</param>
        public VintasoftImage GetThumbnail(Size size)
        {
            return new VintasoftImage(DecoderFactory.CreateThumbnail(GetVintasoftBitmap(), size), true);
        }

        /// <summary>
        /// Gets the thumbnail of the image (the thumbnail viewer shows it).
        /// </summary>
        public Thumbnail Thumbnail
        {
            get
            {
                lock (this)
                {
                    if (_thumbnail == null)
                        _thumbnail = new Thumbnail(this);
                    return _thumbnail;
                }
            }
        }

        /// <summary>
        /// Releases the thumbnail of the image and the image.
        /// </summary>
        internal void DisposeInternal()
        {
            if (_thumbnail != null)
                _thumbnail.Dispose();
            Dispose();
        }

    }
}
