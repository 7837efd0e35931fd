using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.ImageProcessing.Info;

using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Determines whether the image is inverted.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class IsDocumentImageInvertedCommand : ProcessingCommandBase
    {
        /// <summary>
        /// Defines size of histogram shoulders (10% of entire histogram).
        /// </summary>
        const double HistogramShoulderSize = 0.1;
        /// <summary>
        /// Defines the minimum value of shoulder size ratio to entire histogram (0.7).
        /// </summary>
        const double MinShoulderSizeRatioToEntireHistogramValue = 0.7;
        /// <summary>
        /// Defines the pixel count ratio in shoulders ((0.6)
        /// </summary>
        const double DefaultShoulderPixelCountRatioValue = 0.6;


        /// <summary>
        /// Indicates whether ImageInfoCommand was cancelled.
        /// </summary>
        bool _imageInfoCommandWasCancelled;


        /// <summary>
        /// Supported pixel formats.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;


        /// <summary>
        /// Creates constant fields.
        /// </summary>
        static IsDocumentImageInvertedCommand()
        {
            // The supported formats are borrowed from the histogram command, so this command
            // accepts exactly what the luminosity histogram can be computed for.
            GetHistogramCommand hc = new GetHistogramCommand();
            _supportedPixelFormats = hc.SupportedPixelFormats;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="IsDocumentImageInvertedCommand"/> class.
        /// </summary>
        public IsDocumentImageInvertedCommand()
        {
            // initialize license
            LicenseManager.Validate(this.GetType());
        }


        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        public override string Name
        {
            get
            {
                return StringTable.Γ();
            }
        }


        #region Properties

        /// <summary>
        /// Gets the collection of pixel formats, which can be processed by ImageProcessingCommand.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }


        /// <summary>
        /// Indicates whether the command can modify images.
        /// </summary>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }



        bool _isDocumentImage;
        /// <summary>
        /// Indicates whether image is document image.
        /// </summary>
        /// <value>
        /// <b>true</b> if image is document image;<br />
        /// <b>false</b> if image is NOT document image.
        /// </value>
        [Browsable(false)]
        public bool IsDocumentImage
        {
            get
            {
                return _isDocumentImage;
            }
        }



        bool _result;
        /// <summary>
        /// Gets a value indicating whether image is inverted.
        /// </summary>
        /// <value>
        /// <b>true</b> if image is inverted; <br />
        /// <b>false</b> if image NOT inverted.
        /// </value>
        [Browsable(false)]
        public bool Result
        {
            get
            {
                return _result;
            }
        }


        int _progressStep;
        /// <summary>
        /// Gets the progress step.
        /// </summary>
        /// <returns>The progress step.</returns>
        internal int GetProgressStep()
        {
            return _progressStep;
        }

        /// <summary>
        /// Sets the progress step.
        /// </summary>
        /// <param name="value">The progress step.</param>
        internal void SetProgressStep(int value)
        {
            _progressStep = value;
        }


        /// <summary>
        /// Gets the output pixel format of processed image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>The pixel format of processed image.</returns>
        /// <exception cref="PixelFormatNotSupportedException">
        /// Pixel format is not supported.
        /// </exception>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }


        #endregion



        #region Methods

        /// <summary>
        /// Creates a new object that is a copy of current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of current instance.
        /// </returns>
        public override object Clone()
        {
            IsDocumentImageInvertedCommand clone = new IsDocumentImageInvertedCommand();
            clone.IsNested = IsNested;
            clone.Results = Results;
            return clone;
        }

        #endregion

        #region ImageProcessingCommandBase

        /// <summary>
        /// Performs image processing.
        /// </summary>
        /// <param name="image">Information about the grayscale image.</param>
        /// <returns>
        /// True - image processing is successful;<br/>
        /// False - image processing is not successful.
        /// </returns>
        /// <exception cref="PixelFormatNotSupportedException">
        /// Pixel format <paramref name="image" /> is not supported.
        /// </exception>
        /// <exception cref="ImageProcessingException">
        /// An error occurred during processing of image.
        /// </exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Reset before each run so a cancellation from an earlier image does not make this run
            // report cancelled.
            _imageInfoCommandWasCancelled = false;

            // get histogram
            GetHistogramCommand hc = new GetHistogramCommand();
            // Nested so the histogram command does not report its own progress separately; its
            // progress is forwarded through hc_Progress instead.
            hc.IsNested = true;
            hc.Progress += new EventHandler<ImageProcessingProgressEventArgs>(hc_Progress);
            hc.HistogramType = HistogramType.Luminosity;
            hc.ExecuteInPlace(image);
            int[] histogram = hc.LuminosityHistogram;
            // On cancellation both flags are forced to false and nothing is added to Results, so a
            // cancelled run never looks like a detected document.
            if (_imageInfoCommandWasCancelled)
            {
                _isDocumentImage = false;
                _result = false;
                // image processing was canceled
                return false;
            }


            // get image total pixel count
            long totalPixelCount = (long)image.Width * image.Height;
            // Shoulder width is 10% of the bin count; for a 256-bin histogram that is Round(25.6)
            // = 26 bins at each end.
            int shoulderSize = (int)System.Math.Round(histogram.Length * HistogramShoulderSize);

            // get pixel count in histogram shoulders
            int leftShoulderPixelCount = 0;
            int rightShoulderPixelCount = 0;
            // Bin i from the dark end and bin Length-1-i from the bright end are summed together,
            // so both shoulders always have the same width.
            for (int i = 0; i < shoulderSize; i++)
            {
                leftShoulderPixelCount += histogram[i];
                rightShoulderPixelCount += histogram[histogram.Length - i - 1];
            }

            // if two shoulders of histogram are bigger than 70% of the image
            if (leftShoulderPixelCount + rightShoulderPixelCount >
                totalPixelCount * MinShoulderSizeRatioToEntireHistogramValue)
            {
                _isDocumentImage = true;


                // Checked first so a page with every shoulder pixel on the dark side is reported
                // inverted without relying on the ratio below.
                if (rightShoulderPixelCount == 0)
                {
                    _result = true;
                }
                // if in the left shoulder of histogram more then 60% of pixels
                else if ((double)leftShoulderPixelCount / (leftShoulderPixelCount + rightShoulderPixelCount) >
                    DefaultShoulderPixelCountRatioValue)
                {
                    _result = true;
                }
                else
                {
                    _result = false;
                }
            }
            else
            {
                _isDocumentImage = false;
                _result = false;
            }


            // Results is optional; the flags are always available through IsDocumentImage and
            // Result even when no collection is attached.
            if (Results != null)
            {
                // add results to collection
                Results.Add(new IsDocumentImageInvertedCommandResult(_isDocumentImage, _result));
            }

            // image was not modified
            return false;
        }

        /// <summary>
        /// Handles the Progress event of the hc control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance containing the event data.
        /// </param>
        void hc_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // A false return from RaiseProgress means the caller asked to stop; the flag is read
            // after ExecuteInPlace returns.
            if (!RaiseProgress(e.Progress, e.CanCancel))
            {
                e.Cancel = true;
                _imageInfoCommandWasCancelled = true;
            }
        }
        #endregion
    }
}
