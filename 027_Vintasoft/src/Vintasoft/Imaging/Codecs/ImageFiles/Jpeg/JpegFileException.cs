using System;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// The exception that is thrown when JPEG file data is damaged or not supported.
    /// </summary>
    [Serializable]
    public class JpegFileException : ImageFileException
    {
        internal JpegFileException()
            : base(null)
        {
        }

        internal JpegFileException(JpegSampleMode mode, string message)
            : base(message)
        {
        }
    }
}
