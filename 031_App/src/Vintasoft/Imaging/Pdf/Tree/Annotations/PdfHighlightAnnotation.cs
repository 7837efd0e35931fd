using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
	/// <summary>
	/// Highlight annotation.
	/// </summary>
	public sealed class PdfHighlightAnnotation : PdfTextMarkupAnnotation
	{

		#region CONSTRUCTOR

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfHighlightAnnotation"/> class.
		/// </summary>
		/// <param name="page">The page, in which this annotation will be placed.</param>
		public PdfHighlightAnnotation(PdfPage page)
			: base(page, PdfAnnotationType.Highlight)
		{
		}

		/// <summary>
		/// This constructor wraps an existing dictionary read from the document.
		/// </summary>
		internal PdfHighlightAnnotation(PdfDocument document, PdfBasicObject dictionary)
			: base(document, dictionary, PdfAnnotationType.Highlight)
		{
		}
		#endregion



		#region METHODS

		#region INTERNAL

		/// <summary>
		/// Creates a highlight annotation from the specified dictionary.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="dictionary">The dictionary.</param>
		/// <returns>The new annotation.</returns>
		internal override PdfTreeNodeBase CreateTreeNode2(PdfDocument document, PdfBasicObject dictionary)
		{
			return new PdfHighlightAnnotation(document, dictionary);
		}
		#endregion

		#endregion
	}
}
