namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffCameraObjectTagId : ushort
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
		/// Canon RAW make and model.
		/// </summary>
		CanonRawMakeModel = 0x080A,
		/// <summary>
		/// Owner name.
		/// </summary>
		OwnerName = 0x0810,
        /// <summary>
		/// Camera specification.
		/// </summary>
		CameraSpecification = 0x3004
	}
}
