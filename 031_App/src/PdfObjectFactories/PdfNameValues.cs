namespace PdfObjectFactories
{
	/// <summary>
	/// Contains the name values the object factories compare with. The texts are not part of the
	/// sources: each member returns an empty string.
	/// </summary>
	internal static class PdfNameValues
	{
		internal static string riu() => string.Empty;
		internal static string rlk() => string.Empty;
		internal static string rts() => string.Empty;
		internal static string rtw() => string.Empty;
		internal static string rwr() => string.Empty;
		internal static string rws() => string.Empty;
		internal static string rwy() => string.Empty;
		internal static string rwz() => string.Empty;
		internal static string rxa() => string.Empty;
		internal static string rxb() => string.Empty;
		internal static string rxc() => string.Empty;
		internal static string rxd() => string.Empty;
		internal static string rxe() => string.Empty;
		internal static string rxf() => string.Empty;
		internal static string rxg() => string.Empty;
		internal static string rxh() => string.Empty;
		internal static string rxi() => string.Empty;
		internal static string rxm() => string.Empty;
	}
}
