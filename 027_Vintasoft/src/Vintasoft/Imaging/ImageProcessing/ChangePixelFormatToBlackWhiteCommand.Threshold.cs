namespace Vintasoft.Imaging.ImageProcessing
{
    public partial class ChangePixelFormatToBlackWhiteCommand
    {
        /// <summary>
        /// The threshold of the threshold mode (on the luminance scale of <see cref="ThresholdCommand"/>),
        /// or -1 for that command's default.
        /// </summary>
        int _threshold = -1;

        /// <summary>
        /// Initializes a command that binarizes with a fixed threshold.
        /// </summary>
        /// <param name="threshold">The threshold, on the luminance scale of <see cref="ThresholdCommand"/>.</param>
        public ChangePixelFormatToBlackWhiteCommand(int threshold)
            : this(BinarizationMode.Threshold)
        {
            _threshold = threshold;
        }
    }
}
