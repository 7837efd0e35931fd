namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffExifTagId : ushort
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
		/// Canon model ID.
		/// </summary>
		CanonModelID = 0x1834,
		/// <summary>
		/// Decoder table.
		/// </summary>
		DecoderTable = 0x1835,
		/// <summary>
		/// Serial number format.
		/// </summary>
		SerialNumberFormat = 0x183B,

        /// <summary>
		/// Canon flash information.
		/// </summary>
		CanonFlashInfo = 0x1028,
		/// <summary>
		/// Focal length.
		/// </summary>
		FocalLength = 0x1029,
		/// <summary>
		/// Canon shot information.
		/// </summary>
		CanonShotInfo = 0x102A,
		/// <summary>
		/// Canon camera settings.
		/// </summary>
		CanonCameraSettings = 0x102D,
		/// <summary>
		/// White sample.
		/// </summary>
		WhiteSample = 0x1030,
		/// <summary>
		/// Sensor information.
		/// </summary>
		SensorInfo = 0x1031,
		/// <summary>
		/// Canon custom functions.
		/// </summary>
		CanonCustomFunctions = 0x1033,
		/// <summary>
		/// Canon autofocus information.
		/// </summary>
		CanonAFInfo = 0x1038,

		/// <summary>
		/// Canon file information.
		/// </summary>
		CanonFileInfo = 0x1093,
		/// <summary>
		/// Color balance.
		/// </summary>
		ColorBalance = 0x10A9,
		/// <summary>
		/// Color temperature.
		/// </summary>
		ColorTemperature = 0x10AE,

        /// <summary>
        /// Color space.
        /// </summary>
        ColorSpace = 0x10B4,
        
        /// <summary>
        /// Raw JPG information.
        /// </summary>
        RawJpgInfo = 0x10B5,

        /// <summary>
        /// Canon color information.
        /// </summary>
        CanonColorInfo1 = 0x0032,
        /// <summary>
        /// Canon color information.
        /// </summary>
        CanonColorInfo2 = 0x102C
	}
}
