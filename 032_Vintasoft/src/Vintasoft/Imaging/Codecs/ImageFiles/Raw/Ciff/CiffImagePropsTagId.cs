namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffImagePropsTagId : ushort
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
		/// Image description.
		/// </summary>
		ImageDescription = 0x2804,
		/// <summary>
		/// Camera object.
		/// </summary>
		CameraObject = 0x2807,
		/// <summary>
		/// Shooting record.
		/// </summary>
		ShootingRecord = 0x3002,
		/// <summary>
		/// Measured information.
		/// </summary>
		MeasuredInfo = 0x3003,
       
        /// <summary>
		/// File number.
		/// </summary>
		FileNumber = 0x1817,
		/// <summary>
		/// Time stamp.
		/// </summary>
		TimeStamp = 0x180E,
		/// <summary>
		/// Image information.
		/// </summary>
		ImageInfo = 0x1810,
		/// <summary>
		/// Image format.
		/// </summary>
		ImageFormat = 0x1803,
		/// <summary>
		/// Record ID.
		/// </summary>
		RecordID = 0x1804,
		/// <summary>
		/// Target image type.
		/// </summary>
		TargetImageType = 0x100A,
		/// <summary>
		/// Original file name.
		/// </summary>
		OriginalFileName = 0x0816,
		/// <summary>
		/// Thumbnail file name.
		/// </summary>
		ThumbnailFileName = 0x0817,
		/// <summary>
		/// UserComment.
		/// </summary>
		UserComment = 0x0805,
        /// <summary>
		/// Exif information.
		/// </summary>
		ExifInformation = 0x300B
	}
}
