namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines tag IDs of subdirectories in a CIFF image file.
	/// </summary>
	public enum CiffSubDirectoryTagId : ushort
	{
		/// <summary>
		/// The image description directory.
		/// </summary>
		ImageDescription = 0x2804,
		/// <summary>
		/// The camera object directory.
		/// </summary>
		CameraObject = 0x2807,
		/// <summary>
		/// The shooting record directory.
		/// </summary>
		ShootingRecord = 0x3002,
		/// <summary>
		/// The measured info directory.
		/// </summary>
		MeasuredInfo = 0x3003,
		/// <summary>
		/// The camera specification directory.
		/// </summary>
		CameraSpecification = 0x3004,
		/// <summary>
		/// The image properties directory.
		/// </summary>
		ImageProps = 0x300A,
		/// <summary>
		/// The exif information directory.
		/// </summary>
		ExifInformation = 0x300B,
        /// <summary>
        /// The Root tag ID. 
        /// </summary>
        Root = 0xFFFF
	}
}
