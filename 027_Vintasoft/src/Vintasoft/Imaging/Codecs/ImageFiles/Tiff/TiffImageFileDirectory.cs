/*
 * Models one TIFF image file directory: a tag collection plus, when the tags point at image data,
 * an image-format object built on demand. A directory is read from a file source, built from an
 * image and encoder settings, or copied from a tag collection or another directory. When read from
 * a file, the source/offset constructor parses at once, and the Tags getter parses on first access
 * if no tags are loaded yet. Exif, GPS and Interoperability sub-directories are reached through
 * tags whose data is a nested directory, and their getters cache the nested collections. Save
 * writes changed image data first, then points the offset tags at the new data through UpdateInfo,
 * then saves changed tag values, and finally writes the entries, in place when possible or
 * appended at the end of the source.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Represents a TIFF image file directory.
    /// </summary>
    public sealed class TiffImageFileDirectory : ImageFileBlock, IDisposable
    {
        #region Fields

        /// <summary>
        /// Set once a tag collection exists, by Parse or by the building constructors; while it is
        /// false and a source exists, the Tags getter parses on demand.
        /// </summary>
        bool _isLoaded;

        /// <summary>
        /// Main tag collection; Parse and every constructor that creates it subscribe Tags_Changed,
        /// so any tag edit surfaces as a change of this block.
        /// </summary>
        TiffTagCollection _tags;

        // Exif tags
        TiffTagCollection _exifTags;

        // GPS tags
        TiffTagCollection _gpsTags;

        // Interoperability tags
        TiffTagCollection _interoperabilityTags;


        /// <summary>
        /// Object that stores information about an image stored in the IFD.
        /// </summary>
        private TiffImageBase _imageFormat;


        /// <summary>
        /// Byte order pushed into each tag by SetByteOrder and only read back by GetByteOrder.
        /// </summary>
        private ushort _byteOrder;

        /// <summary>
        /// Index assigned through SetDirectoryIndex; it stays zero until that is called.
        /// </summary>
        private int _directoryIndex;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffImageFileDirectory"/> class.
        /// </summary>
        public TiffImageFileDirectory()
            : this(new TiffTagCollection())
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TiffImageFileDirectory"/> class.
        /// </summary>
        /// <param name="source">The source of file with image block.</param>
        /// <param name="offset">The offset of image block in file.</param>
        internal TiffImageFileDirectory(ImageFileSource source, long offset)
            : base(source, offset)
        {
            // Reading happens eagerly, so a file-backed directory has its tags and Length before
            // the constructor returns; Parse throws TiffFileException on a truncated header or an
            // entry count that cannot fit in the file.
            Parse();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TiffImageFileDirectory"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="encoderSettings">The encoder settings.</param>
        /// <param name="progressController">Object that can be used to cancel the execution of long operations.</param>
        /// <exception cref="System.ArgumentNullException"><b>image</b> or <b>encoderSettings</b> is null.</exception>
        /// <exception cref="OperationCanceledException">The operation was canceled in <see cref="IProgressController"/> object.</exception>
        internal TiffImageFileDirectory(
            VintasoftImage image,
            TiffEncoderSettings encoderSettings,
            IProgressController progressController)
            : base(null, 0)
        {
            // The block reports itself as changing before the tags are built and as changed at the
            // end, the same pairing the other building constructors use.
            OnChanging(EventArgs.Empty);

            // The image is encoded into an image-info object whose dimensions, compression, strips
            // or tiles drive every tag added below.
            _imageFormat = CcittEncoderDefaults.CreateImageInfo(image, encoderSettings, progressController);

            _tags = new TiffTagCollection();
            _tags.Changed += new EventHandler(Tags_Changed);
            _tags.Add(new TiffTag(TiffTagId.NewSubFileType, 0u));
            // GetMeaningfulValue picks the narrowest integer type, so a width of 2480 is stored as
            // ushort and a width of 70000 as uint.
            _tags.Add(new TiffTag(TiffTagId.ImageWidth, GetMeaningfulValue(_imageFormat.ImageWidth)));
            _tags.Add(new TiffTag(TiffTagId.ImageLength, GetMeaningfulValue(_imageFormat.ImageHeight)));
            _tags.Add(new TiffTag(TiffTagId.BitsPerSample, _imageFormat.BitsPerSample));
            _tags.Add(new TiffTag(TiffTagId.Compression, (ushort)_imageFormat.Compression));
            _tags.Add(new TiffTag(TiffTagId.PhotometricInterpretation, (ushort)_imageFormat.Photometric));

            // Shared by the strip and tile branches so the Old JPEG block below can read the first
            // offset and byte count of whichever layout was filled last.
            uint[] offsetArray = null;
            Array bytesArray = null;
            if (_imageFormat.Strips != null)
            {
                // Offsets are computed from base 0 here; Save later writes the image data to the
                // target source, and UpdateInfo then replaces StripOffsets and StripByteCounts
                // with the positions actually written.
                offsetArray = _imageFormat.GetDataOffset(_imageFormat.Strips, 0);
                _tags.Add(new TiffTag(TiffTagId.StripOffsets, offsetArray));

                // The SupportLegacyTiffViewers setting is passed through as the second argument of
                // GetDataLength.
                bytesArray = _imageFormat.GetDataLength(_imageFormat.Strips, encoderSettings.SupportLegacyTiffViewers);
                _tags.Add(new TiffTag(TiffTagId.StripByteCounts, bytesArray));

                _tags.Add(new TiffTag(TiffTagId.RowsPerStrip, GetMeaningfulValue(_imageFormat.RowsPerStrip)));
            }
            // If both strips and tiles exist, this branch runs second and overwrites offsetArray
            // and bytesArray, so the Old JPEG tags then take tile values.
            if (_imageFormat.Tiles != null)
            {
                offsetArray = _imageFormat.GetDataOffset(_imageFormat.Tiles, 0);
                _tags.Add(new TiffTag(TiffTagId.TileOffsets, offsetArray));

                bytesArray = _imageFormat.GetDataLength(_imageFormat.Tiles, encoderSettings.SupportLegacyTiffViewers);
                _tags.Add(new TiffTag(TiffTagId.TileByteCounts, bytesArray));

                // Tile dimensions come from the encoder settings rather than from the image info.
                _tags.Add(new TiffTag(TiffTagId.TileWidth, GetMeaningfulValue(encoderSettings.TileSize.Width)));
                _tags.Add(new TiffTag(TiffTagId.TileLength, GetMeaningfulValue(encoderSettings.TileSize.Height)));
            }
            // Old-style JPEG also gets JPEGInterchangeFormat and its length, taken from the first
            // entry of the offset and byte-count arrays filled above.
            if (_imageFormat.Compression == TiffCompression.OldJpeg)
            {
                _tags.Add(new TiffTag(TiffTagId.JPEGInterchangeFormat, offsetArray[0]));
                _tags.Add(new TiffTag(TiffTagId.JPEGInterchangeFormatLength, bytesArray.GetValue(0)));
            }

            // A zero predictor adds no Predictor tag.
            if (_imageFormat.Predictor != 0)
                _tags.Add(new TiffTag(TiffTagId.Predictor, GetMeaningfulValue(_imageFormat.Predictor)));

            // Orientation 1, PlanarConfiguration 1 and ResolutionUnit 2 are fixed for every
            // encoded image; with unit 2 the Resolution property reads XResolution and YResolution
            // back as pixels per inch without scaling.
            _tags.Add(new TiffTag(TiffTagId.Orientation, (ushort)1));
            _tags.Add(new TiffTag(TiffTagId.SamplesPerPixel, _imageFormat.SamplesPerPixel));
            _tags.Add(new TiffTag(TiffTagId.PlanarConfiguration, (ushort)1));
            _tags.Add(new TiffTag(TiffTagId.XResolution, _imageFormat.XResolution));
            _tags.Add(new TiffTag(TiffTagId.YResolution, _imageFormat.YResolution));
            _tags.Add(new TiffTag(TiffTagId.ResolutionUnit, (ushort)2));

            // Only an image info with a color map produces a ColorMap tag.
            if (_imageFormat.ColorMap != null)
                _tags.Add(new TiffTag(TiffTagId.ColorMap, _imageFormat.ColorMap));

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            // Marked loaded so the Tags getter never tries to parse; this block has no source
            // until it is saved.
            _isLoaded = true;
        }


        /// <summary>
        /// Wraps a tag collection into a source-less directory; the Exif, GPS and Interoperability
        /// setters use it to turn a collection into the data of a sub-directory tag.
        /// </summary>
        internal TiffImageFileDirectory(TiffTagCollection tags)
            : base(null, 0)
        {
            OnChanging(EventArgs.Empty);

            // A new collection is built from the given one, and only that new collection is
            // subscribed to and owned by this directory.
            _tags = new TiffTagCollection(tags);
            _tags.Changed += new EventHandler(Tags_Changed);
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            _isLoaded = true;
        }

        /// <summary>
        /// Copies another directory: keeps its source and offset, builds a new tag collection from
        /// its tags, and builds a new image format bound to the new tags when the original has one.
        /// </summary>
        internal TiffImageFileDirectory(TiffImageFileDirectory ifd)
            : base(ifd.Source, ifd.Offset)
        {
            OnChanging(EventArgs.Empty);

            _tags = new TiffTagCollection(ifd.Tags);
            _tags.Changed += new EventHandler(Tags_Changed);

            // Reading ifd.ImageFormat may build the original's format on demand; when the original
            // has no strip, tile or JPEG offset tag it yields null and no format is copied.
            if (ifd.ImageFormat != null)
            {
                _imageFormat = new TiffImageBase(_tags, ifd.ImageFormat);
            }

            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs(true));
            _isLoaded = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the tags of this IFD.
        /// </summary>
        public TiffTagCollection Tags
        {
            get
            {
                // Covers directories that have a source but no parsed tags yet; source-less
                // directories return the collection set by a constructor.
                if (!_isLoaded && Source != null)
                    Parse();
                return _tags;
            }
        }


        /// <summary>
        /// Gets Exif tags of this IFD.
        /// </summary>
        /// <value>If this IFD does
        /// not have Exif tags, then this property return null.</value>
        public TiffTagCollection ExifTags
        {
            get
            {
                // The nested collection is cached once found; while there is no ExifIfd tag, or
                // its data is not a directory, the result stays null and the lookup repeats on
                // each get.
                if (_exifTags == null)
                    _exifTags = GetChildTags(Tags, TiffTagId.ExifIfd);
                return _exifTags;
            }
            set
            {
                // Setting the collection the getter already returns does nothing, so it is not
                // wrapped in another directory.
                if (ExifTags == value)
                    return;
                if (value == null)
                {
                    Tags.Remove(TiffTagId.ExifIfd);
                }
                else
                {
                    // The value is wrapped in a new directory, so the getter later returns that
                    // directory's collection rather than the object passed in; an existing ExifIfd
                    // tag is reused and only its data replaced.
                    TiffImageFileDirectory ifd = new TiffImageFileDirectory(value);
                    TiffTag tag = Tags.Find(TiffTagId.ExifIfd);
                    if (tag == null)
                    {
                        tag = new TiffTag(TiffTagId.ExifIfd, ifd);
                        Tags.Add(tag);
                    }
                    else
                    {
                        tag.Data = ifd;
                    }
                }
                // The cache is cleared so the next get reads the collection back from the tag just
                // written or removed.
                _exifTags = null;
            }
        }


        /// <summary>
        /// Gets GPS tags of this IFD.
        /// </summary>
        /// <value>If this IFD does
        /// not have GPS tags, then this property return null.</value>
        public TiffTagCollection GpsTags
        {
            get
            {
                // Same caching as ExifTags, keyed on the GpsIfd tag.
                if (_gpsTags == null)
                    _gpsTags = GetChildTags(Tags, TiffTagId.GpsIfd);
                return _gpsTags;
            }
            set
            {
                if (GpsTags == value)
                    return;

                if (value == null)
                {
                    Tags.Remove(TiffTagId.GpsIfd);
                }
                else
                {
                    // Wrapped in a new directory as in the ExifTags setter, so the stored
                    // collection is the wrapper's, not the value itself.
                    TiffImageFileDirectory ifd = new TiffImageFileDirectory(value);
                    TiffTag tag = Tags.Find(TiffTagId.GpsIfd);
                    if (tag == null)
                    {
                        tag = new TiffTag(TiffTagId.GpsIfd, ifd);
                        Tags.Add(tag);
                    }
                    else
                    {
                        tag.Data = ifd;
                    }
                }
                _gpsTags = null;
            }
        }


        /// <summary>
        /// Gets Interoperability tags of this IFD.
        /// </summary>
        /// <value>If this IFD does
        /// not have Interoperability tags, then this property return null.</value>
        public TiffTagCollection InteroperabilityTags
        {
            get
            {
                if (_interoperabilityTags == null)
                {
                    // Looked up first in the main directory; when absent there, the Exif
                    // sub-directory is searched as well.
                    _interoperabilityTags = GetChildTags(Tags, TiffTagId.InteroperabilityIfd);
                    if (_interoperabilityTags == null &&
                        ExifTags != null)
                        _interoperabilityTags = GetChildTags(ExifTags, TiffTagId.InteroperabilityIfd);
                }
                return _interoperabilityTags;
            }
            set
            {
                if (InteroperabilityTags == value)
                    return;
                if (value == null)
                {
                    // The setter only touches the InteroperabilityIfd tag of the main directory,
                    // even when the getter found the collection inside the Exif sub-directory.
                    Tags.Remove(TiffTagId.InteroperabilityIfd);
                }
                else
                {
                    TiffImageFileDirectory ifd = new TiffImageFileDirectory(value);
                    TiffTag tag = Tags.Find(TiffTagId.InteroperabilityIfd);
                    if (tag == null)
                    {
                        tag = new TiffTag(TiffTagId.InteroperabilityIfd, ifd);
                        Tags.Add(tag);
                    }
                    else
                    {
                        tag.Data = ifd;
                    }
                }
                _interoperabilityTags = null;
            }
        }


        /// <summary>
        /// Gets image resolution (in pixels per inch), for which this IFD was created.
        /// </summary>
        /// <value>If this IFD does not have information about resolution,
        /// then the screen resolution is returned.</value>
        internal Resolution Resolution
        {
            get
            {
                // Values stay zero for a missing tag; the result is the stored X and Y resolution,
                // or the screen DPI when neither tag yields a usable value.
                float resX = 0;
                float resY = 0;
                // True means the screen DPI is returned; it is cleared only once at least one
                // resolution value is positive, and can be set again below for values without an
                // absolute unit.
                bool hasResolution = true;

                TiffTagCollection tags = Tags;
                TiffTag xResTag = tags.Find(TiffTagId.XResolution);
                TiffTag yResTag = tags.Find(TiffTagId.YResolution);
                if (xResTag != null || yResTag != null)
                {
                    // X resolution tag exists
                    if (xResTag != null)
                        resX = xResTag.GetBlockValue().GetSingleValue();
                    // Y resolution tag exists
                    if (yResTag != null)
                        resY = yResTag.GetBlockValue().GetSingleValue();
                    // A single positive value is copied to the other axis, so XResolution 300 with
                    // no YResolution gives 300 x 300.
                    if (resX > 0 || resY > 0)
                    {
                        hasResolution = false;
                        if (resX == 0)
                            resX = resY;
                        else if (resY == 0)
                            resY = resX;

                        bool inchUnits = true;
                        TiffTag unitsTag = tags.Find(TiffTagId.ResolutionUnit);
                        if (unitsTag != null)
                        {
                            // resolution units
                            ushort unitCode = (ushort)unitsTag.GetBlockValue().GetValue();
                            // Unit 2 keeps the values; unit 3 converts pixels per centimeter to
                            // pixels per inch, e.g. 118.11 x 2.54 is about 300. Any other code, or
                            // no ResolutionUnit tag, leaves inchUnits true.
                            switch (unitCode)
                            {
                                case 2: // inch units
                                    {
                                        inchUnits = false;
                                        break;
                                    }
                                case 3: // centimeter units, convert centimeters to inch
                                    {
                                        inchUnits = false;
                                        resX *= 2.54f;
                                        resY *= 2.54f;
                                        break;
                                    }
                            }
                        }
                        // if resolution has no absolute unit
                        if (inchUnits)
                        {
                            // Without an absolute unit the values are kept only when both exceed
                            // 1: an aspect ratio such as 1 x 1 falls back to screen DPI, while 72
                            // x 72 is returned as is.
                            if (resX <= 1 ||
                                resY <= 1)
                                hasResolution = true;
                        }
                    }
                }
                if (hasResolution)
                    return new Resolution(ImagingEnvironment.ScreenDpiX, ImagingEnvironment.ScreenDpiY);
                return new Resolution(resX, resY);
            }
        }


        /// <summary>
        /// Gets format of image, stored in current IFD.
        /// </summary>
        internal TiffImageBase ImageFormat
        {
            get
            {
                // if image format is not loaded
                if (_imageFormat == null)
                {
                    // The format is built only when the tags point at image data through
                    // JPEGInterchangeFormat, StripOffsets or TileOffsets; otherwise null is
                    // returned and the check repeats on the next get.
                    TiffTag xTag = Tags.Find(TiffTagId.JPEGInterchangeFormat);
                    if (xTag != null)
                    {
                        // Each branch calls the same factory with the tags and source; the three
                        // lookups only decide whether it is called at all.
                        _imageFormat = CcittEncoderDefaults.CreateImageInfo(Tags, Source);
                    }
                    else
                    {
                        TiffTag yTag = Tags.Find(TiffTagId.StripOffsets);
                        if (yTag != null)
                        {
                            _imageFormat = CcittEncoderDefaults.CreateImageInfo(Tags, Source);
                        }
                        else
                        {
                            TiffTag zTag = Tags.Find(TiffTagId.TileOffsets);
                            if (zTag != null)
                            {
                                _imageFormat = CcittEncoderDefaults.CreateImageInfo(Tags, Source);
                            }
                        }
                    }
                }

                return _imageFormat;
            }
        }

        /// <summary>
        /// Gets the index of this directory.
        /// </summary>
        internal int DirectoryIndex
        {
            get
            {
                return _directoryIndex;
            }
        }

        #endregion


        #region Methods

        #region PUBLIC

        /// <summary>
        /// Saves the block to specified source.
        /// </summary>
        /// <param name="source">Source for saving.</param>
        /// <param name="progressController">Object that can be used to cancel the execution of long operations.</param>
        /// <exception cref="OperationCanceledException">The operation was canceled in <see cref="IProgressController"/> object.</exception>
        public override void Save(ImageFileSource source, IProgressController progressController)
        {
            OnSaving(EventArgs.Empty);

            // Length before anything is written, used to cut the stream back if the result would
            // pass the size limit of the file version.
            long sourceLength = source.Length;
            if (ImageFormat != null)
            {
                // Image data is written when the format reports changes or when saving to another
                // source than the one it was read from; a newly built directory has a null Source,
                // so its data is always written.
                if (ImageFormat.IsChanged || Source != source)
                {
                    ImageFormat.Save(source, progressController);

                    // update strips and tiles
                    UpdateInfo();
                    _imageFormat.Dispose();
                    _imageFormat = null;
                }
            }

            // save changed tags
            for (int i = 0; i < Tags.Count; i++)
            if (Tags[i].GetBlockValue().IsChanged)
                Tags[i].GetBlockValue().Save(source);

            // The new directory size depends on the file version and the tag count, and decides
            // below whether the old location can be reused.
            int length = TiffIfdEntrySizes.GetIfdByteLength(source, Tags.Count);

            // Entries are written only when the block reports a change, even if tag values were
            // saved above.
            if (IsChanged)
            {
                // write the IFD bytes
                long offset = source.Length;
                // The stream is locked for the whole write so positioning and writing are not
                // interleaved with other users of the same stream.
                lock (source.Stream)
                {
                    // By default the directory is appended at the end of the source. On the same
                    // source the old position is reused when the old directory is at least as long
                    // as the new one, or when it ends exactly at the end of the file and can grow
                    // there.
                    if (Source == source)
                    {
                        // if saved IFD has smaller length vs IFD in file
                        if (Length >= length)
                        {
                            offset = Offset;
                        }
                        else if (Offset + Length == source.Length)
                        {
                            // if IFD is last block in file
                            offset = Offset;
                        }
                    }

                    source.Position = offset;

                    // Classic TIFF writes a 2-byte entry count and a 4-byte next-directory offset;
                    // BigTIFF uses 8 bytes for each.
                    TiffFileVersion version = ((TiffFileSource)source).GetFileVersion();
                    if (version == TiffFileVersion.StandardTIFF)
                    {
                        source.WriteUInt16((ushort)Tags.Count);
                    }
                    else
                    {
                        source.WriteInt64(Tags.Count);
                    }

                    // Entries are sorted before writing because TIFF requires ascending tag IDs.
                    Tags.SortTags();
                    for (int i = 0; i < Tags.Count; i++)
                    {
                        Tags[i].Save(source);
                    }

                    // The next-directory offset is written as zero.
                    if (version == TiffFileVersion.StandardTIFF)
                    {
                        source.WriteUInt32(0);
                    }
                    else
                    {
                        source.WriteInt64(0);
                    }

                    // 0x400 is 1024 bytes below the limit; passing it cuts the stream back to
                    // sourceLength, which also discards image data and tag values written earlier
                    // in this call, and then throws.
                    if (version == TiffFileVersion.StandardTIFF &&
                        source.Length >= uint.MaxValue - 0x400) // 4GB - 1KB
                    {
                        source.Stream.SetLength(sourceLength);
                        source.Stream.Flush();
                        throw new TiffFileException(StringTable.GetTooBigTiffFile4());
                    }
                    if (version == TiffFileVersion.BigTIFF &&
                        source.Length >= long.MaxValue - 0x400)
                    {
                        source.Stream.SetLength(sourceLength);
                        source.Stream.Flush();
                        throw new TiffFileException(StringTable.GetTooBigTiffFile8());
                    }
                }

                // Length and the new source and offset are recorded only after a successful write.
                SetLength(length);
                OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, offset));
            }
        }


        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The format string comes from the string table and receives the tag count.
            return string.Format(StringTable.GetTiffImageFileDirectoryToString(), Tags.Count);
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only the image format is released; the tags are kept, so the directory stays usable
            // and ImageFormat rebuilds the format on its next access.
            if (_imageFormat != null)
            {
                _imageFormat.Dispose();
                _imageFormat = null;
            }
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Parses the content of the block.
        /// </summary>
        protected override void Parse()
        {
            // A source-less directory has nothing to read; its tags come from a constructor.
            if (Source == null)
                return;

            lock (Source.Stream)
            {
                // The directory starts with its entry count at Offset.
                Source.Position = Offset;
                TiffFileVersion version = ((TiffFileSource)Source).GetFileVersion();

                // block header
                long length = Offset;
                // if classic TIFF file
                if (version == TiffFileVersion.StandardTIFF)
                {
                    // Classic TIFF needs 2 bytes for the entry count and 4 for the next-directory
                    // offset; BigTIFF needs 8 and 8.
                    length += 6;
                }
                // if BigTiff file
                else
                {
                    length += 16;
                }

                if (length > Source.Length)
                    throw new TiffFileException(StringTable.GetIfdHeaderIsCorrupted());

                // read IFD length (count tags)
                long dirEntryCount;
                // if classic TIFF file
                if (version == TiffFileVersion.StandardTIFF)
                {
                    dirEntryCount = Source.ReadUInt16();
                }
                // if BigTiff file
                else
                {
                    dirEntryCount = Source.ReadInt64();
                }

                //  tags of IFD
                _tags = new TiffTagCollection();
                // A fresh collection replaces any earlier one, so parsing again drops tag edits
                // made before it.
                _tags.Changed += new EventHandler(Tags_Changed);

                // length of tag entry
                int tagEntryLength = TiffIfdEntrySizes.GetEntryByteLength(Source);
                // position of first tag element
                long tagPos = Source.Position;
                // all tag entries must fit in the file
                if (dirEntryCount < 0 ||
                    dirEntryCount > (Source.Length - tagPos) / tagEntryLength)
                    throw new TiffFileException(StringTable.GetIfdHeaderIsCorrupted());
                // read tags
                for (int i = 0; i < dirEntryCount; i++)
                {
                    // read tag from file
                    TiffTag tag = new TiffTag(Source, tagPos);
                    _tags.AddTag(tag);
                    // Entries are consecutive fixed-size records; with 12-byte entries and 120
                    // bytes left after the count, the check above allows at most 10.
                    tagPos += tagEntryLength;
                }

                // Length follows from the number of tags read, not from the bytes consumed while
                // reading tag data.
                SetLength(TiffIfdEntrySizes.GetIfdByteLength(Source, _tags.Count));

                // Set under the lock so the Tags getter stops parsing once this completes.
                _isLoaded = true;
            }
        }


        /// <summary>
        /// Sets the image resolution (in pixels per inch) of this IFD.
        /// </summary>
        /// <param name="value">The resolution.</param>
        internal void SetResolution(Resolution value)
        {
            TiffRational xRational;
            TiffRational yRational;
            // The resolution is turned into two TIFF rationals for the XResolution and YResolution
            // tags.
            TiffRational.ConvertResolutionToTiffRationals(value, out xRational, out yRational);

            // Tags is read once, which parses a file-backed directory if needed.
            TiffTagCollection tags = Tags;

            TiffTag xResolutionTag = tags.Find(TiffTagId.XResolution);
            if (xResolutionTag == null)
            {
                tags.Add(new TiffTag(TiffTagId.XResolution, xRational));
            }
            else
            {
                xResolutionTag.Data = xRational;
            }

            TiffTag yResolutionTag = tags.Find(TiffTagId.YResolution);
            if (yResolutionTag == null)
            {
                tags.Add(new TiffTag(TiffTagId.YResolution, yRational));
            }
            else
            {
                yResolutionTag.Data = yRational;
            }

            // The unit is forced to 2, so the Resolution property reads the rationals back as
            // pixels per inch without conversion.
            TiffTag unitsTag = tags.Find(TiffTagId.ResolutionUnit);
            if (unitsTag == null)
            {
                tags.Add(new TiffTag(TiffTagId.ResolutionUnit, (ushort)2));
            }
            else
            {
                unitsTag.Data = (ushort)2;
            }
        }


        /// <summary>
        /// Returns the value last passed to SetByteOrder.
        /// </summary>
        internal ushort GetByteOrder()
        {
            return _byteOrder;
        }


        internal void SetByteOrder(ushort value)
        {
            _byteOrder = value;

            // Uses the _tags field rather than Tags, so no parsing happens; only tags present now
            // receive the value through SetDirectoryKind.
            for (int i = 0; i < _tags.Count; i++)
            {
                _tags[i].SetDirectoryKind(value);
            }
        }


        /// <summary>
        /// Stores the index returned by DirectoryIndex.
        /// </summary>
        internal void SetDirectoryIndex(int value)
        {
            _directoryIndex = value;
        }


        /// <summary>
        /// For StripOffsets and JPEGInterchangeFormat the size comes from the companion length tag
        /// through GetLongValue; any other tag reports the Length of its own value block.
        /// </summary>
        internal long GetTagDataSize(TiffTag tag)
        {
            switch (tag.Id)
            {
                // if tag contains offset of image data
                case (ushort)TiffTagId.StripOffsets: // strip offsets
                    {
                        TiffTag byteCountTag = Tags.Find(TiffTagId.StripByteCounts); // strip byte counts
                        if (byteCountTag != null)
                        {
                            return byteCountTag.GetBlockValue().GetLongValue();
                        }
                        else
                        {
                            // StripOffsets without StripByteCounts throws, since the data size
                            // cannot be known.
                            throw new TiffFileException(StringTable.GetIfdStripOffsetsIsIncorrect());
                        }
                    }
                case (ushort)TiffTagId.JPEGInterchangeFormat: // JPEGInterchangeFormat (Old-style JPEG compression)
                    {
                        TiffTag byteCountTag = Tags.Find(TiffTagId.JPEGInterchangeFormatLength); // JPEGInterchangeFormatLength
                        if (byteCountTag != null)
                        {
                            return byteCountTag.GetBlockValue().GetLongValue();
                        }
                        else
                        {
                            // Without JPEGInterchangeFormatLength, a StripByteCounts tag with
                            // exactly one entry is taken as the JPEG stream length; no tag or more
                            // entries throws TiffFileException.
                            TiffTag tileOffsetsTag = Tags.Find(TiffTagId.StripByteCounts); // strip byte counts
                            if (tileOffsetsTag != null && tileOffsetsTag.Count == 1)
                            {
                                return tileOffsetsTag.GetBlockValue().GetLongValue();
                            }
                            else
                            {
                                throw new TiffFileException(StringTable.GetIfdJpegInterchangeFormatLengthNotFound());
                            }
                        }

                    }
                default:
                    break;
            }
            return tag.GetBlockValue().Length;
        }


        /// <summary>
        /// Handles the Changed event of Tags object.
        /// </summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Tags_Changed(object sender, EventArgs e)
        {
            // Every tag edit is reported as a Changing/Changed pair on this block, in the order
            // the constructors use.
            OnChanging(EventArgs.Empty);
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }


        /// <summary>
        /// Called by Save after image data is written, to point the location tags of strips, tiles
        /// or the JPEG stream at their new positions.
        /// </summary>
        private void UpdateInfo()
        {
            OnChanging(EventArgs.Empty);

            bool isUpdated = false;

            TiffTag offsetTag = Tags.Find(TiffTagId.StripOffsets);
            TiffTag lengthTag = Tags.Find(TiffTagId.StripByteCounts);
            TiffTag tileWidthTag = Tags.Find(TiffTagId.TileWidth);

            // if image stripped
            if (offsetTag != null &&
                lengthTag != null &&
                tileWidthTag == null) // TileWidth == null, stripped image
            {
                // ImageFormat is still the object just saved; Save disposes it only after this
                // method returns.
                TiffImageBase imageFormat = ImageFormat;

                // update strips
                Array stripArray = imageFormat.GetStripOffsets();
                offsetTag.Data = stripArray;

                // useShort is false when the existing byte-count tag has type Short and true
                // otherwise.
                bool useShort = true;
                if (lengthTag.Type == TiffTagDataType.Short)
                {
                    useShort = false;
                }
                lengthTag.Data = imageFormat.GetDataLength(imageFormat.Strips, useShort);

                TiffTag byteTag = Tags.Find(TiffTagId.JPEGInterchangeFormat);
                if (byteTag != null)
                {
                    // JPEGInterchangeFormat, when present, follows the first strip offset.
                    byteTag.Data = stripArray.GetValue(0);
                }
                isUpdated = true;
            }

            // if image tiled
            TiffTag tileOffsetsTag = Tags.Find(TiffTagId.TileOffsets);
            TiffTag tileLengthTag = Tags.Find(TiffTagId.TileByteCounts);
            // Checked independently of the strip case, so tiled images are recognized by their
            // offset and byte-count tags alone.
            if (tileOffsetsTag != null &&
                tileLengthTag != null)
            {
                TiffImageBase imageFormat = ImageFormat;

                // update tiles
                Array tileArray = imageFormat.GetTileOffsets();
                tileOffsetsTag.Data = tileArray;

                bool useShort = true;
                if (tileLengthTag.Type == TiffTagDataType.Short)
                {
                    useShort = false;
                }
                tileLengthTag.Data = imageFormat.GetDataLength(imageFormat.Tiles, useShort);

                TiffTag byteTag = Tags.Find(TiffTagId.JPEGInterchangeFormat);
                if (byteTag != null)
                {
                    byteTag.Data = tileArray.GetValue(0);
                }
                isUpdated = true;
            }

            // The JPEG stream block is considered only when neither strips nor tiles were updated.
            if (!isUpdated)
            {
                BlockInfo offsetGrid = ImageFormat.JpegBlock;
                if (offsetGrid != null)
                {
                    TiffTag jpegOffsetTag = Tags.Find(TiffTagId.JPEGInterchangeFormat);
                    TiffTag jpegLengthTag = Tags.Find(TiffTagId.JPEGInterchangeFormatLength);
                    if (jpegOffsetTag != null &&
                        jpegLengthTag != null)
                    {
                        long offset = offsetGrid.Offset;
                        long length = offsetGrid.Length;

                        // Only 32-bit unsigned tag values are updated; any other value type throws
                        // NotSupportedException.
                        if (jpegOffsetTag.GetBlockValue() is UIntTagValue)
                        {
                            jpegOffsetTag.Data = (uint)offset;
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                        if (jpegLengthTag.GetBlockValue() is UIntTagValue)
                        {
                            jpegLengthTag.Data = (uint)length;
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }
                }
            }

            // Paired with the OnChanging call at the start so listeners see one change for all tag
            // updates.
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }


        /// <summary>
        /// Gets meaningful value of data offset or length.
        /// </summary>
        private object GetMeaningfulValue(long offsetOrLength)
        {
            // Thresholds: 65535 gives ushort, 65536 gives uint, 4294967296 stays long; the boxed
            // result becomes tag data, so the tag type follows the value.
            if (offsetOrLength <= ushort.MaxValue)
            {
                return (ushort)offsetOrLength;
            }
            if (offsetOrLength <= uint.MaxValue)
            {
                return (uint)offsetOrLength;
            }
            return offsetOrLength;
        }


        /// <summary>
        /// Gets the child tags.
        /// </summary>
        /// <param name="tags">The tags collection.</param>
        /// <param name="id">The ID of child tags collection.</param>
        /// <returns>The child tags collection.</returns>
        private TiffTagCollection GetChildTags(TiffTagCollection tags, TiffTagId id)
        {
            // Returns null when the tag is missing or its data is not a nested directory.
            TiffTag tag = tags.Find(id);
            if (tag != null)
            {
                TiffImageFileDirectory ifd = tag.Data as TiffImageFileDirectory;
                if (ifd != null)
                    return ifd.Tags;
            }
            return null;
        }

        #endregion

        #endregion
    }
}
