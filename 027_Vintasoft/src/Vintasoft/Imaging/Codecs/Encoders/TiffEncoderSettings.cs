using System.Drawing;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Settings of the TIFF encoder.
    /// </summary>
    public class TiffEncoderSettings : EncoderSettings
    {
        TiffCompression _compression = TiffCompression.Zip;
        /// <summary>
        /// Gets or sets the compression of the image data.
        /// </summary>
        public TiffCompression Compression
        {
            get { return _compression; }
            set { _compression = value; }
        }

        TiffFileFormat _fileFormat = TiffFileFormat.LittleEndian;
        /// <summary>
        /// Gets or sets the byte order of a new file.
        /// </summary>
        public TiffFileFormat FileFormat
        {
            get { return _fileFormat; }
            set { _fileFormat = value; }
        }

        TiffFileVersion _fileVersion = TiffFileVersion.StandardTIFF;
        /// <summary>
        /// Gets or sets the version (TIFF or BigTIFF) of a new file.
        /// </summary>
        public TiffFileVersion FileVersion
        {
            get { return _fileVersion; }
            set { _fileVersion = value; }
        }

        bool _useStrips = true;
        /// <summary>
        /// Gets or sets whether the image data is stored in strips.
        /// </summary>
        public bool UseStrips
        {
            get { return _useStrips; }
            set
            {
                _useStrips = value;
                _useTiles = !value;
            }
        }

        bool _useTiles;
        /// <summary>
        /// Gets or sets whether the image data is stored in tiles.
        /// </summary>
        public bool UseTiles
        {
            get { return _useTiles; }
            set
            {
                _useTiles = value;
                _useStrips = !value;
            }
        }

        int _rowsPerStrip;
        /// <summary>
        /// Gets or sets the rows of a strip; 0 lets the encoder choose strips of about 8 KB.
        /// </summary>
        public int RowsPerStrip
        {
            get { return _rowsPerStrip; }
            set { _rowsPerStrip = value; }
        }

        Size _tileSize = new Size(256, 256);
        /// <summary>
        /// Gets or sets the size of a tile (TIFF tiles are multiples of 16 pixels).
        /// </summary>
        public Size TileSize
        {
            get { return _tileSize; }
            set { _tileSize = value; }
        }

        bool _supportLegacyTiffViewers;
        /// <summary>
        /// Gets or sets whether the byte counts of the data blocks are written as 32-bit values,
        /// which all readers understand.
        /// </summary>
        public bool SupportLegacyTiffViewers
        {
            get { return _supportLegacyTiffViewers; }
            set { _supportLegacyTiffViewers = value; }
        }

        AnnotationsFormat _annotationsFormat = AnnotationsFormat.VintasoftBinary;
        /// <summary>
        /// Gets or sets the format in which annotations are saved.
        /// </summary>
        public AnnotationsFormat AnnotationsFormat
        {
            get { return _annotationsFormat; }
            set { _annotationsFormat = value; }
        }

        bool _copyCommonMetadata = true;
        /// <summary>
        /// Gets or sets whether the common metadata of the source image is copied.
        /// </summary>
        public bool CopyCommonMetadata
        {
            get { return _copyCommonMetadata; }
            set { _copyCommonMetadata = value; }
        }

        bool _copyExifMetadata = true;
        /// <summary>
        /// Gets or sets whether the EXIF metadata of the source image is copied.
        /// </summary>
        public bool CopyExifMetadata
        {
            get { return _copyExifMetadata; }
            set { _copyExifMetadata = value; }
        }

        bool _copyGpsMetadata = true;
        /// <summary>
        /// Gets or sets whether the GPS metadata of the source image is copied.
        /// </summary>
        public bool CopyGpsMetadata
        {
            get { return _copyGpsMetadata; }
            set { _copyGpsMetadata = value; }
        }

        JpegEncoderSettings _jpegEncoderSettings = new JpegEncoderSettings();
        /// <summary>
        /// Gets or sets the settings of JPEG compression.
        /// </summary>
        public JpegEncoderSettings JpegEncoderSettings
        {
            get { return _jpegEncoderSettings; }
            set { _jpegEncoderSettings = value; }
        }

        /// <summary>
        /// Gets or sets the quality, in percents, of JPEG compression (the quality of
        /// <see cref="JpegEncoderSettings"/>).
        /// </summary>
        public int JpegQuality
        {
            get { return _jpegEncoderSettings.Quality; }
            set { _jpegEncoderSettings.Quality = value; }
        }

        Jpeg2000EncoderSettings _jpeg2000EncoderSettings = new Jpeg2000EncoderSettings();
        /// <summary>
        /// Gets or sets the settings of JPEG 2000 compression.
        /// </summary>
        public Jpeg2000EncoderSettings Jpeg2000EncoderSettings
        {
            get { return _jpeg2000EncoderSettings; }
            set { _jpeg2000EncoderSettings = value; }
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
