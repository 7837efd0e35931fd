using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using ColorConversion;

using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageRendering;

namespace Vintasoft.Imaging.ImageRendering
{
	/// <summary>
	/// Represents an image rendering task, that describes how the image should be rendered.
	/// </summary>
	public class ImageRenderingTask
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageRenderingTask"/> class.
		/// </summary>
		/// <param name="sourceImageRect">Source rectangle.</param>
		/// <param name="scale">Scale factor.</param>
		protected ImageRenderingTask(RectangleF sourceImageRect, float scale)
			: this()
		{
			_sourceImageRect = sourceImageRect;
			_scale = scale;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageRenderingTask"/> class.
		/// </summary>
		/// <param name="sourceImageRect">Source rectangle.</param>
		/// <param name="destImageSize">Size of destination image.</param>
		protected ImageRenderingTask(RectangleF sourceImageRect, Size destImageSize)
			: this()
		{
			_sourceImageRect = sourceImageRect;
			_destImageSize = destImageSize;
			// A scale of -1 marks tasks sized by destination size rather than by scale factor.
			_scale = -1;
		}


		#region Fields

		Rectangle _changedRect = Rectangle.Empty;

		VintasoftImage _changedRectImage = null;

		int _currentProgressValue;

		DateTime _lastUpdateTime = DateTime.MinValue;

		int _maxProgressValue;

		int _minProgressValue;

		RectangleF _sourceImageRect = RectangleF.Empty;

		Rectangle _sourceImagePriorityRect = Rectangle.Empty;

		Rectangle _progressRect = Rectangle.Empty;

		float _progressScale = 1.0f;

		float _scale = 1;

		float _vectorRenderingQualityFactor = 1.0f;

		/// <summary>
		/// Size of destination image.
		/// </summary>
		Size _destImageSize = Size.Empty;

		/// <summary>
		/// Pixel format of destination image.
		/// </summary>
		PixelFormat _destImagePixelFormat = PixelFormat.Bgr24;

		/// <summary>
		/// Destination image.
		/// </summary>
		VintasoftImage _destImage = null;

		/// <summary>
		/// Number of decoding steps.
		/// </summary>
		int _decodingSteps = 0;

		int _maxThreads = ImagingEnvironment.MaxThreads;

		ThreadPriority _threadPriority = ThreadPriority.Normal;

		ImageRenderingQuality _renderingQuality = ImageRenderingQuality.High;

		bool _generateIntermediateImage = false;

		int _intermediateImageGenerateInterval = 200;

		bool _invokeIntermediateImageReadyEventInMainThread = false;

		bool _isProgressiveDecodingEnabled = false;

		ProgressiveDecodingMode _progressiveDecodingMode = ProgressiveDecodingMode.Fast;

		int _progressiveDecodingDepth = 1;

		int _progressiveDecodingScaleFactor = 4;

		ImageRenderingQuality _progressiveDecodingRenderingQuality = ImageRenderingQuality.Normal;


		/// <summary>
		/// Occurs when intermediate image is ready.
		/// </summary>
		EventHandler<IntermediateImageReadyEventArgs> _intermediateImageReady;

		/// <summary>
		/// Occurs when rendering progress is changed.
		/// </summary>
		EventHandler<ProgressEventArgs> _renderingProgress;

		/// <summary>
		/// Result is ready.
		/// </summary>
		EventHandler _taskFinished;

		/// <summary>
		/// Volatile because cancellation is set from event handlers and read by rendering threads.
		/// </summary>
		volatile bool _canceled = false;

		bool _finished = false;

		bool _convertDestImageToSourceFormat = false;

		#endregion


		#region Constructors

		ImageRenderingTask()
		{
			// Starting the timer at construction means the first intermediate image is throttled
			// by the interval like later ones.
			_lastUpdateTime = DateTime.Now;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets source region.
		/// </summary>		
		public RectangleF SourceImageRect
		{
			get
			{
				return _sourceImageRect;
			}
		}

		/// <summary>
		/// Gets or sets the priority rectangle of the source image (in pixels).
		/// </summary>
		/// <remarks>
		/// If value of this property is other than <see cref="Rectangle.Empty"/>,
		/// image rendering components scans pixels of this priority region at first,
		/// and then scans the remaining image region.
		/// <para>This property is useful if you want fast visualizing of the part of image.</para>
		/// </remarks>
		public Rectangle SourceImagePriorityRect
		{
			get
			{
				return _sourceImagePriorityRect;
			}

			set
			{
				_sourceImagePriorityRect = value;
			}
		}

		/// <summary>
		/// Gets scaling factor of destination image.
		/// </summary>
		public float Scale
		{
			get
			{

				return _scale;
			}
		}

		/// <summary>
		/// Gets or sets the vector graphics rendering quality factor.
		/// </summary>
		/// <remarks>
		/// This factor scales the quality of the vector graphics rendering. 
		/// </remarks>
		public float VectorRenderingQualityFactor
		{
			get
			{
				return _vectorRenderingQualityFactor;
			}

			set
			{
				// Values are clamped to the range 1 to 3 instead of being rejected.
				if (value < 1)
					value = 1;
				else if (value > 3)
					value = 3;

				_vectorRenderingQualityFactor = value;
			}
		}

		/// <summary>
		/// Gets a size of destination image.
		/// </summary>
		public Size DestImageSize
		{
			get
			{
				// Once a destination image exists its real size takes precedence over the
				// requested size.
				if (_destImage != null)
					return new Size(_destImage.Width, _destImage.Height);

				return _destImageSize;
			}
		}

		/// <summary>
		/// Gets or sets a pixel format of destination image.
		/// </summary>
		public PixelFormat DestImagePixelFormat
		{
			get
			{
				return _destImagePixelFormat;
			}

			set
			{
				// Only 24-bit, 32-bit and 32-bit with alpha BGR formats are accepted; any other
				// format throws.
				if (value != PixelFormat.Bgr24 && value != PixelFormat.Bgr32 && value != PixelFormat.Bgra32)
					throw new ArgumentException();

				_destImagePixelFormat = value;
			}
		}

		/// <summary>
		/// Gets destination image.
		/// </summary>
		public VintasoftImage DestImage
		{
			get
			{
				return _destImage;
			}
		}

		/// <summary>
		/// Gets or sets number of decoding steps.
		/// </summary>
		public int DecodingSteps
		{
			get
			{
				return _decodingSteps;
			}
			set
			{
				_decodingSteps = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of threads for image rendering.
		/// </summary>
		/// <value>
		/// Valid values are from 1 to Number of CPUs.
		/// <para><b>Default value</b> is Number of CPUs.</para>
		/// </value>
		public int MaxThreads
		{
			get
			{
				return _maxThreads;
			}

			set
			{
				// Out-of-range values are clamped to 1..ImagingEnvironment.MaxThreads instead of
				// throwing.
				if (value < 1)
					_maxThreads = 1;
				else if (value > ImagingEnvironment.MaxThreads)
					_maxThreads = ImagingEnvironment.MaxThreads;
				else
					_maxThreads = value;
			}
		}

		/// <summary>
		/// Gets or sets the thread priority.
		/// </summary>
		/// <value>
		/// A System.Threading.ThreadPriority value indicating the scheduling priority of a System.Threading.Thread. 
		/// <para>
		/// <b>Default value</b> is Normal.
		/// </para>
		/// </value>
		public ThreadPriority TaskThreadsPriority
		{
			get
			{
				return _threadPriority;
			}

			set
			{
				_threadPriority = value;
			}
		}

		/// <summary>
		/// Gets or sets the rendering quality of this image rendering task.
		/// </summary>
		public ImageRenderingQuality RenderingQuality
		{
			get
			{
				return _renderingQuality;
			}

			set
			{
				_renderingQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether method <b>OnIntermediateImageReady</b>
		/// should be called when an intermediate image is ready to draw.
		/// </summary>
		/// <remarks>
		/// This is useful for displaying an image during loading
		/// (it does not need to wait for the loading of the entire image).
		/// <para>If value of this property is True, <b>OnIntermediateImageReady</b> method is called if
		///  image is loaded by some time interval (see <see cref="IntermediateImageGenerateInterval"/> property).</para>
		///  <para>If value of this property is True, initial image redering speed is decreased.</para>
		/// </remarks>
		public bool NeedGenerateIntermediateImage
		{
			get
			{
				return _generateIntermediateImage;
			}

			set
			{
				_generateIntermediateImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum interval (in milliseconds) between invoking of
		/// <b>OnIntermediateImageReady</b> method.
		/// </summary>
		public int IntermediateImageGenerateInterval
		{
			get
			{
				return _intermediateImageGenerateInterval;
			}

			set
			{
				_intermediateImageGenerateInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether need to call the <b>OnIntermediateImageReady</b>
		/// method in thread, where image rendering started.
		/// If value of this property is False, the <b>OnIntermediateImageReady</b>
		/// method is called from current rendering thread.
		/// </summary>
		/// <remarks>
		/// If an intermediate image is needed for UI and image
		/// rendering is working in a separate thread, this is need to check value of this property to 
		/// avoid many code of invokers of UI.
		/// </remarks>
		public bool InvokeIntermediateImageReadyEventInMainThread
		{
			get
			{
				return _invokeIntermediateImageReadyEventInMainThread;
			}
			set
			{
				_invokeIntermediateImageReadyEventInMainThread = value;
			}
		}

		/// <summary>
		/// Gets value indicating whether the <see cref="ImageRenderingTask"/> should render
		/// intermediate progressive JPEG images.
		/// </summary>
		public bool IsProgressiveDecodingEnabled
		{
			get
			{
				// Progressive decoding is reported as enabled only when intermediate images are
				// also generated.
				return (_isProgressiveDecodingEnabled && _generateIntermediateImage);
			}
			set
			{
				_isProgressiveDecodingEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets decoding mode, that is used in progressive JPEG image decoding.
		/// The value is a member of the Vintasoft.Imaging.ImageRendering.ProgressiveDecodingMode enumeration.
		/// </summary>
		public ProgressiveDecodingMode ProgressiveDecodingMode
		{
			get
			{
				return _progressiveDecodingMode;
			}

			set
			{
				_progressiveDecodingMode = value;
			}
		}

		/// <summary>
		/// Gets or sets depth of progressive scans that will be decode.
		/// Depth of 0 signifies the decoding of all progressive scans.
		/// </summary>
		public int ProgressiveDecodingDepth
		{
			get
			{
				return _progressiveDecodingDepth;
			}

			set
			{
				if (value < 0)
					_progressiveDecodingDepth = 0;
				else
					_progressiveDecodingDepth = value;
			}
		}

		/// <summary>
		/// Gets or sets a scale factor of progressive JPEG
		/// image that generated during progressive JPEG decoding.
		/// </summary>
		public int ProgressiveDecodingScaleFactor
		{
			get
			{
				return _progressiveDecodingScaleFactor;
			}

			set
			{
				// Values below 2 are raised to 2.
				if (value < 2)
					_progressiveDecodingScaleFactor = 2;
				else
					_progressiveDecodingScaleFactor = value;
			}
		}

		/// <summary>
		/// Gets or sets a rendering quality, that will be used in progressive JPEG decoding.
		/// This property cannot be equal to <b>ImageRenderingQuality.High</b> value.
		/// </summary>
		public ImageRenderingQuality ProgressiveDecodingRenderingQuality
		{
			get
			{
				return _progressiveDecodingRenderingQuality;
			}

			set
			{
				// High quality is replaced by Normal, so this property never holds High.
				if (value == ImageRenderingQuality.High)
					value = ImageRenderingQuality.Normal;

				_progressiveDecodingRenderingQuality = value;
			}
		}

		/// <summary>
		/// Gets value indicating whether the rendering of task is cancelled.
		/// </summary>
		public bool IsCanceled
		{
			get
			{
				return _canceled;
			}
		}

		/// <summary>
		/// Gets value indicating whether the rendering task is completely finished.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				return _finished;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether the <b>DestImage</b> should be converted to source format,
		/// after all image rendering tasks are finished.
		/// </summary>
		public bool ConvertDestImageToSourceFormat
		{
			get
			{
				return _convertDestImageToSourceFormat;
			}
			set
			{
				_convertDestImageToSourceFormat = value;
			}
		}

		#endregion


		#region Methods

		#region Static

		/// <summary>
		/// Creates an image rendering task, that describes how the image should be displayed as a thumbnail.
		/// </summary>
		/// <param name="size">Size of the destination image.</param>
		/// <returns>Returns the image rendering task, that describes how the image should be displayed as a thumbnail.</returns>
		public static ImageRenderingTask CreateThumbnail(Size size)
		{
			return new ImageRenderingTask(RectangleF.Empty, size);
		}

		/// <summary>
		/// Creates an image rendering task, that describes how the image should be scaled.
		/// </summary>
		/// <param name="scale">Scale factor.</param>
		/// <returns>Image rendering task, that describes how the image should be scaled.</returns>
		public static ImageRenderingTask CreateScaledImage(float scale)
		{
			return new ImageRenderingTask(RectangleF.Empty, scale);
		}

		/// <summary>
		/// Creates an image rendering task, that describes how the part of the image should be displayed.
		/// </summary>
		/// <param name="sourceImageRegion">Region of the source image.</param>
		/// <returns>Image rendering task, that describes how
		/// the part of the image should be displayed</returns>
		public static ImageRenderingTask CreateImageRegion(RectangleF sourceImageRegion)
		{
			return CreateImageRegion(sourceImageRegion, 1.0f);
		}

		/// <summary>
		/// Creates an image rendering task, that describes how the part of the image should be scaled and displayed.
		/// </summary>
		/// <param name="sourceImageRegion">Region of the source image.</param>
		/// <param name="scale">Scale factor.</param>
		/// <returns>Image rendering task, that describes how
		/// the part of the image should be scaled and displayed.</returns>
		public static ImageRenderingTask CreateImageRegion(RectangleF sourceImageRegion, float scale)
		{
			return new ImageRenderingTask(sourceImageRegion, scale);
		}

		/// <summary>
		/// Creates an image rendering task, that describes how the part of the image should be scaled and displayed.
		/// </summary>
		/// <param name="sourceImageRegion">Region of the source image.</param>
		/// <param name="destImageSize">Destination image size.</param>
		/// <returns>Image rendering task, that describes how
		/// the part of the image should be scaled and displayed.</returns>
		public static ImageRenderingTask CreateImageRegion(RectangleF sourceImageRegion, Size destImageSize)
		{
			return new ImageRenderingTask(sourceImageRegion, destImageSize);
		}

		#endregion

		/// <summary>
		/// Cancels image rendering.
		/// </summary>
		public void CancelRendering()
		{
			_canceled = true;
		}

		#region PROTECTED

		/// <summary>
		/// Raises the <b>OnIntermediateImageReady</b> event.
		/// </summary>
		/// <param name="e">A <see cref="IntermediateImageReadyEventArgs"/> that contains the event data.</param>
		protected virtual void OnIntermediateImageReady(IntermediateImageReadyEventArgs e)
		{
			// get result image and changed rectangle on source image
			IntermediateImageReadyEventArgs args;
			if (_changedRectImage != null)
			{
				// A pending merged update is folded into this one so no changed area held back by
				// throttling is lost.
				Rectangle changedRectOnSourceImage = Rectangle.Union(_changedRect, e.ChangedRectOnSourceImage);
				args = new IntermediateImageReadyEventArgs(e.Image, changedRectOnSourceImage);

				_changedRect = Rectangle.Empty;
				_changedRectImage = null;
			}
			else
			{
				args = e;
			}
			// Any delivered image restarts the throttling interval.
			_lastUpdateTime = DateTime.Now;

			if (_intermediateImageReady != null)
			{
				_intermediateImageReady(this, args);

				// if cancel image rendering
				if (args.Cancel)
				{
					// Cancellation requested on the substituted arguments is copied back to the
					// caller's arguments.
					e.Cancel = true;
					_canceled = true;
				}
			}
		}

		/// <summary>
		/// Raises the <b>OnIntermediateImageReady</b> event.
		/// </summary>
		/// <param name="e">A <see cref="IntermediateImageReadyEventArgs"/> that contains the event data.</param>
		void OnIntermediateImageReadyOptimized(IntermediateImageReadyEventArgs e)
		{
			if (_intermediateImageReady != null)
			{
				// A pending update for a different image must be delivered before this one, since
				// the merged rectangle applies only to the image it was collected for.
				if (_changedRectImage != null &&
					!System.Object.ReferenceEquals(e.Image, _changedRectImage))
				{
					OnIntermediateImageReady(new IntermediateImageReadyEventArgs(_changedRectImage, _changedRect));

					_changedRect = Rectangle.Empty;
					_changedRectImage = null;
				}

				// enough of time passed after last updating
				if ((DateTime.Now - _lastUpdateTime).TotalMilliseconds > _intermediateImageGenerateInterval)
				{
					OnIntermediateImageReady(e);
				}
				else
				{
					// Within the interval the update is only stored and its rectangle merged; it
					// is delivered later by the next update past the interval or by
					// OnTaskFinished.
					_changedRectImage = e.Image;

					if (_changedRect.IsEmpty)
						_changedRect = e.ChangedRectOnSourceImage;
					else
						_changedRect = Rectangle.Union(_changedRect, e.ChangedRectOnSourceImage);
				}
			}
		}

		/// <summary>
		/// Raises the <b>OnRenderingProgress</b> event.
		/// </summary>
		/// <param name="e">A <see cref="ProgressEventArgs"/> that contains the event data.</param>
		protected virtual void OnRenderingProgress(ProgressEventArgs e)
		{
			_currentProgressValue = e.Progress;
			if (_renderingProgress != null)
				_renderingProgress(this, e);

			// if cancel image rendering
			if (e.Cancel)
				_canceled = true;
		}

		/// <summary>
		/// Raises the <b>TaskFinished</b> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnTaskFinished(EventArgs e)
		{
			// Delivers any update still held back by throttling before announcing the end of the
			// task.
			if (_changedRectImage != null)
			{
				OnIntermediateImageReady(new IntermediateImageReadyEventArgs(_changedRectImage, _changedRect));

				_changedRect = Rectangle.Empty;
				_changedRectImage = null;
			}

			if (_taskFinished != null)
			{
				_taskFinished(this, e);
			}
		}

		#endregion //PROTECTED

		#region INTERNAL

		/// <summary>
		/// Sets the destination image.
		/// </summary>
		/// <param name="image">Destination image.</param>
		internal void SetDestImage(VintasoftImage image)
		{
			_destImage = image;
		}

		/// <summary>
		/// Sets the destination image and invokes an intermediate image creation event.
		/// </summary>
		/// <param name="image">Destination image.</param>
		/// <param name="changedRectOnSourceImage">Changed rect on source image.</param>
		/// <remarks>
		/// Returns value indicating whether image rendering can be continued.
		/// </remarks>
		internal bool ReportIntermediateImage(VintasoftImage image, Rectangle changedRectOnSourceImage)
		{
			if (NeedGenerateIntermediateImage)
			{
				// The destination image is replaced only when intermediate images are wanted.
				_destImage = image;

				IntermediateImageReadyEventArgs e =
					new IntermediateImageReadyEventArgs(image, changedRectOnSourceImage);
				OnIntermediateImageReady(e);
				if (e.Cancel)
				{
					_canceled = true;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the destination image and invokes an intermediate image creation event.
		/// </summary>
		/// <param name="image">Destination image.</param>
		/// <remarks>
		/// Returns value indicating whether image rendering can be continued.
		/// </remarks>
		internal bool ReportImageReady(VintasoftImage image)
		{
			if (image == null)
			{
				// A null image is treated as a cancelled rendering.
				_canceled = true;
				return false;
			}

			if (NeedGenerateIntermediateImage)
				return ReportIntermediateImage(image, new Rectangle(0, 0, image.Width, image.Height));

			return true;
		}

		/// <summary>
		/// Shows that rendering task is completely finished.
		/// </summary>
		/// <param name="image">Result image.</param>
		internal void CompleteTask(VintasoftImage image)
		{
			// The result image and the finished flag are set before TaskFinished is raised so
			// handlers see the final state.
			_destImage = image;
			_finished = true;
			OnTaskFinished(EventArgs.Empty);
		}

		/// <summary>
		/// Raises the <b>Progress</b> event.
		/// </summary>
		/// <param name="e">A <see cref="ProgressEventArgs"/> that contains the event data.</param>
		internal void ReportProgress(ProgressEventArgs e)
		{
			// Once cancelled, later progress reports are not raised and are marked cancelled at
			// once.
			if (_canceled)
			{
				e.Cancel = true;
			}
			else
			{
				OnRenderingProgress(e);
				// if cancel is possible
				if (e.Cancel && e.CanCancel)
					_canceled = true;
			}
		}

		/// <summary>
		/// Sets the size of destination image.
		/// </summary>
		/// <param name="size">Destination image size.</param>
		internal void SetDestSize(Size size)
		{
			_destImageSize = size;
		}

		/// <summary>
		/// Sets the progress interval.
		/// </summary>
		/// <param name="minProgress">Minimal progress value.</param>
		/// <param name="maxProgress">Maximal progress value.</param>
		internal void SetProgressRange(int minProgress, int maxProgress)
		{
			_minProgressValue = minProgress;
			_maxProgressValue = maxProgress;
		}

		/// <summary>
		/// Raises the <b>RenderingProgress</b> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="ProgressEventArgs"/> that contains the event data.</param>
		internal void OnInnerProgress(object sender, ProgressEventArgs e)
		{
			if (_canceled)
			{
				e.Cancel = true;
			}
			else
			{
				// Maps the inner 0..100 progress into this task's range; with range 20..60, inner
				// progress 50 gives 20 + 0.5 * 40 = 40.
				int progress = (int)Math.Round(_minProgressValue + ((double)e.Progress / 100 * (_maxProgressValue - _minProgressValue)));

				ProgressEventArgs args = new ProgressEventArgs(
					progress,
					e.CanCancel);

				OnRenderingProgress(args);

				// if cancel is possible
				if (args.Cancel)
				{
					_canceled = true;
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Raises the <b>IntermediateImageRequest</b> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="IntermediateImageRequestEventArgs"/> that contains the event data.</param>
		internal void OnIntermediateImageRequested(object sender, IntermediateImageRequestEventArgs e)
		{
			if (NeedGenerateIntermediateImage)
			{
				// Re-raises the current progress so handlers get a chance to cancel before an
				// intermediate image is produced.
				ProgressEventArgs args = new ProgressEventArgs(_currentProgressValue, true);
				OnRenderingProgress(args);
				if (args.Cancel)
				{
					_canceled = true;
					e.Cancel = true;
					return;
				}

				// enough of time passed after last updating
				if ((DateTime.Now - _lastUpdateTime).TotalMilliseconds > _intermediateImageGenerateInterval)
					e.IntermediateImageCompleted = new IntermediateImageCompletedDelegate(OnIntermediateImageReadyOptimized);
			}
		}

		/// <summary>
		/// Sets the scaling factor of destination image.
		/// </summary>
		/// <param name="scale">Scale factor.</param>
		internal void SetScale(float scale)
		{
			_scale = scale;
		}

		/// <summary>
		/// Gets the scale factor.
		/// </summary>
		internal float GetScaleFactor()
		{
			return _progressScale;
		}

		/// <summary>
		/// Sets the scale factor.
		/// </summary>
		/// <param name="value">Scale factor.</param>
		internal void SetScaleFactor(float value)
		{
			_progressScale = value;
		}

		/// <summary>
		/// Gets the image region.
		/// </summary>
		internal Rectangle GetImageRegion()
		{
			return _progressRect;
		}

		/// <summary>
		/// Sets the image region.
		/// </summary>
		/// <param name="value">Image region.</param>
		internal void SetImageRegion(Rectangle value)
		{
			_progressRect = value;
		}

        /// <summary>
        /// Gets value indicating whether the <see cref="RenderingProgress"/> event has handlers.
        /// </summary>
        internal bool HasRenderingProgressListeners()
        {
            return (_renderingProgress != null);
        }

		#endregion //INTERNAL

		#endregion


		#region Events

		/// <summary>
		/// Creates intermediate image of rendering.
		/// This event is raised if <see cref="NeedGenerateIntermediateImage"/>
		/// is true and rendered region is changed.
		/// </summary>
		public event EventHandler<IntermediateImageReadyEventArgs> IntermediateImageReady
		{
			add
			{
				EventHandler<IntermediateImageReadyEventArgs> intermediateImageReady = this._intermediateImageReady;
				EventHandler<IntermediateImageReadyEventArgs> comparand;
				do
				{
					comparand = intermediateImageReady;
					EventHandler<IntermediateImageReadyEventArgs> value2 = (EventHandler<IntermediateImageReadyEventArgs>)Delegate.Combine(comparand, value);
					// Lock-free add: the combined delegate is stored only if no other thread
					// changed the field meanwhile; otherwise the loop retries with the newer
					// value.
					intermediateImageReady = Interlocked.CompareExchange<EventHandler<IntermediateImageReadyEventArgs>>(ref this._intermediateImageReady, value2, comparand);
				}
				while (intermediateImageReady != (object)comparand);
			}

			remove
			{
				EventHandler<IntermediateImageReadyEventArgs> intermediateImageReady = this._intermediateImageReady;
				EventHandler<IntermediateImageReadyEventArgs> comparand;
				do
				{
					comparand = intermediateImageReady;
					EventHandler<IntermediateImageReadyEventArgs> value2 = (EventHandler<IntermediateImageReadyEventArgs>)Delegate.Remove(comparand, value);
					intermediateImageReady = Interlocked.CompareExchange<EventHandler<IntermediateImageReadyEventArgs>>(ref this._intermediateImageReady, value2, comparand);
				}
				while (intermediateImageReady != (object)comparand);
			}
		}

		/// <summary>
		/// Indicates that rendering progress is changed.
		/// </summary>
		public event EventHandler<ProgressEventArgs> RenderingProgress
		{
			add
			{
				EventHandler<ProgressEventArgs> renderingProgress = this._renderingProgress;
				EventHandler<ProgressEventArgs> comparand;
				do
				{
					comparand = renderingProgress;
					EventHandler<ProgressEventArgs> value2 = (EventHandler<ProgressEventArgs>)Delegate.Combine(comparand, value);
					renderingProgress = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this._renderingProgress, value2, comparand);
				}
				while (renderingProgress != (object)comparand);
			}

			remove
			{
				EventHandler<ProgressEventArgs> renderingProgress = this._renderingProgress;
				EventHandler<ProgressEventArgs> comparand;
				do
				{
					comparand = renderingProgress;
					EventHandler<ProgressEventArgs> value2 = (EventHandler<ProgressEventArgs>)Delegate.Remove(comparand, value);
					renderingProgress = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref this._renderingProgress, value2, comparand);
				}
				while (renderingProgress != (object)comparand);
			}
		}

		/// <summary>
		/// Result of task is completed.
		/// </summary>
		public event EventHandler TaskFinished
		{
			add
			{
				EventHandler taskFinished = this._taskFinished;
				EventHandler comparand;
				do
				{
					comparand = taskFinished;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					taskFinished = Interlocked.CompareExchange<EventHandler>(ref this._taskFinished, value2, comparand);
				}
				while (taskFinished != (object)comparand);
			}

			remove
			{
				EventHandler taskFinished = this._taskFinished;
				EventHandler comparand;
				do
				{
					comparand = taskFinished;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					taskFinished = Interlocked.CompareExchange<EventHandler>(ref this._taskFinished, value2, comparand);
				}
				while (taskFinished != (object)comparand);
			}
		}

		#endregion
	}
}
