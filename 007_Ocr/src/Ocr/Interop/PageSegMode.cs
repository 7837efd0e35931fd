namespace Ocr.Interop
{
	/// <summary>
	/// Defines Tesseract page segmentation modes.
	/// </summary>
	internal enum PageSegMode
	{
		/// <summary>
		/// Orientation and script detection only.
		/// </summary>
		PSM_OSD_ONLY,
		/// <summary>
		/// Automatic page segmentation with orientation and script detection (OSD).
		/// </summary>
		PSM_AUTO_OSD,
		/// <summary>
		/// Automatic page segmentation, but no OSD, or OCR.
		/// </summary>
		PSM_AUTO_ONLY,
		/// <summary>
		/// Fully automatic page segmentation, but no OSD (Default).
		/// </summary>
		PSM_AUTO,
		/// <summary>
		/// Assume a single column of text of variable sizes.
		/// </summary>
		PSM_SINGLE_COLUMN,
		/// <summary>
		/// Assume a single uniform block of vertically aligned text.
		/// </summary>
		PSM_SINGLE_BLOCK_VERT_TEXT,
		/// <summary>
		/// Assume a single uniform block of text.
		/// </summary>
		PSM_SINGLE_BLOCK,
		/// <summary>
		/// Treat the image as a single text line.
		/// </summary>
		PSM_SINGLE_LINE,
		/// <summary>
		/// Treat the image as a single word.
		/// </summary>
		PSM_SINGLE_WORD,
		/// <summary>
		/// Treat the image as a single word in a circle.
		/// </summary>
		PSM_CIRCLE_WORD,
		/// <summary>
		/// Treat the image as a single character.
		/// </summary>
		PSM_SINGLE_CHAR,
		/// <summary>
		/// Number of enum entries.
		/// </summary>
		PSM_COUNT
	}
}
