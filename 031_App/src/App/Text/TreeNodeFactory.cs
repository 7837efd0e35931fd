using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	/// <summary>
	/// Factory of PDF tree nodes.
	/// </summary>
	internal abstract class TreeNodeFactory
	{
		/// <summary>
		/// Builds the tree node for a PDF object; the parent may be ignored by implementations.
		/// </summary>
		internal abstract PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent);
	}
}
