using System;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// The Exif data of a JPEG file: the TIFF structure stored in the APP1 Exif segment, that is
    /// the directory of the main image (IFD0) and the directory of the thumbnail (IFD1), whose
    /// JPEG data the JPEGInterchangeFormat tags point to.
    /// </summary>
    public class ExifData
    {
        byte[] _data;
        TiffFileSource _source;
        TiffImageFileDirectory _imageFileDirectory;
        TiffImageFileDirectory _thumbnailFileDirectory;
        byte[] _thumbnail;
        bool _isChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifData"/> class with no tags.
        /// </summary>
        public ExifData()
            : this(new byte[0])
        {
            _imageFileDirectory = new TiffImageFileDirectory();
            _isChanged = true;
        }

        internal ExifData(byte[] data)
        {
            _data = data;
            if (data.Length < 8)
                return;
            _source = new TiffFileSource(new MemoryStream(data), null);
            _source.Position = 4;
            long offset = _source.ReadUInt32();
            if (offset == 0)
                return;
            _imageFileDirectory = new TiffImageFileDirectory(_source, offset);
            _source.Position = _imageFileDirectory.Offset + _imageFileDirectory.Length - 4;
            offset = _source.ReadUInt32();
            if (offset != 0)
                _thumbnailFileDirectory = new TiffImageFileDirectory(_source, offset);
        }

        /// <summary>
        /// Gets the directory of the main image (IFD0).
        /// </summary>
        public TiffImageFileDirectory ImageFileDirectory
        {
            get { return _imageFileDirectory; }
        }

        /// <summary>
        /// Gets the directory of the thumbnail (IFD1).
        /// </summary>
        public TiffImageFileDirectory ThumbnailFileDirectory
        {
            get { return _thumbnailFileDirectory; }
        }

        /// <summary>
        /// Gets a value indicating whether the Exif data holds a thumbnail.
        /// </summary>
        public bool HasThumbnail
        {
            get { return GetThumbnailData() != null; }
        }

        /// <summary>
        /// Returns the thumbnail.
        /// </summary>
        public VintasoftImage GetThumbnail()
        {
            byte[] thumbnail = GetThumbnailData();
            if (thumbnail == null)
                return null;
            return new JpegFile(new MemoryStream(thumbnail)).GetImage(null, null);
        }

        /// <summary>
        /// Sets the thumbnail (stored as JPEG), or removes it when <paramref name="image"/> is null.
        /// </summary>
        public void SetThumbnail(VintasoftImage image)
        {
            if (image == null)
            {
                _thumbnail = null;
                _thumbnailFileDirectory = null;
            }
            else
            {
                using (JpegFile file = new JpegFile(image, new JpegEncoderSettings(), null))
                {
                    MemoryStream stream = new MemoryStream();
                    file.Save(stream);
                    _thumbnail = stream.ToArray();
                }
                if (_thumbnailFileDirectory == null)
                    _thumbnailFileDirectory = new TiffImageFileDirectory();
            }
            _isChanged = true;
        }

        byte[] GetThumbnailData()
        {
            if (_thumbnail == null && _thumbnailFileDirectory != null && _source != null)
            {
                TiffTag offsetTag = _thumbnailFileDirectory.Tags.Find(TiffTagId.JPEGInterchangeFormat);
                TiffTag lengthTag = _thumbnailFileDirectory.Tags.Find(TiffTagId.JPEGInterchangeFormatLength);
                if (offsetTag == null || lengthTag == null)
                    return null;
                _source.Position = Convert.ToInt64(offsetTag.Data);
                _thumbnail = _source.ReadBytes(Convert.ToInt32(lengthTag.Data));
            }
            return _thumbnail;
        }

        /// <summary>
        /// Returns the TIFF structure: the bytes read when nothing is changed, otherwise the
        /// directories and the thumbnail written anew.
        /// </summary>
        internal byte[] GetData()
        {
            bool isChanged = _isChanged ||
                (_imageFileDirectory != null && _imageFileDirectory.IsChanged) ||
                (_thumbnailFileDirectory != null && _thumbnailFileDirectory.IsChanged);
            if (!isChanged || _imageFileDirectory == null)
                return _data;

            byte[] thumbnail = GetThumbnailData();
            MemoryStream stream = new MemoryStream();
            TiffFileSource target = new TiffFileSource(stream, new TiffFile());
            target.StartNewFile();
            TiffImageFileDirectory imageFileDirectory = new TiffImageFileDirectory(_imageFileDirectory);
            imageFileDirectory.Save(target, null);
            target.Position = 4;
            target.WriteUInt32((uint)imageFileDirectory.Offset);
            if (_thumbnailFileDirectory != null && thumbnail != null)
            {
                long thumbnailOffset = target.Length;
                target.Position = thumbnailOffset;
                target.WriteBytes(thumbnail, 0, thumbnail.Length);
                TiffImageFileDirectory thumbnailFileDirectory = new TiffImageFileDirectory(_thumbnailFileDirectory);
                SetTag(thumbnailFileDirectory, TiffTagId.JPEGInterchangeFormat, (uint)thumbnailOffset);
                SetTag(thumbnailFileDirectory, TiffTagId.JPEGInterchangeFormatLength, (uint)thumbnail.Length);
                thumbnailFileDirectory.Save(target, null);
                target.Position = imageFileDirectory.Offset + imageFileDirectory.Length - 4;
                target.WriteUInt32((uint)thumbnailFileDirectory.Offset);
            }
            return stream.ToArray();
        }

        static void SetTag(TiffImageFileDirectory directory, TiffTagId id, uint value)
        {
            TiffTag tag = directory.Tags.Find(id);
            if (tag != null)
                directory.Tags.Remove(tag);
            directory.Tags.Add(new TiffTag(id, value));
        }
    }
}
