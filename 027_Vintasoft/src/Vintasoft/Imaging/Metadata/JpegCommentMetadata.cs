using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a comment (COM segment) of JPEG file.
    /// </summary>
    public class JpegCommentMetadata : StringMetadataNode
    {
        #region Fields

        /// <summary>
        /// JPEG file, which contains the comment; null for a comment that is not in a file yet.
        /// </summary>
        JpegFile _file;

        /// <summary>
        /// The comment segment.
        /// </summary>
        CommentSegment _segment;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegCommentMetadata"/> class.
        /// </summary>
        /// <param name="file">JPEG file, which contains the comment.</param>
        /// <param name="segment">The comment segment.</param>
        internal JpegCommentMetadata(JpegFile file, CommentSegment segment)
            : base("Comment")
        {
            _file = file;
            _segment = segment;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public override string TypedValue
        {
            get { return _segment.GetText(); }
            set
            {
                if (IsReadOnly)
                    throw new System.InvalidOperationException();
                _segment.SetData(value);
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Removes the comment segment from JPEG file.
        /// </summary>
        protected override void OnRemoved()
        {
            if (_file != null)
                _file.GetSegments().Remove(_segment);
        }

        #endregion

    }
}
