namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffMeasuredInfoTagId : ushort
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
		/// Measured EV.
		/// </summary>
		MeasuredEV = 0x1814
	}
}
