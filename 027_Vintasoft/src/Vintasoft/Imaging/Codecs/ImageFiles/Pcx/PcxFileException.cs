using System;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Pcx
{
    /// <summary>
    /// The exception that is thrown when a PCX file has an invalid or unsupported format.
    /// </summary>
    [Serializable]
    public class PcxFileException : ImageFileException
    {
        internal PcxFileException()
            : base(null)
        {
        }
    }
}
