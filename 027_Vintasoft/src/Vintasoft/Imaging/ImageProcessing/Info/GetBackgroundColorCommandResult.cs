using System;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// The result of "<see cref="Vintasoft.Imaging.ImageProcessing.Info.GetBackgroundColorCommand"/>" image processing command.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<GetBackgroundColorCommandResult>))]
    public class GetBackgroundColorCommandResult : Vintasoft.Imaging.ImageProcessing.ProcessingCommandResult
    {

        #region Fields

        /// <summary>
        /// Fields are set only by the internal constructor; the public one leaves them at default
        /// values, with not-found, an empty colour and index 0.
        /// </summary>
        System.Drawing.Color backgroundColor;
        byte backgroundColorIndex;
        bool isBackgroundColorFound;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBackgroundColorCommandResult"/> class.
        /// </summary>
        public GetBackgroundColorCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBackgroundColorCommandResult"/> class.
        /// </summary>
        /// <param name="isBackgroundColorFound">Indicates whether the background color is found.</param>
        /// <param name="backgroundColor">Background color of the image.</param>
        /// <param name="backgroundColorIndex">Index of the background color if the image is a palette image.</param>
        internal GetBackgroundColorCommandResult(bool isBackgroundColorFound, System.Drawing.Color backgroundColor, byte backgroundColorIndex)
        {
            // The flag is stored apart from the colour, so callers should check
            // IsBackgroundColorFound before using the colour or index.
            this.isBackgroundColorFound = isBackgroundColorFound;
            this.backgroundColor = backgroundColor;
            // The index is meaningful only for palette images; for other images it holds whatever
            // the caller passed.
            this.backgroundColorIndex = backgroundColorIndex;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Indicates whether the background color is found.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Indicates whether the background color is found.")]
        public bool IsBackgroundColorFound
        {
            get
            {
                return isBackgroundColorFound;
            }
        }

        /// <summary>
        /// Background color of the image.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Background color of the image.")]
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
        }

        /// <summary>
        /// Index of the background color if the image is a palette image.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Index of the background color if the image is a palette image.")]
        public byte BackgroundColorIndex
        {
            get
            {
                return backgroundColorIndex;
            }
        }

        #endregion

    }
}
