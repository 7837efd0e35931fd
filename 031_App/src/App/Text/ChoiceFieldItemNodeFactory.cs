/*
 * Turns a choice-field option object into an item. An indirect reference is resolved only to check
 * its type: a string gives a plain item, an array gives an extended item, and anything else gives
 * null.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace App.Text
{
	internal class ChoiceFieldItemNodeFactory : TreeNodeFactory
	{
		internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parentNode)
		{
			return CreateChoiceFieldItem(document, basicObject);
		}

		internal static PdfInteractiveFormChoiceFieldItem CreateChoiceFieldItem(PdfDocument document, PdfBasicObject basicObject)
		{
			PdfBasicObject pdfBasicObject = null;
			// The constructors still get the unresolved object, so a reference is passed on as
			// given.
			pdfBasicObject = ((!(basicObject is PdfIndirectReference)) ? basicObject : document.GetIndirectObject((PdfIndirectReference)basicObject).Value);
			if (pdfBasicObject is PdfString)
			{
				return new PdfInteractiveFormChoiceFieldItem(document, basicObject);
			}
			if (pdfBasicObject is PdfArray)
			{
				return new PdfInteractiveFormChoiceFieldExtendedItem(document, basicObject);
			}
			return null;
		}
	}
}
