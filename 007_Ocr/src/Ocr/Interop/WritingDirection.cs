namespace Ocr.Interop
{
	/// <summary>
	/// Defines an orientation of the text.
	/// </summary>
	internal enum WritingDirection
	{
		/// <summary>
		/// Left to right.
		/// </summary>
		WRITING_DIRECTION_LEFT_TO_RIGHT,
		/// <summary>
		/// Right to left.
		/// </summary>
		WRITING_DIRECTION_RIGHT_TO_LEFT,
		/// <summary>
		/// Top to bottom.
		/// </summary>
		WRITING_DIRECTION_TOP_TO_BOTTOM,
	}
}
