namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the TIFF file model, its codec and its metadata
    /// read; the texts are not recovered (gaps/README.md rule 1), so each member returns an empty
    /// string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// Same contract as the other parts: static, parameterless, reads no state and never
        /// returns null.
        /// </summary>
        internal static string CollectionContainsReadOnlyTags()
        {
            return string.Empty;
        }

        internal static string DataParameterName()
        {
            return string.Empty;
        }

        internal static string DecoderIsNotTiff()
        {
            return string.Empty;
        }

        internal static string GetCantWriteInReadOnlyFile()
        {
            return string.Empty;
        }

        internal static string GetIfdHeaderIsCorrupted()
        {
            return string.Empty;
        }

        internal static string GetIfdJpegInterchangeFormatLengthNotFound()
        {
            return string.Empty;
        }

        internal static string GetIfdStripOffsetsIsIncorrect()
        {
            return string.Empty;
        }

        internal static string GetInvalidFileFormat()
        {
            return string.Empty;
        }

        internal static string GetRationalSeparator()
        {
            return string.Empty;
        }

        internal static string GetTiffImageFileDirectoryToString()
        {
            return string.Empty;
        }

        internal static string GetTiffPageMetadataName()
        {
            return string.Empty;
        }

        /// <summary>
        /// GetTooBigTiffFile4 and GetTooBigTiffFile8 are two separate members. A caller picks one
        /// by name, so merging them changes those call sites.
        /// </summary>
        internal static string GetTooBigTiffFile4()
        {
            return string.Empty;
        }

        internal static string GetTooBigTiffFile8()
        {
            return string.Empty;
        }

        internal static string ImageRegionNotSupported()
        {
            return string.Empty;
        }

        internal static string ImagesParameter()
        {
            return string.Empty;
        }

        internal static string IndexParameterName()
        {
            return string.Empty;
        }

        internal static string Jpeg2000EncoderName()
        {
            return string.Empty;
        }

        internal static string Jpeg2000EncoderNotFound()
        {
            return string.Empty;
        }

        internal static string LeftTopRectIndexParameter()
        {
            return string.Empty;
        }

        internal static string NoImageWithStream()
        {
            return string.Empty;
        }

        internal static string RectIndexParameter()
        {
            return string.Empty;
        }

        internal static string RightBottomRectIndexParameter()
        {
            return string.Empty;
        }

        internal static string ScaleParameter()
        {
            return string.Empty;
        }

        internal static string StreamIsImageSource()
        {
            return string.Empty;
        }

        internal static string StreamParameter()
        {
            return string.Empty;
        }

        internal static string TagAlreadyExists()
        {
            return string.Empty;
        }

        internal static string TagDescriptionFormat()
        {
            return string.Empty;
        }

        internal static string TagIsReadOnly()
        {
            return string.Empty;
        }

        internal static string TagNameWithIdFormat()
        {
            return string.Empty;
        }

        /// <summary>
        /// TagNotFound, TagAlreadyExists and TagIsReadOnly are separate members. Each caller
        /// depends on the exact name it calls.
        /// </summary>
        internal static string TagNotFound()
        {
            return string.Empty;
        }

        internal static string TagParameterName()
        {
            return string.Empty;
        }

        internal static string TagValueCountTooLarge()
        {
            return string.Empty;
        }

        internal static string TiffFileNotAvailable()
        {
            return string.Empty;
        }

        internal static string UnknownTransactionAction()
        {
            return string.Empty;
        }

        internal static string UnsupportedTagDataType()
        {
            return string.Empty;
        }
    }
}
