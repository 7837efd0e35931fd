namespace Ocr.Interop
{
	/// <summary>
	/// Defines an orientation of the page.
	/// </summary>
	internal enum PageOrientation
	{
		/// <summary>
		/// Orientation unchanged.
		/// </summary>
		ORIENTATION_PAGE_UP,
		/// <summary>
		/// Rotate image 90 degrees clockwise.
		/// </summary>
		ORIENTATION_PAGE_RIGHT,
		/// <summary>
		/// Rotate image 180 degrees.
		/// </summary>
		ORIENTATION_PAGE_DOWN,
		/// <summary>
		/// Rotate image 90 degrees anticlockwise.
		/// </summary>
		ORIENTATION_PAGE_LEFT
	}
}
