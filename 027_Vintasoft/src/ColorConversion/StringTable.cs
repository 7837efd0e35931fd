namespace ColorConversion
{
    /// <summary>
    /// The table through which the library reads its own texts. The texts are hidden; these
    /// members carry none (they return an empty string).
    /// </summary>
    internal static partial class StringTable
    {

        /// <summary>
        /// This is a property, not a method, so callers read it without parentheses. Turning it
        /// into a method, or a method into a property, changes every call site. The getter reads no
        /// state and never returns null.
        /// </summary>
        internal static string ArgumentNullException_PaletteIsNull
        {
            get { return string.Empty; }
        }

        internal static string ColorNotIndexedMessage()
        {
            return string.Empty;
        }

        internal static string GetAffineMatrixFormat()
        {
            return string.Empty;
        }

        internal static string GetBpcValueDiffer()
        {
            return string.Empty;
        }

        internal static string GetDetachNodeBeforeSave()
        {
            return string.Empty;
        }

        internal static string GetEmptyMetadataTreeName()
        {
            return string.Empty;
        }

        internal static string GetHeightValueDiffer()
        {
            return string.Empty;
        }

        internal static string GetPixelManipulatorIsOpenedMessage()
        {
            return string.Empty;
        }

        internal static string GetUnchangeableMetadataTree()
        {
            return string.Empty;
        }

        internal static string GetVintasoftBinaryAnnotationsMetadataName()
        {
            return string.Empty;
        }

        internal static string GetVintasoftXmpAnnotationsMetadataName()
        {
            return string.Empty;
        }

        internal static string GetWangAnnotationsMetadataName()
        {
            return string.Empty;
        }

        internal static string GetWidthValueDiffer()
        {
            return string.Empty;
        }

        internal static string ImageParamName()
        {
            return string.Empty;
        }

        internal static string OffsetParamName()
        {
            return string.Empty;
        }

        /// <summary>
        /// PaletteIsNull is a different member from the ArgumentNullException_PaletteIsNull
        /// property above. Both exist side by side, so a rename must keep them apart.
        /// </summary>
        internal static string PaletteIsNull()
        {
            return string.Empty;
        }

        internal static string ParameterColorsCountInvalid()
        {
            return string.Empty;
        }

        internal static string RowDataParamName()
        {
            return string.Empty;
        }

        internal static string RowDataTooSmallMessage()
        {
            return string.Empty;
        }

        internal static string RowParamName()
        {
            return string.Empty;
        }

        internal static string SettingVintasoftBinaryAnnotationsIsNotSupported()
        {
            return string.Empty;
        }

        internal static string SettingVintasoftXmpAnnotationsIsNotSupported()
        {
            return string.Empty;
        }

        internal static string SettingWangAnnotationsIsNotSupported()
        {
            return string.Empty;
        }

        internal static string XParamName()
        {
            return string.Empty;
        }

        internal static string YParamName()
        {
            return string.Empty;
        }

        internal static string kvf()
        {
            return string.Empty;
        }

        internal static string lgv()
        {
            return string.Empty;
        }

        internal static string lgw()
        {
            return string.Empty;
        }

        internal static string lij()
        {
            return string.Empty;
        }

        internal static string mnl()
        {
            return string.Empty;
        }

        /// <summary>
        /// These three are properties like ArgumentNullException_PaletteIsNull, read without
        /// parentheses. Keep the property form, or every reader must change.
        /// </summary>
        internal static string ArgumentException_IccProfileClassIsNotSupported
        {
            get { return string.Empty; }
        }

        internal static string ArgumentException_IccProfileDeviceColorSpaceNotMatch
        {
            get { return string.Empty; }
        }

        internal static string ArgumentOutOfRangeException_RenderingIntengValue
        {
            get { return string.Empty; }
        }

        internal static string ColorTransforms_ChannelMapping00Less10()
        {
            return string.Empty;
        }

        internal static string ColorTransforms_ChannelMappingForImageShouldHaveCorrespondingColorChannelPair()
        {
            return string.Empty;
        }

        internal static string ColorTransforms_ChannelMappingMustBeIn01()
        {
            return string.Empty;
        }

        internal static string ColorTransforms_CommonTransformDescription()
        {
            return string.Empty;
        }

        internal static string ColorTransforms_GammaTransformDescription()
        {
            return string.Empty;
        }

        internal static string Common_WrongChannelArray()
        {
            return string.Empty;
        }

        internal static string GetArgProfileIsNull()
        {
            return string.Empty;
        }

        internal static string GetBitmapDecoderName()
        {
            return string.Empty;
        }

        internal static string GetBitmapMetadataName()
        {
            return string.Empty;
        }

        internal static string GetBlackPointCompensationName()
        {
            return string.Empty;
        }

        internal static string GetColorTransformDescriptionTemplate()
        {
            return string.Empty;
        }

        internal static string GetDisposedObjectName()
        {
            return string.Empty;
        }

        internal static string GetInvalidProfileStructure()
        {
            return string.Empty;
        }

        internal static string GetProfileProcessingException()
        {
            return string.Empty;
        }

        internal static string GetTransformUnknownTagType()
        {
            return string.Empty;
        }

        internal static string lgx()
        {
            return string.Empty;
        }

        internal static string lgz()
        {
            return string.Empty;
        }

        internal static string lha()
        {
            return string.Empty;
        }

        internal static string lhg()
        {
            return string.Empty;
        }

        internal static string lhh()
        {
            return string.Empty;
        }

        internal static string lnm()
        {
            return string.Empty;
        }

        internal static string lpb()
        {
            return string.Empty;
        }

        internal static string lvc()
        {
            return string.Empty;
        }

        internal static string lvd()
        {
            return string.Empty;
        }

        internal static string lve()
        {
            return string.Empty;
        }

        internal static string lvf()
        {
            return string.Empty;
        }

        internal static string lvg()
        {
            return string.Empty;
        }

        internal static string lvh()
        {
            return string.Empty;
        }

        internal static string lvi()
        {
            return string.Empty;
        }

        internal static string lwd()
        {
            return string.Empty;
        }

        internal static string lwi()
        {
            return string.Empty;
        }

        internal static string lwu()
        {
            return string.Empty;
        }

        internal static string lwv()
        {
            return string.Empty;
        }

        internal static string lxa()
        {
            return string.Empty;
        }

        internal static string mdy()
        {
            return string.Empty;
        }

        /// <summary>
        /// The name uses a non-ASCII letter, which C# allows in identifiers. The file must be saved
        /// in an encoding that keeps that letter, or the member's name changes.
        /// </summary>
        internal static string ή()
        {
            return string.Empty;
        }

        internal static string lgy()
        {
            return string.Empty;
        }

        internal static string ChangePixelFormatCommand_Name()
        {
            return string.Empty;
        }

        internal static string ExceptionMessage_InvalidPixelFormat()
        {
            return string.Empty;
        }

        internal static string GetChangePixelFormatToBgrCommandName()
        {
            return string.Empty;
        }

        internal static string GetChangePixelFormatToGrayscaleCommandName()
        {
            return string.Empty;
        }

        internal static string GetCommandBadImageResolution()
        {
            return string.Empty;
        }

        internal static string GetCommandNotSupportPixelFormat()
        {
            return string.Empty;
        }

        internal static string GetDestinationPixelFormatIsUndefined()
        {
            return string.Empty;
        }

        internal static string GetImageIsAlreadyProcessing()
        {
            return string.Empty;
        }

        internal static string GetImageIsDisposed()
        {
            return string.Empty;
        }

        internal static string GetPixelFormatIsUnsupported()
        {
            return string.Empty;
        }

        /// <summary>
        /// GetPixelFormatListItemPrefix and GetPixelFormatListItemSuffix are separate members, each
        /// called by name.
        /// </summary>
        internal static string GetPixelFormatListItemPrefix()
        {
            return string.Empty;
        }

        internal static string GetPixelFormatListItemSuffix()
        {
            return string.Empty;
        }

        internal static string GetConvertCommandName()
        {
            return string.Empty;
        }

        internal static string GetConvertToBgr24CommandName()
        {
            return string.Empty;
        }

        /// <summary>
        /// GetUnsupportedPixelFormatMessage and UnsupportedPixelFormatMessage further down are
        /// separate members. Renaming one to the other's name breaks the build.
        /// </summary>
        internal static string GetUnsupportedPixelFormatMessage()
        {
            return string.Empty;
        }

        internal static string kzs()
        {
            return string.Empty;
        }

        internal static string GetImageSourceUndefined()
        {
            return string.Empty;
        }

        internal static string GetBmpCompressionIsUnsupported()
        {
            return string.Empty;
        }

        /// <summary>
        /// The only member that takes an argument. arg0 is never read, so the result is the same
        /// for any value, null included, and passing null raises nothing here. A value-type
        /// argument is boxed at the call because the parameter is object.
        /// </summary>
        internal static string GetString(object arg0)
        {
            return string.Empty;
        }

        internal static string mfx()
        {
            return string.Empty;
        }

        internal static string mfy()
        {
            return string.Empty;
        }

        internal static string mfz()
        {
            return string.Empty;
        }

        internal static string mga()
        {
            return string.Empty;
        }

        internal static string mgb()
        {
            return string.Empty;
        }

        internal static string BmpNodeName()
        {
            return string.Empty;
        }

        internal static string lxk()
        {
            return string.Empty;
        }

        internal static string GetPcxMetadataName()
        {
            return string.Empty;
        }

        internal static string luu()
        {
            return string.Empty;
        }

        internal static string kua()
        {
            return string.Empty;
        }

        internal static string lur()
        {
            return string.Empty;
        }

        internal static string lus()
        {
            return string.Empty;
        }

        internal static string SignatureErrorMessage()
        {
            return string.Empty;
        }

        internal static string HeaderErrorMessage()
        {
            return string.Empty;
        }

        internal static string CompressionErrorMessage()
        {
            return string.Empty;
        }

        internal static string PaletteErrorMessage()
        {
            return string.Empty;
        }

        internal static string ImageDataErrorMessage()
        {
            return string.Empty;
        }

        internal static string UnsupportedFeatureMessage()
        {
            return string.Empty;
        }

        internal static string UnknownErrorMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// The chunk-type members are separate methods, and every call returns the same value. A
        /// caller cannot tell chunk kinds apart by comparing what two of them return.
        /// </summary>
        internal static string HeaderChunkType()
        {
            return string.Empty;
        }

        internal static string PaletteChunkType()
        {
            return string.Empty;
        }

        internal static string DataChunkType()
        {
            return string.Empty;
        }

        internal static string GenericChunkType()
        {
            return string.Empty;
        }

        internal static string PhysicalDimensionsChunkType()
        {
            return string.Empty;
        }

        internal static string TextChunkType()
        {
            return string.Empty;
        }

        internal static string AnnotationsChunkType()
        {
            return string.Empty;
        }

        internal static string EndChunkType()
        {
            return string.Empty;
        }

        /// <summary>
        /// Distinct from GetUnsupportedPixelFormatMessage above. Both names must stay unique across
        /// all parts of StringTable.
        /// </summary>
        internal static string UnsupportedPixelFormatMessage()
        {
            return string.Empty;
        }

        internal static string VintasoftXmpAnnotationsAreNotSupportedByFormat()
        {
            return string.Empty;
        }

        internal static string WangAnnotationsAreNotSupportedByFormat()
        {
            return string.Empty;
        }

        internal static string UnsupportedAnnotationsAreNotSupportedByFormat()
        {
            return string.Empty;
        }
    }
}
