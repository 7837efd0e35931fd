/*
 * Creates the wrapper object for an image node. The node's dictionary is resolved, and its Type
 * name is compared with two names from the string table. A match builds an ImageDictionary or an
 * ImageXObject, with the parent's parent as its owner.
 */
using Pdf.Document;
using Pdf.Objects;
using EncodedStrings;

namespace PdfDocuments
{
    /// <summary>
	/// Factory class for creating image objects of PDF document.
	/// </summary>
	internal class ImageObjectFactory : ImageFactoryBase
	{

        #region Methods

        internal override PdfObject CreateImageObject(
            PdfDocument document, PdfNode node, PdfObject parent)
        {
            PdfReference reference = (PdfReference)node;
            PdfDictionary dictionary = ((PdfReference)node).Resolve().GetDictionary();
            string strDocType = dictionary.GetName(PdfConstants.TypeKey);
            if (strDocType != null)
            {
                if (strDocType == EncodedStringTable.DecodeAt13378Len10())
                    return new ImageDictionary(document, reference, (ImageDictionary)parent.GetParent());
                else if (strDocType == EncodedStringTable.DecodeAt13378Len8())
                    return new ImageXObject(document, reference, (ImageDictionary)parent.GetParent());
            }
            // A missing Type, or one that matches neither name, is rejected with PdfException.
            throw new PdfException(EncodedStringTable.DecodeAt2462Len54());
        }

        #endregion

    }
}
