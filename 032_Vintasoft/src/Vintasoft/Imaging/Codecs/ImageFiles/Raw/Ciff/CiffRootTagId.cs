namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffRootTagId : ushort
	{
        /// <summary>
		/// Null record.
		/// </summary>
		NullRecord = 0x0000,
		/// <summary>
		/// Free bytes.
		/// </summary>
		FreeBytes = 0x0001,
		/// <summary>
		/// Component version.
		/// </summary>
		ComponentVersion = 0x080C,
		/// <summary>
		/// Raw data.
		/// </summary>
		RawData = 0x2005,
		/// <summary>
		/// JPEG from raw.
		/// </summary>
		JpgFromRaw = 0x2007,
		/// <summary>
		/// Thumbnail image data.
		/// </summary>
		ThumbnailImage = 0x2008,
        /// <summary>
		/// Image properties.
		/// </summary>
		ImageProps = 0x300A
	}
}
