using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
	#region ResampleCommand

	/// <summary>
	/// Resample image to specified resolution.
	/// A <see cref="ResampleCommand"/> object uses <see cref="Image.Resolution"/> to size the output image. The physical dimension of the output image should be the same as the input image.
	/// </summary>
	/// <example>
	/// Shows how to resample image to specified resolution.
	/// <code>
	/// using Vintasoft.Imaging;
	/// using Vintasoft.Imaging.ImageProcessing;
	/// using Vintasoft.Imaging.ImageProcessing.ColorProcessing;
	/// using Vintasoft.Imaging.ImageProcessing.Basic;
	/// using System.Drawing;
	/// 
	/// public static void ResampleImage()
	/// {
	///     VintasoftImage image;
	///     using (Bitmap sourceImage = new Bitmap("test.png"))
	///     {
	///         image = new VintasoftImage(sourceImage);
	///     }
	///
	///     // create the image processing pipeline
	///     ImageProcessingPipeline pipeline = new ImageProcessingPipeline(
	///         // resample the image
	///         new ResampleCommand(128, 64),
	///         // set default horizontal and vertical resolution of the image
	///         new SetHighResCommand());
	///
	///     // apply processing commands to image
	///     pipeline.ExecuteInPlace(image);
	///
	///     // save the result image
	///     image.Save("result.png");
	/// }
	/// </code>
	/// </example>
	public class ResampleCommand : ProcessingCommandBase
	{
		#region Fields

		/// <summary>
		/// The target is 96 dpi on both axes until set otherwise.
		/// </summary>
		private float _horizontalResolution = 96;
		private float _verticalResolution = 96;
		private InterpolationMode _interpolationMode = InterpolationMode.HighQualityBicubic;

		#endregion



		#region Constructors

		/// <overloads>Initializes a new instance of the <see cref="ResampleCommand"/> class.</overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="ResampleCommand"/> class.
		/// </summary>
		public ResampleCommand()
			: base()
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ResampleCommand"/> class.
		/// </summary>
		/// <param name="horizontalResolution">Destination horizontal resolution.</param>
		/// <param name="verticalResolution">Destination vertical resolution.</param>
		public ResampleCommand(float horizontalResolution, float verticalResolution)
			: this(horizontalResolution, verticalResolution, InterpolationMode.HighQualityBicubic)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ResampleCommand"/> class.
		/// </summary>
		/// <param name="horizontalResolution">Destination horizontal resolution.</param>
		/// <param name="verticalResolution">Destination vertical resolution.</param>
		/// <param name="interpolationMode">Interpolation mode of the draw image.</param>
		public ResampleCommand(float horizontalResolution, float verticalResolution, InterpolationMode interpolationMode)
		{
			// Going through the properties applies the resolution range check at construction.
			this.HorizontalResolution = horizontalResolution;
			this.VerticalResolution = verticalResolution;
			this.InterpolationMode = interpolationMode;
		}

		#endregion



		#region Properties
		
		/// <summary>
		/// Gets the name of processing command.
		/// </summary>
		public override string Name
		{
			get
			{
				return StringTable.GetResampleCommandName();
			}
		}

		/// <summary>
		/// Gets or sets the destination horizontal resolution.
		/// Valid values are from 1 to 12800.
		/// </summary>
		[DefaultValue(96.0F)]
		[Description("Destination horizontal resolution.\r\nValid values are from 1 to 12800.")]
		public float HorizontalResolution
		{
			get
			{
				return _horizontalResolution;
			}
			set
			{
				// The range is checked in the setter. The constructors and CopyTo assign through
				// it, so they also throw for values outside 1 to 12800.
				if (value < 1 || value > 12800)
					throw new ImageProcessingException(string.Format(
						CultureInfo.InvariantCulture,
						StringTable.GetPropertyMustBeBetweenFormat(), 
						Name, StringTable.GetResolutionRangeText()));
				_horizontalResolution = value;
			}
		}

		/// <summary>
		/// Gets or sets the destination vertical resolution.
		/// Valid values are from 1 to 12800.
		/// </summary>
		[DefaultValue(96.0F)]
		[Description("Destination vertical resolution.\r\nValid values are from 1 to 12800.")]
		public float VerticalResolution
		{
			get
			{
				return _verticalResolution;
			}
			set
			{
				if (value < 1 || value > 12800)
					throw new ImageProcessingException(string.Format(
						CultureInfo.InvariantCulture,
						StringTable.GetPropertyMustBeBetweenFormat(), 
						Name, StringTable.GetResolutionRangeText()));
				_verticalResolution = value;
			}
		}

		/// <summary>
		/// Gets or sets the interpolation mode of the draw image.
		/// </summary>
		[Description("Interpolation mode of the draw image.")]
		[DefaultValue(InterpolationMode.HighQualityBicubic)]
		public InterpolationMode InterpolationMode
		{
			get
			{
				return _interpolationMode;
			}
			set
			{
				_interpolationMode = value;
			}
		}
		#endregion



		#region Methods

        /// <summary>
        /// Returns the output format of image, which is obtained after applying the defined
        /// processing command to image with specified <b>PixelFormat</b>.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>
        /// Output format.<br />
        /// If processing command does not support specified 
        /// <see cref="PixelFormat"/>,
        /// method returns a format <see cref="ImageProcessing.PixelFormat.Undefined"/>.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Resampling keeps the pixel format, and unsupported formats give Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
            // Clone starts from a default command and lets CopyTo fill in every property.
            ResampleCommand command = new ResampleCommand();
			CopyTo(command);
			return command;
		}

		/// <summary>
		/// Copies the values of properties of this <see cref="ProcessingCommandBase"/>
		/// object to specified <see cref="ProcessingCommandBase"/>.
		/// </summary>
		/// <param name="command">The <see cref="ProcessingCommandBase"/>, to which properties will be copied.</param>
		public override void CopyTo(ProcessingCommandBase command)
		{
			base.CopyTo(command);

            ResampleCommand rez = (ResampleCommand)command;
			// Copying goes through the setters, so the range check runs again on values that are
			// already valid.
			rez.HorizontalResolution = this.HorizontalResolution;
			rez.VerticalResolution = this.VerticalResolution;
            rez.InterpolationMode = this.InterpolationMode;
		}

		/// <summary>
		/// Executes processing command on specified image.
		/// </summary>
		/// <param name="image">A <see cref="VintasoftImage"/> object to process.</param>
		/// <returns>
		/// <b>true</b> if all is OK; otherwise, <b>false</b>.
		/// </returns>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			// get horizontal and vertical resolution of the image
			float horRes = image.Resolution.Horizontal;
			float verRes = image.Resolution.Vertical;
			// if horizontal ind vertical resolution of the image is not defined
			if (horRes == 0 || verRes == 0)
			{
				// get resolution of screen
				horRes = ImagingEnvironment.ScreenDpiX;
				// Both axes fall back to screen DPI together, even if only one of them was 0.
				verRes = ImagingEnvironment.ScreenDpiY;
			}

			// get width of the image
			int oldWidth = image.Width;
			// calculate new width of the image
			int width = (int)(oldWidth * _horizontalResolution / horRes);
			// if new width of the image is 0
			if (width == 0)
				width = 1;

			// get height of the image
			int oldHeight = image.Height;
			// calculate new height of the image
			int height = (int)(oldHeight * _verticalResolution / verRes);
			// if new height of the image is 0
			if (height == 0)
				height = 1;

			// if old width and height of the image is equals to new width and height of the image
			if (oldWidth == width && oldHeight == height)
				// the image is not changed
				return false;
		
            // create the image processing command
            ResizeCommand rsz = new ResizeCommand(width, height);
            // Reaching here means width or height changed. For 1000 px at 300 dpi resampled to 150
            // dpi, 1000 * 150 / 300 = 500 px, and the physical size is kept. The product is
            // computed in float and truncated, with a minimum of 1. For 10 px at 96 dpi going to
            // 100 dpi, 10.4 truncates to 10, so the method returned false earlier and the old
            // Resolution stayed.
            rsz.IsNested = true;
            // The configured interpolation mode is passed on to the resize.
            rsz.InterpolationMode = _interpolationMode;
            rsz.Progress += internalProgress_Handler;
            // apply processing command to the image
            bool sucsess = rsz.ExecuteInPlace(image);

			// free resources
			rsz.Progress -= internalProgress_Handler;

            // Resolution is written only after a successful resize, so a failed or cancelled run
            // leaves the old resolution on the image.
            if (sucsess)
            {
                // set image's resolution
                image.Resolution = new Resolution(_horizontalResolution, _verticalResolution);
            }
            // False means either the size was unchanged or the resize failed.
            return sucsess;
		}

		/// <summary>
		/// Handles the progress of the nested resize command.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance, containing the event data.</param>
		void internalProgress_Handler(object sender, ImageProcessingProgressEventArgs e)
		{
			// Scaling by 0.99 keeps the reported value below 100 even when the resize reports 100.
			// A false result from RaiseProgress cancels the resize.
			e.Cancel = !RaiseProgress(e.Progress * 0.99f, e.CanCancel);
		}

		#endregion

	}

	#endregion
}
