using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	internal class EmbeddedFileFactory : TreeNodeFactory
	{
		#region METHODS

		#region INTERNAL

		/// <summary>
		/// Creates the tree node.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="basicObject">The basic object.</param>
		/// <param name="parent">The tree node parent.</param>
		/// <returns>Tree node.</returns>
		internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
		{
			// The cast throws if the object is not an indirect reference.
			PdfIndirectReference iRef = (PdfIndirectReference)basicObject;

			// Lookup and insert happen under the same lock so two threads cannot create two nodes
			// for one reference.
			lock (document.SyncRoot)
			{
				PdfTreeNodeBase exitstFile;
				if (document.TryGetFromReferenceTable(iRef, out exitstFile))
					return exitstFile;

				PdfTreeNodeBase node = new PdfEmbeddedFile(document, (PdfIndirectReference)basicObject);
				document.AddToReferenceTable(node);

				return node;
			}
		}

		#endregion

		#endregion


	}
}
