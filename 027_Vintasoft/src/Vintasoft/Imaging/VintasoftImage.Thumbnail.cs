using System.Drawing;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// The thumbnail of a <see cref="VintasoftImage"/>.
    /// </summary>
    public partial class VintasoftImage
    {

        /// <summary>
        /// Returns a thumbnail of this image of the specified size.
        /// </summary>
        /// <param name="size">Size of the thumbnail.</param>
        public VintasoftImage GetThumbnail(Size size)
        {
            return new VintasoftImage(DecoderFactory.CreateThumbnail(GetVintasoftBitmap(), size), true);
        }

    }
}
