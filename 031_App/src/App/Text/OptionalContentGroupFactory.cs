using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	internal class OptionalContentGroupFactory : TreeNodeFactory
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
			return CreateOptionalContentGroup(document, basicObject);
		}

		/// <summary>
		/// Creates the optional content group.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="basicObject">The basic object.</param>
		/// <returns>Tree node.</returns>
		internal static PdfOptionalContentGroup CreateOptionalContentGroup(PdfDocument document, PdfBasicObject basicObject)
		{
			// Only indirect references are cached, so every reference maps to one shared node.
			lock (document.SyncRoot)
			{
				PdfIndirectReference reference = basicObject as PdfIndirectReference;
				if (reference != null)
				{
					PdfTreeNodeBase result;

					if (document.TryGetFromReferenceTable(reference, out result))
						return (PdfOptionalContentGroup)result;

					// if new element
					PdfOptionalContentGroup node = new PdfOptionalContentGroup(document, basicObject);
					document.AddToReferenceTable(node);

					return node;
				}
				else
				{
					// Direct objects get a new node every time, and that node is not cached.
					return new PdfOptionalContentGroup(document, basicObject);
				}
			}

		}
		#endregion
		#endregion
	}
}
