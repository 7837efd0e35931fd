namespace App.Resources
{
    /// <summary>
    /// The context in which the data of a segment is parsed. The segments read all they need from
    /// their own data (the segments they refer to are looked up when a page is decoded), so the
    /// context carries nothing yet.
    /// </summary>
    internal sealed class SegmentDecodingContext
    {
    }
}
