using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
    /// <summary>
    /// Represents the value of TIFF tag, which points to several directories (SubIFDs).
    /// </summary>
    internal sealed class IfdArrayTagValue : TiffTagValue
    {
        TiffImageFileDirectory[] _ifds;

        internal IfdArrayTagValue(ImageFileSource source, long offset, long count, long valueOffset)
            : base(source, offset, count, valueOffset)
        {
            // When the offsets do not fit in the entry, the data length is count x offsetSize (4
            // or 8).
            if (!fitsInline)
                SetLength(dataCount * offsetSize);
        }

        internal IfdArrayTagValue(TiffImageFileDirectory[] values, ImageFileSource source, long offset, long length)
        {
            _ifds = values;
            // A null array leaves the count set by the base.
            if (values != null)
                dataCount = values.Length;
            SetSource(source);
            SetOffset(offset);
            SetLength(length);
        }

        internal IfdArrayTagValue(IfdArrayTagValue other)
            : base(other)
        {
            // This is a deep copy. Every directory goes through its copy constructor, so the two
            // values share no directory objects.
            TiffImageFileDirectory[] ifds = (TiffImageFileDirectory[])other.GetValue();
            if (ifds != null)
            {
                _ifds = new TiffImageFileDirectory[ifds.Length];
                for (int i = 0; i < ifds.Length; i++)
                    _ifds[i] = new TiffImageFileDirectory(ifds[i]);
            }
        }

        internal override TiffTagDataType GetDataType()
        {
            // 8-byte offsets (BigTIFF) are typed Long8; 4-byte offsets are typed Long.
            return offsetSize == 8 ? TiffTagDataType.Long8 : TiffTagDataType.Long;
        }

        internal override int GetValueSize()
        {
            return offsetSize;
        }

        internal override object GetValue()
        {
            return LoadValue<TiffImageFileDirectory[]>(ref _ifds, true);
        }

        internal override int GetByteSize()
        {
            return _ifds == null ? 0 : _ifds.Length * offsetSize;
        }

        internal override object GetStoredValue()
        {
            // The stream position is shared, so seeking and reading must not interleave with other
            // readers.
            lock (Source.Stream)
            {
                // Offsets that fit inline are read from the entry itself rather than from the data
                // offset.
                Source.Position = fitsInline ? Offset : dataOffset;
                long[] offsets = new long[dataCount];
                for (int i = 0; i < offsets.Length; i++)
                    offsets[i] = offsetSize == 8 ? Source.ReadInt64() : Source.ReadUInt32();
                TiffImageFileDirectory[] ifds = new TiffImageFileDirectory[offsets.Length];
                for (int i = 0; i < ifds.Length; i++)
                    ifds[i] = new TiffImageFileDirectory(Source, offsets[i]);
                return ifds;
            }
        }

        internal override uint GetOffset32(bool isBigEndian)
        {
            // With a single directory, the entry holds that directory's own offset instead of the
            // offset of a list.
            if (dataCount == 1 && _ifds != null)
                return (uint)_ifds[0].Offset;
            return (uint)dataOffset;
        }

        internal override long GetOffset64(bool isBigEndian)
        {
            if (dataCount == 1 && _ifds != null)
                return _ifds[0].Offset;
            return dataOffset;
        }

        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            TiffImageFileDirectory[] ifds = (TiffImageFileDirectory[])GetValue();
            if (ifds == null)
                return;
            OnSaving(EventArgs.Empty);
            // the directories are written first, then the list of their offsets
            for (int i = 0; i < ifds.Length; i++)
            {
                // Directories are written first, so their offsets are known when the offset list
                // is written.
                source.Position = AllocateDataOffset(source);
                ifds[i].Save(source);
            }
            long position = AllocateDataOffset(source);
            // A single directory needs no list, because GetOffset32/64 point straight at it.
            if (ifds.Length > 1)
            {
                source.Position = position;
                for (int i = 0; i < ifds.Length; i++)
                {
                    if (offsetSize == 8)
                        source.WriteInt64(ifds[i].Offset);
                    else
                        source.WriteUInt32((uint)ifds[i].Offset);
                }
                dataOffset = position;
            }
            // The length is recomputed from the directory count and the offset size.
            SetLength(GetByteSize());
            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, position));
        }
    }
}
