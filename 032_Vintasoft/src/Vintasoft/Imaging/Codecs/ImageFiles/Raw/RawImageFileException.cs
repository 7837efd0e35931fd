using System;

using RawInternal;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
    /// <summary>
    /// The exception that is thrown when a RAW image file cannot be read.
    /// </summary>
    public class RawImageFileException : Exception
    {
        internal RawImageFileException(RawStreamState state)
            : this(state, state.ToString())
        {
        }

        internal RawImageFileException(RawStreamState state, string message)
            : base(message)
        {
        }
    }
}
