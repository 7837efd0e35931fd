namespace ColorConversion
{
    /// <summary>
    /// The table through which the library reads its own texts. The texts are hidden; these
    /// members carry none (they return an empty string).
    /// </summary>
    internal static partial class StringTable
    {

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

    }
}
