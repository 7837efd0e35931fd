using Pdf.Document;
using Pdf.Objects;

namespace PdfDocuments
{
    /// <summary>
    /// An object of a PDF document, kept either as an indirect object (by reference) or as a
    /// direct dictionary.
    /// </summary>
    internal class PdfObject
    {
        #region Fields

        /// <summary>
        /// The document the object belongs to.
        /// </summary>
        protected PdfDocument document;

        /// <summary>
        /// The object this object belongs to, or null.
        /// </summary>
        PdfObject parent;

        /// <summary>
        /// The dictionary of the object; found through the reference when not set.
        /// </summary>
        protected PdfDictionary objectDictionary;

        /// <summary>
        /// The reference to the indirect object, or null for a direct object.
        /// </summary>
        protected PdfReference objectReference;

        /// <summary>
        /// The node of a direct object.
        /// </summary>
        protected PdfNode objectNode;

        #endregion



        #region Constructors

        internal PdfObject(PdfDocument document, PdfObject parent, PdfReference reference)
        {
            this.document = document;
            this.parent = parent;
            this.objectReference = reference;
        }

        /// <summary>
        /// Adds the dictionary to the document as a new indirect object; a type name is stored
        /// under the type key.
        /// </summary>
        internal PdfObject(PdfDocument document, PdfObject parent, string type, PdfDictionary dictionary)
            : this(document, parent, null)
        {
            objectDictionary = dictionary;
            if (type != null)
                dictionary.SetName(PdfConstants.TypeKey, type);
            objectReference = document.AddObject(dictionary);
        }

        #endregion



        #region Methods

        internal PdfObject GetParent()
        {
            return parent;
        }

        internal virtual PdfObject CreateChild(PdfDocument document, PdfNode node)
        {
            return new PdfObject(document, this, (PdfReference)node);
        }

        internal PdfDocument GetDocument()
        {
            return document;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfDocument get_Document()
        {
            return document;
        }

        internal PdfDictionary GetObjectDictionary()
        {
            if (objectDictionary == null)
            {
                if (objectReference != null)
                    objectDictionary = objectReference.Resolve().GetDictionary();
                else
                    objectDictionary = objectNode as PdfDictionary;
            }
            return objectDictionary;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfDictionary get_Dictionary()
        {
            return GetObjectDictionary();
        }

        internal PdfReference GetReference()
        {
            return objectReference;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfReference get_Reference()
        {
            return objectReference;
        }

        /// <summary>
        /// Gets the node that stands for the object in another dictionary: its reference, or the
        /// dictionary itself for a direct object.
        /// </summary>
        internal PdfNode GetNode()
        {
            if (objectReference != null)
                return objectReference;
            return GetObjectDictionary();
        }

        /// <summary>
        /// Gets the indirect object that holds the stream of this object.
        /// </summary>
        internal PdfIndirectObject GetStreamObject()
        {
            return objectReference.Resolve();
        }

        #endregion
    }
}
