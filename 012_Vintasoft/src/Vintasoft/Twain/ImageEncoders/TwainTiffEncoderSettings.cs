using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	/// <summary>
	/// Contains options for the TwainImageEncoderTiff encoder.
	/// </summary>
	[ComVisible(true)]
	public class TwainTiffEncoderSettings : TwainImageEncoderSettings
	{
		#region Fields

		/// <summary>
		/// By default all scanned pages go into one TIFF file.
		/// </summary>
		private bool _tiffMultiPage = true;
		private TiffCompression _tiffCompression = TiffCompression.Auto;


		/// <summary>
		/// These JPEG options are kept separately from TwainJpegEncoderSettings, so changing one
		/// type does not affect the other.
		/// </summary>
		private int _jpegQuality = 90;
		private JpegColorSpace _jpegColorSpace = JpegColorSpace.Auto;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new instance of the TwainTiffEncoderSettings class.
		/// </summary>
		public TwainTiffEncoderSettings()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets result TIFF file format.
		/// </summary>
		public bool TiffMultiPage
		{
			get
			{
				return _tiffMultiPage;
			}
			set
			{
				// When false, the output is not a single multi-page file.
				_tiffMultiPage = value;
			}
		}

		/// <summary>
		/// Gets or sets the compression type for TIFF file compression.
		/// </summary>
		public TiffCompression TiffCompression
		{
			get
			{
				return _tiffCompression;
			}
			set
			{
				// Automatic compression is the default; the JPEG quality and colour space below
				// are kept whatever compression is chosen.
				_tiffCompression = value;
			}
		}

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
				// Out-of-range values (below 10 or above 100) are dropped without an exception;
				// the stored quality stays unchanged.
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
