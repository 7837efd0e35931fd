using System;
using System.IO;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles {
    /// <summary>
    /// Represents a file that has one image page.
    /// </summary>
    public abstract class SinglePageImageFile<T> : ImageFileBase<T> where T : ImagePage {

        #region Private fields

        /// <summary>
        /// The image page.
        /// </summary>
        T page;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of
        /// <see cref="Vintasoft.Imaging.Codecs.ImageFiles.SinglePageImageFile{T}"/> class
        /// using a file name, a file mode and a file access.
        /// </summary>
        /// <param name="filename">The image file name.</param>
        /// <param name="mode">The image file mode.</param>
        /// <param name="access">The image file access.</param>
        protected SinglePageImageFile(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access) { }

        /// <summary>
        /// Initializes a new instance of
        /// <see cref="Vintasoft.Imaging.Codecs.ImageFiles.SinglePageImageFile{T}"/> class using
        /// the specified stream.
        /// </summary>
        /// <param name="stream">Stream that represents image file.</param>
        protected SinglePageImageFile(Stream stream)
            : base(stream) { }

        /// <summary>
        /// Initializes a new instance of
        /// <see cref="Vintasoft.Imaging.Codecs.ImageFiles.SinglePageImageFile{T}"/> class without image.
        /// </summary>
        protected SinglePageImageFile() { }
        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets image page.
        /// </summary>
        public virtual T Page {
            // The page stays null for a file built with the parameterless constructor until a
            // derived class sets it.
            get { return page; }
            set {
                // Null is rejected so that code reading Page after construction can rely on a page
                // being present.
                if (value == null)
                    throw new ArgumentNullException();

                page = value;
            }
        }

        #endregion
    }
}
