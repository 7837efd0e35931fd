namespace Vintasoft.Imaging.ImageProcessing.Effects
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;

    using Vintasoft.Imaging.ImageProcessing.Filters;

    using ColorConversion;
    
    #endregion



    /// <summary>
    /// Implements drop shadow command.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// You can use <see cref="VintasoftImage.ExecuteCommand(ProcessingCommandBase)"/> method of 
    /// <see cref="VintasoftImage"/> class to process image by command.
    /// </para>
    /// 
    /// <para>
    /// This command supports the following pixel formats:
    ///	<see cref="PixelFormat.Bgr24"/>, <see cref="PixelFormat.Bgr32"/>,
    /// <see cref="PixelFormat.Bgr48"/>, <see cref="PixelFormat.Bgra32"/>,
    /// <see cref="PixelFormat.Bgra64"/>.
    /// </para>
    /// </remarks>
    [Serializable()]
    public class DropShadowCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Current progress of the command.
        /// </summary>
        private int _currentProgress;

        /// <summary>
        /// Progress accumulated by the finished nested commands.
        /// </summary>
        private int _motherProgress;

        /// <summary>
        /// Count of the nested processing steps.
        /// </summary>
        private int _step;

        /// <summary>
        /// Indicates that processing was canceled.
        /// </summary>
        private bool _canCancel;

        /// <summary>
        /// Pixel formats this command accepts, filled once by the static constructor and shared
        /// read-only by all instances.
        /// </summary>
        private static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// Direction of light.
        /// </summary>
        private int _lightDirection = 45;

        /// <summary>
        /// Distance.
        /// </summary>
        private int _distance = 15;

        /// <summary>
        /// Radius of blur.
        /// </summary>
        private int _blurRadius = 4;

        /// <summary>
        /// Color of shadow.
        /// </summary>
        private Color _color = Color.FromArgb(180, 0, 0, 0);

        /// <summary>
        /// Color of background of shadow layer.
        /// </summary>
        private Color _backColorOfShadow = Color.Transparent;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="DropShadowCommand"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "These are static fields initialization code, and they cannot be inline")]
        static DropShadowCommand()
        {
            // Only color formats are listed, so the gray formats accepted by the convolution
            // filters are rejected here.
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgr48);

            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);

            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropShadowCommand"/> class.
        /// </summary>
        public DropShadowCommand()
            : this(45, 15)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropShadowCommand"/> class with specified direction of light 
        /// and distance.
        /// </summary>
        /// <param name="lightDirection">Direction of light.</param>
        /// <param name="distance">Distance.</param>
        public DropShadowCommand(int lightDirection, int distance)
            : this(lightDirection, distance, 4)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropShadowCommand"/> class with specified direction of light, 
        /// distance and radius.
        /// </summary>
        /// <param name="lightDirection">Direction of light.</param>
        /// <param name="distance">Distance.</param>
        /// <param name="blurRadius">Radius of blur.</param>
        public DropShadowCommand(int lightDirection, int distance, int blurRadius)
            : this(lightDirection, distance, blurRadius, Color.FromArgb(180, 0, 0, 0))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropShadowCommand"/> class with specified direction of light, 
        /// distance, radius and color of shadow.
        /// </summary>
        /// <param name="lightDirection">Direction of light.</param>
        /// <param name="distance">Distance.</param>
        /// <param name="blurRadius">Radius of blur.</param>
        /// <param name="color">Color of shadow.</param>
        public DropShadowCommand(int lightDirection, int distance, int blurRadius, Color color)
            : this(lightDirection, distance, blurRadius, color, Color.Transparent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropShadowCommand"/> class with specified direction of light, 
        /// distance, radius, color of shadow and color the of the layer background.
        /// </summary>
        /// <param name="lightDirection">Direction of light.</param>
        /// <param name="distance">Distance.</param>
        /// <param name="blurRadius">Radius of blur.</param>
        /// <param name="color">Color of shadow.</param>
        /// <param name="backColorOfShadow">Background color of the shadow layer.</param>
        public DropShadowCommand(int lightDirection, int distance, int blurRadius, Color color, Color backColorOfShadow)
        {
            // Values go through the property setters so the direction wrap, distance check and
            // blur clamp also apply to constructor arguments.
            this.LightDirection = lightDirection;
            this.Distance = distance;
            this.BlurRadius = blurRadius;
            this.Color = color;
            this.BackColorOfShadow = backColorOfShadow;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.DropShadowCommand_Name();
            }
        }

        /// <summary>
        /// Gets the supported pixel formats.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the direction of shadow.
        /// </summary>
        /// <value>Direction of shadow, measured in degrees.
        /// Valid values are from 0 to 360.</value>
        [DefaultValue(45)]
        [Description("Direction of the light source.\r\nValid values are from 0 to 360.")]
        public int LightDirection
        {
            get
            {
                return _lightDirection;
            }
            set
            {
                // C# remainder keeps the sign, so -90 stays -90 and 450 becomes 90; the value is
                // never forced into 0..359.
                _lightDirection = value % 360;
            }
        }

        /// <summary>
        /// Gets or sets a distance.
        /// </summary>
        /// <value>Distance.
        /// Valid value is 0 and any positive value.</value>
        /// <exception cref="ArgumentException">Is raised when distance less than zero.</exception>
        [Description("Shadow distance.\r\nValid value is 0 and any positive value.")]
        [DefaultValue(15)]
        public int Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                // Zero is accepted here, but ProcessImageInPlace returns false without changing
                // the image when distance is zero.
                if (value < 0)
                    throw new ArgumentException(StringTable.DistanceShouldBePositive());

                _distance = value;
            }
        }

        /// <summary>
        /// Gets or sets a radius of blur.
        /// </summary>
        /// <value>Radius of blur.
        /// Valid values are from 1 to 256.</value>
        [DefaultValue(4)]
        [Description("Blur radius of process.\r\nValid values are from 1 to 256.")]
        public int BlurRadius
        {
            get
            {
                return _blurRadius;
            }
            set
            {
                // Out-of-range radius values are clamped rather than rejected: 0 becomes 1 and
                // 1000 becomes 256.
                _blurRadius = Math.Max(1, Math.Min(256, value));
            }
        }

        /// <summary>
        /// Gets or sets a color of shadow.
        /// </summary>
        /// <value>Color of shadow.</value>
        [Description("Shadow color.")]
        [DefaultValue(typeof(Color), "180, 0, 0, 0")]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Gets or sets a background color of the shadow layer.
        /// </summary>
        /// <remarks>
        /// Default value is <see cref="System.Drawing.Color.Transparent"/>.
        /// </remarks>
        /// <value>Background color of the shadow layer.</value>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [Description("Background color of shadow.")]
        public Color BackColorOfShadow
        {
            get
            {
                return _backColorOfShadow;
            }
            set
            {
                _backColorOfShadow = value;
            }
        }

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Returns output pixel format for specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The input pixel format.</param>
        /// <returns>
        /// The output pixel format.
        /// If specified input pixel format is not supported then <see cref="PixelFormat.Undefined"/>.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (this.IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates <see cref="ProcessingCommandBase"/> as a copy of current instance.
        /// </summary>
        /// <returns>
        /// <see cref="ProcessingCommandBase"/> that is a copy of current instance.
        /// </returns>
        public override object Clone()
        {
            DropShadowCommand command = new DropShadowCommand();
            this.CopyTo(command);
            return command;
        }

		/// <summary>
		/// Copies the parameters of this instance into specified command.
		/// </summary>
		/// <param name="command">Processing command, that is a copy of this instance.</param>
		public override void CopyTo(ProcessingCommandBase command)
		{
			base.CopyTo(command);
            // The cast throws InvalidCastException when the target is not a DropShadowCommand.
            DropShadowCommand instance = (DropShadowCommand)command;
            instance.BackColorOfShadow = this.BackColorOfShadow;
            instance.BlurRadius = this.BlurRadius;
            instance.Color = this.Color;
            instance.Distance = this.Distance;
            instance.LightDirection = this.LightDirection;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Performs this command on specified bitmap data.
        /// </summary>
        /// <param name="image">Imaga data.</param>
        /// <returns>
        /// <b>True</b> - command executed successfully;<br />
        /// <b>False</b> - command execution is failed.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Progress state is reset on every run because one instance can be executed more than
            // once.
            _currentProgress = 0;
            _motherProgress = 0;
            _canCancel = false;
            // Four nested steps always run: clear, blur, first overlay and final overlay; each is
            // given 100 / _step percent of the total.
            _step = 4;
            Rectangle originalRectangle = RegionOfInterest.GetBoundingBox();
            if (!originalRectangle.IsEmpty)
                _step += 1;
            if (_backColorOfShadow != Color.Transparent)
                _step += 2;

            // A zero distance, or a region that reaches past the image edge, leaves the image
            // unchanged and reports failure.
            if (_distance == 0 ||
                originalRectangle.X > image.Width ||
                originalRectangle.Y > image.Height ||
                originalRectangle.Bottom > image.Height ||
                originalRectangle.Right > image.Width)
                return false;

            Rectangle originalImageRectangle = new Rectangle(
                0,
                0,
                image.Width,
                image.Height);

            // rectangle of the place where will be applied shadow
            Rectangle newPlaceOfMask = new Rectangle(0, 0, image.Width, image.Height);
            if (!originalRectangle.IsEmpty)
            {
                newPlaceOfMask.Width = originalRectangle.Width;
                newPlaceOfMask.Height = originalRectangle.Height;
            }

            // Degrees to radians. The sine is negated because image Y grows downward, so 90
            // degrees moves the shadow up. Example: 45 degrees at distance 15 gives an offset of
            // (11, -11).
            double radians = _lightDirection / (180 / Math.PI);
            newPlaceOfMask.Location = new Point(
                (int)(Math.Round(_distance * Math.Cos(radians))),
                (int)(Math.Round((-_distance) * Math.Sin(radians))));
            // The shadow offset is measured from the region's top-left corner, or from (0, 0) when
            // there is no region.
            newPlaceOfMask.Offset(originalRectangle.X, originalRectangle.Y);

            // A shadow that would start left of the canvas is pinned at column 1, and the image is
            // moved right by the overshoot plus one. Example: X = -11 puts the image at X = 12.
            if (newPlaceOfMask.X < 0)
            {
                originalImageRectangle.X = -newPlaceOfMask.X;
                originalImageRectangle.X += 1;
                newPlaceOfMask.X = 1;
            }
            // The same shift on the vertical axis. Example: Y = -11 moves the image down to Y =
            // 12.
            if (newPlaceOfMask.Y < 0)
            {
                originalImageRectangle.Y = -newPlaceOfMask.Y;
                originalImageRectangle.Y += 1;
                newPlaceOfMask.Y = 1;
            }

            Rectangle cropRectangle = new Rectangle();
            if (originalRectangle.IsEmpty)
            {
                // With no region, the shadow layer must hold both the shifted shadow and the
                // shifted image, so each side takes the larger far edge.
                cropRectangle = new Rectangle(
                    0,
                    0,
                    Math.Max(newPlaceOfMask.Right + (newPlaceOfMask.X == 0 ? 0 : 1), originalImageRectangle.Right),
                    Math.Max(newPlaceOfMask.Bottom + (newPlaceOfMask.Y == 0 ? 0 : 1), originalImageRectangle.Bottom));
            }
            else
            {
                // For a region, crop X/Y is the shadow offset relative to the region; only the
                // sign matters here, and negative values are replaced just below.
                cropRectangle = new Rectangle(
                    newPlaceOfMask.X - originalRectangle.X,
                    newPlaceOfMask.Y - originalRectangle.Y,
                    0,
                    0);

                if (cropRectangle.X < 0)
                {
                    originalImageRectangle.X = -cropRectangle.X;
                    if (originalImageRectangle.X == 0)
                    {
                        cropRectangle.X = 0; // if any direction of light will not changes image
                    }
                    else
                    {
						cropRectangle.X = 1;
						originalImageRectangle.X += 1;
                    }
                }
                if (cropRectangle.Y < 0)
                {
                    originalImageRectangle.Y = -cropRectangle.Y;
                    if (originalImageRectangle.Y == 0)
                    {
                        cropRectangle.Y = 0; // if any direction of light will not changes image
                    }
                    else
                    {
						cropRectangle.Y = 1;
						originalImageRectangle.Y += 1;
                    }
                }
                originalImageRectangle.Width = originalRectangle.Width;
                originalImageRectangle.Height = originalRectangle.Height;

                // Without a horizontal shift, the layer width is based on the shadow width;
                // otherwise it is based on the shifted image's right edge.
                if (originalImageRectangle.Location.X == 0)
                    cropRectangle.Width = newPlaceOfMask.Width + 1;
                else
                    cropRectangle.Width = originalImageRectangle.Right - 1;
                if (originalImageRectangle.Location.Y == 0)
                    cropRectangle.Height = newPlaceOfMask.Height + 1;
                else
                    cropRectangle.Height = originalImageRectangle.Bottom - 1;
                
                // The extra pixel added above is removed when the shadow starts exactly at the
                // left or top edge.
                if (cropRectangle.X == 0)
                    cropRectangle.Width -= 1;
                if (cropRectangle.Y == 0)
                    cropRectangle.Height -= 1;
            }

            // size of image
            Size sizeOfImage = new Size(image.Width, image.Height);
            
            // the image position inside the final image
            Point imagePosition = new Point();
            imagePosition.X = originalImageRectangle.Location.X;
            imagePosition.Y = originalImageRectangle.Location.Y;

            // The || binds only the width test to an empty region; a height overflow alone also
            // switches to the crop size.
            if ((RegionOfInterest.IsEmpty && cropRectangle.Width > image.Width) || cropRectangle.Height > image.Height)
                sizeOfImage = cropRectangle.Size;

            // These branches choose the final canvas size and the image position inside it. This
            // happens before ResizeCanvasCommand uses them, so each axis is grown only by the
            // needed overshoot.
            if ((!originalImageRectangle.Location.IsEmpty &&
                originalRectangle.X - originalImageRectangle.Location.X + cropRectangle.Right > image.Width &&
                originalRectangle.Y - originalImageRectangle.Location.Y + cropRectangle.Bottom > image.Height) ||
                (newPlaceOfMask.Y + cropRectangle.Height < image.Height &&
                newPlaceOfMask.X + cropRectangle.Width < image.Width &&
                originalRectangle.Location.IsEmpty))
                {
                    sizeOfImage.Height = image.Height + originalImageRectangle.Location.Y;
                    sizeOfImage.Width = image.Width + originalImageRectangle.Location.X;
                }
                else
                {
                    if ((newPlaceOfMask.Y + cropRectangle.Height > image.Height && cropRectangle.Y > 1) ||
                        (originalRectangle.Y - originalImageRectangle.Y < 0 && cropRectangle.Height < image.Height))
                    {
                        if (originalRectangle.Y - originalImageRectangle.Y < 0)
                        {
                            sizeOfImage.Height = image.Height + (originalImageRectangle.Y - originalRectangle.Y);
                            imagePosition.X = 0;
                        }
                        else
                        {
                            sizeOfImage.Height = image.Height + (newPlaceOfMask.Y + cropRectangle.Height - image.Height);
                        }
                        if (originalRectangle.X - originalImageRectangle.X > 0)
                            imagePosition.X = 0;
                    }

                    if ((newPlaceOfMask.X + cropRectangle.Width > image.Width && cropRectangle.X > 1) ||
                        (originalRectangle.X - originalImageRectangle.X < 0 && cropRectangle.Width < image.Width))
                    {
                        if (originalRectangle.X - originalImageRectangle.X < 0)
                        {
                            sizeOfImage.Width = image.Width + (originalImageRectangle.X - originalRectangle.X);
                            imagePosition.Y = 0;
                        }
                        else
                        {
                            sizeOfImage.Width = image.Width + (newPlaceOfMask.X + cropRectangle.Width - image.Width);
                        }
                        if (originalRectangle.Y - originalImageRectangle.Y > 0)
                            imagePosition.Y = 0;
                    }
                }

            // This is where the shadow layer is drawn on the resized image, clamped so it never
            // lies left of or above the origin.
            Point startShadowImagePosition = new Point(
                originalRectangle.X - originalImageRectangle.X,
                originalRectangle.Y - originalImageRectangle.Y);
            if (startShadowImagePosition.X < 0)
                startShadowImagePosition.X = 0;
            if (startShadowImagePosition.Y < 0)
                startShadowImagePosition.Y = 0;

            // Resizing the canvas is one more nested step. The step count must be final before the
            // first nested command reports progress.
            if (sizeOfImage.Height != image.Height || sizeOfImage.Width != image.Width)
                _step += 1;
            // The shadow is built on a separate Bgra32 layer so its alpha can blend with the
            // image. The sizes are the crop rectangle's far edges.
            using (VintasoftImage shadowImage = new VintasoftImage(cropRectangle.Right, cropRectangle.Bottom, PixelFormat.Bgra32))
            {
                OverlayCommand command = new OverlayCommand();
                command.Progress += OnProgress;
                command.Finished += OnFinished;
                command.IsNested = true;
                command.Transparency = true;

                // The shadow starts as a solid rectangle of the shadow color, the size of the
                // shadowed area. With no region it sits at the shadow offset.
                Rectangle fillRect = new Rectangle(cropRectangle.X, cropRectangle.Y, newPlaceOfMask.Width, newPlaceOfMask.Height);
                if (originalRectangle.IsEmpty)
                {
                    fillRect.X = newPlaceOfMask.X;
                    fillRect.Y = newPlaceOfMask.Y;
                }

                ClearImageCommand cleanRect = new ClearImageCommand();
                cleanRect.IsNested = true;
                cleanRect.Progress += OnProgress;
                cleanRect.Finished += OnFinished;
                cleanRect.RegionOfInterest = new RegionOfInterest(fillRect);
                cleanRect.FillColor = _color;
                cleanRect.ExecuteInPlace(shadowImage);

                // blur the figure for the mask before combining it with the original
                GaussianBlurCommand gaussianBlur = new GaussianBlurCommand();
                gaussianBlur.IsNested = true;
                gaussianBlur.AutoCalculateSigma = true;
                gaussianBlur.Progress += OnProgress;
                gaussianBlur.Finished += OnFinished;
                gaussianBlur.ColorChannel = RgbColorChannel.RGBA;
                // The Gaussian window is always odd: radius 4 gives a window of 9, and the maximum
                // radius 256 gives 513.
                gaussianBlur.WindowSize = _blurRadius * 2 + 1;
                gaussianBlur.ExecuteInPlace(shadowImage);

                // Backing is applied only after the blur, so the blurred edges fade into the back
                // color instead of being blurred together with it.
                if (_backColorOfShadow != Color.Transparent)
                {
                    SetFrameBlack(shadowImage);
                }

                // crop the material over the vertical part
                CropCommand cropper = new CropCommand();
                cropper.IsNested = true;
                cropper.Progress += OnProgress;
                cropper.Finished += OnFinished;

                if (originalRectangle.IsEmpty)
                {
                    // overlay the shadow over the image for source
                    command.RegionOfInterest = new RegionOfInterest(
                        originalImageRectangle.X, 
                        originalImageRectangle.Y,
                        originalImageRectangle.Width, 
                        originalImageRectangle.Height);

                    // The whole image is drawn on the shadow layer at its shifted position, so the
                    // shadow stays visible only where the image does not cover it.
                    command.OverlayImage = image;
                }
                else
                {
                    // overlay the shadow over the image for source
                    command.RegionOfInterest = new RegionOfInterest(
                        originalImageRectangle.X, 
                        originalImageRectangle.Y, 
                        originalRectangle.Width, 
                        originalRectangle.Height);

                    // crop the image part to be shadowed
                    cropper.RegionOfInterest = new RegionOfInterest(originalRectangle);
                    // Only the region is copied with Execute, so the source image is not changed
                    // until the final overlay.
                    command.OverlayImage = cropper.Execute(image);
                }

                // The same OverlayCommand is reused later. Its region and overlay image are
                // replaced before each run.
                command.ExecuteInPlace(shadowImage);

                if (sizeOfImage.Height != image.Height || sizeOfImage.Width != image.Width)
                {
                    ResizeCanvasCommand resizeCanvas = new ResizeCanvasCommand();
                    resizeCanvas.IsNested = true;
                    resizeCanvas.Progress += OnProgress;
                    resizeCanvas.Finished += OnFinished;
                    // New canvas area is filled with the back color of the shadow, which by
                    // default is transparent.
                    resizeCanvas.CanvasColor = _backColorOfShadow;
                    resizeCanvas.Height = sizeOfImage.Height;
                    resizeCanvas.Width = sizeOfImage.Width;
                    resizeCanvas.ImagePosition = imagePosition;
                    resizeCanvas.ExecuteInPlace(image);
                }

                if (originalRectangle.IsEmpty)
                {
                    command.RegionOfInterest = new RegionOfInterest(0, 0, cropRectangle.Width, cropRectangle.Height);
                }
                else
                {
                    command.RegionOfInterest = new RegionOfInterest(startShadowImagePosition.X, startShadowImagePosition.Y, cropRectangle.Right, cropRectangle.Bottom);
                }
                // The finished layer, which already contains the image and its shadow, is drawn
                // over the enlarged canvas.
                command.OverlayImage = shadowImage;
                command.ExecuteInPlace(image);
            }

            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Places the shadow image over the background color of the shadow layer.
        /// </summary>
        /// <param name="image">The shadow image.</param>
        private void SetFrameBlack(VintasoftImage image)
        {
            // The back color is drawn under the shadow by filling a full-size layer and overlaying
            // the shadow on top of it. The result then replaces the shadow image's content.
            using (VintasoftImage blackFrame = new VintasoftImage(image.Width, image.Height, PixelFormat.Bgra32))
            {
                ClearImageCommand clear = new ClearImageCommand();
                clear.IsNested = true;
                clear.Progress += OnProgress;
                clear.Finished += OnFinished;
                clear.RegionOfInterest = new RegionOfInterest(0, 0, image.Width, image.Height);
                clear.FillColor = _backColorOfShadow;
                clear.ExecuteInPlace(blackFrame);

                OverlayCommand command = new OverlayCommand();
                command.Progress += OnProgress;
                command.Finished += OnFinished;
                command.IsNested = true;
                command.Transparency = true;
                command.OverlayImage = image;
                image.SetImage(command.Execute(blackFrame));
            }
        }

        /// <summary>
        /// The nested progress of the current step is scaled into its share and added to the
        /// finished steps. Example: with 5 steps, 50% of the third step is reported as 40 + 10 =
        /// 50.
        /// </summary>
        private void OnProgress(object sender, ImageProcessingProgressEventArgs e)
        {
            if (_motherProgress + (e.Progress / _step) != _currentProgress)
            {
                _currentProgress = _motherProgress + (e.Progress / _step);
                // After a cancel, every later nested step is also asked to cancel.
                if (!RaiseProgress(_currentProgress, e.CanCancel) || _canCancel)
                {
                    e.Cancel = true;
                    _canCancel = true;
                }
            }
        }

        private void OnFinished(object sender, ImageProcessedEventArgs e)
        {
            // Integer division truncates, so with 7 steps each step adds 14, and the total only
            // reaches 98.
            _motherProgress += (100 / _step);
        }

        #endregion

        #endregion

    }
}
