using System;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Serial-writes image data line by line: the caller fills <see cref="LineBuffer"/> and calls
    /// <see cref="WriteLine"/>, which stores the line and counts it.
    /// </summary>
    public abstract class ImageDataWriter : IDisposable
    {

        byte[] _lineBuffer;

        int _lineLength;

        int _lineCount;

        /// <summary>
        /// Initializes a new instance of <see cref="ImageDataWriter"/> class.
        /// </summary>
        /// <param name="lineLength">The length of one line.</param>
        protected ImageDataWriter(int lineLength)
        {
            _lineLength = lineLength;
            _lineBuffer = new byte[lineLength];
        }

        /// <summary>
        /// Gets the buffer of the line that <see cref="WriteLine"/> writes.
        /// </summary>
        public byte[] LineBuffer
        {
            get
            {
                return _lineBuffer;
            }
        }

        /// <summary>
        /// Gets the length of one line.
        /// </summary>
        public int LineLength
        {
            get
            {
                return _lineLength;
            }
        }

        /// <summary>
        /// Gets the count of written lines.
        /// </summary>
        public int LineCount
        {
            get
            {
                return _lineCount;
            }
        }

        /// <summary>
        /// Writes the line from <see cref="LineBuffer"/> and increments <see cref="LineCount"/>.
        /// </summary>
        public abstract void WriteLine();

        /// <summary>
        /// Increments <see cref="LineCount"/>.
        /// </summary>
        protected void IncrementLineCount()
        {
            _lineCount++;
        }

        /// <summary>
        /// Releases all resources used by this writer.
        /// </summary>
        public abstract void Dispose();

    }
}
