namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffImageDescriptionTagId : ushort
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
		/// CanonImageType.
		/// </summary>
		CanonImageType = 0x0815,
		/// <summary>
		/// Canon file description.
		/// </summary>
		CanonFileDescription = 0x0805
	}
}
