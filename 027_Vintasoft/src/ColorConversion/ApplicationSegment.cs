namespace ColorConversion
{
    using System.IO;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// Base for one JPEG application (APPn) segment: the length field followed by the segment data.
    /// A segment read from a file keeps only the place of its data until the data is needed.
    /// </summary>
    internal class ApplicationSegment : JpegSegment
    {
        internal byte[] data;
        internal long dataOffset;
        internal int dataLength;
        internal bool isDataLoaded;

        internal ApplicationSegment(JpegMarker marker)
            : base(marker)
        {
            this.data = new byte[0];
            this.isDataLoaded = true;
        }

        internal ApplicationSegment(JpegMarker marker, byte[] data)
            : base(marker)
        {
            this.SetData(data);
        }

        internal ApplicationSegment(ImageFileSource source, JpegMarker marker)
            : base(source, marker)
        {
        }

        internal override int GetLength() =>
            2 + (this.isDataLoaded ? this.data.Length : this.dataLength);

        internal override void ReadHeader()
        {
            this.ReadContent();
        }

        /// <summary>
        /// Reads the length field and notes where the data is; the data itself is skipped.
        /// </summary>
        internal virtual void ReadContent()
        {
            this.length = this.source.ReadUInt16();
            this.dataOffset = this.source.Position;
            this.dataLength = this.length - 2;
            this.source.Position = this.dataOffset + this.dataLength;
        }

        /// <summary>
        /// Tells whether the length field of the segment lies in the stream.
        /// </summary>
        internal bool HasIdentifier(Stream stream) =>
            (stream != null) && stream.CanRead && (stream.Position + 2 <= stream.Length);

        internal virtual string GetIdentifier() =>
            string.Empty;

        internal virtual bool IsWritable() =>
            true;

        /// <summary>
        /// Reads the data of a segment that was read from a file.
        /// </summary>
        internal void LoadData()
        {
            if (this.isDataLoaded)
                return;
            long position = this.source.Position;
            this.source.Position = this.dataOffset;
            this.data = this.source.ReadBytes(this.dataLength);
            this.source.Position = position;
            this.isDataLoaded = true;
        }

        internal byte[] GetData()
        {
            this.LoadData();
            return this.data;
        }

        internal void SetData(byte[] value)
        {
            this.data = value ?? new byte[0];
            this.dataLength = this.data.Length;
            this.isDataLoaded = true;
        }
    }
}
