namespace ColorConversion
{
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// Frame header segment (SOFn, and DHP which has the same layout): sample precision, image size
    /// and, for each component, its id, sampling factors and quantization table.
    /// </summary>
    internal class SegmentBase : JpegSegment
    {
        internal byte precision;
        internal int height;
        internal int width;
        internal byte[] componentIds;
        internal byte[] horizontalFactors;
        internal byte[] verticalFactors;
        internal byte[] quantizationTableIds;

        internal SegmentBase(ImageFileSource source, JpegMarker marker)
            : base(source, marker)
        {
        }

        /// <summary>
        /// A frame header to be written; the caller sets its fields.
        /// </summary>
        internal SegmentBase(JpegMarker marker)
            : base(marker)
        {
        }

        internal override int ExpectedLength =>
            8 + 3 * this.componentIds.Length;

        internal override void ReadHeader()
        {
            base.ReadHeader();
            this.precision = this.source.ReadByte();
            this.height = this.source.ReadUInt16();
            this.width = this.source.ReadUInt16();
            int count = this.source.ReadByte();
            this.componentIds = new byte[count];
            this.horizontalFactors = new byte[count];
            this.verticalFactors = new byte[count];
            this.quantizationTableIds = new byte[count];
            for (int i = 0; i < count; i++)
            {
                this.componentIds[i] = this.source.ReadByte();
                byte factors = this.source.ReadByte();
                this.horizontalFactors[i] = (byte)(factors >> 4);
                this.verticalFactors[i] = (byte)(factors & 0xF);
                this.quantizationTableIds[i] = this.source.ReadByte();
            }
        }

        /// <summary>
        /// The largest horizontal sampling factor of the components (Hmax, ITU-T T.81 A.1.1).
        /// </summary>
        internal int GetMaxHorizontalFactor()
        {
            int max = 0;
            foreach (byte factor in this.horizontalFactors)
                max = System.Math.Max(max, factor);
            return max;
        }

        /// <summary>
        /// The largest vertical sampling factor of the components (Vmax).
        /// </summary>
        internal int GetMaxVerticalFactor()
        {
            int max = 0;
            foreach (byte factor in this.verticalFactors)
                max = System.Math.Max(max, factor);
            return max;
        }

        internal override bool IsValid() =>
            (this.length == this.ExpectedLength) && (this.componentIds.Length > 0);

        internal override int GetLength() =>
            this.ExpectedLength;

        /// <summary>
        /// Writes the segment in the order ReadHeader reads it.
        /// </summary>
        internal override void Write(ImageFileSource target)
        {
            base.Write(target);
            target.WriteByte(this.precision);
            target.WriteUInt16((ushort)this.height);
            target.WriteUInt16((ushort)this.width);
            target.WriteByte((byte)this.componentIds.Length);
            for (int i = 0; i < this.componentIds.Length; i++)
            {
                target.WriteByte(this.componentIds[i]);
                target.WriteByte((byte)((this.horizontalFactors[i] << 4) | this.verticalFactors[i]));
                target.WriteByte(this.quantizationTableIds[i]);
            }
        }
    }
}
