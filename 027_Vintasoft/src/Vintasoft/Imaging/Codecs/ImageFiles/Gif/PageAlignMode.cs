namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Specifies how a page smaller than the logical screen is placed on it.
    /// </summary>
    public enum PageAlignMode
    {
        /// <summary>Center.</summary>
        Center,
        /// <summary>Left.</summary>
        Left,
        /// <summary>Right.</summary>
        Right,
        /// <summary>Top.</summary>
        Top,
        /// <summary>Bottom.</summary>
        Bottom,
        /// <summary>LeftBottom.</summary>
        LeftBottom,
        /// <summary>RightTop.</summary>
        RightTop,
        /// <summary>RightButtom.</summary>
        RightButtom
    }
}
