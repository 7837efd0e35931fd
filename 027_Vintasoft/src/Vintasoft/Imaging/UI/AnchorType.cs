namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Top | Left (1 | 4 = 5) anchors to a corner; None is zero.
    /// </summary>
    [System.FlagsAttribute()]
    public enum AnchorType : int
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
    }
}
