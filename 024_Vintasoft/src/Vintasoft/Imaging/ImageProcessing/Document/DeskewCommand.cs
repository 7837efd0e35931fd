using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.ImageProcessing.Transforms;
using Vintasoft.Twain;
namespace Vintasoft.Imaging.ImageProcessing.Document
{
	using Color = System.Drawing.Color;
	/// <summary>
	/// Deskews image.
	/// </summary>
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	public class DeskewCommand : ProcessingCommandBase
	{
		#region Fields

		/// <summary>
		/// Written by both progress handlers. It is read after angle detection and after rotation.
		/// </summary>
		bool canceled;

		/// <summary>
		/// Set by the rotate command's Finished event. It is used only when processing into a new
		/// image.
		/// </summary>
		bool imageChanged;

		static ReadOnlyCollection<PixelFormat> supportedPixelFormats;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes static members of the <see cref="DeskewCommand"/> class.
		/// </summary>
		static DeskewCommand()
		{
			List<PixelFormat> pixelFormats = new List<PixelFormat>();
			pixelFormats.Add(PixelFormat.Indexed1);
			pixelFormats.Add(PixelFormat.BlackWhite);
			pixelFormats.Add(PixelFormat.Indexed4);
			pixelFormats.Add(PixelFormat.Indexed8);
			pixelFormats.Add(PixelFormat.Gray8);
			pixelFormats.Add(PixelFormat.Gray16);
			pixelFormats.Add(PixelFormat.Bgr24);
			pixelFormats.Add(PixelFormat.Bgr48);
			pixelFormats.Add(PixelFormat.Bgr32);
			pixelFormats.Add(PixelFormat.Bgra32);
			pixelFormats.Add(PixelFormat.Bgra64);
			supportedPixelFormats = pixelFormats.AsReadOnly();
		}


        /// <summary>
        /// Initializes a new instance of the <see cref="DeskewCommand"/> class.
        /// </summary>
        public DeskewCommand()
            :
            this(BorderColorType.AutoDetect, 3, 1)
        {
        }

        /// <summary>
        /// This color is used only when BorderColorType is UserDefined.
        /// </summary>
        private Color borderColor = Color.Black;

        private int scanIntervalX = 3;

        private int scanIntervalY = 1;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DeskewCommand"/> class.
		/// </summary>
		public DeskewCommand(BorderColorType borderColor, int scanIntervalX, int scanIntervalY)
		{
            // The type is assigned directly, so the constructor never switches it to UserDefined
            // through the BorderColor setter.
            this.BorderColorType = borderColor;
			ScanIntervalY = scanIntervalY;
			ScanIntervalX = scanIntervalX;
			LicenseManager.Validate(GetType());
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the image processing command.
		/// </summary>
		/// <value>Name of the image processing command.</value>
		public override string Name
		{
			get
			{
				return StringTable.ReadText2446Len12();
			}
		}

		/// <summary>
		/// Returns a read-only collection of <see cref="PixelFormat"/> values 
		/// that are supported by this <see cref="DeskewCommand"/> command.
		/// </summary>
		/// <value>Read-only collection of <see cref="PixelFormat"/> values.</value>
		public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				return supportedPixelFormats;
			}
		}

        /// <summary>
        /// Gets or sets border color type.
        /// </summary>
        /// <value>Border color type. Default value is <see cref="BorderColorType.AutoDetect"/>.</value>
        [DefaultValue(BorderColorType.AutoDetect)]
        [Description("Type of the border color.\r\nRecommended value is AutoDetect.")]
        public BorderColorType BorderColorType { get; set; }

