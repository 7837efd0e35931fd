using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Sets the alpha channel value.
    /// </summary>
    public class SetAlphaChannelValueCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Alpha channel value.
        /// </summary>
        private byte currentAlphaValue = 255;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAlphaChannelValueCommand"/> class.
        /// </summary>
        public SetAlphaChannelValueCommand()
            : this(255)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAlphaChannelValueCommand"/> class.
        /// </summary>
        /// <param name="alphaValue">The alpha channel value.</param>
        public SetAlphaChannelValueCommand(byte alphaValue)
        {
            // set alpha channel value
            this.AlphaValue = alphaValue;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of this image processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.SetAlphaChannelValueCommandName();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns pixel formats, which can be source for this command.
        /// </summary>
        /// <returns>
        /// Collection of pixel formats, which can be source for this command.
        /// If collection is empty, command can take any pixel format as source.
        /// </returns>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get 
            {
                // This list drives which formats are accepted; it holds the formats the switch
                // below handles, indexed and grey images among them.
                return ProcessingCommandBase.GetIndexedAlphaFormats();
            }
        }

        /// <summary>
        /// Gets or sets the alpha channel value.
        /// </summary>
        /// <value>Valid values are from 0 to 255.</value>
        [DefaultValue((byte)255)]
        [Description("The alpha channel value.\r\nValid values are from 0 to 255.")]
        public byte AlphaValue
        {
            get
            {
                return currentAlphaValue;
            }
            set
            {
                currentAlphaValue = value;
            }
        }



        /// <summary>
        /// When overridden in derived class, returns pixel format of the image that will be created
        /// by processing the specified pixel format of input image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of the input image.</param>
        /// <returns>
        /// Pixel format of output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // if input pixel format is supported
            if (IsPixelFormatSupported(inputPixelFormat))
            {
                // return input pixel format
                return inputPixelFormat;
            }

            // return undefined pixel format
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            SetAlphaChannelValueCommand clone = new SetAlphaChannelValueCommand();
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Copies the specified <see cref="ProcessingCommandBase"/> (shallow copy).
        /// </summary>
        /// <param name="command">The command to copy.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            SetAlphaChannelValueCommand command2 = (SetAlphaChannelValueCommand)command;
            command2.AlphaValue = this.AlphaValue;
        }

        /// <summary>
        /// When overridden in derived class, processes the specified
        /// image and modifies an image by using source image.
        /// </summary>
        /// <param name="image">Specifies an image that must be modified by command.</param>
        /// <returns>
        /// <b>true</b> if processing is successful;
        /// <b>false</b> if processing is canceled by user.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            bool isCanceled = false;
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    // Indexed and grey images get the alpha through their palette, so they need a
                    // palette that can take one.
                    if (!CoversImage(image))
                        throw new ImageProcessingException(RestartState.InputImageUnsupportedPixelFormat, Name);

                    // The pixel data are not touched and no progress is reported; the whole
                    // palette changes, whatever the region of interest.
                    SetAlphaChannelInPalettedImage(image);
                    break;

                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    isCanceled = !SetAlphaChannelInTrueColorImage(image);
                    break;
            }
            if (isCanceled)
                return false;
            return true;
        }



        private void SetAlphaChannelInPalettedImage(VintasoftImage image)
        {
            Palette palette = image.Palette;
            int[] paletteArray = palette.GetAsArray();
            for (int i = 0; i < palette.ColorCount; i++)
            {
                // Keeps RGB and replaces the top byte. Example: alpha 128 turns 0xFF102030 into
                // 0x80102030.
                paletteArray[i] = (paletteArray[i] & 0x00ffffff) | (currentAlphaValue << 24);
            }
            // GetAsArray gives an array, so the change applies only after SetColors.
            palette.SetColors(paletteArray);
        }

        private bool SetAlphaChannelInTrueColorImage(VintasoftImage image)
        {
            PixelFormat newPixelFormat = PixelFormat.Bgra32;

            // create ROI
            Rectangle roi = GetSafeRegionOfInterest(image);
            int height = roi.Height;
            int width = roi.Width;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // Pixels are locked as Bgra32 even for Bgra64 sources, so each row is worked on as 4
            // bytes per pixel.
            pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.ReadWrite, newPixelFormat);
            int streamWidth = width * 4;

            byte[] streamRow = new byte[streamWidth];
            float progress = 0;
            float progressStep = 100f / height;
            for (int j = 0; j < roi.Height; j++)
            {
                pixelManipulator.ReadRowDataUnsafe(j, streamRow, 0, streamWidth);

                int x = roi.X;
                // Alpha is the fourth byte of each Bgra32 pixel: offsets 3, 7, 11 and so on.
                int n = 3;
                while (x < roi.X + width)
                {
                    streamRow[n] = currentAlphaValue;
                    x++;
                    n += 4;
                }

                pixelManipulator.WriteRowDataUnsafe(j, streamRow, 0, streamWidth);

                // raise event about progress change
                progress += progressStep;
                // Rows already written stay changed when the user cancels.
                if (!RaiseProgress(progress, true))
                {
                    // unlock pixels
                    pixelManipulator.UnlockPixels();
                    // release memory (if it is allowed)
                    image.ClosePixelManipulator(false);
                    return false;
                }
            }

            // unlock pixels
            pixelManipulator.UnlockPixels();
            // release memory (if it is allowed)
            image.ClosePixelManipulator(true);
            return true;
        }

        #endregion

    }
}
