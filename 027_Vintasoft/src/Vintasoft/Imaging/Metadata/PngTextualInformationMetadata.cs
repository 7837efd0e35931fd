using System.Collections.Generic;

using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the textual information (keyword and text pairs) of a PNG page.
    /// </summary>
    public class PngTextualInformationMetadata : MetadataNode
    {
        #region Fields

        /// <summary>
        /// The page whose text chunks the node reads and writes; null for a node of an image that
        /// is not saved yet.
        /// </summary>
        PngPage _page;

        Dictionary<string, string> _items = new Dictionary<string, string>();

        /// <summary>
        /// The keywords that the code itself writes.
        /// </summary>
        List<string> _internalItems = new List<string>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new node that is not bound to a page.
        /// </summary>
        public PngTextualInformationMetadata()
            : base(StringTable.GetPngTextualInformationNodeName())
        {
        }

        /// <summary>
        /// Initializes a new node of the text chunks of the page.
        /// </summary>
        internal PngTextualInformationMetadata(PngPage page)
            : this()
        {
            _page = page;
            _items = page.GetTextualInformation();
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the keyword and text pairs.
        /// </summary>
        public Dictionary<string, string> GetAsDictionary()
        {
            return new Dictionary<string, string>(_items);
        }

        /// <summary>
        /// Replaces the keyword and text pairs.
        /// </summary>
        public void SetFromDictionary(Dictionary<string, string> items)
        {
            _items = new Dictionary<string, string>(items);
            if (_page != null)
                _page.SetTextualInformation(_items);
            OnChanged(new MetadataNodeChangedEventArgs(this));
        }

        /// <summary>
        /// Returns a value indicating whether the item with specified keyword is written by the
        /// code itself.
        /// </summary>
        public bool IsInternalItem(string keyword)
        {
            return _internalItems.Contains(keyword);
        }

        #endregion

    }
}
