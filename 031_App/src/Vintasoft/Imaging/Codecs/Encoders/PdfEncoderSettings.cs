using System;
using System.Drawing;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Pdf;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Defines settings of <see cref="PdfEncoder"/> class.
    /// </summary>
    public sealed class PdfEncoderSettings : EncoderSettings
    {

        #region Fields

        PdfImageCompression _compression = PdfImageCompression.Auto;
        JpegEncoderSettings _jpegSettings = new JpegEncoderSettings();
        // the same default as PdfCompressionSettings
        int _zipCompressionLevel = 6;
        ChangePixelFormatToBlackWhiteCommand _binarizationCommand = new ChangePixelFormatToBlackWhiteCommand();
        bool _jbig2UseGlobals = true;
        Jbig2EncoderSettings _jbig2Settings = new Jbig2EncoderSettings();
        Jpeg2000EncoderSettings _jpeg2000Settings = null;
        PdfDocumentUpdateMode _updateMode = PdfDocumentUpdateMode.DoNotUpdateSavedPages;
        AnnotationsFormat _annotationsFormat = AnnotationsFormat.VintasoftBinary;
        // no limit is given by the callers: resources are written when the document is saved
        float _cacheSize = float.MaxValue;
        int _imageTileWidth = 0;
        int _imageTileHeight = 0;
        bool _generateAnnotationAppearance = false;
        PdfDocumentConformance _conformance = PdfDocumentConformance.NoConformance;
        bool _createThumbnails = false;
        // the same default as JpegEncoderSettings
        Size _thumbnailSize = new Size(160, 160);
        string _documentAuthor = "";
        string _documentCreator = "";
        string _documentKeywords = "";
        string _documentProducer = "";
        string _documentSubject = "";
        string _documentTitle = "";
        DateTime _documentCreationDate = DateTime.MinValue;
        DateTime _documentModifyDate = DateTime.MinValue;

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the image compression.
        /// </summary>
        public PdfImageCompression Compression
        {
            get { return _compression; }
            set { _compression = value; }
        }

        /// <summary>
        /// Gets or sets the JPEG compression settings.
        /// </summary>
        public JpegEncoderSettings JpegSettings
        {
            get { return _jpegSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("JpegSettings");
                _jpegSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the ZIP compression level (0..9).
        /// </summary>
        public int ZipCompressionLevel
        {
            get { return _zipCompressionLevel; }
            set { _zipCompressionLevel = Math.Min(Math.Max(value, 0), 9); }
        }

        /// <summary>
        /// Gets or sets the command that converts images to black-white (CCITT, JBIG2).
        /// </summary>
        public ChangePixelFormatToBlackWhiteCommand BinarizationCommand
        {
            get { return _binarizationCommand; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("BinarizationCommand");
                _binarizationCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether JBIG2 images share global segments.
        /// </summary>
        public bool Jbig2UseGlobals
        {
            get { return _jbig2UseGlobals; }
            set { _jbig2UseGlobals = value; }
        }

        /// <summary>
        /// Gets or sets the JBIG2 compression settings.
        /// </summary>
        public Jbig2EncoderSettings Jbig2Settings
        {
            get { return _jbig2Settings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Jbig2Settings");
                _jbig2Settings = value;
            }
        }

        /// <summary>
        /// Gets or sets the JPEG 2000 compression settings.
        /// </summary>
        public Jpeg2000EncoderSettings Jpeg2000Settings
        {
            get
            {
                if (_jpeg2000Settings == null)
                    _jpeg2000Settings = new Jpeg2000EncoderSettings();
                return _jpeg2000Settings;
            }
            set { _jpeg2000Settings = value; }
        }

        /// <summary>
        /// Gets or sets how an existing document is updated.
        /// </summary>
        public PdfDocumentUpdateMode UpdateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }

        /// <summary>
        /// Gets or sets the format of the annotations that are saved.
        /// </summary>
        public AnnotationsFormat AnnotationsFormat
        {
            get { return _annotationsFormat; }
            set { _annotationsFormat = value; }
        }

        /// <summary>
        /// Gets or sets the size, in megabytes, of encoded images after which the document resources are written.
        /// </summary>
        public float CacheSize
        {
            get { return _cacheSize; }
            set { _cacheSize = value; }
        }

        /// <summary>
        /// Gets or sets the width of image tiles; 0 - no tiling.
        /// </summary>
        public int ImageTileWidth
        {
            get { return _imageTileWidth; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageTileWidth");
                _imageTileWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of image tiles; 0 - no tiling.
        /// </summary>
        public int ImageTileHeight
        {
            get { return _imageTileHeight; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageTileHeight");
                _imageTileHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether appearances of annotations are generated.
        /// </summary>
        public bool GenerateAnnotationAppearance
        {
            get { return _generateAnnotationAppearance; }
            set { _generateAnnotationAppearance = value; }
        }

        /// <summary>
        /// Gets or sets the conformance the saved document must have.
        /// </summary>
        public PdfDocumentConformance Conformance
        {
            get { return _conformance; }
            set { _conformance = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether page thumbnails are created.
        /// </summary>
        public bool CreateThumbnails
        {
            get { return _createThumbnails; }
            set { _createThumbnails = value; }
        }

        /// <summary>
        /// Gets or sets the size of page thumbnails.
        /// </summary>
        public Size ThumbnailSize
        {
            get { return _thumbnailSize; }
            set { _thumbnailSize = value; }
        }

        /// <summary>
        /// Gets or sets the author of the document; "" - not changed.
        /// </summary>
        public string DocumentAuthor
        {
            get { return _documentAuthor; }
            set { _documentAuthor = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the creator of the document; "" - not changed.
        /// </summary>
        public string DocumentCreator
        {
            get { return _documentCreator; }
            set { _documentCreator = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the keywords of the document; "" - not changed.
        /// </summary>
        public string DocumentKeywords
        {
            get { return _documentKeywords; }
            set { _documentKeywords = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the producer of the document; "" - not changed.
        /// </summary>
        public string DocumentProducer
        {
            get { return _documentProducer; }
            set { _documentProducer = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the subject of the document; "" - not changed.
        /// </summary>
        public string DocumentSubject
        {
            get { return _documentSubject; }
            set { _documentSubject = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the title of the document; "" - not changed.
        /// </summary>
        public string DocumentTitle
        {
            get { return _documentTitle; }
            set { _documentTitle = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets the creation date of the document; DateTime.MinValue - not changed.
        /// </summary>
        public DateTime DocumentCreationDate
        {
            get { return _documentCreationDate; }
            set { _documentCreationDate = value; }
        }

        /// <summary>
        /// Gets or sets the modification date of the document; DateTime.MinValue - not changed.
        /// </summary>
        public DateTime DocumentModifyDate
        {
            get { return _documentModifyDate; }
            set { _documentModifyDate = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a copy of the settings.
        /// </summary>
        public override object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

    }
}
