namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
	using System;
	using System.Drawing;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs;
	using Vintasoft.Imaging.Codecs.Decoders;
	using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
	using Vintasoft.Imaging.Utils;

	/// <summary>
	/// Describes the page of RAW image.
	/// </summary>
	public abstract class RawImagePageBase : ImagePage
	{
		#region Fields

		/// <summary>
		/// Starts as Size.Empty and is never set in this class; derived page types are expected to
		/// fill it.
		/// </summary>
		internal Size imageSize = Size.Empty;

		internal Resolution defaultResolution = Resolution.ScreenResolution;

		/// <summary>
		/// -1 means the page has not been parsed yet; Width and Height call Parse until a real
		/// value is stored.
		/// </summary>
		internal int imageWidth = -1;
		internal int imageHeight = -1;
		/// <summary>
		/// Reported by BitsPerPixel without parsing, so 48 is what callers see unless a derived
		/// type overwrites it.
		/// </summary>
		internal int bitsPerPixelValue = 48;

		/// <summary>
		/// Resolution.Empty doubles as the "not parsed" marker for both Resolution and
		/// HasResolution.
		/// </summary>
		internal Resolution resolutionValue = Resolution.Empty;

		/// <summary>
		/// Meaningful only after Parse has run; read through HasResolution, which triggers parsing
		/// first.
		/// </summary>
		internal bool hasResolutionFlag;

		internal RawColorSpaceType colorSpaceType;

		/// <summary>
		/// Page-level default, used by GetInterpolationMethod only when the decoding settings are
		/// not RawDecodingSettings.
		/// </summary>
		BayerGridInterpolationMethod interpolationMethod = BayerGridInterpolationMethod.Bilinear;

		WhiteBalanceMethod whiteBalanceMethod = WhiteBalanceMethod.Camera;
		/// <summary>
		/// Unlike RawDecodingSettings, these page-level white points are stored without clamping to
		/// the range 0..1.
		/// </summary>
		double userWhitePointForRedChannel = 1;
		double userWhitePointForGreenChannel = 1;
		double userWhitePointForBlueChannel = 1;

		string maker = String.Empty;

		string model = String.Empty;

		#endregion



		#region Constructor

		internal RawImagePageBase(ImageFileSource source, long index)
			: base(source, index)
		{
		}

		/// <summary>
		/// Returns object so each RAW format can expose its own metadata type.
		/// </summary>
		internal abstract object GetRawMetadata();

		#endregion



		#region Properties

		#region PUBLIC

		/// <summary>
		/// Gets the width of image, in pixels.
		/// </summary>
		public override int Width
		{
			get
			{
				// If Parse leaves the width at -1, every read parses again and -1 is returned.
				if (this.imageWidth == -1)
					this.Parse();

				return this.imageWidth;
			}
		}

		/// <summary>
		/// Gets the height of image, in pixels.
		/// </summary>
		public override int Height
		{
			get
			{
				if (this.imageHeight == -1)
					this.Parse();

				return this.imageHeight;
			}
		}

		/// <summary>
		/// Gets the number of bits per pixel.
		/// </summary>
		public override int BitsPerPixel
		{
			get { return this.bitsPerPixelValue; }
		}

		/// <summary>
		/// Gets or sets image resolution.
		/// </summary>
		public override Resolution Resolution
		{
			get
			{
				// if resolution is empty 
				if (this.resolutionValue == Resolution.Empty)
					// parse the page
					this.Parse();

				return this.resolutionValue;
			}
			set
			{
				// A value assigned here stops later reads from parsing, unless it is
				// Resolution.Empty; HasResolution then still reports whatever flag is set.
				this.resolutionValue = value;
			}
		}

		/// <summary>
		/// Gets an value indicating whether this image has resolution.
		/// </summary>
		public override bool HasResolution
		{
			get
			{
				// if resolution is empty 
				if (this.resolutionValue == Resolution.Empty)
					// parse the page
					this.Parse();

				// Gated on resolutionValue, not on this flag, so a resolution set through the
				// setter skips parsing and leaves the flag at its current value.
				return this.hasResolutionFlag;
			}
		}

		/// <summary>
		/// Gets the palette of image.
		/// </summary>
		public override Palette Palette
		{
			get
			{
				// Returns a new instance on every read, so changes to it are not kept.
				return new Palette();
			}
		}

		/// <summary>
		/// Gets or sets the method which is used to interpolative calculating of RGB color channels for each pixel.
		/// </summary>
		public BayerGridInterpolationMethod InterpolationMethod
		{
			get
			{
				return this.interpolationMethod;
			}
			set
			{
				this.interpolationMethod = value;
			}
		}

		/// <summary>
		/// Gets or sets a method which is used to determine white point that should be 
		/// used when white balance is applied to image.
		/// </summary>
		public WhiteBalanceMethod WhiteBalanceMethod
		{
			get
			{
				return this.whiteBalanceMethod;
			}
			set
			{
				this.whiteBalanceMethod = value;
			}
		}

		/// <summary>
		/// You should specify white point for red color channel when white balance method is User.
		/// </summary>
		public double UserWhitePointForRedChannel
		{
			get
			{
				return this.userWhitePointForRedChannel;
			}
			set
			{
				this.userWhitePointForRedChannel = value;
			}
		}

		/// <summary>
		/// You should specify white point for green color channel when white balance method is User.
		/// </summary>
		public double UserWhitePointForGreenChannel
		{
			get
			{
				return this.userWhitePointForGreenChannel;
			}
			set
			{
				this.userWhitePointForGreenChannel = value;
			}
		}

		/// <summary>
		/// You should specify white point for blue color channel when white balance method is User.
		/// </summary>
		public double UserWhitePointForBlueChannel
		{
			get
			{
				return this.userWhitePointForBlueChannel;
			}
			set
			{
				this.userWhitePointForBlueChannel = value;
			}
		}

		/// <summary>
		/// Gets a value indicating the color space of RAW image, see <see cref="RawColorSpaceType"/>.
		/// </summary>
		public RawColorSpaceType ColorSpace
		{
			get
			{
				return this.colorSpaceType;
			}
		}

		/// <summary>
		/// Gets the camera manufacturer.
		/// </summary>
		public virtual string Maker
		{
			get
			{
				return this.maker;
			}
		}

		/// <summary>
		/// Gets the camera model.
		/// </summary>
		public virtual string Model
		{
			get
			{
				return this.model;
			}
		}

		#endregion

		#endregion



		#region Methods

		#region PUBLIC

		/// <summary>
		/// Retrieves an image embedded in RAW file.
		/// </summary>
		/// <param name="decodingSettings">Decoding settings.</param>
		/// <param name="progressDelegate">The delegate that shows the progress of decoding.</param>
		public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
		{
			// A null delegate maps to a null controller rather than a wrapper with no handler.
			if (progressDelegate == null)
				return this.GetImage(decodingSettings, null);
			return this.GetImage(decodingSettings, new ProgressControllerWithDelegates(progressDelegate, null));
		}

		/// <summary>
		/// Retrieves an image embedded in RAW file.
		/// </summary>
		public abstract VintasoftImage GetImage(DecodingSettings decodingSettings, IProgressController progressController);

		/// <summary>
		/// Retrieves a thumbnail embedded in RAW file.
		/// </summary>
		public VintasoftImage GetThumbnailImage()
		{
			return this.GetThumbnailImage(null);
		}
		/// <summary>
		/// Retrieves a thumbnail embedded in RAW file.
		/// </summary>
		/// <param name="progressDelegate">The delegate that shows the progress of decoding.</param>
		public abstract VintasoftImage GetThumbnailImage(EventHandler<ProgressEventArgs> progressDelegate);

		/// <summary>
		/// Retrieves a preview image embedded in RAW file.
		/// </summary>
		public VintasoftImage GetPreviewImage()
		{
			return this.GetPreviewImage(null);
		}
		/// <summary>
		/// Retrieves a preview image embedded in RAW file.
		/// </summary>
		/// <param name="progressDelegate">The delegate that shows the progress of decoding.</param>
		public abstract VintasoftImage GetPreviewImage(EventHandler<ProgressEventArgs> progressDelegate);

		internal BayerGridInterpolationMethod GetInterpolationMethod(DecodingSettings decodingSettings)
		{
			// Settings passed in take priority over the page property; any other DecodingSettings
			// type or null falls back to the page value.
			RawDecodingSettings rawSettings = decodingSettings as RawDecodingSettings;
			if (rawSettings != null)
				return rawSettings.InterpolationMethod;
			return this.InterpolationMethod;
		}

		internal double RationalToDouble(TiffRational value)
		{
			// A zero denominator yields 0 instead of an infinity or NaN; for example 72/1 gives
			// 72.0 and 5/0 gives 0.
			if (value.Denominator == 0)
				return 0;
			// Both parts are cast to double first, so 1/3 gives 0.333... instead of the integer
			// result 0.
			return value.Numerator / (double)value.Denominator;
		}

		/// <summary>
		/// Same zero-denominator rule as RationalToDouble; -1/2 gives -0.5.
		/// </summary>
		internal double SignedRationalToDouble(TiffSRational value)
		{
			if (value.Denominator == 0)
				return 0;
			return value.Numerator / (double)value.Denominator;
		}

		#endregion

		#endregion
	}
}
