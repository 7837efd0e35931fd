namespace App
{
    /// <summary>
    /// A hidden text piece joined to an error text: not part of this rebuild, so it is empty.
    /// </summary>
    internal static class TextSourceHelper
    {
        internal static string anv()
        {
            return string.Empty;
        }
    }
}
