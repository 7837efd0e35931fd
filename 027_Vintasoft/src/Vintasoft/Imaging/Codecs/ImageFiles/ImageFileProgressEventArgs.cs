namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    #region For IxbevelSoft Help

    /// <summary>
    /// Provides data for the <see cref="ImageFileCodec.ProgressChanged"/> event.
    /// </summary>
    #endregion
    public sealed class ImageFileProgressEventArgs : ProgressEventArgs
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        ImageFileAction _action;

        #endregion



        #region Constructors

        #region For IxbevelSoft Help

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileProgressEventArgs"/> class.
        /// </summary>
        /// <param name="action">The <see cref="ImageFileAction"/>.</param>
        /// <param name="progress">The progress of image file processing, in percents.</param>
        /// <param name="canCancel">Indicates whether processing of the image file can be canceled.</param>
        #endregion
        public ImageFileProgressEventArgs(ImageFileAction action,
            int progress, bool canCancel)
            : base(progress, canCancel)
        {
            _action = action;
        }

        #endregion



        #region Properties

        #region For IxbevelSoft Help

        /// <summary>
        /// Gets the <see cref="ImageFileAction"/>,
        /// which is executed by the image file codec.
        /// </summary>
        #endregion
        public ImageFileAction Action
        {
            get
            {
                return _action;
            }
        }

        #endregion
    }
}
