using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
	#region ProcessPathCommand

	/// <summary>
	/// Allows to process path on image.
	/// </summary>
	/// <example>
	/// Shows how to process the path in image.
	/// <code>
	/// using Vintasoft.Imaging;
	/// using Vintasoft.Imaging.ImageProcessing;
	/// using Vintasoft.Imaging.ImageProcessing.ColorProcessing;
	/// using System.Drawing;
	/// using System.Drawing.Drawing2D;
	/// 
	/// public static void ProcessPath()
	/// {
	///     VintasoftImage image;
	///    using (Image sourceImage = new Bitmap("test.png"))
	///     {
	///         image = new VintasoftImage(sourceImage);
	///     }
	///
	///     // create the processing command which will be
	///     // applied to the path in the image
	///     BrightnessCommand brightness = new BrightnessCommand();
	///     brightness.Brightness = 50;
	///     
	///     // create the image processing pipeline
	///     ImageProcessingPipeline pipeline = new ImageProcessingPipeline(
	///         // process path
	///         new ProcessPathCommand(
	///             brightness,
	///             new GraphicsPath(
	///                 new PointF[] {
	///                 new PointF(100, 100),
	///                 new PointF(200, 200),
	///                 new PointF(300, 300)},
	///                 new byte[] {
	///                     (byte)PathPointType.Start,
	///                     (byte)PathPointType.Bezier3,
	///                     (byte)PathPointType.Bezier3
	///                 })));
	///
	///     // apply processing commands to the image
	///     pipeline.ExecuteInPlace(image);
	///     image.Save("result.png");
	/// }
	/// </code>
	/// </example>
	public class ProcessPathCommand : ProcessingCommandBase
	{
		#region Fields

		/// <summary>
		/// The run has three stages: crop, nested command and overlay. Each one moves progress by
		/// 100 / 3 = 33 in integer arithmetic, so the last stage ends at 99.
		/// </summary>
		int magicNumber = 3;

		/// <summary>
		/// Progress covered by finished stages, in steps of 33. localProgress holds the last value
		/// raised.
		/// </summary>
		int progress = 0;
		int localProgress = 0;

		bool stopped = false;

		ProcessingCommandBase _command;
		GraphicsPath _path;
		Matrix _pathTransform;
		bool _useAntiAliasing = true;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessPathCommand"/> class.
		/// </summary>
		public ProcessPathCommand()
			: base()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessPathCommand"/> class.
        /// </summary>
        /// <param name="command">The image processing command, which will be applied to path.</param>
        /// <param name="path">The path to process.</param>
        public ProcessPathCommand(ProcessingCommandBase command, GraphicsPath path)
            : base()
        {
            _command = command;
            _path = path;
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
                if (_command != null)
                    return string.Format(StringTable.GetProcessPathCommandNameFormat(), _command.Name);
                return StringTable.GetProcessPathCommandName();
            }
        }

		/// <summary>
		/// Gets or sets the image processing command, which will be applied to path.
		/// </summary>
		[Browsable(false)]
		public ProcessingCommandBase Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}

		/// <summary>
		/// Gets or sets the path for processing.
		/// </summary>
		[Browsable(false)]
		public GraphicsPath Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}

		/// <summary>
		/// Gets or sets the image user coordinates space transformation.
		/// </summary>
		[Browsable(false)]
		public Matrix PathTransform
		{
			get
			{
				return _pathTransform;
			}
			set
			{
				_pathTransform = value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether command uses the antialiasing drawing.
		/// Smoothing occurs when the system redraws the boundary of an image on the edge of a hard transition between two colors.
		/// The smoothing is done by blending the colors along such boundaries which produces a smoother appearance.
        /// </summary>
        [Description("Indicates whether command uses the antialiasing drawing.")]
        [DefaultValue(true)]
        public bool UseAntiAliasing
        {
            get
            {
                return _useAntiAliasing;
            }
            set
            {
                _useAntiAliasing = value;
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
            ProcessPathCommand command = new ProcessPathCommand();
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

			// The cast throws if the target is not a ProcessPathCommand.
			ProcessPathCommand pathCommand = (ProcessPathCommand)command;
			// The nested command, path and transform are cloned, not shared, so changing or
			// disposing them on one command does not affect the copy.
			if (Command != null)
				pathCommand.Command = (ProcessingCommandBase)(Command.Clone());

			if (Path != null)
				pathCommand.Path = (GraphicsPath)(Path.Clone());

			if (PathTransform != null)
				pathCommand.PathTransform = PathTransform.Clone();

            pathCommand.UseAntiAliasing = UseAntiAliasing;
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
			// Without a path or a nested command, the image is left unchanged.
			if (_path == null || _command == null)
				return false;

			progress = 0;
			localProgress = 0;
			stopped = false;

			RectangleF pathBounds;
			// Bounds are taken after the transform because the mask is drawn later with the same
			// transform, and both must place the path in the same image area.
			if (_pathTransform == null)
				pathBounds = _path.GetBounds();
			else
				pathBounds = _path.GetBounds(_pathTransform);

			Rectangle imageBounds = new Rectangle(0, 0, image.Width, image.Height);
			RectangleF intersection = RectangleF.Intersect(pathBounds, imageBounds);

			// The enclosing rectangle rounds the float intersection outward to whole pixels, which
			// can step past the image edge, so it is clipped to the image again.
			Rectangle cropRect = Rectangle.Intersect(GeometryHelper.GetEnclosingRectangle(intersection), imageBounds);

			// The nested command works on a copy cut to the path's bounding box, so its changes
			// stay inside that box.
			CropCommand cropCommand = new CropCommand(cropRect);
			cropCommand.IsNested = true;
			cropCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(_internalProgress);

			using (VintasoftImage target = cropCommand.Execute(image))
			{
				// If this check or the one after the nested command returns false, the source
				// image is untouched, because so far only the cropped copy has changed.
				if (!IncLocalProgress())
					return false;

				_command.IsNested = true;
				_command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(_internalProgress);
				if (!_command.ExecuteInPlace(target))
				{
					_command.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(_internalProgress);
					_command.IsNested = false;
					return false;
				}
				// The handler is detached from the caller's command, so later runs of that command
				// do not report into this one.
				_command.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(_internalProgress);
				_command.IsNested = false;

				if (!IncLocalProgress())
					return false;

				using (VintasoftImage mask = new VintasoftImage(cropRect.Width, cropRect.Height, PixelFormat.Bgr24))
				{
					using (Matrix clipTransform = new Matrix())
					{
						if (_pathTransform != null)
							clipTransform.Multiply(_pathTransform);

						// The shift is appended, so it runs after the path transform. With
						// cropRect at (100, 100), a path point mapped to image (150, 120) lands at
						// mask pixel (50, 20), which matches the cropped target.
						clipTransform.Translate(-cropRect.X, -cropRect.Y, MatrixOrder.Append);

						Graphics graphics = mask.OpenGraphics();
						graphics.Transform = clipTransform;

                        if (_useAntiAliasing)
                            graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        else
                            graphics.SmoothingMode = SmoothingMode.None;

						// The path area is filled white in the mask. With anti-aliasing, edge
						// pixels get intermediate values, which gives the soft border.
						graphics.FillPath(Brushes.White, _path);
						mask.CloseGraphics(true);
					}

					OverlayMaskedCommand overlayCommand = new OverlayMaskedCommand(target, mask);
					overlayCommand.IsNested = true;
                    overlayCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(_internalProgress);
					// The region limits the overlay to cropRect, the same area the target and mask
					// were taken from, so the three line up pixel for pixel.
					overlayCommand.RegionOfInterest = new RegionOfInterest(cropRect);
					overlayCommand.ExecuteInPlace(image);

					if (!IncLocalProgress())
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Handles the progress of the nested commands.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance, containing the event data.</param>
		void _internalProgress(object sender, ImageProcessingProgressEventArgs e)
		{
			// Nested progress fills one third on top of the finished stages. With progress 33 and
			// a nested report of 60, this gives 33 + 60 / 3 = 53. A value equal to the last one is
			// not raised again.
			if (progress + e.Progress / magicNumber != localProgress)
			{
				localProgress = progress + e.Progress / magicNumber;
				// Once a cancel is recorded in stopped, every later changed progress value is
				// cancelled too, and IncLocalProgress returns false.
				if (!RaiseProgress(localProgress, e.CanCancel) || stopped)
				{
					e.Cancel = true;
					stopped = true;
				}
			}
		}

		bool IncLocalProgress()
		{
			progress += 100 / magicNumber;
			return !stopped;
		}

		#endregion

	}

	#endregion

}
