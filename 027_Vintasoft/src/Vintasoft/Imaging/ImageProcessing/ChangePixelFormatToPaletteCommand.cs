using System;
using System.Drawing;
using System.Collections.Generic;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Provides a command which quantizes image and cobverts image pixel format to Indexed1, Indexed4 or Indexed8.
    /// </summary>
    public class ChangePixelFormatToPaletteCommand : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// Specifies that image is changed.
        /// </summary>
        bool isImageChanged = false;

        /// <summary>
        /// Specifies index of transparent color.
        /// </summary>
        int transparentColorIndex = -1;

        /// <summary>
        /// Specifies output pixel format.
        /// </summary>
        PixelFormat pixelFormat = PixelFormat.Indexed8;

        /// <summary>
        /// Specifies that quantizer need to use transparency.
        /// </summary>
        bool transparency = false;

        /// <summary>
        /// Specifies palette type.
        /// </summary>
        PaletteType paletteType = PaletteType.Adaptive;

        /// <summary>
        /// Specifies palette.
        /// </summary>
        Palette palette = null;

        /// <summary>
        /// Specifies quantization method.
        /// </summary>
        ColorQuantizationMethod quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;

        #endregion



        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the
        /// <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </summary>
        public ChangePixelFormatToPaletteCommand()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">Destination pixel format:
        /// Indexed1, Indexed4 or Indexed8.</param>
        public ChangePixelFormatToPaletteCommand(PixelFormat pixelFormat)
            : this(pixelFormat, ColorQuantizationMethod.AdvancedMedianCut)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">Destination pixel format:
        /// Indexed1, Indexed4 or Indexed8.</param>
        /// <param name="palette">Destination palette.</param>
        public ChangePixelFormatToPaletteCommand(PixelFormat pixelFormat, Palette palette)
            : base()
        {
            // Goes through the setter, so any format other than Indexed1, Indexed4 or Indexed8
            // throws ArgumentException. With a given palette the type is Adaptive, so Indexed8
            // also uses that palette.
            this.PixelFormat = pixelFormat;
            this.palette = palette;
            paletteType = PaletteType.Adaptive;
            quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">Destination pixel format:
        /// Indexed1, Indexed4 or Indexed8.</param>
        /// <param name="paletteType">Destination palette type.</param>
        public ChangePixelFormatToPaletteCommand(PixelFormat pixelFormat, PaletteType paletteType)
            : base()
        {
            // The palette is cleared, so the chosen palette type decides the output palette.
            this.PixelFormat = pixelFormat;
            this.palette = null;
            this.paletteType = paletteType;
            quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePixelFormatToPaletteCommand"/> class.
        /// </summary>
        /// <param name="pixelFormat">Destination pixel format:
        /// Indexed1, Indexed4 or Indexed8.</param>
        /// <param name="quantizationMethod">Color quantization method.</param>
        public ChangePixelFormatToPaletteCommand(PixelFormat pixelFormat, ColorQuantizationMethod quantizationMethod)
            : base()
        {
            // The palette is cleared, so the adaptive palette is built by the given method.
            this.PixelFormat = pixelFormat;
            this.palette = null;
            this.paletteType = PaletteType.Adaptive;
            this.quantizationMethod = quantizationMethod;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the image processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.GetChangePixelFormatToPaletteCommandName();
            }
        }

        /// <summary>
        /// Gets or sets destination pixel format of command:
        /// Indexed1, Indexed4 or Indexed8.
        /// </summary>
        [System.ComponentModel.DefaultValue(PixelFormat.Indexed8)]
        [System.ComponentModel.Description("Destination pixel format.\r\nSupported values: Indexed1, Indexed4, Indexed8.")]
        public PixelFormat PixelFormat
        {
            get
            {
                return pixelFormat;
            }
            set
            {
                // The field is only written here, so the command never holds a format other than
                // these three.
                switch (value)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.Indexed4:
                    case PixelFormat.Indexed8:
                        this.pixelFormat = value;
                        break;
                    default:
                        throw new ArgumentException(StringTable.GetIncorrectPixelFormatMessage());
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether the transparency is used.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Indicates whether the transparency is used.")]
        public bool Transparency
        {
            get
            {
                return transparency;
            }
            set
            {
                transparency = value;
            }
        }

        /// <summary>
        /// Index in palette that must be transparent.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int TransparentColorIndex
        {
            get
            {
                return transparentColorIndex;
            }
        }

        /// <summary>
        /// Gets or sets color quantization method.
        /// </summary>
        [System.ComponentModel.DefaultValue(ColorQuantizationMethod.AdvancedMedianCut)]
        [System.ComponentModel.Description("Color quantization method.")]
        public ColorQuantizationMethod QuantizationMethod
        {
            get
            {
                return quantizationMethod;
            }
            set
            {
                quantizationMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets destination palette type of command.
        /// </summary>
        [System.ComponentModel.DefaultValue(PaletteType.Adaptive)]
        [System.ComponentModel.Description("Destination palette type.")]
        public PaletteType PaletteType
        {
            get
            {
                return paletteType;
            }
            set
            {
                paletteType = value;
            }
        }

        /// <summary>
        /// Gets or sets destination palette of command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Palette Palette
        {
            get
            {
                return palette;
            }
            set
            {
                palette = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Calculates the output pixel format, returned by the command, for the specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Undefined tells the caller that this input format is not accepted.
            if (IsPixelFormatSupported(inputPixelFormat))
                return pixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new instance of <see
        /// cref="ProcessingCommandBase"/> with the same value as
        /// this instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="ProcessingCommandBase"/>, which is 
        /// a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            ChangePixelFormatToPaletteCommand newCommand = new ChangePixelFormatToPaletteCommand();
            CopyTo(newCommand);
            return newCommand;
        }

        /// <summary>
        /// Copies parameters of this command to another command.
        /// </summary>
        /// <param name="command">Command to which need to copy parameters of this command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            ChangePixelFormatToPaletteCommand newCommand = (ChangePixelFormatToPaletteCommand)command;
            // Goes through the setter, which accepts this value because it was already validated.
            newCommand.PixelFormat = PixelFormat;
            // Cloned so that two commands never share one palette. When this palette is null, the
            // target keeps its own palette.
            if (Palette != null)
                newCommand.Palette = Palette.Clone();
            newCommand.PaletteType = PaletteType;
            newCommand.QuantizationMethod = QuantizationMethod;
            newCommand.Transparency = Transparency;
        }

        /// <summary>
        /// Applies specific processing command to the specified image.
        /// </summary>
        /// <param name="image">Image, which must be processed.</param>
        /// <returns>
        /// <b>true</b> if image was changed; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            if (pixelFormat == PixelFormat.Undefined)
                throw new ImageProcessingException(StringTable.GetPixelFormatIsUndefinedMessage());

            ProcessingCommandBase initialFormatConversionCommand = null;

            PixelFormat inputPixelFormat = image.PixelFormat;

            // if input image has Bgr555 or Bgr565 pixel format
            switch (inputPixelFormat)
            {
                // The target is always an indexed format, so the inner cases never match. A Bgr555
                // or Bgr565 input is always converted to Bgr24 before quantizing.
                case PixelFormat.Bgr555:
                    {
                        switch (pixelFormat)
                        {
                            case PixelFormat.Bgr565:
                            case PixelFormat.Bgr24:
                                break;
                            default:
                                // convert pixel format
                                initialFormatConversionCommand = new ConvertToBgr24Command();
                                break;
                        }
                        break;
                    }
                case PixelFormat.Bgr565:
                    {
                        switch (pixelFormat)
                        {
                            case PixelFormat.Bgr555:
                            case PixelFormat.Bgr24:
                                break;
                            default:
                                // convert pixel format
                                initialFormatConversionCommand = new ConvertToBgr24Command();
                                break;
                        }
                        break;
                    }
            }

            // if formats conversion command is specified
            if (initialFormatConversionCommand != null)
            {
                // As a nested command it shares this command's Results.
                initialFormatConversionCommand.IsNested = true;
                initialFormatConversionCommand.Results = Results;

                // apply conversion
                initialFormatConversionCommand.ExecuteInPlace(image);
            }


            ProcessingCommandBase quantizingCommand = null;

            // depending on pixel format create command
            switch (pixelFormat)
            {
                case PixelFormat.Indexed1:
                    {
                        // A given palette takes priority over the quantization method.
                        if (palette != null)
                            quantizingCommand = new Quantize1BitCommand(palette);
                        else
                            quantizingCommand = new Quantize1BitCommand(quantizationMethod);
                        break;
                    }
                case PixelFormat.Indexed4:
                    {
                        if (palette != null)
                            quantizingCommand = new Convert4BitPaletteCommand(palette);
                        else
                            quantizingCommand = new Convert4BitPaletteCommand(quantizationMethod);
                        break;
                    }
                case PixelFormat.Indexed8:
                    {
                        // Only Indexed8 looks at the palette type. Indexed1 and Indexed4 always
                        // use the palette or the method.
                        switch (paletteType)
                        {
                            case PaletteType.Adaptive:
                                {
                                    // Only a given palette is passed the transparency flag. In
                                    // both branches dithering is then set from that same flag.
                                    if (palette != null)
                                        quantizingCommand = new Convert8BitPaletteCommand(palette, transparency);
                                    else
                                        quantizingCommand = new Convert8BitPaletteCommand(quantizationMethod);
                                    ((Convert8BitPaletteCommand)quantizingCommand).SetDithering(transparency);
                                    break;
                                }
                            case PaletteType.Web:
                                {
                                    // The web palette ignores the given palette, the method and
                                    // transparency.
                                    quantizingCommand = new ToIndexed8Command();
                                    break;
                                }
                        }
                        break;
                    }
            }

            // if progress event can be fired
            if (this.IsProgressChangedHandled())
                quantizingCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(quantizingCommand_Progress);

            // prepare pixel format converter to converting
            quantizingCommand.Finished += new EventHandler<ImageProcessedEventArgs>(quantizingCommand_Finished);
            // Handlers are attached before execution so that the Finished event can set
            // isImageChanged.
            quantizingCommand.IsNested = true;
            quantizingCommand.Results = Results;

            // apply converting
            quantizingCommand.ExecuteInPlace(image);

            // Only the adaptive 8-bit converter reports a transparent index. With other converters
            // the field keeps its previous value, which starts at -1.
            if (transparency)
            {
                // if adaptive 8-bit quantization was used
                Convert8BitPaletteCommand converter = quantizingCommand as Convert8BitPaletteCommand;
                if (converter != null)
                    transparentColorIndex = converter.GetTransparentColorIndex();
            }

            // Set by the Finished handler. The value is false if that event was never raised.
            return isImageChanged;
        }

        /// <summary>
        /// Handles the Progress event of the quantizingCommand.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The
        /// <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/>
        /// instance containing the event data.</param>
        void quantizingCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // When RaiseProgress returns false, the nested command is cancelled.
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Finished event of the quantizingCommand.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The
        /// <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessedEventArgs"/>
        /// instance containing the event data.</param>
        void quantizingCommand_Finished(object sender, ImageProcessedEventArgs e)
        {
            // Copies the nested command's result, which this command returns.
            isImageChanged = e.IsImageChanged;
        }

        #endregion

    }
}
