using System.Collections.ObjectModel;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Dilates the dark content of an image: each pixel takes the minimum of its window (the
    /// counterpart of <see cref="ErodeCommand"/>, which takes the maximum).
    /// </summary>
    public class DilateCommand : ProcessingCommandWithRegion
    {
        static ReadOnlyCollection<PixelFormat> _pixelFormats = new ReadOnlyCollection<PixelFormat>(
            new PixelFormat[] { PixelFormat.Bgr24, PixelFormat.Bgra32, PixelFormat.Gray8, PixelFormat.BlackWhite });

        int _windowSize;

        /// <summary>
        /// ErosionProcessor uses windowSize / 2 as the radius, so on a BlackWhite image a window of
        /// 0 or 1 gives radius 0 and changes nothing.
        /// </summary>
        public DilateCommand(int windowSize)
        {
            _windowSize = windowSize;
        }

        public override string Name
        {
            get { return "Dilate"; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _pixelFormats; }
        }

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            DilateCommand clone = new DilateCommand(_windowSize);
            CopyTo(clone);
            return clone;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Growing dark content is the minimum filter. Minimum mode runs MinimumCommand for
            // colour and gray, and clear-if-any-clear for BlackWhite, within the same region.
            ErosionProcessor filter = new ErosionProcessor(_windowSize, ByteOrderMode.Minimum);
            filter.RegionOfInterest = RegionOfInterest;
            filter.IsNested = true;
            return filter.ExecuteInPlace(image);
        }
    }
}
