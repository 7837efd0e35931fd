using System;
using System.Drawing;

using Vintasoft.Imaging.ImageProcessing.Info;

namespace Vintasoft.Imaging.ImageProcessing.Transforms
{
    using Color = System.Drawing.Color;

    /// <summary>
    /// Rotates an image by an angle in degrees (positive is clockwise); the image grows to hold the
    /// rotated one and the corners are filled with the border color.
    /// </summary>
    public class RotateCommand : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// The rotation angle, in degrees.
        /// </summary>
        double _angle;

        /// <summary>
        /// How the border color is chosen.
        /// </summary>
        BorderColorType _borderColorType;

        /// <summary>
        /// The border color used with <see cref="ImageProcessing.BorderColorType.Custom"/>.
        /// </summary>
        Color _borderColor = Color.Black;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RotateCommand"/> class with a black border.
        /// </summary>
        /// <param name="angle">The rotation angle, in degrees; positive is clockwise.</param>
        public RotateCommand(double angle)
            : this(angle, BorderColorType.Black)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RotateCommand"/> class.
        /// </summary>
        /// <param name="angle">The rotation angle, in degrees; positive is clockwise.</param>
        /// <param name="borderColorType">How the border color is chosen.</param>
        public RotateCommand(double angle, BorderColorType borderColorType)
        {
            _angle = angle;
            _borderColorType = borderColorType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RotateCommand"/> class.
        /// </summary>
        /// <param name="angle">The rotation angle, in degrees; positive is clockwise.</param>
        /// <param name="borderColor">The border color.</param>
        public RotateCommand(double angle, Color borderColor)
            : this(angle, BorderColorType.Custom)
        {
            _borderColor = borderColor;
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
                return "RotateCommand";
            }
        }

        /// <summary>
        /// Gets or sets the border color used with <see cref="ImageProcessing.BorderColorType.Custom"/>.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the pixel format of the rotated image, which is the pixel format of the source.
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
            RotateCommand command = new RotateCommand(_angle, _borderColorType);
            command.BorderColor = BorderColor;
            CopyTo(command);
            return command;
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Rotates the image in place.
        /// </summary>
        /// <param name="image">A source and destination image.</param>
        /// <returns><b>False</b> if the angle is a whole number of turns; otherwise, <b>true</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            double turn = _angle % 360;
            if (turn == 0)
                return false;

            double radians = turn * Math.PI / 180;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            int width = image.Width;
            int height = image.Height;
            // the bounding box of the rotated image (1e-6 keeps right angles from growing by a pixel)
            int newWidth = (int)Math.Ceiling(Math.Abs(width * cos) + Math.Abs(height * sin) - 1e-6);
            int newHeight = (int)Math.Ceiling(Math.Abs(width * sin) + Math.Abs(height * cos) - 1e-6);

            // each destination pixel centre is turned back (counterclockwise) into the source
            VintasoftImage rotated = TransformPixels(image, newWidth, newHeight, GetBorderColor(image),
                delegate (int x, int y)
                {
                    double dx = x + 0.5 - newWidth / 2.0;
                    double dy = y + 0.5 - newHeight / 2.0;
                    return new Point(
                        (int)Math.Floor(dx * cos + dy * sin + width / 2.0),
                        (int)Math.Floor(-dx * sin + dy * cos + height / 2.0));
                });
            image.SetImage(rotated);
            return true;
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Creates an image of the given size and pixel format of <paramref name="image"/> whose
        /// pixel (x, y) is the source pixel <paramref name="sourceOf"/>(x, y), or the border color
        /// where that lies outside the source. Formats other than Bgr24, Bgr32 and Bgra32 are worked
        /// on as Bgra32 and converted back.
        /// </summary>
        internal static VintasoftImage TransformPixels(VintasoftImage image, int width, int height, Color borderColor, Func<int, int, Point> sourceOf)
        {
            PixelFormat pixelFormat = image.PixelFormat;
            VintasoftImage source = image;
            if (pixelFormat != PixelFormat.Bgr24 && pixelFormat != PixelFormat.Bgr32 && pixelFormat != PixelFormat.Bgra32)
            {
                source = (VintasoftImage)image.Clone();
                ChangePixelFormatCommand toBgra = new ChangePixelFormatCommand(PixelFormat.Bgra32);
                toBgra.IsNested = true;
                toBgra.ExecuteInPlace(source);
            }

            VintasoftImage result = new VintasoftImage(width, height, source.PixelFormat);
            result.Resolution = image.Resolution;

            PixelManipulator sourcePixels = source.OpenPixelManipulator();
            sourcePixels.LockPixels(new Rectangle(0, 0, source.Width, source.Height), BitmapLockMode.Read);
            PixelManipulator resultPixels = result.OpenPixelManipulator();
            resultPixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            int border = borderColor.ToArgb();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Point p = sourceOf(x, y);
                    if (p.X >= 0 && p.Y >= 0 && p.X < source.Width && p.Y < source.Height)
                        resultPixels.SetPixelArgbColor(x, y, sourcePixels.GetPixelArgbColor(p.X, p.Y));
                    else
                        resultPixels.SetPixelArgbColor(x, y, border);
                }
            }
            resultPixels.UnlockPixels();
            result.ClosePixelManipulator(true);
            sourcePixels.UnlockPixels();
            source.ClosePixelManipulator(false);

            if (source != image)
            {
                source.Dispose();
                // a black-white source holds only black and white, which a fixed threshold keeps exactly
                ProcessingCommandBase back = pixelFormat == PixelFormat.BlackWhite
                    ? new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Threshold)
                    : new ChangePixelFormatCommand(pixelFormat);
                back.IsNested = true;
                back.ExecuteInPlace(result);
            }
            return result;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Returns the border color chosen by the border color type; AutoDetect takes the background
        /// color of the image (black if none is found).
        /// </summary>
        Color GetBorderColor(VintasoftImage image)
        {
            switch (_borderColorType)
            {
                case BorderColorType.White:
                    return Color.White;

                case BorderColorType.Transparent:
                    return Color.Transparent;

                case BorderColorType.Custom:
                    return _borderColor;

                case BorderColorType.AutoDetect:
                    GetBackgroundColorCommand background = new GetBackgroundColorCommand();
                    background.IsNested = true;
                    background.ExecuteInPlace(image);
                    if (background.IsBackgroundColorFound)
                        return background.BackgroundColor;
                    return Color.Black;

                default:
                    return Color.Black;
            }
        }

        #endregion

        #endregion

    }
}
