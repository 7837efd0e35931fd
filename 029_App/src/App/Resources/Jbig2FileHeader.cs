using System;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// The JBIG2 file header.
    /// </summary>
    internal sealed class Jbig2FileHeader : ImageFileBlock
    {
        #region Fields

        /// <summary>
        /// Specifies a values which describes JBIG2 file header.
        /// </summary>
        [Flags]
        internal enum FileFlags : byte
        {
            /// <summary>
            /// File is sequential organization.
            /// </summary>
            Sequential = (1 << 0),
            /// <summary>
            /// Number of pages in file is unknown.
            /// </summary>
            UnknownPageCount = (1 << 1),
        }

        /// <summary>
        /// Identification of JBIG2 header.
        /// </summary>
        private static string id = StringTable.DecodeString10();

        /// <summary>
        /// Array of flags.
        /// </summary>
        private FileFlags flags;
        /// <summary>
        /// Number of pages in the file.
        /// </summary>
        private int numberOfPages;
        /// <summary>
        /// Specifies whether the file is embedded stream without file header.
        /// </summary>
        private bool isEmbeddedStream;
        /// <summary>
        /// The length of header.
        /// </summary>
        private int headerLength;

        #endregion



		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2FileHeader"/> class.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        /// <param name="offset">Offset of this JBIG2 file header.</param>
        internal Jbig2FileHeader(ImageFileSource source, long offset) : base(source, offset)
        {
            // Parsing runs from the constructor, so a stream that is too short throws while the
            // header is being built.
            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2FileHeader"/> class.
        /// </summary>
        internal Jbig2FileHeader()
            : base(null, 0)
        {
        }
        #endregion



        #region Methods

        #region INTERNAL

        /// <summary>
        /// Returns a value indicating whether file is sequential.
        /// </summary>
        internal bool IsSequential()
        {
            // Bit 0 marks a sequential file.
            return ((flags & FileFlags.Sequential) != 0);
        }

        /// <summary>
        /// Returns a value indicating whether number of pages is unknown.
        /// </summary>
        internal bool HasUnknownPageCount()
        {
            // Bit 1 means no page count field follows the flags.
            return ((flags & FileFlags.UnknownPageCount) != 0);
        }

        /// <summary>
        /// Returns value of flags.
        /// </summary>
        internal FileFlags GetFlags()
        {
            // Only the flags held in memory are returned; reading the stream again needs a new
            // instance.
            return flags;
        }

        /// <summary>
        /// Sets value of flags.
        /// </summary>
        /// <param name="value">The flags.</param>
        internal void SetFlags(FileFlags value)
        {
            // Setting UnknownPageCount drops the page count field from the written header.
            flags = value;
        }

        /// <summary>
        /// Returns number of pages in the file.
        /// </summary>
        internal int GetPageCount()
        {
            // The value is 0 when the count is unknown, and 1 for an embedded stream.
            return numberOfPages;
        }

        /// <summary>
        /// Sets number of pages in the file.
        /// </summary>
        /// <param name="value">The number of pages.</param>
        internal void SetPageCount(int value)
        {
            // Only the low 32 bits are written, as an unsigned value.
            numberOfPages = value;
        }

        /// <summary>
        /// Returns a value indicating whether file is embedded stream.
        /// </summary>
        internal bool GetIsEmbeddedStream()
        {
            // This is true when the identification bytes did not match.
            return isEmbeddedStream;
        }

        /// <summary>
        /// Sets a value indicating whether file is embedded stream.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetIsEmbeddedStream(bool value)
        {
            // A stored flag only; writing is not affected by it here.
            isEmbeddedStream = value;
        }

        /// <summary>
        /// Returns the length of header.
        /// </summary>
        internal int GetHeaderLength()
        {
            // A stored length only; this class does not compute it.
            return headerLength;
        }

        /// <summary>
        /// Sets the length of header.
        /// </summary>
        /// <param name="value">The length.</param>
        internal void SetHeaderLength(int value)
        {
            // A stored length only.
            headerLength = value;
        }

        /// <summary>
        /// Determines whether the values of specified array of bytes is equal to
        /// identification of JBIG2 header.
        /// </summary>
        /// <param name="bytes">The array of bytes to check.</param>
        internal static bool MatchesSignature(byte[] bytes)
        {
            // for each byte in JBIG2 header id
            for (int i = 0; i < bytes.Length; i++)
            {
                // if byte are different
                if (bytes[i] != id[i])
                {
                    // stop, we do not have JBIG2 header
                    return false;
                }
            }
            // we have JBIG2 header
            return true;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Parses this instance.
        /// </summary>
        /// <exception cref="Jbig2DecoderException">Source is too short.</exception>
        protected override void Parse()
        {
            // if length of source stream is less than 9 bytes
            if (this.Source.Length < this.Offset + 9)
                // generate exception
                throw new Jbig2DecoderException(LevelCode.CorruptedSourceStream);

            // set position of file stream
            this.Source.Position = this.Offset;

            // read 8 bytes of identification
            byte[] id = this.Source.ReadBytes(8);

            // if current file does not contain JBIG2 header
            if (!MatchesSignature(id))
            {
                // Without a signature the stream is treated as a single sequential page with no
                // header; the position is reset so segments are read from the offset.
                isEmbeddedStream = true;
                // An embedded stream is treated as having exactly one page.
                numberOfPages = 1;
                // An embedded stream is treated as sequential.
                flags = FileFlags.Sequential;

                // The position goes back to the offset because the 8 bytes read were segment data,
                // not a header.
                this.Source.Position = this.Offset;
                // stream does not contain JBIG2 file header
                return;
            }

            // read flags
            flags = (FileFlags)this.Source.ReadByte();

            // initialize number of pages to 0
            numberOfPages = 0;

            // if number of pages is known
            if ((flags & FileFlags.UnknownPageCount) == 0)
            {
                // read number of pages
                numberOfPages = (int)this.Source.ReadUInt32();
            }
        }

        /// <summary>
        /// Writes the specified source.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        protected override void Write(ImageFileSource source)
        {
            // The header is built in full before anything is written to the source.
            byte[] id = GetBytes();
            source.WriteBytes(id);
        }

        /// <summary>
        /// Gets the array of bytes from this JBIG2 file header.
        /// </summary>
        private byte[] GetBytes()
        {
            // The header is 8 identification bytes, 1 flags byte, and 4 page count bytes when the
            // count is known, so 9 or 13 bytes.
            ByteWriter block = new ByteWriter();
            // add identification header
            block.Write(id, id.Length);
            // add flag
            block.WriteByte((byte)flags);

            // if number of pages is known
            if ((flags & FileFlags.UnknownPageCount) == 0)
                // add number of pages
                block.Write((uint)numberOfPages, 4);

            // The returned array holds the 9 or 13 header bytes.
            return block.ToArray();
        }
        #endregion

        #endregion
	}
}
