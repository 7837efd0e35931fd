using System;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// Represents array.
    /// </summary>
    /// <typeparam name="T">Array element type.</typeparam>
    public class PdfJsArray<T> : PdfJsObject where T : PdfJsObject
    {

        #region Fields

        /// <summary>
        /// The wrapped array itself, so writes through the indexer change the caller's array.
        /// </summary>
        T[] source;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsArray{T}"/> class.
        /// </summary>
        public PdfJsArray(T[] source)
        {
            this.source = source;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the source of array.
        /// </summary>
        public T[] Source
        {
            get
            {
                return source;
            }
        }

        /// <summary>
        /// Gets an item by index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>The array element.</returns>
        public T this[int index]
        {
            get
            {
                // An index out of range throws IndexOutOfRangeException.
                return source[index];
            }
            set
            {
                source[index] = value;
            }
        }

        /// <summary>
        /// Gets the number of elements
        /// </summary>
        public int length
        {
            get
            {
                return source.Length;
            }
        }

        #endregion

    }
}
