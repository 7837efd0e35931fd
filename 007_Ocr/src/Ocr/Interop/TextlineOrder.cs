namespace Ocr.Interop
{
	/// <summary>
	/// Defines an order of the text lines.
	/// </summary>
	internal enum TextlineOrder
	{
		/// <summary>
		/// Left to right.
		/// </summary>
		TEXTLINE_ORDER_LEFT_TO_RIGHT,
		/// <summary>
		/// Right to left.
		/// </summary>
		TEXTLINE_ORDER_RIGHT_TO_LEFT,
		/// <summary>
		/// Top to bottom.
		/// </summary>
		TEXTLINE_ORDER_TOP_TO_BOTTOM,
	}
}
