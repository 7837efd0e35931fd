using System;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The exception thrown when a PDF document cannot be read or written.
    /// </summary>
    public class PdfException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfException"/> class.
        /// </summary>
        public PdfException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfException"/> class with a code.
        /// </summary>
        public PdfException(PdfExceptionCode code)
            : base(code.ToString())
        {
        }
    }
}
