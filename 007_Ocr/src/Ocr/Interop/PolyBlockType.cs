namespace Ocr.Interop
{
	/// <summary>
	/// Defines a type of the text page.
	/// </summary>
	internal enum PolyBlockType
	{
		/// <summary>
		/// The member order sets the numeric values, starting at 0. Reordering or inserting members
		/// changes the values the native engine returns.
		/// </summary>
		PT_UNKNOWN,
		PT_FLOWING_TEXT,
		PT_HEADING_TEXT,
		PT_PULLOUT_TEXT,
		PT_EQUATION,
		PT_INLINE_EQUATION,
		PT_TABLE,
		PT_VERTICAL_TEXT,
		PT_CAPTION_TEXT,
		PT_FLOWING_IMAGE,
		PT_HEADING_IMAGE,
		PT_PULLOUT_IMAGE,
		PT_HORZ_LINE,
		PT_VERT_LINE,
		PT_NOISE,
		PT_COUNT
	}
}
