using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Result of <see cref="IsImageBlackWhiteCommand"/> command.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SimpleTypeConverter<IsImageBlackWhiteCommandResult>))]
    public class IsImageBlackWhiteCommandResult : ProcessingCommandResult
    {

        bool _isImageBlackWhite;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlackWhiteCommandResult"/> class.
        /// </summary>
        public IsImageBlackWhiteCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlackWhiteCommandResult"/> class.
        /// </summary>
        /// <param name="isImageBlackWhite">Indicates whether the image is black-white.</param>
        internal IsImageBlackWhiteCommandResult(bool isImageBlackWhite)
        {
            _isImageBlackWhite = isImageBlackWhite;
        }

        /// <summary>
        /// Gets a value indicating whether the image is black-white.
        /// </summary>
        [ReadOnly(true)]
        [Description("Indicates whether the image is black-white.")]
        public bool IsImageBlackWhite
        {
            get
            {
                return _isImageBlackWhite;
            }
        }

    }
}
