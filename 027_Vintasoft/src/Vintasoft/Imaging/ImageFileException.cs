using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// The exception that is thrown when an image file can not be read or written.
    /// </summary>
    [Serializable]
    public partial class ImageFileException : Exception
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileException"/> class.
        /// </summary>
        public ImageFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileException"/> class with serialized data.
        /// </summary>
        protected ImageFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
