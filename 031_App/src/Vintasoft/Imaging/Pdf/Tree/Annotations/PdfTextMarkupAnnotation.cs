using System;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
	/// <summary>
	/// Text markup annotation.
	/// </summary>
	public class PdfTextMarkupAnnotation : PdfMarkupAnnotation
	{

		/// <summary>
		/// This constructor takes no subtype check; the type is trusted as given by the caller
		/// reading the dictionary.
		/// </summary>
		internal PdfTextMarkupAnnotation(PdfDocument document, PdfBasicObject dictionary, PdfAnnotationType type)
			: base(document, dictionary)
		{
			this.type = type;
		}

		internal PdfTextMarkupAnnotation(PdfPage page, PdfAnnotationType type)
			: base(page, type.ToString())
		{
			// Only Highlight, Underline, Squiggly and StrikeOut are accepted; any other subtype
			// throws.
			CheckSubtype(type);
			this.type = type;
		}


		#region PROPERTIES

		/// <summary>
		/// Gets or sets array of 4 x n points specifying
		/// the coordinates of n quadrilaterals in default user space.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Array of 4 x n points specifying the coordinates of n quadrilaterals in default user space. ")]
		[System.ComponentModel.Category("Common")]
		public PointF[] QuadPoints
		{
			get
			{
				// Points come in groups of four, one group for each quadrilateral.
				return Get().GetArray(PdfNameConstants.CachedPdfString212).GetPoints();
			}
			set
			{
				Get()[PdfNameConstants.CachedPdfString212] = PdfArray.Create(value);
			}
		}
		#endregion



		#region METHODS


		#region PRIVATE

		/// <summary>
		/// Checks that the specified type is a type of text markup annotation.
		/// </summary>
		/// <param name="subtype">The type of text markup annotation.</param>
		private void CheckSubtype(PdfAnnotationType subtype)
		{
			switch (subtype)
			{
				case PdfAnnotationType.Highlight:
				case PdfAnnotationType.Underline:
				case PdfAnnotationType.Squiggly:
				case PdfAnnotationType.StrikeOut:
					break;

				default: throw new ArgumentException(StringTable.DecodeText293());
			}
		}
		#endregion

		#region INTERNAL


		/// <summary>
		/// Creates an annotation of the same type from the specified dictionary.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="dictionary">The dictionary.</param>
		/// <returns>The new annotation.</returns>
		internal override PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject dictionary)
		{
			// The stored type is passed on so the new node keeps the same subtype.
			return new PdfTextMarkupAnnotation(document, dictionary, type);
		}
		#endregion
		#endregion
	}
}