        /// <summary>
        /// Gets or sets border color.
        /// </summary>
        /// <value>Border color.</value>
        [Description("Border color.")]
        [DefaultValue(typeof(Color), "0, 0, 0")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                // Setting a color always switches the type to UserDefined, so the color takes
                // effect during rotation.
                BorderColorType = BorderColorType.Custom;
                borderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets scan interval on X axis.
        /// </summary>
        /// <value>Scan interval on X axis. Valid values are from 1 to 10. Default value is 3.</value>
        [DefaultValue(3)]
        [Description("Scan interval on X axis.\r\nValid values are from 1 to 10.")]
        public int ScanIntervalX
        {
            get
            {
                return scanIntervalX;
            }
            set
            {
                // Values below 1 are raised to 1. For example, 0 or -5 becomes 1.
                if (value < 1)
                    scanIntervalX = 1;
                else
                    scanIntervalX = value;
            }
        }

        /// <summary>
        /// Gets or sets scan interval on Y axis.
        /// </summary>
        /// <value>Scan interval on Y axis. Valid values are from 1 to 10. Default value is 1.</value>
        [Description("Scan interval on Y axis.\r\nValid values are from 1 to 10.")]
        [DefaultValue(1)]
        public int ScanIntervalY
        {
            get
            {
                return scanIntervalY;
            }
            set
            {
                if (value < 1)
                    scanIntervalY = 1;
                else
                    scanIntervalY = value;
            }
        }

		#endregion

		#region Methods

		/// <summary>
		/// Returns an output pixel format of the processed image
		/// if input image has the specified pixel format.
		/// </summary>
		/// <param name="inputPixelFormat">Input pixel format.</param>
		/// <returns>Output pixel format of the processed image.</returns>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			if (IsPixelFormatSupported(inputPixelFormat))
				return inputPixelFormat;
			return PixelFormat.Undefined;
		}


		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public override object Clone()
		{
			// The clone is built from the type, the border color and both intervals.
			DeskewCommand command = new DeskewCommand(this.BorderColorType, ScanIntervalX, ScanIntervalY);
			command.borderColor = borderColor;

            command.IsNested = IsNested;
            command.Results = this.Results;

			return command;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Processes the specified source image to the destination image.
		/// </summary>
		/// <param name="sourceImage">Source image, that should be processed.</param>
		/// <param name="processedImage">Destination image, that must contains processed source image.</param>
		/// <returns>
		/// <b>True</b> if image is processed successfully;
		/// <b>false</b> otherwise.
		/// </returns>
		protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
		{
			bool returnValue;
			// Copy mode leaves the source untouched, and the result comes back through
			// processedImage.
			ProcessInternal(sourceImage, false, out processedImage, out returnValue);
			return returnValue;
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="image">An image.</param>
		/// <returns>
		/// <b>True</b> if image is processed successfully;
		/// <b>false</b> otherwise.
		/// </returns>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			bool returnValue;
			VintasoftImage processedImage;
			ProcessInternal(image, true, out processedImage, out returnValue);
			return returnValue;
		}

		/// <summary>
		/// Process source image for result image.
		/// </summary>
		/// <param name="sourceImage">Source image.</param>
		/// <param name="inPlace">Do process source image inplace.</param>
		/// <param name="processedImage">Processed image.</param>
		/// <param name="returnValue">Is image processed successfully.</param>
		void ProcessInternal(VintasoftImage sourceImage, bool inPlace, out VintasoftImage processedImage, out bool returnValue)
		{
		    // A nested detection command shares this command's intervals and Results. Its progress
		    // fills the first 60 percent.
		    GetRotationAngleCommand command = new GetRotationAngleCommand();
            command.ScanIntervalX = ScanIntervalX;
            command.ScanIntervalY = ScanIntervalY;
            command.IsNested = true;
            command.Results = Results;

		    command.Progress += GetRotationAngle_Progress;

		    command.ExecuteInPlace(sourceImage);

		    double angle = command.Angle;


		    // On cancel, copy mode still returns a clone of the source and in-place mode returns
		    // null. Both report false.
		    if (canceled)
			{
				processedImage = inPlace ? null : (VintasoftImage)sourceImage.Clone();
				returnValue = false;
				return;
			}


            // If the angle is within ±0.1, the image is treated as straight. It is not rotated and
            // false is returned.
            if (Math.Abs(angle) > 0.1f)
            {
                RotateCommand rotateCommand = new RotateCommand(angle, BorderColorType);

                // The explicit color is passed only for UserDefined. Other types let the rotate
                // command choose the border.
                if (BorderColorType == BorderColorType.Custom)
                    rotateCommand.BorderColor = borderColor;

                rotateCommand.Progress += rotateCommand_Progress;

                rotateCommand.IsNested = true;
                rotateCommand.Results = Results;
                if (inPlace)
                {
                    returnValue = rotateCommand.ExecuteInPlace(sourceImage);
                    processedImage = sourceImage;
                }
                else
                {
                    // This is reset before the run so that a missing Finished event reads as
                    // unchanged.
                    imageChanged = false;
                    rotateCommand.Finished += ImageProcessedEventHandler;
                    processedImage = rotateCommand.Execute(sourceImage);
                    // Unsubscribed so that later runs of this local command do not touch this
                    // instance's flag.
                    rotateCommand.Finished -= ImageProcessedEventHandler;
                    // A cancel during rotation wins over the changed flag.
                    returnValue = canceled ? false : imageChanged;
                }
            }
            else
            {
                // A straight image in copy mode is returned as an unchanged clone.
                processedImage = inPlace ? null : (VintasoftImage)sourceImage.Clone();
                returnValue = false;
            }
		}

        #endregion


        #region Event handlers

        void GetRotationAngle_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Detection progress is scaled into 0-60. For example, 50 becomes 30.
            canceled = !RaiseProgress(e.Progress / 100f * 60f, e.CanCancel);
            e.Cancel = canceled;
        }


        void rotateCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Rotation progress is scaled into 60-100. For example, 50 becomes 80.
            canceled = !RaiseProgress(60f + (e.Progress / 100f) * 40f, e.CanCancel);
            e.Cancel = canceled;
        }

        void ImageProcessedEventHandler(object sender, ImageProcessedEventArgs e)
        {
            imageChanged = e.IsImageChanged;
        }

        #endregion

    }
}
