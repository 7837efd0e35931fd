using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.ComponentModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing.Effects
{
    /// <summary>
    /// An image processing command for removing red eyes on red eye image.
    /// </summary>
    /// <include file='IPDocs.xml' path='//class[@name="RedEyeRemovalCommand"]/doc/*'/>
    public class RedEyeRemovalCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Tolerance between red component and green/blue components.
        /// </summary>
        int _tolerance;
        /// <summary>
        /// Saturation factor.
        /// </summary>
        double _saturation;
        /// <summary>
        /// Setting Saturation always updates both this field and _saturation.
        /// </summary>
        int _saturationPercent;
        
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RedEyeRemovalCommand"/> class.
        /// </summary>
        /// <include file='IPDocs.xml' path='//constructor[@name="RedEyeRemovalCommand"][@type="empty"]/doc/*'/>
        public RedEyeRemovalCommand()
            : this(70, 90)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedEyeRemovalCommand"/> class.
        /// </summary>
        /// <param name="tolerance">Tolerance between red component and green/blue components.</param>
        /// <param name="saturation">Saturation factor, in percents.</param>
        /// <include file='IPDocs.xml' path='//constructor[@name="RedEyeRemovalCommand"][@type="params"]/doc/*'/>
        public RedEyeRemovalCommand(int tolerance, int saturation)
        {
            Tolerance = tolerance;
            Saturation = saturation;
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
                return "RedEyeRemovalCommand";
            }
        }

        /// <overloads>Gets a value indicating pixel formats supported by this command.</overloads>
        /// <include file='IPDocs.xml' path='//property[@name="SupportedPixelFormats"]/doc/*'/>
        /// <inheritdoc />
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return GetBgrFormats();
            }
        }

        /// <summary>
        /// Tolerance between red component and green/blue components.
        /// </summary>
        /// <include file='IPDocs.xml' path='//property[@name="Tolerance"]/doc/*'/>
        [DefaultValue(70)]
        [Description("Tolerance between red component and green/blue components.\r\nValid values are from 35 to 100.")]
        public int Tolerance
        {
            get
            {
                return _tolerance;
            }
            set
            {
                // Values outside 35..100 are clamped instead of rejected.
                _tolerance = Math.Max(35, Math.Min(value, 100));
            }
        }

        /// <summary>
        /// Saturation factor, in percents.
        /// </summary>
        /// <include file='IPDocs.xml' path='//property[@name="Saturation"]/doc/*'/>
        [DefaultValue(90)]
        [Description("Saturation factor, in percents.\r\nValid values are from 50 to 100.")]
        public int Saturation
        {
            get
            {
                return _saturationPercent;
            }
            set
            {
                _saturationPercent = Math.Max(50, Math.Min(value, 100));
                // Fraction used to scale luminance for the new red value; 90 percent gives 0.9.
                _saturation = ((double)(_saturationPercent)) / 100.0f;
            }
        }

        #endregion



        #region Methods

        /// <overloads>Gets the output pixel format for the specific input pixel format.</overloads>
        /// <include file='IPDocs.xml' path='//method[@name="GetOutputPixelFormat"]/doc/*'/>
        /// <inheritdoc />
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <overloads>Returns a copy of this object.</overloads>
        /// <include file='IPDocs.xml' path='//method[@name="Clone"]/doc/*'/>
        /// <inheritdoc />
        public override object Clone()
        {
            RedEyeRemovalCommand newCommand = new RedEyeRemovalCommand();
            CopyTo(newCommand);
            return newCommand;
        }

        /// <summary>
        /// Copies the current command instance to the specified destiniation command.
        /// </summary>
        /// <param name="command">A destiniation command.</param>
        /// <include file='IPDocs.xml' path='//method[@name="CopyTo"][@type="overrided"]/doc/*'/>
        /// <inheritdoc />
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            RedEyeRemovalCommand cmd = (RedEyeRemovalCommand)command;
            cmd.Saturation = Saturation;
            cmd.Tolerance = Tolerance;
        }

        /// <summary>
        /// Processes the image in place.
        /// </summary>
        /// <param name="image">A source and destination image.</param>
        /// <returns>
        /// <b>True</b> if image is processed successfully;
        /// otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // pixel format of image
            PixelFormat pixelFormat = PixelFormat.Bgr24;
            // pixel size in bytes
            int pixelSize = 3;
            // All other supported formats are locked as Bgr24 with three bytes per pixel; the 32-
            // and 64-bit formats are locked as Bgra32 with four. The pixel manipulator converts to
            // and from the locked format.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    pixelFormat = PixelFormat.Bgra32;
                    pixelSize = 4;
                    break;
            }

            // get ROI
            Rectangle region = GetSafeRegionOfInterest(image.Width, image.Height);
            // Row buffer holds only the region, not the full image stride.
            int regionRowSize = region.Width * pixelSize;
            int regionHeight = region.Height;

            // get pixel manipulator for getting access to pixel data
            PixelManipulator pm = image.GetPixelManipulator();
            // lock pixels for read/write operations
            pm.LockBitmapPixels(region, BitmapLockMode.ReadWrite, pixelFormat);

            // initialize row array
            byte[] rowArray = new byte[regionRowSize];
            float progress = 0;
            // With a region height of zero, this is infinity, but the row loop never runs, so no
            // progress is reported.
            float progressDelta = 100.0f / regionHeight;

            // for each row
            for (int y = 0; y < regionHeight; y++)
            {
                // read row of pixels
                pm.ReadRowData(y, rowArray, 0, regionRowSize);

                // for each column
                for (int x = 0; x < regionRowSize; x += pixelSize)
                {
                    // Locked data is in B, G, R(, A) byte order.
                    byte blue = rowArray[x];
                    byte green = rowArray[x + 1];
                    byte red = rowArray[x + 2];

                    // get tolerance between red component and blue/green components
                    int tolerance = red - Math.Max(blue, green);
                    // Only pixels where red exceeds the larger of green and blue by more than
                    // Tolerance are candidates; with the default of 70, R=200 G=120 B=90 qualifies
                    // because 200-120=80.
                    if (tolerance > _tolerance)
                    {
                        // count saturation
                        int satValue = GetSaturation(red, green, blue);
                        // The saturation is on a 0..255 scale, so this requires roughly 40 percent
                        // saturation; the default example gives 255*110/200=140.
                        if (satValue > 100)
                        {
                            // Only red is replaced, by a fraction of the luminance, which darkens
                            // it toward grey while keeping green and blue.
                            int luminance = ColorBase.GetLuminance(red, green, blue);

                            // calculate red component value
                            byte newRedValue = (byte)(luminance * _saturation);

                            // update red component value in bitmap
                            rowArray[x + 2] = newRedValue;
                        }
                    }
                }

                // write row of pixels
                pm.WriteRowData(y, rowArray, 0, regionRowSize);

                progress += progressDelta;
                // When progress reporting requests cancellation, the pixels are released without
                // saving, so the image stays unchanged.
                if (!RaiseProgress(progress, true))
                {
                    pm.UnlockPixels();
                    image.ClosePixelManipulator(false);
                    return false;
                }
            }

            pm.UnlockPixels();
            // Passing true commits the modified pixel data to the image.
            image.ClosePixelManipulator(true);
            return true;
        }

        /// <summary>
        /// Gets the saturation.
        /// </summary>
        /// <param name="r">Red component.</param>
        /// <param name="g">Green component.</param>
        /// <param name="b">Blue component.</param>
        /// <returns>Saturation.</returns>
        private static int GetSaturation(byte r, byte g, byte b)
        {
            byte min = Math.Min(Math.Min(r, g), b);
            byte max = Math.Max(Math.Max(r, g), b);

            int delta = max - min;

            // Black or grey pixels have no saturation and would otherwise divide by zero.
            if (max == 0 || delta == 0)
                return 0;

            // Integer result in 0..255; a pure red pixel gives 255.
            return (255 * delta / max);
        }

        #endregion

    }
}
