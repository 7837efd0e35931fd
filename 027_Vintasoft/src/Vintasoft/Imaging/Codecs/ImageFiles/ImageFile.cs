using System;
using System.IO;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Base class for image files that expose a typed collection of pages.
    /// </summary>
    /// <typeparam name="TPage">Type of page.</typeparam>
    /// <typeparam name="TPageCollection">Type of page collection.</typeparam>
    public abstract class ImageFile<TPage, TPageCollection> : ImageFileBase<TPage>
        where TPage : ImagePage
        where TPageCollection : ImagePageCollection<TPage>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the image file class.
        /// </summary>
        /// <param name="filename">Image file name.</param>
        /// <param name="mode">Specifies how the file should be opened.</param>
        /// <param name="access">Specifies how the file can be accessed.</param>
        protected ImageFile(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access)
        {
        }

        /// <summary>
        /// Initializes a new instance of the image file class.
        /// </summary>
        /// <param name="stream">Stream that contains image file.</param>
        protected ImageFile(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Initializes a new instance of the image file class.
        /// </summary>
        protected ImageFile()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the collection of pages of this image file.
        /// </summary>
        public abstract TPageCollection Pages
        {
            // Derived types return their own collection type here, so callers get typed pages
            // without casting.
            get;
        }

        #endregion

    }
}
