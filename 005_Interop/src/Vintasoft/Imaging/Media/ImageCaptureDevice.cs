namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    #endregion

    /// <summary>
    /// A device that captures images, e.g. a camera.
    /// </summary>
    /// <remarks>
    /// Images are taken through an <see cref="ImageCaptureSource"/>: its requests wait in
    /// <see cref="CaptureQueue"/>, and the device completes them with the next image it receives.
    /// </remarks>
    public abstract class ImageCaptureDevice
    {

        #region Fields

        /// <summary>
        /// The requests that wait for an image; the device and its sources lock on it.
        /// </summary>
        readonly Queue<ImageCaptureSource> _captureQueue = new Queue<ImageCaptureSource>();

        ImageCaptureState _captureState = ImageCaptureState.Stopped;

        ImageCaptureFormat _desiredFormat;

        #endregion



        #region Properties

        /// <summary>
        /// Gets a name that identifies this device.
        /// </summary>
        public abstract string FriendlyName { get; }

        /// <summary>
        /// Gets the image formats supported by this device.
        /// </summary>
        public abstract ReadOnlyCollection<ImageCaptureFormat> SupportedFormats { get; }

        /// <summary>
        /// Gets or sets the format in which the device captures from its next start;
        /// <b>null</b> keeps the device's own format.
        /// </summary>
        public ImageCaptureFormat DesiredFormat
        {
            get
            {
                return _desiredFormat;
            }
            set
            {
                _desiredFormat = value;
            }
        }

        /// <summary>
        /// Gets the capture state of this device.
        /// </summary>
        public ImageCaptureState CaptureState
        {
            get
            {
                return _captureState;
            }
        }

        /// <summary>
        /// Gets the requests that wait for an image.
        /// </summary>
        protected Queue<ImageCaptureSource> CaptureQueue
        {
            get
            {
                return _captureQueue;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Shows the device's own dialog with its properties.
        /// </summary>
        public abstract void ShowPropertiesDialog();

        /// <summary>
        /// Starts the device.
        /// </summary>
        protected abstract void Start();

        /// <summary>
        /// Stops the device and fails the requests that still wait.
        /// </summary>
        protected abstract void Stop();

        /// <summary>
        /// Sets the capture state of this device.
        /// </summary>
        protected void SetCaptureState(ImageCaptureState state)
        {
            _captureState = state;
        }

        /// <summary>
        /// Starts the device unless it is started.
        /// </summary>
        internal void StartCapture()
        {
            if (_captureState != ImageCaptureState.Started)
                Start();
        }

        /// <summary>
        /// Stops the device.
        /// </summary>
        internal void StopCapture()
        {
            Stop();
        }

        /// <summary>
        /// Queues a request for the next image.
        /// </summary>
        internal void AddCaptureRequest(ImageCaptureSource source)
        {
            lock (_captureQueue)
                _captureQueue.Enqueue(source);
        }

        #endregion

    }
}
