namespace Ocr.Interop
{
	/// <summary>
	/// Iterator Levels.
	/// </summary>
	internal enum PageIteratorLevel
	{
		/// <summary>
		/// Block level.
		/// </summary>
		RIL_BLOCK,
		/// <summary>
		/// Paragraph level.
		/// </summary>
		RIL_PARA,
		/// <summary>
		/// Text line level.
		/// </summary>
		RIL_TEXTLINE,
		/// <summary>
		/// Word level.
		/// </summary>
		RIL_WORD,
		/// <summary>
		/// Symbol level.
		/// </summary>
		RIL_SYMBOL
	}
}
