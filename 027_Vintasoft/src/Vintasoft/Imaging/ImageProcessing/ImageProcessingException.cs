using System;
using System.Runtime.Serialization;
using System.Globalization;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Represents an exception that is thrown during image processing.
    /// </summary>
    [Serializable]
    public class ImageProcessingException : Exception
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingException"/> class.
        /// </summary>
        public ImageProcessingException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingException"/> class
        /// with serialized information and context.
        /// </summary>
        /// <param name="serializationInfo">Serialization information.</param>
        /// <param name="context">Context.</param>
        protected ImageProcessingException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingException"/> 
        /// class with the specified error message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public ImageProcessingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingException"/> 
        /// class with the specified error message and reference to an inner exception.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">The exception that caused the this exception.</param>
        public ImageProcessingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The message comes from the error code and parameter name; codes not listed below give an
        /// empty message.
        /// </summary>
        internal ImageProcessingException(RestartState imageProcessingCommandErrorCode, string parameterName)
            : base(FormatException(imageProcessingCommandErrorCode, parameterName))
        {
        }

        internal ImageProcessingException(RestartState imageProcessingCommandErrorCode, string parameterName, PixelFormat pixelFormat)
            : base(FormatException(imageProcessingCommandErrorCode, parameterName, pixelFormat))
        {
        }

        internal ImageProcessingException(RestartState imageProcessingCommandErrorCode, string parameterName, Exception innerException)
            : base(FormatException(imageProcessingCommandErrorCode, parameterName), innerException)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Formatting uses the invariant culture so that the parameter name is inserted the same
        /// way whatever the thread culture.
        /// </summary>
        static string FormatException(RestartState imageProcessingCommandErrorCode, string parameterName)
        {
            switch (imageProcessingCommandErrorCode)
            {
                case RestartState.ParameterIsNull:
                    return string.Format(CultureInfo.InvariantCulture, ImagingGlobalization.ImageProcessingCommand_ParameterIsNull, parameterName);
                case RestartState.ParameterShouldBeGreaterThanZero:
                    return string.Format(CultureInfo.InvariantCulture, ImagingGlobalization.ImageProcessingCommand_ParameterShouldBeGreaterThanZero, parameterName);
                case RestartState.ParameterShouldBeEvenNumber:
                    return string.Format(CultureInfo.InvariantCulture, ImagingGlobalization.ImageProcessingCommand_ParameterShouldBeEvenNumber, parameterName);
                default:
                    // Codes that are not listed give an empty message rather than an exception.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the two pixel-format codes produce text here; every other code gives an empty
        /// message.
        /// </summary>
        static string FormatException(RestartState imageProcessingCommandErrorCode, string parameterName, PixelFormat pixelFormat)
        {
            switch (imageProcessingCommandErrorCode)
            {
                case RestartState.UnsupportedPixelFormat:
                    // The pixel format is added to the message by name, taken from its ToString
                    // value.
                    return string.Format(CultureInfo.InvariantCulture, ImagingGlobalization.ImageProcessingCommand_UnsupportedPixelFormat, parameterName, pixelFormat.ToString());
                case RestartState.UnsupportedIndexedPixelFormat:
                    return string.Format(CultureInfo.InvariantCulture, ImagingGlobalization.ImageProcessingCommand_UnsupportedIndexedPixelFormat, parameterName, pixelFormat.ToString());
                default:
                    return string.Empty;
            }
        }

        #endregion
    }

}
