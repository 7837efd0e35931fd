namespace ColorConversion
{
    /// <summary>
    /// The kind of a GIF file error (GifFileException).
    /// </summary>
    internal enum ErrorCode
    {
        Unknown,
        InvalidSize,
        IncorrectSize,
        Unsupported,
        InvalidReservedBit,
        NotHandled,
        NotSupportedAnimatedGif,
        CanNotWriteToStream,
        InvalidTrailer,
        PageCountMustBeMoreThanZero,
        UnsupportedVersion,
        WrongSignature,
        UnsupportedBlock,
        UnsupportedExtension
    }

    /// <summary>
    /// The kind of an icon file error (IconFileException).
    /// </summary>
    internal enum ColorMode
    {
        LoadFile,
        WrongIconDirectorySubtype,
        WrongIconCount,
        WrongOfficialFormatStructure,
        WrongOfficialFormatType,
        PageCountEqualZero,
        PageCountLessOrEqualZero,
        IconFileIsNotOpened,
        IconFileIsNotWriteable
    }
}
