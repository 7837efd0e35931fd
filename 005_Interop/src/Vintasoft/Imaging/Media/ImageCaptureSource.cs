namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;
    using System.IO;

    #endregion

    /// <summary>
    /// Takes images from an image capture device.
    /// </summary>
    /// <remarks>
    /// <see cref="CaptureAsync"/> asks the started device for its next image, which comes in
    /// <see cref="CaptureCompleted"/>; a request that the device cannot complete, e.g. because
    /// it is stopped, ends in <see cref="CaptureFailed"/>. Both events come on the device's thread.
    /// </remarks>
    public class ImageCaptureSource
    {

        #region Fields

        readonly ImageCaptureDevice _captureDevice;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCaptureSource"/> class.
        /// </summary>
        /// <param name="captureDevice">The device images are taken from.</param>
        public ImageCaptureSource(ImageCaptureDevice captureDevice)
        {
            _captureDevice = captureDevice;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the device images are taken from.
        /// </summary>
        public ImageCaptureDevice CaptureDevice
        {
            get
            {
                return _captureDevice;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Starts the device.
        /// </summary>
        public void Start()
        {
            _captureDevice.StartCapture();
        }

        /// <summary>
        /// Asks for the next image of the device.
        /// </summary>
        public void CaptureAsync()
        {
            _captureDevice.AddCaptureRequest(this);
        }

        /// <summary>
        /// Stops the device; requests that still wait fail.
        /// </summary>
        public void Stop()
        {
            _captureDevice.StopCapture();
        }

        /// <summary>
        /// Completes a request with a captured image.
        /// </summary>
        internal void SetImage(ImageCaptureCompletedEventArgs args)
        {
            EventHandler<ImageCaptureCompletedEventArgs> handler = CaptureCompleted;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Ends a request with an error.
        /// </summary>
        internal void SetError(Exception error)
        {
            EventHandler<ErrorEventArgs> handler = CaptureFailed;
            if (handler != null)
                handler(this, new ErrorEventArgs(error));
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when a requested image is captured.
        /// </summary>
        public event EventHandler<ImageCaptureCompletedEventArgs> CaptureCompleted;

        /// <summary>
        /// Occurs when a request cannot be completed.
        /// </summary>
        public event EventHandler<ErrorEventArgs> CaptureFailed;

        #endregion

    }
}
