namespace App
{
    /// <summary>
    /// The JPEG 2000 file whose codestream a marker segment belongs to.
    /// </summary>
    internal class ParseContext
    {
    }
}
