namespace Vintasoft.Twain
{
    /// <summary>
    /// Color of the border that image processing adds.
    /// </summary>
    public enum BorderColor
    {
        Black,
        White
    }
}
