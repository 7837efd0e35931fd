namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines the format of a tag in a CIFF image file.
	/// </summary>
	public enum CiffTagDataFormat : ushort
	{
		/// <summary>
		/// The tag contains raw Byte data. This data format is variable in size.
		/// </summary>
		Byte = 0x0000,

		/// <summary>
		/// The tag contains character data. This data format is variable in size.
		/// </summary>
		ASCII = 0x0001,

		/// <summary>
		/// The tag contains 16-bit integer data. This data format is variable in size.
		/// </summary>
		Int16 = 0x0002,

		/// <summary>
		/// The tag contains 32-bit integer data. This data format is variable in size.
		/// </summary>
		Int32 = 0x0003,

		/// <summary>
		/// The tag contains a variety of data types. This data format is variable in size.
		/// </summary>
		MixFormat = 0x0004,

		/// <summary>
		/// The tag contains a subdirectory block with other tags. This data format is variable in size.
		/// </summary>
		SubDirectoryBlock = 0x0005,

		/// <summary>
		/// The tag contains unknown data.
		/// </summary>
		Unknown = 0xFFFF
	}
}
