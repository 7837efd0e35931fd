namespace App
{
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// A codestream marker segment: a 2-byte marker, then (for segments with parameters) a 2-byte
    /// length that counts itself and the parameters. <see cref="Length"/> counts the marker too.
    /// </summary>
    internal abstract class Segment
    {
        #region Fields

        ImageFileSource _source;
        long _offset;
        long _length;
        NavigationKey _key;
        ParseContext _context;

        #endregion



        #region Constructors

        /// <summary>
        /// Reads a segment whose marker at <paramref name="offset"/> has just been read:
        /// reads the length field, then the parameters through <see cref="Parse"/>.
        /// </summary>
        internal Segment(ImageFileSource source, long offset, NavigationKey key, ParseContext context)
        {
            _source = source;
            _offset = offset;
            _key = key;
            _context = context;
            _length = 2 + source.ReadUInt16();
            Parse();
        }

        /// <summary>
        /// Creates a new segment, to be written.
        /// </summary>
        internal Segment(NavigationKey key, ParseContext context)
        {
            _key = key;
            _context = context;
        }

        #endregion



        #region Properties

        internal ImageFileSource Source
        {
            get { return _source; }
        }

        internal long Offset
        {
            get { return _offset; }
        }

        internal long Length
        {
            get { return _length; }
        }

        internal NavigationKey Key
        {
            get { return _key; }
        }

        #endregion



        #region Methods

        internal void SetLength(long length)
        {
            _length = length;
        }

        /// <summary>
        /// Writes the whole segment.
        /// </summary>
        internal void Save(ImageFileSource source)
        {
            Write(source);
        }

        /// <summary>
        /// Reads the segment's parameters, which follow its length field.
        /// </summary>
        protected virtual void Parse()
        {
        }

        /// <summary>
        /// Writes the segment's parameters.
        /// </summary>
        protected virtual void Write(ImageFileSource source)
        {
        }

        /// <summary>
        /// Writes the marker and the length field, and keeps the place where the segment now starts.
        /// </summary>
        protected void WriteLastWritTimeAndAddress(ImageFileSource source)
        {
            _offset = source.Position;
            source.WriteUInt16((ushort)_key);
            source.WriteUInt16((ushort)(_length - 2));
        }

        #endregion

    }
}
