namespace Vintasoft.Imaging.Text
{
    /// <summary>
    /// Represents the data of an event that reports the result of a text search on an image.
    /// </summary>
    public class TextSearchedEventArgs : ImageEventArgs
    {
        #region Fields

        int _imageIndex;

        TextRegion _foundTextRegion;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextSearchedEventArgs" /> class.
        /// </summary>
        /// <param name="image">The image where the text is found.</param>
        /// <param name="imageIndex">The index of the image where the text is found.</param>
        /// <param name="foundTextRegion">The found text region; null when nothing more is found.</param>
        public TextSearchedEventArgs(VintasoftImage image, int imageIndex, TextRegion foundTextRegion)
            : base(image)
        {
            _imageIndex = imageIndex;
            _foundTextRegion = foundTextRegion;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the index of the image where the text is found.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
        }

        /// <summary>
        /// Gets the found text region; null when nothing more is found.
        /// </summary>
        public TextRegion FoundTextRegion
        {
            get
            {
                return _foundTextRegion;
            }
        }

        #endregion

    }
}
