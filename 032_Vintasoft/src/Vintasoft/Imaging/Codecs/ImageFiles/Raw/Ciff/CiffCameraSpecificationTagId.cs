namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffCameraSpecificationTagId : ushort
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
		/// Canon firmware version.
		/// </summary>
		CanonFirmwareVersion = 0x080B,
		/// <summary>
		/// ROM operation mode.
		/// </summary>
		ROMOperationMode = 0x080D,
		/// <summary>
		/// Base ISO.
		/// </summary>
		BaseISO = 0x101C,
		/// <summary>
		/// Serial number.
		/// </summary>
		SerialNumber = 0x180B
	}
}
