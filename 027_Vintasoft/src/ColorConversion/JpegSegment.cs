/*
 * Base for JPEG marker segments. It records the marker, and when built from a source it remembers
 * the start position, reads the header through the virtual ReadHeader, then checks IsValid. If
 * IsValid fails, it throws JpegFileException carrying the marker text. Write emits the marker and,
 * when present, the 16-bit length.
 */
namespace ColorConversion
{
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

    internal class JpegSegment
    {
        internal ImageFileSource source;
        internal long startPosition;
        private JpegMarker marker;
        internal int length;

        internal JpegSegment(JpegMarker marker)
        {
            this.marker = marker;
        }

        internal JpegSegment(ImageFileSource source, JpegMarker marker) : this(marker)
        {
            this.source = source;
            // Captured before ReadHeader advances the source, so it is the position from which the
            // length is read.
            this.startPosition = source.Position;
            // ReadHeader and IsValid are virtual and called from this constructor, so a derived
            // override runs before the derived constructor body has executed.
            this.ReadHeader();
            if (!this.IsValid())
            {
                string markerText = ((ushort)this.GetMarker()).ToString(StringTable.lya());
                throw new JpegFileException(default(JpegSampleMode), string.Format(CultureInfo.InvariantCulture, StringTable.lzu(), markerText));
            }
        }

        [SpecialName]
        internal JpegMarker GetMarker() =>
            this.marker;

        [SpecialName]
        internal virtual int GetLength() =>
            this.length;

        [SpecialName]
        internal bool IsSourceMissing() =>
            (this.source == null);

        internal virtual void ReadHeader()
        {
            this.ReadLength();
        }

        internal virtual void ReadLength()
        {
            this.length = this.source.ReadUInt16();
        }

        internal virtual bool IsValid() =>
            true;

        internal virtual int ExpectedLength =>
            this.length;

        internal virtual void Write(ImageFileSource target)
        {
            if (this.GetLength() > 65535)
            {
                throw new InvalidOperationException(string.Format(StringTable.lzt(), ((ushort)this.GetMarker()).ToString(StringTable.lya()), this.GetLength(), ushort.MaxValue));
            }
            target.WriteUInt16((ushort)this.GetMarker());
            // With a length below 2, only the 2-byte marker is written.
            if (this.GetLength() >= 2)
            {
                target.WriteUInt16((ushort)this.GetLength());
            }
        }
    }
}
