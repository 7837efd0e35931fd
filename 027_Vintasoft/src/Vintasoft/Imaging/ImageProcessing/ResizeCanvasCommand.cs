using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using Vintasoft.Imaging.ImageColors;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
	/// <summary>
	/// Resizes the canvas of the image without modifying the image itself.
	/// </summary>
	public class ResizeCanvasCommand : ProcessingCommandBase
	{
		#region Fields

		ColorBase _canvasColor;

		int _imageWidth = 100;

		int _imageHeight = 100;

		Point _imagePosition = new Point(0, 0);

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCanvasCommand"/> class.
		/// </summary>
		public ResizeCanvasCommand()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCanvasCommand"/> class.
		/// </summary>
		/// <param name="width">Width of the resized image.</param>
		/// <param name="height">Height of the resized image.</param>
		public ResizeCanvasCommand(int width, int height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCanvasCommand"/> class.
		/// </summary>
		/// <param name="width">Width of the resized image.</param>
		/// <param name="height">Height of the resized image.</param>
		/// <param name="imagePosition">The position of the original image on resized image.</param>
		/// <param name="canvasColor">The canvas fill color.</param>
		public ResizeCanvasCommand(int width, int height, Point imagePosition, System.Drawing.Color canvasColor)
			: this(width, height, imagePosition, new Argb32Color(canvasColor))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCanvasCommand"/> class.
		/// </summary>
		/// <param name="width">Width of the resized image.</param>
		/// <param name="height">Height of the resized image.</param>
		/// <param name="imagePosition">The position of the original image on resized image.</param>
		/// <param name="canvasColor">The canvas fill color.</param>
		public ResizeCanvasCommand(int width, int height, Point imagePosition, ColorBase canvasColor)
			: this(width, height)
		{
			_imagePosition = imagePosition;
			_canvasColor = canvasColor;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the name of processing command.
		/// </summary>
		/// <value>The name of processing command.</value>
		public override string Name
		{
			get
			{
				return StringTable.GetResizeCanvasCommandName();
			}
		}

		/// <summary>
		/// Gets or sets the width of the resized image.
		/// </summary>
		/// <value>The width of the resized image.</value>
		[DefaultValue(100)]
		[Description("Destination width.\r\nValid values are from 1 to 65535.")]
		public int Width
		{
			get
			{
				return _imageWidth;
			}
			set
			{
				// Width must lie in 1..65535; other values throw instead of being clamped.
				if (value <= 0 || value > 65535)
				{
					string message = string.Format(CultureInfo.InvariantCulture,
						StringTable.GetParameterRangeMessage(), Name, StringTable.GetWidthParameterDescription());
					throw new ImageProcessingException(message);
				}
				_imageWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the resized image.
		/// </summary>
		/// <value>The height of the resized image.</value>
		[DefaultValue(100)]
		[Description("Destination height.\r\nValid values are from 1 to 65535.")]
		public int Height
		{
			get
			{
				return _imageHeight;
			}
			set
			{
				// Height must lie in 1..65535; other values throw instead of being clamped.
				if (value <= 0 || value > 65535)
				{
					string message = string.Format(CultureInfo.InvariantCulture,
						StringTable.GetParameterRangeMessage(), Name, StringTable.GetHeightParameterDescription());
					throw new ImageProcessingException(message);
				}
				_imageHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of a canvas.
		/// </summary>
		[Description("Canvas color.")]
		[DefaultValue(typeof(System.Drawing.Color), "255, 0, 0, 0")]
		public System.Drawing.Color CanvasColor
		{
			get
			{
				if (_canvasColor != null)
					return _canvasColor.ToColor();
				// Without a set colour the canvas reports black, and ProcessNewImage then skips
				// filling the new image.
				return System.Drawing.Color.Black;
			}
			set
			{
				_canvasColor = new Argb32Color(value);
			}
		}

		/// <summary>
		/// Gets or sets the position of an original image on the resized canvas.
		/// </summary>
		/// <value>The position of an original image.</value>
		[DefaultValue(typeof(Point), "0, 0")]
		[Description("Image position on new canvas.")]
		public Point ImagePosition
		{
			get
			{
				return _imagePosition;
			}
			set
			{
				_imagePosition = value;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Gets the pixels format of an output image by the pixels format of an input image.
		/// </summary>
		/// <param name="inputPixelFormat">The pixels format of an input image.</param>
		/// <returns>Pixels format of an output image.</returns>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
		}

		/// <summary>
		/// Creates a new instance of an object that is a copy of the <see cref="ResizeCanvasCommand"/> object.
		/// </summary>
		/// <returns>A new instance of an object that is a copy of the <see cref="ResizeCanvasCommand"/> object.</returns>
		public override object Clone()
		{
			ResizeCanvasCommand clone = new ResizeCanvasCommand();
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Copies the parameters of this processing command to the specified processing command.
		/// </summary>
		/// <param name="command">A processing command to which the parameters will be copied.</param>
		public override void CopyTo(ProcessingCommandBase command)
		{
			base.CopyTo(command);

			ResizeCanvasCommand clone = (ResizeCanvasCommand)command;
			// Assigning through the properties repeats the range checks, and CanvasColor always
			// sets a colour on the clone, even black when none was set here.
			clone.Height = Height;
			clone.Width = Width;
			clone.ImagePosition = ImagePosition;
			clone.CanvasColor = CanvasColor;
		}

		// modify the specified image
		/// <summary>
		/// Processes the specified image in-place.
		/// </summary>
		/// <param name="image">The image to process.</param>
		/// <returns>
		/// Returns a value indicating whether the specified image was changed during processing:<br />
		/// a <b>true</b> value if the specified image was changed during processing;<br />
		/// otherwise, <b>false</b>.
		/// </returns>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			// Same size at offset 0,0 leaves the image unchanged, so no new image is allocated.
			if (WillProcessHaveNoEffect(image))
				return false;

			// create the new image of the new size
			VintasoftImage newImage = new VintasoftImage(Width, Height, image.PixelFormat);
			// Resolution and palette are copied so the new canvas keeps the meaning of the source
			// pixel values.
			newImage.Resolution = image.Resolution;
			// copy palette
			if (image.Palette.ColorCount > 0)
				newImage.Palette.SetColors(image.Palette.GetAsArray());
			// processing
			if (ProcessNewImage(image, newImage))
			{
				// set the new image
				image.SetImage(newImage);
				// processing is successfully
				return true;
			}
			else
			{
				// The new image is disposed on failure because the source image was not replaced.
				newImage.Dispose();
				// processing is failed
				return false;
			}
		}

		/// <summary>
		/// Processes the specified image and outputs the processed image.
		/// </summary>
		/// <param name="sourceImage">The image to process.</param>
		/// <param name="processedImage">The processed image.</param>
		/// <returns>
		/// Returns a value indicating whether the specified image was changed during processing:<br />
		/// a <b>true</b> value if the specified image was changed during processing;<br />
		/// otherwise, <b>false</b>.
		/// </returns>
		protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
		{
			if (WillProcessHaveNoEffect(sourceImage))
			{
				// The caller still receives its own image, as a clone, when nothing changes.
				processedImage = (VintasoftImage)sourceImage.Clone();
				return false;
			}
			// create the new image of the new size
			processedImage = new VintasoftImage(Width, Height, sourceImage.PixelFormat);
			processedImage.Resolution = sourceImage.Resolution;
			// copy palette
			if (sourceImage.Palette.ColorCount > 0)
				processedImage.Palette.SetColors(sourceImage.Palette.GetAsArray());
			// processing
			return ProcessNewImage(sourceImage, processedImage);
		}

		/// <summary>
		/// Checks whether this processing will has no effect.
		/// </summary>
		private bool WillProcessHaveNoEffect(VintasoftImage sourceImage)
		{
			return sourceImage.Width == Width && sourceImage.Height == Height && _imagePosition.X == 0 && _imagePosition.Y == 0;
		}

		/// <summary>
		/// Processes the new image.
		/// </summary>
		/// <param name="sourceImage">The source image.</param>
		/// <param name="processedImage">The new processed image.</param>
		private bool ProcessNewImage(VintasoftImage sourceImage, VintasoftImage processedImage)
		{
			// if canvas color is set
			if (_canvasColor != null)
			{
				// create clear image command
				ClearImageCommand clearCommand = new ClearImageCommand(_canvasColor);
				// fill new image by color
				clearCommand.ExecuteInPlace(processedImage);
			}

			// temporary image
			VintasoftImage croppedImage = sourceImage;

			// Works on a copy of the position so the command's own setting is not altered.
			Point imagePos = _imagePosition;

			// if negative position
			if (imagePos.X < 0 || imagePos.Y < 0)
			{
				// position
				int x = 0;
				int y = 0;
				// size
				int width = sourceImage.Width;
				int height = sourceImage.Height;

				// calculate crop region
				if (imagePos.X < 0)
				{
					// A negative offset hides the leading columns; with X = -10 and width 100,
					// columns 10..99 are cropped and placed at X = 0.
					x = -imagePos.X;
					width -= x;

					imagePos.X = 0;
				}
				if (imagePos.Y < 0)
				{
					y = -imagePos.Y;
					height -= y;
					imagePos.Y = 0;
				}

				// create crop command
				CropCommand crop = new CropCommand(new Rectangle(x, y, width, height));
				// Marked as nested because this crop runs inside this command.
				crop.IsNested = true;
				// crop image
				croppedImage = crop.Execute(sourceImage);
			}

			// create overlay command
			OverlayCommand overlayCommand = new OverlayCommand(croppedImage, imagePos);
			overlayCommand.IsNested = true;
			// Inner progress is forwarded only when progress reporting will change.
			if (IsProgressChangedHandled())
				overlayCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(OnProcessingProgress);
			// overlay image
			bool result = overlayCommand.ExecuteInPlace(processedImage);
			// release temporary image
			if (sourceImage != croppedImage)
				croppedImage.Dispose();
			return result;			
		}

		void OnProcessingProgress(object sender, ImageProcessingProgressEventArgs e)
		{
			if (!RaiseProgress(e.Progress, e.CanCancel))
				e.Cancel = true;
		}
		#endregion
	}
}
