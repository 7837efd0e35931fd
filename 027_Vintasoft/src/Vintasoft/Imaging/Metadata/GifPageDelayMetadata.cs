using Vintasoft.Imaging.Codecs.ImageFiles.Gif;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a <see cref="GifPage"/> delay metadata.
    /// </summary>
    public class GifPageDelayMetadata : IntMetadataNode
    {
        #region Fields

        GifPage _page;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageDelayMetadata"/> class.
        /// </summary>
        /// <param name="page">The GIF image page.</param>
        internal GifPageDelayMetadata(GifPage page)
            : base(MetadataName.GifPageDelay)
        {
            // The node stores no value of its own. Reads and writes go straight to this page.
            _page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets value, as an <see cref="System.Int32"/>.
        /// </summary>
        public override int TypedValue
        {
            get
            {
                return _page.Delay;
            }
            set
            {
                // Unlike the comment node, this setter raises no OnChanged, so listeners are not
                // told when the delay changes.
                _page.Delay = value;
            }
        }

        #endregion

    }
}
