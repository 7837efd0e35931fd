using System;

using Vintasoft.Imaging.Pdf.Tree;

namespace PdfObjectFactories
{
	/// <summary>
	/// Gives the action type of an action dictionary's type name (the names the PDF format gives the
	/// action types are the names of the PdfActionType members).
	/// </summary>
	internal static class PdfActionTypeParser
	{
		/// <summary>
		/// Returns the action type of a type name; Unsupported for a missing or unknown name.
		/// </summary>
		internal static PdfActionType Parse(string name)
		{
			foreach (PdfActionType type in Enum.GetValues(typeof(PdfActionType)))
			{
				if (type != PdfActionType.Unsupported && type.ToString() == name)
				{
					return type;
				}
			}
			return PdfActionType.Unsupported;
		}
	}
}
