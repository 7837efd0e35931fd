using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Transforms
{
    using Color = System.Drawing.Color;

    /// <summary>
    /// Rotates an image by a multiple of 90 degrees clockwise and then flips it, as given by an
    /// <see cref="ImageRotateFlipType"/>.
    /// </summary>
    public class FlipCommand : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// The rotation and flip.
        /// </summary>
        ImageRotateFlipType _rotateFlipType;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FlipCommand"/> class.
        /// </summary>
        /// <param name="rotateFlipType">The rotation and flip.</param>
        public FlipCommand(ImageRotateFlipType rotateFlipType)
        {
            _rotateFlipType = rotateFlipType;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "FlipCommand";
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the result, which is the pixel format of the source.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Returns a copy of this command.
        /// </summary>
        public override object Clone()
        {
            FlipCommand command = new FlipCommand(_rotateFlipType);
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Rotates and flips the image in place.
        /// </summary>
        /// <param name="image">A source and destination image.</param>
        /// <returns><b>False</b> for RotateNoneFlipNone; otherwise, <b>true</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // the enumeration is (quarter turns) * 4 + flip, flip being 1 for X and 2 for Y
            int quarterTurns = (int)_rotateFlipType / 4;
            bool flipX = ((int)_rotateFlipType & 1) != 0;
            bool flipY = ((int)_rotateFlipType & 2) != 0;
            if (quarterTurns == 0 && !flipX && !flipY)
                return false;

            int width = image.Width;
            int height = image.Height;
            int newWidth = quarterTurns % 2 == 0 ? width : height;
            int newHeight = quarterTurns % 2 == 0 ? height : width;
            VintasoftImage result = RotateCommand.TransformPixels(image, newWidth, newHeight, Color.Black,
                delegate (int x, int y)
                {
                    // undo the flip, then the clockwise rotation
                    if (flipX)
                        x = newWidth - 1 - x;
                    if (flipY)
                        y = newHeight - 1 - y;
                    switch (quarterTurns)
                    {
                        case 1:
                            return new Point(y, height - 1 - x);
                        case 2:
                            return new Point(width - 1 - x, height - 1 - y);
                        case 3:
                            return new Point(width - 1 - y, x);
                        default:
                            return new Point(x, y);
                    }
                });
            image.SetImage(result);
            return true;
        }

        #endregion

    }
}
