using System;
using System.ComponentModel;

using ColorConversion;
using Vintasoft.Imaging.ColorManagement.Icc;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Contains parameters that configure an application to allow
    /// the handling of color space data in images.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter))]
    public class ColorManagementDecodeSettings
    {

        #region Fields

        bool _allowSimpleColorTransforms = false;

        RenderingIntent _renderingIntent;

        /// <summary>
        /// Holds the active transforms. Profile setters add to it; the Remove* helpers add built-in
        /// transforms back rather than deleting, so each direction is never left without a
        /// transform, except CMYK output, which has no built-in transform and is deleted.
        /// </summary>
        ColorTransformSet _colorTransforms;

        IccProfile _inputCmykProfile;
        IccProfile _inputRgbProfile;
        IccProfile _inputGrayscaleProfile;
        IccProfile _outputCmykProfile;
        IccProfile _outputRgbProfile;
        IccProfile _outputGrayscaleProfile;

        bool _constructThreadSafeColorTransforms = false;

        bool _useEmbeddedInputProfile = true;
        bool _useBlackPointCompensation = true;
        /// <summary>
        /// Never changed inside this class; it is only stored for internal callers.
        /// </summary>
        int _stateVersion;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ColorManagementDecodeSettings"/> class.
        /// </summary>
        public ColorManagementDecodeSettings()
        {
            // Default transforms used when no profile is set; CreateColorTransform builds chains
            // out of these by source and destination format.
            _colorTransforms = new ColorTransformSet(true);

            _colorTransforms.Add(ColorTransforms.CmykToPcsXyzD50);
            _colorTransforms.Add(ColorTransforms.PcsXyzToBgrD50Fast);
            _colorTransforms.Add(ColorTransforms.SRgbToPcsXyzD50Fast);
            _colorTransforms.Add(ColorTransforms.PcsLabToPcsXyzD50);
            _colorTransforms.Add(ColorTransforms.GrayToPcsXyzD50);
            _colorTransforms.Add(ColorTransforms.PcsXyzToGray);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ColorManagementDecodeSettings"/> class.
        /// </summary>
        public ColorManagementDecodeSettings(ColorManagementDecodeSettings settings)
        {
            // The transform set is copied, but profiles are shared by reference.
            _colorTransforms = new ColorTransformSet(settings._colorTransforms);
            _outputCmykProfile = settings._outputCmykProfile;
            _constructThreadSafeColorTransforms = settings._constructThreadSafeColorTransforms;
            _inputCmykProfile = settings._inputCmykProfile;
            _inputRgbProfile = settings._inputRgbProfile;
            _inputGrayscaleProfile = settings._inputGrayscaleProfile;
            _outputRgbProfile = settings._outputRgbProfile;
            _outputGrayscaleProfile = settings._outputGrayscaleProfile;
            _renderingIntent = settings._renderingIntent;
            _useBlackPointCompensation = settings._useBlackPointCompensation;
            _useEmbeddedInputProfile = settings._useEmbeddedInputProfile;
            _allowSimpleColorTransforms = settings._allowSimpleColorTransforms;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the color space information,
        /// encapsulated in an image, is used by profiles.
        /// </summary>
        /// <value>
        /// <b>True</b> - encapsulated color space information is used;
        /// <b>False</b> - encapsulated color space information is unused.
        /// </value>
        /// <remarks>
        /// The default value is <b>true</b>.
        /// </remarks>
        public bool UseEmbeddedInputProfile
        {
            get
            {
                return _useEmbeddedInputProfile;
            }
            set
            {
                _useEmbeddedInputProfile = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether black point compensation is used.
        /// </summary>
        /// <remarks>
        /// The default value is <b>true</b>.
        /// </remarks>
        public bool UseBlackPointCompensation
        {
            get
            {
                return _useBlackPointCompensation;
            }
            set
            {
                _useBlackPointCompensation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether simple color transforms are allowed.
        /// </summary>
        /// <value>
        /// <b>True</b> - simple color transforms are allowed;
        /// <b>False</b> - simple color transforms are unallowed.
        /// </value>
        /// <remarks>
        /// If property <see cref="AllowSimpleColorTransforms"/> is <b>false</b>,
        /// no simple color transform is being used during decoding/encoding of image.<br />
        /// If property <see cref="AllowSimpleColorTransforms"/> is <b>true</b>,
        /// simple color transform can be used to convert the color of one pixel.<br />
        /// <br />
        /// The default value is <b>false</b>.
        /// </remarks>
        public bool AllowSimpleColorTransforms
        {
            get
            {
                return _allowSimpleColorTransforms;
            }
            set
            {
                _allowSimpleColorTransforms = value;
            }
        }

        /// <summary>
        /// Gets or sets the color rendering intent of the transform.
        /// </summary>
        public RenderingIntent RenderingIntent
        {
            get
            {
                return _renderingIntent;
            }
            set
            {
                // Unchanged intents return early, so the transforms are not rebuilt.
                if (value == _renderingIntent)
                    return;

                if (!Enum.IsDefined(typeof(RenderingIntent), value))
                    throw new ArgumentOutOfRangeException(StringTable.ArgumentOutOfRangeException_RenderingIntengValue);

                _renderingIntent = value;

                // Every installed profile's transform depends on the intent, so each is rebuilt
                // with the new one.
                if (InputCmykProfile != null)
                    SetColorTransform(ColorSpaceTransforms, InputCmykProfile, _renderingIntent);
                if (InputRgbProfile != null)
                    SetColorTransform(ColorSpaceTransforms, InputRgbProfile, _renderingIntent);
                if (InputGrayscaleProfile != null)
                    SetColorTransform(ColorSpaceTransforms, InputGrayscaleProfile, _renderingIntent);
              
                if (OutputRgbProfile != null)
                    SetDestColorTransform(ColorSpaceTransforms, OutputRgbProfile, _renderingIntent);
                if (OutputGrayscaleProfile != null)
                    SetDestColorTransform(ColorSpaceTransforms, OutputGrayscaleProfile, _renderingIntent);
                if (OutputCmykProfile != null)
                    SetDestColorTransform(ColorSpaceTransforms, OutputCmykProfile, _renderingIntent);
            }
        }

        /// <summary>
        /// Gets the set that contains color transforms which is used in this profile.
        /// </summary>
        /// <remarks>
        /// By default, when a new <see cref="ColorManagementDecodeSettings"/> instance is created,
        /// the <see cref="ColorTransformSet"/> instance contains
        /// color transforms which <see cref="ColorManagementDecodeSettings"/> can use automatically.
        /// These color transforms are:
        /// <list type="bullet">
        /// <item><see cref="ColorTransforms.CmykToPcsXyzD50"/></item>
        /// <item><see cref="ColorTransforms.PcsXyzToBgrD50Fast"/></item>
        /// <item><see cref="ColorTransforms.SRgbToPcsXyzD50Fast"/></item>
        /// <item><see cref="ColorTransforms.PcsLabToPcsXyzD50"/></item>
        /// <item><see cref="ColorTransforms.GrayToPcsXyzD50"/></item>
        /// <item><see cref="ColorTransforms.PcsXyzToGray"/></item>
        /// </list>
        /// </remarks>
        public ColorTransformSet ColorSpaceTransforms
        {
            get
            {
                return _colorTransforms;
            }
        }

        /// <summary>
        /// Gets or sets the input ICC profile that allows to translate CMYK color space.
        /// </summary>
        /// <remarks>
        /// This profile is used to translate CMYK color space
        /// to CIE XYZ (D50) color space when this translation is not defined
        /// by any <see cref="IccProfile"/> in input images.
        /// </remarks>
        public IccProfile InputCmykProfile
        {
            get
            {
                return _inputCmykProfile;
            }
            set
            {
                if (_inputCmykProfile == value)
                    return;

                // Throws ArgumentException before any state changes if the class is unsupported or
                // the device color space is not CMYK, so a rejected profile leaves the settings as
                // they were.
                if (value != null)
                    CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.CMYK);

                _inputCmykProfile = value;

                // Null reinstates the built-in CMYK-to-XYZ transform rather than leaving CMYK
                // without a transform.
                if (value == null)
                    RemoveColorTransform(ColorSpaceTransforms, ColorSpaceType.CMYK);
                else
                    SetColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
            }
        }

        /// <summary>
        /// Gets or sets the input ICC profile that allows to translate RGB color space.
        /// </summary>
        /// <remarks>
        /// This profile is used to translate RGB color space
        /// to CIE XYZ (D50) color space when this translation is not defined
        /// by any <see cref="IccProfile"/> in input images.
        /// </remarks>
        public IccProfile InputRgbProfile
        {
            get
            {
                return _inputRgbProfile;
            }
            set
            {
                if (_inputRgbProfile != value)
                {
                    if (value != null)
                        CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.sRGB);

                    _inputRgbProfile = value;

                    if (value == null)
                        RemoveColorTransform(ColorSpaceTransforms, ColorSpaceType.sRGB);
                    else
                        SetColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
                }
            }
        }

        /// <summary>
        /// Gets or sets the input ICC profile that allows to translate grayscale color space.
        /// </summary>
        /// <remarks>
        /// This profile is used to translate grayscale color space
        /// to CIE XYZ (D50) color space when this translation is not defined
        /// by any <see cref="IccProfile"/> in input images.
        /// </remarks>
        public IccProfile InputGrayscaleProfile
        {
            get
            {
                return _inputGrayscaleProfile;
            }
            set
            {
                if (_inputGrayscaleProfile != value)
                {
                    if (value != null)
                        CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.Gray);

                    _inputGrayscaleProfile = value;

                    if (value == null)
                        RemoveColorTransform(ColorSpaceTransforms, ColorSpaceType.Gray);
                    else
                        SetColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
                }
            }
        }

        /// <summary>
        /// Gets or sets the output ICC profile that allows to translate CMYK color space.
        /// </summary>
        /// <remarks>
        /// This profile is used to translate CIE XYZ (D50) color space
        /// to CMYK color space in all cases.
        /// </remarks>
        public IccProfile OutputCmykProfile
        {
            get
            {
                return _outputCmykProfile;
            }
            set
            {
                if (_outputCmykProfile == value)
                    return;

                if (value != null)
                    CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.CMYK);

                _outputCmykProfile = value;

                // No built-in transform gives CMYK, so clearing this profile takes its transform out
                // of the set.
                if (value == null)
                    RemoveDestColorTransform(ColorSpaceTransforms, ColorSpaceType.CMYK);
                else
                    SetDestColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
            }
        }

        /// <summary>
        /// Gets or sets the output ICC profile that allows to translate RGB color space.
        /// </summary>
        /// <remarks>
        /// The default value is null.<br />
        /// This profile is used to translate CIE XYZ (D50) color space
        /// to RGB color space in all cases.
        /// </remarks>
        public IccProfile OutputRgbProfile
        {
            get
            {
                return _outputRgbProfile;
            }
            set
            {
                if (_outputRgbProfile != value)
                {
                    if (value != null)
                        CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.sRGB);

                    _outputRgbProfile = value;

                    if (value == null)
                        RemoveDestColorTransform(ColorSpaceTransforms, ColorSpaceType.sRGB);
                    else
                        SetDestColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
                }
            }
        }

        /// <summary>
        /// Gets or sets the output ICC profile that allows to translate grayscale color space.
        /// </summary>
        /// <remarks>
        /// This profile is used to translate CIE XYZ (D50) color space
        /// to grayscale color space in all cases.
        /// </remarks>
        public IccProfile OutputGrayscaleProfile
        {
            get
            {
                return _outputGrayscaleProfile;
            }
            set
            {
                if (_outputGrayscaleProfile != value)
                {
                    if (value != null)
                        CheckProfileFromEmbeddedProfileMetadata(value, ColorSpaceType.Gray);

                    _outputGrayscaleProfile = value;

                    if (value == null)
                        RemoveDestColorTransform(ColorSpaceTransforms, ColorSpaceType.Gray);
                    else
                        SetDestColorTransform(ColorSpaceTransforms, value, this.RenderingIntent);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether color transforms must construct thread safe color transforms.
        /// </summary>
        /// <value>
        /// <b>True</b> - color transform construct thread safe color transforms;
        /// <b>False</b> - color transform construct not thread safe color transforms.
        /// </value>
        /// <remarks>
        /// The default value is <b>false</b>.<br />
        /// Thread safe color transforms are slower, but this color transforms are allows to process color
        /// in several threads simultaneously.
        /// </remarks>
        public bool ConstructThreadSafeColorTransforms
        {
            get
            {
                return _constructThreadSafeColorTransforms;
            }
            set
            {
                _constructThreadSafeColorTransforms = value;
            }
        }

        internal int StateVersion
        {
            get
            {
                return _stateVersion;
            }
            set
            {
                _stateVersion = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a color transform for color space translation.
        /// </summary>
        /// <param name="sourceColorFormat">The format of source color channels.</param>
        /// <param name="destColorFormat">The format of destination color channels.</param>
        /// <returns>
        /// Returns a color transform for color space translation or <b>null</b> if
        /// translation between specified color spaces is not supported.
        /// </returns>
        public ColorTransform GetColorTransform(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
        {
            return GetColorTransformUsingEmbeddedProfile(sourceColorFormat,
                destColorFormat, null);
        }

        /// <summary>
        /// Returns a color transform for color space translation using embedded profile metadata.
        /// </summary>
        /// <param name="sourceColorFormat">The format of source color channels.</param>
        /// <param name="destColorFormat">The format of destination color channels.</param>
        /// <param name="inputIccProfileMetadata">The input ICC profile metadata that describes source color space (may be <b>null</b>).</param>
        /// <returns>
        /// Returns a color transform for color space translation or <b>null</b> if
        /// translation between specified color spaces is not supported.
        /// </returns>
        public ColorTransform GetColorTransformUsingEmbeddedProfileMetadata(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, IccProfileMetadata inputIccProfileMetadata)
        {
            IccProfile inputProfile = null;
            if (inputIccProfileMetadata != null && this.UseEmbeddedInputProfile)
            {
                // A missing or unparsable embedded profile is treated as absent, and decoding
                // falls back to the default input transforms instead of failing.
                byte[] inputIccProfileBytes = inputIccProfileMetadata.IccProfile;
                if (inputIccProfileBytes != null)
                {
                    try
                    {
                        inputProfile = new IccProfile(inputIccProfileBytes);
                    }
                    catch
                    {
                        inputProfile = null;
                    }
                }
            }
            return GetColorTransformUsingEmbeddedProfile(sourceColorFormat,
                destColorFormat, inputProfile);
        }

        /// <summary>
        /// Returns a color transform for color space translation using embedded profile.
        /// </summary>
        /// <param name="sourceColorFormat">The format of source color channels.</param>
        /// <param name="destColorFormat">The format of destination color channels.</param>
        /// <param name="inputProfile">The input ICC profile that contains device to PCS color transform (may be null).</param>
        /// <returns>
        /// Returns a color transform for color space translation or null if
        /// translation between specified color spaces is not supported.
        /// </returns>
        public ColorTransform GetColorTransformUsingEmbeddedProfile(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, IccProfile inputProfile)
        {
            return GetColorTransformUsingEmbeddedProfile(sourceColorFormat,
                destColorFormat, inputProfile, this.ConstructThreadSafeColorTransforms, this.AllowSimpleColorTransforms); 
        }

        /// <summary>
        /// Returns a color transform for color space translation using embedded profile.
        /// </summary>
        /// <param name="sourceColorFormat">The format of source color channels.</param>
        /// <param name="destColorFormat">The format of destination color channels.</param>
        /// <param name="inputProfile">The input ICC profile that contains device to PCS color transform (may be null).</param>
        /// <param name="constructThreadSafeColorTransforms">Value indicating whether this method should construct thread safe color transforms.</param>
        /// <param name="allowSimpleColorTransforms">Value indicating whether this method should construct simple color transforms.</param>
        /// <returns>
        /// Returns a color transform for color space translation or null if
        /// translation between specified color spaces is not supported.
        /// </returns>
        public ColorTransform GetColorTransformUsingEmbeddedProfile(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, IccProfile inputProfile, bool constructThreadSafeColorTransforms, bool allowSimpleColorTransforms)
        {
            ColorTransform colorTransform = CreateColorTransform(
                sourceColorFormat, destColorFormat, inputProfile);
            if (colorTransform == null)
                return null;

            // Simple transforms are checked both before and after optimization, since optimization
            // can bring one in or take it out. Either hit yields null when they are disallowed.
            if (!allowSimpleColorTransforms && ColorTransformsOptimizer.FindTransformOfType<CmykToRgbTransform>(colorTransform) != null)
                return null;

            // optimize transform
            colorTransform = ColorTransformsOptimizer.GetOptimizedTransform(colorTransform, constructThreadSafeColorTransforms);

            if (colorTransform == null)
                return null;

            if (!allowSimpleColorTransforms && ColorTransformsOptimizer.FindTransformOfType<CmykToRgbTransform>(colorTransform) != null)
                return null;

            return colorTransform;
        }
        #endregion



        #region Methods

        ColorTransform CreateColorTransform(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, IccProfile inputProfile)
        {
            // An embedded profile is used only if its device space matches the source and its
            // class can produce a device-to-PCS transform. Abstract, device-link and named-color
            // profiles are excluded.
            bool useInputProfile = inputProfile != null &&
                                   this.UseEmbeddedInputProfile &&
                                   inputProfile.DeviceColorSpace == sourceColorFormat.ColorSpace &&
                                   (inputProfile.ProfileClass == IccProfileClass.InputDevice ||
                                    inputProfile.ProfileClass == IccProfileClass.DisplayDevice ||
                                    inputProfile.ProfileClass == IccProfileClass.OutputDevice ||
                                    inputProfile.ProfileClass == IccProfileClass.ColorSpace);
            bool useBlackPointCompensation = this.UseBlackPointCompensation;
            // Absolute colorimetric needs a white-point scale between source and destination. Both
            // compensations force the chain to pass through PCS XYZ.
            bool useWhitePointCompensation = this.RenderingIntent == RenderingIntent.IccAbsoluteColorimetric;
            if (useInputProfile || useBlackPointCompensation || useWhitePointCompensation)
            {
                ColorTransform inputTransform;
                if (useInputProfile)
                    inputTransform = inputProfile.GetDeviceToPcsTransform(sourceColorFormat.ColorChannelsOrder, this.RenderingIntent);
                else
                    inputTransform = _colorTransforms.GetColorTransform(sourceColorFormat, ColorSpaceFormats.PcsXyz);

                if (inputTransform != null)
                {
                    ColorTransform outputTransform;
                    // With compensation, the output side always starts from XYZ. Otherwise it
                    // starts from whatever PCS the input transform produces, Lab or XYZ.
                    if (useBlackPointCompensation || useWhitePointCompensation)
                        outputTransform = _colorTransforms.GetColorTransform(ColorSpaceFormats.PcsXyz, destColorFormat);
                    else
                        outputTransform = _colorTransforms.GetColorTransform(inputTransform.DestColorFormat, destColorFormat);

                    if (outputTransform != null)
                    {
                        if (useBlackPointCompensation || useWhitePointCompensation)
                        {
                            ColorTransform inputXyzTransform;
                            if (inputTransform.DestColorFormat.ColorSpace == ColorSpaceType.PCSXYZ)
                            {
                                inputXyzTransform = inputTransform;
                            }
                            else
                            {
                                // A Lab-PCS input is extended with Lab-to-XYZ so the compensation
                                // step always works in XYZ.
                                ColorTransform pcsLabToPcsXyzTransform = _colorTransforms.GetColorTransform(
                                    ColorSpaceFormats.PcsLab, ColorSpaceFormats.PcsXyz);
                                if (pcsLabToPcsXyzTransform != null)
                                {
                                    inputXyzTransform = SimpleCompositeColorTransform.Create(new ColorTransform[] { inputTransform, pcsLabToPcsXyzTransform });
                                }
                                else
                                    inputXyzTransform = null;
                            }

                            if (inputXyzTransform != null)
                            {
                                if (useWhitePointCompensation)
                                {
                                    //
                                    // compensate the white point, the actual logic being:
                                    //             1.  convert from source PCSXYZ to new XYZ coordinates
                                    //                 which shifting the white point of source PCSXYZ
                                    //                 to D50 white point
                                    //             2.  shift the source white point (now D50) to
                                    //                 the destination white point
                                    //

                                    IColorTransformWithWhitePoint inputStandardTransform = ColorTransformsOptimizer.FindWhitePointTransform(inputXyzTransform);
                                    IColorTransformWithWhitePoint outputTransformWithWhitePoint = ColorTransformsOptimizer.FindWhitePointTransform(outputTransform);

                                    // If neither side has a white point, no scaling is built and
                                    // the code falls through to the fallbacks below.
                                    if (inputStandardTransform != null || outputTransformWithWhitePoint != null)
                                    {
                                        XyzColor inputXyzWhitePoint;
                                        if (inputStandardTransform != null)
                                            inputXyzWhitePoint = inputStandardTransform.SourceWhitePoint;
                                        else
                                            inputXyzWhitePoint = ColorConstants.D50WhitePoint;

                                        XyzColor outputXyzWhitePoint;
                                        if (outputTransformWithWhitePoint != null)
                                            outputXyzWhitePoint = outputTransformWithWhitePoint.DestWhitePoint;
                                        else
                                            outputXyzWhitePoint = ColorConstants.D50WhitePoint;

                                        // Guards the per-axis division. The scale is input over
                                        // output, so an input D50 X of 0.9642 against an output X
                                        // of 0.9505 gives about 1.0144.
                                        if (outputXyzWhitePoint.X != 0 && outputXyzWhitePoint.Y != 0 && outputXyzWhitePoint.Z != 0)
                                        {
                                            ColorTransform whitePointAdaptationTransform = new ScaleTransform(
                                                ColorSpaceFormats.PcsXyz,
                                                inputXyzWhitePoint.X / outputXyzWhitePoint.X,
                                                inputXyzWhitePoint.Y / outputXyzWhitePoint.Y,
                                                inputXyzWhitePoint.Z / outputXyzWhitePoint.Z);
                                            return SimpleCompositeColorTransform.Create(new ColorTransform[] { inputXyzTransform, whitePointAdaptationTransform, outputTransform });
                                        }
                                    }
                                }
                                else if (useBlackPointCompensation)
                                {
                                    ColorTransform blackPointCompensatedTransform = IccColorTransform.CreateBlackPointCompensation(
                                        inputXyzTransform, outputTransform, RenderingIntent);
                                    if (blackPointCompensatedTransform != null)
                                        return SimpleCompositeColorTransform.Create(new ColorTransform[] { inputXyzTransform, blackPointCompensatedTransform, outputTransform });
                                }
                            }
                        }
                        else
                        {
                            return SimpleCompositeColorTransform.Create(new ColorTransform[] { inputTransform, outputTransform });
                        }
                    }
                    // Reached when the compensated chain could not be built. An embedded-profile
                    // path retries without compensation before the last fallback.
                    if (useInputProfile)
                    {
                        outputTransform = _colorTransforms.GetColorTransform(inputTransform.DestColorFormat, destColorFormat);
                        if (outputTransform != null)
                            return SimpleCompositeColorTransform.Create(new ColorTransform[] { inputTransform, outputTransform });
                    }
                }
            }

            // Last resort: a direct lookup in the transform set, which can be null if no transform
            // converts between the two formats.
            return _colorTransforms.GetColorTransform(sourceColorFormat, destColorFormat);
        }

        void SetColorTransform(ColorTransformSet colorTransformSet, IccProfile profile, RenderingIntent intent)
        {
            ColorChannelsOrder sourceColorChannelsOrder = new ColorChannelsOrder(profile.DeviceColorSpace);
            ColorTransform colorTransform = profile.GetDeviceToPcsTransform(sourceColorChannelsOrder, intent);
            // The set works in XYZ, so a Lab-PCS profile is followed by Lab-to-XYZ to give the
            // input side an XYZ output.
            if (profile.PcsColorSpace == ColorSpaceType.PCSLab)
                colorTransform = SimpleCompositeColorTransform.Create(new ColorTransform[] { colorTransform, new LabToXyzTransform() });
            colorTransformSet.Add(colorTransform);
        }

        void SetDestColorTransform(ColorTransformSet colorTransformSet, IccProfile profile, RenderingIntent intent)
        {
            ColorChannelsOrder destColorChannelsOrder;
            switch (profile.DeviceColorSpace)
            {
                case ColorSpaceType.sRGB:
                    destColorChannelsOrder = ColorChannelsOrder.sRGBorBGR;
                    break;
                case ColorSpaceType.Gray:
                    destColorChannelsOrder = ColorChannelsOrder.Gray;
                    break;
                case ColorSpaceType.CMYK:
                    destColorChannelsOrder = ColorChannelsOrder.CMYK;
                    break;
                default:
                    // Only RGB, gray and CMYK device spaces have an output channel order. Other
                    // spaces throw, though the setters have already accepted the profile.
                    throw new NotImplementedException();
            }
            ColorTransform colorTransform = profile.GetPcsToDeviceTransform(destColorChannelsOrder, intent);
            // Mirrors SetColorTransform: an XYZ input is converted to Lab before a Lab-PCS
            // profile.
            if (profile.PcsColorSpace == ColorSpaceType.PCSLab)
                colorTransform = SimpleCompositeColorTransform.Create(new ColorTransform[] { new XyzToLabTransform(), colorTransform });
            colorTransformSet.Add(colorTransform);
        }

        void RemoveColorTransform(ColorTransformSet colorTransformSet, ColorSpaceType colorSpace)
        {
            ColorTransform colorTransform = null;
            switch (colorSpace)
            {
                case ColorSpaceType.CMYK:
                    colorTransform = ColorTransforms.CmykToPcsXyzD50;
                    break;
                case ColorSpaceType.sRGB:
                    // Restores the exact sRGB transform, not the Fast variant installed by the
                    // default constructor.
                    colorTransform = ColorTransforms.SRgbToPcsXyzD50;
                    break;
                case ColorSpaceType.Gray:
                    colorTransform = ColorTransforms.GrayToPcsXyzD50;
                    break;
            }
            if (colorTransform != null)
                colorTransformSet.Add(colorTransform);
        }

        void RemoveDestColorTransform(ColorTransformSet colorTransformSet, ColorSpaceType colorSpace)
        {
            ColorTransform colorTransform = null;
            switch (colorSpace)
            {
                case ColorSpaceType.sRGB:
                    colorTransform = ColorTransforms.PcsXyzToBgrD50;
                    break;
                case ColorSpaceType.Gray:
                    colorTransform = ColorTransforms.PcsXyzToGray;
                    break;
                case ColorSpaceType.CMYK:
                    ColorTransform cmykTransform = colorTransformSet.GetDirectColorTransform(ColorSpaceFormats.PcsXyz, ColorSpaceFormats.Cmyk);
                    if (cmykTransform != null)
                        colorTransformSet.Remove(cmykTransform);
                    break;
            }
            if (colorTransform != null)
                colorTransformSet.Add(colorTransform);
        }

        void CheckProfileFromEmbeddedProfileMetadata(IccProfile profile, ColorSpaceType colorSpace)
        {
            // These classes do not map a device space to or from the PCS, so none can act as an
            // input or output profile here.
            switch (profile.ProfileClass)
            {
                case IccProfileClass.Abstract:
                case IccProfileClass.DeviceLink:
                case IccProfileClass.NamedColor:
                    throw new ArgumentException(string.Format(
                        StringTable.ArgumentException_IccProfileClassIsNotSupported, profile.ProfileClass));
            }

            if (profile.DeviceColorSpace != colorSpace)
            {
                throw new ArgumentException(string.Format(
                    StringTable.ArgumentException_IccProfileDeviceColorSpaceNotMatch, profile.DeviceColorSpace, colorSpace));
            }
        }
        #endregion

    }
}
