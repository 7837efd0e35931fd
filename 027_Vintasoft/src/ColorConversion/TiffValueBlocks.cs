namespace ColorConversion
{
    #region Using Directives
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
    #endregion

    /// <summary>
    /// TIFF property value = array of rational numbers.
    /// </summary>
    internal class RationalBlock : TiffTagValue
    {
        #region Private fields

        /// <summary>
        /// TIFF tag value.
        /// </summary>
        TiffRational[] _data;

        #endregion;


        #region Constructors

        /// <summary>
        /// Called when a tag must be read from a file.
        /// </summary>
        internal RationalBlock(ImageFileSource source, long offset, long dataCount, long totalSize)
            : base(source, offset, dataCount, totalSize)
        {
            // Inline values live in the directory entry itself, so only out-of-line data gets a
            // length of its own here.
            if (!fitsInline)
            {
                // A rational takes eight bytes on disk (a 32-bit numerator and a 32-bit
                // denominator), so three values occupy 3 << 3 = 24 bytes.
                SetLength(this.dataCount << 3);
            }
        }

        /// <summary>
        /// Called when a new tag value <paramref name="value"/> must be created.
        /// </summary>
        internal RationalBlock(TiffRational[]/*!*/value, ImageFileSource/*!*/source, long offset, long totalSize)
        {
            _data = value;
            if (value != null)
            {
                dataCount = value.Length;
                // A single rational fits into the offset field only when that field is eight bytes
                // wide; with a four-byte field one value still has to be stored out of line.
                if (dataCount == 1 && offsetSize == 8)
                {
                    // We can create the field with native value type if the value is a simple type.
                    fitsInline = true;
                    // The offset field is filled from the numerator (low half) and denominator
                    // (high half) here, so the inline value does not come from a separate block.
                    dataOffset = value[0].Numerator + ((long)value[0].Denominator << 32);
                }
            }

            // The source, offset and length are set after the inline decision, so totalSize is
            // taken as given and is not recomputed from the data.
            SetSource(source);
            SetOffset(offset);
            SetLength(totalSize);
        }
        /// <summary>
        /// Create a new object that is a copy of another RationalBlock.
        /// </summary>
        internal RationalBlock(RationalBlock/*!*/original)
            : base(original)
        {
            // GetValue loads _data on demand before it is read, so a copy of a block that was
            // never read still gets the values stored in the file.
            if (original.GetValue() != null)
            {
                // A new array is made so that edits to the copy never change the original's
                // values.
                _data =
                    new TiffRational[original._data.Length];
                Array.Copy(original._data, 0,
                                      _data, 0, _data.Length);
            }
        }

        #endregion


        #region Properties

        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.Rational;
        }

        /// <summary>
        /// Returns the TIFF property value.
        /// </summary>
        internal override object GetValue()
        {
            // A one-element value is returned as a single rational rather than an array, so
            // callers must handle both shapes.
            var value = this.LoadValue<TiffRational[]>(ref _data, true);
            if ((value != null) && (value.Length == 1))
                return value[0];

            return value;
        }
        internal override int GetByteSize()
        {
            // This is the size of the values in memory, eight bytes each; it is zero when nothing
            // has been loaded or assigned yet.
            if (_data != null)
                return _data.Length << 3;

            return 0;
        }

        #endregion


        #region Methods
        /// <summary>
        /// Loads TIFF property value.
        /// </summary>
        internal override object GetStoredValue()
        {
            TiffRational[] data;
            var stream = Source.Stream;
            // The stream is shared by every block of the file, so the seek and the reads must
            // happen under the same lock or another reader could move the position between them.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(stream, ref lockTaken);
                Source.Position = Offset;
                data = new TiffRational[dataCount];
                for (int i = 0; i < dataCount; i++)
                    data[i] = new TiffRational(Source.ReadUInt32(), Source.ReadUInt32());
            }
            finally
            {
                // The lock is released only if Enter really took it, so an exception thrown while
                // entering does not lead to an unmatched Exit.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(stream);
                }
            }

            return data;
        }
        /// <summary>
        /// Saves TIFF property value in uncompressed form.
        /// </summary>
        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            TiffFileVersion version = ((TiffFileSource)source).GetFileVersion();
            // In BigTIFF a single rational fits inline in the entry, so there is no separate block
            // to write.
            if (version == TiffFileVersion.BigTIFF && dataCount <= 1)
                return;

            OnSaving(EventArgs.Empty);

            // Values that were never loaded are read from the old source before the block is
            // rewritten at a new position.
            TiffRational[] data = _data;
            if (data == null)
                data = this.LoadValue<TiffRational[]>(ref _data, false);

            long filePosition = this.AllocateDataOffset(source);
            source.Position = filePosition;

            for (int i = 0; i < data.Length; i++)
            {
                source.WriteUInt32(data[i].Numerator);
                source.WriteUInt32(data[i].Denominator);
            }

            // After writing, the entry points at the new position and the length matches the data
            // that was written.
            dataOffset = filePosition;
            SetLength(GetByteSize());

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, filePosition));
        }

        #endregion
    }


    /// <summary>
    /// TIFF property value = array of signed rational numbers.
    /// </summary>
    internal class SignedRationalBlock : TiffTagValue
    {
        #region Private fields

        /// <summary>
        /// TIFF tag value.
        /// </summary>
        TiffSRational[] _data;

        #endregion;


        #region Constructors

        /// <summary>
        /// Called when a tag must be read from a file.
        /// </summary>
        internal SignedRationalBlock(ImageFileSource source, long offset, long dataCount, long totalSize)
            : base(source, offset, dataCount, totalSize)
        {
            if (!fitsInline)
            {
                // A signed rational is also eight bytes: a signed 32-bit numerator and an unsigned
                // 32-bit denominator.
                SetLength(this.dataCount << 3);
            }
        }

        /// <summary>
        /// Called when a new tag value <paramref name="value"/> must be created.
        /// </summary>
        internal SignedRationalBlock(TiffSRational[]/*!*/value, ImageFileSource/*!*/source, long offset, long totalSize)
        {
            _data = value;
            if (value != null)
            {
                dataCount = value.Length;
                // A single signed rational fits inline only when the offset field is eight bytes
                // wide.
                if (dataCount == 1 && offsetSize == 8)
                {
                    // We can create the field with native value type if the value is a simple type.
                    fitsInline = true;
                    dataOffset = (uint)value[0].Numerator + ((long)value[0].Denominator << 32);
                }
            }

            SetSource(source);
            SetOffset(offset);
            SetLength(totalSize);
        }
        /// <summary>
        /// Create a new object that is a copy of another SignedRationalBlock.
        /// </summary>
        internal SignedRationalBlock(SignedRationalBlock/*!*/original)
            : base(original)
        {
            // The value is loaded first, so the copy holds the stored values even if the original
            // was never read.
            if (original.GetValue() != null)
            {
                _data =
                    new TiffSRational[original._data.Length];
                Array.Copy(original._data, 0,
                                      _data, 0, _data.Length);
            }
        }

        #endregion


        #region Properties
        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.SRational;
        }

        /// <summary>
        /// Returns the TIFF property value.
        /// </summary>
        internal override object GetValue()
        {
            // A one-element value is returned as a single signed rational, not as an array.
            var value = this.LoadValue<TiffSRational[]>(ref _data, true);
            if ((value != null) && (value.Length == 1))
                return value[0];

            return value;
        }
        internal override int GetByteSize()
        {
            if (_data != null)
                return _data.Length << 3;

            return 0;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Loads TIFF property value.
        /// </summary>
        internal override object GetStoredValue()
        {
            TiffSRational[] data;
            var stream = Source.Stream;
            bool lockTaken = false;
            try
            {
                // The lock keeps the seek and the reads together on the shared stream.
                System.Threading.Monitor.Enter(stream, ref lockTaken);
                Source.Position = Offset;
                data = new TiffSRational[dataCount];
                for (int i = 0; i < dataCount; i++)
                    data[i] = new TiffSRational(Source.ReadInt32(), Source.ReadUInt32());
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(stream);
                }
            }

            return data;
        }
        /// <summary>
        /// Saves TIFF property value in uncompressed form.
        /// </summary>
        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            TiffFileVersion version = ((TiffFileSource)source).GetFileVersion();
            // A single value in BigTIFF lives inline in the entry, so nothing is written out of
            // line.
            if (version == TiffFileVersion.BigTIFF && dataCount <= 1)
                return;

            OnSaving(EventArgs.Empty);

            TiffSRational[] data = _data;
            if (data == null)
                data = this.LoadValue<TiffSRational[]>(ref _data, false);

            long filePosition = this.AllocateDataOffset(source);
            source.Position = filePosition;

            for (int i = 0; i < data.Length; i++)
            {
                // The numerator is written signed and the denominator unsigned, the same layout
                // GetStoredValue reads.
                source.WriteInt32(data[i].Numerator);
                source.WriteUInt32(data[i].Denominator);
            }

            // The entry is moved to the freshly written block and the length is reset to its real
            // size.
            dataOffset = filePosition;
            SetLength(GetByteSize());

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, filePosition));
        }

        #endregion
    }


    /// <summary>
    /// TIFF property value = array of single-precision floats.
    /// </summary>
    internal partial class FloatBlock : TiffTagValue
    {
        #region Private fields

        /// <summary>
        /// TIFF tag value.
        /// </summary>
        float[] _data;

        #endregion;


        #region Constructors

        /// <summary>
        /// Called when a tag must be read from a file.
        /// </summary>
        internal FloatBlock(ImageFileSource source, long offset, long dataCount, long totalSize)
            : base(source, offset, dataCount, totalSize)
        {
            if (!fitsInline)
            {
                // A float takes four bytes, so five values occupy 5 << 2 = 20 bytes.
                SetLength(this.dataCount << 2);
            }
        }

        /// <summary>
        /// Called when a new tag value <paramref name="value"/> must be created.
        /// </summary>
        internal FloatBlock(
            float[]/*!*/value,
            ImageFileSource/*!*/source, long offset, long totalSize)
        {
            _data = value;

            if (value != null)
            {
                dataCount = value.Length;
                // One four-byte float always fits in the offset field, whether the field is four
                // or eight bytes wide.
                if (dataCount == 1)
                {
                    // We can create the field with native value type if the value is a simple type.
                    fitsInline = true;
                    // The bit pattern of the float is stored as the offset, so the value stays
                    // inline in the entry.
                    dataOffset = GetFloatBits(value[0]);
                }
                else if ((dataCount == 2) && (offsetSize == 8))
                {
                    // We can create the field with native value type if the value is a simple type.
                    fitsInline = true;
                    // Two floats take eight bytes, so they fit inline only when the offset field
                    // is eight bytes wide; each is placed in its own half, the first in the low one.
                    dataOffset = GetFloatBits(value[0]) + (GetFloatBits(value[1]) << 32);
                }
            }

            SetSource(source);
            SetOffset(offset);
            SetLength(totalSize);
        }

        /// <summary>
        /// Create a new object that is a copy of another FloatBlock.
        /// </summary>
        internal FloatBlock(FloatBlock original)
            : base(original)
        {
            // GetValue loads the values before they are copied, so an original that was never read
            // still yields its data.
            if (original.GetValue() != null)
            {
                _data = new float[original._data.Length];

                Array.Copy(original._data, 0, _data, 0, _data.Length);
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// Returns the TIFF property value.
        /// </summary>
        internal override object GetValue()
        {
            // A one-element value is returned as a single float, not as an array.
            var value = this.LoadValue<float[]>(ref _data, true);
            if ((value != null) && (value.Length == 1))
                return value[0];

            return value;
        }
        internal override int GetByteSize()
        {
            if (_data != null)
                return _data.Length << 2;

            return 0;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Loads TIFF property value.
        /// </summary>
        internal override object GetStoredValue()
        {
            float[] data = null;
            // The count is narrowed to int because arrays are indexed by int; very large counts do
            // not fit.
            int count = (int)dataCount;
            var stream = Source.Stream;
            bool lockTaken = false;
            try
            {
                // Seeking and reading happen under one lock, so other readers of the shared stream
                // cannot move the position between them.
                System.Threading.Monitor.Enter(stream, ref lockTaken);
                Source.Position = Offset;
                data = new float[count];
                for (int i = 0; i < count; i++)
                {
                    data[i] = Source.ReadSingle();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(stream);
                }
            }

            return data;
        }
        /// <summary>
        /// Saves TIFF property value in uncompressed form.
        /// </summary>
        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            TiffFileVersion version = ((TiffFileSource)source).GetFileVersion();
            // These limits match the constructor: one float fits inline in standard TIFF and two
            // in BigTIFF, so those counts need no separate block.
            if (version == TiffFileVersion.StandardTIFF)
            {
                if (dataCount <= 1)
                    return;
            }
            else
            {
                if (dataCount <= 2)
                    return;
            }

            OnSaving(EventArgs.Empty);

            // Values that were never loaded are read from the current source before the new block
            // is written.
            float[] data = _data;
            if (data == null)
                data = this.LoadValue<float[]>(ref _data, false);

            long filePosition = this.AllocateDataOffset(source);
            source.Position = filePosition;

            for (int i = 0; i < data.Length; i++)
            {
                source.WriteSingle(data[i]);
            }

            // The entry is pointed at the new block, and the length is set from the values that
            // were written.
            dataOffset = filePosition;
            SetLength(GetByteSize());

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, filePosition));
        }

        #endregion
    }

    /// <summary>
    /// TIFF property value = array of double-precision floating point numbers.
    /// </summary>
    internal sealed class DoubleBlock : TiffTagValue
    {
        #region Private fields

        /// <summary>
        /// TIFF tag value.
        /// </summary>
        double[] _data;

        #endregion;


        #region Constructors

        /// <summary>
        /// Called when a tag must be read from a file.
        /// </summary>
        internal DoubleBlock(ImageFileSource source, long offset, long dataCount, long totalSize)
            : base(source, offset, dataCount, totalSize)
        {
            if (!fitsInline)
            {
                // A double takes eight bytes, so four values occupy 4 << 3 = 32 bytes.
                SetLength(this.dataCount << 3);
            }
        }

        /// <summary>
        /// Called when a new tag value <paramref name="value"/> must be created.
        /// </summary>
        internal DoubleBlock(
            double[]/*!*/value,
            ImageFileSource/*!*/source, long offset, long totalSize)
        {
            _data = value;
            if (value != null)
            {
                dataCount = value.Length;
                // A double fills eight bytes, so it fits inline only with BigTIFF's wider offset
                // field. Unlike the other types, no bits are put into the offset here.
                if (dataCount == 1 && offsetSize == 8)
                {
                    // We can create the field with native value type if the value is a simple type.
                    fitsInline = true;
                }
            }

            SetSource(source);
            SetOffset(offset);
            SetLength(totalSize);
        }
        /// <summary>
        /// Create a new object that is a copy of another DoubleBlock.
        /// </summary>
        internal DoubleBlock(DoubleBlock original) : base(original)
        {
            // The value is loaded first, so the copy holds the stored data even if the original
            // was never read.
            if (original.GetValue() != null)
            {
                _data = new double[original._data.Length];
                Array.Copy(original._data, 0,
                                     _data, 0, _data.Length);
            }
        }

        #endregion


        #region Properties
        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.Double;
        }

        /// <summary>
        /// Returns the TIFF property value.
        /// </summary>
        internal override object GetValue()
        {
            // A one-element value is returned as a single double, not as an array.
            var value = this.LoadValue<double[]>(ref _data, true);
            if ((value != null) && (value.Length == 1))
                return value[0];

            return value;
        }
        internal override int GetByteSize()
        {
            if (_data != null)
                return _data.Length << 3;

            return 0;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Loads TIFF property value.
        /// </summary>
        internal override object GetStoredValue()
        {
            double[] data = null;
            // The count is narrowed to int to size the array; very large counts do not fit.
            int count = (int)dataCount;
            var stream = Source.Stream;
            bool lockTaken = false;
            try
            {
                // The lock keeps the seek and the reads together on the shared stream.
                System.Threading.Monitor.Enter(stream, ref lockTaken);
                Source.Position = Offset;
                data = new double[count];
                for (int i = 0; i < count; i++)
                {
                    data[i] = Source.ReadDouble();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(stream);
                }
            }

            return data;
        }
        /// <summary>
        /// Saves TIFF property value in uncompressed form.
        /// </summary>
        public override void Save(ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            TiffFileVersion version = ((TiffFileSource)source).GetFileVersion();
            // A single double in BigTIFF is treated as inline, so no separate block is written.
            if (version == TiffFileVersion.BigTIFF && dataCount <= 1)
                return;

            OnSaving(EventArgs.Empty);

            double[] data = _data;
            if (data == null)
                data = this.LoadValue<double[]>(ref _data, false);

            long filePosition = this.AllocateDataOffset(source);
            source.Position = filePosition;

            for (int i = 0; i < data.Length; i++)
            {
                source.WriteDouble(data[i]);
            }

            // The entry is moved to the new block, and the length is reset to the real data size.
            dataOffset = filePosition;
            SetLength(GetByteSize());

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, filePosition));
        }

        #endregion
    }

    /// <summary>
    /// TIFF property value = TIFF image file directory (IFD).
    /// </summary>
    internal sealed partial class DirectoryBlock : TiffTagValue
    {
        #region Private fields

        /// <summary>
        /// Type of an IFD data.
        /// </summary>
        Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType _ifdType;

        /// <summary>
        /// IFD of TIFF property.
        /// </summary>
        TiffImageFileDirectory _ifd;

        #endregion


        #region Constructors

        /// <summary>
        /// Called when a tag must be read from a file.
        /// </summary>
        internal DirectoryBlock(
            Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource/*!*/source,
            long offset,
            Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType ifdType, long dataCount, long totalSize)
            : base(source, offset, dataCount, totalSize)
        {
            _ifdType = ifdType;
            // The length comes from the directory's entry count and the entry sizes for this
            // source, not from the byte count of the values.
            SetLength(TiffIfdEntrySizes.GetIfdByteLength(source, (int)dataCount));
        }

        /// <summary>
        /// Called when a new tag value <paramref name="value"/> must be created.
        /// </summary>
        internal DirectoryBlock(TiffImageFileDirectory/*!*/value,
                      ImageFileSource/*!*/source, long offset, long totalSize)
        {
            // A newly built sub-directory is always referenced with the Long type.
            _ifdType = Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffTagDataType.Long;
            _ifd = value;
            // Subscribing lets edits inside the directory mark this tag value as changed.
            if (_ifd != null)
                SubscribeToIfdChanged();

            if (value != null)
            {
                dataCount = 1;
                // A directory is always written as a separate block and is never placed in the
                // entry.
                fitsInline = false;
            }

            this.SetSource(source);
            this.SetOffset(offset);
            this.SetLength(totalSize);
        }

        /// <summary>
        /// Create a new object that is a copy of another DirectoryBlock.
        /// </summary>
        internal DirectoryBlock(DirectoryBlock/*!*/original)
            : base(original)
        {
            _ifdType = original._ifdType;
            // GetValue loads the directory before the copy is made; the new object is subscribed
            // so changes to it are passed on.
            if (original.GetValue() != null)
            {
                _ifd = new TiffImageFileDirectory(original._ifd);
                if (_ifd != null)
                    SubscribeToIfdChanged();
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// Returns the TIFF property value.
        /// </summary>
        internal override object GetValue()
        {
            // The directory is read from the file only once and only if the block was not changed;
            // after a change, _ifd is the only place the value lives.
            if (!this.IsChanged && (_ifd == null))
            {
                _ifd = (TiffImageFileDirectory)GetStoredValue();
                if (_ifd != null)
                    SubscribeToIfdChanged();
            }

            return _ifd;
        }
        internal override int GetByteSize()
        {
            if (_ifd != null)
                return (int)_ifd.Length;

            return 0;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Loads TIFF property value.
        /// </summary>
        internal override object GetStoredValue()
        {
            // A zero offset means no directory was stored, so an empty directory is returned
            // instead of reading at the start of the file.
            if (dataOffset == 0)
            {
                return new TiffImageFileDirectory(new TiffTagCollection());
            }
            else if (_ifd != null)
            {
                return _ifd;
            }
            else
            {
                TiffImageFileDirectory ifd = null;
                long oldPosition;
                var stream = Source.Stream;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(stream, ref lockTaken);
                    // Reading a directory moves the shared stream, so the old position is restored
                    // while the lock is still held.
                    oldPosition = Source.Position;
                    ifd = new TiffImageFileDirectory(this.Source, this.dataOffset);
                    Source.Position = oldPosition;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(stream);
                    }
                }

                return ifd;
            }
        }
        /// <summary>
        /// The entry holds the offset of the directory, never the directory itself.
        /// </summary>
        internal override uint GetOffset32(bool isBigEndian)
        {
            return (uint)dataOffset;
        }

        internal override long GetOffset64(bool isBigEndian)
        {
            return dataOffset;
        }

        /// <summary>
        /// Saves TIFF property value in uncompressed form.
        /// </summary>
        public override void Save(ImageFileSource source,
            Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            OnSaving(EventArgs.Empty);

            // A directory that was never requested is read from the old source before it is
            // rewritten.
            GetValue();

            long filePosition = this.AllocateDataOffset(source);
            source.Position = filePosition;
            // The directory decides where it is actually written, so the entry takes its offset
            // from the directory afterwards rather than from filePosition.
            _ifd.Save(source);
            dataOffset = _ifd.Offset;
            SetLength(GetByteSize());

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, filePosition));
        }

        /// <summary>
        /// Handles the Changed event of the IFD.
        /// </summary>
        void ifd_Changed(object sender, ImageFileBlockSourceInfoChangedEventArgs e)
        {
            // Changes inside the nested directory are passed up as changes to this tag value.
            OnChanged(e);
        }

        #endregion
    }

}
