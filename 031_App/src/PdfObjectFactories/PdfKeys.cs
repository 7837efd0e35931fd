namespace PdfObjectFactories
{
	/// <summary>
	/// Contains the dictionary keys the object factories read. The texts are not part of the
	/// sources: each member returns an empty string.
	/// </summary>
	internal static class PdfKeys
	{
		internal static string jlr => string.Empty;

		internal static string jry => string.Empty;

		internal static string jva => string.Empty;
	}
}
