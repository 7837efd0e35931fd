using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        #region Fields

        VintasoftImageMetadata _metadata;

        string _loadingErrorString;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a stream.
        /// </summary>
        public VintasoftImage(Stream stream)
            : this(stream, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a stream.
        /// </summary>
        public VintasoftImage(Stream stream, bool closeStreamAfterUse)
            : this(new DecoderFactory(stream, closeStreamAfterUse), 0, RenderingSettings.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a file.
        /// </summary>
        public VintasoftImage(string filename)
            : this(new DecoderFactory(filename, true), 0, RenderingSettings.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// that refers to the same image of the same source.
        /// </summary>
        internal VintasoftImage(ImageSourceInfo sourceInfo)
            : this(sourceInfo.GetSourceHandle(), sourceInfo.PageIndex, RenderingSettings.Empty)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the metadata of the image.
        /// </summary>
        public VintasoftImageMetadata Metadata
        {
            get
            {
                if (_metadata == null)
                    _metadata = new VintasoftImageMetadata(this);
                return _metadata;
            }
        }

        /// <summary>
        /// Gets a value indicating whether an error happened while the image was loaded (rendered).
        /// </summary>
        internal bool LoadingError
        {
            get { return _loadingErrorString != null; }
        }

        /// <summary>
        /// Gets the text of the loading error, or null.
        /// </summary>
        internal string LoadingErrorString
        {
            get { return _loadingErrorString; }
        }

        /// <summary>
        /// Gets a value indicating whether the image could not be loaded from its source.
        /// </summary>
        internal bool IsBad
        {
            get { return LoadingError; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Releases the decoded bitmap of an unchanged image, which is decoded again from its source
        /// when needed.
        /// </summary>
        public void ClearCache()
        {
            lock (this)
            {
                if (_sourceHandle == null || _isChanged || _pixelManipulator != null || _bitmap == null)
                    return;
                if (_ownsBitmap)
                    _bitmap.Dispose();
                _bitmap = null;
                _ownsBitmap = true;
            }
        }

        /// <summary>
        /// Records the loading error of the image (null: no error).
        /// </summary>
        internal void SetLoadingErrorString(string error)
        {
            _loadingErrorString = error;
        }

        /// <summary>
        /// Makes the image refer to a page of another source (the file it was saved to); the image
        /// then counts as unchanged.
        /// </summary>
        internal void ChangeSource(DecoderFactory sourceHandle, int pageIndex)
        {
            sourceHandle.AddReference();
            ReleaseSource();
            _sourceHandle = sourceHandle;
            _pageIndex = pageIndex;
            _isChanged = false;
            if (_metadata != null)
                _metadata.ResetCache();
        }

        #endregion

    }
}
