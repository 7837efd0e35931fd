using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Schema;

using Vintasoft.Imaging.ImageProcessing.Info;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Transforms
{
    /// <summary>
    /// Represents a skew command.
    /// </summary>
    public class SkewCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// Stores the current step of task execution.
        /// </summary>
        int progressStep; 
        
        /// <summary>
        /// Represents the step of task execution with correction of current step.
        /// </summary>
        int progressStepAggregate;

        /// <summary>
        /// Represents total operation count.
        /// </summary>
        int operationsAmount;

        /// <summary>
        /// Indicates whether the processing is canceled.
        /// </summary>
        bool isCommandCanceled;

        /// <summary>
        /// Represents image direction.
        /// </summary>
        ImageProcessingDirection direction = ImageProcessingDirection.Horizontal;

        /// <summary>
        /// Gets or sets the color of background.
        /// </summary>
        System.Drawing.Color backColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// Represents supported pixel-formats.
        /// </summary>
        static readonly ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        /// <summary>
        /// Stores the skew offset.
        /// </summary>
        int offset;
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes the static data of the <see cref="SkewCommand"/> class.
        /// </summary>
        static SkewCommand()
        {
            // Shared read-only list of formats; indexed and gray formats are converted before
            // skewing.
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Indexed1);
            pixelFormats.Add(PixelFormat.Indexed4);
            pixelFormats.Add(PixelFormat.Indexed8);
            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgra64);
            supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SkewCommand"/> class.
        /// </summary>
        public SkewCommand()
            : this(0, ImageProcessingDirection.Horizontal) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SkewCommand"/> class.
        /// </summary>
        /// <param name="offset">Number of pixels to skew in horizontal or vertical direction.</param>
        /// <param name="direction">Direction to skew.</param>
        public SkewCommand(int offset, ImageProcessingDirection direction)
            : this(offset, direction, System.Drawing.Color.FromArgb(0,0,0,0)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SkewCommand"/> class.
        /// </summary>
        /// <param name="offset">Number of pixels to skew in horizontal or vertical direction.</param>
        /// <param name="direction">Direction to skew.</param>
        /// <param name="backgroundColor">Color for newly exposed regions of image.</param>
        public SkewCommand(int offset, ImageProcessingDirection direction, System.Drawing.Color backgroundColor)
        {
            // Assigning through the properties applies the direction check to constructor
            // arguments.
            this.Offset = offset;
            this.Direction = direction;
            this.BackColor = backgroundColor;            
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
                return StringTable.SkewCommand();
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
        /// Gets or sets the number of pixels to skew in horizontal or vertical direction.<br/>
        /// Valid value is 0 and any positive or negative value.
        /// </summary>
        [DefaultValue(0)]
        [Description("Number of pixels to skew in horizontal or vertical direction.\r\n" +
                     "Valid value is 0 and any positive or negative value.")]
        public int Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction to skew.
        /// </summary>
        [Description("Direction to skew.")]
        [DefaultValue(ImageProcessingDirection.Horizontal)]
        public ImageProcessingDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                // Only the combined flag value is refused; other values are stored as given.
                if (value == (ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical))
                    throw new ArgumentException(StringTable.Imaging_ConflictingSettingOnlyOneDirectionIsPossible());
                direction = value;
            }
        }

        /// <summary>
        /// Gets or sets the color for newly exposed regions of image.
        /// </summary>
        [Description("Color for newly exposed regions of image.")]
        [DefaultValue(typeof(System.Drawing.Color), "0, 0, 0, 0")]
        public System.Drawing.Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Returns the output pixel format of the output image, if this command will apply 
        /// to an image with specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format for checking.</param>
        /// <returns>
        /// Output pixel format of the output image, if this command will apply 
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
        #endregion


        #region Copy

        /// <summary>
        /// Creates a copy.
        /// </summary>
        /// <returns>A copy.</returns>
        public override object Clone()
        {
            // Starts from the defaults and then takes the settings from CopyTo.
            SkewCommand copy = new SkewCommand();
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
            // A command of another type throws InvalidCastException after the base settings are
            // copied.
            SkewCommand skewCommand = (SkewCommand)command;
            skewCommand.BackColor = BackColor;
            skewCommand.Direction = Direction;
            skewCommand.Offset = Offset;
        }
        #endregion


        #region Process
        /// <summary>
        /// Processes the specified image and source image in place.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {    
            // Progress and cancel state are reset on every run because the fields are shared
            // between runs.
            progressStep = 0;
            progressStepAggregate = 0;
            isCommandCanceled = false;

            // A zero offset leaves the image unchanged and reports it as not processed.
            if (offset == 0)
                return false;

            // define operation count
            operationsAmount = 3;

            // The base count of 3 covers the resize, clear and drawing; a region adds 2 more
            // shares.
            if (!this.RegionOfInterest.IsEmpty)
                operationsAmount += 2;

            // The bounding box of the region is clipped so it stays inside the image.
            RegionOfInterest region = new RegionOfInterest(this.RegionOfInterest.GetBoundingBox());
            if (region.X + region.Width > image.Width)
                region.Width = image.Width - region.X;
            if (region.Y + region.Height > image.Height)
                region.Height = image.Height - region.Y;

            // Work is done on a clone, and the image is replaced only at the end.
            VintasoftImage clone = (VintasoftImage)image.Clone();
            PixelFormat oldFormat = image.PixelFormat;

            // image converted to color format, so then you need to revert the color format
            bool convertFormat = false;

            // indexed and grayscale image converted to color format as works only with color images
            if (image.PixelFormat == PixelFormat.Indexed1 || image.PixelFormat == PixelFormat.Indexed4 ||
                image.PixelFormat == PixelFormat.Indexed8 || image.PixelFormat == PixelFormat.BlackWhite ||
                image.PixelFormat == PixelFormat.Gray8 || image.PixelFormat == PixelFormat.Gray16)
            {
                // Conversion there and back adds two shares; black-and-white formats add a third
                // for the background colour lookup.
                this.operationsAmount += 2;
                if (oldFormat == PixelFormat.Indexed1 || oldFormat == PixelFormat.BlackWhite)
                    operationsAmount++;
                
                ChangePixelFormatCommand changeFormatCommand = new ChangePixelFormatCommand();                
                changeFormatCommand.IsNested = true;
                changeFormatCommand.PixelFormat = PixelFormat.Bgr24;
                changeFormatCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                changeFormatCommand.Finished += new EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep);
                // Drawing works on Bgr24, so lower formats are converted first.
                changeFormatCommand.ExecuteInPlace(clone);
                
                if (oldFormat == PixelFormat.Indexed1 || oldFormat == PixelFormat.BlackWhite)
                {
                    // use background color of the black-white image as background color
                    GetBackgroundColorCommand getBackgroundColorCommand = new GetBackgroundColorCommand();
                    getBackgroundColorCommand.IsNested = true;
                    getBackgroundColorCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                    getBackgroundColorCommand.Finished += new EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep);
                    getBackgroundColorCommand.ExecuteInPlace(clone);
                    // For one-bit images the detected colour overwrites BackColor, and the field
                    // keeps that value after the run.
                    backColor = getBackgroundColorCommand.BackgroundColor;
                }
                convertFormat = true;
            }

            SkewImage(clone, region);

            // The clone is converted back so the output has the same pixel format as the input.
            if (convertFormat)
            {
                ChangePixelFormatCommand changeFormatCommand = new ChangePixelFormatCommand();                
                changeFormatCommand.IsNested = true;
                changeFormatCommand.PixelFormat = oldFormat;
                changeFormatCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                changeFormatCommand.Finished += new EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep); 
                changeFormatCommand.ExecuteInPlace(clone);
            }
            image.SetImage(clone);
            return !IsCanceled;
        }

        /// <summary>
        /// Performs the skew of image.
        /// </summary>
        /// <param name="image">An image to process.</param>
        /// <param name="region">Selection of image.</param>
        void SkewImage(VintasoftImage image, RegionOfInterest region)
        {
            // get size of extra space that needs to be added 
            // to sides of this image
            int widthOffset = 0;
            // Only one axis grows, by the absolute offset, depending on the direction.
            int heightOffset = 0;
            if (this.direction == ImageProcessingDirection.Horizontal)
                widthOffset = Math.Abs(this.offset);
            else
                heightOffset = Math.Abs(this.offset);
            // get image transform points
            Point p0 = new Point(0, 0);
            // p0, p1 and p2 are the top-left, top-right and bottom-left corners of the
            // parallelogram the image is drawn into.
            Point p1 = new Point(image.Width, 0);
            Point p2 = new Point(0, image.Height);

            // update the points of final image
            if (!region.IsEmpty)
            {
                p0 = new Point(region.X, region.Y);
                p1 = new Point(region.X + region.Width, region.Y);
                p2 = new Point(region.X, region.Y + region.Height);
            }

            // A positive offset moves the top edge right or the left edge down; a negative one
            // moves the bottom or right edge instead.
            if (this.offset > 0)
            {
                p0.X += widthOffset;
                p0.Y += heightOffset;
                p1.X += widthOffset;
                p2.Y += heightOffset;
                // Inside a region the opposite corner moves the other way, so the region keeps its
                // size.
                if (!region.IsEmpty)
                {                    
                    p2.X -= widthOffset;
                    p1.Y -= heightOffset;
                }
            }
            else
            {
                p2.X += widthOffset;
                p1.Y += heightOffset;
                if (!region.IsEmpty)
                {
                    // Inside a region a negative offset moves corners past zero; the canvas is
                    // widened for this below.
                    p0.X -= widthOffset;
                    p0.Y -= heightOffset;
                    p1.X -= widthOffset;
                    p2.Y -= heightOffset;
                }
            }

            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // the left top corner of new bounds
            Point imagePosition = new Point(0, 0);
            // Without a region the canvas grows by the offset; a 200-wide image with offset -30
            // becomes 230 wide.
            if (region.IsEmpty)
            {
                // update width and height of new final image
                imageWidth = image.Width + widthOffset;
                imageHeight = image.Height + heightOffset;
            }
            else
            {
                // new final image need resizing
                if (p2.X < 0 || p0.X < 0)
                {
                    // The most negative corner sets how far the image is moved right or down.
                    int offset = -Math.Min(p2.X, p0.X);
                    imageWidth += offset;
                    imagePosition.X = offset;
                }
                if (p0.Y < 0 || p1.Y < 0)
                {
                    int offset = -Math.Min(p0.Y, p1.Y);
                    imageHeight += offset;
                    imagePosition.Y = offset;
                }

                // update points
                p0.Offset(imagePosition);
                p1.Offset(imagePosition);
                p2.Offset(imagePosition);

                // update width and height of new final image
                if (p1.X > imageWidth || p2.X + region.Width > imageWidth)
                    imageWidth += Math.Max(p1.X - imageWidth, p2.X + region.Width - imageWidth);
                if (p2.Y > imageHeight || p1.Y + region.Height > imageHeight)
                    imageHeight += Math.Max(p2.Y - imageHeight, p1.Y + region.Height - imageHeight);
            }

            #region Resizing of original image

            // clone image
            using (VintasoftImage clone = (VintasoftImage)image.Clone())
            {
                RegionOfInterest roi = new RegionOfInterest(0, 0, image.Width, image.Height);

                // if it is need to resize image
                if (image.Height != imageHeight || image.Width != imageWidth)
                {
                    // if region is empty
                    if (region.IsEmpty)
                    {
                        ResizeCommand resize = new ResizeCommand();
                        resize.IsNested = true;

                        // set options of the resize
                        resize.Width = imageWidth;
                        resize.Height = imageHeight;
                        resize.Progress += new System.EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                        resize.Finished += new System.EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep);
                        resize.ExecuteInPlace(clone);

                        // update RIO
                        roi = new RegionOfInterest(0, 0, imageWidth, imageHeight);
                    }
                    else
                    {
                        // make canvas
                        ResizeCanvasCommand resize = new ResizeCanvasCommand();
                        resize.IsNested = true;
                        resize.ImagePosition = imagePosition;
                        resize.CanvasColor = backColor;
                        resize.Width = imageWidth;
                        resize.Height = imageHeight;
                        resize.Progress += new System.EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                        resize.Finished += new System.EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep);
                        resize.ExecuteInPlace(clone);
                    }
                }
                if (!region.IsEmpty)
                {
                    // With a region only that area is cleared and redrawn.
                    roi = region;
                }
            #endregion
                // update image                             
                ClearImageCommand clearCommand = new ClearImageCommand();
                clearCommand.IsNested = true;
                // The clear area is shifted by the same amount as the image inside the grown
                // canvas.
                clearCommand.RegionOfInterest = new RegionOfInterest(roi.X + imagePosition.X, roi.Y + imagePosition.Y, roi.Width, roi.Height);
                clearCommand.FillColor = backColor;
                clearCommand.Progress += new System.EventHandler<ImageProcessingProgressEventArgs>(IncreaseTotalProgress);
                clearCommand.Finished += new System.EventHandler<ImageProcessedEventArgs>(IncreaseTotalProgressStep);
                clearCommand.ExecuteInPlace(clone);

                // Get graphics
                Graphics g = clone.OpenGraphics();
                // Set image transform points
                PointF[] imageBounds = new PointF[3] { (PointF)p0, (PointF)p1, (PointF)p2 };
                // Get new image
                
                if (region.IsEmpty)                
                    image.Draw(g, imageBounds);
                else
                    image.Draw(g, imageBounds, region.GetBoundingBox());

                // Graphics is closed before the clone is read or replaced.
                clone.CloseGraphics();
                // to take into account the transformation of the image in progress

                float progressStepRelative = 100 / operationsAmount; // relative progress
                // The draw step adds one integer share to progress.
                progressStep += (int)(progressStepRelative );

                // update progress bar
                if (!RaiseProgress(progressStep, true))
                    return;

                // save current progress
                progressStepAggregate = progressStep;

                // render skewed image
                image.SetImage(clone);
            }
        }

        #endregion // Process
        #endregion



        #region Event handlers

        /// <summary>
        /// Handles the Progress event of the nested commands.
        /// </summary>
        void IncreaseTotalProgress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Integer division: progress 50 over 5 operations adds 10 to the aggregate.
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
        /// Correct value of progress.
        /// </summary>
        void IncreaseTotalProgressStep(object sender, ImageProcessedEventArgs e)
        {
            // correct value of step
            progressStepAggregate += 100 / operationsAmount;
        }
        #endregion
    }
}
