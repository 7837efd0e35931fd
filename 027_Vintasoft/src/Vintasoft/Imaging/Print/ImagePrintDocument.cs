using Vintasoft.Twain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Print
{
	/// <summary>
	/// Represents a class that defines a <see cref="PrintDocument"/>, that  prints an image.
	/// </summary>
	[DesignerCategory("Component")]
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	[ToolboxBitmap(typeof(ImagePrintDocument), "ImagePrintDocument.bmp")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class ImagePrintDocument : PrintDocument
	{
		#region Fields

		List<RectangleF> allSourceRects = new List<RectangleF>();
		int indexForMosaic = 0;

		bool firstPage = true;

		int printedPageCount = 0;

		VintasoftImage image;
		RenderingSettings imageRenderingSettings;
		VintasoftBitmap originalImage;
		VintasoftImage imageConvertedToGrayscale;
		int pageNumber;

		bool hasMoreImages;
		RenderingSettings initialImageRenderingSettings;

		PrintScaleMode scaleMode;
		int mosaicColumnCount = 1;
		int mosaicRowCount = 1;
		int distanceBetweenImages = 5;

		bool center = false;
		bool antiAliasing = true;
		#endregion



        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePrintDocument"/> class.
		/// </summary>
		public ImagePrintDocument()
		{
			// Same defaults as the field initializers: one cell per page.
			mosaicRowCount = 1;
			mosaicColumnCount = 1;
			
			allSourceRects = new List<RectangleF>();	

			// do not validate the license in the designer
			if (!DesignMode && LicenseManager.CurrentContext.UsageMode !=
					LicenseUsageMode.Designtime)
			{
				LicenseManager.Validate(GetType());
			}			
		}
        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value that defines how to scale images.
        /// </summary>
        [Category("IxbevelSoft")]
		[Description("Determines how to scale bitmap.")]
		public PrintScaleMode PrintScaleMode
		{
			get
			{
				return scaleMode;
			}
			set
			{
				scaleMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of images displayed horizontally across the page.
		/// </summary>
		[Category("IxbevelSoft")]
        [Description("Number of images displayed horizontally across the page.")]
        [DefaultValue(1)]
        public int MosaicColumnCount
		{
			get
			{
				return mosaicColumnCount;
			}
			set
			{
				mosaicColumnCount = value;
				// Clamped to 1..10. Zero is never stored, so mosaic cell width is always defined.
				if (mosaicColumnCount < 1)
					mosaicColumnCount = 1;
				if (mosaicColumnCount > 10)
					mosaicColumnCount = 10;
			}
		}

		/// <summary>
		/// Gets or sets the number of images displayed vertically down the page.
		/// </summary>
		[Category("IxbevelSoft")]
        [Description("Number of images displayed vertically down the page.")]
        [DefaultValue(1)]
        public int MosaicRowCount
		{
			get
			{
				return mosaicRowCount;
			}
			set
			{
				mosaicRowCount = value;
				// Clamped to 1..10, like the column count.
				if (mosaicRowCount < 1)
					mosaicRowCount = 1;
				if (mosaicRowCount > 10)
					mosaicRowCount = 10;
			}
		}

		/// <summary>
		/// Gets or sets the space between images, in hundredths of an inch.
		/// </summary>
		[Category("IxbevelSoft")]
        [Description("Space between images, in hundredths of an inch.")]
        [DefaultValue(5)]
        public int DistanceBetweenImages
		{
			get
			{
				return distanceBetweenImages;
			}
			set
			{
				distanceBetweenImages = value;
				// Clamped to 0..100 hundredths of an inch, that is at most 1 in between cells.
				if (distanceBetweenImages < 0)
					distanceBetweenImages = 0;
				if (distanceBetweenImages > 100)
					distanceBetweenImages = 100;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the image is centered.
		/// </summary>
		[Category("IxbevelSoft")]
		[Description("Indicates whether the bitmap is centered.")]
		public bool Center
		{
			get
			{
				return center;
			}
			set
			{
				center = value;
			}
		}

		/// <summary>
		/// Gets the number of printed pages.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public int PrintedPageCount
		{
			get
			{
				return printedPageCount;
			}
		}

		/// <summary>
		/// Gets or sets a value that specify whether antialiasing was enabled during image drawing.
		/// </summary>
		[Category("IxbevelSoft")]
		[Description("Enables or disables antialiased rendering.")]
		[DefaultValue(true)]
		public bool AntiAliasing
		{
			get
			{
				return antiAliasing;
			}
			set
			{
				antiAliasing = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		internal int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				pageNumber = value;
			}
		}
        #endregion



        #region Methods

        /// <summary>
        /// Occurs when the document printing has been started.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			// do nothing in the designer
			if (DesignMode)
				return;

			// Reset per print job so that tiling restarts and the page count covers only this job.
			firstPage = true;
			printedPageCount = 0;
			allSourceRects.Clear();
			indexForMosaic = 0;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Drawing.Printing.PrintDocument.PrintPage"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Drawing.Printing.PrintPageEventArgs"/> that contains the event data.</param>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);

			// do nothing in the designer
			if (DesignMode)
				return;

			if (e.Cancel)
				return;

			float printerResolutionX = e.PageSettings.PrinterResolution.X;
			float printerResolutionY = e.PageSettings.PrinterResolution.Y;

			// Some printers report only a horizontal resolution. The vertical one is then assumed
			// to be equal.
			if (printerResolutionX > 0 && printerResolutionY == 0)
				printerResolutionY = printerResolutionX;

			// With no usable printer resolution, the device resolution of the page Graphics is
			// used, so the pixel math below never multiplies by zero or a negative value.
			if (printerResolutionX <= 0 || printerResolutionY <= 0)
			{
				printerResolutionX = e.Graphics.DpiX;
				printerResolutionY = e.Graphics.DpiY;
			}

			// margins
			float leftMarginInInches = e.MarginBounds.X / 100.0f;
			float topMarginInInches = e.MarginBounds.Y / 100.0f;
			// soft margins
			if (!PrintController.IsPreview)
			{
				// On a real printer the Graphics origin sits at the hard margin, not at the paper
				// corner. The hard margin is removed so that drawing lands on the requested
				// margin. A preview draws from the paper corner and needs no shift.
				float softMarginX = e.PageSettings.HardMarginX / 100.0f;
				float softMarginY = e.PageSettings.HardMarginY / 100.0f;

				leftMarginInInches -= softMarginX;
				topMarginInInches -= softMarginY;
			}

			float pageWidthInInches = e.MarginBounds.Width / 100.0f;
			float pageHeightInInches = e.MarginBounds.Height / 100.0f;

			float xPos;
			float yPos;
			float srcBitmapWidthInInches = 0;
			float srcBitmapHeightInInches = 0;

			GraphicsUnit oldGraphicsUnit = e.Graphics.PageUnit;

			try
			{
				switch (PrintScaleMode)
				{
					case PrintScaleMode.None:
						// A new image is requested only when the previous one has been fully tiled
						// (firstPage true). Otherwise the next tile of the current image is
						// printed. If the PrintImage handler supplies no image, nothing is drawn
						// and HasMorePages stays as the handler set it.
						if (!firstPage || isPageInitialized(e, printerResolutionX, printerResolutionY))
						{
							firstPage = false;
							// The tiling overload sets firstPage back to true after drawing the
							// last tile of the image. The check below therefore tells whether this
							// page finished the image.
							isPageInitialized(e, printerResolutionX, printerResolutionY, pageWidthInInches, pageHeightInInches, leftMarginInInches, topMarginInInches);
							e.Graphics.Flush();

							if (firstPage)
							{
								// Only after the last tile does the job's continuation depend on
								// whether the host reported more images. Until then another page
								// is always needed for the remaining tiles.
								e.HasMorePages = this.hasMoreImages;

								// release the image
								EndPrintImage(image);
							}
							else
							{
								e.HasMorePages = true;
							}
							printedPageCount++;
						}
						break;

					case PrintScaleMode.BestFit:
						// The PrintImage handler is asked for the next image, and e.HasMorePages
						// is set from its answer. A false result leaves the page blank.
						if (isPageInitialized(e, printerResolutionX, printerResolutionY)) // e.HasMorePages => true
						{							
							float srcBitmapBestFitWidth = pageWidthInInches;
							float srcBitmapBestFitHeight = pageHeightInInches;
							srcBitmapWidthInInches =
								image.Width / image.Resolution.Horizontal;
							srcBitmapHeightInInches =
								image.Height / image.Resolution.Vertical;

							float horizontalScaleFactor =
								srcBitmapBestFitWidth / srcBitmapWidthInInches;
							float verticalScaleFactor =
								srcBitmapBestFitHeight / srcBitmapHeightInInches;

							// if excess in vertical space
							if (horizontalScaleFactor < verticalScaleFactor)
							{
								// image will fit exactly into available width
								srcBitmapBestFitHeight = srcBitmapHeightInInches * horizontalScaleFactor;
							}
							// if excess in horizontal space
							if (horizontalScaleFactor > verticalScaleFactor)
							{
								// image will fit exactly into available height
								srcBitmapBestFitWidth = srcBitmapWidthInInches * verticalScaleFactor;
							}

							xPos = leftMarginInInches;
							yPos = topMarginInInches;
							if (center)
							{
								xPos += (pageWidthInInches - srcBitmapBestFitWidth) / 2;
								yPos += (pageHeightInInches - srcBitmapBestFitHeight) / 2;
							}

							// Positions are computed in inches and only here turned into printer
							// pixels, to match the Pixel page unit set next.
							xPos *= printerResolutionX;
							yPos *= printerResolutionY;
							e.Graphics.PageUnit = GraphicsUnit.Pixel;
							printImage(e.Graphics,
								new RectangleF(xPos, yPos, srcBitmapBestFitWidth * printerResolutionX, srcBitmapBestFitHeight * printerResolutionY),
								printerResolutionX, printerResolutionY);
							e.Graphics.Flush();

							// release the image
							EndPrintImage(image);
							printedPageCount++;
						}
						break;

					case PrintScaleMode.Stretch:
						if (isPageInitialized(e, printerResolutionX, printerResolutionY)) // e.HasMorePages => true
						{
							// Stretch fills the whole margin area and ignores the image aspect
							// ratio and Center.
							xPos = leftMarginInInches * printerResolutionX;
							yPos = topMarginInInches * printerResolutionY;

							e.Graphics.PageUnit = GraphicsUnit.Pixel;
							printImage(e.Graphics,
								new RectangleF(xPos, yPos, pageWidthInInches * printerResolutionX, pageHeightInInches * printerResolutionY),
								printerResolutionX, printerResolutionY);
							e.Graphics.Flush();

							// release the image
							EndPrintImage(image);
							printedPageCount++;
						}
						break;

					case PrintScaleMode.Zoom:
						if (isPageInitialized(e, printerResolutionX, printerResolutionY)) // e.HasMorePages => true
						{
							srcBitmapWidthInInches =
								image.Width / image.Resolution.Horizontal;
							srcBitmapHeightInInches =
								image.Height / image.Resolution.Vertical;

							xPos = leftMarginInInches;
							yPos = topMarginInInches;
							if (center)
							{
								xPos += (pageWidthInInches - srcBitmapWidthInInches) / 2;
								yPos += (pageHeightInInches - srcBitmapHeightInInches) / 2;
							}

							xPos *= printerResolutionX;
							yPos *= printerResolutionY;
							e.Graphics.PageUnit = GraphicsUnit.Pixel;
							printImage(e.Graphics,
								new RectangleF(xPos, yPos, srcBitmapWidthInInches * printerResolutionX, srcBitmapHeightInInches * printerResolutionY),
								printerResolutionX, printerResolutionY);
							e.Graphics.Flush();

							// release the image
							EndPrintImage(image);
							printedPageCount++;
						}
						break;

					case PrintScaleMode.CropToPageSize:
						if (isPageInitialized(e, printerResolutionX, printerResolutionY)) // e.HasMorePages => true
						{
							srcBitmapWidthInInches =
								image.Width / image.Resolution.Horizontal;
							srcBitmapHeightInInches =
								image.Height / image.Resolution.Vertical;

							if (center)
							{
								float deltaWidth = pageWidthInInches - srcBitmapWidthInInches;
								xPos = leftMarginInInches;
								// Centering applies only on an axis where the image is smaller
								// than the page. A larger image stays at the margin and is cropped
								// on the right or bottom.
								if (deltaWidth > 0)
									xPos += deltaWidth / 2;

								float deltaHeight = pageHeightInInches - srcBitmapHeightInInches;
								yPos = topMarginInInches;
								if (deltaHeight > 0)
									yPos += deltaHeight / 2;

								xPos *= printerResolutionX;
								yPos *= printerResolutionY;
							}
							else
							{
								xPos = leftMarginInInches * printerResolutionX;
								yPos = topMarginInInches * printerResolutionY;
							}
							e.Graphics.PageUnit = GraphicsUnit.Pixel;
							// The source rectangle is one page worth of image pixels from the
							// top-left corner, so only that part of the image is ever printed at
							// actual size.
							printImage(e.Graphics,
								new RectangleF(0, 0, pageWidthInInches * image.Resolution.Horizontal, pageHeightInInches * image.Resolution.Vertical),
								new RectangleF(xPos, yPos, pageWidthInInches * printerResolutionX, pageHeightInInches * printerResolutionY),
								printerResolutionX, printerResolutionY);
							e.Graphics.Flush();

							// release the image
							EndPrintImage(image);
							printedPageCount++;
						}
						break;

					case PrintScaleMode.Mosaic:

						// Rows and columns are clamped to 1..10 by their setters, so these
						// divisions never divide by zero.
						float widthPerCell = pageWidthInInches / mosaicColumnCount;
						float heightPerCell = pageHeightInInches / mosaicRowCount;

						// distance between cells both in horizontal and vertical direction, in inches
						float deltaX = (distanceBetweenImages / 100.0f);
						float deltaY = (distanceBetweenImages / 100.0f);

						// cell width without distance must be more than 1/10 of inch
						if ((widthPerCell - 2 * deltaX) <= 0.1)
							deltaX = 0;

						// cell height without distance must be more than 1/10 of inch
						if ((heightPerCell - 2 * deltaY) <= 0.1)
							deltaY = 0;

						float cellXPos = leftMarginInInches;
						float cellYPos = topMarginInInches;
						bool cellsEnded = false;

						// initialize all cells
						for (int row = 0; row < mosaicRowCount; row++)
						{
							// for each column
							for (int col = 0; col < mosaicColumnCount; col++)
							{
								// Each cell fetches its own image through PrintImage. The loop
								// stops at the first cell for which no image is supplied or
								// printing is cancelled.
								if (!isPageInitialized(e, printerResolutionX, printerResolutionY)) // e.HasMorePages => false
								{
									cellsEnded = true;
									break;
								}

								RectangleF srcRectF = new RectangleF(
									cellXPos + (col * widthPerCell) + deltaX,
									cellYPos + (row * heightPerCell) + deltaY,
									widthPerCell - deltaX,
									heightPerCell - deltaY);

								srcBitmapWidthInInches =
									image.Width / image.Resolution.Horizontal;
								srcBitmapHeightInInches =
										image.Height / image.Resolution.Vertical;

								float horizontalScaleFactor =
									srcRectF.Width / srcBitmapWidthInInches;
								float verticalScaleFactor =
									srcRectF.Height / srcBitmapHeightInInches;
								// The smaller factor keeps the aspect ratio. The image is then
								// centred inside its cell by offsetting half the unused width and
								// height.
								float scaleFactor = Math.Min(horizontalScaleFactor, verticalScaleFactor);

								float destBitmapWidth = srcBitmapWidthInInches * scaleFactor;
								float destBitmapHeight = srcBitmapHeightInInches * scaleFactor;

								RectangleF destRectF = new RectangleF(
									srcRectF.X * printerResolutionX + srcRectF.Width * printerResolutionX / 2 - destBitmapWidth * printerResolutionX / 2,
									srcRectF.Y * printerResolutionY + srcRectF.Height * printerResolutionY / 2 - destBitmapHeight * printerResolutionY / 2,
									destBitmapWidth * printerResolutionX,
									destBitmapHeight * printerResolutionY);


								e.Graphics.PageUnit = GraphicsUnit.Pixel;
								printImage(e.Graphics, destRectF, printerResolutionX, printerResolutionY);

								e.Graphics.Flush();

								// release the image of this cell
								EndPrintImage(image);

                                // HasMorePages was set from the host's HasMoreImages. When no more
                                // images are reported, the remaining cells of the page stay empty.
                                if (!e.HasMorePages)
                                    break;
                            }

							if (cellsEnded || !e.HasMorePages)
								break;

						}

						// The page is counted and the last image is released even when the grid
						// ended early.
						printedPageCount++;
						EndPrintImage(image);
						break;
				}
			}
			catch (Exception exc)
			{
				// Any failure cancels the whole print job. The exception is passed to
				// PrintingException rather than rethrown.
				e.Cancel = true;               
                ExceptionEventArgs evArgs = new ExceptionEventArgs(exc);
				OnPrintingException(evArgs);
			}
			finally
			{
				// ensure that PageUnit of the e.Graphics return to initial PageUnit
				if (e.Graphics.PageUnit != oldGraphicsUnit)
					e.Graphics.PageUnit = oldGraphicsUnit;
			}
		}

        /// <summary>
        /// When overridden in a derived class, called before printing image.
        /// </summary>
        /// <param name="image">Image that must be printed.</param>
        /// <param name="renderingSettings">A rendering settings that specifies how image must be rendered
        /// before printing. If this parameter is <b>null</b> image will be rendered by default rendering settings.</param>
        /// <remarks>
        /// Allows to set any properties and execute any commands required for successful printing.
        /// </remarks>
        protected virtual void BeginPrintImage(VintasoftImage image,
			RenderingSettings renderingSettings)
		{
			VintasoftImage currentImage = image;

			// if image is grayscale image with pixel format - grayscale 16.
			if (currentImage.PixelFormat == PixelFormat.Gray16)
			{
				// create command that converts image in 8-bit grayscale
				Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToGrayscaleCommand
					command = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToGrayscaleCommand(
						PixelFormat.Gray8);
				// convert image in 8-bit grayscale image
				currentImage = command.Execute(image);
				// save grayscale image.
				imageConvertedToGrayscale = currentImage;
			}

			// if rendering settings are specified
			if (renderingSettings != null)
				// initialize rendering settings of image
				currentImage.RenderingSettings = renderingSettings;

			// save rendering settings of an image
			imageRenderingSettings = currentImage.RenderingSettings.CreateClone();

			// initialize current image rendering settings
			currentImage.SetRenderingSettingsForRendering(imageRenderingSettings);

			// The image is rendered once per printed image. Each page or cell then only copies
			// rectangles from this bitmap.
			originalImage = currentImage.GetImage(imageRenderingSettings);
		}

		/// <summary>
		/// When overridden in a derived class, called to draw image on <paramref name="graphics"/>.
		/// </summary>
		/// <param name="image">Image that must be printed.</param>
		/// <param name="graphics">A <see cref="Graphics"/> object that will be used to
		/// draw image.</param>
		/// <param name="sourceRect">Image rectangle that will be drawn.</param>
		/// <param name="destRect">Graphics page or container rectangle where image will be drawn.</param>
		/// <param name="printerResolutionX">Horizontal resolution of printer.</param>
		/// <param name="printerResolutionY">Vertical resolution of printer.</param>
		/// <remarks>
		/// This method is called when the image must be printed.
		/// This method allows to draw on <paramref name="graphics"/> parts of the image
		/// that must be printed without rendering the whole image.
		/// </remarks>
		protected virtual void DrawImage(VintasoftImage image, Graphics graphics,
			RectangleF sourceRect, RectangleF destRect, float printerResolutionX,
            float printerResolutionY)
		{
			// sourceRect arrives in default-DPI units from printImage and is converted back to
			// image pixels here, then rounded to whole pixels for drawing.
			Rectangle src = Rectangle.Round(GeometryHelper.ConvertFromDefaultDpi(sourceRect, image.Resolution));
			StatusCodes.DrawTo(graphics, originalImage, src, Rectangle.Round(destRect),
				getInterpolationMode());
		}

        /// <summary>
        /// When overridden in a derived class, called after printing of image.
        /// </summary>
        /// <param name="image">Image that must be printed.</param>
        /// <remarks>
        /// This method is called after printing of image and it allows
        /// to release source and destination images.
        /// </remarks>
        protected virtual void EndPrintImage(VintasoftImage image)
		{
			OnEndPrintImage();
		}

		/// <summary>
		/// Calls the <see cref="ImagePrinting"/> event of this document.
		/// </summary>
		/// <param name="e">A <see cref="PrintImageEventArgs"/> that contains an event data.</param>
		private void OnImagePrinting(PrintImageEventArgs e)
		{
			// if event has subscribers
			if (ImagePrinting != null)
				// raise ImagePrinting event
				ImagePrinting(this, e);
		}

		/// <summary>
		/// Calls the <see cref="ImagePrinted"/> event of this document.
		/// </summary>
		/// <param name="e">A <see cref="PrintImageEventArgs"/> that contains an event data.</param>
		private void OnImagePrinted(PrintImageEventArgs e)
		{
			// if event has subscribers
			if (ImagePrinted != null)
				// raise ImagePrinted event
				ImagePrinted(this, e);
		}

		/// <summary>
		/// Calls the <see cref="PrintImage"/> event of this document.
		/// </summary>
		private void OnPrintImage(PrintImageEventArgs e)
		{
			// if event has subscribers
			if (PrintImage != null)
				// raise event
				PrintImage(this, e);
		}

		/// <summary>
		/// Occurs when exception occurs.
		/// </summary>
		private void OnPrintingException(ExceptionEventArgs e)
		{
			// if event has subscribers
			if (PrintingException != null)
				// raise event
				PrintingException(this, e);
		}

		/// <summary>
		/// Invokes the <see cref="PrintImage"/> event, initializes the resolution of
		/// <see cref="RenderingSettings"/>, rendering settings of image and page
		/// paper size.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="printerResolutionX">Horizontal resolution of printer.</param>
		/// <param name="printerResolutionY">Vertical resolution of printer.</param>
		/// <returns>
		/// <b>true</b> - if all initialized; <br />
		/// <b>false</b> - if <see cref="ImagePrintDocument"/> has no more images.
		/// </returns>
		private bool isPageInitialized(PrintPageEventArgs e, float printerResolutionX,
            float printerResolutionY)
		{
			// call PrintImage event
			PrintImageEventArgs imagePrintingEventArgs = new PrintImageEventArgs();
			OnPrintImage(imagePrintingEventArgs);
			// Cancel and HasMorePages come from the handler before the null check, so a handler
			// can end the job even without supplying an image.
			e.Cancel = imagePrintingEventArgs.Cancel;
			e.HasMorePages = imagePrintingEventArgs.HasMoreImages;

			// source image of PrintImageEventArgs is null
			if (imagePrintingEventArgs.Image == null)
				return false;

            hasMoreImages = imagePrintingEventArgs.HasMoreImages;

			image = imagePrintingEventArgs.Image;

			RenderingSettings newImageRenderingSettings = null;
			// The rendering resolution is raised to the printer resolution only for real printing.
			// A preview renders the image with its own settings.
			bool isLicenseAlowsToChangeResolution = !PrintController.IsPreview;

			initialImageRenderingSettings = image.RenderingSettings;

			// if document is not previewed
			if (isLicenseAlowsToChangeResolution)
			{
				// clone image rendering settings
				newImageRenderingSettings = (RenderingSettings)initialImageRenderingSettings.Clone();
				// set resolution
				newImageRenderingSettings.Resolution = new Resolution(
					printerResolutionX, printerResolutionY);

				// if image will be rescaled
				if (this.PrintScaleMode == PrintScaleMode.BestFit
					|| this.PrintScaleMode == PrintScaleMode.Stretch)
				{
					// pixel dimensions of printer paper
					ImageSize imageSize;
					// The margin area converted to printer pixels. Used to limit the rendering
					// resolution when the image is larger than the area.
					imageSize = ImageSize.FromInches(
						e.MarginBounds.Width / 100.0,
						e.MarginBounds.Height / 100.0,
						new Resolution(printerResolutionX, printerResolutionY));

					// printer page size
					float papperWidth = (float)imageSize.WidthInInch;
					float paperHeight = (float)imageSize.HeightInInch;

					float paperPixelWidth = (float)Utils.UnitOfMeasureConverter.ConvertToPixels(
							imageSize.WidthInInch, UnitOfMeasure.Inches, imageSize.Resolution.Horizontal);
					float paperPixelHeight = (float)Utils.UnitOfMeasureConverter.ConvertToPixels(
							imageSize.HeightInInch, UnitOfMeasure.Inches, imageSize.Resolution.Vertical);

					// image size in inches
					float imageWidth = image.Width / image.Resolution.Horizontal;
					float imageHeight = image.Height / image.Resolution.Vertical;

					// if paper orientation is landscape
					if (e.PageSettings.Landscape)
					{
						// get paper size which corresponds for portrait position
						float temp = paperHeight;
						paperHeight = papperWidth;
						papperWidth = temp;

						// get paper pixel size which corresponds for portrait position
						temp = paperPixelHeight;
						paperPixelHeight = paperPixelWidth;
						paperPixelWidth = temp;
					}

					// if paper is too small for image
					if (imageWidth > papperWidth || imageHeight > paperHeight)
					{
						// The new resolution renders the whole image no larger than the area in
						// printer pixels. For example, a 6000 px wide image on a 4800 px wide area
						// gives scale 0.8, so 300 dpi becomes 240 dpi.
						float scale = Math.Min(
													paperPixelWidth / image.Width,
													paperPixelHeight / image.Height);

						// set rescaled image resolution
						newImageRenderingSettings.Resolution = new Resolution(
							image.Resolution.Horizontal * scale,
							image.Resolution.Vertical * scale);
					}
				}
			}

			// newImageRenderingSettings is null in preview, and BeginPrintImage then keeps the
			// image's own settings.
			BeginPrintImage(image, newImageRenderingSettings);

			// raise ImagePrinting event
			OnImagePrinting(imagePrintingEventArgs);
			
			// if printing of image was canceled
			if (imagePrintingEventArgs.Cancel)
				return false;

			return true;
		}

		/// <summary>
		/// Initializes the page print.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="printerResolutionX">Horizontal resolution of printer.</param>
		/// <param name="printerResolutionY">Vertical resolution of printer.</param>
		/// <param name="pageWidthInInches">The width of printer page in inches.</param>
		/// <param name="pageHeightInInches">The height of printer page in inches.</param>
		/// <param name="leftMarginInInches">The left margin of printer page in inches.</param>
		/// <param name="topMarginInInches">The top margin of printer page in inches.</param>
		private void isPageInitialized(PrintPageEventArgs e, float printerResolutionX,
			float printerResolutionY, float pageWidthInInches,
			float pageHeightInInches, float leftMarginInInches,
			float topMarginInInches)
		{
			int countOfWidth = 1;
			int countOfHeight = 1;

			// if list with allSourceRects is empty
			if (allSourceRects.Count == 0)
			{
				float width = image.Width / image.Resolution.Horizontal;
				float height = image.Height / image.Resolution.Vertical;

				if (width > pageWidthInInches)
				{
					// Tile count is the quotient rounded up. For example, a 17 in wide image on an
					// 8 in page gives 17 / 8 = 2 with 1 in left over, so 3 columns.
					countOfWidth = (int)(width / pageWidthInInches);
					countOfWidth = (width % pageWidthInInches > 0) ? (countOfWidth + 1) : countOfWidth;
				}

				if (height > pageHeightInInches)
				{
					countOfHeight = (int)(height / pageHeightInInches);
					countOfHeight = (height % pageHeightInInches > 0) ? (countOfHeight + 1) : countOfHeight;
				}

				float XPos = 0;
				float YPos = 0;
				float sourceWidth = 0;
				float sourceHeight = 0;

				// for each row allSourceRects
				for (int i = 0; i < countOfHeight; i++)
				{
					// Every slice is a full page tall except the last, which gets the remainder.
					// With a 17 in image and an 8 in page, rows 0 and 1 are 8 in and row 2 is 17 -
					// 16 = 1 in.
					if (pageHeightInInches <= (height - i * pageHeightInInches))
					{
						sourceHeight = pageHeightInInches;
					}
					else
					{
						sourceHeight = height - i * pageHeightInInches;
					}
					// for each column
					for (int j = 0; j < countOfWidth; j++)
					{
						if (pageWidthInInches <= (width - j * pageWidthInInches))
						{
							sourceWidth = pageWidthInInches;
						}
						else
						{
							sourceWidth = width - j * pageWidthInInches;
						}

						// create rect for current part of the image
						allSourceRects.Add(new RectangleF(XPos,
															YPos,
															sourceWidth,
															sourceHeight));

						// Tiles are added row by row, left to right, so indexForMosaic walks them
						// in reading order.
						XPos += sourceWidth;

					}
					XPos = 0;
					YPos += sourceHeight;
				}
			}

			float leftMarginInPixels = leftMarginInInches * printerResolutionX;
			float topMarginInPixels = topMarginInInches * printerResolutionY;

			// Each tile is drawn at the top-left margin at its actual size in inches. Tiles are
			// never scaled, only converted to printer pixels.
			RectangleF destRectF = new RectangleF(leftMarginInPixels,
													topMarginInPixels,
													allSourceRects[indexForMosaic].Width * printerResolutionX,
													allSourceRects[indexForMosaic].Height * printerResolutionY);
			RectangleF sourceRectF = allSourceRects[indexForMosaic];
			// The tile rectangle is converted from inches to source image pixels using the image's
			// own resolution.
			RectangleF srcRectF = new RectangleF(sourceRectF.X * image.Resolution.Horizontal,
													allSourceRects[indexForMosaic].Y * image.Resolution.Vertical,
													allSourceRects[indexForMosaic].Width * image.Resolution.Horizontal,
													allSourceRects[indexForMosaic].Height * image.Resolution.Vertical);

			e.Graphics.PageUnit = GraphicsUnit.Pixel;
			printImage(e.Graphics, srcRectF, destRectF, printerResolutionX, printerResolutionY);

			indexForMosaic++;

			// if all source parts of printed image are printed
			if (indexForMosaic >= allSourceRects.Count)
			{
				indexForMosaic = 0;
				allSourceRects.Clear();

				// prepare the next portion of the printed images.
				firstPage = true;
			}
		}

		/// <summary>
		/// Draws the whole image in the specified rectangle.
		/// </summary>
		/// <param name="graphics">A <see cref="Graphics"/> object that will be used to
		/// draw image.</param>
		/// <param name="destRect">Graphics page or container rectangle where the image will
		/// be drawn.</param>
		/// <param name="printerResolutionX">Horizontal resolution of printer.</param>
		/// <param name="printerResolutionY">Vertical resolution of printer.</param>
		private void printImage(Graphics graphics, RectangleF destRect,
			float printerResolutionX, float printerResolutionY)
		{
			// The full source rectangle is in image pixels, so the whole image is scaled into
			// destRect.
			printImage(graphics,
				new RectangleF(0, 0, image.Width, image.Height), destRect,
				printerResolutionX, printerResolutionY);
		}

		/// <summary>
		/// Converts the source rectangle and calls the <see cref="DrawImage"/> method.
		/// </summary>
		/// <param name="graphics">A <see cref="Graphics"/> object that will be used to
		/// draw image.</param>
		/// <param name="sourceRect">Image rectangle that will be drawn.</param>
		/// <param name="destRect">Graphics page or container rectangle where the image will
		/// be drawn.</param>
		/// <param name="printerResolutionX">Horizontal resolution of printer.</param>
		/// <param name="printerResolutionY">Vertical resolution of printer.</param>
		private void printImage(Graphics graphics, RectangleF sourceRect, RectangleF destRect,
			float printerResolutionX, float printerResolutionY)
		{
            // The source rectangle is converted to default-DPI units before DrawImage, so
            // overrides receive a resolution-independent rectangle.
            RectangleF srcRectInResolution = GeometryHelper.ConvertToDefaultDpi(sourceRect, image.Resolution);
            DrawImage(image, graphics, srcRectInResolution, destRect, printerResolutionX, printerResolutionY);
		}

		private System.Drawing.Drawing2D.InterpolationMode getInterpolationMode()
		{
			// Bilinear smooths scaled images. Nearest neighbour keeps hard pixel edges.
			if (antiAliasing)
			{
				return System.Drawing.Drawing2D.InterpolationMode.Bilinear;
			}
			else
			{
				return System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			}
		}

		/// <summary>
		/// Releases image and all objects that was used during printing of the image.
		/// </summary>
		private void OnEndPrintImage()
		{
			// Nothing is released when no image is current, so repeated calls are harmless.
			if (image == null)
				return;

			// The converted copy is disposed instead of restored. The caller's image only gets
			// back the rendering settings it had before printing.
			if (imageConvertedToGrayscale != null)
			{
				imageConvertedToGrayscale.ResetRenderingSettingsForRendering(imageRenderingSettings);
				imageConvertedToGrayscale.Dispose();
				imageConvertedToGrayscale = null;
			}
			else
			{
				image.ResetRenderingSettingsForRendering(imageRenderingSettings);
				image.RenderingSettings = initialImageRenderingSettings;
			}

			// ImagePrinted is raised after the settings are restored, so handlers see the image in
			// its original state.
			OnImagePrinted(new PrintImageEventArgs(image));

			// Clearing the image marks that nothing is being printed, so the next page requests a
			// new one.
			image = null;
			if (originalImage != null)
				originalImage = null;
		}

		#endregion



		#region Events

		/// <summary>
		/// Occurs before image printing.
		/// </summary>
		public event EventHandler<PrintImageEventArgs> PrintImage;

		/// <summary>
		/// Occurs before printing of document image.
		/// </summary>
		public event EventHandler<PrintImageEventArgs> ImagePrinting;

		/// <summary>
		/// Occurs when image printing has been finished.
		/// </summary>
		public event EventHandler<PrintImageEventArgs> ImagePrinted;
		
		/// <summary>
		/// Occurs if an exception has occurred during document image printing.
		/// </summary>
		public event EventHandler<ExceptionEventArgs> PrintingException;
		
		#endregion

	}
	
	
	/// <summary>
	/// Provides data for <see cref="ImagePrintDocument.PrintImage"/> event.
	/// </summary>
	public sealed class PrintImageEventArgs : EventArgs
	{
		#region Fields
		
		bool cancel;
		bool hasMoreImages;
		VintasoftImage image;
		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="T:PrintImageEventArgs"/> class.
		/// </summary>
		public PrintImageEventArgs()
		{
		}
		
		internal PrintImageEventArgs(VintasoftImage image)
			: this()
		{
			this.image = image;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether print operation was cancelled.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating additional pages are printed.
		/// </summary>
		public bool HasMoreImages
		{
			get { return hasMoreImages; }
			set { hasMoreImages = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="VintasoftImage"/>.
		/// </summary>
		public VintasoftImage Image
		{
			get { return image; }
			set { image = value; }
		}
		#endregion

	}

}
