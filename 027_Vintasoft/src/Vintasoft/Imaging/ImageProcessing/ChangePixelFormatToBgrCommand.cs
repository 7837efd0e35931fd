using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging.ImageProcessing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Converts an image to RGB image.
    /// </summary>
    /// <example>
    /// <code source="..\..\..\Examples\DemosCS_v7.0\Codecs\WorkWithRasterImage\SavingRasterImageOptions.cs" region="ConvertToGrayscale" lang="cs" title="Converting RGB image to grayscale image (Expert work with processing commands mode)." />
    /// </example>
    public class ChangePixelFormatToBgrCommand : ProcessingCommandBase
    {
        /// <summary>
        /// Set by request_Finished from the final converter's Finished event and returned by
        /// ProcessImageInPlace.
        /// </summary>
        bool success;
        /// <summary>
        /// Bgr24 matches the DefaultValue attribute below.
        /// </summary>
        PixelFormat pixelFormat = PixelFormat.Bgr24;
        bool keepAlphaChannel = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToBgrCommand"/> class.
        /// </summary>
        public ChangePixelFormatToBgrCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToBgrCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">The destination pixel format.</param>
        public ChangePixelFormatToBgrCommand(PixelFormat pixelFormat)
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
                return StringTable.GetChangePixelFormatToBgrCommandName();
            }
        }

        /// <summary>
        /// Specifies pixel format, which must be used for conversion to RGB image.
        /// </summary>
        [Description("Destination pixel format.\r\nSupported values: Bgr24, Bgr32, Bgr48, Bgr555, Bgr565, Bgra32, Bgra64.")]
        [DefaultValue(PixelFormat.Bgr24)]
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
            set
            {
                // The accepted set matches the Description text. Any other value, including
                // Undefined, throws ImageProcessingException and keeps the previous value.
                switch (value)
                {
                    case PixelFormat.Bgr555:
                    case PixelFormat.Bgr565:
                    case PixelFormat.Bgr24:
                    case PixelFormat.Bgr32:
                    case PixelFormat.Bgra32:
                    case PixelFormat.Bgr48:
                    case PixelFormat.Bgra64:
                        break;
                    default:
                        throw new ImageProcessingException(StringTable.GetPixelFormatIsUnsupported());
                }
                pixelFormat = value;
            }
        }

        /// <summary>
        /// Specifies that the alpha channel must be kept at conversion to the Bgr32 pixel format.
        /// </summary>
        [DefaultValue(false)]
        [Description(".")]
        public bool KeepAlphaChannel
        {
            get 
            {
                return keepAlphaChannel;
            }
            set
            {
                keepAlphaChannel = value;
            }
        }

        /// <summary>
        /// Gets the pixel format of image at processing.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of destination image.</param>
        /// <returns>The pixel format of image at processing.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Any supported input maps to the configured target. Unsupported input gives
            // Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return pixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            ChangePixelFormatToBgrCommand copy = new ChangePixelFormatToBgrCommand();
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
            ChangePixelFormatToBgrCommand bgrCommand = (ChangePixelFormatToBgrCommand)command;
            // Goes through the setter, so the value is validated again.
            bgrCommand.PixelFormat = PixelFormat;
            bgrCommand.KeepAlphaChannel = KeepAlphaChannel;
        }

        #region PRIVATE

        #region Methods

        /// <summary>
        /// Processes the specified image to another image in the same object.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns><b>true</b> if image is changed; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if destination pixel format is Undefined
            if (PixelFormat == PixelFormat.Undefined)
            {
                // throw exception
                throw new ImageProcessingException(StringTable.GetDestinationPixelFormatIsUndefined());
            }
                        
            // prepared the Bgr5x5 -> Bgr24 conversion method
            ProcessingCommandBase convertCommand = null;
                        
            // A 15/16-bit image is first converted to Bgr24 in place, unless the target is the
            // other 16-bit format or Bgr24. A same-format target such as Bgr555 to Bgr555 still
            // goes through Bgr24. For example, Bgr555 to Bgra32 runs Bgr555 → Bgr24 → Bgra32.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr555:
                    switch (PixelFormat)
                    {
                        case PixelFormat.Bgr565:
                        case PixelFormat.Bgr24:
                            break;
                        default:
                            convertCommand = new ConvertToBgr24Command();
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
                            convertCommand = new ConvertToBgr24Command();
                            break;
                    }
                    break;
            }

            // if preparation is needed
            if (convertCommand != null)
            {
                // prepare the convertCommand
                convertCommand.IsNested = true;
                // Nested because this command already marked the image as processing. Its progress
                // is not forwarded, and its Finished does not touch success.
                convertCommand.Results = Results;
                
                convertCommand.ExecuteInPlace(image);
            }
 
            // prepared the image conversion method

            ProcessingCommandBase command = null;

            // The setter allows only these seven values, so exactly one branch matches and command
            // is non-null below.
            switch (PixelFormat)
            {
                case PixelFormat.Bgr555:
                    command = new Bgr555Command();
                    break;

                case PixelFormat.Bgr565:
                    command = new Bgr565Command();
                    break;

                case PixelFormat.Bgr24:
                    command = new ConvertToBgr24Command();
                    break;

                case PixelFormat.Bgr32:
                    command = new PixelFormatConverter();
                    break;

                case PixelFormat.Bgr48:
                    command = new Bgr48Command();
                    break;

                case PixelFormat.Bgra32:
                    command = new Bgra32Command();
                    break;

                case PixelFormat.Bgra64:
                    command = new Bgra64Command();
                    break;

            }

            // Inner progress is relayed only when this command has a listener. A cancel from that
            // listener flows back through e.Cancel.
            if (this.IsProgressChangedHandled())
                command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(convertCommand_Progress);

            // success comes only from this event of the final converter.
            command.Finished += new EventHandler<ImageProcessedEventArgs>(request_Finished);

            // if destination pixel format is Bgr32, pass the alpha channel setting to the converter
            if (command is PixelFormatConverter)
            {
                ((PixelFormatConverter)command).SetKeepAlpha(KeepAlphaChannel);
            }

            // prepare the destination image command
            command.IsNested = true;
            // Nested and sharing Results, like the pre-conversion, so it runs on the already
            // marked image.
            command.Results = Results;
                        
            // convert image
            command.ExecuteInPlace(image);
                        
            // Reflects only the final step. A Bgr24 pre-conversion alone does not make this true.
            return success;
        }

        #endregion

        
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
    }
}
