using System.IO;

namespace AnnotationSupport
{
    /// <summary>
    /// The state of a WANG annotation stream being read or written: the reader or writer and the
    /// integer format of the stream (0: 16-bit, 1: 32-bit Intel). Making a context reads or writes
    /// the 8-byte stream header (4 reserved bytes, the integer format).
    /// </summary>
    internal class RecordStreamContext
    {

        int _intFormat;

        /// <summary>
        /// Initializes a context for reading and reads the stream header.
        /// </summary>
        internal RecordStreamContext(BinaryReader reader)
        {
            reader.ReadInt32();
            _intFormat = reader.ReadInt32();
        }

        /// <summary>
        /// Initializes a context for writing and writes the stream header (32-bit format).
        /// </summary>
        internal RecordStreamContext(BinaryWriter writer)
        {
            _intFormat = 1;
            writer.Write(0);
            writer.Write(_intFormat);
        }

        /// <summary>
        /// Gets a value indicating whether the stream uses 32-bit integers.
        /// </summary>
        internal bool Is32Bit
        {
            get { return _intFormat != 0; }
        }

    }
}
