using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	/// <summary>
	/// Contains options for the TwainImageEncoderPdf encoder.
	/// </summary>
	[ComVisible(true)]
	public class TwainPdfEncoderSettings : TwainImageEncoderSettings
	{
		#region Fields

		/// <summary>
		/// PDF/A output is off by default, while multi-page output is on.
		/// </summary>
		private bool _pdfACompatible;
		private bool _pdfMultiPage = true;
		private PdfImageCompression _pdfImageCompression = PdfImageCompression.Auto; 
		/// <summary>
		/// Created once per settings object and never replaced, because the property has no setter;
		/// callers edit its contents instead.
		/// </summary>
		private PdfDocumentInfo _pdfDocumentInfo = new PdfDocumentInfo();


		/// <summary>
		/// These JPEG options are held separately from the JPEG and TIFF settings types.
		/// </summary>
		private int _jpegQuality = 90;
		private JpegColorSpace _jpegColorSpace = JpegColorSpace.Auto;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new instance of the TwainPdfEncoderSettings class.
		/// </summary>
		public TwainPdfEncoderSettings()
		{

		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets result PDF file format.
		/// </summary>
		public bool PdfMultiPage
		{
			get
			{
				return _pdfMultiPage;
			}
			set
			{
				_pdfMultiPage = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to generate a PDF file that conforms to the PDF/A standard.
		/// </summary>
		public bool PdfACompatible
		{
			get
			{
				return _pdfACompatible;
			}
			set
			{
				_pdfACompatible = value;
			}
		}

		/// <summary>
		/// Gets or sets an compression type for PDF file compression.
		/// </summary>
		public PdfImageCompression PdfImageCompression
		{
			get
			{
				return _pdfImageCompression;
			}
			set
			{
				_pdfImageCompression = value;
			}
		}

		/// <summary>
		/// Gets a meta information of PDF document.
		/// </summary>
		public PdfDocumentInfo PdfDocumentInfo
		{
			// Always returns the same instance, so changes made through it persist in these
			// settings.
			get
			{
				return _pdfDocumentInfo;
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
				// Quality is kept within 10 to 100; a value outside that range leaves the current
				// value as it is.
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
