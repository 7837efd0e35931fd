/*
 * Fills an image, or only its region of interest, with one color. When the region is the whole
 * image, the fill color is turned into a byte pattern for one pixel (or for one byte of 1- and
 * 4-bit pixels) that matches the image's pixel format. That pattern is repeated across a pixel
 * manipulator's serial buffer, and the buffer is written row by row, with optional progress
 * reporting and cancellation. When the region is smaller, a temporary image the size of the region
 * is cleared by a nested command and then overlaid onto the image at the region's location. The
 * color is kept as a ColorBase, while the FillColor property exposes it as a System.Drawing.Color.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;

using ColorConversion;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Fills the image by the specified color.
    /// </summary>
	/// <example>
	/// <para>The following code snippet demonstrates how to use the <b>ClearImageCommand</b> class:
	/// </para>
	/// <code lang="C#">
	/// VintasoftImage image = loadImage();
	/// 
	/// // clear an image, red color specified
	/// ClearImageCommand clearImageCommand = new ClearImageCommand();
	///	clearImageCommand.FillColor = System.Drawing.Color.Red;
	///	
	///	clearImageCommand.ExecuteInPlace(image);
	/// </code>
	/// <code lang="VB.NET">
	/// Dim image As VintasoftImage = loadImage()
	/// 
	/// ' clear an image, red color specified
	/// Dim clearImageCommand As New ClearImageCommand()
	/// clearImageCommand.FillColor = System.Drawing.Color.Red
	/// 
	/// clearImageCommand.ExecuteInPlace(image)
	/// </code>
	/// </example>
    public class ClearImageCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Holds the color exactly as it was passed to a constructor, so an IndexedColor or a
        /// 16-bit color type reaches ProcessImageInPlace unchanged. Setting FillColor replaces it
        /// with an Argb32Color.
        /// </summary>
        ColorBase _fillColor;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearImageCommand"/> class.
        /// </summary>
        public ClearImageCommand()
            : this(new Argb32Color(System.Drawing.Color.Black))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearImageCommand"/> class.
        /// </summary>
        /// <param name="fillColor">The fill color.</param>
        public ClearImageCommand(System.Drawing.Color fillColor)
            : this(new Argb32Color(fillColor))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearImageCommand"/> class.
        /// </summary>
        /// <param name="fillColor">The fill color.</param>
        public ClearImageCommand(ColorBase fillColor)
        {
            // Thrown without a parameter name; the shown code never sets this field to null.
            if (fillColor == null)
                throw new ArgumentNullException();

            _fillColor = fillColor;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns a name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.lry();
            }
        }


        /// <summary>
        /// Gets or sets a fill color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "0, 0, 0")]
        [Description("Fill color.")]
        public System.Drawing.Color FillColor
        {
            // Any ColorBase is converted through ToColor, so a Gray16Color given to the
            // constructor is read back as an 8-bit-per-channel System.Drawing.Color.
            get
            {
                if (_fillColor != null)
                    return _fillColor.ToColor();

                return System.Drawing.Color.Black;
            }
            set
            {
                // Always stores an Argb32Color, replacing an IndexedColor or other type set by the
                // constructor. On indexed images the index is then found through a palette lookup
                // instead of being taken as given.
                _fillColor = new Argb32Color(value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns an output pixel format which the command will return on specified image pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The input image pixel format.</param>
        /// <returns>Output pixel format which the command will return on specified image pixel format.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // For a supported input format the command keeps that format; for any other format it
            // reports Undefined instead of converting.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Starts from the default black command; CopyTo then copies the color through the
            // FillColor property, so the clone holds an Argb32Color even when this instance holds
            // another ColorBase type.
            ClearImageCommand result = new ClearImageCommand();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Copies the properties of this instance to <see cref="ProcessingCommandBase"/> object.
        /// </summary>
        /// <param name="command">The object which properties should be set.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // Throws InvalidCastException when the target is another kind of command.
            ClearImageCommand destination = (ClearImageCommand)command;
            destination.FillColor = FillColor;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Processes the in place specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// true  - image is processed;
        /// false - image is not processed.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            ColorBase fillColor = _fillColor;

            // Any region that differs from the full image bounds in position or size takes the
            // overlay branch. For example, a 100x50 image with a region of (10, 10, 20, 20) gets a
            // 20x20 temporary image overlaid at (10, 10).
            Rectangle roi = GetSafeRegionOfInterest(image);
            if (roi.X != 0 || roi.Y != 0 ||
                roi.Width != image.Width || roi.Height != image.Height)
            {
                using (VintasoftImage tempImage = new VintasoftImage(roi.Width, roi.Height, image.PixelFormat))
                {
                    // Copying the palette makes the nested command resolve palette indices against
                    // the same colors as the target image, so the overlaid indices mean the same
                    // colors.
                    if (image.Palette.ColorCount > 0)
                        tempImage.Palette.SetColors(image.Palette.GetAsArray());

                    // Passes the original ColorBase rather than FillColor, so a given IndexedColor
                    // or 16-bit color is not converted to ARGB first.
                    ClearImageCommand command = new ClearImageCommand(fillColor);
                    command.IsNested = true;
                    command.ExecuteInPlace(tempImage);

                    OverlayCommand overlayCommand = new OverlayCommand(tempImage, roi.Location);
                    overlayCommand.IsNested = true;

                    // Overlay progress is forwarded, and can be cancelled, only when
                    // IsProgressChangedHandled() returns true.
                    if (IsProgressChangedHandled())
                        overlayCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(overlayCommand_Progress);
                    // Paints the filled temporary image onto the target at the region's top-left
                    // corner.
                    overlayCommand.ExecuteInPlace(image);
                }
                return true;
            }
            else
            {
                // Only images of 8 bits or fewer per pixel need a palette index; an IndexedColor
                // is used as given, and any other color is matched against the image palette.
                IndexedColor paletteColor = null;
                if (image.BitsPerPixel <= 8)
                {
                    paletteColor = fillColor as IndexedColor;
                    if (paletteColor == null)
                        paletteColor = new IndexedColor(image.Palette, fillColor);
                }

                byte[] pixels;
                {
                    switch (image.PixelFormat)
                    {
                        case PixelFormat.Indexed1:
                        case PixelFormat.BlackWhite:
                            // A whole byte is written per pattern, so all eight pixels in it get
                            // index 0 (0x00) or, for any other index, 0xFF.
                            if (paletteColor.Index == 0)
                                pixels = new byte[] { 0x00 };
                            else
                                pixels = new byte[] { 0xFF };
                            break;

                        case PixelFormat.Indexed4:
                            {
                                // Both nibbles take the same index so one byte covers two pixels;
                                // index 5 gives 5 | 0x50 = 0x55.
                                pixels = new byte[] { (byte)(paletteColor.Index | (paletteColor.Index << 4)) };
                                break;
                            }

                        case PixelFormat.Gray8:
                        case PixelFormat.Indexed8:
                            // Gray8 also goes through the palette index because its BitsPerPixel
                            // is 8.
                            pixels = new byte[] { paletteColor.Index };
                            break;

                        case PixelFormat.Bgr555:
                            {
                                Rgb16Color555 rgb16Color555 = fillColor as Rgb16Color555;
                                if (rgb16Color555 == null)
                                    rgb16Color555 = new Rgb16Color555(fillColor.ToArgb32Color());

                                // The 16-bit value is stored low byte first; a value of 0x7C00
                                // gives the bytes { 0x00, 0x7C }.
                                short col16bitColor = (short)rgb16Color555.ToRgb16();
                                pixels = new byte[] { (byte)col16bitColor, (byte)(col16bitColor >> 8) };
                            }
                            break;

                        case PixelFormat.Bgr565:
                            {
                                Rgb16Color565 rgb16Color565 = fillColor as Rgb16Color565;
                                if (rgb16Color565 == null)
                                    rgb16Color565 = new Rgb16Color565(fillColor.ToArgb32Color());

                                short col16bitColor = (short)rgb16Color565.ToRgb16();
                                pixels = new byte[] { (byte)col16bitColor, (byte)(col16bitColor >> 8) };
                            }
                            break;

                        case PixelFormat.Gray16:
                            {
                                Gray16Color gray16Color = fillColor as Gray16Color;
                                if (gray16Color == null)
                                    gray16Color = new Gray16Color(fillColor.ToArgb32Color());

                                // The luminance is cast to short and split low byte first, like
                                // the 16-bit color formats.
                                short col16bitColor = (short)gray16Color.Luminance;
                                pixels = new byte[] { (byte)col16bitColor, (byte)(col16bitColor >> 8) };
                            }
                            break;

                        case PixelFormat.Bgr24:
                            {
                                Rgb24Color rgb24Color = fillColor as Rgb24Color;
                                if (rgb24Color == null)
                                    rgb24Color = fillColor.ToArgb32Color();

                                pixels = new byte[] { rgb24Color.Blue, rgb24Color.Green, rgb24Color.Red };
                            }
                            break;

                        case PixelFormat.Bgr32:
                        case PixelFormat.Bgra32:
                            {
                                Argb32Color argb32Color = fillColor as Argb32Color;
                                if (argb32Color == null)
                                    argb32Color = fillColor.ToArgb32Color();

                                // Bgr32 gets the same four bytes as Bgra32, alpha included.
                                pixels = new byte[] { 
                                    argb32Color.Blue, 
                                    argb32Color.Green, 
                                    argb32Color.Red, 
                                    argb32Color.Alpha 
                                };
                            }
                            break;

                        case PixelFormat.Bgr48:
                            {
                                Rgb48Color rgb48Color = fillColor as Rgb48Color;
                                if (rgb48Color == null)
                                    rgb48Color = new Rgb48Color(fillColor.ToArgb32Color());

                                // Each 16-bit channel is written low byte first, in blue, green,
                                // red order.
                                pixels = new byte[]
                                {
                                    (byte)rgb48Color.Blue, (byte)(rgb48Color.Blue >> 8),
                                    (byte)rgb48Color.Green, (byte)(rgb48Color.Green >> 8),
                                    (byte)rgb48Color.Red, (byte)(rgb48Color.Red >> 8)
                                };
                            }
                            break;

                        case PixelFormat.Bgra64:
                            {
                                Argb64Color argb64Color = fillColor as Argb64Color;
                                if (argb64Color == null)
                                    argb64Color = new Argb64Color(fillColor.ToArgb32Color());

                                pixels = new byte[]
                                {
                                    (byte)argb64Color.Blue, (byte)(argb64Color.Blue >> 8),
                                    (byte)argb64Color.Green, (byte)(argb64Color.Green >> 8),
                                    (byte)argb64Color.Red, (byte)(argb64Color.Red >> 8),                                                           
                                    (byte)argb64Color.Alpha, (byte)(argb64Color.Alpha >> 8)
                                };
                            }
                            break;

                        default:
                            // Unsupported formats throw here, before any pixels are locked.
                            throw new NotSupportedException();
                    }

                    {

                        // get image pixel manipulator
                        PixelManipulator pixelManipulator = image.GetPixelManipulator();
                        // lock image pixels
                        pixelManipulator.LockPixelsForSerialAccess(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Write, image.PixelFormat);

                        // get serial buffer
                        byte[] serialBuffer = pixelManipulator.SerialBuffer;

                        int i;
                        // Only whole repetitions of the pattern are copied. For a buffer of 10
                        // bytes and a 3-byte pattern, endIndex is 9 and the last byte keeps its
                        // old content. The buffer is filled once and then written for every row.
                        int endIndex = serialBuffer.Length - (serialBuffer.Length % pixels.Length);
                        for (i = 0; i < endIndex; i += pixels.Length)
                        {
                            for (int j = 0; j < pixels.Length; j++)
                                serialBuffer[i + j] = pixels[j];
                        }

                        // get safe value of image height
                        int height = image.Height;

                        // With a progress handler, a row is written after each progress check.
                        // When RaiseProgress returns false the loop stops, and the remaining rows
                        // keep their old pixels.
                        if (IsProgressChangedHandled())
                        {
                            ProgressCounter progress = new ProgressCounter(height);
                            for (int y = 0; y < height; y++)
                            {
                                // The counter is sized to the row count, so progress is reported
                                // as the fraction of rows written.
                                progress.SetProgressPart(y);

                                if (progress.IsProgressChanged() && !RaiseProgress(progress.ProgressPercent, true))
                                    break;

                                pixelManipulator.WriteRowAndMoveToNext();
                            }
                        }
                        else
                        {
                            for (int y = 0; y < height; y++)
                            {
                                pixelManipulator.WriteRowAndMoveToNext();
                            }
                        }

                        // Pixels are unlocked before the manipulator is closed; both run even when
                        // progress was cancelled.
                        pixelManipulator.UnlockPixels();
                        image.ClosePixelManipulator(true);

                        // Results describe the filled image: background and border both equal the
                        // fill color, and the rotation angle is 0. The palette index is 0 for
                        // images with more than 8 bits per pixel.
                        if (Results != null)
                        {
                            Results.Clear();
                            System.Drawing.Color fillColor_ = _fillColor.ToColor();
                            byte paleteIndex = paletteColor == null ? (byte)0 : paletteColor.Index;
                            Results.Add(new Info.GetBackgroundColorCommandResult(true, fillColor_, paleteIndex));
                            Results.Add(new Info.GetBorderColorCommandResult   (true, fillColor_, paleteIndex));
                            Results.Add(new Info.GetRotationAngleCommandResult (0));
                            Results.Lock();
                        }

                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the overlay's progress as this command's progress. When the listener declines,
        /// Cancel is set so the overlay stops.
        /// </summary>
        void overlayCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }

        #endregion

    }
}
