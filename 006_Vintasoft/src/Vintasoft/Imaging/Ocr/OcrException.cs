using System;

namespace Vintasoft.Imaging.Ocr
{
	/// <summary>
    /// The exception that is thrown when OCR object throws an error.
	/// </summary>
    [Serializable]
    public class OcrException : Exception
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrException"/> class.
        /// </summary>
        public OcrException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OcrException(string message)
            : base(message)
        {
        }

        #endregion

    }
}
