/*
 * Wraps the resource dictionary of a PDF object. It can be bound to an existing direct dictionary
 * or a reference, or it can be created empty through CreateFor. The inner dictionary is kept under
 * XRefStmKey, where it is read lazily or replaced as a whole.
 */
using Pdf.Document;
using Pdf.Objects;

namespace PdfDocuments
{
    /// <summary>
    /// Resource dictionary of PDF document.
    /// </summary>
    internal class ResourceDictionary : PdfObject
    {
        #region Fields

        /// <summary>
        /// The inner dictionary.
        /// </summary>
        PdfDictionary dictionary;

        #endregion



        #region Constructors

        internal ResourceDictionary(PdfDocument document, PdfNode node, PdfObject parent)
            : base(document, parent, null)
        {
            // A direct dictionary becomes the object's dictionary; any other node is cast to
            // PdfReference, which throws for other node kinds.
            if (node is PdfDictionary)
            {
                objectDictionary = (PdfDictionary)node;
                return;
            }
            objectReference = (PdfReference)node;
        }

        internal ResourceDictionary(PdfDocument document, PdfDictionary dictionary, PdfObject parent)
            : base(document, parent, null)
        {
            objectDictionary = dictionary;
        }

        ResourceDictionary(PdfDocument document, PdfObject parent)
            : base(document, parent, null, new PdfDictionary())
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the inner dictionary.
        /// </summary>
        internal PdfDictionary Dictionary
        {
            get
            {
                // Read once from the object dictionary and then cached; assigning a value replaces
                // both the cache and the entry.
                if (dictionary == null)
                    dictionary = (PdfDictionary)GetObjectDictionary().GetResolved(PdfConstants.XRefStmKey);
                return dictionary;
            }
            set
            {
                dictionary = value;
                GetObjectDictionary().SetItem(PdfConstants.XRefStmKey, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a new resource dictionary for the specified parent object.
        /// </summary>
        internal static ResourceDictionary CreateFor(PdfDocument document, PdfObject parent)
        {
            // The new object starts with an empty dictionary of its own.
            return new ResourceDictionary(document, parent);
        }

        internal override PdfObject CreateChild(PdfDocument document, PdfNode node)
        {
            // Children are created without a parent.
            return new ResourceDictionary(document, node, null);
        }

        #endregion
    }
}
