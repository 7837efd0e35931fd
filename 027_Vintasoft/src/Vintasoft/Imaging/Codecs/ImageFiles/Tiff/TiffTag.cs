using System;
using System.Collections.Generic;
using System.Text;

using ColorConversion;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// TIFF file's tag. Each tag defines a specific type of information about the file or
    /// the data contained within it.
    /// </summary>
    public sealed class TiffTag : ImageFileBlock, IComparable
    {

        #region Constants

        /// <summary>
        /// Id of the tag that points to the EXIF directory.
        /// </summary>
        const ushort ExifIfdTagId = 34665;

        /// <summary>
        /// Id of the tag that points to the GPS directory.
        /// </summary>
        const ushort GpsIfdTagId = 34853;

        /// <summary>
        /// Id of the tag that points to the interoperability directory.
        /// </summary>
        const ushort InteroperabilityIfdTagId = 40965;

        /// <summary>
        /// Id of the tag that points to the sub-directories.
        /// </summary>
        const ushort SubIfdTagId = 330;

        #endregion



        #region Static fields

        /// <summary>
        /// Objects of ImageFileSource that is used for an exif data.
        /// </summary>
        static Dictionary<ImageFileSource, List<TiffImageFileDirectory>> exifSources =
            new Dictionary<ImageFileSource, List<TiffImageFileDirectory>>();

        #endregion



        #region Fields

        /// <summary>
        /// Determines whether tag is parsed.
        /// </summary>
        bool isParsed;

        /// <summary>
        /// Determines whether tag data is parsed.
        /// </summary>
        bool isDataParsed;

        /// <summary>
        /// Data offset
        /// </summary>
        long dataOffset;

        /// <summary>
        /// Tag's Id.
        /// </summary>
        ushort id;

        /// <summary>
        /// Tag's value data type.
        /// </summary>
        TiffTagDataType valueType;

        /// <summary>
        /// Number of items in the values.
        /// </summary>
        long valueCount;

        /// <summary>
        /// Tag's value.
        /// </summary>
        TiffTagValue blockValue;

        /// <summary>
        /// Extended tag's id.
        /// </summary>
        ushort extendedId;

        /// <summary>
        /// File's index, where tag is placed.
        /// </summary>
        int fileIndex;

        /// <summary>
        /// Tag's name.
        /// </summary>
        string name = string.Empty; 

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTag"/> class.
        /// </summary>
        /// <param name="source">Source of the file.</param>
        /// <param name="offset">The file offset, where tag is placed.</param>
        internal TiffTag(ImageFileSource source, long offset)
            : base(source, offset)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTag"/> class.
        /// </summary>
        /// <param name="id">Tag's id.</param>
        /// <param name="value">Tag's data.</param>
        internal TiffTag(TiffTagId id, object value)
            : this((ushort)id, value)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTag"/> class.
        /// </summary>
        /// <param name="id">Tag's id.</param>
        /// <param name="value">Tag's data.</param>
        internal TiffTag(ushort id, object value)
            : base(null, 0)
        {
            // The virtual tag has no source, so change events fire around the whole setup and
            // isParsed is set last so the Id, Type and Count getters never try to parse.
            OnChanging(EventArgs.Empty);

            // The value is built with no source and zero offset and length; its type and count
            // then define this tag's type and count.
            blockValue = TiffTagValueFactory.CreateTagValue(value, null, 0, 0);
            isDataParsed = true;

            this.id = id;
            valueType = blockValue.GetDataType();

            // The count is narrowed through uint, so a value count above uint.MaxValue would wrap
            // here.
            valueCount = (uint)blockValue.dataCount;

            dataOffset = 0;

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            isParsed = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTag"/> class.
        /// </summary>
        /// <param name="tag">Tag for copying.</param>
        internal TiffTag(TiffTag tag)
            : base(tag.Source, tag.Offset)
        {
            // The copy keeps the source tag's source and offset but takes a deep copy of its
            // value, so edits to the copy do not reach the original tag.
            OnChanging(EventArgs.Empty);

            this.id = tag.Id;
            this.valueType = tag.Type;
            this.valueCount = tag.Count;
            this.dataOffset = tag.dataOffset;

            // Reading tag.Id and GetBlockValue() forces the original to parse and load its value
            // first.
            this.blockValue = TiffTagValueFactory.CopyTagValue(tag.Id, tag.GetBlockValue());
            // The copied value is marked as loaded so ReadValue is never called for the copy.
            isDataParsed = true;

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            isParsed = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the tag's Id.
        /// </summary>
        [CLSCompliant(false)]
        public ushort Id
        {
            get
            {
                // Lazy parse; a tag with no source keeps the id given at construction.
                if (!isParsed && Source != null)
                    Parse();

                return id;
            }
        }

        /// <summary>
        /// Gets the tag's name.
        /// </summary>
        public string Name
        {
            get
            {
                // The name is cached on first read; the enum used depends on which directory kind
                // the tag was placed in, so the directory kind must be set before Name is first
                // read.
                if (name == string.Empty)
                {
                    if (extendedId == ExifIfdTagId)
                    {
                        if (Enum.IsDefined(typeof(ExifTagId), Id))
                            name = Enum.GetName(typeof(ExifTagId), Id);
                    }
                    else if (extendedId == GpsIfdTagId)
                    {
                        if (Enum.IsDefined(typeof(GpsTagId), Id))
                            name = Enum.GetName(typeof(GpsTagId), Id);
                    }
                    else if (extendedId == InteroperabilityIfdTagId)
                    {
                        if (Enum.IsDefined(typeof(InteroperabilityTagId), Id))
                            name = Enum.GetName(typeof(InteroperabilityTagId), Id);
                    }
                    else
                    {
                        if (Enum.IsDefined(typeof(TiffTagId), Id))
                            name = Enum.GetName(typeof(TiffTagId), Id);
                    }

                    // Ids not in the matching enum fall back to the decimal id, so Name is never
                    // empty.
                    if (name == string.Empty)
                        name = Id.ToString();
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the tag's value type.
        /// </summary>
        public TiffTagDataType Type
        {
            get
            {
                if (!isParsed && Source != null)
                    Parse();

                return valueType;
            }
        }

        /// <summary>
        /// Gets the count of values.
        /// </summary>
        /// <returns>The count of values.</returns>
        [CLSCompliant(false)]
        public long Count
        {
            get
            {
                if (!isParsed && Source != null)
                    Parse();

                return valueCount;
            }
        }

        /// <summary>
        /// Gets or sets the real tag's data.
        /// </summary>
        /// <returns>The real data that is stored in tag.</returns>
        public object Data
        {
            get
            {
                return GetBlockValue().GetValue();
            }
            set
            {
                // Null is rejected because the value factory needs a runtime type to choose a
                // value class.
                if (value == null)
                    throw new ArgumentNullException();

                // Reference comparison only; an equal but different object still replaces the
                // value.
                if (GetBlockValue().GetValue() == value)
                    return;

                // The new value keeps the old value's file offset and length, then type, count and
                // data offset are refreshed from it so Save writes a consistent entry.
                SetTagValue(TiffTagValueFactory.CreateTagValue(value, Source, GetBlockValue().Offset, GetBlockValue().Length));
                valueType = GetBlockValue().GetDataType();
                valueCount = GetBlockValue().dataCount;
                dataOffset = GetBlockValue().dataOffset;
            }
        }

        /// <summary>
        /// Gets a value indicating whether tag is read-only.
        /// Read-only is tag that can be read, but cannot be modified and deleted.
        /// </summary>
        /// <returns>
        /// <b>True</b> if tag is read-only; otherwise, <b>false</b>.
        /// </returns>
        public bool IsReadOnly
        {
            get
            {
                bool readOnly = false;

                // Read-only is decided only by membership of the id in ReadOnlyTiffTagId; the
                // collection refuses to remove such tags.
                if (Enum.IsDefined(typeof(ReadOnlyTiffTagId), Id))
                {
                    readOnly = true;
                }

                return readOnly;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the data value.
        /// </summary>
        /// <returns>
        /// Data value.
        /// </returns>
        internal TiffTagValue GetBlockValue()
        {
            // The entry header must be parsed first because ReadValue depends on valueType,
            // valueCount and dataOffset.
            if (!isParsed && Source != null)
                Parse();
            // The value is read at most once; later calls return the cached value even if it is
            // null.
            if (!isDataParsed)
            {
                if (this.Source != null)
                {
                    blockValue = ReadValue();
                    valueType = blockValue.GetDataType();
                }
                if (blockValue != null)
                    blockValue.Changed += valueProperty_Changed;
                isDataParsed = true;
            }

            return blockValue;
        }

        /// <summary>
        /// Sets the data value.
        /// </summary>
        /// <param name="blockValue">Data value.</param>
        internal void SetTagValue(TiffTagValue blockValue)
        {
            OnChanging(EventArgs.Empty);

            this.blockValue = blockValue;
            valueType = this.blockValue.GetDataType();

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        /// <summary>
        /// Returns the file properties.
        /// </summary>
        /// <returns>The file properties.</returns>
        internal TiffImageFileDirectory GetTiffImageFileDirectoryValue()
        {
            // Returns null when the data is not a directory.
            return Data as TiffImageFileDirectory;
        }

        /// <summary>
        /// Gets the Id of the extended tag.
        /// </summary>
        /// <returns>
        /// Id of the extended tag.
        /// </returns>
        internal ushort GetDirectoryKind()
        {
            return extendedId;
        }

        /// <summary>
        /// Sets the Id of the extended tag.
        /// </summary>
        /// <param name="value">Id of the extended tag.</param>
        internal void SetDirectoryKind(ushort value)
        {
            extendedId = value;
        }

        internal int GetFileIndex()
        {
            return fileIndex;
        }

        internal void SetExtraIndex(int value)
        {
            fileIndex = value;
        }

        /// <summary>
        /// Returns the name of a tag which value is equal to current.
        /// </summary>
        /// <param name="enumType">The System.Type of the name to retrieve.</param>
        /// <returns>
        /// The name of tag, with the specified value.
        /// Example: TiffTagId.Orientation, if tag's Id is 274(Int16).
        /// </returns>
        public string GetName(Type enumType)
        {
            // Unknown or unsupported enum types, and ids not defined in the enum, all give the
            // decimal id.
            string name = Id.ToString();
            if (!enumType.IsEnum)
            {
                return name;
            }
            if ((enumType != typeof(TiffTagId)) &&
                (enumType != typeof(ExifTagId)) &&
                (enumType != typeof(GpsTagId)) &&
                (enumType != typeof(InteroperabilityTagId)))
            {
                return name;
            }
            if (Enum.IsDefined(enumType, Id))
            {
                return Enum.GetName(enumType, Id);
            }
            return name;
        }

        /// <summary>
        /// Writes the block into the specified file source.
        /// </summary>
        /// <param name="source">The file source.</param>
        /// <param name="progressController">The object for progress management.</param>
        public override void Save(ImageFileSource source, IProgressController progressController)
        {
            OnSaving(EventArgs.Empty);

            // The position before writing is kept so the saved event can report where the entry
            // starts.
            long oldOffset = source.Position;
            source.WriteUInt16(Id);
            source.WriteUInt16((ushort)Type);
            // The source must be a TiffFileSource; any other source type throws
            // InvalidCastException here.
            TiffFileVersion fileVersion = ((TiffFileSource)source).GetFileVersion();
            bool isLittleEndian = ((TiffFileSource)source).IsLittleEndian();
            // A classic entry is 2+2+4+4 = 12 bytes; the large-format entry is 2+2+8+8 = 20 bytes.
            if (fileVersion == TiffFileVersion.StandardTIFF)
            {
                source.WriteUInt32((uint)Count);
                // The value writes its own offset field: the inline data bytes when it fits, or
                // the data offset, in the file's byte order.
                source.WriteUInt32(GetBlockValue().GetOffset32(!isLittleEndian));
            }
            else // if (fileVersion == TiffFileVersion.BigTiff)
            {
                source.WriteUInt64((ulong)Count);
                source.WriteUInt64((ulong)GetBlockValue().GetOffset64(!isLittleEndian));
            }

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, oldOffset));
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string result;
            result = Id.ToString();
            if (Enum.IsDefined(typeof(TiffTagId), Id))
                result = string.Format(StringTable.TagNameWithIdFormat(), Enum.GetName(typeof(TiffTagId), Id), Id);

            return string.Format(StringTable.TagDescriptionFormat(), result, Type, Count, this.GetBlockValue() != null ? this.GetBlockValue().dataOffset : 0);
        }

        #endregion


        #region Protected methods

        protected override void Parse()
        {
            // Parsing moves the shared stream position, so it runs under the stream lock and
            // checks isParsed again inside the lock because another thread may have parsed
            // meanwhile.
            lock (Source.Stream)
            {
                if (isParsed)
                    return;

                Source.Position = Offset;

                //Read ID tag
                id = Source.ReadUInt16();

                //Read data type
                ushort type = Source.ReadUInt16();
                valueType = (TiffTagDataType)type;

                TiffFileVersion fileVersion = ((TiffFileSource)Source).GetFileVersion();

                //Read value count
                if (fileVersion == TiffFileVersion.StandardTIFF)
                    valueCount = Source.ReadUInt32();
                else // if (fileVersion == TiffFileVersion.BigTiff)
                    valueCount = (uint)Source.ReadUInt64();

                // Count sanity check: for example 10 million Long values need 40,000,000 bytes, so
                // a 1 MB file rejects the entry before any allocation; unknown types have size 0
                // and skip the check.
                int valueSize = GetDataTypeSize(valueType);
                if (valueSize > 0 && valueCount * valueSize > Source.Length)
                    throw new TiffFileException(StringTable.TagValueCountTooLarge());

                if (fileVersion == TiffFileVersion.StandardTIFF)
                    dataOffset = (uint)Source.ReadInt32();
                else //if (fileVersion == TiffFileVersion.BigTiff)
                    dataOffset = Source.ReadInt64();

                // The entry length depends on the file version, 12 or 20 bytes.
                SetLength(TiffIfdEntrySizes.GetEntryByteLength(Source));

                isParsed = true;
            }
        }

        #endregion


        #region Internal methods

        /// <summary>
        /// Returns values as array.
        /// </summary>
        /// <returns>
        /// Array of tag's values.
        /// </returns>
        internal long[] GetLongValues()
        {
            // Count sets the array length; a single scalar fills only index 0, so a count greater
            // than one with a scalar value leaves the rest zero.
            long[] values = new long[Count];
            Type arrayType = GetBlockValue().GetValue().GetType();

            #region Numerical values

            if (arrayType == typeof(byte))
                values[0] = (byte)GetBlockValue().GetValue();
            else if (arrayType == typeof(short))
                values[0] = (short)GetBlockValue().GetValue();
            else if (arrayType == typeof(int))
                values[0] = (int)GetBlockValue().GetValue();
            else if (arrayType == typeof(long))
                values[0] = (long)GetBlockValue().GetValue();
            else if (arrayType == typeof(sbyte))
                values[0] = (sbyte)GetBlockValue().GetValue();
            else if (arrayType == typeof(ushort))
                values[0] = (ushort)GetBlockValue().GetValue();
            else if (arrayType == typeof(uint))
                values[0] = (uint)GetBlockValue().GetValue();
            else if (arrayType == typeof(ulong))
                values[0] = (long)(ulong)GetBlockValue().GetValue();

            #endregion

            #region Numerical array values

            else if (arrayType == typeof(short[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((short[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(int[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((int[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(long[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((long[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(byte[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((byte[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(ushort[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((ushort[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(uint[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = ((uint[])GetBlockValue().GetValue())[i];
            }
            else if (arrayType == typeof(ulong[]))
            {
                for (int i = 0; i < Count; i++)
                    values[i] = (long)((ulong[])GetBlockValue().GetValue())[i];
            }

            #endregion

            #region Other values

            else
                throw new NotSupportedException();

            #endregion

            return values;
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Returns the size, in bytes, of a single value of the specified data type.
        /// </summary>
        /// <param name="type">The data type.</param>
        /// <returns>The size of a single value, or 0 if the data type is not known.</returns>
        internal static int GetDataTypeSize(TiffTagDataType type)
        {
            // Sizes are bytes per single item for each TIFF data type; 0 means unknown and turns
            // off the count check in Parse.
            switch (type)
            {
                case TiffTagDataType.Ascii:
                case TiffTagDataType.Byte:
                case TiffTagDataType.Undefined:
                case TiffTagDataType.SByte:
                    return 1;
                case TiffTagDataType.Short:
                case TiffTagDataType.SShort:
                    return 2;
                case TiffTagDataType.Long:
                case TiffTagDataType.SLong:
                case TiffTagDataType.Float:
                case TiffTagDataType.IFD:
                    return 4;
                case TiffTagDataType.Long8:
                case TiffTagDataType.SLong8:
                case TiffTagDataType.Rational:
                case TiffTagDataType.SRational:
                case TiffTagDataType.Double:
                case TiffTagDataType.IFD8:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <returns>The value.</returns>
        TiffTagValue ReadValue()
        {
            // dataPos points at the value or offset field: 4 bytes of id and type, then a count
            // field of 4 bytes in classic files or 8 in large files.
            long dataPos = Offset +
                2 + // id
                2; // data type

            TiffFileVersion fileVersion;

            if (Source != null)
            {
                fileVersion = ((TiffFileSource)Source).GetFileVersion();
                if (fileVersion == TiffFileVersion.StandardTIFF)
                    dataPos += 4; // ValueCount
                else // if (fileVersion == TiffFileVersion.BigTiff)
                    dataPos += 8; // ValueCount
            }
            else
                dataPos += 4; // ValueCount

            switch (valueType)
            {
                case TiffTagDataType.Ascii:
                    return new AsciiTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Byte:
                case TiffTagDataType.Undefined:
                    return new TiffByteTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.SByte:
                    return new SByteTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Short:
                    return new UShortTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.SShort:
                    return new ShortTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Long:
                    switch (id)
                    {
                        // This tags contains offset to Exif or Gps data, this is not common data
                        case ExifIfdTagId:
                        case GpsIfdTagId:
                        case InteroperabilityIfdTagId:

                            // A Long EXIF, GPS or interoperability pointer is loaded as a
                            // sub-directory rather than as a number.
                            DirectoryBlock exifValue = new DirectoryBlock(Source, dataPos, valueType, valueCount, dataOffset);
                            if (exifValue != null)
                            {
                                TiffImageFileDirectory dir = (TiffImageFileDirectory)exifValue.GetValue();
                                dir.SetByteOrder(id);
                                // If a directory at the same offset was already registered for
                                // this source, an empty detached directory is returned, so a
                                // directory pointed to twice, or pointing back to itself, is not
                                // loaded again.
                                if (!AddTiffImageFileDirectorySource(dir))
                                {
                                    return new DirectoryBlock(new TiffImageFileDirectory(), null, 0, 0);
                                }

                                fileVersion = ((TiffFileSource)Source).GetFileVersion();

                                bool lockTaken = false;
                                long value;
                                System.IO.Stream fileStream = Source.Stream;
                                try
                                {
                                    // The stream lock is taken through Monitor.Enter with
                                    // lockTaken so it is released only if it was really acquired.
                                    System.Threading.Monitor.Enter(fileStream, ref lockTaken);

                                    // The last 4 or 8 bytes of the sub-directory hold the offset
                                    // of a next directory.
                                    long offsetToNextDir = dir.Offset + dir.Length;
                                    // A directory running past the end of the file is treated as
                                    // having no next directory.
                                    if (offsetToNextDir <= Source.Length)
                                    {
                                        if (fileVersion == TiffFileVersion.StandardTIFF)
                                        {
                                            Source.Position = offsetToNextDir - 4;
                                            value = Source.ReadUInt32();
                                        }
                                        else //if (fileVersion == TiffFileVersion.BigTiff)
                                        {
                                            Source.Position = offsetToNextDir - 8;
                                            value = Source.ReadInt64();
                                        }
                                    }
                                    else
                                        value = 0;
                                }
                                finally
                                {
                                    if (lockTaken)
                                        System.Threading.Monitor.Exit(fileStream);
                                }

                                // The sub-directory is returned only when its next-directory
                                // offset is zero; otherwise an empty detached directory is used.
                                if (value == 0)
                                    return exifValue;
                            }

                            return new DirectoryBlock(new TiffImageFileDirectory(), null, 0, 0);

                        // This is not common data
                        case SubIfdTagId:
                            // SubIFDs hold a list of directory offsets, so they are read as an
                            // array of directories.
                            return new IfdArrayTagValue(Source, dataPos, valueCount, dataOffset);

                        default:
                            return new UIntTagValue(Source, dataPos, valueCount, dataOffset);
                    }

                case TiffTagDataType.Long8:
                    switch (id)
                    {
                        // This tags contains offset to Exif or Gps data, this is not common data
                        case ExifIfdTagId:
                        case GpsIfdTagId:
                        case InteroperabilityIfdTagId:
                            // Long8 pointers are loaded as directories without the duplicate and
                            // next-directory checks made for Long pointers.
                            return new DirectoryBlock(Source, dataPos, valueType, valueCount, dataOffset);

                        // This is not common data
                        case SubIfdTagId: //330
                            return new DirectoryBlock(Source, dataPos, valueType, valueCount, dataOffset);

                        default:
                            return new Long8TagValue(Source, dataPos, valueCount, dataOffset);
                    }

                case TiffTagDataType.SLong:
                    return new IntTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.SLong8:
                    return new LongTagValue(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Rational:
                    return new RationalBlock(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.SRational:
                    return new SignedRationalBlock(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Float:
                    return new FloatBlock(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.Double:
                    return new DoubleBlock(Source, dataPos, valueCount, dataOffset);

                case TiffTagDataType.IFD:
                case TiffTagDataType.IFD8:
                    DirectoryBlock tiffValue = new DirectoryBlock(Source, dataPos, valueType, valueCount, dataOffset);
                    TiffImageFileDirectory tiffImageFileDirectory = (TiffImageFileDirectory)tiffValue.GetValue();
                    tiffImageFileDirectory.SetByteOrder(id);
                    return tiffValue;

                default:
                    // Types outside the known set make the whole tag unreadable.
                    throw new TiffFileException(string.Format(StringTable.UnsupportedTagDataType(), (int)valueType));
            }
        }

        /// <summary>
        /// Adds data to a list prior to loading of the TIFF Image File Directory in order to
        /// distinguish between TIFF Image File Directories placed within the same source.
        /// </summary>
        /// <param name="tiffIfd">The TIFF Image File Directory.</param>
        /// <returns>
        /// <b>true</b> if data added to list; <b>false</b> if the TIFF Image File Directory have been already added to the list.
        /// </returns>
        private bool AddTiffImageFileDirectorySource(TiffImageFileDirectory tiffIfd)
        {
            // The registry is static and shared by all tags, so every access takes its lock.
            lock (exifSources)
            {
                if (!exifSources.ContainsKey(this.Source))
                {
                    exifSources[this.Source] = new List<TiffImageFileDirectory>();
                    // The source's entry is dropped when the source is disposed, so the static
                    // registry does not keep disposed sources alive.
                    Source.AddClosedHandler(new EventHandler(Source_Disposed));
                }
                else
                {
                    List<TiffImageFileDirectory> tiffIfds = exifSources[this.Source];
                    for (int i = 0; i < tiffIfds.Count; i++)
                    {
                        // Directories are told apart only by their offset within the same source.
                        if (tiffIfds[i].Offset == tiffIfd.Offset)
                            return false;
                    }
                }

                exifSources[this.Source].Add(tiffIfd);

                return true;
            }
        }

        /// <summary>
        /// Handles the Disposed event of the Source control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void Source_Disposed(object sender, EventArgs e)
        {
            ImageFileSource source = (ImageFileSource)sender;
            // The handler unsubscribes itself before removing the entry so a disposed source holds
            // no reference to this handler.
            source.RemoveClosedHandler(new EventHandler(Source_Disposed));
            lock (exifSources)
            {
                if (exifSources.ContainsKey(source))
                {
                    exifSources.Remove(source);
                }
            }
        }

        #endregion



        #region Explicit interface implementation

        int IComparable.CompareTo(object obj)
        {
            TiffTag other = (TiffTag)obj;
            // The difference of two ushort values always fits in int, so this gives ascending id
            // order without overflow.
            return Id - other.Id;
        }

        #endregion



        #region Event handlers

        /// <summary>
        /// Value property has been changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        void valueProperty_Changed(object sender, ImageFileBlockSourceInfoChangedEventArgs e)
        {
            OnChanged(e);
        }

        #endregion

    }
}
