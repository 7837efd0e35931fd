using Vintasoft.Twain;
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles;
using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement.Icc
{
    /// <summary>
    /// ICC color profile.
    /// </summary>
    [LicenseProviderAttribute(typeof(VintasoftLicenseProvider))]
    public sealed class IccProfile : IDisposable
    {

        #region Constants

        /// <summary>
        /// Localizable string constants.
        /// </summary>
        private static readonly string strProfileProcessingException = StringTable.GetProfileProcessingException();
        /// <summary>
        /// Localizable string constants.
        /// </summary>
        private static readonly string strTransformUnknownTagType = StringTable.GetTransformUnknownTagType();
        /// <summary>
        /// Localizable string constants.
        /// </summary>
        private static readonly string strInvalidProfileStructure = StringTable.GetInvalidProfileStructure();

        #endregion



        #region Fields

        /// <summary>
        /// ICC profile stream.
        /// </summary>
        ImageFileSource _stream;
        /// <summary>
        /// Indicates that stream must be disposed after profile is processed.
        /// </summary>
        bool _disposeStreamAfterProcessed;

        /// <summary>
        /// Contains ICC profile header.
        /// </summary>
        IccProfileHeader _header;
        /// <summary>
        /// Contains ICC profile tags.
        /// </summary>
        KindedImageBlock[] _tags;

        // profile information
        string _description;
        string _copyright;

        /// <summary>
        /// Profile flags.
        /// </summary>
        int _flags;

        #endregion



        #region Constructors
        /// <summary>
        /// Creates a new instance of the IccProfile class.
        /// </summary>
        /// <param name="filename">Profile filename.</param>
        public IccProfile(string filename)
            : this(new BigEndianImageSource(filename, FileMode.Open, FileAccess.Read), true)
        {
        }

        /// <summary>
        /// Creates a new instance of the IccProfile class.
        /// </summary>
        /// <param name="profileData">Profile data.</param>
        public IccProfile(byte[] profileData)
            : this(new MemoryStream(profileData), true)
        {
        }

        /// <summary>
        /// Creates a new instance of the IccProfile class.
        /// </summary>
        /// <param name="stream">The stream containing profile data.</param>
        public IccProfile(Stream stream)
            : this(stream, false)
        {
        }

        /// <summary>
        /// Creates a new instance of the IccProfile class.
        /// </summary>
        /// <param name="stream">The stream containing profile data.</param>
        /// <param name="disposeStreamAfterUse">If <b>true</b> then <see cref="Dispose"/> method calls Dispose method of the <paramref name="stream"/>.</param>
        public IccProfile(Stream stream, bool disposeStreamAfterUse)
            : this(new BigEndianImageSource(stream), disposeStreamAfterUse)
        {
        }
        /// <summary>
        /// Shared by all public constructors: checks the license, stores the source and the
        /// ownership flag, then parses the whole profile before returning, so any instance that is
        /// constructed has a header and a tag array.
        /// </summary>
        IccProfile(BigEndianImageSource fs, bool disposeStreamAfterUse)
        {
            // LicenseManager.Validate throws when no valid license is granted for this type, so
            // parsing never starts without one.
            LicenseManager.Validate(this.GetType());
            this._stream = fs;
            // The ownership flag is kept for Dispose. The filename and byte-array constructors
            // pass true because they create the stream themselves; the plain Stream constructor
            // passes false and leaves the caller's stream open.
            _disposeStreamAfterProcessed = disposeStreamAfterUse;

            try
            {
                // Init starts reading at the current stream position, so a stream positioned
                // partway through a larger file can hold an embedded profile; all tag offsets are
                // resolved relative to that starting point.
                Init(fs);
            }
            catch
            {
                // On a parse failure the stream is closed only if this instance owns it, because
                // no object is returned for the caller to dispose later; a caller-owned stream
                // stays open.
                if (disposeStreamAfterUse)
                    fs.Dispose();
                // A bare throw rethrows the wrapped exception from Init with its original stack
                // trace.
                throw;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating the type of color space used in profile.
        /// </summary>
        public ColorSpaceType DeviceColorSpace
        {
            get
            {
                // The header color space is mapped through GetColorSpaceType, which also depends
                // on the profile class: a Lab device space in an Abstract profile reports PCSLab
                // instead of CIELab.
                return GetColorSpaceType(_header.ColorSpace(), _header.ProfileClass());
            }
        }

        /// <summary>
        /// Gets a value indicating the type of color space used in PCS (profile connection space).
        /// </summary>
        public ColorSpaceType PcsColorSpace
        {
            get
            {
                // The connection-space field uses the reverse class rule: Lab or XYZ normally
                // report the PCS variants, but in a DeviceLink profile they report plain CIELab or
                // CIEXYZ.
                return GetPcsColorSpaceType(_header.ConnectionSpace(), _header.ProfileClass());
            }
        }

        /// <summary>
        /// Gets a value indicating the profile class type.
        /// </summary>
        public IccProfileClass ProfileClass
        {
            get
            {
                return _header.ProfileClass();
            }
        }

        /// <summary>
        /// Gets a human readable description of profile.
        /// </summary>
        public string Description
        {
            get
            {
                // Lazy lookup: the first read scans the tag array under the instance lock and
                // later reads return the cached string. A profile without a description tag yields
                // and caches an empty string.
                if (_description == null)
                    _description = GetProfileDescription();
                return _description;
            }
        }

        /// <summary>
        /// Gets information about copyright for the profile.
        /// </summary>
        public string Copyright
        {
            get
            {
                if (_copyright == null)
                    _copyright = GetProfileCopyright();
                return _copyright;
            }
        }

        /// <summary>
        /// Gets a major version of ICC Profile.
        /// </summary>
		[CLSCompliant(false)]
        public uint MajorVersion
        {
            get
            {
                // The version field keeps the major number in its top byte; for example 0x04300000
                // shifted right by 24 gives 4.
                return _header.Version() >> 24;
            }
        }
        /// <summary>
        /// Gets a minor version of ICC Profile.
        /// </summary>
		[CLSCompliant(false)]
        public uint MinorVersion
        {
            get
            {
                // The minor number is the high nibble of the second byte: 0x04300000 shifted right
                // by 20 is 0x043, and masking with 0xF leaves 3.
                return (_header.Version() >> 20) & 0xF;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Reports whether a device-to-PCS lookup-table tag is present. Only CMYK, gray and RGB
        /// device spaces are considered, and any other space returns false even when such tags
        /// exist. ReadTagArea creates ReservedTagBlock only for A2B0, A2B1 and A2B2, so the type
        /// test stands for those signatures.
        /// </summary>
        internal bool HasLut8Tags()
        {
            // if is not a CMYK, gray or RGB profile
            if (_header.ColorSpace() != MagicNumber.CMYK &&
                _header.ColorSpace() != MagicNumber.Gray &&
                _header.ColorSpace() != MagicNumber.RGB)
                return false;

            // for all tags
            for (int i = 0; i < _tags.Length; i++)
            {
                // if tag is "A2B0", "A2B1" or "A2B2"
                if (_tags[i] is ReservedTagBlock)
                    // return true
                    return true;
            }
            // Reached when no A2B tag exists, including when the tag array is empty.
            return false;
        }
        /// <summary>
        /// Reports whether any PCS-to-device lookup tag or tone-curve tag exists, regardless of
        /// device space. ReadTagArea builds OpaqueTagBlock for B2A0 to B2A2 and RawTagBlock for the
        /// gray, red, green and blue TRC tags.
        /// </summary>
        internal bool HasLut16OrCurveTags()
        {
            // for all tags
            for (int i = 0; i < _tags.Length; i++)
            {
                // if is "B2Ax" tag or curve tag
                if (_tags[i] is OpaqueTagBlock || _tags[i] is RawTagBlock)
                    // return true
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Plain accessors for _flags; this class stores the value for other code but never reads
        /// or interprets it itself.
        /// </summary>
        internal int GetFlags()
        {
            return _flags;
        }

        internal void SetFlags(int value)
        {
            _flags = value;
        }


        /// <summary>
        /// Creates a new color transform from a device space to the profile PCS (profile connection space).
        /// </summary>
        public ColorTransform GetDeviceToPcsTransform()
        {
            // Defaults to the perceptual intent and, through the next overload, to the default
            // channel order of the device color space.
            return GetDeviceToPcsTransform(RenderingIntent.Perceptual);
        }
        /// <summary>
        /// Creates a new color transform from a device space to the profile PCS (profile connection space).
        /// </summary>
        /// <param name="renderingIntent">Indicates the color appearance difference between the source and destination medium.</param>
        public ColorTransform GetDeviceToPcsTransform(RenderingIntent renderingIntent)
        {
            // Builds the default channel order for DeviceColorSpace, so the result gets a leading
            // reorder step only if the first chained transform expects a different order.
            return GetDeviceToPcsTransform(new ColorChannelsOrder(this.DeviceColorSpace), renderingIntent);
        }
        /// <summary>
        /// Creates a new color transform from a device space to the profile PCS (profile connection space).
        /// </summary>
        /// <param name="channelsOrder">Colors channels order in device color.</param>
        /// <param name="renderingIntent">Indicates the color appearance difference between the source and destination medium.</param>
        public ColorTransform GetDeviceToPcsTransform(ColorChannelsOrder channelsOrder, RenderingIntent renderingIntent)
        {
            lock (this)
            {
                // if the profile class type is is not supported
                switch (this._header.ProfileClass())
                {
                    // Abstract, DeviceLink and NamedColor classes are rejected before any tag is
                    // read. This NotSupportedException is thrown outside the try block below, so
                    // it reaches the caller unwrapped.
                    case IccProfileClass.Abstract:
                    case IccProfileClass.DeviceLink:
                    case IccProfileClass.NamedColor:
                        throw new NotSupportedException();
                }

                // init transformation data
                ReservedTagBlock perceptualDeviceToPcs = null;
                ReservedTagBlock colorimetricDeviceToPcs = null;
                ReservedTagBlock saturationDeviceToPcs = null;
                RawTagBlock redTrc = null;
                RawTagBlock greenTrc = null;
                RawTagBlock blueTrc = null;
                MediaWhitePointTag redMatrix = null;
                MediaWhitePointTag greenMatrix = null;
                MediaWhitePointTag blueMatrix = null;
                MediaWhitePointTag mediaWhitePoint = null;
                RawTagBlock grayTrc = null;

                // for each tag
                for (int i = 0; i < _tags.Length; i++)
                {
                    // For a signature that appears more than once in the table, the last matching
                    // tag is kept. The casts hold because ReadTagArea creates the matching block
                    // type for each of these signatures, for example RawTagBlock for every TRC tag
                    // and MediaWhitePointTag for the matrix columns and the media white point.
                    KindedImageBlock tag = _tags[i];
                    switch (tag.Signature)
                    {
                        case TagCode.GrayTrc:
                            grayTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.GreenTrc:
                            greenTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.RedTrc:
                            redTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.BlueTrc:
                            blueTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.GreenMatrixColumn:
                            greenMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.RedMatrixColumn:
                            redMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.BlueMatrixColumn:
                            blueMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.A2B0:
                            perceptualDeviceToPcs = (ReservedTagBlock)tag;
                            break;
                        case TagCode.A2B1:
                            colorimetricDeviceToPcs = (ReservedTagBlock)tag;
                            break;
                        case TagCode.A2B2:
                            saturationDeviceToPcs = (ReservedTagBlock)tag;
                            break;
                        case TagCode.MediaWhitePoint:
                            mediaWhitePoint = (MediaWhitePointTag)tag;
                            break;
                    }
                }

                // select tag
                ReservedTagBlock deviceToPcsTag = null;
                // Maps the intent to A2B0, A2B1 or A2B2. Absolute colorimetric reuses the A2B1 tag
                // but first requires a media white point; the invalid-structure exception from
                // that check is outside the try block and is not wrapped.
                switch (renderingIntent)
                {
                    case RenderingIntent.Perceptual:
                        deviceToPcsTag = perceptualDeviceToPcs;
                        break;
                    case RenderingIntent.MediaRelativeColorimetric:
                        deviceToPcsTag = colorimetricDeviceToPcs;
                        break;
                    case RenderingIntent.Saturation:
                        deviceToPcsTag = saturationDeviceToPcs;
                        break;
                    case RenderingIntent.IccAbsoluteColorimetric:
                        if (mediaWhitePoint == null)
                            throw new Exception(strInvalidProfileStructure);
                        deviceToPcsTag = colorimetricDeviceToPcs;
                        break;
                }
                // If the tag for the chosen intent is missing, or the intent has no case here, the
                // perceptual A2B0 tag is used. If that is also absent, the code below falls back
                // to curve-based tags where the device space allows.
                if (deviceToPcsTag == null)
                    deviceToPcsTag = perceptualDeviceToPcs;

                // Steps are appended in the order pixels pass through them. The first step's
                // source format and the last step's destination format later define the formats of
                // the returned transform.
                List<ColorTransform> transforms = new List<ColorTransform>();
                // Any failure while building steps, including the NotSupportedException cases, is
                // rethrown as a generic Exception with the processing message and the original as
                // inner exception.
                try
                {
                    // for each device color space
                    switch (_header.ColorSpace())
                    {
                        case MagicNumber.Gray:
                            // Gray with an A2B tag: the tag splits into A curves, CLUT, M curves,
                            // matrix, offset and B curves, and any of these may be null.
                            if (deviceToPcsTag != null)
                            {
                                double[][] curvesA;
                                double[][] clut;
                                double[][] curvesM;
                                Matrix3x3 matrix;
                                XyzVector offset;
                                double[][] curvesB;
                                int numOfInputs;
                                int[] numOfGridPoints;
                                deviceToPcsTag.GetComponentsForTransformSourceToPcs(this.DeviceColorSpace,
                                    this.PcsColorSpace,
                                    out curvesA,
                                    out clut,
                                    out curvesM,
                                    out matrix,
                                    out offset,
                                    out curvesB,
                                    out numOfInputs,
                                    out numOfGridPoints);

                                // A gray lookup-table tag without a CLUT array is rejected.
                                if (clut == null)
                                    throw new NotSupportedException();

                                // Only the first A curve is used, since gray input has one
                                // channel. The one-input CLUT, the optional M-curve stage and the
                                // three B curves then follow in that order.
                                AddTransform(transforms, curvesA);
                                AddSingleInputLutTransform(transforms, clut, numOfGridPoints, numOfInputs);
                                // Matrix and offset are added only together with M curves. Each
                                // helper still skips a matrix within 1e-5 of identity or an offset
                                // within 1e-5 of zero.
                                if (curvesM != null)
                                {
                                    AddRgbCurvesTransform(transforms, curvesM);
                                    AddTransform(transforms, matrix);
                                    AddTransform(transforms, offset);
                                }
                                AddRgbCurvesTransform(transforms, curvesB);
                            }
                            // if the gray transformation tags are available
                            else if (grayTrc != null)
                            {
                                // Gray TRC fallback: the curve is applied first when the tag
                                // yields a table, then GrayToXyzTransform turns the single gray
                                // value into XYZ. A null table skips only the curve step.
                                double[] grayTable = grayTrc.Table;

                                // add gray TRC transform
                                if (grayTable != null)
                                   transforms.Add(new CurveTransform(ColorSpaceType.Unsupported, grayTable));

                                // add gray to CIEXYZ transform
                                transforms.Add(new GrayToXyzTransform(ColorSpaceType.Unsupported));
                            }
                            else
                                throw new Exception(strInvalidProfileStructure);
                            break;
                        // Lab, RGB and XYZ device spaces share one three-channel path.
                        case MagicNumber.CIELab:
                        case MagicNumber.RGB:
                        case MagicNumber.CIEXyz:
                            if (deviceToPcsTag != null)
                            {
                                double[][] curvesA;
                                double[][] clut;
                                double[][] curvesM;
                                Matrix3x3 matrix;
                                XyzVector offset;
                                double[][] curvesB;
                                int numOfInputs;
                                int[] numOfGridPoints;
                                deviceToPcsTag.GetComponentsForTransformSourceToPcs(this.DeviceColorSpace,
                                    this.PcsColorSpace,
                                    out curvesA,
                                    out clut,
                                    out curvesM,
                                    out matrix,
                                    out offset,
                                    out curvesB,
                                    out numOfInputs,
                                    out numOfGridPoints);

                                // Lookup-table route for three channels: A curves, CLUT, M curves
                                // with matrix and offset, then B curves. This is the same order as
                                // the gray path, but with three curves and a three-input CLUT at
                                // each stage.
                                AddRgbCurvesTransform(transforms, curvesA);
                                AddRgbLutTransform(transforms, clut, numOfGridPoints, numOfInputs);
                                if (curvesM != null)
                                {
                                    AddRgbCurvesTransform(transforms, curvesM);
                                    AddTransform(transforms, matrix);
                                    AddTransform(transforms, offset);
                                }
                                AddRgbCurvesTransform(transforms, curvesB);
                            }
                            else if (redTrc != null &&
                                    greenTrc != null &&
                                    blueTrc != null &&
                                    redMatrix != null &&
                                    greenMatrix != null &&
                                    blueMatrix != null)
                            {
                                // The matrix/TRC fallback needs all six tags. The red, green and
                                // blue colorant tags each hold an XYZ triple, read through the
                                // same accessor as the white point, and become the columns of the
                                // device-to-XYZ matrix.
                                XyzVector redColumn = redMatrix.GetWhitePoint().ToVector();
                                XyzVector greenColumn = greenMatrix.GetWhitePoint().ToVector();
                                XyzVector blueColumn = blueMatrix.GetWhitePoint().ToVector();
                                Matrix3x3 aToBMatrix = Matrix3x3.FromColumns(redColumn, greenColumn, blueColumn);

                                // The three tone curves are applied before the matrix. Inside
                                // AddTransform a null table is replaced by an identity curve, as
                                // long as at least one of the three tables is present.
                                double[] redTable = redTrc.Table;
                                double[] greenTable = greenTrc.Table;
                                double[] blueTable = blueTrc.Table;

                                AddTransform(transforms,
                                    redTable,
                                    greenTable,
                                    blueTable);
                                AddTransform(transforms, aToBMatrix);
                            }
                            else
                                throw new Exception(strInvalidProfileStructure);
                            break;
                        case MagicNumber.CMYK:
                            // CMYK has no matrix/TRC fallback, so a missing lookup-table tag for
                            // both the chosen intent and perceptual is an invalid structure.
                            if (deviceToPcsTag == null)
                                throw new Exception(strInvalidProfileStructure);

                            double[][] cA;
                            double[][] cl;
                            double[][] cM;
                            Matrix3x3 mx;
                            XyzVector off;
                            double[][] cB;
                            int nOfIn;
                            int[] nOfGrPts;
                            deviceToPcsTag.GetComponentsForTransformSourceToPcs(this.DeviceColorSpace,
                                this.PcsColorSpace,
                                out cA,
                                out cl,
                                out cM,
                                out mx,
                                out off,
                                out cB,
                                out nOfIn,
                                out nOfGrPts);
                            // CMYK to PCS supports only the form made of A curves, CLUT and B
                            // curves; a tag with M curves, or without a CLUT, is rejected.
                            if (cM != null)
                                throw new NotSupportedException();
                            if (cl == null)
                                throw new NotSupportedException();

                            // Four input curves, then a four-input CLUT producing three channels,
                            // then three output curves.
                            AddCmykCurvesTransform(transforms, cA);
                            AddClutTransform(transforms, cl, nOfGrPts, nOfIn);
                            AddRgbCurvesTransform(transforms, cB);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(strProfileProcessingException, ex);
                }

                // An empty chain, for example from a lookup-table tag whose parts are all null or
                // identity, returns null rather than a transform.
                if (transforms.Count == 0)
                    return null;

                // if need - add TransformChannelsOrder to beginning
                if (!transforms[0].SourceColorFormat.ColorChannelsOrder.Equals(channelsOrder))
                    transforms.Insert(0, new ChannelsOrderConverterTransform(transforms[0].SourceColorFormat.ColorSpace, channelsOrder, transforms[0].SourceColorFormat.ColorChannelsOrder));

                // When the requested order differed, the converter inserted just before reorders
                // from that order to the first step's order. The reported source format uses the
                // order of the step now at index 0. True is passed here, and
                // GetPcsToDeviceTransform passes false.
                return new IccColorTransform(this,
                    renderingIntent,
                    new ColorSpaceFormat(this.DeviceColorSpace, transforms[0].SourceColorFormat.ColorChannelsOrder),
                    new ColorSpaceFormat(this.PcsColorSpace, transforms[transforms.Count - 1].DestColorFormat.ColorChannelsOrder),
                    true,
                    transforms.ToArray());
            }
        }


        /// <summary>
        /// Creates a new color transform from the profile PCS (profile connection space) to a device space.
        /// </summary>
        public ColorTransform GetPcsToDeviceTransform()
        {
            // Defaults to the perceptual intent and, through the next overload, to the default
            // channel order of the device color space.
            return GetPcsToDeviceTransform(RenderingIntent.Perceptual);
        }
        /// <summary>
        /// Creates a new color transform from the profile PCS (profile connection space) to a device space.
        /// </summary>
        /// <param name="renderingIntent">Indicates the color appearance difference between the source and destination medium.</param>
        public ColorTransform GetPcsToDeviceTransform(RenderingIntent renderingIntent)
        {
            // Uses the device space's default channel order, so a trailing reorder step is added
            // only when the last chained transform produces a different order.
            return GetPcsToDeviceTransform(new ColorChannelsOrder(this.DeviceColorSpace), renderingIntent);
        }
        /// <summary>
        /// Creates a new color transform from the profile PCS (profile connection space) to a device space.
        /// </summary>
        /// <param name="channelsOrder">Colors channels order in device color.</param>
        /// <param name="renderingIntent">Indicates the color appearance difference between the source and destination medium.</param>
        public ColorTransform GetPcsToDeviceTransform(ColorChannelsOrder channelsOrder, RenderingIntent renderingIntent)
        {
            // Same instance lock as the device-to-PCS builder, so the two builders and the tag
            // lookups do not run at the same time on one profile.
            lock (this)
            {
                // if the profile class type is is not supported
                switch (this._header.ProfileClass())
                {
                    // Unsupported profile classes are rejected outside the try block, so the
                    // NotSupportedException reaches the caller unwrapped.
                    case IccProfileClass.Abstract:
                    case IccProfileClass.DeviceLink:
                    case IccProfileClass.NamedColor:
                        throw new NotSupportedException();
                }

                // init transformation data
                OpaqueTagBlock perceptualPcsToDevice = null;
                OpaqueTagBlock colorimetricPcsToDevice = null;
                OpaqueTagBlock saturationPcsToDevice = null;
                RawTagBlock redTrc = null;
                RawTagBlock greenTrc = null;
                RawTagBlock blueTrc = null;
                MediaWhitePointTag redMatrix = null;
                MediaWhitePointTag greenMatrix = null;
                MediaWhitePointTag blueMatrix = null;
                MediaWhitePointTag mediaWhitePoint = null;
                RawTagBlock grayTrc = null;

                // for each tag
                for (int i = 0; i < this._tags.Length; i++)
                {
                    // Same scan as the device-to-PCS builder, but collecting B2A tags, which
                    // ReadTagArea stores as OpaqueTagBlock; when a signature repeats, the last tag
                    // wins.
                    KindedImageBlock tag = this._tags[i];
                    switch (tag.Signature)
                    {
                        case TagCode.GrayTrc:
                            grayTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.GreenTrc:
                            greenTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.RedTrc:
                            redTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.BlueTrc:
                            blueTrc = (RawTagBlock)tag;
                            break;
                        case TagCode.GreenMatrixColumn:
                            greenMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.RedMatrixColumn:
                            redMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.BlueMatrixColumn:
                            blueMatrix = (MediaWhitePointTag)tag;
                            break;
                        case TagCode.B2A0:
                            perceptualPcsToDevice = (OpaqueTagBlock)tag;
                            break;
                        case TagCode.B2A1:
                            colorimetricPcsToDevice = (OpaqueTagBlock)tag;
                            break;
                        case TagCode.B2A2:
                            saturationPcsToDevice = (OpaqueTagBlock)tag;
                            break;
                        case TagCode.MediaWhitePoint:
                            mediaWhitePoint = (MediaWhitePointTag)tag;
                            break;
                    }
                }

                // select tag
                OpaqueTagBlock pcsToDeviceTag = null;
                // Intent selection mirrors the other direction: B2A0, B2A1 or B2A2. Absolute
                // colorimetric reuses B2A1 after requiring a media white point, and a missing tag
                // falls back to B2A0.
                switch (renderingIntent)
                {
                    case RenderingIntent.Perceptual:
                        pcsToDeviceTag = perceptualPcsToDevice;
                        break;
                    case RenderingIntent.MediaRelativeColorimetric:
                        pcsToDeviceTag = colorimetricPcsToDevice;
                        break;
                    case RenderingIntent.Saturation:
                        pcsToDeviceTag = saturationPcsToDevice;
                        break;
                    case RenderingIntent.IccAbsoluteColorimetric:
                        if (mediaWhitePoint == null)
                            throw new Exception(strInvalidProfileStructure);
                        pcsToDeviceTag = colorimetricPcsToDevice;
                        break;
                }
                if (pcsToDeviceTag == null)
                    pcsToDeviceTag = perceptualPcsToDevice;

                // Steps run from PCS to device, so each chain below is the mirror of the
                // device-to-PCS order.
                List<ColorTransform> transforms = new List<ColorTransform>();
                try
                {
                    // for each device color space
                    switch (_header.ColorSpace())
                    {
                        case MagicNumber.Gray:
                            // Gray from PCS with a B2A tag: three B curves come first, M curves
                            // are unsupported, and a CLUT array is required. A non-null first CLUT
                            // table becomes a three-input, one-output lookup sized by numOfInputs;
                            // explicit per-dimension grid sizes are rejected. The single A curve
                            // comes last.
                            if (pcsToDeviceTag != null)
                            {
                                double[][] curvesB;
                                double[][] clut;
                                double[][] curvesM;
                                Matrix3x3 matrix;
                                XyzVector offset;
                                double[][] curvesA;
                                int numOfInputs;
                                int[] numOfGridPoints;
                                pcsToDeviceTag.GetComponentsForTransformPcsToSource(this.PcsColorSpace,
                                    this.DeviceColorSpace,
                                    out curvesB,
                                    out clut,
                                    out curvesM,
                                    out matrix,
                                    out offset,
                                    out curvesA,
                                    out numOfInputs,
                                    out numOfGridPoints);

                                if (curvesM != null)
                                    throw new NotSupportedException();
                                if (clut == null)
                                    throw new NotSupportedException();

                                AddRgbCurvesTransform(transforms, curvesB);
                                if (clut[0] != null)
                                {
                                    if (numOfGridPoints != null)
                                        throw new NotSupportedException();
                                    transforms.Add(new ThreeToOneLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, clut[0], numOfInputs));
                                }
                                AddTransform(transforms, curvesA);
                            }
                            else if (grayTrc != null)
                            {
                                // The gray TRC fallback needs the inverted curve; if the tag
                                // cannot be inverted, the build fails with the unknown-tag-type
                                // message. XYZ is reduced to gray first, then the inverted curve
                                // is applied. A null inverted table skips the curve.
                                double[] grayTable;
                                if (!grayTrc.TryGetInverted(out grayTable))
                                    throw new InvalidOperationException(strTransformUnknownTagType);

                                // add CIEXYZ to gray transform
                                transforms.Add(new XyzToGrayTransform(ColorSpaceType.Unsupported));
                                // add inverted gray TRC transform
                                if (grayTable != null)
                                    transforms.Add(new CurveTransform(ColorSpaceType.Unsupported, grayTable));
                            }
                            else
                                throw new Exception(strInvalidProfileStructure);
                            break;
                        case MagicNumber.CIELab:
                        case MagicNumber.RGB:
                        case MagicNumber.CIEXyz:
                            // if 'BtoAX' is available
                            if (pcsToDeviceTag != null)
                            {
                                double[][] curvesB;
                                double[][] clut;
                                double[][] curvesM;
                                Matrix3x3 matrix;
                                XyzVector offset;
                                double[][] curvesA;
                                int numOfInputs;
                                int[] numOfGridPoints;
                                pcsToDeviceTag.GetComponentsForTransformPcsToSource(this.PcsColorSpace,
                                    this.DeviceColorSpace,
                                    out curvesB,
                                    out clut,
                                    out curvesM,
                                    out matrix,
                                    out offset,
                                    out curvesA,
                                    out numOfInputs,
                                    out numOfGridPoints);

                                // Three-channel lookup route in reverse: B curves, then matrix and
                                // offset before the M curves, then the CLUT, and finally the A
                                // curves.
                                AddRgbCurvesTransform(transforms, curvesB);
                                if (curvesM != null)
                                {
                                    AddTransform(transforms, matrix);
                                    AddTransform(transforms, offset);
                                    AddRgbCurvesTransform(transforms, curvesM);
                                }
                                AddRgbLutTransform(transforms, clut, numOfGridPoints, numOfInputs);
                                AddRgbCurvesTransform(transforms, curvesA);
                            }
                            else if (redTrc != null &&
                                    greenTrc != null &&
                                    blueTrc != null &&
                                    redMatrix != null &&
                                    greenMatrix != null &&
                                    blueMatrix != null)
                            {
                                // Matrix/TRC fallback in reverse: the colorant columns form the
                                // device-to-XYZ matrix, which must be invertible; a matrix that
                                // cannot be inverted fails with the unknown-tag-type message.
                                Matrix3x3 aToBMatrix = Matrix3x3.FromColumns(redMatrix.GetWhitePoint().ToVector(),
                                    greenMatrix.GetWhitePoint().ToVector(),
                                    blueMatrix.GetWhitePoint().ToVector());

                                Matrix3x3 bToAMatrix;
                                if (!aToBMatrix.TryInvert(out bToAMatrix))
                                    throw new InvalidOperationException(strTransformUnknownTagType);

                                double[] redArray;
                                double[] greenArray;
                                double[] blueArray;
                                // Each TRC must be invertible too. The || chain stops at the first
                                // curve that cannot be inverted and throws, so all three arrays
                                // are set whenever execution continues.
                                if (!redTrc.TryGetInverted(out redArray) ||
                                    !greenTrc.TryGetInverted(out greenArray) ||
                                    !blueTrc.TryGetInverted(out blueArray))
                                    throw new InvalidOperationException(strTransformUnknownTagType);
                                // The order is the inverse of the forward path: the inverted
                                // matrix maps XYZ to the curve-space channels first, then the
                                // inverted curves are applied.
                                AddTransform(transforms, bToAMatrix);
                                AddTransform(transforms, redArray, greenArray, blueArray);
                            }
                            else
                                throw new Exception(strInvalidProfileStructure);
                            break;
                        case MagicNumber.CMYK:
                            // As in the other direction, CMYK output has no matrix/TRC fallback
                            // and needs a B2A tag.
                            if (pcsToDeviceTag == null)
                                throw new Exception(strInvalidProfileStructure);

                            double[][] cB;
                            double[][] cl;
                            double[][] cM;
                            Matrix3x3 mx;
                            XyzVector off;
                            double[][] cA;
                            int nOfIn;
                            int[] nOfGrPts;
                            pcsToDeviceTag.GetComponentsForTransformPcsToSource(this.PcsColorSpace,
                                this.DeviceColorSpace,
                                out cB,
                                out cl,
                                out cM,
                                out mx,
                                out off,
                                out cA,
                                out nOfIn,
                                out nOfGrPts);
                            // Only B curves, CLUT and A curves are supported for CMYK output; M
                            // curves or a missing CLUT are rejected.
                            if (cM != null)
                                throw new NotSupportedException();
                            if (cl == null)
                                throw new NotSupportedException();

                            // Three PCS curves, a three-input CLUT with four outputs, then four
                            // CMYK curves.
                            AddRgbCurvesTransform(transforms, cB);
                            AddCmykLutTransform(transforms, cl, nOfGrPts, nOfIn);
                            AddCmykCurvesTransform(transforms, cA);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(strProfileProcessingException, ex);
                }

                // An empty chain returns null, as in the device-to-PCS builder.
                if (transforms.Count == 0)
                    return null;

                // if need - add TransformChannelsOrder to end
                if (!transforms[transforms.Count - 1].DestColorFormat.ColorChannelsOrder.Equals(channelsOrder))
                    transforms.Add(new ChannelsOrderConverterTransform(transforms[transforms.Count - 1].DestColorFormat.ColorSpace, transforms[transforms.Count - 1].DestColorFormat.ColorChannelsOrder, channelsOrder));

                // When the requested order differs, a converter appended at the end maps the last
                // step's output order to the requested device order. The destination format
                // therefore reports that order. False is passed here, where the other builder
                // passes true.
                return new IccColorTransform(this,
                    renderingIntent,
                    new ColorSpaceFormat(this.PcsColorSpace, transforms[0].SourceColorFormat.ColorChannelsOrder),
                    new ColorSpaceFormat(this.DeviceColorSpace, transforms[transforms.Count - 1].DestColorFormat.ColorChannelsOrder),
                    false,
                    transforms.ToArray());
            }
        }

        /// <summary>
        /// Releases all resources used by this IccProfile object.
        /// </summary>
        public void Dispose()
        {
            // if stream should be disposed
            if (_disposeStreamAfterProcessed)
                // dispose stream
                _stream.Dispose();
        }

        /// <summary>
        /// Returns a human readable string that represents current instance.
        /// </summary>
        public override string ToString()
        {
            // The file name is appended in parentheses only when the source has one, such as a
            // profile opened by path. Reading Description here may trigger its lazy tag lookup.
            if (_stream.Filename != null)
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1})", Description, _stream.Filename);
            else
                return Description;
        }

        /// <summary>
        /// Returns the first media white point tag in table order, while the transform builders
        /// keep the last one. Profiles without such a tag get a fixed fallback triple instead of an
        /// error.
        /// </summary>
        internal ColorTriple GetWhitePoint()
        {
            lock (this)
            {
                // for all tags
                for (int i = 0; i < _tags.Length; i++)
                {
                    KindedImageBlock tag = _tags[i];
                    // if tag id 'wtpt'
                    if (tag.Signature == TagCode.MediaWhitePoint)
                        return ((MediaWhitePointTag)tag).GetWhitePoint();
                }

                // return default white
                return new ColorTriple(0.9642, 1.0000, 0.8249);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Records where the header starts, parses the header and then the tag table. Any failure
        /// is wrapped in a generic Exception with the processing message, after which the
        /// constructor may close an owned stream.
        /// </summary>
        void Init(ImageFileSource fs)
        {
            long headerStartOffset = fs.Position;

            // read header
            try
            {
                // ReadTagArea continues from the current position without seeking, so it relies on
                // the header parse leaving the stream at the tag count.
                _header = new IccProfileHeader(fs, headerStartOffset);

                // read tags
                ReadTagArea(fs, headerStartOffset);
            }
            catch (Exception ex)
            {
                throw new Exception(strProfileProcessingException, ex);
            }
        }

        /// <summary>
        /// Reads the tag table: a 32-bit count, then one entry per tag holding signature, offset
        /// and size, each a 32-bit value from the big-endian source. Table offsets are relative to
        /// the profile start, so headerStartOffset is added; a profile starting at stream offset
        /// 128 with a tag offset of 300 is read at 428.
        /// </summary>
        void ReadTagArea(ImageFileSource fs, long headerStartOffset)
        {
            // Held as long, so the unsigned count cannot turn negative; a count of 0 yields an
            // empty tag array.
            long tagCount = fs.ReadUInt32();
            List<KindedImageBlock> tags = new List<KindedImageBlock>();
            for (long i = 0; i < tagCount; i++)
            {
                TagCode tagSig = (TagCode)fs.ReadUInt32();
                long tstartOffset = fs.ReadUInt32() + headerStartOffset;
                long size = fs.ReadUInt32();

                KindedImageBlock tag;
                // The signature decides the block type, and the transform builders and lookups
                // later cast by signature, so any mapping changed here must match those casts.
                // D2Bx and B2Dx tags and unknown signatures become generic blocks.
                switch (tagSig)
                {
                    case TagCode.A2B0:
                    case TagCode.A2B1:
                    case TagCode.A2B2:
                        tag = new ReservedTagBlock(fs, tstartOffset, size, tagSig);
                        break;
                    case TagCode.B2A0:
                    case TagCode.B2A1:
                    case TagCode.B2A2:
                        tag = new OpaqueTagBlock(fs, tstartOffset, size, tagSig);
                        break;
                    case TagCode.B2D0:
                    case TagCode.B2D1:
                    case TagCode.B2D2:
                    case TagCode.B2D3:
                    case TagCode.D2B0:
                    case TagCode.D2B1:
                    case TagCode.D2B2:
                    case TagCode.D2B3:
                        tag = new KindedImageBlock(fs, tstartOffset, size, tagSig);
                        break;
                    case TagCode.GrayTrc:
                    case TagCode.RedTrc:
                    case TagCode.GreenTrc:
                    case TagCode.BlueTrc:
                        tag = new RawTagBlock(fs, tstartOffset, size, tagSig);
                        break;
                    case TagCode.RedMatrixColumn:
                    case TagCode.GreenMatrixColumn:
                    case TagCode.BlueMatrixColumn:
                    case TagCode.MediaWhitePoint:
                        tag = new MediaWhitePointTag(fs, tstartOffset, size, tagSig);
                        break;
                    case TagCode.Copyright:
                        tag = new NameBlock(fs, tstartOffset, size);
                        break;
                    case TagCode.ProfileDescription:
                        tag = new ProfileDescriptionTag(fs, tstartOffset, size);

                        break;

                    default:
                        tag = new KindedImageBlock(fs, tstartOffset, size, tagSig);
                        break;
                }
                // Tags keep table order, and duplicate signatures are kept rather than merged.
                tags.Add(tag);
            }
            _tags = tags.ToArray();

            // A tag that has the same offset and length as an earlier tag shares the data of the earlier tag.

            for (int i = 0; i < _tags.Length; i++)
            {
                KindedImageBlock tag = _tags[i];
                // Compares each tag with every earlier tag. The first earlier tag with equal
                // offset and length donates its Data, so tags 2 and 5, both at offset 400 with
                // length 20, end up with one buffer. The scan is quadratic in the tag count.
                for (int j = 0; j < i; j++)
                {
                    KindedImageBlock lastTag = _tags[j];
                    if (lastTag.Offset == tag.Offset && lastTag.Length == tag.Length)
                    {
                        // The earlier tag was already processed in its own iteration, so its Data
                        // is either what its Init produced or what it borrowed. A non-null value
                        // here skips Init for this tag.
                        tag.Data = lastTag.Data;
                        break;
                    }
                }

                // if tag data is not shared, read tag data
                if (tag.Data == null)
                    tag.Init();
            }
        }

        /// <summary>
        /// Returns the text of the first description tag, or an empty string if there is none. The
        /// cast holds because ReadTagArea builds ProfileDescriptionTag for that signature.
        /// </summary>
        string GetProfileDescription()
        {
            lock (this)
            {
                // for all tags
                for (int i = 0; i < _tags.Length; i++)
                {
                    KindedImageBlock tag = _tags[i];
                    // if tag id 'desc'
                    if (tag.Signature == TagCode.ProfileDescription)
                        return ((ProfileDescriptionTag)tag).GetDescription();
                }

                return "";
            }
        }

        string GetProfileCopyright()
        {
            lock (this)
            {
                // for all tags
                for (int i = 0; i < _tags.Length; i++)
                {
                    KindedImageBlock tag = _tags[i];
                    // if tag id 'cprt'
                    if (tag.Signature == TagCode.Copyright)
                        return ((NameBlock)tag).GetName();
                }

                return "";
            }
        }

        /// <summary>
        /// Maps the header's device color space code to ColorSpaceType. Only Lab and XYZ depend on
        /// the class, with Abstract giving the PCS variants. RGB reports sRGB, and any code without
        /// a case returns Unsupported.
        /// </summary>
        static ColorSpaceType GetColorSpaceType(MagicNumber colorSpace, IccProfileClass type)
        {
            switch (colorSpace)
            {
                case MagicNumber.CIELab:
                    if (type == IccProfileClass.Abstract)
                        return ColorSpaceType.PCSLab;
                    else
                        return ColorSpaceType.CIELab;
                case MagicNumber.CIEXyz:
                    if (type == IccProfileClass.Abstract)
                        return ColorSpaceType.PCSXYZ;
                    else
                        return ColorSpaceType.CIEXYZ;
                case MagicNumber.CMY:
                    return ColorSpaceType.CMY;
                case MagicNumber.CMYK:
                    return ColorSpaceType.CMYK;
                case MagicNumber.Gray:
                    return ColorSpaceType.Gray;
                case MagicNumber.HLS:
                    return ColorSpaceType.HLS;
                case MagicNumber.HSV:
                    return ColorSpaceType.HSV;
                case MagicNumber.Luv:
                    return ColorSpaceType.CIELUV;
                case MagicNumber.RGB:
                    return ColorSpaceType.sRGB;
                case MagicNumber.YCbCr:
                    return ColorSpaceType.YCbCr;
                case MagicNumber.Yxy:
                    return ColorSpaceType.CIEYxy;
                default:
                    return ColorSpaceType.Unsupported;
            }
        }
        /// <summary>
        /// Counterpart for the connection-space field. Lab and XYZ report the PCS variants except
        /// in DeviceLink profiles, where they report CIELab and CIEXYZ. Other codes map as in
        /// GetColorSpaceType.
        /// </summary>
        static ColorSpaceType GetPcsColorSpaceType(MagicNumber colorSpace, IccProfileClass type)
        {
            switch (colorSpace)
            {
                case MagicNumber.CIELab:
                    if (type == IccProfileClass.DeviceLink)
                        return ColorSpaceType.CIELab;
                    else
                        return ColorSpaceType.PCSLab;
                case MagicNumber.CIEXyz:
                    if (type == IccProfileClass.DeviceLink)
                        return ColorSpaceType.CIEXYZ;
                    else
                        return ColorSpaceType.PCSXYZ;
                case MagicNumber.CMY:
                    return ColorSpaceType.CMY;
                case MagicNumber.CMYK:
                    return ColorSpaceType.CMYK;
                case MagicNumber.Gray:
                    return ColorSpaceType.Gray;
                case MagicNumber.HLS:
                    return ColorSpaceType.HLS;
                case MagicNumber.HSV:
                    return ColorSpaceType.HSV;
                case MagicNumber.Luv:
                    return ColorSpaceType.CIELUV;
                case MagicNumber.RGB:
                    return ColorSpaceType.sRGB;
                case MagicNumber.YCbCr:
                    return ColorSpaceType.YCbCr;
                case MagicNumber.Yxy:
                    return ColorSpaceType.CIEYxy;
                default:
                    return ColorSpaceType.Unsupported;
            }
        }

        /// <summary>
        /// Skips matrices within 1e-5 of identity, so a profile that stores an identity matrix adds
        /// no step. The color space arguments are left at their defaults.
        /// </summary>
        static void AddTransform(List<ColorTransform> transforms, Matrix3x3 matrix)
        {
            if (!matrix.IsIdentity(1e-5))
                transforms.Add(new MatrixColorTransform(matrix, default(ColorSpaceType), default(ColorSpaceType)));
        }
        /// <summary>
        /// Adds an offset step only when the offset is not near zero within the 1e-5 tolerance.
        /// </summary>
        static void AddTransform(List<ColorTransform> transforms, XyzVector offset)
        {
            if (!offset.IsNearZero(1e-5))
                transforms.Add(new ChannelOffsetTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, offset));
        }
        /// <summary>
        /// Single-channel helper: only the first curve of the array is used, and a null array or a
        /// null first curve adds nothing.
        /// </summary>
        static void AddTransform(List<ColorTransform> transforms, double[][] curves)
        {
            if (curves != null)
                AddTransform(transforms, curves[0]);
        }
        static void AddTransform(List<ColorTransform> transforms, double[] curve)
        {
            if (curve != null)
                transforms.Add(new CurveTransform(ColorSpaceType.Unsupported, curve));
        }

        /// <summary>
        /// Adds one three-curve step from the first three entries, so a non-null array needs at
        /// least three elements.
        /// </summary>
        static void AddRgbCurvesTransform(List<ColorTransform> transforms, double[][] curvesB)
        {
            if (curvesB != null)
                AddTransform(transforms, curvesB[0], curvesB[1], curvesB[2]);
        }
        /// <summary>
        /// If at least one curve is present, missing ones are replaced by
        /// CurveTables.CreateIdentityCurve, so one ThreeCurveTransform covers all channels. For
        /// example, red and blue tables with green null give a step whose green channel uses that
        /// identity table. All three null adds nothing.
        /// </summary>
        static void AddTransform(List<ColorTransform> transforms, double[] redArray, double[] greenArray, double[] blueArray)
        {
            if (redArray != null || greenArray != null || blueArray != null)
            {
                if (redArray == null)
                    redArray = CurveTables.CreateIdentityCurve();
                if (greenArray == null)
                    greenArray = CurveTables.CreateIdentityCurve();
                if (blueArray == null)
                    blueArray = CurveTables.CreateIdentityCurve();

                transforms.Add(new ThreeCurveTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, redArray, greenArray, blueArray));
            }
        }

        /// <summary>
        /// Four-channel counterpart of AddRgbCurvesTransform; a non-null array needs at least four
        /// elements.
        /// </summary>
        static void AddCmykCurvesTransform(List<ColorTransform> transforms, double[][] curvesN)
        {
            if (curvesN != null)
                AddTransform(transforms, curvesN[0], curvesN[1], curvesN[2], curvesN[3]);
        }
        /// <summary>
        /// Same fill rule as the three-curve helper: any present curve triggers one
        /// FourCurveTransform with identity tables in the gaps, and all four null adds nothing.
        /// </summary>
        static void AddTransform(List<ColorTransform> transforms, double[] cyanArray, double[] magentaArray, double[] yellowArray, double[] keyArray)
        {
            if (cyanArray != null || magentaArray != null || yellowArray != null || keyArray != null)
            {
                if (cyanArray == null)
                    cyanArray = CurveTables.CreateIdentityCurve();
                if (magentaArray == null)
                    magentaArray = CurveTables.CreateIdentityCurve();
                if (yellowArray == null)
                    yellowArray = CurveTables.CreateIdentityCurve();
                if (keyArray == null)
                    keyArray = CurveTables.CreateIdentityCurve();

                transforms.Add(new FourCurveTransform(ColorSpaceType.Unsupported, cyanArray, magentaArray, yellowArray, keyArray));
            }
        }

        /// <summary>
        /// Adds the one-input CLUT used for gray device input. The three output tables must be all
        /// present or all null: a partial set is rejected and all null adds nothing. A positive
        /// first grid size replaces numOfInputs, so 256 grid points with numOfInputs 0 passes 256
        /// as the size.
        /// </summary>
        static void AddSingleInputLutTransform(List<ColorTransform> transforms, double[][] matrix, int[] numOfGridPoints, int numOfInputs)
        {
            if (matrix != null)
            {
                bool isEmpty = (matrix[0] == null && matrix[1] == null && matrix[2] == null);
                if (!isEmpty)
                {
                    if (matrix[0] == null || matrix[1] == null || matrix[2] == null)
                        throw new NotSupportedException();

                    if (numOfGridPoints != null)
                    {
                        if (numOfGridPoints[0] > 0)
                            numOfInputs = numOfGridPoints[0];
                    }
                    transforms.Add(new SingleInputLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfInputs));
                }
            }
        }
        /// <summary>
        /// Three-input CLUT with three outputs, with the same all-or-none rule for the tables.
        /// Equal grid sizes such as 17, 17, 17 give RgbLutTransform with 17; unequal sizes such as
        /// 9, 17, 17 give ScaledRgbLutTransform with the whole array. Without grid sizes, numOfIn
        /// is the size.
        /// </summary>
        static void AddRgbLutTransform(List<ColorTransform> transforms, double[][] matrix, int[] numOfGridPoints, int numOfIn)
        {
            if (matrix != null)
            {
                bool isEmpty = (matrix[0] == null && matrix[1] == null && matrix[2] == null);
                if (!isEmpty)
                {
                    if (matrix[0] == null || matrix[1] == null || matrix[2] == null)
                        throw new NotSupportedException();

                    if (numOfGridPoints != null)
                    {
                        if (numOfGridPoints[0] == numOfGridPoints[1] && numOfGridPoints[1] == numOfGridPoints[2])
                            transforms.Add(new RgbLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints[0]));
                        else
                            transforms.Add(new ScaledRgbLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints));
                        // Returning here prevents the fallback below from adding a second lookup
                        // step.
                        return;
                    }
                    transforms.Add(new RgbLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfIn));
                }
            }
        }
        /// <summary>
        /// Three-input CLUT with four outputs for CMYK output; all four tables must be present or
        /// all absent. Grid sizes are compared over the three input dimensions to choose
        /// CmykLutTransform or ScaledCmykLutTransform, and without them numOfInputs is the size.
        /// </summary>
        static void AddCmykLutTransform(List<ColorTransform> transforms, double[][] matrix, int[] numOfGridPoints, int numOfInputs)
        {
            if (matrix != null)
            {
                bool isEmpty = (matrix[0] == null && matrix[1] == null && matrix[2] == null && matrix[3] == null);
                if (!isEmpty)
                {
                    if (matrix[0] == null || matrix[1] == null || matrix[2] == null || matrix[3] == null)
                        throw new NotSupportedException();

                    if (numOfGridPoints != null)
                    {
                        if (numOfGridPoints[0] == numOfGridPoints[1] && numOfGridPoints[1] == numOfGridPoints[2])
                            transforms.Add(new CmykLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints[0]));
                        else
                            transforms.Add(new ScaledCmykLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints));
                        return;
                    }
                    transforms.Add(new CmykLutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfInputs));
                }
            }
        }
        /// <summary>
        /// Four-input CLUT with three outputs for CMYK input. Equal sizes across all four grid
        /// dimensions choose InterpolatedClutTransform with one size; otherwise ScaledClutTransform
        /// takes the whole grid array. Without grid sizes, numOfIn is used.
        /// </summary>
        static void AddClutTransform(List<ColorTransform> transforms, double[][] matrix, int[] numOfGridPoints, int numOfIn)
        {
            if (matrix != null)
            {
                bool isEmpty = (matrix[0] == null && matrix[1] == null && matrix[2] == null);
                if (!isEmpty)
                {
                    if (matrix[0] == null || matrix[1] == null || matrix[2] == null)
                        throw new NotSupportedException();

                    if (numOfGridPoints != null)
                    {
                        if (numOfGridPoints[0] == numOfGridPoints[1] && numOfGridPoints[1] == numOfGridPoints[2] && numOfGridPoints[2] == numOfGridPoints[3])
                            transforms.Add(new InterpolatedClutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints[0]));
                        else
                            transforms.Add(new ScaledClutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfGridPoints));
                        return;
                    }
                    transforms.Add(new InterpolatedClutTransform(ColorSpaceType.Unsupported, ColorSpaceType.Unsupported, matrix, numOfIn));
                }
            }
        }

        #endregion

    }
}
