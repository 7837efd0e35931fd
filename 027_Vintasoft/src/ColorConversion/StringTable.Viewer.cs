namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the viewer reads; the texts are not recovered, so each member
    /// returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        internal static string ValueCannotBeSetBecauseNotClonedViewer()
        {
            return string.Empty;
        }

        internal static string GetDefaultToolTipPrefix()
        {
            return string.Empty;
        }

        internal static string GetNoThumbnailText()
        {
            return string.Empty;
        }

        internal static string GetToolTipFormat()
        {
            return string.Empty;
        }

        internal static string GetFocusedIndexParamName()
        {
            return string.Empty;
        }

        internal static string GetFocusedIndexOutOfRangeMessage()
        {
            return string.Empty;
        }

        internal static string Rectangular()
        {
            return string.Empty;
        }

        internal static string DistortionByRectOrder()
        {
            return string.Empty;
        }

        internal static string Distortion()
        {
            return string.Empty;
        }

        internal static string Polygonal()
        {
            return string.Empty;
        }
    }
}
