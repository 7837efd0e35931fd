using Vintasoft.Imaging.ImageRendering;

namespace ColorConversion
{
    /// <summary>
    /// Converts the intermediate images of a rendering task and passes them to a handler.
    /// </summary>
    internal class IntermediateImageForwarder
    {
        #region Fields

        ImageRenderer _renderer;

        ImageRenderingTask _task;

        float _scale;

        IntermediateImageCompletedDelegate _completedHandler;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateImageForwarder"/> class.
        /// </summary>
        /// <param name="renderer">The image renderer.</param>
        /// <param name="task">The rendering task.</param>
        /// <param name="scale">The value passed to the intermediate image conversion.</param>
        internal IntermediateImageForwarder(ImageRenderer renderer, ImageRenderingTask task, float scale)
        {
            _renderer = renderer;
            _task = task;
            _scale = scale;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Passes the request of the decoder to the rendering task; when the task wants the
        /// intermediate image, the image comes back through <see cref="OnIntermediateImageReady"/>
        /// to be converted first.
        /// </summary>
        internal void OnIntermediateImageRequest(object sender, IntermediateImageRequestEventArgs e)
        {
            _task.OnIntermediateImageRequested(sender, e);
            if (e.Cancel || e.IntermediateImageCompleted == null)
                return;
            _completedHandler = e.IntermediateImageCompleted;
            e.IntermediateImageCompleted = new IntermediateImageCompletedDelegate(OnIntermediateImageReady);
        }

        /// <summary>
        /// Converts the intermediate image and passes it to the handler.
        /// </summary>
        /// <param name="e">The intermediate image data.</param>
        private void OnIntermediateImageReady(IntermediateImageReadyEventArgs e)
        {
            // The conversion may return null, and in that case nothing is forwarded to the
            // handler.
            IntermediateImageReadyEventArgs convertedArgs = _renderer.ConvertIntermediateImage(_task, e, _scale);
            if (convertedArgs != null)
                _completedHandler(convertedArgs);
        }

        #endregion
    }
}
