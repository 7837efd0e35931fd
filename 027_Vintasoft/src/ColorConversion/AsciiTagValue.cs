using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
    /// <summary>
    /// Represents the value of TIFF tag, which contains a text (ASCII, zero terminated).
    /// </summary>
    internal sealed class AsciiTagValue : TiffTagValue
    {
        string _value;

        internal AsciiTagValue(ImageFileSource source, long offset, long count, long valueOffset)
            : base(source, offset, count, valueOffset)
        {
            if (!fitsInline)
                SetLength(dataCount);
        }

        internal AsciiTagValue(string value, ImageFileSource source, long offset, long length)
        {
            _value = value;
            if (value != null)
            {
                // the stored text ends with a zero byte
                dataCount = value.Length + 1;
                fitsInline = dataCount <= offsetSize;
            }
            SetSource(source);
            SetOffset(offset);
            SetLength(length);
        }

        internal AsciiTagValue(AsciiTagValue other)
            : base(other)
        {
            _value = (string)other.GetValue();
        }

        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.Ascii;
        }

        internal override object GetValue()
        {
            if (_value == null && Source != null)
                _value = (string)GetStoredValue();
            return _value;
        }

        internal override int GetByteSize()
        {
            return _value == null ? 0 : _value.Length + 1;
        }

        internal override object GetStoredValue()
        {
            lock (Source.Stream)
            {
                Source.Position = fitsInline ? Offset : dataOffset;
                if (!fitsInline && dataCount > Source.Length - dataOffset)
                    return string.Empty;
                byte[] bytes = Source.ReadBytes((int)dataCount);
                int length = Array.IndexOf(bytes, (byte)0);
                if (length < 0)
                    length = bytes.Length;
                return System.Text.Encoding.ASCII.GetString(bytes, 0, length);
            }
        }

        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            int fieldSize = ((TiffFileSource)source).GetFileVersion() == TiffFileVersion.StandardTIFF ? 4 : 8;
            if (dataCount <= fieldSize)
                return;
            OnSaving(EventArgs.Empty);
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes((string)GetValue() + "\0");
            long position = AllocateDataOffset(source);
            source.Position = position;
            source.WriteBytes(bytes);
            dataOffset = position;
            SetLength(bytes.Length);
            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, position));
        }
    }
}
