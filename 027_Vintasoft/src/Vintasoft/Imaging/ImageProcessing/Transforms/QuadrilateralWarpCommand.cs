using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Transforms
{
    /// <summary>
    /// Transforms the specified quadrilateral into a square or rectangle.
    /// </summary>
    public class QuadrilateralWarpCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// A serial number of operation.
        /// </summary>
        int progressStep;

        /// <summary>
        /// A serial number of operation multiplied by 100 divided by total amount of operations.
        /// </summary>
        int progressStepAggregate;

        /// <summary>
        /// A total amount of operations.
        /// </summary>
        int operationsAmount;

            /// <summary>
        /// Indicates whether this command has been canceled.
        /// </summary>
        bool isCommandCanceled;

        /// <summary>
        /// A color that defines the background color of the image.
        /// </summary>
        System.Drawing.Color backgroundColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// A coordinates of points for warp.
        /// </summary>
        PointF[] destinationPoints;

        /// <summary>
        /// A pixel formats that are supported by this media processing command.
        /// </summary>
        static readonly ReadOnlyCollection<PixelFormat> supportedPixelFormats;
        #endregion



        #region Constructors

        /// <summary>
        /// The list is built once per type and exposed read-only, so every instance shares it and
        /// callers cannot add formats.
        /// </summary>
        static QuadrilateralWarpCommand()
        {
            List<PixelFormat> supportedPixelFormatsDeblocking = new List<PixelFormat>();
            supportedPixelFormatsDeblocking.Add(PixelFormat.Bgr24);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Bgr32);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Bgr48);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Bgra32);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Bgra64);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Gray8);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Gray16);
            supportedPixelFormatsDeblocking.Add(PixelFormat.Indexed8);
            supportedPixelFormats = supportedPixelFormatsDeblocking.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadrilateralWarpCommand"/> class.
        /// </summary>
        public QuadrilateralWarpCommand()
            : this(null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadrilateralWarpCommand"/> class.
        /// </summary>
        public QuadrilateralWarpCommand(PointF[] destinationPoints)
            : this(destinationPoints, System.Drawing.Color.FromArgb(0, 0, 0, 0))
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadrilateralWarpCommand"/> class.
        /// </summary>
        public QuadrilateralWarpCommand(PointF[] destinationPoints, System.Drawing.Color backgroundColor)
        {
            // Assigning through the property means constructor arguments get the same
            // three-or-four point check and completion as later assignments.
            this.DestinationPoints = destinationPoints;
            this.BackgroundColor = backgroundColor;
        }

        #endregion



        #region Properties

        /// <summary>
		/// Gets the command name.
		/// </summary>
		/// <value>The command name.</value>
		public override string Name
		{
			get
			{
                return StringTable.QuadrilateralWarpCommand();
			}
		}

		/// <summary>
        /// Gets the pixel formats that are supported by this media processing command.
		/// </summary>
        /// <value>The pixel formats that are supported by this media processing command.</value>
		public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				return supportedPixelFormats;
			}
		}

        /// <summary>
        /// An array of four or three points that define a quadrangle.<br />
        /// Series of points: top left, top right, bottom left, bottom right.
        /// </summary>
        [DefaultValue(null)]
        [Description("Array of four or three points that define a quadrangle.\r\n" + 
                     "Series of points: top left, top right, bottom left, bottom right.")]
        public PointF[] DestinationPoints
        {
            get
            {
                return destinationPoints;
            }
            set
            {
                // Null is accepted and stored as is; ProcessImageInPlace then returns false
                // without touching the image.
                if (value == null)
                {
                    destinationPoints = null;
                    return;
                }
                PointF[] array = null;
                // Only three or four points are allowed; any other count throws before anything is
                // stored.
                if (value.Length < 3 || value.Length > 4)
                    throw new ArgumentException(StringTable.N_POINTS_MUST_BE_SPECIFY());
                // With three points the fourth corner completes a parallelogram: bottom right is
                // bottom left plus the top edge vector. For (0,0), (10,0), (0,5) it is (10,5).
                if (value.Length == 3)
                {
                    array = new PointF[4];
                    array[0] = value[0];
                    array[1] = value[1];
                    array[2] = value[2];
                    array[3] = new PointF(
                     value[2].X + (value[1].X - value[0].X), value[1].Y + (value[2].Y - value[0].Y));
                }
                else
                    array = value;
                // The arguments are passed in the order top left, top right, bottom right, bottom
                // left, so the check walks the corners around the outline rather than in the
                // stored order.
                if (ArePointsCorrect(array[0], array[1], array[3], array[2]))
                    destinationPoints = array;
                else
                    throw new ArgumentException(StringTable.IMAGING_WRONG_RECTANGLE_COORDINATES());
            }
        }

        /// <summary>
        /// A color that defines the background color of the image.
        /// </summary>
        [Description("Background color of the image.")]
        [DefaultValue(typeof(System.Drawing.Color), "0, 0, 0, 0")]
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns the output pixel format of the output image, if this command will apply
        /// to an image with specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format for checking.</param>
        /// <returns>
        /// The output pixel format of the output image, if this command will apply
        /// to an image with specified input pixel format.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// Specified pixel format is not supported by the command.
        /// </exception>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			// Unsupported formats give Undefined here instead of throwing.
			if (IsPixelFormatSupported(inputPixelFormat))
				return inputPixelFormat;
			return PixelFormat.Undefined;
		}

        /// <summary>
        /// Creates a copy.
        /// </summary>
        /// <returns>A copy.</returns>
        public override object Clone()
        {
            // Starts from the parameterless constructor, so DestinationPoints is null until CopyTo
            // assigns it.
            QuadrilateralWarpCommand copy = new QuadrilateralWarpCommand();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies all settings (but not events) from current command to specified command.
        /// </summary>
        /// <param name="command">Command to copy the settings.</param>
        /// <exception cref="ArgumentNullException"><i>command</i> is a null reference.</exception>
        /// <exception cref="InvalidCastException">
        /// The type of <i>command</i> is not equal to type of current command.
        /// </exception>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // A command of another type throws InvalidCastException here, after the base settings
            // are already copied.
            QuadrilateralWarpCommand warpCommand = (QuadrilateralWarpCommand)command;
            warpCommand.BackgroundColor = this.BackgroundColor;
            // A null array is not copied, so the target keeps whatever points it already had.
            if (this.DestinationPoints != null)
            {
                // The copy gets its own array, so later changes to one command's array do not
                // reach the other.
                PointF[] points = new PointF[this.DestinationPoints.Length];
                for (int i = 0; i < this.DestinationPoints.Length; i++)
                    points[i] = this.DestinationPoints[i];
                // Goes through the setter, so the copied points are checked again.
                warpCommand.DestinationPoints = points;
            }
        }

        #region Process

        /// <summary>
        /// Processes the specified image and source image in place.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // set start position of progress
            progressStepAggregate = 0;
            // Progress and cancel state are reset on every run because the fields are shared
            // between runs of the same instance.
            progressStep = 0;
            isCommandCanceled = false;
            // A 1x1 image is left unchanged and reported as not processed.
            if (image.Width == image.Height && image.Height == 1)
                return false;
            // Only the null check guards the indexing below; after the setter the array always has
            // four entries.
            if (destinationPoints == null ||
                (destinationPoints[0].IsEmpty &&
                 destinationPoints[1].IsEmpty &&
                 destinationPoints[2].IsEmpty &&
                 destinationPoints[3].IsEmpty))
                return false;

            // get the region of interest
            Rectangle region = GetSafeRegionOfInterest(image);
            // The region of interest is clipped on the right and bottom so it never extends past
            // the image.
            if (region.X + region.Width > image.Width)
                region.Width = image.Width - region.X;
            if (region.Y + region.Height > image.Height)
                region.Height = image.Height - region.Y;

            // Points are rounded to whole pixels before any bounds are worked out.
            Point[] points = new Point[4];

            // get four points of the quadrilateral on the image
            for (int i = 0; i < destinationPoints.Length; i++)
                points[i] = Point.Round(destinationPoints[i]);

            // calculate the total amount of operations
            operationsAmount = 2;

            // checks if region lie inside the canvas
            // check if there are negative values of coordinates
            int widthMin = 0;
            // Finds the largest negative coordinate on each axis; a point at (-7, 3) gives
            // widthMin 7.
            int heightMin = 0;
            for (int i = 0; i < points.Length; i++)
            {
                // Only values below zero raise the minimum, so widthMin and heightMin stay at
                // least 0.
                if (-points[i].X > widthMin)
                    widthMin = -points[i].X;
                if (-points[i].Y > heightMin)
                    heightMin = -points[i].Y;
            }

            // The image is moved right and down by the same amounts, which keeps the shifted
            // points lined up with the picture.
            Point imagePosition = new Point(widthMin, heightMin);

            // if axes adjustment is required
            if (widthMin != 0 || heightMin != 0)
            {
                // move points so that the had the positive coordinates
                for (int i = 0; i < points.Length; i++)
                    points[i].Offset(widthMin, heightMin);
            }

            // check if region lies within the bounds of the image
            for (int i = 0; i < points.Length; i++)
            {
                // After the shift, a point beyond the right or bottom edge replaces the growth
                // amount when it needs more room than the left/top shift already added.
                if (points[i].X - image.Width > widthMin && points[i].X > image.Width)
                    widthMin = points[i].X - image.Width;
                if (points[i].Y - image.Height > heightMin && points[i].Y > image.Height)
                    heightMin = points[i].Y - image.Height;
            }

            // Without a region of interest the whole image is cleared to the background colour.
            RegionOfInterest destRoi = new RegionOfInterest(0, 0, image.Width, image.Height);

            // The clear is limited to the selected region, so pixels outside it keep their
            // content.
            if (!RegionOfInterest.IsEmpty)
                destRoi = new RegionOfInterest(region);

            // Canvas growth is one more nested step, so it takes a share of the progress range.
            if (heightMin != 0 || widthMin != 0)
                operationsAmount++;

            // clone image
            using (VintasoftImage clone = (VintasoftImage)image.Clone())
            {
                // command to clear image
                ClearImageCommand clearCommand = new ClearImageCommand();
                // Nested commands report through the handlers below rather than as separate
                // operations.
                clearCommand.IsNested = true;
                clearCommand.RegionOfInterest = destRoi;
                // The clear, the canvas resize and the warp each take 100 / operationsAmount of
                // the range; with 2 operations each gets 50 percent.
                clearCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(clearCommand_Progress);
                clearCommand.Finished += new EventHandler<ImageProcessedEventArgs>(clearCommand_Finished);
                clearCommand.FillColor = backgroundColor;
                // The clone is cleared first so any destination pixel the mapping does not reach
                // keeps the background colour.
                clearCommand.ExecuteInPlace(clone);

                // The canvas is grown only when a point fell outside the image.
                if (heightMin != 0 || widthMin != 0)
                {
                    ResizeCanvasCommand resizeCanvasCommand = new ResizeCanvasCommand();
                    resizeCanvasCommand.IsNested = true;
                    resizeCanvasCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(clearCommand_Progress);
                    resizeCanvasCommand.Finished += new EventHandler<ImageProcessedEventArgs>(clearCommand_Finished);
                    // Moving the image by the negative-coordinate amount keeps the shifted points
                    // on the picture.
                    resizeCanvasCommand.ImagePosition = imagePosition;
                    resizeCanvasCommand.CanvasColor = backgroundColor;
                    // The new width and height add the growth on each axis to the original size.
                    resizeCanvasCommand.Width = image.Width + widthMin;
                    resizeCanvasCommand.Height = image.Height + heightMin;
                    resizeCanvasCommand.ExecuteInPlace(clone);
                }

                // calculating of target image size

                Size srcSize = new Size(image.Width, image.Height);

                // The rectangle of the output is the region size when a region is set, otherwise
                // the whole image.
                Size destSize = srcSize;
                if (!RegionOfInterest.IsEmpty)
                    destSize = region.Size;

                // These are the eight reverse-mapping coefficients filled by GetReverseMapping.
                double dx1, dx2, dx3;
                double dy1, dy2, dy3;
                double a31, a32;

                // PointF copies are needed because GetBoundingRect takes floating-point points.
                PointF[] tempPoints = new PointF[4];
                tempPoints[0] = points[0];
                tempPoints[1] = points[1];
                tempPoints[2] = points[2];
                tempPoints[3] = points[3];

                // get bounding rectangle of the quadrilateral
                Rectangle newBounds = Rectangle.Round(GeometryHelper.GetBoundingRect(tempPoints));

                // enlarge bounds by one pixel if possible
                if (newBounds.Bottom + 1 <= clone.Height)
                    newBounds.Height = newBounds.Height + 1;
                // The bounds are widened by one pixel only when that stays inside the clone, so
                // locking them never goes past the edge.
                if (newBounds.Right + 1 <= clone.Width)
                    newBounds.Width = newBounds.Width + 1;

                // shift points by X and Y on the image
                for (int i = 0; i < points.Length; i++)
                    points[i].Offset(-newBounds.X, -newBounds.Y);

                // get coefficients of the reverse mapping
                GetReverseMapping(points, destSize, out dx1, out dx2, out dx3, out dy1, out dy2, out dy3, out a31, out a32);

                // get region of the source image
                Rectangle region2 = GetSafeRegionOfInterest(image);
                // With no region set the source read covers the whole image.
                if (region2.IsEmpty)
                {
                    region2.X = 0;
                    region2.Y = 0;
                    region2.Width = image.Width;
                    region2.Height = image.Height;
                }

                // read the source image data
                PixelManipulator srcManipulator = image.GetPixelManipulator();
                // Source pixels are copied out before the image is replaced, since the clone is
                // written afterwards.
                srcManipulator.LockPixels(region2, BitmapLockMode.Read);
                // Row length assumes whole bytes per pixel, which holds for every supported
                // format.
                int stride = region2.Width * (image.BitsPerPixel / 8);
                // The buffer is packed with no padding between rows, so offsets use this stride,
                // not the bitmap stride.
                byte[] srcData = new byte[stride * region2.Height];
                for (int i = 0; i < region2.Height; i++)
                    srcManipulator.ReadRowData(i, srcData, stride * i, stride);
                srcManipulator.UnlockPixels();
                // Closed with false because the source was only read.
                image.ClosePixelManipulator(false);

                // lock pixels of the destination image
                PixelManipulator cloneManipulator = clone.GetPixelManipulator();
                // The destination is locked only over the bounds of the quadrilateral; rows and
                // columns in the workers are relative to it.
                cloneManipulator.LockPixels(newBounds, BitmapLockMode.ReadWrite);

                // depending on the format defines the method to work with pixels
                switch (image.PixelFormat)
                {
                    // Indexed8 and Gray8 share the one-byte copy; palette indices are moved
                    // unchanged.
                    case PixelFormat.Indexed8:
                    case PixelFormat.Gray8:
                        // unwrap the image with operations by pixel
                        ProcessPixel8BitImageInPlace(srcData, stride,
                                              region2, cloneManipulator,
                                              newBounds,
                                              dx1, dx2, dx3, dy1, dy2, dy3, a31, a32);
                        break;
                    // Two bytes are copied as one 16-bit sample.
                    case PixelFormat.Gray16:
                        ProcessPixel16BitImageInPlace(srcData, stride,
                                              region2, cloneManipulator,
                                              newBounds,
                                              dx1, dx2, dx3, dy1, dy2, dy3, a31, a32);
                        break;
                    // Three bytes per pixel with no alpha.
                    case PixelFormat.Bgr24:
                        ProcessPixel24BitImageInPlace(srcData, stride,
                                              region2, cloneManipulator,
                                              newBounds,
                                              dx1, dx2, dx3, dy1, dy2, dy3, a31, a32,
                                              3, false);
                        break;
                    // Bgr32 steps four bytes per pixel but copies only three; the fourth byte
                    // keeps what the row already had.
                    case PixelFormat.Bgr32:
                        ProcessPixel24BitImageInPlace(srcData, stride,
                                            region2, cloneManipulator,
                                            newBounds,
                                            dx1, dx2, dx3, dy1, dy2, dy3, a31, a32,
                                            4, false);
                        break;
                    // With alpha on, all four bytes are copied.
                    case PixelFormat.Bgra32:
                        ProcessPixel24BitImageInPlace(srcData, stride,
                                            region2, cloneManipulator,
                                            newBounds,
                                            dx1, dx2, dx3, dy1, dy2, dy3, a31, a32,
                                            4, true);
                        break;
                    // Three 16-bit samples per pixel.
                    case PixelFormat.Bgr48:
                        ProcessPixel48BitImageInPlace(srcData, stride,
                                            region2, cloneManipulator,
                                            newBounds,
                                            dx1, dx2, dx3, dy1, dy2, dy3, a31, a32,
                                            3);
                        break;
                    // Four 16-bit samples, the last being alpha.
                    case PixelFormat.Bgra64:
                        ProcessPixel48BitImageInPlace(srcData, stride,
                                            region2, cloneManipulator,
                                            newBounds,
                                            dx1, dx2, dx3, dy1, dy2, dy3, a31, a32,
                                            4);
                        break;
                }

                // Called by hand to add the warp's share to the aggregate, since the warp is not a
                // nested command with its own Finished event.
                clearCommand_Finished(this, null);
                // Unlocked and closed with true so the written rows are kept before the clone
                // replaces the image.
                cloneManipulator.UnlockPixels();
                clone.ClosePixelManipulator(true);
                // update image
                image.SetImage(clone);
            }
            // Returns true even when a worker stopped early on cancel; the rows written up to then
            // are kept.
            return true;
        }

        /// <summary>
        /// Performs unwrap of 8 bit image.
        /// </summary>
        /// <param name="srcData">Raw data of the source image.</param>
        /// <param name="stride">The stride of the source image.</param>
        /// <param name="srcBounds">Bounding rectangle of the source image.</param>
        /// <param name="cloneManipulator">Data of the destination image.</param>
        /// <param name="imageBounds">Bounding rectangle of the destination image.</param>
        /// <param name="dx1">Coefficient of the reverse mapping.</param>
        /// <param name="dx2">Coefficient of the reverse mapping.</param>
        /// <param name="dx3">Coefficient of the reverse mapping.</param>
        /// <param name="dy1">Coefficient of the reverse mapping.</param>
        /// <param name="dy2">Coefficient of the reverse mapping.</param>
        /// <param name="dy3">Coefficient of the reverse mapping.</param>
        /// <param name="a31">Coefficient of the reverse mapping.</param>
        /// <param name="a32">Coefficient of the reverse mapping.</param>
        private void ProcessPixel8BitImageInPlace(byte[] srcData, int stride,
                                               Rectangle srcBounds, PixelManipulator cloneManipulator,
                                               Rectangle imageBounds,
                                               double dx1, double dx2, double dx3, double dy1, double dy2, double dy3,
                                               double a31, double a32)
        {
            // One byte per pixel, so the row length in bytes equals the width.
            int newStride = imageBounds.Width;
            byte[] cloneData = new byte[newStride];
            int x;
            int cloneStride;
            int srcX, srcY;
            double fx, fy;

            // calculate of value for the resample
            double tmp1 = a31 * dy1 - dy2;
            // tmp1 and tmp2 depend only on the coefficients, so they are computed once outside the
            // loops.
            double tmp2 = dy2 * a32 - a31 * dy3;

            // update progress bar
            float delta = 100 / operationsAmount;
            // delta is integer division converted to float: 100 / 3 gives 33, not 33.33.
            float coef = delta / imageBounds.Height;

            // for all pixels in the destination image
            for (cloneStride = 0; cloneStride < imageBounds.Height; cloneStride++)
            {
                // Progress is raised only when the step value changes, which limits calls to about
                // one per percent.
                if (delta + (int)(cloneStride * coef) != progressStep)
                {
                    // Row progress is added to the share already finished by the clear and the
                    // canvas resize.
                    progressStep = progressStepAggregate + (int)(cloneStride * coef);
                    // update progress bar, stop if processing of image is canceled
                    if (!RaiseProgress(progressStep, true))
                    {
                        // Cancelling stops the row loop; rows already written stay in the clone.
                        isCommandCanceled = true;
                        return;
                    }
                }

                // read one row
                cloneManipulator.ReadRowData(cloneStride, cloneData, 0, newStride);

                // initializing the vector_X
                fx = -dx2 * dy1 + dy2 * dx1 + cloneStride * (dx2 - a31 * dx1);
                // initializing the vector_Y
                fy = cloneStride * (a31 * dx3 - dx2 * a32) - dy2 * dx3 + dy3 * dx2;

                // For each destination pixel the reverse mapping gives the source row first, and
                // the source column is then solved from it.
                for (x = 0; x < imageBounds.Width; x++)
                {
                    // calculating of position of the pixel
                    srcY = (int)Math.Round((x * tmp1 + fx) / (x * tmp2 + fy));
                    // calculating of position of the pixel
                    srcX = (int)Math.Round((dx1 + dx3 * srcY - x * a32 * srcY - x) / (x * a31 - dx2));

                    // if pixel lies in the original image
                    if (srcX >= 0 && srcX < srcBounds.Width && srcY >= 0 && srcY < srcBounds.Height)
                        cloneData[x] = srcData[srcY * stride + srcX];
                }
                // write to the resulting image
                cloneManipulator.WriteRowData(cloneStride, cloneData, 0, newStride);
            }
        }

        /// <summary>
        /// Performs unwrap of 16 bit grayscale image.
        /// </summary>
        /// <param name="srcData">Raw data of the source image.</param>
        /// <param name="stride">The stride of the source image.</param>
        /// <param name="srcBounds">Bounding rectangle of the source image.</param>
        /// <param name="cloneManipulator">Data of the destination image.</param>
        /// <param name="imageBounds">Bounding rectangle of the destination image.</param>
        /// <param name="dx1">Coefficient of the reverse mapping.</param>
        /// <param name="dx2">Coefficient of the reverse mapping.</param>
        /// <param name="dx3">Coefficient of the reverse mapping.</param>
        /// <param name="dy1">Coefficient of the reverse mapping.</param>
        /// <param name="dy2">Coefficient of the reverse mapping.</param>
        /// <param name="dy3">Coefficient of the reverse mapping.</param>
        /// <param name="a31">Coefficient of the reverse mapping.</param>
        /// <param name="a32">Coefficient of the reverse mapping.</param>
        private void ProcessPixel16BitImageInPlace(byte[] srcData, int stride,
                                               Rectangle srcBounds, PixelManipulator cloneManipulator,
                                               Rectangle imageBounds,
                                               double dx1, double dx2, double dx3, double dy1, double dy2, double dy3,
                                               double a31, double a32)
        {
            // Each Gray16 pixel takes two bytes.
            int bytesPerPixel = 2;
            int newStride = imageBounds.Width * bytesPerPixel;
            byte[] cloneData = new byte[newStride];
            int x, destIndex;
            int cloneStride;
            int srcX, srcY;
            double fx, fy;

            // calculate of value for the resample
            double tmp1 = a31 * dy1 - dy2;
            double tmp2 = dy2 * a32 - a31 * dy3;

            // update progress bar
            float delta = 100 / operationsAmount;
            // Integer 100 / operationsAmount then spread evenly over the rows of the bounds.
            float coef = delta / imageBounds.Height;

            // for all pixels in the destination image
            for (cloneStride = 0; cloneStride < imageBounds.Height; cloneStride++)
            {
                // Progress is raised only when the step value changes.
                if (delta + (int)(cloneStride * coef) != progressStep)
                {
                    progressStep = progressStepAggregate + (int)(cloneStride * coef);
                    // update progress bar, stop if processing of image is canceled
                    if (!RaiseProgress(progressStep, true))
                    {
                        // Cancelling stops the row loop; finished rows remain.
                        isCommandCanceled = true;
                        return;
                    }
                }

                // read one row
                cloneManipulator.ReadRowData(cloneStride, cloneData, 0, newStride);

                // initializing the vector_X
                fx = -dx2 * dy1 + dy2 * dx1 + cloneStride * (dx2 - a31 * dx1);
                // initializing the vector_Y
                fy = cloneStride * (a31 * dx3 - dx2 * a32) - dy2 * dx3 + dy3 * dx2;

                // destIndex advances two bytes per pixel alongside x.
                for (x = 0, destIndex = 0; x < imageBounds.Width; x++, destIndex += bytesPerPixel)
                {
                    // calculating of position of the pixel
                    srcY = (int)Math.Round((x * tmp1 + fx) / (x * tmp2 + fy));
                    // calculating of position of the pixel
                    srcX = (int)Math.Round((dx1 + dx3 * srcY - x * a32 * srcY - x) / (x * a31 - dx2));

                    // if pixel lies in the original image
                    if (srcX >= 0 && srcX < srcBounds.Width && srcY >= 0 && srcY < srcBounds.Height)
                    {
                        // The source offset uses the packed source stride from the caller.
                        int i = srcY * stride + srcX * bytesPerPixel;
                        cloneData[destIndex + 0] = srcData[i + 0];
                        cloneData[destIndex + 1] = srcData[i + 1];
                    }
                }
                // write to the resulting image
                cloneManipulator.WriteRowData(cloneStride, cloneData, 0, newStride);
            }
        }

        /// <summary>
        /// Performs unwrap of 24 or 32 bit image.
        /// </summary>
        /// <param name="srcData">Raw data of the source image.</param>
        /// <param name="stride">The stride of the source image.</param>
        /// <param name="srcBounds">Bounding rectangle of the source image.</param>
        /// <param name="cloneManipulator">Data of the destination image.</param>
        /// <param name="imageBounds">Bounding rectangle of the destination image.</param>
        /// <param name="dx1">Coefficient of the reverse mapping.</param>
        /// <param name="dx2">Coefficient of the reverse mapping.</param>
        /// <param name="dx3">Coefficient of the reverse mapping.</param>
        /// <param name="dy1">Coefficient of the reverse mapping.</param>
        /// <param name="dy2">Coefficient of the reverse mapping.</param>
        /// <param name="dy3">Coefficient of the reverse mapping.</param>
        /// <param name="a31">Coefficient of the reverse mapping.</param>
        /// <param name="a32">Coefficient of the reverse mapping.</param>
        /// <param name="samplesPerPixel">Amount of samples in the each pixel of image.</param>
        /// <param name="hasAlpha">Have the image alpha channel.</param>
        private void ProcessPixel24BitImageInPlace(byte[] srcData, int stride,
                                               Rectangle srcBounds, PixelManipulator cloneManipulator,
                                               Rectangle imageBounds,
                                               double dx1, double dx2, double dx3, double dy1, double dy2, double dy3,
                                               double a31, double a32,
                                               int samplesPerPixel, bool hasAlpha)
        {
            // samplesPerPixel is three or four bytes here, one byte per sample.
            int newStride = imageBounds.Width * samplesPerPixel;
            byte[] cloneData = new byte[newStride];
            int x, destIndex;
            int cloneStride;
            int srcX, srcY;
            double fx, fy;

            // calculate of value for the resample
            double tmp1 = a31 * dy1 - dy2;
            double tmp2 = dy2 * a32 - a31 * dy3;

            // update progress bar
            float delta = 100 / operationsAmount;
            // Integer 100 / operationsAmount spread over the rows.
            float coef = delta / imageBounds.Height;

            // for all pixels in the destination image
            for (cloneStride = 0; cloneStride < imageBounds.Height; cloneStride++)
            {
                // Progress is raised only when the step value changes.
                if (delta + (int)(cloneStride * coef) != progressStep)
                {
                    progressStep = progressStepAggregate + (int)(cloneStride * coef);
                    // update progress bar, stop if processing of image is canceled
                    if (!RaiseProgress(progressStep, true))
                    {
                        // Cancelling stops the row loop; finished rows remain.
                        isCommandCanceled = true;
                        return;
                    }
                }

                // read one row
                cloneManipulator.ReadRowData(cloneStride, cloneData, 0, newStride);

                // initializing the vector_X
                fx = -dx2 * dy1 + dy2 * dx1 + cloneStride * (dx2 - a31 * dx1);
                // initializing the vector_Y
                fy = cloneStride * (a31 * dx3 - dx2 * a32) - dy2 * dx3 + dy3 * dx2;

                // destIndex advances by the bytes per pixel in step with x.
                for (x = 0, destIndex = 0; x < imageBounds.Width; x++, destIndex += samplesPerPixel)
                {
                    // calculating of position of the pixel
                    srcY = (int)Math.Round((x * tmp1 + fx) / (x * tmp2 + fy));
                    // calculating of position of the pixel
                    srcX = (int)Math.Round((dx1 + dx3 * srcY - x * a32 * srcY - x) / (x * a31 - dx2));

                    // if pixel lies in the original image
                    if (srcX >= 0 && srcX < srcBounds.Width && srcY >= 0 && srcY < srcBounds.Height)
                    {
                        // The source offset uses the packed source stride.
                        int i = srcY * stride + srcX * samplesPerPixel;
                        cloneData[destIndex + 0] = srcData[i + 0];
                        cloneData[destIndex + 1] = srcData[i + 1];
                        cloneData[destIndex + 2] = srcData[i + 2];

                        // do if image has alpha channel
                        if (hasAlpha)
                        {
                            // The fourth byte is copied only when it holds alpha.
                            cloneData[destIndex + 3] = srcData[i + 3];
                        }
                    }
                }
                // write to the resulting image
                cloneManipulator.WriteRowData(cloneStride, cloneData, 0, newStride);
            }
        }

        /// <summary>
        /// Performs unwrap of 48 or 64 bit image.
        /// </summary>
        /// <param name="srcData">Raw data of the source image.</param>
        /// <param name="stride">The stride of the source image.</param>
        /// <param name="srcBounds">Bounding rectangle of the source image.</param>
        /// <param name="cloneManipulator">Data of the destination image.</param>
        /// <param name="imageBounds">Bounding rectangle of the destination image.</param>
        /// <param name="dx1">Coefficient of the reverse mapping.</param>
        /// <param name="dx2">Coefficient of the reverse mapping.</param>
        /// <param name="dx3">Coefficient of the reverse mapping.</param>
        /// <param name="dy1">Coefficient of the reverse mapping.</param>
        /// <param name="dy2">Coefficient of the reverse mapping.</param>
        /// <param name="dy3">Coefficient of the reverse mapping.</param>
        /// <param name="a31">Coefficient of the reverse mapping.</param>
        /// <param name="a32">Coefficient of the reverse mapping.</param>
        /// <param name="samplesPerPixel">Amount of 16-bit samples in the each pixel of image.</param>
        private void ProcessPixel48BitImageInPlace(byte[] srcData, int stride,
                                               Rectangle srcBounds, PixelManipulator cloneManipulator,
                                               Rectangle imageBounds,
                                               double dx1, double dx2, double dx3, double dy1, double dy2, double dy3,
                                               double a31, double a32,
                                               int samplesPerPixel)
        {
            // Two bytes per sample: 3 samples make 6 bytes, 4 make 8.
            int bytesPerPixel = samplesPerPixel * 2;
            int newStride = imageBounds.Width * bytesPerPixel;
            byte[] cloneData = new byte[newStride];
            int x, destIndex;
            int cloneStride;
            int srcX, srcY;
            double fx, fy;

            // calculate of value for the resample
            double tmp1 = a31 * dy1 - dy2;
            double tmp2 = dy2 * a32 - a31 * dy3;

            // update progress bar
            float delta = 100 / operationsAmount;
            // Integer 100 / operationsAmount spread over the rows.
            float coef = delta / imageBounds.Height;

            // for all pixels in the destination image
            for (cloneStride = 0; cloneStride < imageBounds.Height; cloneStride++)
            {
                // Progress is raised only when the step value changes.
                if (delta + (int)(cloneStride * coef) != progressStep)
                {
                    progressStep = progressStepAggregate + (int)(cloneStride * coef);
                    // update progress bar, stop if processing of image is canceled
                    if (!RaiseProgress(progressStep, true))
                    {
                        // Cancelling stops the row loop; finished rows remain.
                        isCommandCanceled = true;
                        return;
                    }
                }

                // read one row
                cloneManipulator.ReadRowData(cloneStride, cloneData, 0, newStride);

                // initializing the vector_X
                fx = -dx2 * dy1 + dy2 * dx1 + cloneStride * (dx2 - a31 * dx1);
                // initializing the vector_Y
                fy = cloneStride * (a31 * dx3 - dx2 * a32) - dy2 * dx3 + dy3 * dx2;

                // destIndex advances by 6 or 8 bytes in step with x.
                for (x = 0, destIndex = 0; x < imageBounds.Width; x++, destIndex += bytesPerPixel)
                {
                    // calculating of position of the pixel
                    srcY = (int)Math.Round((x * tmp1 + fx) / (x * tmp2 + fy));
                    // calculating of position of the pixel
                    srcX = (int)Math.Round((dx1 + dx3 * srcY - x * a32 * srcY - x) / (x * a31 - dx2));

                    // if pixel lies in the original image
                    if (srcX >= 0 && srcX < srcBounds.Width && srcY >= 0 && srcY < srcBounds.Height)
                    {
                        // The source offset uses the packed source stride.
                        int i = srcY * stride + srcX * bytesPerPixel;
                        cloneData[destIndex + 0] = srcData[i + 0];
                        cloneData[destIndex + 1] = srcData[i + 1];
                        cloneData[destIndex + 2] = srcData[i + 2];
                        cloneData[destIndex + 3] = srcData[i + 3];
                        cloneData[destIndex + 4] = srcData[i + 4];
                        cloneData[destIndex + 5] = srcData[i + 5];

                        // do if image has alpha channel
                        if (samplesPerPixel == 4)
                        {
                            // The last two bytes are copied only for the four-sample format.
                            cloneData[destIndex + 6] = srcData[i + 6];
                            cloneData[destIndex + 7] = srcData[i + 7];
                        }
                    }
                }
                // write to the resulting image
                cloneManipulator.WriteRowData(cloneStride, cloneData, 0, newStride);
            }
        }

        /// <summary>
        /// Computes coefficients of the reverse mapping
        /// from the output image to the source quadrilateral.
        /// </summary>
        /// <param name="points">Points that need for transformation.</param>
        /// <param name="dims">Size of the output image.</param>
        /// <param name="dx1">Coefficient of the reverse mapping.</param>
        /// <param name="dx2">Coefficient of the reverse mapping.</param>
        /// <param name="dx3">Coefficient of the reverse mapping.</param>
        /// <param name="dy1">Coefficient of the reverse mapping.</param>
        /// <param name="dy2">Coefficient of the reverse mapping.</param>
        /// <param name="dy3">Coefficient of the reverse mapping.</param>
        /// <param name="a31">Coefficient of the reverse mapping.</param>
        /// <param name="a32">Coefficient of the reverse mapping.</param>
        private void GetReverseMapping(Point[] points, Size dims,
                                      out double dx1, out double dx2, out double dx3,
                                      out double dy1, out double dy2, out double dy3,
                                      out double a31, out double a32)
        {
            // The last pixel index on each axis is used, so a 100-wide output gives maxX 99.
            int maxX = dims.Width - 1;
            int maxY = dims.Height - 1;

            // optimum resample
            double[] y = { points[1].X - points[0].X,
                           points[1].Y - points[0].Y,
                           points[2].X - points[0].X,
                           points[2].Y - points[0].Y,
                           points[3].X - points[0].X,
                           points[3].Y - points[0].Y };

            // calculated with matrix factors
            double[,] factors = {
               { maxX, 0,    0,     0,    -maxX * points[1].X,                    0 },
               { 0,    0,    maxX,  0,    -maxX * points[1].Y,                    0 },
               { 0,    maxY, 0,     0,     0,                   -maxY * points[2].X },
               { 0,    0,    0,     maxY,  0,                   -maxY * points[2].Y },
               { maxX, maxY, 0,     0,    -maxX * points[3].X,  -maxY * points[3].X },
               { 0,    0,    maxX,  maxY, -maxX * points[3].Y,  -maxY * points[3].Y }
            };

            // The six unknowns are solved by Cramer's rule: each is the determinant with one
            // column replaced by the offsets, divided by this one.
            double detA1 = Det(factors);

            // matrix transformation
            dx1 = points[0].X;
            // A zero determinant, as with a degenerate quadrilateral, gives infinite or NaN
            // coefficients.
            dx2 = Det(factors, y, 0) / detA1;
            dx3 = Det(factors, y, 1) / detA1;
            dy1 = points[0].Y;
            dy2 = Det(factors, y, 2) / detA1;
            dy3 = Det(factors, y, 3) / detA1;

            // perspective coefficients
            a31 = Det(factors, y, 4) / detA1;
            a32 = Det(factors, y, 5) / detA1;
        }

        /// <summary>
        /// Calculates the determinant of the matrix.
        /// </summary>
        /// <param name="a">Coordinates of points.</param>
        /// <returns>The value of the determinant;</returns>
        private double Det(double[,] a)
        {
            // Determinant by cofactor expansion along the first row; the cost grows factorially,
            // which is acceptable for 6x6.
            double res = 0.0;

            // if the matrix is 1 X 1
            if (a.GetLength(0) == 1)
                return a[0, 0];

            // if the matrix is 2 X 2
            if (a.GetLength(0) == 2)
                return (a[0, 0] * a[1, 1] - a[1, 0] * a[0, 1]);

            // more than 2 rows
            // n iterations
            for (int i = 0; i < a.GetLength(0); i++)
            {
                // reduced matrix
                double[,] dummy = new double[a.GetLength(0) - 1, a.GetLength(1) - 1];
                // Counters for writing into the reduced matrix.
                int rowsCount = 0;
                int colsCount = 0;

                // filling dummy matrix
                for (int rows = 1; rows < a.GetLength(0); rows++)
                {
                    for (int cols = 0; cols < a.GetLength(1); cols++)
                    {
                        // Column i is dropped for the i-th cofactor.
                        if (cols != i)
                        {
                            dummy[rowsCount, colsCount++] = a[rows, cols];
                        }
                    }
                    // Each source row from 1 on becomes one row of the reduced matrix.
                    rowsCount++;
                    colsCount = 0;
                }

                // recursion call
                res += a[0, i] * Det(dummy) * ((i % 2 == 0) ? 1 : -1);
            }

            // The sign alternates with the column index, as in the expansion rule.
            return res;
        }

        /// <summary>
        /// Calculates a det of the matrix. The column of the matrix is replaced with vector.
        /// </summary>
        /// <param name="a">Coordinates of points.</param>
        /// <param name="b">DET vector.</param>
        /// <param name="index">Index in factor matrix.</param>
        /// <returns>The value of the determinant;</returns>
        private double Det(double[,] a, double[] b, int index)
        {
            // Cloned so the shared factor matrix stays unchanged between the six calls.
            double[,] aVector = (double[,])a.Clone();

            for (int i = 0; i < a.GetLength(0); i++)
                aVector[i, index] = b[i];

            // The result is used as the numerator in Cramer's rule.
            return Det(aVector);
        }

        /// <summary>
        /// Checks is quadrilateral correct or not.
        /// </summary>
        /// <param name="point1">Top left corner coordinates.</param>
        /// <param name="point2">Top right corner coordinates.</param>
        /// <param name="point3">Bottom left corner coordinates.</param>
        /// <param name="point4">Bottom right corner coordinates.</param>
        /// <returns>TRUE if quadrilateral is right; otherwise FALSE;</returns>
        private static bool ArePointsCorrect(PointF point1, PointF point2, PointF point3, PointF point4)
        {
            // points of quadrilateral
            PointF[] points;
            // Points are expected in order around the outline.
            points = new PointF[] { point1, point2, point3, point4 };
            PointF[] ascendingPoints = GeometryHelper.GetConvexHull(points);
            // The hull must keep all four points, so concave or self-overlapping shapes are
            // refused.
            if (ascendingPoints.Length != 4)
                return false;

            // Finds the hull position of the first point, then walks the hull and the input
            // together to check they share the same cyclic order.
            for (int i = 0; i < ascendingPoints.Length; i++)
            {
                if (points[0] == ascendingPoints[i])
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (points[j] != ascendingPoints[i])
                            return false;
                        // The index wraps from 3 back to 0.
                        i = (i == 3) ? 0 : i + 1;
                    }
                    break;
                }
            }
            // Also returns true when the first point is not found in the hull.
            return true;
        }

        #endregion  // Process

        #endregion



        #region Event handlers

        /// <summary>
        /// Handles progress of the clearing of image.
        /// </summary>
        void clearCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Integer division: progress 50 over 2 operations adds 25 to the aggregate.
            if (progressStepAggregate + e.Progress / operationsAmount != progressStep)
            {
                // calculate current step of whole progress depending on amount or operations
                progressStep = progressStepAggregate + e.Progress / operationsAmount;
                // if cancellation is needed
                if (!RaiseProgress(progressStep, e.CanCancel) || isCommandCanceled)
                {
                    e.Cancel = true;
                    isCommandCanceled = true;
                }
            }
        }

        /// <summary>
        /// Handles completition of operation.
        /// </summary>
        void clearCommand_Finished(object sender, ImageProcessedEventArgs e)
        {
            // Each finished step adds its integer share, so totals can fall short of 100; with 3
            // operations the sum is 99.
            progressStepAggregate += 100 / operationsAmount;
        }

        #endregion
    }
}
