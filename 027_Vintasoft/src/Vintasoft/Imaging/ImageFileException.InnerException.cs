using System;

namespace Vintasoft.Imaging
{
    public partial class ImageFileException
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileException"/> class with the exception that caused it.
        /// </summary>
        public ImageFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
