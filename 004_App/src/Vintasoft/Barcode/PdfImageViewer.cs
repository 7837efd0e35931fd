using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Drawing;

using App.Strings;
using Vintasoft.Twain;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Preview of PDF document images.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public sealed class PdfImageViewer : IDisposable
    {
        /// <summary>
        /// PdfReader instance.
        /// </summary>
        PdfDocument _reader;
        /// <summary>
        /// Selected page value.
        /// </summary>
        int _pageCount;
        /// <summary>
        /// Store of image names.
        /// </summary>
        Dictionary<int, string[]> _imageNames = new Dictionary<int, string[]>();
        /// <summary>
        /// Store of image resources.
        /// </summary>
        Dictionary<int, Dictionary<string, ImageObject>> _imageResources = new Dictionary<int, Dictionary<string, ImageObject>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageViewer"/> class.
        /// </summary>
        /// <param name="filename">The name of the file.</param>
        /// <exception cref="System.NotSupportedException">PdfImageViewer works only with Adobe PDF documents.</exception>
        public PdfImageViewer( string filename)
        {
            // The license check runs before the document is opened, so an unlicensed caller never
            // causes the file to be read.
            LicenseManager.Validate(GetType(), this);
            _reader = new PdfDocument(filename);
            // When this check is true the reader is disposed and cleared before throwing, so a
            // failed constructor leaves no open document behind.
            if (_reader.IsDocumentOpenMInfo())
            {
                _reader.Dispose();
                _reader = null;
                throw new NotSupportedException(BlobTextReader.ReadText230());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageViewer" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.NotSupportedException">PdfImageViewer works only with Adobe PDF documents.</exception>
        public PdfImageViewer(Stream stream)
        {
            LicenseManager.Validate(GetType(), this);
            // The stream overload follows the same order as the file overload: validate the
            // license, open, then reject and dispose if the check is true.
            _reader = new PdfDocument(stream);
            if (_reader.IsDocumentOpenMInfo())
            {
                _reader.Dispose();
                _reader = null;
                throw new NotSupportedException(BlobTextReader.ReadText229());
            }
        }

        /// <summary>
        /// Gets the selected page value.
        /// </summary>
        internal int GetSelectedPage()
        {
            return _pageCount;
        }

        /// <summary>
        /// Sets the selected page value.
        /// </summary>
        internal void SetSelectedPage(int value)
        {
            _pageCount = value;
        }

        /// <summary>
        /// Gets the page count in document.
        /// </summary>
        /// <value>
        /// The page count in document.
        /// </value>
        public int PageCount
        {
            get
            {
                return _reader.Pages.Count;
            }
        }

        /// <summary>
        /// Returns the names of images from Resources dictionary.
        /// </summary>
        /// <param name="pageIndex">Index of page to get names.</param>
        /// <returns>
        /// Image resource names.
        /// </returns>
        public string[] GetImageNames(int pageIndex)
        {
            // Names and image objects for a page are collected once and cached, so later calls for
            // the same page skip the resource walk and the range check.
            if (!_imageNames.ContainsKey(pageIndex))
            {
                // The range check runs only on a cache miss; an index already cached cannot be out
                // of range because it was checked when first stored.
                if ((pageIndex >= PageCount) || (pageIndex < 0))
                    throw new ArgumentOutOfRangeException();

                List<string> imageNameList = new List<string>();

                // The empty prefix makes top-level images appear under their bare resource key;
                // nested ones gain the prefix built during recursion.
                GetImageNames(pageIndex, _reader.Pages[pageIndex].Resources, "", imageNameList);
                _imageNames[pageIndex] = imageNameList.ToArray();
            }
            return _imageNames[pageIndex];
        }

        /// <summary>
        /// Getting image from Resources by image name and convert it to Bitmap.
        /// </summary>
        /// <param name="pageIndex">Index of page.</param>
        /// <param name="imageResourceName">Image resource name.</param>
        /// <returns>
        /// Image.
        /// </returns>
        public Image GetImage(int pageIndex, string imageResourceName)
        {
            // Calling GetImageNames first fills the image cache for the page, so the lookup below
            // depends on this call running before it. A name that is not on the page throws
            // KeyNotFoundException from the dictionary.
            if (GetImageNames(pageIndex).Length > 0)
                return _imageResources[pageIndex][imageResourceName].ToBitmap();

            // Null is returned both for a page with no images and, via the check above, never for
            // a valid page that has images.
            return null;
        }

        /// <summary>
        /// Getting image from Resources by image name and convert it to Bitmap.
        /// </summary>
        /// <param name="pageIndex">Index of page.</param>
        /// <param name="imageResourceName">Image resource name.</param>
        /// <returns>
        /// Image information.
        /// </returns>
        public PdfImageInfo GetImageInfo(int pageIndex, string imageResourceName)
        {
            // As in GetImage, this call fills the cache that the dictionary lookup below reads.
            if (GetImageNames(pageIndex).Length > 0)
                return new PdfImageInfo(pageIndex, imageResourceName, _imageResources[pageIndex][imageResourceName]);

            return null;
        }

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The reader is null only when a constructor rejected the document; Dispose can be
            // called more than once because the reader is not cleared here.
            if (_reader != null)
                _reader.Dispose();
        }
        #endregion

        /// <summary>
        /// Internal method that recursive gets images names dictionaries.
        /// </summary>
        /// <param name="pageIndex">Index of page to each names.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="pre">Images category to each names.</param>
        /// <param name="imageNameList">The image name list.</param>
        void GetImageNames(int pageIndex, ObjectReference dictionary, string pre, List<string> imageNameList)
        {
            // A page with no resources, or an alias whose target has no elements, contributes no
            // names instead of failing.
            if (dictionary == null || dictionary.dictionaryOfElements == null)
                return;
            foreach (string key in dictionary.dictionaryOfElements.Keys)
            {
                ImageBase pdfObject = dictionary.dictionaryOfElements[key];
                // Image objects are recorded under their prefixed name; aliases are followed
                // recursively; any other element type is ignored.
                if (pdfObject is ImageObject)
                {
                    imageNameList.Add(pre + key);
                    if (!_imageResources.ContainsKey(pageIndex))
                        _imageResources.Add(pageIndex, new Dictionary<string, ImageObject>());

                    // Dictionary.Add throws on a duplicate prefixed name, so two entries that
                    // resolve to the same name on one page would stop the walk.
                    _imageResources[pageIndex].Add(pre + key, (ImageObject)pdfObject);
                }
                else if (pdfObject is ImageAlias)
                {
                    // The nested key is the parent prefix, this key and a separator text, so names
                    // from different nesting levels stay distinct.
                    GetImageNames(pageIndex, ((ImageAlias)pdfObject).Implementation, pre + key + BlobTextReader.ReadText228(), imageNameList);
                }
            }
        }
    }
}
