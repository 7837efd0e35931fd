namespace ColorConversion
{
    #region Using Directives
    using System;
    using System.Runtime.CompilerServices;
    
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.ColorManagement;
    using Vintasoft.Imaging.ColorManagement.Icc;
    using Vintasoft.Imaging.ImageColors;
    #endregion

    /// <summary>
    /// Black point compensation color space transformation.
    /// </summary>
    /// <remarks>
    /// Convert PCSXYZ to PCSXYZ.
    /// </remarks>
    internal partial class BlackPointScaleTransform : ColorTransform
    {
        /// <summary>
        /// Converts a lightness (0..100) to the relative luminance Y (0..1).
        /// </summary>
        static double GetXIcc(double lightness)
        {
            double f = (lightness + 16.0) / 116.0;
            if (f > LAB_DELTA)
                return f * f * f;
            return (f - 16.0 / 116.0) * 3.0 * LAB_DELTA * LAB_DELTA;
        }

        /// <summary>
        /// Scales an XYZ color by the black point scale and adds the offset.
        /// </summary>
        static void BlackPointCompensation(double x, double y, double z, double scale, double offset,
            out double destX, out double destY, out double destZ)
        {
            destX = x * scale + offset;
            destY = y * scale + offset;
            destZ = z * scale + offset;
        }

        #region Private fields

        /// <summary>
        /// Threshold of the CIE Lab conversion function.
        /// </summary>
        const double LAB_DELTA = 0.20689655172413793;

        /// <summary>
        /// Cube of the threshold of the CIE Lab conversion function.
        /// </summary>
        const double LAB_EPSILON = 0.008856451679035631;

        double _xOffset;
        double _yOffset;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BlackPointScaleTransform class.
        /// </summary>
        internal BlackPointScaleTransform(double sourceBlackPoint, double destBlackPoint)
            : base(StringTable.GetBlackPointCompensationName(), ColorSpaceFormats.PcsXyz, ColorSpaceFormats.PcsXyz)
        {
            // The black points are scaled by 100 before the lookup, so a black point of 0.01 is
            // passed in as 1.
            double xsrc = GetXIcc(sourceBlackPoint * 100);
            double xdes = GetXIcc(destBlackPoint * 100);
            // This is a linear scale with _xOffset + _yOffset = 1, so an input of 1 always stays
            // 1. With equal black points the scale is 1 and the offset is 0, which leaves colors
            // unchanged.
            _xOffset = (1 - xdes) / (1 - xsrc);
            _yOffset = 1 - _xOffset;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is thread safe.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                // The instance holds only the two coefficients, which are never changed after
                // construction, so calls from several threads share no changing state.
                return true;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Converts vector with source color channels to vector with destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">The source color channels values.</param>
        /// <param name="sourceIndex">Index in the source colors array, at which converting should begin.</param>
        /// <param name="sourceColorCount">The number of color in the source colors array to use in converting.</param>
        /// <param name="destColorChannels">The destination color channels values.</param>
        /// <param name="destIndex">Index in the destination colors array, at which converting should begin.</param>
        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Colors are XYZ triples, so the end index counts three channels for each color. The
            // source and destination buffers must each hold that many values from their start
            // index.
            int end = sourceIndex + sourceColorCount * 3;
            while (sourceIndex < end)
            {
                BlackPointCompensation(
                    sourceColorChannels[sourceIndex], // x source
                    sourceColorChannels[sourceIndex + 1], // y source
                    sourceColorChannels[sourceIndex + 2], // z source
                    _xOffset, _yOffset, // black point offset
                    out destColorChannels[destIndex], // x destination
                    out destColorChannels[destIndex + 1], // y destination
                    out destColorChannels[destIndex + 2]); // z destination
                sourceIndex += 3;
                destIndex += 3;
            }
        }

        #endregion
    }


    /// <summary>
    /// This is a composite transform built from profile-based steps. It supplies source and
    /// destination white points that depend on whether black and white points are preserved.
    /// </summary>
    internal class IccColorTransform : CompositeColorTransform, IColorTransformWithWhitePoint
    {
        /// <summary>
        /// Creates the black point compensation between the device to PCS transform and the PCS to
        /// device transform, or null when the black points are the same. The source black point is
        /// the PCS value of the darkest device color; the destination black point is the PCS black.
        /// </summary>
        internal static ColorTransform CreateBlackPointCompensation(ColorTransform inputTransform, ColorTransform outputTransform, RenderingIntent intent)
        {
            int channelCount = inputTransform.SourceColorFormat.ColorChannelCount;
            double[] black = new double[channelCount];
            bool inks = inputTransform.SourceColorFormat.ColorSpace == ColorSpaceType.CMYK ||
                inputTransform.SourceColorFormat.ColorSpace == ColorSpaceType.CMY;
            for (int i = 0; i < channelCount; i++)
                black[i] = inks ? 1.0 : 0.0;
            double[] pcs = new double[inputTransform.DestColorFormat.ColorChannelCount];
            inputTransform.Transform(black, pcs);
            double sourceBlack = ColorConstants.Clamp(pcs.Length > 1 ? pcs[1] : pcs[0]);
            double destBlack = 0.0;
            if (Math.Abs(sourceBlack - destBlack) < 1e-6)
                return null;
            // BlackPointScaleTransform takes lightness fractions
            return new BlackPointScaleTransform(YToLightness(sourceBlack) / 100.0, YToLightness(destBlack) / 100.0);
        }

        static double YToLightness(double y)
        {
            const double epsilon = 0.008856451679035631;
            if (y > epsilon)
                return 116.0 * Math.Pow(y, 1.0 / 3.0) - 16.0;
            return y * 903.2962962962963;
        }

        #region Private fields

        readonly bool _preserveBlackAndWhitePoints;
        XyzColor _sourceWhitePoint;
        XyzColor _destWhitePoint;

        IccProfile _destProfile;
        RenderingIntent _defaultRenderingIntent;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IccColorTransform"/> class.
        /// </summary>
        /// <param name="profile">ICC profile.</param>
        /// <param name="defaultRenderingIntent">The default rendering intent.</param>
        /// <param name="clientColorSpaceFormat">The client color space format.</param>
        /// <param name="deviceColorSpaceFormat">The device color space format.</param>
        /// <param name="preserveBlackAndWhitePoints">if set to <b>true</b> then rendering intent must preserve black and white points.</param>
        /// <param name="transforms">The child color spaces transformations.</param>
        internal IccColorTransform(
            IccProfile/*!*/profile,
            RenderingIntent defaultRenderingIntent,
            ColorSpaceFormat clientColorSpaceFormat,
            ColorSpaceFormat deviceColorSpaceFormat,
            bool preserveBlackAndWhitePoints,
            ColorTransform[]/*!*/transforms)
            : base(string.Format(StringTable.GetColorTransformDescriptionTemplate(), profile.Description), transforms, clientColorSpaceFormat, deviceColorSpaceFormat)
        {
            // The profile is already used in the base constructor call for its description, so a
            // null profile fails there before this check runs.
            if (profile == null)
                throw new ArgumentNullException(StringTable.GetArgProfileIsNull());

            _destProfile = profile;
            _defaultRenderingIntent = defaultRenderingIntent;
            _preserveBlackAndWhitePoints = preserveBlackAndWhitePoints;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the source color space white point.
        /// </summary>
        /// <value>XYZ coordinates of the source color space white point.</value>
        public XyzColor SourceWhitePoint
        {
            get
            {
                // The white point is built on first use and then cached.
                if (_sourceWhitePoint == null)
                {
                    // When points are preserved, the source side uses the profile's white point
                    // and the destination uses the fixed PCS white. Otherwise the two are swapped.
                    if (_preserveBlackAndWhitePoints)
                    {
                        ColorTriple pcsXyz = _destProfile.GetWhitePoint();
                        _sourceWhitePoint = new XyzColor(pcsXyz.X, pcsXyz.Y, pcsXyz.Z);
                    }
                    else
                    {
                        // This is the D50 white of the ICC profile connection space.
                        _sourceWhitePoint = new XyzColor(0.9642, 1.0, 0.8249);
                    }
                }
                return _sourceWhitePoint;
            }
        }

        /// <summary>
        /// Gets the dest color space white point.
        /// </summary>
        /// <value>XYZ coordinates of the dest color space white point.</value>
        public XyzColor DestWhitePoint
        {
            get
            {
                if (_destWhitePoint == null)
                {
                    if (!_preserveBlackAndWhitePoints)
                    {
                        ColorTriple pcsXyz = _destProfile.GetWhitePoint();
                        _destWhitePoint = new XyzColor(pcsXyz.X, pcsXyz.Y, pcsXyz.Z);
                    }
                    else
                    {
                        // This is the D50 white of the ICC profile connection space, the mirror of
                        // the choice in SourceWhitePoint.
                        _destWhitePoint = new XyzColor(0.9642, 1.0, 0.8249);
                    }
                }
                return _destWhitePoint;
            }
        }

        #endregion


        #region Methods

        internal IccProfile GetProfile()
        {
            return _destProfile;
        }

        #endregion
    }
}
