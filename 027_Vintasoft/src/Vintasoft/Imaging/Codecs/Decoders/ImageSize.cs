namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The size of an image in inches together with its resolution.
    /// </summary>
    public class ImageSize
    {

        double _widthInInch;
        double _heightInInch;
        Resolution _resolution;

        ImageSize(double widthInInch, double heightInInch, Resolution resolution)
        {
            _widthInInch = widthInInch;
            _heightInInch = heightInInch;
            _resolution = resolution;
        }

        /// <summary>
        /// Gets the width in inches.
        /// </summary>
        public double WidthInInch
        {
            get { return _widthInInch; }
        }

        /// <summary>
        /// Gets the height in inches.
        /// </summary>
        public double HeightInInch
        {
            get { return _heightInInch; }
        }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        public Resolution Resolution
        {
            get { return _resolution; }
        }

        /// <summary>
        /// Creates the size from a width and height in inches and a resolution.
        /// </summary>
        public static ImageSize FromInches(double widthInInch, double heightInInch, Resolution resolution)
        {
            return new ImageSize(widthInInch, heightInInch, resolution);
        }

    }
}
