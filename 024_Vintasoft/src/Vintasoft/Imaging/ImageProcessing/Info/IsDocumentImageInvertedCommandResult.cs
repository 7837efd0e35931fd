namespace Vintasoft.Imaging.ImageProcessing.Info
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Result of <see cref="Vintasoft.Imaging.ImageProcessing.IsDocumentImageInvertedCommand"/> command. 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<IsDocumentImageInvertedCommandResult>))]
    public class IsDocumentImageInvertedCommandResult : ProcessingCommandResult
    {
        #region Fields

        /// <summary>
        /// Both flags stay false unless set through the internal constructor, since the properties
        /// are read-only.
        /// </summary>
        bool _isDocumentImage;
        bool _isInverted;
        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IsDocumentImageInvertedCommandResult"/> class.
        /// </summary>
        public IsDocumentImageInvertedCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsDocumentImageInvertedCommandResult"/> class. 
        /// </summary>
        internal IsDocumentImageInvertedCommandResult(bool isDocumentImage, bool isInverted)
        {
            // The arguments come in the order isDocumentImage, isInverted; they are assigned here
            // in the reverse order, which has no effect on the result.
            _isInverted = isInverted;
            _isDocumentImage = isDocumentImage;
        }
        #endregion



        #region Properties        

        /// <summary>
        /// Indicates whether the image is document image.
        /// </summary>
        [ReadOnly(true)]
        [Description("Indicates whether the image is document image.")]
        public bool IsDocumentImage
        {
            // Marked read-only for the designer through the attribute, and no setter exists.
            get
            {
                return _isDocumentImage;
            }
        }

        /// <summary>
        /// Indicates whether the image is inverted.
        /// </summary>
        [ReadOnly(true)]
        [Description("Indicates whether the image is inverted.")]
        public bool IsImageInverted
        {
            get
            {
                return _isInverted;
            }
        }

        #endregion
    }
}
