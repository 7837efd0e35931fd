using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Serial-writes image data into the VintasoftImage.
    /// </summary>
    /// <remarks>
    /// If destination image height or width are not equal to line size and line count passed to the constructor,
    /// only <see cref="ImageDataWriter.LineLength"/> * <see cref="ImageDataWriter.LineCount"/> pixels will be written to the upper-left corner of the destination image.
    /// </remarks>
    public class VintasoftImageDataWriter : ImageDataWriter
    {
        #region Fields

        private VintasoftImage image;
        private PixelManipulator imageManipulator;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="VintasoftImageDataWriter"/> class.
        /// </summary>
        /// <param name="image">An image that will be used for serial writing.</param>
        /// <param name="lineLength">The width of one line in pixels.</param>
        public VintasoftImageDataWriter(VintasoftImage image, int lineLength)
            : base(lineLength)
        {
            this.image = image;
            imageManipulator = this.image.GetPixelManipulator();
            // The writer's LineBuffer is handed to the lock, so callers fill that buffer and
            // WriteLine copies it into the image. The lock covers the pixels that LineLength bytes hold
            // in every row, so pixels beyond them or below the last written row stay untouched.
            imageManipulator.LockPixelsForSerialAccess(new Rectangle(
                0, 0, System.Math.Min(image.Width, lineLength * 8 / image.BitsPerPixel), image.Height), BitmapLockMode.Write, image.PixelFormat,
                LineBuffer, false);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Writes the line from the internal buffer to the destination image
        /// and increments <see cref="ImageDataWriter.LineCount"/>.
        /// </summary>
        public override void WriteLine()
        {
            // Each call writes one row and advances, so rows go into the image strictly top to
            // bottom in call order.
            imageManipulator.WriteRowAndMoveToNext();
            IncrementLineCount();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="VintasoftImageDataWriter"/>.
        /// </summary>
        public override void Dispose()
        {
            // Unlocking comes before closing the manipulator so that written rows are committed
            // while the lock is still valid. The fields are nulled, so any call after Dispose
            // fails.
            imageManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            image = null;
            imageManipulator = null;
        }

        #endregion

    }
}
