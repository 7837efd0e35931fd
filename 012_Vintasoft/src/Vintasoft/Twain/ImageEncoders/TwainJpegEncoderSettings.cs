using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	/// <summary>
	/// Contains options for the TwainImageEncoderJpeg encoder.
	/// </summary>
	[ComVisible(true)]
	public class TwainJpegEncoderSettings : TwainImageEncoderSettings
	{
		#region Fields

		/// <summary>
		/// Defaults to quality 90 and automatic colour space.
		/// </summary>
		private int _jpegQuality = 90;
		private JpegColorSpace _jpegColorSpace = JpegColorSpace.Auto;

		#endregion

		#region Constructors
		/// <summary>
		/// Initialize a new instance of the TwainJpegEncoderSettings class.
		/// </summary>
		public TwainJpegEncoderSettings()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the compression quality used when an image is encoded using the JPEG format.
		/// </summary>
		public int JpegQuality
		{
			get
			{
				return _jpegQuality;
			}
			set
			{
				// Values outside 10 to 100 are ignored without an exception, so setting 5 or 150
				// keeps the previous quality.
				if (value >= 10 && value <= 100)
					_jpegQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets the color space type for JPEG file compression.
		/// </summary>
		public JpegColorSpace JpegColorSpace
		{
			get
			{
				return _jpegColorSpace;
			}
			set
			{
				_jpegColorSpace = value;
			}
		}
		#endregion
	}
}
