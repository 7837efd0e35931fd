using Vintasoft.Imaging.Codecs.ImageFiles.Gif;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a <see cref="GifPage"/> comment metadata.
    /// </summary>
    public class GifPageCommentMetadata : StringMetadataNode
    {

        #region Fields

        GifPage _page;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageCommentMetadata"/> class.
        /// </summary>
        /// <param name="page">The GIF image page.</param>
        internal GifPageCommentMetadata(GifPage page)
            : base(MetadataName.GifPageComment)
        {
            // The comment is stored on the page, not in the node.
            _page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets value, as an <see cref="System.String"/>.
        /// </summary>
        public override string TypedValue
        {
            get
            {
                return _page.Comments;
            }
            set
            {
                _page.Comments = value;
                // The page is updated before the event fires, so handlers that read TypedValue see
                // the new text.
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node has a value.
        /// </summary>
        /// <returns>
        /// <b>True</b> if this node has a value; otherwise, <b>false</b>.
        /// </returns>
        public override bool HasValue
        {
            get
            {
                // An empty string means there is no comment. A null comment counts as having a
                // value.
                return _page.Comments != "";
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Method, that is called, when metadata node is removed from parent node.
        /// </summary>
        protected override void OnRemoved()
        {
            // Removing the node clears the page comment to the same empty string that HasValue
            // treats as absent.
            _page.Comments = "";
        }

        #endregion

    }
}
