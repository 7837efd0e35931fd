using System;
using System.Collections.Generic;
using System.ComponentModel;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Converts an image to grayscale image.
    /// </summary>
    /// <example>
    /// <code source="..\..\..\Examples\DemosCS_v7.0\Codecs\WorkWithRasterImage\SavingRasterImageOptions.cs" region="ConvertToGrayscale" lang="cs" title="Converting RGB image to grayscale image (Expert work with processing commands mode)." />
    /// </example>
    public class ChangePixelFormatToGrayscaleCommand : ProcessingCommandBase
    {
        /// <summary>
        /// Set by request_Finished from the final converter's Finished event and returned by
        /// ProcessImageInPlace.
        /// </summary>
        bool success;
        /// <summary>
        /// Gray8 matches the DefaultValue attribute below.
        /// </summary>
        PixelFormat pixelFormat = PixelFormat.Gray8;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToGrayscaleCommand"/> class.
        /// </summary>
        public ChangePixelFormatToGrayscaleCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToGrayscaleCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">The destination pixel format of the image.</param>
        public ChangePixelFormatToGrayscaleCommand(PixelFormat pixelFormat)
        {
            PixelFormat = pixelFormat;
        }

        /// <summary>
        /// Gets the name of the processing command.
        /// </summary>
        public override string Name
        {
            get 
            {
                return StringTable.GetChangePixelFormatToGrayscaleCommandName();
            }
        }

        /// <summary>
        /// Specifies pixel format, which must be used for conversion to grayscale.
        /// </summary>
        [DefaultValue(PixelFormat.Gray8)]
        [Description("Destination pixel format.\r\nSupported values: Gray8, Gray16.")]
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
            set
            {
                // Only Gray8 and Gray16 are accepted. Anything else throws ArgumentException, not
                // the ImageProcessingException used by the Bgr command, and keeps the previous
                // value.
                switch (value)
                {
                    case PixelFormat.Gray8:
                    case PixelFormat.Gray16:
                        break;

                    default:
                        throw new ArgumentException(StringTable.GetPixelFormatIsUnsupported());
                }
                pixelFormat = value;
            }
        }

        /// <summary>
        /// Gets the pixel format of image at processing.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of destination image.</param>
        /// <returns>The pixel format of image at processing.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return pixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            ChangePixelFormatToGrayscaleCommand copy = new ChangePixelFormatToGrayscaleCommand();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies settings of this command to the specified command of the same type.
        /// </summary>
        /// <param name="command">The specified command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // Throws InvalidCastException for a command of another type, after the base settings
            // have already been copied.
            ChangePixelFormatToGrayscaleCommand grayScaleCommand = (ChangePixelFormatToGrayscaleCommand)command;
            grayScaleCommand.PixelFormat = PixelFormat;
        }

        #region PRIVATE

        /// <summary>
        /// Processes an image to another image in the same object.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns><b>true</b> if the image is changed; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if destination pixel format is Undefined
            if (pixelFormat == PixelFormat.Undefined)
            {
                // throw exception
                throw new ImageProcessingException(StringTable.GetDestinationPixelFormatIsUndefined());
            }
            
            // prepared the Bgr5x5 -> Bgr24 conversion method
            ProcessingCommandBase preCommand = null;

            // PixelFormat here is always Gray8 or Gray16, so the inner Bgr565, Bgr555 and Bgr24
            // cases never match. A Bgr555 or Bgr565 image is therefore always converted to Bgr24
            // first.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr555:
                    switch (PixelFormat)
                    {
                        case PixelFormat.Bgr565:
                        case PixelFormat.Bgr24:
                            break;
                        default:
                            preCommand = new ConvertToBgr24Command();
                            break;
                    }
                    break;

                case PixelFormat.Bgr565:
                    switch (PixelFormat)
                    {
                        case PixelFormat.Bgr555:
                        case PixelFormat.Bgr24:
                            break;
                        default:
                            preCommand = new ConvertToBgr24Command();
                            break;
                    }
                    break;
            }

            // if preparation is needed
            if (preCommand != null)
            {
                // prepare the convertCommand
                preCommand.IsNested = true;
                preCommand.Results = Results;
                // Nested because this command already marked the image as processing. Its progress
                // is not forwarded, and its Finished does not touch success.
                preCommand.ExecuteInPlace(image);
            }

            // prepared the image conversion method
            ProcessingCommandBase command = null;

            // One of the two branches always matches because the setter allows only these values.
            switch (pixelFormat)
            {
                case PixelFormat.Gray8:
                    command = new ToGray8Command();
                    break;

                case PixelFormat.Gray16:
                    command = new ToGray16Command();
                    break;
            }

            // if image processing progress event is handled
            if (IsProgressChangedHandled())
            {
                // set the image processing progress event handler
                command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(convertCommand_Progress);
            }

            // set the Image processing finished event handler
            command.Finished += new EventHandler<ImageProcessedEventArgs>(request_Finished);

            // convert image in current thread
            command.IsNested = true;
            command.Results = Results;
            // Nested so it runs on the image this command has already marked as processing.
            command.ExecuteInPlace(image);

            // Reflects only the grayscale step, not the Bgr24 pre-conversion.
            return success;
        }

        #region Event handlers

        private new void convertCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Relays the inner percentage to this command's listeners. A false result sets
            // e.Cancel so the inner command stops.
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        private void request_Finished(object sender, ImageProcessedEventArgs e)
        {
            success = e.IsImageChanged;
        }

        #endregion

        #endregion
    }
}
