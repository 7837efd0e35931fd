namespace Vintasoft.Imaging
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

        /// <summary>
        /// Returns the size of an image of the specified size in pixels at the specified resolution.
        /// </summary>
        public static ImageSize FromPixels(int width, int height, Resolution resolution)
        {
            return new ImageSize(width / resolution.Horizontal, height / resolution.Vertical, resolution);
        }

        /// <summary>
        /// Returns the size of a paper of the specified kind (no resolution).
        /// </summary>
        public static ImageSize FromPaperKind(PaperSizeKind paperKind)
        {
            switch (paperKind)
            {
                case PaperSizeKind.A4:
                    // ISO 216: 210 x 297 millimeters
                    return new ImageSize(210 / 25.4, 297 / 25.4, Resolution.Empty);
            }
            throw new System.ArgumentOutOfRangeException("paperKind");
        }

    }
}
