namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// with specified size and 24-bit pixel format.
        /// </summary>
        public VintasoftImage(int width, int height)
            : this(width, height, PixelFormat.Bgr24)
        {
        }

    }
}
