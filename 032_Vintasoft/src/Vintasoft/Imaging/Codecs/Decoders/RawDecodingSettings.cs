namespace Vintasoft.Imaging.Codecs.Decoders
{
	using System;
	using System.ComponentModel;
	using Vintasoft.Imaging.Codecs.ImageFiles.Raw;

	/// <summary>
	/// Configures the decoding of RAW image.
	/// </summary>
	public class RawDecodingSettings : DecodingSettings
	{
		#region Constants

		/// <summary>
		/// Kept equal to the DefaultValue attributes on the properties below, so designers can
		/// reset to and serialize against the same default.
		/// </summary>
		const BayerGridInterpolationMethod DefaultInterpolationMethod = BayerGridInterpolationMethod.Bilinear;

		const WhiteBalanceMethod DefaultWhiteBalanceMethod = WhiteBalanceMethod.Camera;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		public RawDecodingSettings()
			: this(DefaultInterpolationMethod, DefaultWhiteBalanceMethod)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		/// <param name="interpolationMethod">The interpolation method that should be applied to the RAW image data when image is decoding.</param>
		public RawDecodingSettings(BayerGridInterpolationMethod interpolationMethod)
			: this(interpolationMethod, DefaultWhiteBalanceMethod)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		/// <param name="whiteBalanceMethod">The white balance method that should be applied to the RAW image data when image is decoding.</param>
		public RawDecodingSettings(WhiteBalanceMethod whiteBalanceMethod)
			: this(DefaultInterpolationMethod, whiteBalanceMethod)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		/// <param name="interpolationMethod">The interpolation method that should be applied to the RAW image data when image is decoding.</param>
		/// <param name="whiteBalanceMethod">The white balance method that should be applied to the RAW image data when image is decoding.</param>
		public RawDecodingSettings(BayerGridInterpolationMethod interpolationMethod, WhiteBalanceMethod whiteBalanceMethod)
			:this(interpolationMethod, whiteBalanceMethod, 1, 1, 1)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		/// <param name="userWhitePointForRedChannel">User specified white point that should be used for red channel when image is decoding.</param>
		/// <param name="userWhitePointForGreenChannel">User specified white point that should be used for green channel when image is decoding.</param>
		/// <param name="userWhitePointForBlueChannel">User specified white point that should be used for blue channel when image is decoding.</param>
		public RawDecodingSettings(double userWhitePointForRedChannel, double userWhitePointForGreenChannel, double userWhitePointForBlueChannel)
			: this(DefaultInterpolationMethod, userWhitePointForRedChannel, userWhitePointForGreenChannel, userWhitePointForBlueChannel)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RawDecodingSettings"/> class.
		/// </summary>
		/// <param name="interpolationMethod">The interpolation method that should be applied to the RAW image data when image is decoding.</param>
		/// <param name="userWhitePointForRedChannel">User specified white point that should be used for red channel when image is decoding.</param>
		/// <param name="userWhitePointForGreenChannel">User specified white point that should be used for green channel when image is decoding.</param>
		/// <param name="userWhitePointForBlueChannel">User specified white point that should be used for blue channel when image is decoding.</param>
		public RawDecodingSettings(BayerGridInterpolationMethod interpolationMethod, double userWhitePointForRedChannel, double userWhitePointForGreenChannel, double userWhitePointForBlueChannel)
			: this(interpolationMethod, WhiteBalanceMethod.User, userWhitePointForRedChannel, userWhitePointForGreenChannel, userWhitePointForBlueChannel)
		{
		}

		/// <summary>
		/// All public constructors route here; the white points go through the property setters so
		/// they are clamped on construction as well.
		/// </summary>
		RawDecodingSettings(BayerGridInterpolationMethod interpolationMethod, WhiteBalanceMethod whiteBalanceMethod, double userWhitePointForRedChannel, double userWhitePointForGreenChannel, double userWhitePointForBlueChannel)
		{
			// Assigned through the properties, not the fields, so any validation a setter adds
			// also covers constructor arguments.
			this.InterpolationMethod = interpolationMethod;
			this.WhiteBalanceMethod = whiteBalanceMethod;
			this.UserWhitePointForRedChannel = userWhitePointForRedChannel;
			this.UserWhitePointForGreenChannel = userWhitePointForGreenChannel;
			this.UserWhitePointForBlueChannel = userWhitePointForBlueChannel;
		}

		#endregion



		#region Fields

		/// <summary>
		/// Field initializers run before the constructor body, which then overwrites every field.
		/// </summary>
		BayerGridInterpolationMethod _interpolationMethod = DefaultInterpolationMethod;

		WhiteBalanceMethod _whiteBalanceMethod = DefaultWhiteBalanceMethod;
		double _userWhitePointForRedChannel = 1;
		double _userWhitePointForGreenChannel = 1;
		double _userWhitePointForBlueChannel = 1;

		#endregion



		#region Properties

		/// <summary>
		/// Gets or sets the interpolation method that should be applied to the RAW image data when image is decoding.
		/// </summary>		
		[DefaultValue(BayerGridInterpolationMethod.Bilinear)]
		[Description("The interpolation method that should be applied to the RAW image data when image is decoding.")]
		public BayerGridInterpolationMethod InterpolationMethod
		{
			get
			{
				return this._interpolationMethod;
			}
			set
			{
				this._interpolationMethod = value;
			}
		}

		/// <summary>
		/// Gets or sets the white balance method that should be applied to the RAW image data when image is decoding.
		/// </summary>		
		[DefaultValue(WhiteBalanceMethod.Camera)]
		[Description("The white balance method that should be applied to the RAW image data when image is decoding.")]
		public WhiteBalanceMethod WhiteBalanceMethod
		{
			get
			{
				return this._whiteBalanceMethod;
			}
			set
			{
				this._whiteBalanceMethod = value;
			}
		}

		/// <summary>
		/// Gets or sets user specified white point that should be used for red channel when image is decoding.
		/// </summary>		
		[DefaultValue(1d)]
		[Description("User specified white point that should be used for red channel when image is decoding.")]
		public double UserWhitePointForRedChannel
		{
			get
			{
				return this._userWhitePointForRedChannel;
			}
			set
			{
				// Clamped to 0..1: 1.5 becomes 1 and -0.2 becomes 0. NaN passes through unchanged,
				// because Math.Min and Math.Max return NaN.
				this._userWhitePointForRedChannel = Math.Max(0, Math.Min(value, 1));
			}
		}

		/// <summary>
		/// Gets or sets user specified white point that should be used for green channel when image is decoding.
		/// </summary>		
		[DefaultValue(1d)]
		[Description("User specified white point that should be used for green channel when image is decoding.")]
		public double UserWhitePointForGreenChannel
		{
			get
			{
				return this._userWhitePointForGreenChannel;
			}
			set
			{
				// Same 0..1 clamp as the red channel, applied both on construction and on later
				// assignment.
				this._userWhitePointForGreenChannel = Math.Max(0, Math.Min(value, 1));
			}
		}

		/// <summary>
		/// Gets or sets user specified white point that should be used for blue channel when image is decoding.
		/// </summary>		
		[DefaultValue(1d)]
		[Description("User specified white point that should be used for blue channel when image is decoding.")]
		public double UserWhitePointForBlueChannel
		{
			get
			{
				return this._userWhitePointForBlueChannel;
			}
			set
			{
				// Same 0..1 clamp as the red channel; values outside the range are changed
				// silently rather than rejected.
				this._userWhitePointForBlueChannel = Math.Max(0, Math.Min(value, 1));
			}
		}

		#endregion
	}
}
