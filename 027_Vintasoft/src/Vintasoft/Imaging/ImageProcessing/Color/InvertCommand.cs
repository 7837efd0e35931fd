using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using System.Drawing;

using ColorConversion;


namespace Vintasoft.Imaging.ImageProcessing.Color
{
    #region For IxbevelSoft Help

    /// <summary>
    /// This class provides the <see cref="VintasoftImage"/> inverting command.
    /// </summary>
    /// <example region="ChangePixelColors" lang="C#"/>
    /// <example region="ChangePixelColors" lang="Visual Basic"/>  
    #endregion
    public class InvertCommand : ProcessingCommandWithRegion
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InvertCommand"/> class.
        /// </summary>
        public InvertCommand()
        {
        }
      
        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return StringTable.GetInvertCommandName(); }
        }

        /// <summary>
        /// Gets the supported pixel formats of <see cref="VintasoftImage"/>,
        /// which can be inputted to the command.
        /// </summary>
        /// <remarks>
        /// If this property returns null, then command input can be an image of any pixel format  
        /// (e.g. commands <see cref="ResizeCommand"/> and <see cref="ChangePixelFormatCommand"/> have no pixel format limitations).
        /// </remarks>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return GetFormatsWithoutBgr16();
            }
        }



        #endregion

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Gets the image pixel format, that will be output of the <see cref="VintasoftImage"/> processing with
        /// the specified input <see cref="PixelFormat"/>.
        /// </summary>
        /// <param name="inputPixelFormat">Input <see cref="PixelFormat"/>.</param>
        /// <returns>
        /// A pixel format, that will be output of the <see cref="VintasoftImage"/> processing with
        /// the specified input <see cref="PixelFormat"/>.
        /// </returns>
        /// <remarks>
        /// If the pixel format of the converted image cannot be determined,
        /// then the resulting pixel format is equal to <b>PixelFormat.Undefined</b>.
        /// </remarks>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a deep copy of this command.
        /// </summary>
        /// <returns>
        /// The copy of this command.
        /// </returns>
        /// <example region="CloneProcessingCommand" lang="C#"/>
        /// <example region="CloneProcessingCommand" lang="Visual Basic"/>  
        public override object Clone()
        {
            InvertCommand command = new InvertCommand();
            this.CopyTo(command);
            return command;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Runs the command, when other parameters are correct.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <returns>
        /// The boolean value indicating whether the processing is finished:
        /// <b>True</b> - processing is finished
        /// <b>False</b> - processing is canceled.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Only the region of interest is processed; its height sets how many rows are inverted
            // and how progress is split.
            Rectangle roi = GetSafeRegionOfInterest(image);

            bool canceled = false;

            int height = roi.Height;
            PixelManipulator pixelManipulator;
            byte[] buffer;
            int bufferLength;
            float progress = 0.0f;
            // Each processed row adds this share so the final row reaches 100; for a height of 200
            // rows each step is 0.5.
            float progressIncrement = 100.0f / height;
            int x = 0;
            int y = 0;
            int z = 0;
            int i = 0;
            int j = 0;
            switch (image.PixelFormat)
            {
                // In these formats every byte of a row is a colour or gray sample with no alpha,
                // so complementing the whole row inverts it.
                case PixelFormat.BlackWhite:
                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr48:
                    pixelManipulator = image.GetPixelManipulator();
                    pixelManipulator.LockPixelsForSerialAccess(roi, BitmapLockMode.ReadWrite, image.PixelFormat);
                    buffer = pixelManipulator.SerialBuffer;

                    if (IsProgressChangedHandled())
                    {
                        while (pixelManipulator.TryReadRow())
                        {
                            for (x = 0; x < buffer.Length; x++)
                            {
                                // Bitwise complement maps v to 255 - v, for example 0x30 becomes
                                // 0xCF; for 16-bit samples complementing both bytes gives 65535 -
                                // v.
                                buffer[x] = (byte)~buffer[x];
                            }

                            progress += progressIncrement;
                            // When the progress handler asks to stop, the loop breaks before the
                            // row is written back, so that row stays unchanged.
                            if (!RaiseProgress(progress, true))
                            {
                                canceled = true;
                                break;
                            }

                            pixelManipulator.WriteRowAndMoveToNext();
                        }
                    }
                    else
                    {
                        // Without progress reporting the same inversion runs with no per-row event
                        // and cannot be canceled.
                        while (pixelManipulator.TryReadRow())
                        {
                            for (y = 0; y < buffer.Length; y++)
                            {
                                buffer[y] = (byte)~buffer[y];
                            }

                            pixelManipulator.WriteRowAndMoveToNext();
                        }
                    }

                    // Pixels are unlocked and the manipulator closed on both the finished and the
                    // canceled path, so rows already written are kept.
                    pixelManipulator.UnlockPixels();
                    image.ClosePixelManipulator(true);
                    break;

                case PixelFormat.Bgra32:
                case PixelFormat.Bgr32:
                    pixelManipulator = image.GetPixelManipulator();
                    // Bgr32 is also locked as Bgra32, so each pixel is four bytes in blue, green,
                    // red, alpha order.
                    pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.ReadWrite, PixelFormat.Bgra32);
                    bufferLength = roi.Width * 4;
                    buffer = new byte[bufferLength];
                    for (z = 0; z < height; z++)
                    {
                        pixelManipulator.ReadRowDataUnsafe(z, buffer, 0, bufferLength);
                        for (j = 0; j < bufferLength; j += 4)
                        {
                            // Only the three colour bytes of each four-byte pixel are flipped;
                            // byte j + 3 is alpha and keeps its value.
                            buffer[j] ^= 0xFF;
                            buffer[j + 1] ^= 0xFF;
                            buffer[j + 2] ^= 0xFF;
                        }
                        pixelManipulator.WriteRowDataUnsafe(z, buffer, 0, bufferLength);
                        progress += progressIncrement;
                        if (!RaiseProgress(progress, true))
                        {
                            canceled = true;
                            break;
                        }
                    }
                    pixelManipulator.UnlockPixels();
                    image.ClosePixelManipulator(true);
                    break;

                case PixelFormat.Bgra64:
                    pixelManipulator = image.GetPixelManipulator();
                    pixelManipulator.LockPixels(roi, BitmapLockMode.ReadWrite);
                    // Bgra64 has eight bytes per pixel, two per channel.
                    bufferLength = roi.Width * 8;
                    buffer = new byte[bufferLength];
                    for (i = 0; i < height; i++)
                    {
                        pixelManipulator.ReadRowDataUnsafe(i, buffer, 0, bufferLength);
                        for (j = 0; j < bufferLength; j += 8)
                        {
                            // The first six bytes of each pixel hold blue, green and red as 16-bit
                            // values and are flipped; the last two hold alpha and keep their
                            // value.
                            buffer[j] ^= 0xFF;
                            buffer[j + 1] ^= 0xFF;
                            buffer[j + 2] ^= 0xFF;
                            buffer[j + 3] ^= 0xFF;
                            buffer[j + 4] ^= 0xFF;
                            buffer[j + 5] ^= 0xFF;
                        }
                        pixelManipulator.WriteRowDataUnsafe(i, buffer, 0, bufferLength);
                        progress += progressIncrement;
                        if (!RaiseProgress(progress, true))
                        {
                            canceled = true;
                            break;
                        }
                    }
                    pixelManipulator.UnlockPixels();
                    image.ClosePixelManipulator(true);
                    break;

                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                    // Indexed images are inverted through the palette, not the pixel data, so
                    // every pixel that shares an entry changes together.
                    if (!CoversImage(image))
                        throw new ImageProcessingException(RestartState.CanNotCreateOutputImage, Name);

                    image.Palette.Invert();
                    break;
            }
            // True means every row was processed; false means a progress handler canceled the run.
            return !canceled;
        }

        #endregion

        #endregion

    }

}
