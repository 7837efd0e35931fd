namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw.Ciff
{
	/// <summary>
	/// Defines a set of constants that can be used to identify the tags in a CIFF image file.
	/// </summary>
	public enum CiffShootingRecordTagId : ushort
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
		/// Shutter release method.
		/// </summary>
		ShutterReleaseMethod = 0x1010,
		/// <summary>
		/// Shutter release timing.
		/// </summary>
		ShutterReleaseTiming = 0x1011,
		/// <summary>
		/// Release setting.
		/// </summary>
		ReleaseSetting = 0x1016,
		/// <summary>
		/// Self timer time.
		/// </summary>
		SelfTimerTime = 0x1806,
		/// <summary>
		/// Target distance setting.
		/// </summary>
		TargetDistanceSetting = 0x1807,
		/// <summary>
		/// Flash information.
		/// </summary>
		FlashInfo = 0x1813,
        /// <summary>
		/// Exposure information.
		/// </summary>
		ExposureInfo = 0x1818
	}
}
