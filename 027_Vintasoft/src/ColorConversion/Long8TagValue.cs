using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
    /// <summary>
    /// Represents the value of TIFF tag, which contains unsigned 64-bit integers (BigTIFF).
    /// </summary>
    internal sealed class Long8TagValue : TiffTagValue
    {
        ulong[] _values;

        internal Long8TagValue(ImageFileSource source, long offset, long count, long valueOffset)
            : base(source, offset, count, valueOffset)
        {
            // Each value is 8 bytes, so the length is count << 3.
            if (!fitsInline)
                SetLength(dataCount << 3);
        }

        internal Long8TagValue(ulong[] values, ImageFileSource source, long offset, long length)
        {
            _values = values;
            if (values != null)
            {
                dataCount = values.Length;
                // The values are inline only if all their bytes fit in the offset field. One value
                // fits only an 8-byte field.
                fitsInline = dataCount * 8 <= offsetSize;
            }
            SetSource(source);
            SetOffset(offset);
            SetLength(length);
        }

        internal Long8TagValue(Long8TagValue other)
            : base(other)
        {
            if (other.GetValue() != null)
                _values = (ulong[])other._values.Clone();
        }

        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.Long8;
        }

        internal override object GetValue()
        {
            ulong[] values = LoadValue<ulong[]>(ref _values, true);
            // A single value is returned as a ulong and not as an array, so callers must handle
            // both shapes.
            if (values != null && values.Length == 1)
                return values[0];
            return values;
        }

        internal override int GetByteSize()
        {
            return _values == null ? 0 : _values.Length << 3;
        }

        internal override object GetStoredValue()
        {
            lock (Source.Stream)
            {
                // If the count needs more bytes than remain after the data offset, an empty array
                // is returned and nothing is read. Example: 10 values with 40 bytes left gives 10
                // > 5.
                if (!fitsInline && dataCount > (Source.Length - dataOffset) / 8)
                    return new ulong[0];
                Source.Position = fitsInline ? Offset : dataOffset;
                ulong[] values = new ulong[dataCount];
                for (int i = 0; i < values.Length; i++)
                    values[i] = Source.ReadUInt64();
                return values;
            }
        }

        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            // Classic TIFF entries have a 4-byte field and BigTIFF entries an 8-byte field. Values
            // that fit the field are not written here.
            int fieldSize = ((TiffFileSource)source).GetFileVersion() == TiffFileVersion.StandardTIFF ? 4 : 8;
            if (dataCount * 8 <= fieldSize)
                return;
            OnSaving(EventArgs.Empty);
            // Values not loaded yet are read from the source before writing.
            ulong[] values = _values ?? LoadValue<ulong[]>(ref _values, false);
            long position = AllocateDataOffset(source);
            source.Position = position;
            for (int i = 0; i < values.Length; i++)
                source.WriteUInt64(values[i]);
            dataOffset = position;
            SetLength(GetByteSize());
            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, position));
        }
    }
}
