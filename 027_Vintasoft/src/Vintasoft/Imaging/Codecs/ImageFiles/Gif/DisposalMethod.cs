namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Specifies what is done with a GIF frame after it is shown.
    /// </summary>
    public enum DisposalMethod
    {
        /// <summary>NoDisposalSpecified.</summary>
        NoDisposalSpecified,
        /// <summary>DoNotDispose.</summary>
        DoNotDispose,
        /// <summary>RestoreToBackgroundColor.</summary>
        RestoreToBackgroundColor,
        /// <summary>RestoreToPrevious.</summary>
        RestoreToPrevious
    }
}
