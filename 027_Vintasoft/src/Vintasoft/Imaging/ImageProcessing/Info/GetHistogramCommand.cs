using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Calculates the histogram (256 levels) of the luminosity and/or of the red, green and blue channels.
    /// </summary>
    public class GetHistogramCommand : ProcessingCommandBase
    {
        #region Fields

        HistogramType _histogramType = HistogramType.Luminosity;

        int[] _luminosityHistogram;

        int[] _redChannelHistogram;

        int[] _greenChannelHistogram;

        int[] _blueChannelHistogram;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get { return ColorConversion.StringTable.GetCommandName(); }
        }

        /// <summary>
        /// Gets a value that indicates whether command can modify a source image.
        /// </summary>
        public override bool CanModifyImage
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the histogram type.
        /// </summary>
        public HistogramType HistogramType
        {
            get { return _histogramType; }
            set { _histogramType = value; }
        }

        /// <summary>
        /// Gets the luminosity histogram.
        /// </summary>
        [Browsable(false)]
        public int[] LuminosityHistogram
        {
            get { return _luminosityHistogram; }
        }

        /// <summary>
        /// Gets the red channel histogram.
        /// </summary>
        [Browsable(false)]
        public int[] RedChannelHistogram
        {
            get { return _redChannelHistogram; }
        }

        /// <summary>
        /// Gets the green channel histogram.
        /// </summary>
        [Browsable(false)]
        public int[] GreenChannelHistogram
        {
            get { return _greenChannelHistogram; }
        }

        /// <summary>
        /// Gets the blue channel histogram.
        /// </summary>
        [Browsable(false)]
        public int[] BlueChannelHistogram
        {
            get { return _blueChannelHistogram; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns resulting image pixel format after execution of command with image specified by pixel format.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new copy of the command with same parameters.
        /// </summary>
        public override object Clone()
        {
            GetHistogramCommand command = new GetHistogramCommand();
            CopyTo(command);
            command.HistogramType = HistogramType;
            return command;
        }

        /// <summary>
        /// Calculates the histograms; the image is not changed.
        /// </summary>
        /// <returns>Always <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            _luminosityHistogram = new int[256];
            _redChannelHistogram = new int[256];
            _greenChannelHistogram = new int[256];
            _blueChannelHistogram = new int[256];

            // the pixels are counted on a 24-bit copy of the image
            VintasoftImage bgrImage = (VintasoftImage)image.Clone();
            try
            {
                if (bgrImage.PixelFormat != PixelFormat.Bgr24)
                {
                    ColorConversion.ConvertToBgr24Command bgr24Command = new ColorConversion.ConvertToBgr24Command();
                    bgr24Command.IsNested = true;
                    bgr24Command.ExecuteInPlace(bgrImage);
                }
                PixelManipulator pixelManipulator = bgrImage.GetPixelManipulator();
                pixelManipulator.LockPixels(new Rectangle(0, 0, bgrImage.Width, bgrImage.Height), BitmapLockMode.Read);
                byte[] row = new byte[pixelManipulator.RowWidthInBytes];
                int width = bgrImage.Width;
                for (int y = 0; y < bgrImage.Height; y++)
                {
                    pixelManipulator.ReadRowData(y, row, 0, row.Length);
                    for (int x = 0, offset = 0; x < width; x++, offset += 3)
                    {
                        byte blue = row[offset];
                        byte green = row[offset + 1];
                        byte red = row[offset + 2];
                        _blueChannelHistogram[blue]++;
                        _greenChannelHistogram[green]++;
                        _redChannelHistogram[red]++;
                        _luminosityHistogram[ColorBase.GetLuminance(red, green, blue)]++;
                    }
                    if (!RaiseProgress(y * 100f / bgrImage.Height, true))
                        break;
                }
                pixelManipulator.UnlockPixels();
                bgrImage.ClosePixelManipulator(false);
            }
            finally
            {
                bgrImage.Dispose();
            }

            if (Results != null)
            {
                if ((_histogramType & HistogramType.Luminosity) != 0)
                    Results.Add(new GetHistogramCommandResult(HistogramType.Luminosity, _luminosityHistogram));
                if ((_histogramType & HistogramType.Red) != 0)
                    Results.Add(new GetHistogramCommandResult(HistogramType.Red, _redChannelHistogram));
                if ((_histogramType & HistogramType.Green) != 0)
                    Results.Add(new GetHistogramCommandResult(HistogramType.Green, _greenChannelHistogram));
                if ((_histogramType & HistogramType.Blue) != 0)
                    Results.Add(new GetHistogramCommandResult(HistogramType.Blue, _blueChannelHistogram));
            }
            return false;
        }

        #endregion
    }
}
