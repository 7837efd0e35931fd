using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.FileAttachments;

namespace App.Text
{
	internal class SchemaFieldFactory : TreeNodeFactory
	{
		#region METHODS

		#region INTERNAL

		/// <summary>
		/// Creates the tree node.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="basicObject">The basic object.</param>
		/// <param name="parent">The parent tree node.</param>
		/// <returns>Tree node.</returns>
		internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
		{
			// The parent argument is not used.
			return new PdfAttachmentCollectionSchemaField(document, basicObject);
		}
		#endregion
		#endregion
	}
}
