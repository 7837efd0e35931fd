using System;

using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
	/// <summary>
	/// Maps the PDF names of line ending styles to their enumeration and back (the names are the
	/// ones the PDF format defines, PDF 32000-1, table 176).
	/// </summary>
	internal static partial class DestinationTypeNames
	{
		/// <summary>
		/// Returns the line ending style of a name; an unknown name gives None.
		/// </summary>
		internal static PdfAnnotationLineEndingStyle ParseLineEndingStyle(string name)
		{
			PdfAnnotationLineEndingStyle style;
			if (name != null && Enum.TryParse(name, false, out style) && name == style.ToString())
				return style;
			return PdfAnnotationLineEndingStyle.None;
		}

		/// <summary>
		/// Returns the name of a line ending style (the enumeration names are the PDF names).
		/// </summary>
		internal static string GetLineEndingName(PdfAnnotationLineEndingStyle style)
		{
			return style.ToString();
		}
	}
}
